
/*
 * Sets up the workbench scene. It adds the game notice and workbench panels under the first UIRoot
 * and opens the workbench on the tab stored in GameManager. It then records the scene type and
 * plays the lobby music.
 */
using UnityEngine;

public class Scene_WorkBench : SceneBase
{
	public Scene_WorkBench()
	{
	}

	public override void Start()
	{
		Panel_GameNotice pcGameNotice = NGUITools.AddChild(UIRoot.list[0].gameObject , SingleTon<ResourceManager>.Instance.LoadUIPrefab( "Panel_GameNotice" )).GetComponent<Panel_GameNotice>();
        Panel_Workbench pcWorkbench = NGUITools.AddChild(UIRoot.list[0].gameObject , SingleTon<ResourceManager>.Instance.LoadUIPrefab( "Panel_Workbench" )).GetComponent<Panel_Workbench>();
        pcWorkbench.SetTabType(SingleTon<GameManager>.Instance.WorkbechOpentype);

        // The stored tab is reset right after it is read. A later opening therefore starts on
        // TAB_ANDROIDMAKING unless something sets another tab first.
        SingleTon<GameManager>.Instance.WorkbechOpentype = Panel_Workbench.TABTYPE.TAB_ANDROIDMAKING;

        SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.WORKBENCH;
        GameSoundManager.Instance.PlayMusicExist( GameSoundManager.GameMusic.bgm_lobby, 1f );
    }
}
