using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using System.Linq;
using NodeEditorFramework;


public class Scene_BattleDialogNovel : Scene_DialogNovel {
	Panel_DialogNovel _panelDialogNovel;


	// Use this for initialization
	public override void Start () {
		// 씬내의 화면에서 보여야하는 UI

		Panel_GameNotice panelGameNotice = NGUITools.AddChild(UIRoot.list[0].gameObject,
			SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_GameNotice")).GetComponent<Panel_GameNotice>();

        // The main game UI is hidden for the whole cut scene; OnDestroy broadcasts the matching
        // show.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.GameMainUIShow(false));

		// DialogNovelInst points at this scene until OnDestroy clears it.
		DialogNovelInst = this;

		// Held true while the novel runs and reset to false in OnDestroy.
		KeyListener.GetClass().isPlaySequence = true;

		pcRenderTexture = new RenderTexture[4];
		pcRenderTexture[0] = Resources.Load("Texture/CharacterRenderTexture_NovelLeft", typeof(RenderTexture)) as RenderTexture;
		pcRenderTexture[1] = Resources.Load("Texture/CharacterRenderTexture_NovelRight", typeof(RenderTexture)) as RenderTexture;
		pcRenderTexture[2] = Resources.Load("Texture/CharacterRenderTexture_NovelCenter", typeof(RenderTexture)) as RenderTexture;
		pcRenderTexture[3] = Resources.Load("Texture/StaticRenderTexture", typeof(RenderTexture)) as RenderTexture;
		// Only slots 0 to 2 go to pcCamera, so pcCamera needs at least three entries; slot 3 feeds
		// StaticImageCamera.
		pcCamera[0].targetTexture = pcRenderTexture[0];
		pcCamera[1].targetTexture = pcRenderTexture[1];
		pcCamera[2].targetTexture = pcRenderTexture[2];

		StaticImageCamera.GetComponent<Camera>().targetTexture = pcRenderTexture[3];
     
        // VNS매니져를 이 Scene에 만들어줌.
		GameObject vitmObj = new GameObject("NovelSceneManager"); //VNSceneManager를 위한 오브젝트 생성
		vitmObj.AddComponent<VNSceneManager> ();
		ActorManager am = vitmObj.AddComponent<ActorManager>(); //버블이미지 이외의 모든 액터들을 관리하는 액터매니저 생성
		am.offscreen_left = offscreen_left; //대사에 참여하는 캐릭터들이 좌우로 떨어져 있는 위치 설정
		am.offscreen_right = offscreen_right;
		am.offscreen_top = offscreen_top; //위 아래 화면 밖 위치
		am.offscreen_bottom = offscreen_bottom;
		am._leftDest = _leftActorPos; //대사에 참여하는 캐릭터가 화면의 두개의 인물 자리에 등장할 때 마다 캐릭터가 놓이게 될
		am._righDest = _righActorPos; //좌우위치 가리키기

        Node nRootNode = null;

		_panelDialogNovel = NGUITools.AddChild(UIRoot.list.Last().gameObject,
			SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_DialogNovel")).GetComponent<Panel_DialogNovel>();
		
		// 씬매니저에서 넘겨준 인덱스값으로 DB에서 데이터 가지고오기.
		string cidx = SingleTon<GameManager>.Instance.CutsceneIndex;
		
		Table_CutScene cutSceneSet = SingleTon<DataManager>.Instance.GetCutScene(cidx);
		// With no cut scene row, setup stops here: the dialog panel exists, but no music, nodes or
		// auto mode are set.
		if(cutSceneSet == null) return;

		if(!string.IsNullOrEmpty(cutSceneSet.BGMFileName)) {
			GameSoundManager.Instance.PlayMusic(cutSceneSet.BGMFileName, 1.0f);
		}

		string fileName = cutSceneSet.FileName;
		// An empty or null file name falls back to "DG_Ch01Stage01_1".
		List<Table_DialogScript> nodeList = SingleTon<DataManager>.Instance.GetDialogScript(string.IsNullOrEmpty(fileName) ? "DG_Ch01Stage01_1" : fileName);

        //VNS설정
        MonoSingleton<VNSceneManager>.Instance.starting_conversation = MonoSingleton<ConversationManager>.Instance;
		MonoSingleton<VNSceneManager>.Instance.transform.parent = transform; //부모로 설정하여 씬이 넘어갈 때 오브젝트가 삭제되게 함.
		MonoSingleton<ConversationManager>.Instance.transform.parent = transform; //대화매니져 역시 씬 넘어감에 따라 삭제 할 수 있게 부모로 설정

		// 노드 설정을 할 수 있도록 하는 부분
		Node cNode = null;

		foreach(Table_DialogScript data in nodeList) {
			CreateNode(MonoSingleton<ConversationManager>.Instance.gameObject, data, cNode, ref nRootNode);
		}

		// Auto advance is switched on only when the battle auto option is set.
		if (GameOption.BattleAuto) {
			_panelDialogNovel.OnBtnNovelAuto();
		}
	}

	/// <summary>
	/// Undoes Start: clears the instance, stops coroutines, releases the sequence flag and shows
	/// the main UI again.
	/// </summary>
	public override void OnDestroy() {
		DialogNovelInst = null;
		base.OnDestroy();

        StopAllCoroutines();

        KeyListener.GetClass().isPlaySequence = false;

		pcRenderTexture = null;
        
		_panelDialogNovel = null;

        EventSystem.Handler.Broadcast(new EventSystem.Msg.GameMainUIShow(true));
    }
}
