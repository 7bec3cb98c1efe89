/*
 * Runs the lobby screen. On Start it fills in the user name, level, experience bar and profile
 * texture from DataManager, hides every red-dot notice, and subscribes to four server results
 * through EventManager and two event types through EventSystem. It then asks for the friend list
 * and the received-friend list. Red dots and duration-item timers are redrawn at Start and again
 * when the NotiReddot or DutaionUiUpdate events arrive through OnEvent. The button handlers open
 * popups or load scenes, and OnDestroy removes both listener registrations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Panel_Lobby : Panel_Base, EventSystem.Listener
{
	[SerializeField]
	private GameObject _goWrapper;

	[SerializeField]
	private GameObject _goBtnSee;

	[SerializeField]
	private UILabel _lblUserName;

	[SerializeField]
	private UILabel _lblUserLevel;

	[SerializeField]
	private UISprite _sprExp;

	[SerializeField]
	private UnityEngine.GameObject[] _goNotice = new UnityEngine.GameObject[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_MAX];

	[SerializeField]
	private UIPanel _panel;

	[SerializeField]
	private UITexture _texProfile;

	[SerializeField]
	private UnityEngine.GameObject _goEventDungeon;

	/// <summary>
	/// Works in parallel with _lblDurationTime: slot i shows the i-th duration purchase. Purchases
	/// beyond the shorter of the two arrays are not shown.
	/// </summary>
	[SerializeField]
	private UIWidget[] _goDurationSystem;

	[SerializeField]
	private UILabel[] _lblDurationTime;

	private LTDescr _talkAlpha = null;
	private bool _bModelAni = false;

	/// <summary>
	/// Holds the resources bar returned by AddResources in Start. It can be null, so every toggle
	/// below checks it first.
	/// </summary>
	private UnityEngine.GameObject _panel_Resources;

	#region Default

	void Start()
	{
		// The panel starts fully transparent. The TweenAlpha call further down fades this object
		// to alpha 1 over one second.
		_panel.alpha = 0;
		base.Start();
		
		_lblUserName.text = DataManager.Instance.GetUserNickName();
		_lblUserLevel.text = DataManager.Instance.GetUserLevel().ToString();

		foreach(var p in _goNotice)
			p.SetActive(false);

		// The fill is current exp divided by the level's NeedExp, as floats. For example, 30 / 120
		// gives 0.25. If no table row exists, the sprite keeps its authored fill.
		Table_AccountExp table = DataManager.Instance.GetTableAccount(DataManager.Instance.GetUserInfo().AccountLevel);
		if(table != null)
		{
			_sprExp.fillAmount = (float)DataManager.Instance.GetUserInfo().AccountExp / (float)table.NeedExp;
		}
		TweenAlpha.Begin(this.gameObject, 1f, 1f);

		_panel_Resources = AddResources(true);

		// The profile image is the master character's current skin icon. It is left unchanged when
		// there is no master.
		ClientPcInfo mater = DataManager.Instance.GetMater();
		if(mater != null)
		{
			_texProfile.mainTexture = ResourceManager.Instance.LoadPcInvenTexture(mater.CurrentSkin.PCInvenIconID);
		}


		// Subscribing before the requests below are sent means their responses reach the handlers
		// in this class.
		EventManager.StartListening(this, LO_ClientNetwork.ePacketType.W2C_SET_MASTER_PC_RESULT, PacketHandlerSetMasterPc);
		EventManager.StartListening(this, LO_ClientNetwork.ePacketType.W2C_FRIEND_LIST_RESULT, PacketHandlerFriendList);
		EventManager.StartListening(this, LO_ClientNetwork.ePacketType.W2C_FRIEND_RECVLIST_RESULT, PacketHandlerFriendRecvList);
		EventManager.StartListening(this, LO_ClientNetwork.ePacketType.W2C_ATTENDANCE_LIST_RESULT, PacketHandlerAttendanceList);

		// 처음 시작했을 때 친구를 체크한다.
		LO_ClientNetwork.C2WPacket.Send_C2W_FRIEND_LIST(DataManager.Instance.AccessToken, DataManager.Instance.WID, 0, DataManager.Instance.GetLastFriendWID(), 10);
		// This uses the same paging as the friend list: a page of 10 starting from the last
		// received-request WID. PacketHandlerFriendRecvList requests further pages.
		LO_ClientNetwork.C2WPacket.Send_C2W_FRIEND_RECVLIST(DataManager.Instance.AccessToken, DataManager.Instance.WID, 0, DataManager.Instance.GetLastRecvFriendWID(), 10);

		RefreshReddot();

		_goEventDungeon.SetActive(false);

		// Events of these two types are delivered to OnEvent until OnDestroy removes this
		// listener.
		EventSystem.Handler.RegListner(this, EventSystem.eType.NotiReddot);
		EventSystem.Handler.RegListner(this, EventSystem.eType.DutaionUiUpdate);

		// 튜토리얼 체크 (#01_STORY1)
		if (TutorialManager.Instance.IsTutorial() == true)
		{
			GameManager.Instance.DestoryAniAction();
		}

		// These four lobby guides are candidates to start here. OnBtnWorkShop ends LOBBY_CHAR_MAKE
		// and OnBtnWorld ends LOBBY_WORLD.
		TutorialManager.Instance.CheckStartTutorial(new List<TUTORIAL_GUIDE_TYPE>()
		{
			TUTORIAL_GUIDE_TYPE.LOBBY_MISSION,
			TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_MAKE,
			TUTORIAL_GUIDE_TYPE.LOBBY_RESEARCH,
			TUTORIAL_GUIDE_TYPE.LOBBY_WORLD,
		});

		RefreshDuration();
	}

	/// <summary>
	/// Hides every slot first, so slots left over from an earlier call disappear when a purchase is
	/// gone. The timers are set once per call and do not count down by themselves; the panel relies
	/// on DutaionUiUpdate events to refresh them.
	/// </summary>
	void RefreshDuration()
	{
		for (int i = 0; i < _goDurationSystem.Length; ++i)
		{
			_goDurationSystem[i].gameObject.SetActive(false);
		}

		List<LO_ClientNetwork.ShopBuyInfo> sbiList = DataManager.Instance.GetShopBuyInfoType(SHOP_ITEM_TYPE.DURATION);
		for (int i = 0; i < sbiList.Count; ++i)
		{
			LO_ClientNetwork.ShopBuyInfo sbi = sbiList[i];

			if (_goDurationSystem.Length > i && _lblDurationTime.Length > i)
			{
				if (sbi != null)
				{
					_goDurationSystem[i].gameObject.SetActive(true);
					// Remaining seconds are the purchase end time minus the server DB timestamp.
					// For example, 10000 − 6400 = 3600 seconds, which is passed to the time
					// formatter.
					_lblDurationTime[i].text = Common.ConvertSecToTimeStringLast(sbi.EndTime - DataManager.Instance.GetDBTimestamp());

					Table_ShopDesc tsd = DataManager.Instance.GetTableShopDesc(sbi.ShopKeyString);
					Common.AddTooltip(_goDurationSystem[i], tsd);
				}
				else
				{
					// A null purchase entry leaves its slot hidden.
					_goDurationSystem[i].gameObject.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Clears all dots, then turns on each menu whose DataManager alarm check is true. Several dots
	/// can be lit at once.
	/// </summary>
	void RefreshReddot()
	{
		foreach(var p in _goNotice)
			p.SetActive(false);

		if(DataManager.Instance.IsAlramWorld())
			_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_WORLD].SetActive(true);
		
		if(DataManager.Instance.IsAlramSquad())
			_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_SQUAD].SetActive(true);
		
		if(DataManager.Instance.IsAlramWorkShot())
			_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_WORKSHOP].SetActive(true);
		
		if(DataManager.Instance.IsAlramBase())
			_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_BASE].SetActive(true);
		
		if(DataManager.Instance.IsAlramFriend())
			_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_FRIEND].SetActive(true);
		
		if(DataManager.Instance.IsAlramMail())
			_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_MAIL].SetActive(true);

		if(DataManager.Instance.IsAlramQuest())
			_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_MISSION].SetActive(true);

		if(DataManager.Instance.IsAlramShop())
			_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_SHOP].SetActive(true);

		if (DataManager.Instance.IsAlramCollectionBook())
			_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_COLLECTIONBOOK].SetActive(true);

		if (DataManager.Instance.IsAlramRecovery())
			_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_RECOVER].SetActive(true);
	}
	#endregion


	#region PacketHandler
	/// <summary>
	/// Closes the wait message opened by OnBtnAttendanceList. Only a successful result with
	/// AttendanceType 0 opens the attendance popup, filled with that year and month's login reward
	/// table. Other results only clear the wait message.
	/// </summary>
	void PacketHandlerAttendanceList(LO_ClientNetwork.WebResponseState obj)
	{
		var packet = obj as LO_ClientNetwork.W2C_ATTENDANCE_LIST;

		ShowWaitMessage(false);

		if(packet.result.ErrorCode == 0)
		{
			if (packet.result.AttendanceType == 0)
			{
				List<Table_LoginReward> ltl = DataManager.Instance.GetTableLoginReward(packet.result.RewardYear, packet.result.RewardMonth);

				Panel_Attendance pa = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_Attendance)).GetComponent<Panel_Attendance>();
				pa.SetAttendace(ltl, packet.result);
			}
		}

	}

	void PacketHandlerFriendRecvList(LO_ClientNetwork.WebResponseState obj)
	{
		var packet = obj as LO_ClientNetwork.W2C_FRIEND_RECVLIST;
		if (packet.result.ErrorCode == 0)
		{
			// A full page of 10 is taken to mean more entries may exist, so the next page is
			// requested from the last received WID. Paging stops once a page is short or null.
			if(packet.result.FriendRecvList != null && packet.result.FriendRecvList.Count == 10)
				LO_ClientNetwork.C2WPacket.Send_C2W_FRIEND_RECVLIST(DataManager.Instance.AccessToken, DataManager.Instance.WID, 0, DataManager.Instance.GetLastRecvFriendWID(), 10);
		}
	}

	/// <summary>
	/// Removes both EventSystem and EventManager registrations, so no packet or event callback
	/// reaches this panel after it is destroyed.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		EventSystem.Handler.RemoveListner(this);
		EventManager.StopListening(this);
	}

	void PacketHandlerFriendList(LO_ClientNetwork.WebResponseState obj)
	{
		var packet = obj as LO_ClientNetwork.W2C_FRIEND_LIST;
		if (packet.result.ErrorCode == 0)
		{
			
			// Uses the same full-page rule as the received list to fetch the next page of friends.
			if (packet.result.FriendList != null && packet.result.FriendList.Count == 10)
				LO_ClientNetwork.C2WPacket.Send_C2W_FRIEND_LIST(DataManager.Instance.AccessToken, DataManager.Instance.WID, 0, DataManager.Instance.GetLastFriendWID(), 10);

			// This only turns the friend dot on; it is turned off by RefreshReddot or by the back
			// callback in OnBtnFriend, which reads the same AlramNotice slot.
			if (DataManager.Instance.AlramNotice[14] == true)
				_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_FRIEND].SetActive(true);
		}
	}

	/// <summary>
	/// Clears the wait message. On success it reloads the profile texture from the current master's
	/// skin, so the lobby picture follows a master change.
	/// </summary>
	void PacketHandlerSetMasterPc(LO_ClientNetwork.WebResponseState obj)
	{
		var packet = obj as LO_ClientNetwork.W2C_SET_MASTER_PC;
		ShowWaitMessage(false);
		if(packet.result.ErrorCode == 0)
		{
			ClientPcInfo mater = DataManager.Instance.GetMater();
			_texProfile.mainTexture = ResourceManager.Instance.LoadPcInvenTexture(mater.CurrentSkin.PCInvenIconID);
		}
	}
	#endregion

	#region Action
	// 거점
	public void OnBtnBase()
	{
		ShowScene("Scene_Lodging");
	}

	// 이벤트 던전
	public void OnBtnEventDungeon()
	{
		Panel_Event pe = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_Event)).GetComponent<Panel_Event>();
	}

	public void OnBtnRecovery()
	{
		// Set before loading the scene so the workbench opens on the unit recovery tab.
		// OnBtnWorkShop loads the same scene without setting it.
		GameManager.Instance.WorkbechOpentype = Panel_Workbench.TABTYPE.TAB_UNITRECOVERY;
		ShowScene("Scene_WorkBench");
	}

	// 연구
	public void OnBtnResearch()
	{
		NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_ResearchLab));
	}

	// 제작
	public void OnBtnWorkShop()
	{
		TutorialManager.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_MAKE);
		ShowScene("Scene_WorkBench");
	}

	// 편성
	public void OnBtnSquad()
	{
		ShowScene("Scene_Formation2");
	}
	
	// 게임 모드
	public void OnBtnWorld()
	{
		NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_GameModeMenu));
		TutorialManager.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_WORLD);
	}

	// 내정보
	public void OnBtnMy()
	{
		// The profile popup is registered with KeyListener. While it is open, the lobby wrapper,
		// the see button and the resources bar are hidden.
		Panel_Profile pp = ((GameObject)NGUITools.AddChild(UIRoot.list[0].gameObject, ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_Profile))).GetComponent<Panel_Profile>();
		KeyListener.GetClass().AddPopupObj(pp.gameObject);

		_goWrapper.SetActive(false);
		_goBtnSee.SetActive(false);
		if (_panel_Resources != null)
		{
			_panel_Resources.SetActive(false);
		}

		// The back callback restores the three objects hidden above.
		pp.SetOnback(() => {
			_goWrapper.SetActive(true);
			_goBtnSee.SetActive(true);
			if (_panel_Resources != null)
			{
				_panel_Resources.SetActive(true);
			}
		});
	}

	// 돋보기 버튼
	public void OnBtnSee()
	{
		// The wrapper and the resources bar each flip their own state, so they stay in step only
		// if they matched before the press.
		_goWrapper.SetActive(!_goWrapper.activeSelf);
		if (_panel_Resources != null)
		{
			_panel_Resources.SetActive(!_panel_Resources.activeSelf);
		}
	}

	// 친구
	public void OnBtnFriend()
	{
		Panel_Friend pp = ((GameObject)NGUITools.AddChild(UIRoot.list[0].gameObject, ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_Friend))).GetComponent<Panel_Friend>();
		KeyListener.GetClass().AddPopupObj(pp.gameObject);

		// On return from the friend popup, the friend dot is set to exactly the current alarm
		// state, on or off.
		pp.SetOnback(() => {
			if (DataManager.Instance.AlramNotice[14] == true)
				_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_FRIEND].SetActive(true);
			else
				_goNotice[(int)GlobalDefines.LOBBYMENU.LOBBYMENU_FRIEND].SetActive(false);
		});
	}

	public void OnBtnAttendanceList()
	{
		ShowWaitMessage(true);
		LO_ClientNetwork.C2WPacket.Send_C2W_ATTENDANCE_LIST(DataManager.Instance.AccessToken, DataManager.Instance.WID, 0);
	}

	public void OnBtnAccountBind()
	{
		MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true);
		// The wait message shown here is cleared only on the device-bind failure path; the other
		// paths leave it up.
		if (DataManager.Instance.mAuthType == GlobalDefines.AUTH_TYPE.DEVICE)
		{
			// 감시자를 멈추게 한다.
			DataManager.Instance.InitAccount();

			// The auth type is switched to Google and saved to PlayerPrefs before the bind
			// attempt. The failure callback writes DEVICE back the same way.
			DataManager.Instance.mAuthType = GlobalDefines.AUTH_TYPE.GOOGLE;
			PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (byte)DataManager.Instance.mAuthType);
			SingleTon<GPGManager>.Instance.AccountGoogleBind(delegate (bool IsSuccess) {

				// After a successful Google bind, the player's id and auth code are sent in the
				// account-link request.
				if (IsSuccess == true)
					LO_ClientNetwork.C2WPacket.Send_C2W_ACCOUNT_LINK(DataManager.Instance.AccessToken, DataManager.Instance.WID, SingleTon<GPGManager>.Instance.Player.UserId, SingleTon<GPGManager>.Instance.Player.AuthCode, 1); 
				else
				{
					DataManager.Instance.mAuthType = GlobalDefines.AUTH_TYPE.DEVICE;
					PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_AUTH_TYPE_LAST.ToString(), (byte)DataManager.Instance.mAuthType);
					MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false);
				}
			});

			return;
		}

		if (DataManager.Instance.mAuthType == GlobalDefines.AUTH_TYPE.GOOGLE)
		{
			// 감시자를 멈추게 한다.
			DataManager.Instance.InitAccount();

			// A Google account is unbound by resetting the account and destroying the DataManager
			// and GameManager objects before reloading the title scene.
			GameOption.WaitingFast = true;
			GameObject.Destroy(DataManager.Instance.gameObject);
			GameObject.Destroy(GameManager.Instance.gameObject);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Title");
		}
	}

	// 메일
	public void OnBtnMail()
	{
		Panel_Mail pm = ((GameObject)NGUITools.AddChild(UIRoot.list[0].gameObject, ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_Mail))).GetComponent<Panel_Mail>();
	}

	// 퀘스트
	public void OnBtnMission()
	{
		Panel_Quest pm = ((GameObject)NGUITools.AddChild(UIRoot.list[0].gameObject, ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_Quest))).GetComponent<Panel_Quest>();
		KeyListener.GetClass().AddPopupObj(pm.gameObject);
	}

	// 랭킹
	public void OnBtnRanking()
	{
		NoFunc();
	}

	// 상점
	public void OnBtnShop()
	{
		Panel_Shop ps = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_Shop)).GetComponent<Panel_Shop>();
	}

	// 쿠폰
	public void OnBtnCoupon()
	{
		Panel_Coupon pc = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_Coupon)).GetComponent<Panel_Coupon>();
	}

	public void OnBtnDirectLinkCharBook()
	{
		Panel_CharacterBook ps = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_CharacterBook)).GetComponent<Panel_CharacterBook>();
		KeyListener.GetClass().AddPopupObj(ps.gameObject);

	}

	public void OnBtnDirectLinkPc()
	{
		Panel_PcWarehouse ps = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_PcWarehouse)).GetComponent<Panel_PcWarehouse>();
		KeyListener.GetClass().AddPopupObj(ps.gameObject);
	}

	public void OnBtnDirectLinkEquip()
	{
		Panel_ItemInventory ps = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_ItemInventory)).GetComponent<Panel_ItemInventory>();
		KeyListener.GetClass().AddPopupObj(ps.gameObject);
	}

	public void OnBtnDirectLinkMat()
	{
		Panel_MaterialWarehouse ps = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_MaterialWarehouse)).GetComponent<Panel_MaterialWarehouse>();
		KeyListener.GetClass().AddPopupObj(ps.gameObject);
	}

	// 설정 
	public void OnBtnSetting()
	{
		Panel_Setting ps = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_Setting)).GetComponent<Panel_Setting>();
	}

	// 공지
	public void OnBtnNotice()
	{
		Panel_Notice pn = NGUITools.AddChildRoot(ResourceManager.Instance.LoadUIPrefab(PREFAB_KEY.Panel_Notice)).GetComponent<Panel_Notice>();
	}

	void OnTalkHide()
	{
	}

	void OnModelTouch()
	{
		_bModelAni = false;
	}

	#endregion

	#region EventSystem
	/// <summary>
	/// Only NotiReddot and DutaionUiUpdate are registered in Start. The ResourceRefresh case does
	/// nothing.
	/// </summary>
	public void OnEvent(EventSystem.Msg.Base msg)
	{
		switch (msg.Type)
		{
		case EventSystem.eType.ResourceRefresh:
			break;

		case EventSystem.eType.NotiReddot:
			RefreshReddot();
			break;

		case EventSystem.eType.DutaionUiUpdate:
			RefreshDuration();
			break;
		}
	}
	#endregion
}
