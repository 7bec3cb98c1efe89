/*
 * Shows a profile popup for the local user, or for a friend when FriendInfo is set before Start
 * runs. Start takes a temporary render texture that the model camera draws into and the portrait
 * displays, fills the name, level, UID, introduction and master icon from the chosen source, then
 * calls Refresh and subscribes to three server responses. OnDestroy unsubscribes and releases the
 * texture. Confirming the introduction, picking a master squad and changing the master send
 * requests, and the matching handlers update the UI only on success. The support-squad picker
 * builds its rows once and keeps a single highlighted selection.
 */
using System.Collections.Generic;
using LO_ClientNetwork;
using UnityEngine;

public class Panel_Profile : Panel_Base
{
    [SerializeField] private UIInput _inputIntroduction;

    // Support Squad
    [SerializeField] private GameObject[]   _goSupprotEmpty;
    /// <summary>
    /// These five arrays are indexed in parallel by display position, and SetSupportSquad fills
    /// them from index 0, so each needs at least as many entries as the squad has occupied slots.
    /// </summary>
    [SerializeField] private GameObject[]   _goSupportHave;
    [SerializeField] private UILabel[]      _lblSupportLv;
    [SerializeField] private UITexture[]    _texSupportPc;
    [SerializeField] private UISprite[]     _sprSupportRankIcon;

    // Collect, Mission Info
    [SerializeField] private UILabel    _lblChrGetCount;
    [SerializeField] private UILabel    _lblChrGetRank;
    [SerializeField] private UILabel    _lblMissionGet;
    [SerializeField] private UILabel    _lblMissionRank;
    [SerializeField] private UILabel    _lblAccountExp;
    [SerializeField] private UISprite   _sprAccountExp;
    [SerializeField] private UILabel    _lblUID;
    [SerializeField] private UILabel    _lblName;
    [SerializeField] private UILabel    _lblLevel;
    [SerializeField] private UITexture  _texPortrait;
    [SerializeField] private Camera     _cameraModel;

    [SerializeField] private GameObject _goChangeMaster;
    [SerializeField] private GameObject _goMy;

    [SerializeField] private UITexture _texMasterIcon;
    [SerializeField] private UITable _table;
    [SerializeField] private GameObject _goProfileTextSend;

    [SerializeField] private GameObject _supprotSquad;

    /// <summary>
    /// Actor instance created under the model camera by coModeLoad; any previous one is destroyed
    /// before a new one loads.
    /// </summary>
    private GameObject _model;

    /// <summary>
    /// Taken from Unity's temporary pool in Start and handed back with ReleaseTemporary in
    /// OnDestroy.
    /// </summary>
    private RenderTexture rt;

    private UserInfo            _userInfo;
    /// <summary>
    /// Row currently highlighted in the picker; reset to null each time the picker opens.
    /// </summary>
    private UISupportSquad      _selectSupport;
    /// <summary>
    /// Null means the local user's profile; Start branches on it, so it must be assigned before
    /// Start runs.
    /// </summary>
    public FriendInfo FriendInfo { get; set; }

    private System.Action callbackOnBack;
    private System.Action<FriendInfo> callbackSelect;

    /// <summary>
    /// Filled on the first opening of the picker and reused afterwards.
    /// </summary>
    private List<UISupportSquad> _listSupportSquad = new List<UISupportSquad>();
 
