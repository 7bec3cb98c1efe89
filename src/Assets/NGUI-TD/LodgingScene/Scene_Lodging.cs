/*
 * Fills the lodging scene with walking characters. Up to ten story characters go in the main room,
 * each tied to its most-favored owned unit. Members of squads 0 and 1 go in the waiting room
 * matching their squad. A captain callback keeps one captain character at the captain spot,
 * replacing it when a different unit is chosen. When the server reports completed stories,
 * characters whose stories are done are destroyed and dropped from the list.
 */
using UnityEngine;
using LO_ClientNetwork;
using System.Collections.Generic;

public class Scene_Lodging : SceneBase 
{
    [SerializeField] private GameObject _goRoom;
    [SerializeField] private GameObject[] _goWaitRoom;
    [SerializeField] private RoomCaptain _roomCaptain;

    /// <summary>
    /// Room and waiting-room characters; the story-complete handler removes entries from it.
    /// </summary>
    private List<LodgingCharacter> _listLodgingCharacter = new List<LodgingCharacter>();
    /// <summary>
    /// Holds at most one captain, because the callback clears it before adding.
    /// </summary>
    private List<LodgingCharacter> _listLodgingCaptain = new List<LodgingCharacter>();

    void Start ()
    {
        base.Start();

        ObjectPools.Instance.Init(transform);

        Panel_Lodgin panel = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Lodgin")).GetComponent<Panel_Lodgin>();

        Dictionary<string, List<Table_PCStory>> dictPcStory = SingleTon<DataManager>.Instance.GetPcStoryDic();

        foreach (KeyValuePair<string, List<Table_PCStory>> pc in dictPcStory)
        {
            // The cap counts only story characters, because squad characters are added after this
            // loop.
            if (_listLodgingCharacter.Count < 10)
            {
                Table_PC pcTable = SingleTon<DataManager>.Instance.GetTablePC(pc.Key);

                GameObject go = null;
                go = new GameObject();

                go.transform.position = _goRoom.transform.position;
                LodgingCharacter lodging = go.AddComponent<LodgingCharacter>();
                lodging.SetPcStory(pc.Value);
                lodging.TablePC = pcTable;
                lodging.transform.localScale = Vector3.one * 0.7f;
                lodging.SetNavMap(_goRoom.transform.GetComponentInChildren<PolyNav.PolyNav2D>());
                _listLodgingCharacter.Add(lodging);

                ClientPcInfo bestFavorPc = SingleTon<DataManager>.Instance.GetPcStoryBestFavor(pcTable.Key);

                lodging.SetClientPc(bestFavorPc);
            }
        }
        List<SquadInfo> squadList = SingleTon<DataManager>.Instance.GetSquadInfo(new int[] {0, 1});
        for (int j = 0; j < squadList.Count; j++)
        {
            SquadInfo squadInfo = squadList[j];
            List<ClientPcInfo> pcList = Common.GetSquadClientPcsInfo(squadInfo);
            for (int i = 0; i < pcList.Count; i++)
            {
				ClientPcInfo clientPC = pcList[i];
                Table_PC pcTable = clientPC.PCTable;

                GameObject go = null;
                go = new GameObject();

                // _goWaitRoom is indexed by squad position, so it needs one entry per returned
                // squad.
                go.transform.position = _goWaitRoom[j].transform.position;
                LodgingCharacter lodging = go.AddComponent<LodgingCharacter>();
                lodging.TablePC = pcTable;
                
                Vector3 ppp = go.transform.localPosition;
                // Integer Random.Range excludes the maximum, so the offset runs from -15 to 14.
                ppp.x += Random.Range(-15, 15);
                go.transform.localPosition = ppp;
                go.transform.localScale = Vector3.one * 0.7f;

				lodging.SetClientPc(clientPC);
				lodging.SetNavMap(_goWaitRoom[j].transform.GetComponentInChildren<PolyNav.PolyNav2D>());
                _listLodgingCharacter.Add(lodging);
            }
        }

		_roomCaptain.SetCallback (pc=> {

			// Choosing the unit already shown leaves the current captain in place.
			foreach(LodgingCharacter captain in _listLodgingCaptain)
			{
				if(captain.ClientPcInfo.PCId == pc.PCId)
				{
					// 같은 PC면 그냥 빠져나감.
					return;
				}
			}

			foreach(LodgingCharacter captain in _listLodgingCaptain){
				captain.DestroyFavor();
				Destroy(captain.gameObject);
				
			}

			_listLodgingCaptain.Clear();

			Table_PC pcTable = pc.PCTable;
			
			GameObject go = null;
			go = new GameObject();
			
			go.transform.position = _roomCaptain.transform.position;
			LodgingCharacter lodging = go.AddComponent<LodgingCharacter>();
			lodging.TablePC = pcTable;
			
			Vector3 ppp = go.transform.localPosition;
			// Integer range, so the offset is only -1 or 0.
			ppp.x += Random.Range(-1, 1);
			go.transform.localPosition = ppp;
			go.transform.localScale = Vector3.one * 0.7f;
			
			lodging.SetClientPc(pc);
			lodging.SetNavMap(_roomCaptain.GetNav2D());
			lodging.Depth = 1;
			_listLodgingCaptain.Add(lodging);
		});

        SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.LODGING;

        EventManager.StartListening(this, (uint)ePKHeader.ePKHeader_W2C_STORY_COMPLETE, HandlePacketStoryComplete);

        // Sprites are sorted along the Y axis, so characters lower on screen draw over those above
        // them.
        Camera.main.transparencySortMode = TransparencySortMode.CustomAxis;
        Camera.main.transparencySortAxis = new Vector3(0.0f, 1.0f);

		GameSoundManager.Instance.PlayMusicExist(GameSoundManager.GameMusic.bgm_lobby);

		// Entering the lodging clears the new-gift red dot.
		SingleTon<DataManager>.Instance.AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_NEW_GIFT] = false;
    }

	public override void OnDestroy()
	{
		base.OnDestroy();
		EventManager.StopListening (this);
	}
    
	void HandlePacketStoryComplete(WebResponseState obj)
	{
		W2C_STORY_COMPLETE packet = obj as W2C_STORY_COMPLETE;
		
		if (packet.result.ErrorCode == 0) {
			// Walks backwards so RemoveAt does not shift entries not yet checked.
			for(int i = _listLodgingCharacter.Count - 1;i >= 0; --i)
			{
				LodgingCharacter pc = _listLodgingCharacter[i];
				if(pc.IsDelete(packet.result.StoryIdxList))
				{
					Destroy(pc.gameObject);
					_listLodgingCharacter.RemoveAt(i);
				}
			}
		}
	}
}
