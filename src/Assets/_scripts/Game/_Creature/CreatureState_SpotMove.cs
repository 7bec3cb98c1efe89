/*
 * Moves a creature in a straight line from where it stands on entry towards its MoveTarget, one
 * step per frame, and turns it left or right depending on its creature type. When it reaches or
 * passes the target, it snaps onto the target and moves its line-slot registration from the old
 * LineData to the target's LineData. It then broadcasts info updates and switches to IDLE or
 * CHARGEIDLE according to CurIdle. An optional NextSpotMove message supplies an end callback, a
 * speed and an initial pause flag. SpotMovePause events halt movement and show idle, and a new
 * NextSpotMove for the same creature re-enters the state from the current position.
 */
using UnityEngine;
using System.Collections;
using GlobalDefines;

//인게임에서만
public class CreatureState_SpotMove : FSMState<eFSM_Creature_State>
{
	private Creature		creature;
	private Transform		target;
    /// <summary>
    /// Y rotation captured on entry; each facing flip is set relative to it, so repeated moves do
    /// not add up turns.
    /// </summary>
    public float            startRotationY = 0;
    /// <summary>
    /// Called once on arrival and cleared on Exit, so it does not fire after the state has been
    /// left.
    /// </summary>
    private System.Action   pEnd;
    private float           characterSpeed;
    private bool            _pause;
	private Transform 		mTrans;
    /// <summary>
    /// Position on entry; IsCollision measures distances from it to detect overshoot.
    /// </summary>
    private Vector3         _myStartPos = new Vector3();

	public override void Enter(object param1, object param2, object param3)
	{
		base.Enter (param1, param2, param3);

        _pause = false;
        mTrans = transform;
        characterSpeed = Const.SPOT_MOVE_SPEED;

        EventSystem.Handler.RegListner(this, EventSystem.eType.NextSpotMove);
        EventSystem.Handler.RegListner(this, EventSystem.eType.SpotMovePause);

        startRotationY = mTrans.localEulerAngles.y;

        creature = GetComponent<Creature>();
		target = creature.MoveTarget;
        var msg = param1 as EventSystem.Msg.NextSpotMove;
        if (msg != null)
        {
            pEnd = msg.pEndedDelegate;
            // A moveSpeed of zero or less falls back to the default, and only characters use this
            // speed; monsters always use Const.SPOT_MONSTERMOVE_SPEED.
            characterSpeed = msg.moveSpeed > 0 ? msg.moveSpeed : Const.SPOT_MOVE_SPEED;
            _pause = msg.Pause;
        }

        // Recorded after all setup, so a re-entry measures overshoot from where the creature
        // stands now rather than from where it first started.
        _myStartPos = mTrans.position;

		StartCoroutine(MoveToTarget());
	}

	public override void Exit()
	{
		base.Exit();
		// Stops MoveToTarget, so leaving the state partway through the walk leaves the creature
		// where it is.
		StopAllCoroutines();
        pEnd = null;
	}

	public override void OnEvent(EventSystem.Msg.Base msg)
	{
		switch(msg.Type)
        {
		case EventSystem.eType.NextSpotMove:
			{
				var cast = msg as EventSystem.Msg.NextSpotMove;
				if(cast.creature == creature)
				{
					// Re-enters this same state with the message as param1; Enter then reads the
					// new callback and speed and restarts from the current position towards
					// creature.MoveTarget.
					Fsm.EqualsExit = false;
	                Fsm.ChangeState(eFSM_Creature_State.SPOTMOVE, msg);
				}
			}
			break;

        case EventSystem.eType.SpotMovePause:
            {
                var cast = msg as EventSystem.Msg.SpotMovePause;
                // Not filtered by creature, so one pause message affects every creature currently
                // in this state.
                _pause = cast.pause;
            }
            break;
		}
	}
	
