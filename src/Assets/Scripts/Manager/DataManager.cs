/*
 * Applies server responses for friends, squad and profile settings, PC stories, disassembly, PC
 * restore slots, enchanting and making to the DataManager's shared state: friend lists, story
 * lists and dictionaries, restore slots, inventory, resources and red-dot flags. Each handler
 * casts the response to its packet type and changes state only on a success error code; the
 * restore check also accepts 603 and 604. _listStoryIng and _listStoryRead are parallel lists kept
 * aligned by position, while _dicStoryIng and _dicStroyIngPcInfo index the same in-progress
 * stories by story index and by dialog PC key. Item changes go through ItemUpdate, which also runs
 * story start and end checks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LO_ClientNetwork;


public partial class DataManager : SingleTon<DataManager> {
	
	/// <summary>
	/// On success the received-request list is replaced as a whole; a null list from the server
	/// keeps the previous one.
	/// </summary>
	void PacketHandleFriendRecvList(WebResponseState obj)
	{
		W2C_FRIEND_RECVLIST res = obj as W2C_FRIEND_RECVLIST;

		if (res.result.ErrorCode == 0)
		{
			if(res.result.FriendRecvList != null)
				_friendRecvList = res.result.FriendRecvList;
		}
	}

	void PacketHandleFriendList(WebResponseState obj)
	{
		W2C_FRIEND_LIST res = obj as W2C_FRIEND_LIST;

		if (res.result.ErrorCode == 0)
		{
			if (res.result.FriendList != null)
			{
				// Merges rather than replaces: a friend is appended only if no entry with the same
				// WID exists, so repeated responses add no duplicates.
				for(int i=0;i<res.result.FriendList.Count;i++)
				{
					if(_friendList.Find(f => f.WID == res.result.FriendList[i].WID)==null)
						_friendList.Add(res.result.FriendList[i]);
				}
				// The red-dot check runs only when this response holds other than 10 entries; e.g.
				// saved FriendCount 12 and merged count 13 sets the friend red dot and saves 13.
				if(res.result.FriendList == null || res.result.FriendList.Count != 10 )
				{
					if(GameOption.FriendCount != _friendList.Count)
					{
						AlramNotice[(int)BenefitManager.REDDOT_IDX.FRIEND]=true;
						GameOption.FriendCount = _friendList.Count;
						GameOption.SaveReddot();
					}
				}
			}
		}
	}

	void PacketHandleSetMasterSquad(WebResponseState obj)
	{
		W2C_SET_MASTER_SQUAD res = obj as W2C_SET_MASTER_SQUAD;
		
		if (res.result.ErrorCode == 0)
		{
			// The server's squad index is narrowed to int for storage.
			_userInfo.MasterSquadIndex = (int)res.result.SquadIndex;
		}
	}
	
	void PacketHandlerSetMasterPc(WebResponseState obj)
	{
		W2C_SET_MASTER_PC res = obj as W2C_SET_MASTER_PC;
		
		if (res.result.ErrorCode == 0)
		{
			_userInfo.MasterPCID = res.result.MasterPCID;
		}
	}

	void HandlePacketSetProFileText(WebResponseState obj)	
	{
		W2C_SET_PROFILE_TEXT res = obj as W2C_SET_PROFILE_TEXT;
		
		if (res.result.ErrorCode == 0)
		{
			_userInfo.ProfileText = res.result.ProfileText;
		}
	}

	public UserInfo GetUserInfo()
	{
		return _userInfo;
	}

	void HandlePacketSetLeader(WebResponseState obj)
	{
		W2C_SET_LEADER res = obj as W2C_SET_LEADER;
		if (res.result.ErrorCode == 0)
		{
			// The squad is looked up by the target index narrowed to byte, and the new leader's
			// voice is played using that PC's Index.
			SquadInfo squad = GetSquad((byte)res.result.TargetSquadIndex);
			squad.LeaderPCID = res.result.LeaderPCID;

			ClientPcInfo pcinfo = GetMyPCClient(res.result.LeaderPCID);
			GameSoundManager.Instance.PlayVoice(pcinfo.Index, GlobalDefines.VOICETYPE.LEADER);
		}
	}

	void HandlePacketStoryRead(WebResponseState obj)
	{
		W2C_STORY_READ res = obj as W2C_STORY_READ;

		if (res.result.ErrorCode == 0)
		{
			// Finds the position of GameManager's current story in _listStoryIng and sets the same
			// position in the parallel _listStoryRead to 1 (read), then moves to the lodging
			// scene.
			int idx = _listStoryIng.FindIndex(l => l == SingleTon<GameManager>.Instance.CurrentPCStory.StoryNo);
			_listStoryRead[idx] = 1;

			EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange("Scene_Lodging",true,false));
		}
	}

	public void LoadTable(bool novel = false)
	{
		// data.bin is loaded from the textassets resources; the novel flag only picks which parser
		// reads it.
		TextAsset textAsset = SingleTon<ResourceManager>.Instance.LoadTextAsset("data.bin", "textassets");  
		if(novel)
			LoadJsonFileNovel(textAsset);
		else
			LoadJsonFile(textAsset);
	}

	void HandlePacketStoryComplete(WebResponseState obj)
	{
		W2C_STORY_COMPLETE res = obj as W2C_STORY_COMPLETE;

		if (res.result.ErrorCode == 0)
		{
			List<Table_MapStage> tableStage = new List<Table_MapStage>();
			List<int> idxList = res.result.StoryIdxList;
			// Sets the chapter red dot if any completed story opens a stage, stopping at the first
			// one found.
			for(int i=0 ,len = idxList.Count; i<len; i++)
			{
				int idx = idxList[i];
				Table_PCStory tStory = GetTablePcStory(idx);
				if( tStory!=null && !string.IsNullOrEmpty(tStory.DgStageOpen) )
				{
					AlramNotice[(int)BenefitManager.REDDOT_IDX.CHAPTER]=true;
					break;
				}
			}
			// Completed indexes join the success list, which HandlePacketStorySuccessList
			// guarantees is non-null.
			_listSuccessStoryIdx.AddRange(res.result.StoryIdxList);

			List<Table_PCStory> param = new List<Table_PCStory>();
			foreach(int idx in res.result.StoryIdxList)
			{
				_dicStoryIng.Remove(idx);
				// The position is taken before either RemoveAt, so read flags and story indexes
				// drop the same slot and stay aligned.
				int index = _listStoryIng.FindIndex(l => l == idx);
				_listStoryRead.RemoveAt(index);
				_listStoryIng.RemoveAt(index);
				Table_PCStory newTStory = SingleTon<DataManager>.Instance.GetTablePcStory(idx);
				// Removes the whole story list for that dialog PC key, not only this story.
				if(_dicStroyIngPcInfo.ContainsKey(newTStory.DialogPCKeyString))
					_dicStroyIngPcInfo.Remove(newTStory.DialogPCKeyString);

				// Collects stories whose start trigger is clearing this story; they are requested
				// together by SendStoryGet after the loop.
				GetTablePcStoryTriggerType(param,DLG_START_TRIGGER_TYPE.STORYCLEAR,idx.ToString());

				SingleTon<GameManager>.Instance.StoryComplete.Enqueue(newTStory);
				// Each stage key is registered once with its chapter stage, however many stories
				// open it.
				if( !string.IsNullOrEmpty(newTStory.DgStageOpen) && _dicStagePcStoryUnlock.ContainsKey(newTStory.DgStageOpen)==false)
					_dicStagePcStoryUnlock.Add(newTStory.DgStageOpen, GetTableChapterStage(newTStory.DgStageOpen));	//스토리 해금 시트
			}

			SendStoryGet(param);
		}
	}

	void HandlePacketStoryGet(WebResponseState obj)
	{

		W2C_STORY_GET res = obj as W2C_STORY_GET;

		if (res.result.ErrorCode == 0)
		{
			foreach(int idx in res.result.StoryIdxList)
			{
				// Dictionary.Add throws if the index is already present, so each story is expected
				// to arrive here once.
				_dicStoryIng.Add (idx,GetTablePcStory(idx));
				_listStoryGetList.Remove(idx);

				// A new story is appended to both parallel lists together, unread (0), keeping
				// their positions matched.
				_listStoryRead.Add(0);
				_listStoryIng.Add (idx);
				AlramNotice[(int)BenefitManager.REDDOT_IDX.PCSTORY]=true;
			}

			// Groups the received stories by dialog PC key, creating a list for a key the first
			// time it appears.
			List<Table_PCStory> listStory = GetTablePcStory(res.result.StoryIdxList);

			foreach(Table_PCStory tStory in listStory)
			{
				if(_dicStroyIngPcInfo.ContainsKey(tStory.DialogPCKeyString) == false)
					_dicStroyIngPcInfo.Add (tStory.DialogPCKeyString, new List<Table_PCStory>());

				_dicStroyIngPcInfo[tStory.DialogPCKeyString].Add (tStory);

			}
		}
	}

	void HandlePacketStorySuccessList(WebResponseState obj)
	{
		W2C_STORY_SUCCESSLIST res = obj as W2C_STORY_SUCCESSLIST;

		if (res.result.ErrorCode == 0)
		{
			// Replaced as a whole; a null list becomes empty so later AddRange calls have a list
			// to add to.
			_listSuccessStoryIdx = res.result.SuccessStoryIdxList;
			if(_listSuccessStoryIdx==null)
				_listSuccessStoryIdx = new List<int>();

			foreach(int idx in _listSuccessStoryIdx)
			{
				Table_PCStory tStory = SingleTon<DataManager>.Instance.GetTablePcStory(idx);
				if( !string.IsNullOrEmpty(tStory.DgStageOpen) && _dicStagePcStoryUnlock.ContainsKey(tStory.DgStageOpen)==false)
					_dicStagePcStoryUnlock.Add(tStory.DgStageOpen, GetTableChapterStage(tStory.DgStageOpen));	//스토리 해금 시트
			}
		}
	}

	void HandlePacketStoryIngList(WebResponseState obj)
	{
		W2C_STORY_INGLIST res = obj as W2C_STORY_INGLIST;
		if (res.result.ErrorCode == 0)
		{
			// _listStoryIng is replaced only when the server sends a list; missing dictionary
			// entries are filled first.
			if(res.result.IngStoryIdxList!=null)
			{
				foreach(int idx in res.result.IngStoryIdxList)
				{
					if(_dicStoryIng.ContainsKey(idx) == false)
						_dicStoryIng.Add (idx,GetTablePcStory(idx));
				}
				_listStoryIng = res.result.IngStoryIdxList;
			}

			_listStoryRead = res.result.ReadYNList;
			if(_listStoryRead==null)
				_listStoryRead = new List<int>();

			// _listStoryRead is indexed by positions of _listStoryIng, so the read list must be at
			// least as long as the in-progress list; only stories flagged 1 unlock their stage.
			for(int i=0; i<_listStoryIng.Count; i++)
			{
				int read = _listStoryRead[i];
				if(read == 1)
				{
					Table_PCStory tStory = _dicStoryIng[_listStoryIng[i]];
					if(string.IsNullOrEmpty(tStory.DgStageOpen) == false && _dicStagePcStoryUnlock.ContainsKey(tStory.DgStageOpen) == false)
						_dicStagePcStoryUnlock.Add(tStory.DgStageOpen, GetTableChapterStage(tStory.DgStageOpen));	//스토리 해금 시트

				}
			}

			// Builds the per-dialog-PC grouping from every entry in _dicStoryIng.
			foreach(KeyValuePair<int, Table_PCStory> tPCStory in _dicStoryIng)
			{
				if(_dicStroyIngPcInfo.ContainsKey(tPCStory.Value.DialogPCKeyString) == false)
					_dicStroyIngPcInfo.Add(tPCStory.Value.DialogPCKeyString, new List<Table_PCStory>());

				_dicStroyIngPcInfo[tPCStory.Value.DialogPCKeyString].Add (tPCStory.Value);
				
			}

		}
	}

	void Start () {
	}

	public void Init()
	{
		// Sets the _init flag and does nothing else.
		_init = true;
	}


	void HandlePakcetDisassemblePC(WebResponseState obj)
	{
		W2C_DISASSEMBLE_PC res = obj as W2C_DISASSEMBLE_PC;

		if (res.result.ErrorCode == 0)
		{
			//돌려주는 아이템 파싱해서 분해 리스트 보여주기
			var Normal = 0;
			var Advanced = 0;
			var Special = 0;
			if (res.result.RewardInfo.ItemRewardList != null)
			{
				foreach (var upd in res.result.RewardInfo.ItemRewardList)
				{
					var gitem = DataManager.Instance.GetItem(upd.Info.ItemSN);
					// Gained modules are the reported total minus what the inventory holds before
					// UpdateGiveRewardInfo runs below, e.g. 8 reported and 5 held shows 3; an item
					// not yet held shows the full count.
					var curcount = (gitem != null) ? upd.Info.StackCount - gitem.StackCount : upd.Info.StackCount;

					if (upd.Info.ItemKeyString == "Normal_Module")
						Normal = curcount;
					
					if (upd.Info.ItemKeyString == "Advanced_Module")
						Advanced = curcount;
					
					if (upd.Info.ItemKeyString == "Special_Module")
						Special = curcount;
				}
			}
				
			//invalidate
			foreach (ulong wid in res.result.RemovePCIDList)
			{
				// Each consumed PC is removed locally by its id.
				RemovePC(wid);
			}
			
			// The result popup is created under the first UIRoot.
			var DisassemblePopup = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_DisassembleResult")).GetComponent<Panel_DisassembleResult>();
			
			// SetDisassembleResult reads by position: metal, nutrient, power, then Normal,
			// Advanced and Special module counts.
			List<int> ResultList = new List<int>();
			ResultList.Add((int)res.result.RewardInfo.AddMetal);
			ResultList.Add((int)res.result.RewardInfo.AddNutrient);
			ResultList.Add((int)res.result.RewardInfo.AddPower);
			ResultList.Add(Normal);
			ResultList.Add(Advanced);
			ResultList.Add(Special);
			
			DisassemblePopup.SetDisassembleResult(ResultList);
			UpdateGiveRewardInfo(res.result.RewardInfo, false);
			
			
			EventSystem.Handler.Broadcast (new EventSystem.Msg.ResourceRefresh());
		}
	}
	
	void HandlePakcetDisassembleItem(WebResponseState obj)
	{
		W2C_DISASSEMBLE_ITEM res = obj as W2C_DISASSEMBLE_ITEM;

		if (res.result.ErrorCode == 0)
		{
			//돌려주는 아이템 파싱해서 분해 리스트 보여주기
			var Normal = 0;
			var Advanced = 0;
			var Special = 0;
			if (res.result.RewardInfo.ItemRewardList != null)
			{
				foreach (var upd in res.result.RewardInfo.ItemRewardList)
				{
					var gitem = DataManager.Instance.GetItem(upd.Info.ItemSN);
					// Same delta as the PC case: reported total minus current inventory count, or
					// the full count if the item is not held.
					var curcount = (gitem != null) ? upd.Info.StackCount - gitem.StackCount : upd.Info.StackCount;

					if (upd.Info.ItemKeyString == "Normal_Module")
						Normal = curcount;
					
					if (upd.Info.ItemKeyString == "Advanced_Module")
						Advanced = curcount;
					
					if (upd.Info.ItemKeyString == "Special_Module")
						Special = curcount;
				}
			}
				
			//invlaidate
			RemoveItem(res.result.RemoveItemSNList);

			var DisassemblePopup = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_DisassembleResult")).GetComponent<Panel_DisassembleResult>();
			
			List<int> ResultList = new List<int>();
			ResultList.Add((int)res.result.RewardInfo.AddMetal);
			ResultList.Add((int)res.result.RewardInfo.AddNutrient);
			ResultList.Add((int)res.result.RewardInfo.AddPower);
			ResultList.Add(Normal);
			ResultList.Add(Advanced);
			ResultList.Add(Special);
			
			DisassemblePopup.SetDisassembleResult(ResultList);
			UpdateGiveRewardInfo(res.result.RewardInfo, false);
			
			
			EventSystem.Handler.Broadcast (new EventSystem.Msg.ResourceRefresh());
		}
	}
	
	/// <summary>
	/// Sets all three resources as absolute values and broadcasts a refresh.
	/// </summary>
	void UpdateResource(uint m, uint n, uint p)	
	{
		Metal = m;		
		Nutrient = n;		
		Power = p; 	
		
		EventSystem.Handler.Broadcast (new EventSystem.Msg.ResourceRefresh());
	}
	/// <summary>
	/// Socket response using nErrCode; resources are set as absolute values with no refresh
	/// broadcast here.
	/// </summary>
	void HandlerPakcetFastPcRestore(IPacketHandler obj)
	{
		S2C_FAST_PCRESTORE res = obj as S2C_FAST_PCRESTORE;
		if (res.nErrCode == ((int)ERROR_CODE.SUCCESS))
		{
			Metal = res.Metal;
			Nutrient = res.Nutrient;
			Power = res.Power;
			
			ItemUpdate(res.ItemInfo);
			
			var pc = this.GetMyPCClient(res.pcInfo.PCId);
			pc.HP = res.pcInfo.HP;
			pc.Destroyed = res.pcInfo.Destroyed;
			
			// One fast-restore consumable is spent locally: a stack above 1 drops by one,
			// otherwise every inventory entry with that serial number is removed.
			var restoreItemNo = SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_FAST);
			var restoreItem = GetItem(restoreItemNo.ItemSN);
			if (restoreItem.StackCount > 1)
			{
				restoreItem.SetStackCount(restoreItem.StackCount - 1);
			}
			else
			{
				_invenItemInfo.RemoveAll((i) => i.ItemSN == restoreItem.ItemSN);
			}
		}
	}
	
	void HandlePakcetUnitRestoreCheckSuccess(WebResponseState obj)
	{
		W2C_PCRESTORE_CHECKSUCCESS res = obj as W2C_PCRESTORE_CHECKSUCCESS;
		// Codes 603 and 604 are handled the same as success.
		if ( res.result.ErrorCode == 0 || res.result.ErrorCode == 603 || res.result.ErrorCode == 604 )	//603,604 추가 정상으로 처리
		{
			// Only a known slot is updated; the PC gets the server HP, is marked not destroyed,
			// has attributes recomputed, and the slot's PCID becomes 0 (empty).
			if (_dicPcResotreSlotInfo.ContainsKey(res.result.SlotNo))
			{
				var pc = GetMyPCClient(res.result.PCID);
				pc.HP = (ushort)res.result.HP;
				pc.Destroyed = 0;
				pc.UpdateAttr();
				_dicPcResotreSlotInfo[res.result.SlotNo].PCID = 0;
				
				// The local notification scheduled for this slot when the PC was registered is
				// cancelled.
				SingleTon<NotificationManager>.Instance.CancelLocalNoti(res.result.SlotNo);
			}
		}
	}
	
	void HandlePakcetUnitRestoreOpenSlot(WebResponseState obj)
	{
		W2C_PCRESTORE_OPENSLOT res = obj as W2C_PCRESTORE_OPENSLOT;
		if (res.result.ErrorCode == 0)
		{
			if (_dicPcResotreSlotInfo.ContainsKey(res.result.SlotNo))
			{
				// The slot becomes unlocked; an unknown slot number is ignored.
				_dicPcResotreSlotInfo[res.result.SlotNo].SlotState = (int)RESTORE_STATE.UNLOCK;	//1
			}
		}
	}
	
	void HandlePakcetUnitRestoreUseItem(WebResponseState obj)
	{
		W2C_PCRESTORE_USEITEM res = obj as W2C_PCRESTORE_USEITEM;
		if (res.result.ErrorCode == 0)
		{
			if (_dicPcResotreSlotInfo.ContainsKey(res.result.SlotNo))
			{
				var pc = GetMyPCClient(res.result.PCID);
				// If the PC is not found, the slot and reward stay as they are, but the slot's
				// notification is still cancelled.
				if (pc != null)
				{
					pc.HP = (ushort)res.result.HP;
					pc.Destroyed = 0;
					pc.UpdateAttr();
					_dicPcResotreSlotInfo[res.result.SlotNo].PCID = 0;
					
					UpdateGiveRewardInfo(res.result.RewardInfo, true);
				}
				
				SingleTon<NotificationManager>.Instance.CancelLocalNoti(res.result.SlotNo);
			}
		}
	}
	
	void HandlePakcetUnitRestoreAdd(WebResponseState obj)
	{
		W2C_PCRESTORE_ADD res = obj as W2C_PCRESTORE_ADD;
		if (res.result.ErrorCode == ((int)ERROR_CODE.SUCCESS))
		{
			// Registration fields are copied into an existing slot entry only; an unknown slot
			// number adds no entry.
			if (_dicPcResotreSlotInfo.ContainsKey(res.result.RegInfo.SlotNo))
			{
				_dicPcResotreSlotInfo[res.result.RegInfo.SlotNo].PCID = res.result.RegInfo.PCID;
				_dicPcResotreSlotInfo[res.result.RegInfo.SlotNo].SlotNo = res.result.RegInfo.SlotNo;
				_dicPcResotreSlotInfo[res.result.RegInfo.SlotNo].SlotState = res.result.RegInfo.SlotState;
				_dicPcResotreSlotInfo[res.result.RegInfo.SlotNo].RegDate = res.result.RegInfo.RegDate;
				_dicPcResotreSlotInfo[res.result.RegInfo.SlotNo].ExpireDate = res.result.RegInfo.ExpireDate;
				
				UpdateGiveRewardInfo(res.result.RewardInfo, true);
			}
			
			#region UpdateRestoreSlot
			
			ClientPcInfo pc = SingleTon<DataManager>.Instance.GetMyPCClient(res.result.RegInfo.PCID);
			// Restore duration in seconds from the registration and expiry times, e.g. RegDate
			// 1000 and ExpireDate 4600 give 3600.
			ulong remainSec = res.result.RegInfo.ExpireDate - res.result.RegInfo.RegDate;

			// The local notification is scheduled only if the restore alarm option is on, keyed by
			// slot number so later restore handlers can cancel it.
			if(GameOption.RestoreAlram)
				SingleTon<NotificationManager>.Instance.SetLocalNoti(res.result.RegInfo.SlotNo, (int)remainSec,Common.GetPCName(pc)+" "+Localization.Get("253"),Localization.Get("631"));
			
			#endregion UpdateRestoreSlot
			// The restore voice plays whether or not the slot was known.
			GameSoundManager.Instance.PlayVoice(pc.Index, GlobalDefines.VOICETYPE.RESTORE);	
		}			
	}
	
	void HandlePakcetUnitRestoreSlotList(WebResponseState obj)
	{
		W2C_PCRESTORE_SLOTLIST res = obj as W2C_PCRESTORE_SLOTLIST;
		if (res.result.ErrorCode == 0)
		{
			// Known slots are updated field by field, a null entry is replaced by the received
			// object, and unknown slots are added.
			foreach (PCRestoreSlotInfo pcRestoreSlotInfo in res.result.SlotList)
			{
				if (_dicPcResotreSlotInfo.ContainsKey(pcRestoreSlotInfo.SlotNo))
				{
					if(_dicPcResotreSlotInfo[pcRestoreSlotInfo.SlotNo] != null)
					{
						_dicPcResotreSlotInfo[pcRestoreSlotInfo.SlotNo].ExpireDate = pcRestoreSlotInfo.ExpireDate;
						_dicPcResotreSlotInfo[pcRestoreSlotInfo.SlotNo].PCID = pcRestoreSlotInfo.PCID;
						_dicPcResotreSlotInfo[pcRestoreSlotInfo.SlotNo].RegDate = pcRestoreSlotInfo.RegDate;
						_dicPcResotreSlotInfo[pcRestoreSlotInfo.SlotNo].SlotNo = pcRestoreSlotInfo.SlotNo;
						_dicPcResotreSlotInfo[pcRestoreSlotInfo.SlotNo].SlotState = pcRestoreSlotInfo.SlotState;
					}
					else
					{
						_dicPcResotreSlotInfo[pcRestoreSlotInfo.SlotNo] = pcRestoreSlotInfo;
					}
				}
				else
				{
					_dicPcResotreSlotInfo.Add(pcRestoreSlotInfo.SlotNo, pcRestoreSlotInfo);
				}
			}
		}
	}
	
	void HandlerPacketHP(IPacketHandler obj)
	{
		S2C_HP res = obj as S2C_HP;
		
		// Applies only during battle; the creature is found by Aid, and only characters mapped to
		// one of the player's PCs get their HP updated.
		if (MonoSingleton<BattleManager>.GetInstance() != null)
		{
			Creature creature = MonoSingleton<BattleManager>.Instance.GetCreature(res.Aid);
			
			if (creature != null && creature.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
			{
				var pc = this.GetMyPCClient(((Character)creature).PcEnterInfo.PCID);
				if (pc != null)
				{
					pc.HP = res.HP;
				}
			}
		}
	}
	
	void HandlePakcetUnitEnchantReset(WebResponseState obj)
	{
		W2C_PCENCHANT_RESET res = obj as W2C_PCENCHANT_RESET;
		if (res.result.ErrorCode == 0)
		{
			var pc = this.GetMyPCClient(res.result.Info.PCId);
			
			// The PC data is overwritten from the response before attributes are recomputed.
			pc.SetData(res.result.Info);
			pc.UpdateAttr();
			
			ItemUpdate(res.result.ItemInfo);
		}
	}
	
	void HandlePakcetUnitEnchant(WebResponseState obj)
	{
		W2C_PCENCHANT res = obj as W2C_PCENCHANT;
		if (res.result.ErrorCode == ((int)ERROR_CODE.SUCCESS))
		{
			var pc = this.GetMyPCClient(res.result.Info.PCId);
			
			pc.SetData(res.result.Info);
			pc.UpdateAttr();
			
			// PCs consumed by the enchant are removed locally.
			foreach (ulong wid in res.result.RemovePCIDList)
			{
				RemovePC(wid);
			}
			
			GameSoundManager.Instance.PlayVoice(pc.Index, GlobalDefines.VOICETYPE.ENCHAT);				
		}
	}
	
	void HandlePakcetEnchant(WebResponseState obj)
	{
		W2C_ENCHANT res = obj as W2C_ENCHANT;
		if (res.result.ErrorCode == ((int)ERROR_CODE.SUCCESS))
		{
			var item = SingleTon<DataManager>.Instance.GetItem(res.result.ItemSN);
			// Only an equipped item is changed here: its copy in the owner PC's matching equip
			// slot gets the new level and points, and the PC's attributes are recomputed.
			if (item != null && item.EquippedPCID != 0)
			{
				var pc = SingleTon<DataManager>.Instance.GetMyPCClient(item.EquippedPCID);
				ItemInfo equiped = pc.PCEquipSlotList.Find(s => s.SlotNo == item.EquipSlot).EquippedItemInfo;
				
				equiped.EnchantLevel = res.result.EnchantLevel;
				equiped.EnchantPoint = res.result.EnchantPoint;
				
				pc.UpdateAttr();
			}
			UpdateGiveRewardInfo(res.result.RewardInfo, true);
			EventSystem.Handler.Broadcast (new EventSystem.Msg.ResourceRefresh());
		}
	}
	
	#region PC Making Request
	void HandlePakcetEquipMakingCreate(WebResponseState obj)
	{
		W2C_EQUIPMAKING_CREATE res = obj as W2C_EQUIPMAKING_CREATE;
		if (res.result.ErrorCode == 0)
		{
			UpdateGiveRewardInfo(res.result.RewardInfo, true);
			
			// The making entry with the same slot number is replaced by the server's entry.
			int index = _equipMakingIngInfoList.FindIndex(i => i.SlotNo == res.result.IngInfo.SlotNo);
			_equipMakingIngInfoList[index] = res.result.IngInfo;
		}
	}
	#endregion

	void ItemUpdate(UpdateItemInfo updateItem)
	{
		// A null update, null info or serial number 0 is ignored.
		if ((updateItem == null || updateItem.Info == null) || updateItem.Info.ItemSN == 0)
			return;
		
		var newItem = updateItem.Info;
		var existItem = GetItem(updateItem.Info.ItemSN);
		
		// For a stack change, the gain is broadcast before the count is overwritten, so the delta
		// uses the old count, e.g. 7 reported and 4 held gives 3; an unknown item is added with
		// its full count.
		if (updateItem.UpdateType == ((int)ITEM_UPATE_TYPE.CHANGE_STACK_COUNT))
		{
			if (existItem != null)
			{
				EventSystem.Handler.Broadcast(new EventSystem.Msg.RewardItemInfo(existItem, updateItem.Info.StackCount - existItem.StackCount));
				existItem.SetStackCount(updateItem.Info);
			}
			else
			{
				EventSystem.Handler.Broadcast(new EventSystem.Msg.RewardItemInfo(updateItem.Info, updateItem.Info.StackCount));
				_invenItemInfo.Add(new ClientItemInfo(updateItem.Info));
			}
		}
		else if (updateItem.UpdateType == ((int)ITEM_UPATE_TYPE.GET_NEW_ITEM))
		{
			// A new item is added only if absent; a consumable (ItemType 4) that the table marks
			// as a gift also sets the gift red dot and is listed as a new gift.
			if (existItem == null)
			{
				_invenItemInfo.Add(new ClientItemInfo(updateItem.Info));
				//선물함 알림 표시 
				if(newItem.ItemType == 4)
				{
					var tableitem = GetTableItemConsumable (newItem.ItemKeyString);
					if(tableitem!=null && tableitem.IsGiftItem == 1)
					{
						AlramNotice[(int)BenefitManager.REDDOT_IDX.GIFT]=true;
						_newGiftItemInfo.Add (new ClientItemInfo(newItem));
					}
				}
			}
			EventSystem.Handler.Broadcast (new EventSystem.Msg.RewardItemInfo(updateItem.Info, updateItem.Info.StackCount));
		}
		else
		{
			// Any other update type removes the item by serial number.
			_invenItemInfo.RemoveAll(i => i.ItemSN == updateItem.Info.ItemSN);
		}

		// 스토리 
		List<Table_PCStory> param = new List<Table_PCStory>();
		// The story checks run for every update type, including removal.
		GetTablePcStoryTriggerType(param,DLG_START_TRIGGER_TYPE.EXIST_EQUIP, updateItem.Info.ItemKeyString);
		SendStoryGet(param);
		//flag로 구별 없이 아이템 획득할 때마다 조건 확인.
		DlgCompleteCheck(DLG_END_TRIGGER_TYPE.GETITEM, updateItem.Info.ItemKeyString,param);

	}


	/// <summary>
	/// Same rules as the UpdateItemInfo overload, taking the item and update type separately and
	/// with no null or serial-number guard.
	/// </summary>
	void ItemUpdate(ItemInfo newItem, byte UpdateType)
	{
		var existItem = GetItem(newItem.ItemSN);
		
		
		if (UpdateType == ((int)ITEM_UPATE_TYPE.CHANGE_STACK_COUNT))
		{
			if (existItem != null)
			{
				EventSystem.Handler.Broadcast(new EventSystem.Msg.RewardItemInfo(existItem, newItem.StackCount - existItem.StackCount));
				existItem.SetStackCount(newItem);
			}
			else
			{
				EventSystem.Handler.Broadcast(new EventSystem.Msg.RewardItemInfo(newItem, newItem.StackCount));
				_invenItemInfo.Add(new ClientItemInfo(newItem));
			}
		}
		else if (UpdateType == ((int)ITEM_UPATE_TYPE.GET_NEW_ITEM))
		{
			if (existItem == null)
			{
				_invenItemInfo.Add(new ClientItemInfo(newItem));
				//선물함 알림 표시 
				if(newItem.ItemType == 4)
				{
					var tableitem = GetTableItemConsumable (newItem.ItemKeyString);
					if(tableitem!=null && tableitem.IsGiftItem == 1)
					{
						AlramNotice[(int)BenefitManager.REDDOT_IDX.GIFT]=true;
						_newGiftItemInfo.Add (new ClientItemInfo(newItem));
					}
				}
			}
			
			EventSystem.Handler.Broadcast (new EventSystem.Msg.RewardItemInfo(newItem, newItem.StackCount));
		}
		else
		{
			_invenItemInfo.RemoveAll(i => i.ItemSN == newItem.ItemSN);
		}

		// 스토리 
		List<Table_PCStory> param = new List<Table_PCStory>();
		GetTablePcStoryTriggerType(param,DLG_START_TRIGGER_TYPE.EXIST_EQUIP, newItem.ItemKeyString);
		SendStoryGet(param);
		//flag로 구별 없이 아이템 획득할 때마다 조건 확인.
		DlgCompleteCheck(DLG_END_TRIGGER_TYPE.GETITEM, newItem.ItemKeyString, param);

	}


	
	void ItemUpdate(List<UpdateItemInfo> listUpdateItem)
	{
		// Updates are applied in list order, each with its own story checks.
		for (int i = 0; i < listUpdateItem.Count; ++i)
		{
			ItemUpdate(listUpdateItem[i]);
		}
	}
		
	void HandlePakcetPCMakingUseItem(WebResponseState obj)
	{
		W2C_PCMAKING_USEITEM res = obj as W2C_PCMAKING_USEITEM;
		if (res.result.ErrorCode == 0)
		{
			UpdateGiveRewardInfo(res.result.RewardInfo, true);
			// The making slot with that slot number has its status set to 0.
			PCMakingIngInfo makeingInfo = _pcMakingIngInfoList.Find(ing => ing.SlotNo == res.result.SlotNo);
			makeingInfo.Status = 0;
		}
	}
	
	void HandlePakcetPCMakingResult(WebResponseState obj)
	{
		W2C_PCMAKING_RESULT res = obj as W2C_PCMAKING_RESULT;
		if (res.result.ErrorCode == 0)
		{
			UpdateGiveRewardInfo(res.result.RewardInfo, true);
			// As with using an item, the slot's status returns to 0 after the reward is applied.
			PCMakingIngInfo makeingInfo = _pcMakingIngInfoList.Find(ing => ing.SlotNo == res.result.SlotNo);
			makeingInfo.Status = 0;
		}
	}
	
	void HandlePakcetPCMakingRobotCreate(WebResponseState obj)
	{
		W2C_PCMAKING_ROBOT_CREATE res = obj as W2C_PCMAKING_ROBOT_CREATE;
		if (res.result.ErrorCode == 0)
		{
			UpdateGiveRewardInfo(res.result.RewardInfo, true);
			// The slot entry is replaced by the server's entry, then resources are refreshed.
			int index = _pcMakingIngInfoList.FindIndex(i => i.SlotNo == res.result.IngInfo.SlotNo);
			_pcMakingIngInfoList[index] = res.result.IngInfo;			
			EventSystem.Handler.Broadcast (new EventSystem.Msg.ResourceRefresh());
		}
	}

	void HandlePakcetPCMakingCreate(WebResponseState obj)
	{
		W2C_PCMAKING_CREATE res = obj as W2C_PCMAKING_CREATE;
		if (res.result.ErrorCode == 0)
		{
			UpdateGiveRewardInfo(res.result.RewardInfo, true);
			
			// The entry at the matching slot position is replaced by the server's making entry.
			int index = _pcMakingIngInfoList.FindIndex(i => i.SlotNo == res.result.IngInfo.SlotNo);
			_pcMakingIngInfoList[index] = res.result.IngInfo;
			EventSystem.Handler.Broadcast (new EventSystem.Msg.ResourceRefresh());

		}
	}

}
