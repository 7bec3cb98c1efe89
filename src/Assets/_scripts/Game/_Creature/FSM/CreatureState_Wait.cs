/*
 * Plays a looping wait animation and remembers an optional state to return to. A coroutine then
 * waits until the animator reaches idle01 or idle02 and that animation reports it is done. After
 * that it spawns a buff effect for the creature through BattleManager and changes to the
 * remembered state, or to IDLE. Finally it broadcasts round-action-end and action-directing-finish
 * messages and clears the BattleManager fields that the second message reads.
 */
using UnityEngine;
using System.Collections;
using GlobalDefines;

public class CreatureState_Wait : FSMState<eFSM_Creature_State>
{
    private Creature _Creature;
    private eFSM_Creature_State _beforeIdle;

    public override void Enter(object param1, object param2, object param3)
	{
		base.Enter (param1, param2, param3);

        _Creature = GetComponent<Creature>();

		_Creature.Animator.PlayAnimation(eAndroidAnimationType.wait, true);
        _beforeIdle = eFSM_Creature_State.NONE;
        // param1 must hold a boxed eFSM_Creature_State; a value of any other type throws an
        // InvalidCastException on unboxing.
        if (param1 != null)
            _beforeIdle = (eFSM_Creature_State)param1;

        StartCoroutine(coCheckAnim());
	}

	public override void Exit()
	{
		base.Exit();
		StopAllCoroutines();
	}

	public override void OnEvent(EventSystem.Msg.Base msg)
	{
	}


    private IEnumerator coCheckAnim()
    {
        var animator = GetComponentInChildren<CreatureAnimator>();
        while (true)
        {
            var type = animator.GetCurrentAnimType();
            if (type == eAndroidAnimationType.idle01 || type == eAndroidAnimationType.idle02)
            {
                break;
            }

            yield return null;
        }


        while(true)
        {
            if (animator.EndAnimationDone())
            {
                // Waits one more frame after the animation reports done before continuing.
                yield return null;
                break;
            }

            yield return null;
        }

        if (_Creature != null)
        {
            MonoSingleton<BattleManager>.Instance.SpwanBuffect(_Creature.GetAid());
        }

        if (_beforeIdle != eFSM_Creature_State.NONE)
        {
            Fsm.ChangeState(_beforeIdle, null, null, null);
        }
        else
        {
            Fsm.ChangeState(eFSM_Creature_State.IDLE);
        }


        EventSystem.Handler.Broadcast(new EventSystem.Msg.RoundActionEndCreateure(_Creature, 0));
        // Reads the stored creature and aid before they are reset below, so the message carries
        // the values set for this action.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.ActionDirectingFinish(MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature, MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreatureAid));

        MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreature = null;
        MonoSingleton<BattleManager>.Instance.ActionDirectingFinishCreatureAid = 0;


    }
}
