/*
 * Puts a creature in its idle state and routes messages aimed at it to the next state. Enter sets
 * idle01 as the current idle, records the creature's position, loops the idle animation and
 * recalculates its special positions. OnEvent moves the creature to GRABBED, SPOTMOVE, HIT, DIE or
 * WAIT depending on the message. A GrabThrow with a grid index relocates it to another line slot
 * without leaving the state.
 */
using UnityEngine;
using System.Collections;

public class CreatureState_Idle : FSMState<GlobalDefines.eFSM_Creature_State> 
{
    private Creature _Creature;

    public CreatureState_Idle()
    { }

    public override void Enter( object param1, object param2, object param3 )
    {
        base.Enter(param1, param2, param3);

		EventSystem.Handler.RegListner(this, EventSystem.eType.NextSpotMove);
		EventSystem.Handler.RegListner(this, EventSystem.eType.GrabWeaponThrow);
		EventSystem.Handler.RegListner(this, EventSystem.eType.AttackHited);		
		EventSystem.Handler.RegListner(this, EventSystem.eType.ProjectileHited);

		EventSystem.Handler.RegListner(this, EventSystem.eType.GrabThrow);

		EventSystem.Handler.RegListner(this, EventSystem.eType.ShowCreatureWait);

		EventSystem.Handler.RegListner(this, EventSystem.eType.GrabWeaponMoveThrow);

        Fsm.EqualsExit = true;

		_Creature = GetComponent<Creature>();		

		//초기 Idle Position 을 넣어준다 
		_Creature.CurIdle = GlobalDefines.eAndroidAnimationType.idle01;
		// CurrentPos is refreshed on every return to idle, so it always reflects where the
		// creature stood when it last became idle.
		_Creature.CurrentPos = _Creature.mTransform.position;

        GlobalDefines.eAndroidAnimationType animType = GlobalDefines.eAndroidAnimationType.idle01;

        _Creature.PlayAnimation(animType, true);

		//특수 위치 계산
		_Creature.CalcSpecialPosition();

    }

	public override void Exit () 
	{
		base.Exit();
		StopAllCoroutines();
	}
	
	// 이벤트 메씨지
	public override void OnEvent( EventSystem.Msg.Base msg )
	{
		switch( msg.Type )
		{
			case EventSystem.eType.GrabWeaponThrow:
				{
					var temp = (EventSystem.Msg.GrabWeaponThrow)msg;
					if (temp.target == _Creature) 
					{
						// Only the grabber is passed, so GRABBED snaps the grab point to this
						// creature and parents the creature to it.
						Fsm.ChangeState( GlobalDefines.eFSM_Creature_State.GRABBED, temp.owner);
					}
				}
				break;

			case EventSystem.eType.NextSpotMove:
				{
					var temp = msg as EventSystem.Msg.NextSpotMove;
					if (temp.creature == _Creature)
					{
						//정해진 위치로 이동 
						Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.SPOTMOVE, msg);
					}
				}break;

			case EventSystem.eType.AttackHited:
				{
					var temp = (EventSystem.Msg.AttackHited)msg;
					if( temp.miss == true )
						return;

					if (temp.pTarget == _Creature) 
					{
						if( temp.pTarget.Live() == GlobalDefines.eCreatureState.LIVE )
						{
							// HIT is entered without a parameter, so its saved state is NONE and
							// it comes back to IDLE after the hit clip.
							temp.pTarget.Fsm.ChangeState( GlobalDefines.eFSM_Creature_State.HIT );

							// Grab. throw  
							// target line,  grid index        
							if (_Creature.hitCount <= 0)
							{										
								EventSystem.Handler.Broadcast(new EventSystem.Msg.GrabThrow(_Creature, 0.25f
									, -1));
							}		
						}
						else
						{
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
							_Creature.Fsm.ChangeState( GlobalDefines.eFSM_Creature_State.HIT );

							// Grab. throw  
							// target line,  grid index        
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

			case EventSystem.eType.ShowCreatureWait:
				{
					var temp = msg as EventSystem.Msg.ShowCreatureWait;
					if (temp.creature == _Creature)
					{ 
						// WAIT is entered only when the creature has a wait clip. Without one the
						// message is ignored and the creature stays idle.
						if (_Creature.Animator.GetClip(GlobalDefines.eAndroidAnimationType.wait) != null )
							_Creature.Fsm.ChangeState( GlobalDefines.eFSM_Creature_State.WAIT);
					}
				}break;
		}        
	}

	// 라인을 이동하고 s
	void MoveGrab(float endTime, int gridIndex)
	{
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

	/// <summary>
	/// Waits delay seconds when delay is positive, then switches to SPOTMOVE with the given
	/// message. A delay of zero or less switches without waiting.
	/// </summary>
	IEnumerator coDelayMove(float delay, EventSystem.Msg.Base msg)
	{
		if (delay > 0)
			yield return new WaitForSeconds(delay);

		Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.SPOTMOVE, msg);
	}
}
