/*
 * Runs a creature's jump-swap state: on entry it saves the creature's home spawn position, then
 * jumps it onto the target creature's position while pushing that target along a fixed diagonal,
 * and swaps their LineSpot values. Movement durations arrive later through JumpMove events, so
 * each move coroutine waits until its duration is nonzero. An AttackingDamageEnd event starts the
 * return trip, which walks this creature back to the saved home position and moves the former
 * target to where this creature began returning, swapping spots again. While in the state, hits
 * play a random hit animation and fatal hits run the death sequence.
 */
using UnityEngine;
using System.Collections;
using GlobalDefines;
using EventSystem.Msg;

public class CreatureState_JumpMove : FSMState<eFSM_Creature_State> {
	private Creature _Creature;
	private Creature _target;
	Vector3 _myStartPos = new Vector3();
	Vector3 _targetPos = new Vector3();
	Vector3 vOriPos = new Vector3();
	private Coroutine _coMove;
	LineData lineData;
	bool lineMove;
	/// <summary>
	/// Creature whose JumpMove events set JumpLineMoveTime; each move coroutine sets it to the
	/// target when it starts.
	/// </summary>
	Creature lineIsPc;

	/// <summary>
	/// Durations for the target's and this creature's lerps; zero means no matching JumpMove
	/// message has arrived yet.
	/// </summary>
	float JumpLineMoveTime;
	float JumpMoveTime;
	/// <summary>
	/// Set once the return trip starts so further AttackingDamageEnd events cannot start it again;
	/// reset on each Enter.
	/// </summary>
	bool isLineMoveBack;
	/// <summary>
	/// Return-to-idle coroutine started by a hit; the return trip yields on it first so the hit
	/// reaction finishes before moving.
	/// </summary>
	private Coroutine _coroutinehit;

    public CreatureState_JumpMove()
	{
		
	}
	
