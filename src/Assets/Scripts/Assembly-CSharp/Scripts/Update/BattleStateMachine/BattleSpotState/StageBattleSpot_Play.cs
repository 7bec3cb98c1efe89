/*
 * Shows the battle panel while a spot is in play and handles the end of action directing. On that
 * event it shows damage numbers and updates HP, and it reports a finished skill to the battle
 * server. The panel is reused from BattleManager when present, otherwise spawned from the UI pool,
 * and it is hidden on Exit.
 */
using UnityEngine;

public class StageBattleSpot_Play : FSMState<GlobalDefines.eBATTLESPOTSTATE>
{
    Panel_StageBattle stageBattle;

    public override void Enter(object param1, object param2, object param3)
    {
        base.Enter(param1, param2, param3);
        // 선택 이벤트 초기화
        MonoSingleton<BattleManager>.Instance.selectEvent = null;
        stageBattle = MonoSingleton<BattleManager>.Instance.PanelStageBattle;
        if (stageBattle == null)
        {
            stageBattle = ((Component) MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("Panel_StageBattle",
                ((Component) UIRoot.list[0]).transform)).GetComponent<Panel_StageBattle>();
            stageBattle.InitStageBattle();
        }
        else
        {
            stageBattle.gameObject.SetActive(true);
            // Both branches call InitStageBattle, so every entry starts the panel from its initial
            // setup.
            stageBattle.InitStageBattle();
        }

        EventSystem.Handler.RegListner(this,EventSystem.eType.ActionDirectingFinish);
    }

    public override void Exit()
    {
        base.Exit();
        StopAllCoroutines();
        if (stageBattle != null)
        {
            stageBattle.gameObject.SetActive(false);
        }
        EventManager.StopListening(this);
    }

    private int currentAttackCount;

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.ActionDirectingFinish:
                EventSystem.Msg.ActionDirectingFinish directingFinish = msg as EventSystem.Msg.ActionDirectingFinish;
                if (directingFinish.directingCreature != null)
                {
                    // A null result means there is no damage to show for this creature.
                    LO_ClientNetwork.S2C_HP hp = MonoSingleton<BattleManager>.Instance.GetTargetDamage(directingFinish.directingCreature);

                    if (hp != null)
                    {
                        MonoSingleton<UIDamageSpawner>.Instance.Spawn(directingFinish.directingCreature.GetSpecialTransform(GlobalDefines.eCreatureSpecialPositionType._damage), UIDamage.DamageFontType.Enemy,
                            hp.Damage, hp.IsCri, false);
                        // The HP is set from the server's value, not by subtracting the damage.
                        directingFinish.directingCreature.SetHp(hp.HP);
                    }
                }

                // Any nonzero Aid sends the ended-skill packet, whether or not a creature was
                // given.
                if (directingFinish.Aid != 0)
                {
                    LO_ClientNetwork.C2S_SKILL_PLAY_TIME_ENDED packet = new LO_ClientNetwork.C2S_SKILL_PLAY_TIME_ENDED();
                    packet.PlayingSkillAid = directingFinish.Aid;
                    SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_SKILL_PLAY_TIME_ENDED, packet);
                }
                break;
        }
    }
}
