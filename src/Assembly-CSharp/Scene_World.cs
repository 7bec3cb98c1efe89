/*
 * Sets up the world scene. It clears GameManager's daily stage and adds the game notice and world
 * panels under the first UIRoot. It then runs SceneBase's Start, records LOBBY_STAGE_MODE as the
 * scene type and plays the lobby music.
 */
using UnityEngine;


public class Scene_World : SceneBase {

	public Scene_World()
	{
	}

	// Use this for initialization
	public override void Start ()
	{
        Panel_GameNotice pcGameNotice = NGUITools.AddChild(UIRoot.list[0].gameObject , SingleTon<ResourceManager>.Instance.LoadUIPrefab( "Panel_GameNotice" )).GetComponent<Panel_GameNotice>();

        SingleTon<GameManager>.Instance.MapDailyStage = null;
        Table_MapChapter pcTableMapChapter = SingleTon<DataManager>.Instance.GetTableMapChapter("Chapter_01N");
            Panel_World pcWorldUI = NGUITools.AddChild(UIRoot.list[0].gameObject , SingleTon<ResourceManager>.Instance.LoadUIPrefab( "Panel_World" )).GetComponent<Panel_World>();
            // SceneBase's Start runs after both panels exist and before the scene type is
            // recorded.
            base.Start();
        SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.LOBBY_STAGE_MODE;
        GameSoundManager.Instance.PlayMusicExist( GameSoundManager.GameMusic.bgm_lobby, 1f );
    }
}