    void Start()
    {
        Show(true, false, false);
        _supprotSquad.SetActive(false);
        _userInfo = SingleTon<DataManager>.Instance.GetUserInfo();
        // 1920 by 1920 with a 16-bit depth buffer, shared by _texPortrait and _cameraModel below.
        rt = RenderTexture.GetTemporary(1920, 1920, 16, RenderTextureFormat.ARGB32);
        rt.Create();

        _goProfileTextSend.SetActive(false);
        _texPortrait.mainTexture    = rt;
        _cameraModel.targetTexture  = rt;

        if (FriendInfo == null)
        {
            // The placeholder is replaced only when the user has saved text; otherwise the prefab
            // default stays.
            if (!string.IsNullOrEmpty(_userInfo.ProfileText))
            {
                _inputIntroduction.defaultText = _userInfo.ProfileText;
            }

            _lblName.text   = _userInfo.NickName;
            _lblLevel.text  = _userInfo.AccountLevel.ToString();
            _lblUID.text    = "UID " + SingleTon<DataManager>.Instance.WID;

            ClientPcInfo master = SingleTon<DataManager>.Instance.GetMater();
            if( master != null )
            {
                _texMasterIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(master.CurrentSkin.PCInvenIconID);
            }
        }
        else
        {
            // For a friend the introduction is read-only and the controls that edit the profile
            // are hidden.
            _inputIntroduction.defaultText = FriendInfo.ProfileText;
            _lblName.text   = FriendInfo.NickName;
            _lblLevel.text  = FriendInfo.AccountLevel.ToString();
            _lblUID.text    = "UID " + FriendInfo.WID;

            Table_PC masterPcInfo = SingleTon<DataManager>.Instance.GetTablePC(FriendInfo.MasterPCKeyString);
            _texMasterIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(masterPcInfo.PCInvenIconID);

            _inputIntroduction.enabled = false;
            _goMy.SetActive(false);
            _goChangeMaster.SetActive(false);
        }

        // Fills the squad, collection and experience sections before the response listeners are
        // added.
        Refresh();
        EventManager.StartListening(this, EventUserType.TELL_W2C_SET_PROFILE_TEXT, HandlePacketSetProFileText);
        EventManager.StartListening(this, EventUserType.TELL_W2C_SET_MASTER_PC, PacketHandlerSetMasterPc);
        EventManager.StartListening(this, EventUserType.TELL_W2C_SET_MASTER_SQUAD, PacketHandleSetMasterSquad);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removes every listener registered with this panel as owner, including the three added in
        // Start.
        EventManager.StopListening(this);
        RenderTexture.ReleaseTemporary(rt);
        rt = null;
    }

    public void OnInputSelect()
    {
        _goProfileTextSend.SetActive(true);
    }


