/*
 * Walks a creature in a straight line to its MoveTarget transform at constant speed, first
 * clearing the creature from its old line slot. It faces the creature along the move direction,
 * with characters or summons and monsters using opposite yaw offsets, and broadcasts a
 * CreatureInfoUpdate every frame. On arrival it snaps into place, then either calls the delegate
 * from a NextSpotMove parameter or claims the target's LineData slot and broadcasts
 * RoundActionEndCreateure, and returns to IDLE.
 */
using UnityEngine;
using System.Collections;
using GlobalDefines;
using EventSystem.Msg;

public class CreatureState_Move : FSMState<eFSM_Creature_State>
{	
	private Creature creature;
	private Transform target;

	/// <summary>
	/// Arrival callback taken from a NextSpotMove parameter; cleared on Exit.
	/// </summary>
	System.Action pEnd;
	
	/// <summary>
	/// Local Y rotation at Enter; facing is set to this value or this plus 180, and restored on
	/// arrival.
	/// </summary>
	public float startRotationY;

	Vector3 _myStartPos = new Vector3();
    public CreatureState_Move()
	{

	}
	
	// State 초기화
	public override void Enter( object param1, object param2, object param3 )
	{
		base.Enter(param1, param2, param3);

		startRotationY = transform.localEulerAngles.y;

		GetComponentInChildren<CreatureAnimator>().PlayAnimation( eAndroidAnimationType.move, true );

		creature = GetComponent<Creature>();
		target = creature.MoveTarget;

		LineData pTargetLineData = null;
		// LineSpot is 1-based, so line data is read at LineSpot-1 and that old slot is emptied
		// before moving.
		if( creature.CreatureType == eCreatureType.CHARACTER || creature.CreatureType == eCreatureType.SUMMON ) // 캐릭터 | 소환수
			pTargetLineData = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(creature.LineSpot-1);
		else if( creature.CreatureType == eCreatureType.MONSTER ) // 몬스터
			pTargetLineData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(creature.LineSpot-1);


		pTargetLineData.LineCreature = null;

		// With no parameter this is a plain step to the next spot and costs Const.MOVE_POINT from
		// the turn value.
		if(param1 == null)
		{ // 다음 칸으로 이동
			creature.CurrentTurnValue -= Const.MOVE_POINT;
			creature.NetTurnValue = creature.CurrentTurnValue;
		}
		else
		{
			NextSpotMove msg = param1 as NextSpotMove;
			if( msg != null)
				pEnd = msg.pEndedDelegate;
		}
		
		#region 움직이는 방향 위해 좌표 설정

		_myStartPos = transform.position;

		#endregion
		
		StartCoroutine( MoveToTarget() );
    }
	
	// State 종료화
	public override void Exit()
	{
		base.Exit();
		
		StopAllCoroutines();
		pEnd = null;
	}

	public override void OnEvent(EventSystem.Msg.Base msg)
	{
	}

	IEnumerator MoveToTarget()
	{
		Vector3 moveDir = (target.position - transform.position).normalized;
		
		// Characters and summons face startRotationY when moving toward +x; monsters use the
		// opposite yaw for the same direction.
		if( creature.CreatureType == eCreatureType.CHARACTER || creature.CreatureType == eCreatureType.SUMMON) // 캐릭터 | 소환수
		{
			if(moveDir.x > 0)
				transform.localEulerAngles = new Vector3(transform.rotation.eulerAngles.x, startRotationY, transform.rotation.eulerAngles.z);
			else
				transform.localEulerAngles = new Vector3(transform.rotation.eulerAngles.x, startRotationY+180, transform.rotation.eulerAngles.z);
		} 
		else if( creature.CreatureType == eCreatureType.MONSTER ) // 몬스터
		{
			if(moveDir.x > 0)
				transform.localEulerAngles = new Vector3(transform.rotation.eulerAngles.x, startRotationY+180, transform.rotation.eulerAngles.z);
			else
				transform.localEulerAngles = new Vector3(transform.rotation.eulerAngles.x, startRotationY, transform.rotation.eulerAngles.z);
		}

		while(true)
		{
			transform.position += moveDir * Const.SPOT_MOVE_SPEED * Time.deltaTime;
			if( IsCollision() )
			{
				transform.localEulerAngles = new Vector3(transform.rotation.eulerAngles.x, startRotationY, transform.rotation.eulerAngles.z);
				transform.localScale = Vector3.one;
				transform.position = target.position;

				EventSystem.Handler.Broadcast(new CreatureInfoUpdate(creature));

				if(pEnd != null)
				{
					pEnd();
				}
				else
				{
					// Without a callback the creature takes over the target slot and ends its
					// round action itself.
					LineData lineData = target.GetComponent<LineData>();
					
					creature.LineSpot = lineData.LineSlot;
					lineData.LineCreature = creature;

					EventSystem.Handler.Broadcast( new RoundActionEndCreateure(creature, 0));
				}

                Fsm.ChangeState(eFSM_Creature_State.IDLE, null, null, null);
				break;
			}

			EventSystem.Handler.Broadcast(new CreatureInfoUpdate(creature));

			yield return null;
		}
	}


	/// <summary>
	/// Arrives when the distance travelled exceeds the start-to-target distance, or when within 1
	/// unit of the target; e.g. target 4 units away at 0.3 per frame: at 3.0 the gap is exactly 1,
	/// at 3.3 it is 0.7, so it arrives there and is snapped to the target.
	/// </summary>
	private bool IsCollision()
	{
		float myPos = Mathf.Abs((transform.position - _myStartPos).magnitude);
		float TargerPos = Mathf.Abs((target.transform.position - _myStartPos).magnitude);
		if(myPos > TargerPos)
			return true;

		float d = Mathf.Abs((creature.transform.position - target.transform.position).magnitude);
		float min = 1f;
		if(d < min)
			return true;
		
		return false;
	}
}
