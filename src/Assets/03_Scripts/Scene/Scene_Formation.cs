/*
 * Sets up the squad formation scene. It creates the formation panel, hands it the pixel-perfect
 * helper and the sprite model parent, lets the panel fill in the viewport corners, and starts the
 * lobby battle on BattleObj. It then listens for message-box events and hides the formation view
 * UI while a box is shown.
 */
using System;
using EventSystem.Msg;
using UnityEngine;

public class Scene_Formation : SceneBase
{
    [SerializeField] private GameObject _goSpriteModel;
    [SerializeField] private UIViewport _viewPort;
    [SerializeField] private GameObject BattleObj;
    [SerializeField] private GameObject _ViewUI;
    [SerializeField] private SpritePixelPerfect _pixelPerfect;

    public override void Start()
    {
        var panel = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Formation")).GetComponent<Panel_Formation>();
        panel.SetSpritePixelPerfect(_pixelPerfect);
        SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.SQUADFORM;
        panel.SetModelParent(_goSpriteModel);
        // The panel writes the viewport's top-left and bottom-right anchors through the ref
        // arguments.
        panel.GetViewModelAnchor(ref _viewPort.topLeft, ref _viewPort.bottomRight);
        MonoSingleton<BattleManager>.Instance.StartLobbyBattle(this.BattleObj);

        EventSystem.Handler.RegListner(this, EventSystem.eType.ShowMessageBox);
        GameSoundManager.Instance.PlayMusicExist(GameSoundManager.GameMusic.bgm_lobby, 1);
    }

    public override void OnEvent(Base msg)
    {
        base.OnEvent(msg);
        switch (msg.Type)
        {
            case EventSystem.eType.ShowMessageBox:
                ShowMessageBox lmsg = msg as ShowMessageBox;
                _ViewUI.SetActive(!lmsg.show);
                break;
        }
    }
}
