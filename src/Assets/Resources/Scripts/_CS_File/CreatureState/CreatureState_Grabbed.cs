/*
 * Holds a creature in another creature's grip. Enter takes the grabber (param1), the idle state to
 * resume (param2) and an optional GrabWeaponMoveThrow (param3), then attaches the creature to the
 * grabber's grab point. Without that message, the grab point is moved to the creature's breast and
 * the creature is parented to it. With it, the grab point is tweened there over the message's
 * time. Hits play a hit reaction or switch to DIE. A GrabThrow with a grid index moves the
 * creature to another line slot. AnimSkillEnded detaches it and returns to the saved idle state.
 */
using UnityEngine;
using System.Collections;

public class CreatureState_Grabbed : FSMState<GlobalDefines.eFSM_Creature_State> 
{
    private Creature creature;

	// 잡고있는 녀석
	private Creature enemy;

	// 가까이로 돌아갈때 속도
	private EventSystem.Msg.GrabWeaponMoveThrow grabMove;

	/// <summary>
	/// Stores the grab point's world position when there is no grab message, and its local position
	/// when there is one. DetachToEnemy restores it in the same space.
	/// </summary>
	private Vector3 _originalGrabPos;

    // 대기상태일때
    private GlobalDefines.eFSM_Creature_State _beforeIdle;

    public CreatureState_Grabbed()
    { }

	public override void Enter( object param1, object param2, object param3 )
	{

		// grabMove is cleared before anything else, because AttackToEnemy and DetachToEnemy use a
		// null grabMove to choose the snap-and-parent path.
		grabMove = null;

		base.Enter(param1, param2, param3);

		// 포지션 이벤트 등록
		EventSystem.Handler.RegListner(this, EventSystem.eType.AnimSkillEnded);

		EventSystem.Handler.RegListner(this, EventSystem.eType.GrabThrow);

		EventSystem.Handler.RegListner(this, EventSystem.eType.AttackHited);

		EventSystem.Handler.RegListner(this, EventSystem.eType.GrabWeaponMoveThrowBack);

		EventSystem.Handler.RegListner(this, EventSystem.eType.ProjectileHited);
		
		
		// get owner component
		creature = GetComponent<Creature>();
		// param1 must be the grabbing Creature, since every attach and detach reads its grab
		// transform.
		enemy = (Creature)param1;		

		// If param2 is null, _beforeIdle keeps the value it had from the last time this state was
		// used.
		if (param2 != null)
			_beforeIdle = (GlobalDefines.eFSM_Creature_State)param2;	

		if (param3 != null)
			grabMove = (EventSystem.Msg.GrabWeaponMoveThrow)param3;	
		

		AttackToEnemy();	
	}

	public override void Exit ()
	{		
		base.Exit ();	
		StopAllCoroutines();

	}

