using UnityEngine;

/// <summary>
/// Start hides SceneBase.Start without calling it, so saved popups are not reopened here.
/// </summary>
public class Scene_BattleTest : SceneBase {
	 
	[SerializeField]
	GameObject BattleObj;

	// Use this for initialization
	void Start () {

		UICamera.showTooltips = false;
		
		DataManager dataManager = SingleTon<DataManager>.Instance;

		// 데미지 스포너 만들기(액션 게이지 게이지 위에 쓰임)
		GetInstantPanel().AddComponent<UIDamageSpawner>();

		SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.BATTLESTAGE;

        // 배틀 매니저에 전투 오브젝트 배치
        MonoSingleton<BattleManager>.Instance.BattleObj = BattleObj;

	}
}
