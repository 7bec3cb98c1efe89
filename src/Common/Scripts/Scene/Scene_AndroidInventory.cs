/*
 * Builds the Android inventory scene on start: adds the game notice and inventory panels under the
 * first UI root, records the scene type in the game manager and asks the sound manager for the
 * lobby music at full volume.
 */
using UnityEngine;

public class Scene_AndroidInventory : SceneBase {
    
	// Use this for initialization
	void Start () {

		Panel_GameNotice panelGameNotice = NGUITools.AddChild(UIRoot.list[0].gameObject,
			SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_GameNotice")).GetComponent<Panel_GameNotice>();

        Panel_AndroidInventory panelAndroidInventory = NGUITools.AddChild(UIRoot.list[0].gameObject,
            SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidInventory")).GetComponent<Panel_AndroidInventory>();
        
        SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.ANDROIDINVENTORY;

		GameSoundManager.Instance.PlayMusicExist(GameSoundManager.GameMusic.bgm_lobby, 1.0f);
    }
}
