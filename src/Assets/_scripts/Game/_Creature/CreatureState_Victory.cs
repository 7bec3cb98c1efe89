/*
 * Holds a creature in a looping victory animation, played through its child CreatureAnimator. When
 * a NextSpotMove aimed at this creature arrives, it switches to SPOTMOVE and passes that message
 * on.
 */
using UnityEngine;
using System.Collections;
using GlobalDefines;

public class CreatureState_Victory : FSMState<eFSM_Creature_State>
{
	private Creature _Creature;

	public override void Enter(object param1, object param2, object param3)
	{
		base.Enter (param1, param2, param3);

		_Creature = GetComponent<Creature>();

		EventSystem.Handler.RegListner(this, EventSystem.eType.NextSpotMove);
		GetComponentInChildren<CreatureAnimator>().PlayAnimation(eAndroidAnimationType.victory, true);
	}

	public override void Exit()
	{
		base.Exit();
		StopAllCoroutines();
	}

	public override void OnEvent(EventSystem.Msg.Base msg)
	{
		switch(msg.Type)
        {
		case EventSystem.eType.NextSpotMove:
			{
                var cast = msg as EventSystem.Msg.NextSpotMove;
                if (cast.creature == _Creature)
                {
                    // The message becomes param1 of SPOTMOVE, which reads its callback, speed and
                    // pause flag.
                    Fsm.ChangeState(eFSM_Creature_State.SPOTMOVE, msg);
                }
			}
			break;
		}
	}

	private IEnumerator coDelayMove(float delay, EventSystem.Msg.Base msg)
	{
		if( delay > 0.0f )
			yield return new WaitForSeconds(delay);

        Fsm.ChangeState(eFSM_Creature_State.SPOTMOVE, msg);
	}
}
