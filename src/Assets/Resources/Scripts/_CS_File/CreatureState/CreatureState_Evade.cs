/*
 * Makes a creature dodge. It steps back along a fixed diagonal from its line slot, waits until an
 * OriginalPositionEvade message names it, then steps forward to the slot and returns to its
 * previous state. Enter detaches the creature, broadcasts SetPlay(true) and starts evadeLoop. Exit
 * stops the coroutines and broadcasts SetPlay(false). JumpMove messages set JumpMoveTime, which
 * each step's tween divides by. MoveBackEvade stores originalPos for MoveOriPos, so the two
 * coroutines must run in that order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CreatureState_Evade : FSMState<GlobalDefines.eFSM_Creature_State> 
{
    private Creature creature;

	// 무브
	private float JumpMoveTime = 0;

	// 포지션 이벤트
	private bool _originalPositionEvade = false;
	/// <summary>
	/// This is the world position of the creature's line slot, written by MoveBackEvade and used as
	/// the return target in MoveOriPos.
	/// </summary>
	private Vector3 originalPos;

    // 상태 변경
    private Coroutine _coroutine;

	/// <summary>
	/// Holds the state to resume after the dodge. NONE means fall back to IDLE or CHARGEIDLE,
	/// depending on the current idle animation.
	/// </summary>
	private GlobalDefines.eFSM_Creature_State _preCreature_Stage;

	// 공격 끝 여부
	private EventSystem.Msg.AttackingDamageEnd _AttackingDamageEnd;		// 메시지 내용이 없어서 바로체인지 할 필요가 없어졌다.

    public CreatureState_Evade()
    { }

	public override void Enter( object param1, object param2, object param3 )
	{		
        base.Enter(param1, param2, param3);

		DetachToEnemy();

		// These fields survive between entries, so each evade resets them. Otherwise a stale
		// OriginalPositionEvade flag would skip the wait in MoveOriPos.
		_AttackingDamageEnd = null;
		_coroutine = null;
		_originalPositionEvade = false;
		
		// get owner component
		creature = GetComponent<Creature>();

		// Only AnimSkillEnded is registered here. JumpMove and OriginalPositionEvade are
		// registered when evadeLoop starts.
		EventSystem.Handler.RegListner(this, EventSystem.eType.AnimSkillEnded);

		EventSystem.Handler.Broadcast(new EventSystem.Msg.SetPlay(true));

		// 회피
		StartCoroutine(evadeLoop());

		_preCreature_Stage = GlobalDefines.eFSM_Creature_State.NONE;
		// evadeLoop reads this field only after it has yielded, so setting it after StartCoroutine
		// still happens in time.
		if (param1 != null)
			_preCreature_Stage = (GlobalDefines.eFSM_Creature_State)param1;	

		
		EventSystem.Msg.BattleLogText msg = new EventSystem.Msg.BattleLogText( Localization.Format("638", new object[]{ creature.GetName() }) );
		EventSystem.Handler.Broadcast(msg);

	}

	public override void Exit ()
	{
		base.Exit ();	
		StopAllCoroutines();

		EventSystem.Handler.Broadcast(new EventSystem.Msg.SetPlay(false));
		
	}

	void DetachToEnemy()
	{
		// The creature is reparented to the stage's creature parent and its world rotation is
		// zeroed, which clears any rotation it picked up while attached elsewhere.
		transform.parent = MonoSingleton<StageMapData>.Instance.CreatureParent;          
		transform.eulerAngles = Vector3.zero;
	}
	
	public override void OnEvent( EventSystem.Msg.Base msg )
	{
		switch( msg.Type )
		{
			// 공격시간
			case EventSystem.eType.JumpMove:
			{                
				var temp = msg as EventSystem.Msg.JumpMove;
				if (temp.pCreature == creature)
					JumpMoveTime = temp.moveTime;
			}break;

            case EventSystem.eType.AnimSkillEnded:
                {
                    var temp = msg as EventSystem.Msg.AnimSkillEnded;
                    if (temp.pPlayerType == creature)
                    {
                        DetachToEnemy();
                    }
                } break;

			case EventSystem.eType.OriginalPositionEvade:
			{
				var temp = msg as EventSystem.Msg.OriginalPositionEvade;
				if (temp.pCreature == creature)
					_originalPositionEvade = true;
			}break;
		}        
	}

	// 무빙 따로 코루틴을 돌리자                                                                                                             
	IEnumerator evadeLoop()
	{			
		// 포지션 이벤트 등록
		EventSystem.Handler.RegListner(this, EventSystem.eType.JumpMove);
		EventSystem.Handler.RegListner(this, EventSystem.eType.OriginalPositionEvade);

		yield return StartCoroutine(MoveBackEvade());
		yield return StartCoroutine(MoveOriPos());		

		//_AttackingDamageEnd 이녀석은 피격당했을때 필요해서 있다. 아니라면 Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
		if (_preCreature_Stage != GlobalDefines.eFSM_Creature_State.NONE)
			Fsm.ChangeState(_preCreature_Stage, null ,new EventSystem.Msg.AttackingDamageEnd());
		else
		{
			// A creature whose idle animation is the skill2 loop goes back to charge idle instead
			// of plain idle.
			if (creature.CurIdle == GlobalDefines.eAndroidAnimationType.skill2_loop)
				Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.CHARGEIDLE);
			else
				Fsm.ChangeState(GlobalDefines.eFSM_Creature_State.IDLE);
		}
    }
        	
	IEnumerator MoveBackEvade()
	{				
		float time = 0;

		// 라인 이동 정보
		float lineTime = 0;
		Vector3 linePCStart = new Vector3();
		Vector3 linePCEnd = new Vector3();

		float angle;
		// The angle is -3π/4 for characters and -π/4 otherwise. With radius 5, a character moves
		// by about (-3.54, 3.54) and a monster by about (3.54, 3.54), so each steps diagonally
		// upward in a mirrored direction.
		if (creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
			angle = -2.3561945f;
		else
			angle = -0.7853982f;

		int mCurveRadius = 5;
		float x = mCurveRadius * Mathf.Cos(angle);
		float y =-mCurveRadius * Mathf.Sin(angle);

		LineData ori = new LineData();
		// LineSpot is one-based, so slot 3 reads line data index 2.
		if (creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
			ori = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(creature.LineSpot-1);
		else
			ori = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(creature.LineSpot-1);
		
		linePCStart = ori.transform.position;
		linePCEnd = linePCStart + new Vector3(x, y, 0);
		originalPos = linePCStart;

		creature.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.backstep, true);
	
		// The step does not start until a JumpMove message for this creature sets a nonzero
		// duration.
		while( JumpMoveTime == 0 ) { yield return null; }

		// 라인 이동
		while(true)
		{
			lineTime += Time.deltaTime;
            // The loop runs for just over one second whatever JumpMoveTime is. Lerp clamps t at 1,
            // so with JumpMoveTime 0.5 the creature arrives at 0.5 s and holds there, and the
            // assignment below snaps it to the end if it has not yet arrived.
            creature.transform.position = Vector3.Lerp(linePCStart, linePCEnd, lineTime / JumpMoveTime);
			
			if (lineTime > 1)
			{
				creature.Animator.PlayAnimation(creature.CurIdle, true);

				// 이것저것 한뒤에 라인정해주는것이 이마일방지를 위해 기본으로 적용해줌				
				transform.position = linePCEnd;

				yield return new WaitForEndOfFrame();
				break;

			}
			yield return null;
		}
	}

	IEnumerator MoveOriPos()
    {
		// Clearing the duration makes the forward step wait for a fresh JumpMove message instead
		// of reusing the backstep's time.
		JumpMoveTime = 0;
		
		// 축 이동
		float time = 0;

		// 라인 이동 정보
		float lineTime = 0;
		Vector3 linePCStart = new Vector3();
		Vector3 linePCEnd = new Vector3();

		// The return starts from wherever the backstep left the creature and ends at the slot
		// position saved by MoveBackEvade.
		linePCStart = creature.transform.position;
		linePCEnd = originalPos;
		

		// Original 포지션 이벤트 왔을때까지 대기
		while(!_originalPositionEvade) { yield return new WaitForEndOfFrame(); }

		// 0.5초 기다림. 제자리로 돌아는 시점이 이게맞지않나
		yield return new WaitForSeconds(0.5f);
				
		creature.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.frontstep, true);
		
		while( JumpMoveTime == 0 ) { yield return null; }

		// 라인 이동
		while(true)
		{
			lineTime += Time.deltaTime;
            // The timing matches the backstep: t is clamped at 1, the loop exits once more than
            // one second has passed, and the position is then snapped to the slot.
            creature.transform.position = Vector3.Lerp(linePCStart, linePCEnd, lineTime / JumpMoveTime);
			
			if (lineTime > 1)
			{
				// 이것저것 한뒤에 라인정해주는것이 이마일방지를 위해 기본으로 적용해줌				
				transform.position = linePCEnd;

				yield return new WaitForEndOfFrame();
				break;

			}
			yield return null;
		}
	}
}