	// 이벤트 메씨지
	public override void OnEvent( EventSystem.Msg.Base msg )
	{
		switch( msg.Type )
		{
            case EventSystem.eType.AnimSkillEnded:
				{
                    var temp = msg as EventSystem.Msg.AnimSkillEnded;
                    if (temp.pPlayerType == creature)
                    {                        
                        //잡기가 사라지고 애니메이션이 변경이될때
                        DetachToEnemy();

                        // The creature returns to the idle state it had before the grab, or to
                        // IDLE when none was given.
                        if (_beforeIdle != GlobalDefines.eFSM_Creature_State.NONE)
                            Fsm.ChangeState(_beforeIdle);
                        else
                            Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
                    }
                }
                break;

			case EventSystem.eType.AttackHited:
				{
					var temp = (EventSystem.Msg.AttackHited)msg;
					if( temp.miss == true )
						return;

					if (temp.pTarget == creature) 
					{
						if( temp.pTarget.Live() == GlobalDefines.eCreatureState.LIVE )
						{										
							StartCoroutine(coCheckHit());					
							
							if (creature.hitCount <= 0)
							{										
								// A GrabThrow with grid index -1 is ignored by the GrabThrow case
								// below, so this broadcast does not move this creature through
								// MoveGrab.
								EventSystem.Handler.Broadcast(new EventSystem.Msg.GrabThrow(creature, 0.25f
									, -1));
							}											
						}
						else
						{
							// 죽더라도 떨어져라
							DetachToEnemy();
							// The creature is detached first, so the DIE state does not start
							// while it is still parented to the grabber.
							temp.pTarget.Fsm.ChangeState( GlobalDefines.eFSM_Creature_State.DIE );
						}
					}
				}
				break;

			case EventSystem.eType.ProjectileHited:
				{
					var temp = (EventSystem.Msg.ProjectileHited)msg;
					if( temp.Target != null &&  temp.Target.Contains(creature) )
					{
						if( temp.DicMisss[creature] == true )
							return;

						if( creature.Live() == GlobalDefines.eCreatureState.LIVE )
						{										
							StartCoroutine(coCheckHit());					
											
							if (creature.hitCount <= 0)
							{										
								EventSystem.Handler.Broadcast(new EventSystem.Msg.GrabThrow(creature, 0.25f
									, -1));
							}											
						}
						else
						{
							// 죽더라도 떨어져라
							DetachToEnemy();
							creature.Fsm.ChangeState( GlobalDefines.eFSM_Creature_State.DIE );
						}
					}
				}
				break;

			// GrabThrow - aplly non pushthrow  
			case EventSystem.eType.GrabThrow:
				{
					var temp = msg as EventSystem.Msg.GrabThrow;
					if (temp.target == creature)
					{
						// Index -1 means no target slot, so only a real grid index relocates the
						// creature.
						if (temp.gridIndex != -1)
						{
							MoveGrab(temp.time, temp.gridIndex);
						}
					}
				}break;

			case EventSystem.eType.GrabWeaponMoveThrowBack:
				{
					var temp = msg as EventSystem.Msg.GrabWeaponMoveThrowBack;
					if( temp.target == creature )
					{
						//위치를 시작할때의 지점으로 NPC의 Local 이 아닌 World 좌표로 한다 
						LeanTween.moveLocal( enemy.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._grab).gameObject, _originalGrabPos, temp.time  );	
					}
				}break;
		}        
	}

	// 라인을 이동하고 s
	void MoveGrab(float endTime, int gridIndex)
	{
		Transform endLine = null;
		LineData ori = null;
		if (creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
		{		
			ori = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(creature.LineSpot-1);
			endLine = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(gridIndex);
		}
		else
		{
			ori = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(creature.LineSpot-1);
			endLine = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(gridIndex);
		}

		// The old slot is cleared before the new one is claimed. If both are the same slot, the
		// creature ends up still registered there.
		ori.LineCreature = null;

		LineData lineData = endLine.GetComponent<LineData>();
		// The creature takes the target slot's number and the slot records the creature. Only the
		// tween below runs over time.
		creature.LineSpot = lineData.LineSlot;
		lineData.LineCreature = creature;

		LeanTween.move(gameObject, endLine, endTime);
	}

	void AttackToEnemy()
	{
		Transform myTransform = creature.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._Breast);
		Vector3 vec = myTransform.position - transform.position;
		Transform enemyGrabTransform = enemy.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._grab);

		// 보통 시전자는 개인별로 NPC에 유령을 달아놔야 오류가 없다 
		if( grabMove == null )
		{
			// The grab point is moved onto the creature's breast and the creature becomes its
			// child, so the creature follows every later move of the grab point.
			_originalGrabPos = enemyGrabTransform.position;

			// 내 브레스 위치에 위치시킨다 
			enemyGrabTransform.position = myTransform.position;
			transform.parent = enemyGrabTransform;
		}
		else
		{
			// 움직이동작이 있으면 저 위치에서 원래의 위치로 돌아간다 
			_originalGrabPos = enemyGrabTransform.localPosition;
			LeanTween.move( enemy.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._grab).gameObject, creature.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._Breast).position, grabMove.time  );					
		}
	}

	void DetachToEnemy()
	{
		// When no StageMapData instance exists, the creature is detached to the scene root instead
		// of the stage's creature parent.
		if( MonoSingleton<StageMapData>.GetInstance() != null )
		{
			Transform enemyGrabTransform = enemy.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._grab);

			// 일반적인던질때는 위치가 움직일때 NPC의 월드 좌표를 옮기기 때문에 ,
			if( grabMove == null )
			{
				transform.parent = MonoSingleton<StageMapData>.Instance.CreatureParent;          
				transform.eulerAngles = Vector3.zero;
				enemyGrabTransform.position = _originalGrabPos;
			}
			else
			{	// 왜그런지 모르지만 던지기 힘에 의해서 이렇게 한다 
				enemyGrabTransform.localPosition = _originalGrabPos;
			}
		}
		else
		{
			// 타운씬같은경우는 stage 정보가 없으니 그냥 처리
			Transform enemyGrabTransform = enemy.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._grab);
			if( grabMove == null )
			{      
				transform.parent = null;          
				transform.eulerAngles = Vector3.zero;
				enemyGrabTransform.position = _originalGrabPos;
			}
			else
			{
				enemyGrabTransform.localPosition = _originalGrabPos;
			}
		}
	}

	IEnumerator coCheckHit()
	{
		// This coroutine only drives animation: it plays hit01, waits for a hit clip and for its
		// end plus one frame, then picks the idle animation. It never changes state.
		CreatureAnimator	animator = GetComponentInChildren<CreatureAnimator>();		
		
		// 히트 설정
		animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.hit01);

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
		

		// 애니메이션 종료되고 난뒤에 idle로, 
		if (_beforeIdle != GlobalDefines.eFSM_Creature_State.NONE)
		{			
			// A saved charge idle resumes the skill2 loop. A saved state other than NONE or
			// CHARGEIDLE gets no new animation here.
			if (_beforeIdle == GlobalDefines.eFSM_Creature_State.CHARGEIDLE)
				creature.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.skill2_loop);
		}
		else
			creature.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01);

	}
}
