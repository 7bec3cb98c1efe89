/*
 * Runs a three-tab friends panel: the current friend list, recommended or searched players to
 * invite, and received friend requests to accept or deny. Start builds the tab-switch delegates,
 * registers a handler for each server response, and requests the friend list. Button handlers send
 * C2W requests and show the wait message. Each response handler hides that message and, on
 * ErrorCode 0, rebuilds or trims the matching widgets. The friend and invite grids are paired with
 * dictionaries keyed by WID so that later responses can find the cell to remove, and request rows
 * are tracked in a list that mirrors the confirm table's children.
 */
using LO_ClientNetwork;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Panel_Friend : Panel_Base
{
	/// <summary>
	/// Each value is an index into both _changeTabs and _Tabs; TAB_MAX is only a count, not a tab.
	/// </summary>
	public enum TABTYPE : byte
	{
		TAB_FRIENDLIST,
		TAB_FRIENDADD,
		TAB_FRIENDCONFIRM,
		TAB_MAX
	}

	private delegate void ChangeTab();

	/// <summary>
	/// Filled in Start in the same order as TABTYPE, so the handler for a tab is
	/// _changeTabs[(int)tab].
	/// </summary>
	private Panel_Friend.ChangeTab[] _changeTabs;

	/// <summary>
	/// OnBtnClickTab matches a clicked object to one of these by GameObject name, and the array
	/// position becomes the tab type.
	/// </summary>
	[SerializeField]
	private GameObject[] _Tabs;

	[SerializeField]
	private UIToggle[] _Toggles;

	[SerializeField]
	private UILabel _lblFriendCount;

	[SerializeField]
	private UIReuseGrid _gridReFriendList;

	[SerializeField]
	private UIReuseGrid _gridReFriendAddList;

	[SerializeField]
	private UITable _tableFriendConfirm;

	[SerializeField]
	private UIInput _inputSearch;

	[SerializeField]
	private UILabel _lblLevelSorting;

	[SerializeField]
	private UILabel _lblTimeSorting;

	[SerializeField]
	private GameObject _golblNoFriend;

	[SerializeField]
	private GameObject _golblNoRecv;

	[SerializeField]
	private ButtonChangeSupport _btnAllAccept;

	[SerializeField]
	private ButtonChangeSupport _btnAllDeny;

	private Action callbackOnBack;

	/// <summary>
	/// 1 means nickname search and 0 means numeric WID search; the value is sent as the search kind
	/// in OnBtnSearch.
	/// </summary>
	private byte _searchType = 1;

	/// <summary>
	/// Always +1 or -1 and multiplied into the comparer result, so flipping the sign reverses the
	/// order; _timeSorting works the same way.
	/// </summary>
	private int _levelSorting = 1;

	private int _timeSorting = 1;

	private Panel_Friend.TABTYPE _tabType;

	/// <summary>
	/// Maps a friend's WID to the cell data added to _gridReFriendList, so PacketHandleFriendRemove
	/// can hand the exact object back to RemoveItem; must be cleared together with the grid.
	/// </summary>
	private Dictionary<ulong, IReuseCellData> _dicFriendList = new Dictionary<ulong, IReuseCellData>();

	private Dictionary<ulong, IReuseCellData> _dicFriendAddList = new Dictionary<ulong, IReuseCellData>();

	/// <summary>
	/// Rows created under _tableFriendConfirm, kept in step with the table so accept and deny
	/// results can locate a row by WID.
	/// </summary>
	private List<UIFriendListReq> _friendListReq = new List<UIFriendListReq>();

	/// <summary>
	/// ContainsKey guards the removal, so a reply for a player no longer in the add list (for
	/// example after a refresh) changes nothing.
	/// </summary>
	private void PacketHandleFriendInvite(WebResponseState obj)
	{
		W2C_FRIEND_INVITE w2C_FRIEND_INVITE = obj as W2C_FRIEND_INVITE;
		ShowWaitMessage(false);
		if (w2C_FRIEND_INVITE.result.ErrorCode == 0 && this._dicFriendAddList.ContainsKey(w2C_FRIEND_INVITE.result.InviteInfo.WID))
		{
			this._gridReFriendAddList.RemoveItem(this._dicFriendAddList[w2C_FRIEND_INVITE.result.InviteInfo.WID], true);
			this._dicFriendAddList.Remove(w2C_FRIEND_INVITE.result.InviteInfo.WID);
		}
	}

	/// <summary>
	/// Removes the single accepted request row, then sets the empty-state label and both bulk
	/// buttons from how many rows remain.
	/// </summary>
	private void PacketHandleFriendAccept(WebResponseState obj)
	{
		W2C_FRIEND_ACCEPT w2C_FRIEND_ACCEPT = obj as W2C_FRIEND_ACCEPT;
		ShowWaitMessage(false);
		if (w2C_FRIEND_ACCEPT.result.ErrorCode == 0)
		{
			// The walk runs backwards so that RemoveAt cannot shift entries not yet visited; the
			// break stops after the first matching WID.
			for (int i = this._friendListReq.Count - 1; i >= 0; i--)
			{
				UIFriendListReq uifriendListReq = this._friendListReq[i];
				if (w2C_FRIEND_ACCEPT.result.AcceptFriendInfo.WID == uifriendListReq.GetWID())
				{
					UnityEngine.Object.Destroy(uifriendListReq.gameObject);
					this._friendListReq.RemoveAt(i);
					this._tableFriendConfirm.repositionNowNotScrollView = true;
					break;
				}
			}
			if (this._friendListReq.Count == 0)
			{
				this._btnAllAccept.ButtonChoice(false);
				this._btnAllDeny.ButtonChoice(false);
				this._golblNoRecv.SetActive(true);
			}
			else
			{
				this._btnAllAccept.ButtonChoice(true);
				this._btnAllDeny.ButtonChoice(true);
				this._golblNoRecv.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Drops every pending row at once and switches the confirm tab to its empty state, with both
	/// bulk buttons disabled.
	/// </summary>
	private void PacketHandleFriendDenyAll(WebResponseState obj)
	{
		W2C_FRIEND_DENY_ALL w2C_FRIEND_DENY_ALL = obj as W2C_FRIEND_DENY_ALL;
		ShowWaitMessage(false);
		if (w2C_FRIEND_DENY_ALL.result.ErrorCode == 0)
		{
			this._friendListReq.Clear();
			NGUITools.DestroyChildren(this._tableFriendConfirm.transform);
			this._golblNoRecv.SetActive(true);
			this._btnAllAccept.ButtonChoice(false);
			this._btnAllDeny.ButtonChoice(false);
		}
	}

	/// <summary>
	/// Removes each row whose WID appears in FriendWidList, e.g. rows for WIDs 3, 5 and 9 with a
	/// list of [5, 9] leave only row 3 and the buttons stay enabled; the friend list is then
	/// re-requested.
	/// </summary>
	private void PacketHandleFriendAcceptAll(WebResponseState obj)
	{
		W2C_FRIEND_ACCEPT_ALL w2C_FRIEND_ACCEPT_ALL = obj as W2C_FRIEND_ACCEPT_ALL;
		ShowWaitMessage(false);
		if (w2C_FRIEND_ACCEPT_ALL.result.ErrorCode == 0)
		{
			for (int i = this._friendListReq.Count - 1; i >= 0; i--)
			{
				UIFriendListReq ui = this._friendListReq[i];
				if (w2C_FRIEND_ACCEPT_ALL.result.FriendWidList.Exists((ulong p) => p == ui.GetWID()))
				{
					UnityEngine.Object.Destroy(ui.gameObject);
					this._friendListReq.RemoveAt(i);
				}
			}
			this._tableFriendConfirm.repositionNowNotScrollView = true;
			if (this._friendListReq.Count == 0)
			{
				this._golblNoRecv.SetActive(true);
				this._btnAllAccept.ButtonChoice(false);
				this._btnAllDeny.ButtonChoice(false);
			}
			// The wait message hidden above is shown again and stays until the FRIEND_LIST reply,
			// whose handler rebuilds the friend grid.
			this.ShowWaitMessage(true);
			C2WPacket.Send_C2W_FRIEND_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0UL, 50);
		}
	}

	/// <summary>
	/// Arrives through the chat listener rather than the web one; opens a chat panel as a child of
	/// this panel only if the friend is found in DataManager's list, otherwise nothing happens.
	/// </summary>
	private void HandlePakcetFriendCreateRoom(IPacketHandler obj)
	{
		CH2C_FRIEND_CREATE_ROOM ch2C_FRIEND_CREATE_ROOM = obj as CH2C_FRIEND_CREATE_ROOM;
		if (ch2C_FRIEND_CREATE_ROOM.nErrCode == 0)
		{
			List<FriendInfo> friendList = SingleTon<DataManager>.Instance.GetFriendList();
			FriendInfo friendInfo = friendList.Find((FriendInfo p) => p.WID == ch2C_FRIEND_CREATE_ROOM.FriendWid);
			if (friendInfo != null)
			{
				Panel_FriendChat component = NGUITools.AddChild(base.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_FriendChat")).GetComponent<Panel_FriendChat>();
				component.SetChatRoomInfo(friendInfo, ch2C_FRIEND_CREATE_ROOM.ChatRoomIdx);
			}
		}
	}

	/// <summary>
	/// Only hides the wait message; a successful result causes no further change here.
	/// </summary>
	private void PacketHandleFriendChatserverInfo(WebResponseState obj)
	{
		W2C_FRIEND_CHATSERVER_INFO w2C_FRIEND_CHATSERVER_INFO = obj as W2C_FRIEND_CHATSERVER_INFO;
		ShowWaitMessage(false);
		if (w2C_FRIEND_CHATSERVER_INFO.result.ErrorCode == 0)
		{
		}
	}

	public void SetOnback(Action callbackOnBack)
	{
		this.callbackOnBack = callbackOnBack;
	}

	/// <summary>
	/// Runs the base back handling, then the optional callback from SetOnback, then clears the
	/// new-friend red-dot flag; OnEscBack does the same.
	/// </summary>
	public override void OnBack()
	{
		base.OnBack();
		if (this.callbackOnBack != null)
		{
			this.callbackOnBack();
		}
		SingleTon<DataManager>.Instance.AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_NEW_FRIEND] = false;
	}

	public override void OnEscBack(Action callbackEscBack)
	{
		base.OnEscBack(callbackEscBack);
		if (this.callbackOnBack != null)
		{
			this.callbackOnBack();
		}
		SingleTon<DataManager>.Instance.AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_NEW_FRIEND] = false;
	}

	private void Awake()
	{
	}

	/// <summary>
	/// The order matters: _changeTabs must exist before the current tab's handler runs, and
	/// listeners are registered before the first friend-list request goes out.
	/// </summary>
	private void Start()
	{
		base.Show(true, false, false);
		this._changeTabs = new Panel_Friend.ChangeTab[]
		{
			new Panel_Friend.ChangeTab(this.ChangeTabFriendList),
			new Panel_Friend.ChangeTab(this.ChangeTabFriendAdd),
			new Panel_Friend.ChangeTab(this.ChangeTabFriendConfirm)
		};
		// _tabType starts at its default, TAB_FRIENDLIST, so the friend grid is first filled from
		// DataManager's cached list before the server reply arrives.
		this._changeTabs[(int)this._tabType]();
		// Puts the search box into nickname mode as the initial search type.
		this.OnBtnNickNameSearch();
		EventManager.StartListening(this, EventKey.NET_RESPONSE_FRIEND_FINDLIST, new Action<WebResponseState>(this.PacketHandleFriendFindList));
		EventManager.StartListening(this, EventKey.NET_RESPONSE_FRIEND_RECVLIST, new Action<WebResponseState>(this.PacketHandleFriendRecvList));
		EventManager.StartListening(this, EventKey.NET_RESPONSE_FRIEND_REMOVE, new Action<WebResponseState>(this.PacketHandleFriendRemove));
		EventManager.StartListening(this, EventKey.NET_RESPONSE_FRIEND_SEARCH, new Action<WebResponseState>(this.PacketHandleFriendSearch));
		EventManager.StartListening(this, EventKey.NET_RESPONSE_FRIEND_LIST, new Action<WebResponseState>(this.PacketHandleFriendList));
		EventManager.StartListening(this, 63U, new Action<WebResponseState>(this.PacketHandleFriendChatserverInfo));
		EventManager.StartListening(this, EventKey.NET_RESPONSE_FRIEND_ACCEPTALL, new Action<WebResponseState>(this.PacketHandleFriendAcceptAll));
		EventManager.StartListening(this, EventKey.NET_RESPONSE_FRIEND_DENYALL, new Action<WebResponseState>(this.PacketHandleFriendDenyAll));
		EventManager.StartListening(this, EventKey.NET_RESPONSE_FRIEND_ACCEPT, new Action<WebResponseState>(this.PacketHandleFriendAccept));
		EventManager.StartListening(this, EventKey.NET_RESPONSE_FRIEND_INVITE, new Action<WebResponseState>(this.PacketHandleFriendInvite));
		// Registered with ChatStartListening, and its handler receives an IPacketHandler instead
		// of a WebResponseState.
		EventManager.ChatStartListening(this, EventKey.NET_RESPONSE_FRIEND_CREATEROOM, new Action<IPacketHandler>(this.HandlePakcetFriendCreateRoom));
		// Level order is the initial sort, with _levelSorting at 1, which means descending level.
		this._gridReFriendList.onCustomSort = new Comparison<IReuseCellData>(this.LevelSorting);
		SingleTon<DataManager>.Instance.AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_NEW_FRIEND] = false;
		this.ShowWaitMessage(true);
		C2WPacket.Send_C2W_FRIEND_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0UL, 50);
	}

	/// <summary>
	/// A higher level returns -_levelSorting, so with 1 the higher level sorts first: levels 30 and
	/// 10 give -1, placing 30 before 10; with -1 the order is ascending.
	/// </summary>
	private int LevelSorting(Transform x, Transform y)
	{
		UIFriendList component = x.GetComponent<UIFriendList>();
		UIFriendList component2 = y.GetComponent<UIFriendList>();
		if (component.GetLevel() > component2.GetLevel())
		{
			return -this._levelSorting;
		}
		if (component.GetLevel() < component2.GetLevel())
		{
			return this._levelSorting;
		}
		return 0;
	}

	/// <summary>
	/// Applies the same level rule to grid cell data; this overload is the one assigned to
	/// onCustomSort.
	/// </summary>
	private int LevelSorting(IReuseCellData x, IReuseCellData y)
	{
		ItemCellFriendData itemCellFriendData = x as ItemCellFriendData;
		ItemCellFriendData itemCellFriendData2 = y as ItemCellFriendData;
		if (itemCellFriendData.GetLevel() > itemCellFriendData2.GetLevel())
		{
			return -this._levelSorting;
		}
		if (itemCellFriendData.GetLevel() < itemCellFriendData2.GetLevel())
		{
			return this._levelSorting;
		}
		return 0;
	}

	/// <summary>
	/// The sign convention is the reverse of LevelSorting: a larger GetFinalContact returns
	/// +_timeSorting, so with 1 the smaller value comes first.
	/// </summary>
	private int TimeSorting(Transform x, Transform y)
	{
		UIFriendList component = x.GetComponent<UIFriendList>();
		UIFriendList component2 = y.GetComponent<UIFriendList>();
		if (component.GetFinalContact() > component2.GetFinalContact())
		{
			return this._timeSorting;
		}
		if (component.GetFinalContact() < component2.GetFinalContact())
		{
			return -this._timeSorting;
		}
		return 0;
	}

	/// <summary>
	/// Applies the time rule to cell data: values 200 and 100 with _timeSorting at -1 give -1,
	/// placing 200 first.
	/// </summary>
	private int TimeSorting(IReuseCellData x, IReuseCellData y)
	{
		ItemCellFriendData itemCellFriendData = x as ItemCellFriendData;
		ItemCellFriendData itemCellFriendData2 = y as ItemCellFriendData;
		if (itemCellFriendData.GetFinalContact() > itemCellFriendData2.GetFinalContact())
		{
			return this._timeSorting;
		}
		if (itemCellFriendData.GetFinalContact() < itemCellFriendData2.GetFinalContact())
		{
			return -this._timeSorting;
		}
		return 0;
	}

	/// <summary>
	/// The reply body is not read here; on success the grid is rebuilt from DataManager's friend
	/// list.
	/// </summary>
	private void PacketHandleFriendList(WebResponseState obj)
	{
		W2C_FRIEND_LIST w2C_FRIEND_LIST = obj as W2C_FRIEND_LIST;
		ShowWaitMessage(false);
		if (w2C_FRIEND_LIST.result.ErrorCode == 0)
		{
			this.OnRefreshFriendList();
		}
	}

	/// <summary>
	/// Replaces the add list with at most one search result and clears the input box.
	/// </summary>
	private void PacketHandleFriendSearch(WebResponseState obj)
	{
		W2C_FRIEND_SEARCH w2C_FRIEND_SEARCH = obj as W2C_FRIEND_SEARCH;
		ShowWaitMessage(false);
		if (w2C_FRIEND_SEARCH.result.ErrorCode == 0)
		{
			this._inputSearch.Set(string.Empty, true);
			this._gridReFriendAddList.ClearItem(true);
			this._dicFriendAddList.Clear();
			// Checked after clearing, so a search with no match still leaves the add grid empty.
			if (w2C_FRIEND_SEARCH.result.Info == null)
			{
				return;
			}
			FriendInfo friend = w2C_FRIEND_SEARCH.result.Info;
			ItemCellFriendData itemCellFriendData = new ItemCellFriendData();
			itemCellFriendData.FriendInfo = friend;
			// Choice codes from the cell: 1 calls NoFunc, and 2 sends an invite only after YES in
			// the confirm box; any other value is ignored.
			itemCellFriendData.callbackfunc = delegate(int choice)
			{
				if (choice == 1)
				{
					this.NoFunc();
				}
				if (choice == 2)
				{
					this.ShowMessageBox(Localization.Get("380"), Localization.Get("378"), Localization.Get("378"), GlobalDefines.MessageType.YESNO, delegate
					{
						this.ShowWaitMessage(true);
						C2WPacket.Send_C2W_FRIEND_INVITE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, friend.WID);
					}, null);
				}
			};
			this._gridReFriendAddList.AddItem(itemCellFriendData, false);
			// Dictionary.Add throws if the WID is already a key; here the dictionary was just
			// cleared, so one entry is always safe.
			this._dicFriendAddList.Add(friend.WID, itemCellFriendData);
			this._gridReFriendAddList.repositionNow = true;
		}
	}

	/// <summary>
	/// Uses the same ContainsKey guard as the invite reply before removing the grid cell and its
	/// dictionary entry.
	/// </summary>
	private void PacketHandleFriendRemove(WebResponseState obj)
	{
		W2C_FRIEND_REMOVE w2C_FRIEND_REMOVE = obj as W2C_FRIEND_REMOVE;
		ShowWaitMessage(false);
		if (w2C_FRIEND_REMOVE.result.ErrorCode == 0 && this._dicFriendList.ContainsKey(w2C_FRIEND_REMOVE.result.RemoveFriendWID))
		{
			this._gridReFriendList.RemoveItem(this._dicFriendList[w2C_FRIEND_REMOVE.result.RemoveFriendWID], true);
			this._dicFriendList.Remove(w2C_FRIEND_REMOVE.result.RemoveFriendWID);
		}
	}

	/// <summary>
	/// Rebuilds the confirm table from scratch. A null or empty list leaves the empty state that
	/// ChangeTabFriendConfirm set before sending the request.
	/// </summary>
	private void PacketHandleFriendRecvList(WebResponseState obj)
	{
		W2C_FRIEND_RECVLIST w2C_FRIEND_RECVLIST = obj as W2C_FRIEND_RECVLIST;
		ShowWaitMessage(false);
		if (w2C_FRIEND_RECVLIST.result.ErrorCode == 0)
		{
			NGUITools.DestroyChildren(this._tableFriendConfirm.transform);
			this._friendListReq.Clear();
			if (w2C_FRIEND_RECVLIST.result.FriendRecvList == null)
			{
				return;
			}
			for (int i = 0; i < w2C_FRIEND_RECVLIST.result.FriendRecvList.Count; i++)
			{
				// Repeated on each pass, but the effect is that any received request enables both
				// bulk buttons and hides the empty label.
				this._golblNoRecv.SetActive(false);
				this._btnAllAccept.ButtonChoice(true);
				this._btnAllDeny.ButtonChoice(true);
				FriendInfo friend = w2C_FRIEND_RECVLIST.result.FriendRecvList[i];
				UIFriendListReq uiFriend = NGUITools.AddChild(this._tableFriendConfirm.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIFriendListReq")).GetComponent<UIFriendListReq>();
				// Choice 1 calls NoFunc, 2 denies and 3 accepts; a captured uiFriend lets each
				// row's callback act on its own row.
				uiFriend.SetFriendInfo(friend, delegate(int choice)
				{
					if (choice == 1)
					{
						this.NoFunc();
					}
					if (choice == 2)
					{
						// For a deny, the row is removed at once after sending, without a wait
						// message or a server reply.
						C2WPacket.Send_C2W_FRIEND_DENY(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, friend.WID);
						UnityEngine.Object.Destroy(uiFriend.gameObject);
						this._tableFriendConfirm.repositionNow = true;
						this._friendListReq.Remove(uiFriend);
						if (this._friendListReq.Count == 0)
						{
							this._golblNoRecv.SetActive(true);
							this._btnAllAccept.ButtonChoice(false);
							this._btnAllDeny.ButtonChoice(false);
						}
					}
					if (choice == 3)
					{
						// Accept is refused locally when the cached friend list already holds
						// FRIEND_MAX entries; otherwise the row stays until
						// PacketHandleFriendAccept removes it.
						if (SingleTon<DataManager>.Instance.GetFriendList().Count >= GlobalDefines.Const.FRIEND_MAX)
						{
							this.ShowMessage(Localization.Get("402"), GlobalDefines.MessageType.OK, null, null);
						}
						else
						{
							this.ShowWaitMessage(true);
							C2WPacket.Send_C2W_FRIEND_ACCEPT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, friend.WID);
						}
					}
				});
				this._friendListReq.Add(uiFriend);
			}
			this._tableFriendConfirm.repositionNow = true;
		}
	}

	/// <summary>
	/// Drops the event registrations made in Start and clears the grid's scroll-view prefab
	/// reference.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventManager.StopListening(this);
		this._gridReFriendList.m_ScrollViewPrefab = null;
	}

	/// <summary>
	/// Unlike the search reply, a null list returns before clearing, so the previously shown
	/// recommendations stay visible.
	/// </summary>
	private void PacketHandleFriendFindList(WebResponseState obj)
	{
		W2C_FRIEND_FINDLIST w2C_FRIEND_FINDLIST = obj as W2C_FRIEND_FINDLIST;
		ShowWaitMessage(false);
		if (w2C_FRIEND_FINDLIST.result.ErrorCode == 0)
		{
			if (w2C_FRIEND_FINDLIST.result.FindFriendList == null)
			{
				return;
			}
			this._gridReFriendAddList.ClearItem(true);
			this._dicFriendAddList.Clear();
			for (int i = 0; i < w2C_FRIEND_FINDLIST.result.FindFriendList.Count; i++)
			{
				FriendInfo friend = w2C_FRIEND_FINDLIST.result.FindFriendList[i];
				ItemCellFriendData itemCellFriendData = new ItemCellFriendData();
				itemCellFriendData.FriendInfo = friend;
				itemCellFriendData.callbackfunc = delegate(int choice)
				{
					if (choice == 1)
					{
						this.NoFunc();
					}
					if (choice == 2)
					{
						this.ShowMessageBox(Localization.Get("380"), Localization.Get("378"), Localization.Get("378"), GlobalDefines.MessageType.YESNO, delegate
						{
							this.ShowWaitMessage(true);
							C2WPacket.Send_C2W_FRIEND_INVITE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, friend.WID);
						}, null);
					}
				};
				this._gridReFriendAddList.AddItem(itemCellFriendData, false);
				// Dictionary.Add throws if the reply lists the same WID twice.
				this._dicFriendAddList.Add(friend.WID, itemCellFriendData);
			}
			this._gridReFriendAddList.repositionNow = true;
		}
	}

	/// <summary>
	/// Presets the empty state, with the label shown and bulk buttons off, then asks for the first
	/// page of received requests; PacketHandleFriendRecvList switches the state back if any rows
	/// arrive.
	/// </summary>
	private void ChangeTabFriendConfirm()
	{
		this._golblNoRecv.SetActive(true);
		this._btnAllAccept.ButtonChoice(false);
		this._btnAllDeny.ButtonChoice(false);
		SingleTon<DataManager>.Instance.AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_NEW_FRIEND] = false;
		this.ShowWaitMessage(true);
		C2WPacket.Send_C2W_FRIEND_RECVLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0UL, 50);
	}

	/// <summary>
	/// InitData supplies the factory the reuse grid uses to instantiate row objects; the old rows
	/// are cleared before recommendations for the user's level are requested.
	/// </summary>
	private void ChangeTabFriendAdd()
	{
		this._gridReFriendAddList.InitData(delegate()
		{
			GameObject result = UnityEngine.Object.Instantiate<GameObject>(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIFriendListAdd"));
			return result;
		});
		this._gridReFriendAddList.ClearItem(true);
		this._dicFriendAddList.Clear();
		this._gridReFriendAddList.repositionNow = true;
		this.ShowWaitMessage(true);
		C2WPacket.Send_C2W_FRIEND_FINDLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, SingleTon<DataManager>.Instance.GetUserLevel());
	}

	/// <summary>
	/// Installs the row factory before OnRefreshFriendList adds cells, since the grid needs it to
	/// build visible rows.
	/// </summary>
	private void ChangeTabFriendList()
	{
		this._gridReFriendList.InitData(delegate()
		{
			GameObject result = UnityEngine.Object.Instantiate<GameObject>(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIFriendList"));
			return result;
		});
		this.OnRefreshFriendList();
	}

	/// <summary>
	/// Rebuilds the friend grid and its WID dictionary from DataManager's cached list, updates the
	/// count label, and shows the no-friend label until at least one friend is added.
	/// </summary>
	private void OnRefreshFriendList()
	{
		this._dicFriendList.Clear();
		this._gridReFriendList.ClearItem(true);
		List<FriendInfo> friendList = SingleTon<DataManager>.Instance.GetFriendList();
		// For example, 12 cached friends display as "12 / 50".
		this._lblFriendCount.text = friendList.Count + " / " + 50;
		this._golblNoFriend.SetActive(true);
		for (int i = 0; i < friendList.Count; i++)
		{
			this._golblNoFriend.SetActive(false);
			FriendInfo friend = friendList[i];
			ItemCellFriendData itemCellFriendData = new ItemCellFriendData();
			itemCellFriendData.FriendInfo = friend;
			// Choices 1 and 2 call NoFunc; choice 3 asks for confirmation, then sends a remove
			// request that PacketHandleFriendRemove completes.
			itemCellFriendData.callbackfunc = delegate(int choice)
			{
				if (choice == 1)
				{
					this.NoFunc();
				}
				if (choice == 2)
				{
					this.NoFunc();
				}
				if (choice == 3)
				{
					this.ShowMessageBoxSubMsg(Localization.Format("389", new object[]
					{
						friend.NickName
					}), Localization.Get("391"), Localization.Get("391"), Localization.Get("390"), GlobalDefines.MessageType.YESNO, delegate
					{
						this.ShowWaitMessage(true);
						C2WPacket.Send_C2W_FRIEND_REMOVE(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, friend.WID);
					}, null);
				}
			};
			this._gridReFriendList.AddItem(itemCellFriendData, false);
			this._dicFriendList.Add(friend.WID, itemCellFriendData);
		}
		// Called once after all cells are added so the grid refreshes its visible rows in a single
		// pass.
		this._gridReFriendList.UpdateAllCellData();
	}

	/// <summary>
	/// If no tab name matches, _tabType stays unchanged; the handler runs only when the tab
	/// actually changes, so clicking the current tab does not reload it.
	/// </summary>
	public void OnBtnClickTab(GameObject go)
	{
		Panel_Friend.TABTYPE tabtype = this._tabType;
		for (int i = 0; i < this._Tabs.Length; i++)
		{
			GameObject gameObject = this._Tabs[i];
			if (gameObject.name == go.name)
			{
				this._tabType = (Panel_Friend.TABTYPE)i;
				break;
			}
		}
		if (this._tabType != tabtype)
		{
			this._changeTabs[(int)this._tabType]();
		}
	}

	/// <summary>
	/// Checks the table's child count rather than _friendListReq, and applies the same FRIEND_MAX
	/// limit as a single accept before sending.
	/// </summary>
	public void OnBtnAllAccept()
	{
		if (this._tableFriendConfirm.transform.childCount > 0)
		{
			if (SingleTon<DataManager>.Instance.GetFriendList().Count >= GlobalDefines.Const.FRIEND_MAX)
			{
				this.ShowMessage(Localization.Get("402"), GlobalDefines.MessageType.OK, null, null);
			}
			else
			{
				this.ShowWaitMessage(true);
				C2WPacket.Send_C2W_FRIEND_ACCEPT_ALL(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
			}
		}
		else
		{
			this.ShowMessage(Localization.Get("403"), GlobalDefines.MessageType.OK, null, null);
		}
	}

	/// <summary>
	/// Sends the bulk deny only when the table has rows; otherwise it shows a message instead.
	/// </summary>
	public void OnBtnAllDeny()
	{
		if (this._tableFriendConfirm.transform.childCount > 0)
		{
			this.ShowWaitMessage(true);
			C2WPacket.Send_C2W_FRIEND_DENY_ALL(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
		}
		else
		{
			this.ShowMessage(Localization.Get("403"), GlobalDefines.MessageType.OK, null, null);
		}
	}

	/// <summary>
	/// The first press turns 1 into -1, giving ascending level; reassigning the comparer also
	/// switches back from time order.
	/// </summary>
	public void OnBtnLevelSorting()
	{
		this._levelSorting = -this._levelSorting;
		if (this._levelSorting == -1)
		{
			this._lblLevelSorting.text = Localization.Get("362");
		}
		else
		{
			this._lblLevelSorting.text = Localization.Get("373");
		}
		this._gridReFriendList.onCustomSort = new Comparison<IReuseCellData>(this.LevelSorting);
		this._gridReFriendList.repositionNow = true;
	}

	/// <summary>
	/// The first press turns 1 into -1, which puts the larger GetFinalContact first; the label text
	/// follows the new sign.
	/// </summary>
	public void OnBtnTimeSorting()
	{
		this._timeSorting = -this._timeSorting;
		this._gridReFriendList.onCustomSort = new Comparison<IReuseCellData>(this.TimeSorting);
		this._gridReFriendList.repositionNow = true;
		if (this._timeSorting == -1)
		{
			this._lblTimeSorting.text = Localization.Get("393");
		}
		else
		{
			this._lblTimeSorting.text = Localization.Get("363");
		}
	}

	public void OnBtnConfirmRefresh()
	{
		this.ChangeTabFriendConfirm();
	}

	public void OnBtnRecommendFriendRefresh()
	{
		this.ShowWaitMessage(true);
		C2WPacket.Send_C2W_FRIEND_FINDLIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, SingleTon<DataManager>.Instance.GetUserLevel());
	}

	/// <summary>
	/// Nickname mode accepts free text and sets _searchType to 1.
	/// </summary>
	public void OnBtnNickNameSearch()
	{
		this._inputSearch.Set(string.Empty, true);
		this._inputSearch.defaultText = Localization.Get("376");
		this._inputSearch.validation = UIInput.Validation.None;
		this._inputSearch.keyboardType = UIInput.KeyboardType.Default;
		this._searchType = 1;
	}

	/// <summary>
	/// WID mode restricts input to integers on a number pad and sets _searchType to 0.
	/// </summary>
	public void OnBtnUidSearch()
	{
		this._inputSearch.Set(string.Empty, true);
		this._inputSearch.defaultText = Localization.Get("392");
		this._inputSearch.validation = UIInput.Validation.Integer;
		this._inputSearch.keyboardType = UIInput.KeyboardType.NumberPad;
		this._searchType = 0;
	}

	/// <summary>
	/// Searching for the user's own nickname or WID is rejected with a message, and empty input
	/// sends nothing.
	/// </summary>
	public void OnBtnSearch()
	{
		if (this._searchType == 1 && this._inputSearch.value.Equals(SingleTon<DataManager>.Instance.GetUserInfo().NickName))
		{
			this.ShowMessage(Localization.Get("821"), GlobalDefines.MessageType.OK, null, null);
			return;
		}
		if (this._searchType == 0 && this._inputSearch.value.Equals(SingleTon<DataManager>.Instance.GetUserInfo().WID.ToString()))
		{
			this.ShowMessage(Localization.Get("821"), GlobalDefines.MessageType.OK, null, null);
			return;
		}
		if (!string.IsNullOrEmpty(this._inputSearch.value))
		{
			this.ShowWaitMessage(true);
			// In WID mode the text goes through ulong.Parse, so it must be digits within ulong
			// range; nickname mode sends 0 as the id and the text as the name.
			C2WPacket.Send_C2W_FRIEND_SEARCH(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, this._searchType, (this._searchType != 0) ? 0UL : ulong.Parse(this._inputSearch.value), this._inputSearch.value);
		}
	}
}
