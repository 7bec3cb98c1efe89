/*
 * Drives one selectable squad slot in the pre-battle squad list. A slot shows either one of the
 * player's own squads or a support friend's squad. It displays the leader's icon, the squad number
 * and the attack power. A selection reports a squad index through a callback that the owner
 * registers.
 */
using UnityEngine;
using System;
using LO_ClientNetwork;

public class UIStageBattleSquad : MonoBehaviour 
{
	#region private params
	[SerializeField]
	private UITexture _texPCIcon;
	[SerializeField]
	private UILabel _lblSelectSquadNumber;
	[SerializeField]
	private UILabel _lblAttack;
	[SerializeField]
	private UILabel _lblSquadNumber;
	[SerializeField]
	private GameObject _goEmpty;
	[SerializeField]
	private GameObject _goSelect;
	[SerializeField]
    private UIToggle _toggleSelect;
	[SerializeField]
	private GameObject _goTextFriend;

	private System.Action<byte> _calbackSelect;
	private System.Action _callbackRemove;
	
	private SquadInfo _squadInfo;
	/// <summary>
	/// Only the friend overload of SetSquadInfo sets this, and Start uses it to decide whether to
	/// keep the friend text visible.
	/// </summary>
	private FriendInfo _supportFriend;
	private int _squadNumber;
	private int _squadOrder;
	/// <summary>
	/// Set through SetSquadIndex and reported on selection only for friend slots, which have no
	/// SquadInfo.
	/// </summary>
	private byte _squadIndex;
	private UISquadSelect _SquadSelect;
	#endregion
	void Start()
	{
		// The friend overload must run before Start, or the friend label is hidden even for a
		// friend slot.
		if( _supportFriend == null)
		{
			_goTextFriend.SetActive(false);
		}
	}
	void OnDestroy()
	{
		if( _calbackSelect != null)
			_calbackSelect = null;
	}

	public void OnHave()
	{
	}

    public void SetSquadIndex( int squadIndex)
    {
        // An unchecked cast keeps only the low byte, so 256 becomes 0.
        _squadIndex = (byte)squadIndex;
    }

	public void SetSquadInfo( UISquadSelect squadSelect, SquadInfo squadInfo, int selectSquadNumber = 0)
	{
		_SquadSelect = squadSelect;
		_squadInfo = squadInfo;
		// The order label is written only while the stored order is still 0. A first call with 2
		// shows "2", and later calls keep it. A call with 0 leaves the order open for the next
		// call.
		if( _squadOrder == 0)
		{
			_lblSelectSquadNumber.text = selectSquadNumber.ToString();
			_squadOrder = selectSquadNumber;
		}
		// A null squad shows the empty placeholder and hides the icon.
		if( _squadInfo == null)
		{
			_goEmpty.SetActive(true);
			_texPCIcon.gameObject.SetActive(false);
		}else
		{
			_goEmpty.SetActive(false);
			_texPCIcon.gameObject.SetActive(true);

			// Finds the leader by matching a slot's PC id against the squad's leader id. With no
			// match, the icon and squad number are left as they were, but the attack power is
			// still set.
			SquadSlotInfo slotInfo = _squadInfo.SquadSlotList.Find( s=>s.PCId == _squadInfo.LeaderPCID);
			if( slotInfo != null)
			{
				ulong pcId = slotInfo.PCId;
				ClientPcInfo clientPC = SingleTon<DataManager>.Instance.GetMyPCClient(pcId);
				Table_PC pc = clientPC.PCTable;
				_texPCIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(clientPC.CurrentSkin.PCInvenIconID);
				int number = SingleTon<DataManager>.Instance.GetSquadNumber( clientPC.PCId);
				// A lookup result of -1 leaves the squad number label unchanged.
				if( number != -1)
				{
					_lblSquadNumber.text = number.ToString();
				}
			}
			
			_lblAttack.text = Common.GetSquadPower(_squadInfo).ToString();
		}
	}
	
	/// <summary>
	/// Fills the slot from a support friend, taking the icon from the friend's master PC table row.
	/// </summary>
	public void SetSquadInfo( FriendInfo friendInfo )
	{
		_supportFriend = friendInfo;
		Table_PC pc = SingleTon<DataManager>.Instance.GetTablePC(friendInfo.MasterPCKeyString);
		_texPCIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(pc.PCInvenIconID);
		int number = friendInfo.SquadIndex;
		if( number != -1)
		{
			_lblSquadNumber.text = number.ToString();
		}
		// The friend's battle power is cast to int, which drops any fraction.
		_lblAttack.text = ((int)friendInfo.BattlePower).ToString();
	}

	public void CallBackSelect( System.Action<byte> callbackSelect )
	{
		_calbackSelect =callbackSelect;
	}
	public void CallBackRemove( System.Action callbackRemove )
	{
		_callbackRemove = callbackRemove;
	}

	public int GetUse()
	{
		return _squadNumber;
	}
	/// <summary>
	/// Requires a squad set through the SquadInfo overload; a friend slot has none.
	/// </summary>
	public byte GetSquadIndex()
	{
		return _squadInfo.SquadIndex;
	}
	public bool IsSelect()
	{
        return _goSelect.activeSelf;
	}

    public void SetSelectAcive()
    {
        // Turns the select toggle on; the second argument asks NGUI to notify the toggle's
        // listeners.
        _toggleSelect.Set(true, true);
    }

    public void OnBtnLock()
    {
        // Adds the message box under the first UIRoot in the scene.
        GameObject goMessageObject = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));

        goMessageObject.GetComponent<Panel_MessageBox>().SetMessage(Localization.Get("225"), GlobalDefines.MessageType.OK, null, null);
    }

	public SquadInfo GetSquadInfo()
	{
		return _squadInfo;
	}

	/// <summary>
	/// Does nothing until a callback is registered. Own squads report their SquadIndex, and friend
	/// slots report the index set by SetSquadIndex.
	/// </summary>
	public void OnSelectPC()
	{
		if( _calbackSelect != null)
		{
			if( _squadInfo != null)
			{
				_calbackSelect(_squadInfo.SquadIndex);
			}
			else if( _supportFriend != null)
			{
				_calbackSelect(_squadIndex);
			}
		}
	}
}
