/*
 * Sets up the second formation scene. After showing the notice panel and starting the lobby
 * battle, it gives the squad info panel the inspector's character lines. It then spawns one enemy
 * of a fixed model at each monster line transform and registers each in FormationSet and
 * BattleManager. It also switches the main camera to custom-axis transparency sorting and hides
 * the view UI while a message box is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Scene_Formation2 : SceneBase
{
    [SerializeField] private GameObject _ViewUI;
    [SerializeField] private Transform _goMonsterParent;
    [SerializeField] private Transform[] _transMonsterLine;
    [SerializeField] private List<GameObject> _listCharacterLine;
    [SerializeField] private GameObject BattleObj;

    public override void Start()
    {
        var panel = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_GameNotice")).GetComponent<Panel_GameNotice>();
        MonoSingleton<BattleManager>.Instance.StartLobbyBattle(BattleObj);

        SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.SQUADFORM;
        Panel_SquadInfo PanelSquad_Info = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_SquadInfo")).GetComponent<Panel_SquadInfo>();
        PanelSquad_Info.SetCharacterLine(_listCharacterLine);

        // Enemies get sequential Aid values starting at 1000 and a 1-based LineSpot. With three
        // line transforms that gives Aids 1000 to 1002 on spots 1 to 3, each with HP 10000.
        ulong nAid = 1000;
        for (int i = 0; i < _transMonsterLine.Length; i++)
        {
            var goTemp =new GameObject();
            goTemp.transform.position = _transMonsterLine[i].position;
            var monster = goTemp.AddComponent<FormationCharacter>();
            monster.LoadModel("Model_MP_NightChick_VR", true);
            // The Enemy component is read from the same object after LoadModel, and it is added to
            // both lists before its network info is filled in.
            var enemy = goTemp.GetComponent<Enemy>();
            MonoSingleton<FormationSet>.Instance.ListEnemy.Add(enemy);
            MonoSingleton<BattleManager>.Instance.ListCreature.Add(enemy);

            enemy.NetMonsterInfo = new LO_ClientNetwork.MonsterEnterInfo();
            enemy.NetMonsterInfo.Aid = nAid;
            enemy.NetMonsterInfo.HP = 10000;

            enemy.LineSpot = i + 1;
            nAid++;
        }

        MonoSingleton<FormationSet>.Instance.PanelSquadInfo = PanelSquad_Info;

        // Transparent sprites sort by distance along (0.01, 5, 0), so y dominates the draw order
        // and x only nudges it.
        Camera.main.transparencySortMode = TransparencySortMode.CustomAxis;
        Camera.main.transparencySortAxis = new Vector3(0.01f, 5, 0);

        GameSoundManager.Instance.PlayMusicExist(GameSoundManager.GameMusic.bgm_lobby, 1);
    }

    public override void OnEvent(EventSystem.Msg.Base msg)
    {
        base.OnEvent(msg);
        switch (msg.Type)
        {
            case EventSystem.eType.ShowMessageBox:
                EventSystem.Msg.ShowMessageBox lmsg = msg as EventSystem.Msg.ShowMessageBox;
                _ViewUI.SetActive(!lmsg.show);
                break;
        }
    }
}