    private IEnumerator MoveToTarget()
	{
		creature.Animator.PlayAnimation(eAndroidAnimationType.idle01, true);

		// The direction is fixed once; passing the target is caught by IsCollision rather than by
		// recomputing the direction.
		Vector3 moveDir = (target.position - mTrans.position).normalized;
        // Characters keep startRotationY when moving towards +x and add 180 otherwise, and
        // monsters do the reverse; for example, a character with startRotationY 0 whose target
        // lies at smaller x ends up at Y 180.
        if (creature.CreatureType == eCreatureType.CHARACTER)
        {
            if (moveDir.x > 0)
            {
                mTrans.localEulerAngles = new Vector3(mTrans.rotation.eulerAngles.x, startRotationY, mTrans.rotation.eulerAngles.z);
            }
            else
            {
                mTrans.localEulerAngles = new Vector3(mTrans.rotation.eulerAngles.x, startRotationY + 180, mTrans.rotation.eulerAngles.z);
            }
        }
        else if (creature.CreatureType == eCreatureType.MONSTER)
        {
            if (moveDir.x > 0)
            {
                mTrans.localEulerAngles = new Vector3(mTrans.rotation.eulerAngles.x, startRotationY + 180, mTrans.rotation.eulerAngles.z);
            }
            else
            {
                mTrans.localEulerAngles = new Vector3(mTrans.rotation.eulerAngles.x, startRotationY, mTrans.rotation.eulerAngles.z);
            }
        }

		float timeStep = 0f;
		while(true)
		{
            if (_pause == false)
            {
                // Restarts the move loop only if it is not already playing, so the clip is not
                // reset every frame.
                if (creature.Animator.IsCurrentPlay(eAndroidAnimationType.move) == false)
                {

                    creature.Animator.PlayAnimation(eAndroidAnimationType.move, true);
                }

                // Speed is in units per second; for example, speed 5 with deltaTime 0.02 advances
                // 0.1 units this frame.
                mTrans.position += (moveDir * ((creature.CreatureType == eCreatureType.CHARACTER) ? characterSpeed : Const.SPOT_MONSTERMOVE_SPEED) * Time.deltaTime);
            }
            else
            {
                if (creature.Animator.IsCurrentPlay(eAndroidAnimationType.idle01) == false)
                {

                    creature.Animator.PlayAnimation(eAndroidAnimationType.idle01, true);
                }
            }
			
			// Checked even while paused, so a creature already on the target still finishes.
			if(IsCollision())
			{
                mTrans.localScale = Vector3.one;
				// Snapping removes any overshoot from the last frame step.
				mTrans.position = target.position;
                if (pEnd != null)
                {
                    pEnd();
                }

                if (creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
                {
                    // LineSpot minus one is the index into the stage line data; the old slot is
                    // cleared only if it still holds this creature, so a slot another creature has
                    // taken is left alone.
                    LineData monsterData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(creature.LineSpot -1); 

                    if (monsterData.LineCreature == creature)
                    {
                        monsterData.LineCreature = null;
                    }
                }
                else
                {
                    LineData characterData = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(creature.LineSpot -1);

                    if (characterData.LineCreature == creature)
                    {
                        characterData.LineCreature = null;
                    }
                }

                // The target object must carry LineData; its LineSlot becomes the creature's new
                // LineSpot.
                var targetData = target.gameObject.GetComponent<LineData>();
                creature.LineSpot = targetData.LineSlot;

                targetData.LineCreature = creature;

				EventSystem.Handler.Broadcast(new EventSystem.Msg.CreateCreatureInfo(new System.Collections.Generic.List<Creature> {creature}));
				EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureInfoUpdate(creature));

                if(creature.CurIdle == eAndroidAnimationType.idle01 )
                {
                    Fsm.ChangeState(eFSM_Creature_State.IDLE);
                }
                else if (creature.CurIdle == eAndroidAnimationType.skill2_loop)
                {
                    Fsm.ChangeState(eFSM_Creature_State.CHARGEIDLE);
                }

                // Leaves the loop, which ends the coroutine after the state change.
                break;
			}

			// Sent every moving frame so info displays follow the creature.
			EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureInfoUpdate(creature));
			yield return null;
		}
	}

	
    /// <summary>
    /// Returns true once the creature is farther from the start than the target is, or within 0.1
    /// units of the target; for example, with the start at 0 and the target at 10, a position of
    /// 10.05 counts as arrived.
    /// </summary>
    private bool IsCollision()
	{
		float curPosLength = Mathf.Abs((this.transform.position - _myStartPos).magnitude);
        float targetPosLength = Mathf.Abs((target.transform.position - _myStartPos).magnitude);

		float myAndTarget = Mathf.Abs((creature.transform.position - target.transform.position).magnitude);
		const float value = 0.1f;		// 충돌 오차 임의값 

		if(curPosLength > targetPosLength )
		{
			return true;
		}

		if(myAndTarget < value )
		{
			return true;
		}

		return false;
	}
}
