/*
 * Plays a creature's hit reaction. Enter records the state to resume (param1, or NONE) and plays a
 * random hit animation. When hitCount is zero or less, coCheckAnim waits for the clip to finish
 * and changes back to that state or to IDLE. While in this state, further hits replay the
 * animation or switch to DIE, a GrabThrow with a grid index moves the creature to another line
 * slot, and a GrabWeaponMoveThrow aimed at it switches to GRABBED.
 */
using UnityEngine;
using System.Collections;

public class CreatureState_Hit : FSMState<GlobalDefines.eFSM_Creature_State> 
{    
    private Creature _Creature;

    // 대기상태일때
    private GlobalDefines.eFSM_Creature_State _beforeIdle;

    public CreatureState_Hit()
    { }

    public override void Enter( object param1, object param2, object param3 )
    {
        base.Enter(param1, param2, param3);

		// 포지션 이벤트 등록
		EventSystem.Handler.RegListner(this, EventSystem.eType.AttackHited);
		EventSystem.Handler.RegListner(this, EventSystem.eType.ProjectileHited);

		EventSystem.Handler.RegListner(this, EventSystem.eType.GrabThrow);
		EventSystem.Handler.RegListner(this, EventSystem.eType.GrabWeaponMoveThrow);
		
		_Creature = GetComponent<Creature>();

		// The field is reset on each entry so that a missing param1 resolves to IDLE rather than
		// an older state.
		_beforeIdle = GlobalDefines.eFSM_Creature_State.NONE;
		if (param1 != null)
			_beforeIdle = (GlobalDefines.eFSM_Creature_State)param1;

        // 일단 Hit 모션 반복
		HitAnim();
    }

	public override void Exit ()
	{		
		base.Exit ();	
		StopAllCoroutines();
	}
	
	public override void OnEvent( EventSystem.Msg.Base msg )
	{
		switch( msg.Type )
		{
			case EventSystem.eType.AttackHited:
				{
					var temp = (EventSystem.Msg.AttackHited)msg;
					if( temp.miss == true )
						return;

					if (temp.pTarget == _Creature) 
					{
						if( temp.pTarget.Live() == GlobalDefines.eCreatureState.LIVE )
						{				
							HitAnim();
							if (_Creature.hitCount <= 0)
							{										
								EventSystem.Handler.Broadcast(new EventSystem.Msg.GrabThrow(_Creature, 0.25f, 
									-1));
							}		
						}
						else
						{
							// A hit that leaves the creature not alive switches it straight to
							// DIE.
							temp.pTarget.Fsm.ChangeState( GlobalDefines.eFSM_Creature_State.DIE );
						}								
					}
				}
				break;

			case EventSystem.eType.ProjectileHited:
				{
					var temp = (EventSystem.Msg.ProjectileHited)msg;
					if( temp.Target != null &&  temp.Target.Contains(_Creature) )
					{
						if( temp.DicMisss[_Creature] == true )
							return;

						if( _Creature.Live() == GlobalDefines.eCreatureState.LIVE )
						{				
							HitAnim();
							if (_Creature.hitCount <= 0)
							{										
								EventSystem.Handler.Broadcast(new EventSystem.Msg.GrabThrow(_Creature, 0.25f
									, -1));
							}		
						}
						else
						{
							_Creature.Fsm.ChangeState( GlobalDefines.eFSM_Creature_State.DIE );
						}
					}
				}
				break;

			// GrabThrow - aplly non pushthrow  
			case EventSystem.eType.GrabThrow:
				{
					var temp = msg as EventSystem.Msg.GrabThrow;
					if (temp.target == _Creature)
					{
						if (temp.gridIndex != -1)
						{
							MoveGrab(temp.time, temp.gridIndex);
						}
					}
				}break;

			case EventSystem.eType.GrabWeaponMoveThrow:
				{
					var temp = msg as EventSystem.Msg.GrabWeaponMoveThrow;
					if (temp.target == _Creature)
					{
						// grabbed 로 이동
						Fsm.ChangeState( GlobalDefines.eFSM_Creature_State.GRABBED, temp.owner, null, temp);
					}
				}break;				
		}        
	}

	// 라인을 이동하고 s
	void MoveGrab(float endTime, int gridIndex)
	{
		// Frees the creature's current line slot, claims the target grid slot and tweens the
		// creature there over endTime. For example, LineSpot 2 clears line data index 1.
		Transform endLine = null;
		LineData ori = null;
		if (_Creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
		{		
			ori = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(_Creature.LineSpot-1);
			endLine = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(gridIndex);
		}
		else
		{
			ori = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(_Creature.LineSpot-1);
			endLine = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(gridIndex);
		}

		ori.LineCreature = null;

		LineData lineData = endLine.GetComponent<LineData>();
		_Creature.LineSpot = lineData.LineSlot;
		lineData.LineCreature = _Creature;

		LeanTween.move(gameObject, endLine, endTime);
	}

	void HitAnim()
	{		
		GlobalDefines.eAndroidAnimationType hitType = GlobalDefines.eAndroidAnimationType.hit01;
		// Random.Range with integer bounds excludes the upper bound and returns 0 or 1, so each
		// clip is chosen half of the time.
		if (Random.Range(0, 2) == 0)
			hitType = GlobalDefines.eAndroidAnimationType.hit02;

		// 히트 설정	
		_Creature.Animator.PlayAnimation(hitType);

		// 히트 갯수가 0일때
		if (_Creature.hitCount <= 0)
		{						
			StartCoroutine("coCheckAnim");
		}
	}

	IEnumerator coCheckAnim()
	{
		CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();		

		// wait hit
		while (true) { GlobalDefines.eAndroidAnimationType nowAnimType = animator.GetCurrentAnimType(); if (nowAnimType == GlobalDefines.eAndroidAnimationType.hit01 || nowAnimType == GlobalDefines.eAndroidAnimationType.hit02) break; yield return null; }

	
		// check play end animation
        while (true)
        {
		    if ( animator.EndAnimationDone() )
    	    {                
                yield return null;
                break;
            }

			yield return null;
        }

		// Once the hit clip has ended, the creature goes back to the saved state, or to IDLE when
		// none was saved.
		if (_beforeIdle != GlobalDefines.eFSM_Creature_State.NONE)		
			Fsm.ChangeState(_beforeIdle);
		else
			Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
	}
}
