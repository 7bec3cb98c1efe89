using UnityEngine;

/// <summary>
/// Start does not call base.Start, so saved popups are not reopened in battle.
/// </summary>
public class SceneStageBattle : SceneBase {

    [SerializeField]
    GameObject BattleObj;

    // Use this for initialization
    void Start()
    {
        // 튜토리얼 설정 
        SingleTon<TutorialManager>.Instance.SetTutorialPrefSetting();
        
		Panel_GameNotice panelGameNotice = NGUITools.AddChild(UIRoot.list[0].gameObject,
			 SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_GameNotice")).GetComponent<Panel_GameNotice>();

        KeyListener.GetClass().isPlaySequence = true; // 배틀 초기 로딩 사운드 처리때문에..

        UICamera.showTooltips = false;

        // 데이터 매니져 유니티 씬에 미리 만들어 놓음 배틀 테스트 씬에 배치
        DataManager dataManager = SingleTon<DataManager>.Instance;
        
        // 데미지 스포너 만들기(액션 게이지 게이지 위에 쓰임)
        GetInstantPanel().AddComponent<UIDamageSpawner>();

        // 터치, 마우스 입력 받는 직육면체 패널 만들기
         GameObject goPanelCreatureTouch =
             NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CreatureTouch"));

        // 캐릭터 정보 보여주는 UI창(이름, 체력바, 액션 게이지바)
        GameObject goPanelCreatureInfo =
            NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CreatureInfo"));

        // 버프, 디버프 텍스트 표시화면 (CreatureTouch에서 사용)
        GameObject goPanelBuffChange =
            NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_BuffEffect"));


        // The battle starts before the scene type is set and before battle scene data is applied.
        MonoSingleton<BattleManager>.Instance.StartBattle(BattleObj);
        SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.BATTLESTAGE;

        SingleTon<GameManager>.Instance.SetBattleSceneData();

        // BattleSpeed indexes GameSpeedArray and must stay within its bounds. SceneBase.OnDestroy
        // sets the scale back to 1.
        Time.timeScale = Common.GameSpeedArray[GameOption.BattleSpeed];
    }

    /// <summary>
    /// Adds nothing beyond base, which unregisters listeners and restores Time.timeScale.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
    }
}
