/*
 * Marks the logo scene, keeps the screen awake and shows the logo panel, whose callback switches
 * to the title scene.
 */
using UnityEngine;

public class Scene_Logo : SceneBase {
    // Use this for initialization
    void Start()
    {
		SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.LOGO;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		Panel_Logo panel = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Logo")).GetComponent<Panel_Logo>();
		panel.SetCallback (()=> { SceneChange("Scene_Title"); });
    }
}
