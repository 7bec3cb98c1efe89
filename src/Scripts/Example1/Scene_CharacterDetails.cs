/*
 * Sets up the character details scene. Its Start overrides SceneBase.Start without calling it, so
 * the saved open-UI stack is not replayed here. It adds the notice panel and a
 * Panel_CharacterDetails under _goParent, gives that panel the serialized sprite, viewport and SD
 * camera objects, starts the lobby battle with BattleObj, and hides _ViewUI while a message box is
 * shown.
 */
using UnityEngine;

public class Scene_CharacterDetails : SceneBase {
    [SerializeField]
    GameObject _goSpriteModel;
    [SerializeField]
    UIViewport _viewPort;

    [SerializeField]
    GameObject BattleObj;

	[SerializeField]
	GameObject _ViewUI;

	[SerializeField] 
	GameObject _ViewUIParent;

    [SerializeField]
    GameObject _goParent;
    [SerializeField]
    SpritePixelPerfect _PixelPerfect;

    [SerializeField]
    Camera _camSd;

    public override void Start()
    {
        Panel_GameNotice panelGameNotice = NGUITools.AddChild(UIRoot.list[0].gameObject,
                  SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_GameNotice")).GetComponent<Panel_GameNotice>();

        _ViewUIParent.SetActive(true);

        Panel_CharacterDetails cd =  NGUITools.AddChild(_goParent,
            SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CharacterDetails")).GetComponent<Panel_CharacterDetails>();

        cd.SetSpritePixelPerfect(_PixelPerfect);
        cd.SetModelParent(_goSpriteModel);
        // The panel writes the model anchor corners straight into the viewport's topLeft and
        // bottomRight fields through ref.
        cd.GetViewModelAnchor(ref _viewPort.topLeft, ref _viewPort.bottomRight);

        // The SD camera renders into whichever texture the panel returns.
        _camSd.targetTexture = cd.SetRenderTextureSD();

        MonoSingleton<BattleManager>.Instance.StartLobbyBattle(BattleObj);
        SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.CHARACTERDETAILS;

		GameSoundManager.Instance.PlayMusicExist(GameSoundManager.GameMusic.bgm_lobby, 1.0f);
	}

	public override void OnEvent(EventSystem.Msg.Base msg) {
		// Base handling runs first so scene-change events still work; _ViewUI is hidden while
		// rdata.show is true and shown again when it is false.
		base.OnEvent(msg);

		EventSystem.eType nType = msg.Type;

		switch (nType) {
			case EventSystem.eType.ShowMessageBox:
				EventSystem.Msg.ShowMessageBox rdata = msg as EventSystem.Msg.ShowMessageBox;

				_ViewUI.SetActive(!rdata.show);

				break;
		}
	}
}