    void PacketHandleSetMasterSquad(WebResponseState obj)
    {
        // Hides the wait message whatever the result, then redraws the support slots only on
        // success.
        W2C_SET_MASTER_SQUAD kPacket = obj as W2C_SET_MASTER_SQUAD;

        ShowWaitMessage(false);

        if (kPacket.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
        {
            SetSupportSquad();
        }
    }


    void PacketHandlerSetMasterPc(WebResponseState obj)
    {
        W2C_SET_MASTER_PC kPacket = obj as W2C_SET_MASTER_PC;
        if (kPacket.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
        {
            // On success the icon is reloaded from the master's current skin.
            ClientPcInfo master = SingleTon<DataManager>.Instance.GetMater();
            _texMasterIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(master.CurrentSkin.PCInvenIconID);
        }
    }

    void HandlePacketSetProFileText(WebResponseState obj)
    {
        W2C_SET_PROFILE_TEXT kPacket = obj as W2C_SET_PROFILE_TEXT;
        ShowWaitMessage(false);
        if (kPacket.result.ErrorCode == (int)ERROR_CODE.SUCCESS)
        {
            // Setting both placeholder and value to the saved text makes an unchanged later
            // confirm count as no change.
            _inputIntroduction.defaultText  = _userInfo.ProfileText;
            _inputIntroduction.value        = _userInfo.ProfileText;
            _goProfileTextSend.SetActive(false);
            ShowMessage(Localization.Get("805"));
        }
    }


    public void OnBtnProfileConfirm()
    {
        // More than 30 characters shows a warning and leaves the send button visible.
        if(_inputIntroduction.value.Length > 30)
        {
            ShowMessage(Localization.Get("798"));
            return;
        }

        // A request goes out only when the text differs from the placeholder and is not empty;
        // unchanged or cleared text just hides the send button.
        if (!string.Equals( _inputIntroduction.value, _inputIntroduction.defaultText ) && !string.IsNullOrEmpty(_inputIntroduction.value))
        {
            ShowWaitMessage();
            C2WPacket.Send_C2W_SET_PROFILE_TEXT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _inputIntroduction.value);
        }
        else
        {
            _goProfileTextSend.SetActive(false);
        }
    }

    public void OnBtnChange()
    {
        // The model camera is switched off while the inventory panel is open and back on through
        // that panel's back callback.
        Panel_AideInventory panel = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AideInventory")).GetComponent<Panel_AideInventory>();
        panel.SetCallbackBack(() =>
        {
            _cameraModel.gameObject.SetActive(true);            
        });
        _cameraModel.gameObject.SetActive(false);
    }

    public void OnBtnSettingBack()
    {
        _supprotSquad.SetActive(false);
    }

    public void OnBtnSetting()
    {
        _supprotSquad.SetActive(true);
        // Clearing the selection makes the default-selection pass below run on every opening.
        _selectSupport = null;

        if (FriendInfo == null)
        {
            if (_listSupportSquad.Count == 0)
            {
                List<SquadInfo> squadList = SingleTon<DataManager>.Instance.GetAllSquadInfo();
                for (int i = 0; i < squadList.Count; ++i)
                {
                    SquadInfo info = squadList[i];
                    UISupportSquad support = NGUITools.AddChild(_table.gameObject, 
                        SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISupportSquad")).GetComponent<UISupportSquad>();
                    // Each closure captures its own row, so a click unhighlights the previous
                    // selection and highlights this one; i + 1 is the row's one-based position.
                    support.SetSupportSquadInfo(info, i + 1, () =>
                    {
                        if(_selectSupport != null)
                        _selectSupport.SetSupportSelect(false);
                        _selectSupport = support;
                        _selectSupport.SetSupportSelect(true);
                    });
                    _listSupportSquad.Add(support);
                }
                // Lets the table lay out the newly added rows.
                _table.repositionNow = true;
            }
            
            if (_selectSupport == null)
            {
                for (int i = 0; i < _listSupportSquad.Count; ++i)
                {
                    // The row whose squad matches the user's MasterSquadIndex gets its OnBtnSelect
                    // called; every other row is unhighlighted.
                    if (_listSupportSquad[i].GetSquadInfo().SquadIndex == SingleTon<DataManager>.Instance.GetUserInfo().MasterSquadIndex)
                        _listSupportSquad[i].OnBtnSelect();
                    else
                        _listSupportSquad[i].SetSupportSelect(false);
                }
            }
        }
        else
        {
            // For a friend's profile no rows are built here; a friend list request is sent
            // instead.
            ShowWaitMessage();
            C2WPacket.Send_C2W_FRIEND_LIST(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, 1, 0, 50);
        }
    }

    /// <summary>
    /// Each section writes its own labels, so the three calls are independent of one another.
    /// </summary>
    void Refresh()
    {
        SetSupportSquad();
        SetCollectInfo();
        SetCharExpInfo();
   }
    
    void SetSupportSquad()
    {
        // All slots are reset to empty first, so slots left over from a previous squad do not stay
        // visible.
        System.Array.ForEach(_goSupprotEmpty,   (GameObject g) => { g.SetActive(true); });
        System.Array.ForEach(_goSupportHave,    (GameObject g) => { g.SetActive(false); });

        int count = 0;
        if (FriendInfo == null)
        {
            // MasterSquadIndex is cast to byte for the lookup, and a missing squad leaves every
            // slot empty.
            SquadInfo squad = SingleTon<DataManager>.Instance.GetSquad((byte)_userInfo.MasterSquadIndex);

            if( squad != null )
            {
                for (int i = 0; i < squad.SquadSlotList.Count; ++i)
                {
                    SquadSlotInfo slot = squad.SquadSlotList[i];
                    if (slot.PCId > 0)
                    {
                        _goSupprotEmpty[count].SetActive(false);
                        _goSupportHave[count].SetActive(true);
                        // If no PC info is found the slot still shows as occupied but keeps its
                        // previous level, icon and rank.
                        ClientPcInfo pcInfo = Common.GetPcInfo(slot);
                        if (pcInfo != null)
                        {
                            _lblSupportLv[count].text = "Lv. " + pcInfo.Level.ToString();
                            _texSupportPc[count].mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(pcInfo.CurrentSkin.PCInvenIconID);
                            _sprSupportRankIcon[count].spriteName = Common.GetGradeSpriteName(null, (ROLE_TYPE)pcInfo.PCTable.RoleType, pcInfo.Grade);
                        }
                        // count advances only for occupied slots, packing them to the front: PCIds
                        // 5, 0, 7 fill display positions 0 and 1.
                        ++count;
                    }
                }
            }
        }
        else
        {
            // A friend's squad comes as simple entries, and the icon and role are looked up in the
            // PC table by Index.
            List<PCSimpleInfo> simplePcList = FriendInfo.SquadInPCList;
            if (simplePcList != null)
            {
                for (int i = 0; i < simplePcList.Count; ++i)
                {
                    PCSimpleInfo simple = simplePcList[i];
                    if (simple.PCId > 0)
                    {
                        _goSupprotEmpty[count].SetActive(false);
                        _goSupportHave[count].SetActive(true);
                        _lblSupportLv[count].text       = "Lv. " + simple.Level.ToString();
                        Table_PC pcInfo                 = SingleTon<DataManager>.Instance.GetTablePC(simple.Index);
                        _texSupportPc[count].mainTexture   = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(pcInfo.PCInvenIconID);
                        _sprSupportRankIcon[count].spriteName = Common.GetGradeSpriteName(null, (ROLE_TYPE)pcInfo.RoleType, simple.Grade);
                        ++count;
                    }
                }
            }
        }
    }

    void SetCollectInfo()
    {
        int getCount    = SingleTon<DataManager>.Instance.GetCollectionHero().Count;
        int allCount    = SingleTon<DataManager>.Instance.GetTableCharCollection().Count;

        // For a friend a localized text replaces the count; the counts themselves are always
        // computed from local data.
        if (FriendInfo != null)
            _lblChrGetCount.text = Localization.Get("812");
        else
            _lblChrGetCount.text = new System.Text.StringBuilder().Append(getCount).Append("/").Append(allCount).ToString();
        
        List<Table_Quest> quest_list    = SingleTon<DataManager>.Instance.GetTableQuestList(QUEST_TYPE.ACHIEVEMENT);

        List<ClientQuestInfo> clearQuestList = SingleTon<DataManager>.Instance.GetQuest(QUEST_TYPE.ACHIEVEMENT);

        // An achievement counts as cleared when its status is PAYMENT or COMPLETE.
        int clearCount = clearQuestList.FindAll(q => q.Status == (byte)QUEST_STATUS.PAYMENT
                                                  || q.Status == (byte)QUEST_STATUS.COMPLETE).Count;

        int questCount = quest_list.Count;

        if (FriendInfo != null)
            _lblMissionGet.text = Localization.Get("812");
        else
            _lblMissionGet.text = new System.Text.StringBuilder().Append(clearCount).Append("/").Append(questCount).ToString();
    }

    void SetCharExpInfo()
    {
        // The experience bar always reads the local user's info, even on a friend's profile.
        UserInfo info = SingleTon<DataManager>.Instance.GetUserInfo();
        if (info != null)
        {
            int exp     = info.AccountExp;
            int needExp = SingleTon<DataManager>.Instance.GetTableAccount(info.AccountLevel).NeedExp;
            _lblAccountExp.text     = new System.Text.StringBuilder().Append(exp).Append("/").Append(needExp).ToString();
            // The float cast avoids integer division: 150 of 600 gives 0.25 instead of 0.
            _sprAccountExp.fillAmount = exp / (float)needExp;
        }
        else
        {
            _lblAccountExp.text = string.Empty;
            _sprAccountExp.fillAmount = 0;
        }

    }

    /// <summary>
    /// Destroys any previous model, picks the 2D model ID for the master of whoever is shown, loads
    /// it asynchronously under the model camera and keeps the Actor found there.
    /// </summary>
    private System.Collections.IEnumerator coModeLoad()
    {
        if (_model != null)
        {
            Destroy(_model);
            _model = null;
        }

        string PC2DModelID = string.Empty;

        if (FriendInfo == null)
        {
            ClientPcInfo pc = SingleTon<DataManager>.Instance.GetMater();
            PC2DModelID     = Common.GetPCCharacter2d(pc);
        }
        else
        {
            Table_PC masterPcInfo   = SingleTon<DataManager>.Instance.GetTablePC(FriendInfo.MasterPCKeyString);
            PC2DModelID             = masterPcInfo.PC2DModelID;
        }

        // Waits until the asynchronous load finishes, so the Actor search below sees the new
        // object.
        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("novelactor", PC2DModelID, _cameraModel.transform, true));

        Actor act = _cameraModel.GetComponentInChildren<Actor>();

        if (act != null)
        {
            _model = act.gameObject;
        }
    }

    public void OnBtnOK()
    {
        // Without a selection nothing happens; on the user's own profile the selected squad index
        // and its computed power, cast to uint, are sent, and for a friend callbackSelect runs
        // once and is cleared.
        if (_selectSupport != null)
        {
            if (FriendInfo == null)
            {
                ShowWaitMessage();
                C2WPacket.Send_C2W_SET_MASTER_SQUAD(SingleTon<DataManager>.Instance.AccessToken,
                                                    SingleTon<DataManager>.Instance.WID,
                                                    _selectSupport.GetSquadInfo().SquadIndex, (uint)Common.GetSquadPower(_selectSupport.GetSquadInfo()));
            }
            else if (callbackSelect != null)
            {
                callbackSelect(_selectSupport.GetFriendInfo());
                callbackSelect = null;
            }
        }
    }

    public void SetOnback(System.Action callbackOnBack)
    {
        this.callbackOnBack = callbackOnBack;
    }

    public override void OnBack()
    {
        base.OnBack();

        // Unlike callbackSelect this callback is kept, so it runs on every back.
        if (callbackOnBack != null)
            callbackOnBack();
    }

    public override void OnEscBack(System.Action callbackEscBack)
    {
        base.OnEscBack(callbackEscBack);

        if (callbackOnBack != null)
            callbackOnBack();
    }
}