	// State 초기화
	public override void Enter( object param1, object param2, object param3 )
	{
		base.Enter(param1, param2, param3);
		// Events handled in OnEvent while this state is active.
		EventSystem.Handler.RegListner (this, EventSystem.eType.AttackingDamageEnd);
		EventSystem.Handler.RegListner (this, EventSystem.eType.AttackHited);
		EventSystem.Handler.RegListner (this, EventSystem.eType.ProjectileHited);
		EventSystem.Handler.RegListner (this, EventSystem.eType.AnimSkillEnded);
		EventSystem.Handler.RegListner (this, EventSystem.eType.JumpMove);
		isLineMoveBack = false;
		lineIsPc = null;
		JumpMoveTime = 0f;
		_coroutinehit = null;
		_Creature = GetComponent<Creature>();

		// param1 is the target creature; only when it is given is the home position saved and the
		// jump started.
		if ( param1 != null )
		{
			_target = (Creature) param1;
			if ( _Creature.CreatureType == eCreatureType.CHARACTER || _Creature.CreatureType == eCreatureType.SUMMON ) // 캐릭터 | 소환수
			{
				// LineSpot is 1-based while the spawn transforms are indexed from 0, so spot 3
				// reads index 2.
				vOriPos = MonoSingleton<StageMapData>.Instance.GetSwapnTransform(_Creature.LineSpot-1).position;
			}
			else // 몬스터
			{
				vOriPos = MonoSingleton<StageMapData>.Instance.GetMonsterSwapnTransform(_Creature.LineSpot-1).position;
			}
			StartCoroutine (LineMove ());
		}

		
		if ( param2 != null )
		{
			AttackingDamageEnd attackingEndMsg = ((AttackingDamageEnd)param2);
			
			if (attackingEndMsg != null)
				EventSystem.Handler.Broadcast( attackingEndMsg );
		}
		
		// An AttackTargetInfo with at least one skill entry announces the first skill as a
		// SpecialAction and attaches the UIBattleProtect UI to the creature's breast transform.
		if ( param3 != null )
		{
			var atkInfo = param3 as LO_ClientNetwork.AttackTargetInfo;
			if(atkInfo != null)
			{
				if(atkInfo.SsInfoList.Count > 0)
				{
					EventSystem.Handler.Broadcast( new SpecialAction(_Creature, atkInfo.SsInfoList[0].SkillKeyString, string.Empty) );

					Transform body = _Creature.GetSpecialTransform(eCreatureSpecialPositionType._Breast);

					var uiGo = NGUITools.AddChildRoot( SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleProtect") );
					UICreatureSprite skillIcon = uiGo.GetComponent<UICreatureSprite>();
					skillIcon.SetUI(body);
				}
			}
		}
    }
	
	// State 종료화
	public override void Exit()
	{
		base.Exit();
		
		// Stops the move, hit and death coroutines and this object's LeanTween tweens, so leaving
		// mid-jump leaves positions where they stand.
		StopAllCoroutines();
		LeanTween.cancel(gameObject);

	}

	public override void OnEvent(EventSystem.Msg.Base msg)
	{
		switch(msg.Type)
		{
		// Starts the return trip at most once per Enter because of the isLineMoveBack guard.
		case EventSystem.eType.AttackingDamageEnd:
			if (!isLineMoveBack) {// 공격선턴강제넘겨짐 방지
				StartCoroutine (LineMoveBack ());
			}
			break;	
		// Durations are routed by creature: a message for this creature sets its own jump time,
		// one for the pushed target sets the target's, any other is ignored.
		case EventSystem.eType.JumpMove:
			JumpMove jm = (object)msg as JumpMove;
			if (jm.pCreature == _Creature)
				JumpMoveTime = jm.moveTime;
			else if (jm.pCreature == lineIsPc)
				JumpLineMoveTime = jm.moveTime;
			break;	
		case EventSystem.eType.AttackHited:
			EventSystem.Msg.AttackHited hitMsg = (EventSystem.Msg.AttackHited)msg;
			// A miss produces no reaction.
			if( hitMsg.miss == true )
				return;
			
			// Only hits on this creature react, and the reaction depends on whether it is still
			// alive after the hit.
			if( hitMsg.pTarget == _Creature )
			{
				if( hitMsg.pTarget.Live() == eCreatureState.LIVE)
					HitAnim();
				else // 즉사
					Die();
			}
			break;
	
		case EventSystem.eType.ProjectileHited:
			EventSystem.Msg.ProjectileHited ProjectileMsg = (EventSystem.Msg.ProjectileHited)msg;
			// DicMisss is read only after confirming this creature is in Target.
			if( ProjectileMsg.Target != null && ProjectileMsg.Target.Contains( _Creature ) )
			{
				if( ProjectileMsg.DicMisss[_Creature] == true )
					return;
				
				if( _Creature.Live() == eCreatureState.LIVE)
					HitAnim();
				else // 즉사
					Die();
			}
			break;
		}
	}

	void OnDisable(){
	}
	
	/// <summary>
	/// Range(0,2) returns 0 or 1, so hit01 and hit02 are picked with equal odds; the return-to-idle
	/// watcher starts only when hitCount is zero or less.
	/// </summary>
	void HitAnim()
	{
		// Hit 애니메이션 실행
		eAndroidAnimationType type = eAndroidAnimationType.hit01;
		if(UnityEngine.Random.Range(0,2) == 0)
			type = eAndroidAnimationType.hit02;
		
		_Creature.Animator.PlayAnimation(type, true);
		
		if( _Creature.hitCount <= 0 )
			_coroutinehit = StartCoroutine( coCheckAnim() );
	}
	
	/// <summary>
	/// Waits first until the animator actually reports a hit clip, then until EndAnimationDone plus
	/// one more frame, and only then plays idle01; without the first wait the end check could read
	/// the previous clip.
	/// </summary>
	IEnumerator coCheckAnim()
	{
		CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();
		
		while(true)
		{
			eAndroidAnimationType type = animator.GetCurrentAnimType();
			if(type != eAndroidAnimationType.hit01 && type != eAndroidAnimationType.hit02)
				yield return null;
			else
				break;
		}

		
		while(true)
		{
			if(animator.EndAnimationDone() == true)
			{
				yield return null;
				break;
			}
			else
				yield return null;
		}
		_Creature.Animator.PlayAnimation(eAndroidAnimationType.idle01, true);
	}

	/// <summary>
	/// Jumps this creature from its position to the target's while the target slides 5 units along
	/// a diagonal; each lerp starts only once its duration arrives through a JumpMove event.
	/// </summary>
	IEnumerator MoveToTargetRow()
	{
		JumpMoveTime = 0f;
		JumpLineMoveTime = 0f;
		CreatureAnimator creatureAnimator = _Creature.Animator;
		Vector3 vTarget = new Vector3 ();
		vTarget = _target.transform.position;
		Vector3 vJumpMoveStart = transform.position;
		Vector3 vJumpMoveEnd = vTarget;
		Vector3 linePCStart = new Vector3 ();
		Vector3 linePCEnd = new Vector3 ();

		float time = 0f;
		float lineTime = 0f;

		lineIsPc = _target;
		Creature isPC = _target;

		creatureAnimator.PlayAnimation(eAndroidAnimationType.frontstep, true);
		if (isPC != null) {
			// Angle is -3π/4 for a CHARACTER target, -π/4 otherwise. For -3π/4: cos ≈ -0.707 and
			// -sin ≈ 0.707, giving an offset of about (-3.54, 3.54); for -π/4 it is about (3.54,
			// 3.54).
			float r = (isPC.CreatureType == eCreatureType.CHARACTER)?(-3 *(Mathf.PI/4)):(-Mathf.PI/4);
			float deltax = 5.0f * Mathf.Cos(r);
			float deltay = -5.0f * Mathf.Sin(r);

			linePCStart = isPC.transform.position;
			linePCEnd = isPC.transform.position + new Vector3 (deltax, deltay, 0);

			isPC.Animator.PlayAnimation(eAndroidAnimationType.backstep, true);


		}

		// Holds in frontstep until a JumpMove message for this creature sets JumpMoveTime.
		while (JumpMoveTime == 0) {
			yield return null;
		}

		while(true)
		{
			time += Time.deltaTime;
			// 돌진
			transform.position = Vector3.Lerp( vJumpMoveStart, vJumpMoveEnd, time / JumpMoveTime);
			// Finishes once one second has elapsed; Lerp clamps at 1, so with JumpMoveTime 0.5 the
			// creature reaches the target at 0.5 s and holds there until this snap.
			if(time > 1f) {
				
				creatureAnimator.PlayAnimation(_Creature.CurIdle, true);
				transform.localScale = Vector3.one;
				transform.position = vTarget;
				if (isPC != null) {
					isPC.Animator.PlayAnimation (isPC.CurIdle, true);
					isPC.transform.position = linePCEnd;
				}
				ChangeLineSpot(isPC);
				yield return null;
				break;
			}
			// The target moves only after its own duration arrives; if none comes it is snapped
			// straight to linePCEnd at the finish.
			if (isPC != null && JumpLineMoveTime != 0) {
				lineTime += Time.deltaTime;
				isPC.transform.position = Vector3.Lerp (linePCStart, linePCEnd, lineTime / JumpLineMoveTime);
			}

			yield return null;
		}
	}

	/// <summary>
	/// Return trip: waits for any hit coroutine, then moves this creature to the saved home
	/// position and the former target to this creature's current position. With zero HP this
	/// creature skips its own animation, movement and wait for JumpMoveTime, yet the target still
	/// moves and spots are still swapped.
	/// </summary>
	IEnumerator MoveBackkToTargetRow(){
		yield return _coroutinehit;
		JumpMoveTime = 0f;
		JumpLineMoveTime = 0f;
		CreatureAnimator creatureAnimator = GetComponentInChildren<CreatureAnimator>();

		if (_Creature.GetCurrentHP() != 0) {
			creatureAnimator.PlayAnimation (eAndroidAnimationType.idle01, true);
		}
		Vector3 vStart = transform.position;
		Vector3 vEnd = vOriPos;

		Vector3 linePCStart = new Vector3 ();
		Vector3 linePCEnd = new Vector3 ();
		lineIsPc = _target;
		Creature isPC = _target;
		if (isPC != null) {
			linePCStart = isPC.transform.position;
			linePCEnd = vStart;
		}

		if (_Creature.GetCurrentHP() != 0) {
			creatureAnimator.PlayAnimation (eAndroidAnimationType.frontstep, true);
		}
		if (isPC != null) {
			isPC.PlayAnimation (eAndroidAnimationType.frontstep, true);
		}
			float time = 0f;
			float lineTime = 0f;

		while(JumpMoveTime == 0 && _Creature.GetCurrentHP() != 0)
		{
			yield return null;
		}
		while(true)
		{
			time += Time.deltaTime;
			if (_Creature.GetCurrentHP() != 0) {
				transform.position = Vector3.Lerp (vStart, vEnd, time / JumpMoveTime);
			}
			if(time > 1f) {
				if (_Creature.GetCurrentHP() != 0) {
					creatureAnimator.PlayAnimation (eAndroidAnimationType.idle01, true);

					transform.localScale = Vector3.one;
					transform.position = vEnd;
				}
				if (isPC != null) {
					isPC.Animator.PlayAnimation (isPC.CurIdle, true);
					isPC.transform.position = linePCEnd;
				}
				ChangeLineSpot(isPC);
				yield return null;
				break;
			}
			if (isPC != null && JumpLineMoveTime != 0) {
				lineTime += Time.deltaTime;
				isPC.transform.position = Vector3.Lerp (linePCStart, linePCEnd, lineTime / JumpLineMoveTime);
			}
			yield return null;
		}
	}

	/// <summary>
	/// Swaps LineSpot between this creature and isPC, then recomputes only this creature's special
	/// positions and CurrentPos from its transform.
	/// </summary>
	void ChangeLineSpot(Creature isPC){
		int tmp = _Creature.LineSpot;
		_Creature.LineSpot = isPC.LineSpot;
		isPC.LineSpot = tmp;
		_Creature.CalcSpecialPosition();
		_Creature.CurrentPos = _Creature.mTransform.position;
	}

	IEnumerator LineMove(){
		yield return StartCoroutine( MoveToTargetRow() );
	

		// Sent only after the jump coroutine has completed.
		EventSystem.Handler.Broadcast (new EventSystem.Msg.JumpMoveEnd ());
	}

	IEnumerator LineMoveBack(){

		isLineMoveBack = true;
		yield return StartCoroutine (MoveBackkToTargetRow ());
		// After returning, a creature with zero HP is removed from the battle; otherwise the FSM
		// goes back to IDLE.
		if (_Creature.GetCurrentHP () == 0) {
			MonoSingleton<BattleManager>.Instance.RemoveCreature(GetComponent<Creature>());
		} else {
			Fsm.ChangeState (eFSM_Creature_State.IDLE, null, null, null);
		}
	}
	/// <summary>
	/// coDie waits until the animator reports idle01 before it switches to the die clip.
	/// </summary>
	void Die()
	{
		_Creature.PlayAnimation(eAndroidAnimationType.idle01, true);
		StartCoroutine( coDie() );
	}
	IEnumerator coDie()
	{
		CreatureAnimator animator = GetComponentInChildren<CreatureAnimator>();
		
		while(true)
		{
			if(animator.GetCurrentAnimType() == eAndroidAnimationType.idle01)
				break;
			
			yield return null;
		}
		
		animator.PlayAnimation(eAndroidAnimationType.die, true);
		#region AnimationEvent 설정
		// Adds an EventDie animation event at half the die clip's length when the clip has none,
		// so it is added once per clip; a 2 s clip fires it at 1 s.
		int dieEventCount = animator.GetEventCount (eAndroidAnimationType.die, "EventDie");
		if (dieEventCount == 0) {
			float dieLength = animator.GetAnimLength(eAndroidAnimationType.die);

			AnimationEvent dieEvent = new AnimationEvent();
			dieEvent.functionName = "EventDie";
			dieEvent.time = dieLength * 0.5f;

			AnimationClip dieClip = animator.GetClip(eAndroidAnimationType.die);
			dieClip.AddEvent(dieEvent);
		}
		#endregion
		animator.HideSelfEffect();

		// Waits until die is the current clip, then its full length, before running the fade-out.
		while(true)
		{
			if(animator.GetCurrentAnimType() == eAndroidAnimationType.die)
				break;
			
			yield return null;
		}
		
		float time = animator.GetCurAnimLength();
		
		yield return new WaitForSeconds( time );
		
		yield return _Creature.DieFadeOut();
	}
}
