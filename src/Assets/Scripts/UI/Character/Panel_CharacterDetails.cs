/*
 * Shows the details of one owned unit. It fills labels, sliders, skill icons, equipment and core
 * slots, favor info and enchant info from the selected ClientPcInfo. It also shows the unit twice:
 * as a 2D model that _cameraModel renders into a render texture, and as a small SD Character
 * sprite. Start wires the skill buttons and the network response listeners, reads the selected PC
 * and squad, then calls RefreshPCInfo, which rebuilds everything for _selectPCID. RefreshPCInfo
 * runs again after each successful equip, core or enchant response and after moving to another
 * squad member. Browsing skins only changes what is shown and records a pending skin in
 * _sendPacketSkin; SendReqSetSkin commits it when leaving the screen or switching units.
 */
#region System
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
#endregion System

public class Panel_CharacterDetails : Panel_Base
{
    #region Attribute
    [SerializeField] UITexture  _texBG;
    [SerializeField] UITexture  _texPc;

    [SerializeField] UISprite _sprGrade;

    /// <summary>
    /// Holds the animation chosen by OnBtnSkill1 or OnBtnSkill2; OnBtnModelClick passes it to
    /// coAni, which plays it once before the idle loop.
    /// </summary>
    private GlobalDefines.eAndroidAnimationType _skillType;

    [SerializeField]  UILabel _lblLevel;
    [SerializeField]  UILabel _lblExp;

    [SerializeField] UISlider _sliderExp;
    [SerializeField] UISlider _sliderHp;

    [SerializeField] UILabel _lblType;
    [SerializeField] UILabel _lblName;

    [SerializeField] UILabel _lblSkillName;
    [SerializeField] UILabel _lblSkillDesc;
    [SerializeField] UILabel _lblSkillCost;
    [SerializeField] UILabel _lblSkillDistance;

    [SerializeField] UILabel _lblAttack;
    [SerializeField] UILabel _lblDef;
    [SerializeField] UILabel _lblHitRate;
    [SerializeField] UILabel _lblHP;
    [SerializeField] UILabel _lblActionPoint;
    [SerializeField] UILabel _lblCriRate;
    [SerializeField] UILabel _lblAvoidRate;

	/// <summary>
	/// _texSkillIcon, _goSkill and _goSkillLevelup work as parallel arrays indexed by position in
	/// HaveSkillList. RefreshPCInfo loops over _goSkillLevelup.Length and indexes the other two
	/// with the same i, so each needs at least that many entries.
	/// </summary>
	[SerializeField] UITexture[] _texSkillIcon;

    [SerializeField] GameObject[] _goSkill;
    [SerializeField] GameObject[] _goSkillLevelup;

	[SerializeField] UIToggle _toggleView;
    [SerializeField] GameObject _goSpriteModel;
    [SerializeField] GameObject _goSpriteModelSD;

    /// <summary>
    /// Start wraps each transform in a Common.SkillSplashRange; ShowSplash addresses the first nine
    /// of them, one per grid position.
    /// </summary>
    [SerializeField] Transform[] _goSkillSplashRange;
    /// <summary>
    /// OnBtnSkill turns on the first Distance entries of these markers for the chosen skill level.
    /// </summary>
    [SerializeField] GameObject[] _goSkillDistance;

    [SerializeField] GameObject _goExploration;

    [SerializeField] UITable _itemWrapperTable;
    [SerializeField] UITable _coreWrapperTable;

    /// <summary>
    /// Renders the 2D model into _renderTexture, which _texPc displays; the model is parented under
    /// this camera's transform.
    /// </summary>
    [SerializeField] Camera _cameraModel;
    RenderTexture _renderTexture;
    /// <summary>
    /// Only SetRenderTextureSD creates this texture, and OnDestroy releases it.
    /// </summary>
    RenderTexture _renderTextureSD;

    [SerializeField] UILabel _lblSkillExp;
    [SerializeField] UISlider _sliderSkillExp;
    [SerializeField] GameObject _goMaxSkillLv;

    [SerializeField] Animator _animPcChangeEffect;

    [SerializeField] Transform _viewTopLeft;
    [SerializeField] Transform _viewBottomRight;

    /// <summary>
    /// _goSkillEffect and _lblSkillEffect are parallel: OnBtnSkill fills entry i for the i-th buff
    /// description line.
    /// </summary>
    [SerializeField] GameObject[] _goSkillEffect;
    [SerializeField] UILabel[] _lblSkillEffect;

    [SerializeField] UIPanel _panel;

    [SerializeField] GameObject _goUnitEnchant;
    [SerializeField] UILabel _lblUnitEnchant;

    [SerializeField] SpritePixelPerfect _PixelPerfect;

    [SerializeField] UITexture[] _texSD;

    [SerializeField] UILabel _lblCharFavorPoint;
    [SerializeField] UILabel _lblCharFavorPointStep;

    [SerializeField] UIButton _btnSkinLeft;
    [SerializeField] UIButton _btnSkinRight;

    [SerializeField] UILabel _lblSkinName;

    [SerializeField] GameObject _goNotHaveSkin;
    [SerializeField] UILabel _lblNotHaveSkin;

    [SerializeField] GameObject _goLock;
    [SerializeField] GameObject _goUnLock;

    [SerializeField] UILabel _lblCostMetal;
    [SerializeField] UILabel _lblCostNutrient;
    [SerializeField] UILabel _lblCostPower;
    [SerializeField] UILabel _lblPower;
    [SerializeField] UIProgressBar _barFavor;


    [SerializeField] GameObject _goEnchantNotice;

    [SerializeField] GameObject _goPcLeft;
    [SerializeField] GameObject _goPcRight;

    [SerializeField] GameObject _goFavorPoint;

    #endregion Attribute

    #region Member Var
    /// <summary>
    /// The unit on display. It starts from GameManager.SelectPCID, and OnBtnLeft and OnBtnRight
    /// change it before calling RefreshPCInfo.
    /// </summary>
    private ulong                       _selectPCID;
    /// <summary>
    /// Indexes _SelectPCInfo.ListCharSkin, with index 0 shown under the localized default name;
    /// OnBtnLeftSkin and OnBtnRigthSkin keep it within 0 to Count-1.
    /// </summary>
    private int                         _skinIndex;
    private LO_ClientNetwork.SquadInfo  _SquadInfo = null;
    private ClientPcInfo                _SelectPCInfo = null;
	private LO_ClientNetwork.SkillInfo  _SelectSkillInfo = null;
    private Table_CharSkin              _selectSkin;
    /// <summary>
    /// An owned skin picked while browsing, waiting to be sent; null means nothing is pending.
    /// SendReqSetSkin sends it if it differs from CurrentSkin, then clears it.
    /// </summary>
    Table_CharSkin                      _sendPacketSkin;

    /// <summary>
    /// The Actor object found under _cameraModel after a load; it is destroyed before the next load
    /// so the old model does not remain beside the new one.
    /// </summary>
    private GameObject  _model = null;
    private Character   _character;
    /// <summary>
    /// SetModelParent creates this once; AddTargetLobby attaches it to each newly built Character.
    /// </summary>
    private Enemy       _targetLobby = null;

    private List<Common.SkillSplashRange>   _skillSpashRange = new List<Common.SkillSplashRange>();
    /// <summary>
    /// RefreshPCInfo rebuilds this list with one entry per equip slot, so its index is the slot
    /// number used by PCEquipSlotList and by the slot click callbacks.
    /// </summary>
    private List<UICharacterEquip>          _listEquip = new List<UICharacterEquip>();
    #endregion Member Var

    #region Unity Function
    /// <summary>
    /// Order matters here: the skill buttons and splash ranges are set up before RefreshPCInfo and
    /// OnBtnSkill use them, and the response listeners are registered before any button on this
    /// screen can send a request.
    /// </summary>
    public override void Start()
    {
        base.Start();

        // Falls back to the UIPanel on this object when none was assigned in the inspector;
        // AnimEnd uses it.
        if( _panel == null )
        {
            _panel = GetComponent<UIPanel>();
        }
        Show(true);

        // 스킬 레벨 열때 쓰려구..
        GameObject btnSkill;
        // idx is passed as the click argument, so button n calls OnBtnSkill(n), which reads
        // HaveSkillList[n].
        int idx = 0;
        foreach (var item in _goSkill)
        {
            btnSkill = item;

            UIButton _btnSkill = btnSkill.GetComponent<UIButton>();

            Common.AddonClickEvent(this, _btnSkill, "OnBtnSkill", idx, typeof(int));

            idx++;
        }

        // 스플릿 만들기
        foreach (var item in _goSkillSplashRange)
        {
            var temp = new Common.SkillSplashRange();
            temp.LoadUI(item);

            _skillSpashRange.Add(temp);
        }

        _selectPCID     = SingleTon<GameManager>.Instance.SelectPCID;
        _SquadInfo      = SingleTon<DataManager>.Instance.GetCurrentSquad();
        _texBG.mainTexture = SingleTon<ResourceManager>.Instance.LoadTexture("UI_Squad_Main_Common_Frame_BG");
        RefreshPCInfo();

        // Each event id is routed to one response handler; StopListening(this) in OnDestroy
        // removes them all.
        EventManager.StartListening(this, 15u, HandlePakcetSetEquipItem);
        EventManager.StartListening(this, 16u, HandlePakcetUnSetEquipItem);
        EventManager.StartListening(this, 17u, HandlePakcetSetCoreSlot);
        EventManager.StartListening(this, 18u, HandlePakcetUnSetCoreSlot);
        EventManager.StartListening(this, 32u, HandlePakcetUnitEnchant);
        EventManager.StartListening(this, 33u, HandlePakcetUnitEnchantReset);
        EventManager.StartListening(this, 87u, HandlePakcetSetSkin);
        EventManager.StartListening(this, 98u, HandlePakcetPcLockChangeState);

        // A 1920 by 1920 temporary texture is bound to both the model camera and _texPc, so the UI
        // shows whatever the camera draws; OnDestroy gives it back.
        _renderTexture = RenderTexture.GetTemporary(1920, 1920);
        _renderTexture.Create();
        _cameraModel.targetTexture = _renderTexture;
        _texPc.mainTexture = _renderTexture;

        // When the screen is opened for a friend's unit, the previous and next unit arrows are
        // hidden. The mode is then reset to MYPC, so a later opening sees MYPC unless FRIEND is
        // set again before its Start.
        if( SingleTon<GameManager>.Instance.CharacterDetailOpeType == (int)GlobalDefines.CharacterDetailOpeType.FRIEND )
        {
            _goPcLeft.SetActive(false);
            _goPcRight.SetActive(false);
        }

        SingleTon<GameManager>.Instance.CharacterDetailOpeType = (int)GlobalDefines.CharacterDetailOpeType.MYPC;
    }

    public void AnimEnd()
    {
        _panel.RebuildAllDrawCallsWithwidget();
    }

    /// <summary>
    /// The camera and _texPc are detached before _renderTexture returns to the pool, so neither
    /// keeps pointing at a released texture.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
        RenderTexture.ReleaseTemporary(_renderTextureSD);
        _renderTextureSD = null;

        _cameraModel.targetTexture = null;
        _texPc.mainTexture = null;
        RenderTexture.ReleaseTemporary(_renderTexture);
        _renderTexture = null;
    }

    /// <summary>
    /// Stops the model load and animation coroutines, removes the SD character, then commits any
    /// pending skin choice through SendReqSetSkin.
    /// </summary>
    public override void OnBack()
    {
        StopAllCoroutines();
        base.OnBack();

        if (_character != null)
        {
            Destroy(_character.gameObject);
            _character = null;
        }

        SendReqSetSkin();
    }

    /// <summary>
    /// Does the same teardown as OnBack for the escape-key path, and hands the callback to the base
    /// class.
    /// </summary>
    public override void OnEscBack(System.Action callbackEscBack)
    {
        StopAllCoroutines();
        base.OnEscBack(callbackEscBack);

        if (_character != null)
        {
            Destroy(_character.gameObject);
            _character = null;
        }

        SendReqSetSkin();
    }

    /// <summary>
    /// Removes any previous 2D model and waits for the asynchronous load of the current skin's
    /// PC2DModelID under the camera. It then takes the first Actor found under the camera as
    /// _model; if none is found, _model stays null.
    /// </summary>
    IEnumerator coModeLoad()
    {
        if (_model != null)
        {
            Destroy(_model);
            _model = null;
        }

        yield return StartCoroutine(SingleTon<ResourceManager>.Instance.InstantiateGameObjectAsync("novelactor", _selectSkin.PC2DModelID, _cameraModel.transform, true));
        Actor actor = _cameraModel.GetComponentInChildren<Actor>();
        if (actor != null)
            _model = actor.gameObject;
    }
    #endregion Unity Function

    #region Member Function
    /// <summary>
    /// Rebuilds the whole screen for _selectPCID, in this order: skin state, header, stats, favor,
    /// skills, equip and core slots, SD character, enchant count, skin arrows, lock state and
    /// costs. Slot widgets and the SD character are destroyed and recreated on each call, so
    /// repeated calls do not stack them.
    /// </summary>
    private void RefreshPCInfo()
    {
        _goExploration.SetActive(false);

		// Resets the view toggle and the unit change effect animator before the new unit is shown.
		_toggleView.Set( true, true );
        _animPcChangeEffect.Rebind();
        
        _SelectPCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(_selectPCID);
        _skinIndex = _SelectPCInfo.CurrentSkinIndex;
        _selectSkin = _SelectPCInfo.CurrentSkin;

        // The notice reflects the flag only once: clearing it right after means the next refresh
        // hides the notice.
        if( _SelectPCInfo.RedDotEnchant10Over )
        {
            _goEnchantNotice.SetActive(true);
        }
        else
        {
            _goEnchantNotice.SetActive(false);
        }

        _SelectPCInfo.RedDotEnchant10Over = false;

        // Skin index 0 shows a localized default name instead of the table name.
        if (_skinIndex == 0)
        {
            _lblSkinName.text = Localization.Get("193");
        }
        else
        {
            _lblSkinName.text = _selectSkin.SkinName;
        }

        Table_PC        tablePc = _SelectPCInfo.PCTable;
        Table_EquipSlot tableSlot = SingleTon<DataManager>.Instance.GetTablePcEquipSlot(_selectPCID);

        // Any running model load or coAni loop is stopped before the new load starts, so an
        // earlier load is not left running beside this one.
        StopAllCoroutines();
        StartCoroutine(coModeLoad());

        _sprGrade.spriteName = Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)tablePc.RoleType, _SelectPCInfo.Grade);
        _lblLevel.text      = _SelectPCInfo.Level.ToString();
        _lblType.text       = Common.GetClassRoleType((ACTOR_CLASS)tablePc.ActorClassType, (ROLE_TYPE)tablePc.RoleType).ToString();
        _lblName.text       = tablePc.Name;

        // Example: CurrentExp 300 with a level maximum of 1200 shows "300/1200" and sets the
        // slider to 0.25.
        int exp = SingleTon<DataManager>.Instance.GetMaxExp(_SelectPCInfo.Level, _SelectPCInfo.Grade);
        _lblExp.text = Common.ConvertCommaNumber(_SelectPCInfo.CurrentExp) + "/" + Common.ConvertCommaNumber(exp);
        _sliderExp.Set((float)_SelectPCInfo.CurrentExp / exp, true);

        _lblAttack.text     = _SelectPCInfo.GetAttrPcAttack(false);
        _lblDef.text        = _SelectPCInfo.GetAttrPcDef(false);
        _lblHitRate.text    = _SelectPCInfo.GetAttrPcAtkRate(false);
        _lblHP.text         = Common.ConvertCommaNumber(_SelectPCInfo.HP) + "/" + Common.ConvertCommaNumber(_SelectPCInfo.GetAttrPcHp(true));
        _lblAvoidRate.text  = _SelectPCInfo.GetAttrPcAvoid(false);
        _lblCriRate.text    = _SelectPCInfo.GetAttrPcCri(false);
        _lblActionPoint.text = _SelectPCInfo.GetAttrTurnSpeed(false);
        // GetAttrPcHp(true) returns the maximum HP as text, which is parsed here; e.g. HP 750
        // against "1000" sets the slider to 0.75.
        _sliderHp.Set(_SelectPCInfo.HP / float.Parse(_SelectPCInfo.GetAttrPcHp(true)), true);

	    // The favor block is shown only for units whose body type is not HUMANOID.
	    _goFavorPoint.SetActive((Common.GetTablePC(_SelectPCInfo).ActorBodyType == (byte)ACTOR_BODY_TYPE.HUMANOID) == false);
        _lblCharFavorPoint.text = _SelectPCInfo.ViewFavorPoint.ToString();

        // Favor step label: below 40 keeps key 469, 40 to 69 uses 470, 70 to 99 uses 471, and 100
        // or more uses 472. For example, 55 picks 470 and sets the bar to 0.55.
        var tempStr = Localization.Get( "469" );
        if( _SelectPCInfo.ViewFavorPoint >= 40u && _SelectPCInfo.ViewFavorPoint <= 69u )
            tempStr = Localization.Get( "470" );
        else if( _SelectPCInfo.ViewFavorPoint >= 70u && _SelectPCInfo.ViewFavorPoint <= 99u )
            tempStr = Localization.Get( "471" );
        else if( _SelectPCInfo.ViewFavorPoint >= 100u )
            tempStr = Localization.Get( "472" );
        _lblCharFavorPointStep.text = tempStr;
        _barFavor.Set( (float)_SelectPCInfo.ViewFavorPoint / 100f );

        // All skill slots are hidden first, so a unit with fewer skills than the previous one does
        // not keep stale icons.
        for (int i = 0; i < _goSkillLevelup.Length; i++)
        {
            _goSkillLevelup[i].SetActive(false);
            _goSkill[i].SetActive(false);
            _texSkillIcon[i].gameObject.SetActive(false);
        }
        if (_SelectPCInfo.HaveSkillList != null)
        {
            for (int i = 0; i < _SelectPCInfo.HaveSkillList.Count; i++)
            {
                LO_ClientNetwork.SkillInfo value = _SelectPCInfo.HaveSkillList[i];

                // An empty key or "0" marks an empty skill entry and is skipped. Slot i stays tied
                // to list position i, so gaps leave hidden slots rather than shifting later skills
                // left.
                if (string.IsNullOrEmpty(value.SkillKeyString) == false && string.Equals(value.SkillKeyString, "0") == false)
                {
                    Table_Skill TS = SingleTon<DataManager>.Instance.GetTableSkill(value.SkillKeyString);

                    if (TS != null)
                    {
                        // A skill is shown only when its slot type is within SKILLSLOTMAX and its
                        // list position has an icon; DataManager's pending level-up state decides
                        // the marker.
                        if( TS.SkillSlotType <= (byte)GlobalDefines.Const.SKILLSLOTMAX )
                        {
                            if (i < _texSkillIcon.Length)
                            {
                                _texSkillIcon[i].mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(TS.SkillIconIDCircle);
                                _texSkillIcon[i].gameObject.SetActive(true);
                                _goSkill[i].SetActive(true);

                                if (SingleTon<DataManager>.Instance.IsSkillLevelUP(value) == true)
                                {
                                    _goSkillLevelup[i].SetActive(true);
                                }
                            }
                        }
                    }
                }
            }
        }

        // Old slot widgets are destroyed and the list is cleared before nine new widgets are
        // added, one per loop pass.
        _listEquip.Clear();
        _itemWrapperTable.transform.DestroyChildren();
        _coreWrapperTable.transform.DestroyChildren();
        // Positions alternate: even i (0, 2, ..., 8) are core slots in _coreWrapperTable, and odd
        // i are item slots in _itemWrapperTable. The unlock level is (i+1)*10, so i = 3 gives 40.
        List<ITEM_TYPE> equipSlots = Common.GetPcEquipSlot(tableSlot);
        for (int i = 0; i < 9; i++)
        {
            int modVal = i % 2;

            // _listEquip[i] below relies on this pass having added exactly one widget. That holds
            // only when equipSlots has at least nine entries, with PCITEM at even positions and
            // CHIP, SPCHIP or SUBEQ at odd ones.
            ITEM_TYPE   slotType = equipSlots[i];
            int         lockLevel = (i + 1) * 10;
            if (modVal == 1)
            {
                if (slotType == ITEM_TYPE.CHIP)
                {
                    _listEquip.Add(NGUITools.AddChild(_itemWrapperTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICharacterEquipChipNormal")).GetComponent<UICharacterEquip>());
                }
                else if (slotType == ITEM_TYPE.SPCHIP)
                {
                    _listEquip.Add(NGUITools.AddChild(_itemWrapperTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICharacterEquipChipSpecial")).GetComponent<UICharacterEquip>());
                }
                else if (slotType == ITEM_TYPE.SUBEQ)
                {
                    _listEquip.Add(NGUITools.AddChild(_itemWrapperTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICharacterEquipEtc")).GetComponent<UICharacterEquip>());
                }
            }
            else
            {
                if (slotType == ITEM_TYPE.PCITEM)
                {
                    _listEquip.Add(NGUITools.AddChild(_coreWrapperTable.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICharacterEquipCore")).GetComponent<UICharacterEquip>());
                }
            }

            // modVal is a fresh local on each pass, so the captured value sends clicks on even
            // slots to OnBtnCoreLink and clicks on odd slots to OnBtnEquipItem.
            _listEquip[i].SetLevel(_SelectPCInfo, i, lockLevel, _SelectPCInfo.Level, slotType, (paramIndex) =>
            {
                if (modVal == 0)
                {
                    OnBtnCoreLink(paramIndex);
                }
                else
                {
                    OnBtnEquipItem(paramIndex);
                }
            });
        }

        // Both tables are repositioned because their children were just replaced.
        _coreWrapperTable.repositionNow = true;
        _itemWrapperTable.repositionNow = true;

        // The server's SlotNo indexes _listEquip directly. Ordinary items show their equip table
        // image, while a core slot holds another owned unit and shows that unit's current skin
        // icon.
        if (_SelectPCInfo.PCEquipSlotList != null)
        {
            for (int i = 0, sizeI = _SelectPCInfo.PCEquipSlotList.Count; i < sizeI; i++)
            {
                LO_ClientNetwork.PCEquipSlotInfo itemInfo = _SelectPCInfo.PCEquipSlotList[i];

                if (itemInfo.EquippedItemInfo.ItemType != (byte)ITEM_TYPE.PCITEM)
                {
                    Table_ItemEquip item = SingleTon<DataManager>.Instance.GetTableItemEquip(itemInfo.EquippedItemInfo.ItemKeyString);
                    _listEquip[itemInfo.SlotNo].SetLock(false, item.ImgName);
                }
                else
                {
                    Table_PC pcinfo = SingleTon<DataManager>.Instance.GetTablePC(itemInfo.EquippedItemInfo.ItemSN);
                    ClientPcInfo clientPcinfo = SingleTon<DataManager>.Instance.GetMyPCClient(itemInfo.EquippedItemInfo.ItemSN);
                    _listEquip[itemInfo.SlotNo].SetLock(false, clientPcinfo.CurrentSkin.PCInvenIconID);

                    UICharacterEquipCore core = _listEquip[itemInfo.SlotNo] as UICharacterEquipCore;
                    // The core value as a percentage of SAME_CHARACTER_CORE_VALUE picks the color:
                    // 41 to 80 is yellow, 81 and up is green, anything else is red. The color code
                    // is prefixed to the number shown, so a ratio of 90 appears in green.
                    var coreValue = Common.UpdateEquippedCorePC(_SelectPCInfo.PCTable, pcinfo.StartGrade, pcinfo);
                    var ratioValue = (coreValue / GlobalDefines.Const.SAME_CHARACTER_CORE_VALUE * 100f);
                    var valueColor = Common.COLOR_RED;
                    if( ratioValue >= 41 && ratioValue <= 80 )
                    {
                        valueColor = Common.COLOR_YELLOW;
                    }
                    else if( ratioValue >= 81 )
                    {
                        valueColor = Common.COLOR_GREEN;
                    }

                    core.SetCoreValue( valueColor + ratioValue );
                }
            }
        }

        // The SD sprite character is rebuilt from scratch under _goSpriteModelSD on each refresh.
        // Its lobby init runs as a coroutine, and the shared lobby target is attached straight
        // away.
        if (_character != null)
        {
            Destroy(_character.gameObject);
            _character = null;
        }
        GameObject charSD = new GameObject();
        charSD.transform.SetParent(_goSpriteModelSD.transform);
        charSD.transform.localPosition = Vector3.zero;
        charSD.transform.localScale = Vector3.one;
        _character = charSD.AddComponent<Character>();

        StartCoroutine(_character.InitCharacterLobby(_SelectPCInfo,true, _PixelPerfect, _selectSkin));
        _character.AddTargetLobby(_targetLobby);


        // Remaining enchants are the maximum minus the sum of EnchantAfterCount over all entries;
        // e.g. a maximum of 10 with entries of 3 and 2 shows 5. A result of zero or less hides the
        // badge.
        var listUnitEnchant = _SelectPCInfo.PCEnchantAttrInfoList;
        var remainCount = _SelectPCInfo.MaxEnchantCount;
        remainCount -= listUnitEnchant.Sum(l => (int)l.EnchantAfterCount);

        if (remainCount > 0)
        {
            _lblUnitEnchant.text = remainCount.ToString();
            _goUnitEnchant.SetActive(true);
        }
        else
        {
            _goUnitEnchant.SetActive(false);
        }

        // A refresh starts from the unit's current skin, so the gray and not-owned state left by
        // skin browsing is cleared.
        _texPc.GrayScale(false);
        _goNotHaveSkin.SetActive(false);
        // Skin arrows: a single skin disables both, index 0 disables left, the last index disables
        // right, and anything in between enables both.
        if (_SelectPCInfo.ListCharSkin.Count == 1)
        {
            _btnSkinLeft.isEnabled = false;
            _btnSkinRight.isEnabled = false;
        }
        else if (_skinIndex == 0)
        {
            _btnSkinLeft.isEnabled = false;
            _btnSkinRight.isEnabled = true;
        }
        else if (_skinIndex == _SelectPCInfo.ListCharSkin.Count - 1)
        {
            _btnSkinRight.isEnabled = false;
            _btnSkinLeft.isEnabled = true;
        }
        else
        {
            _btnSkinRight.isEnabled = true;
            _btnSkinLeft.isEnabled = true;
        }

        // IsLock equal to 1 shows the locked icon, and any other value shows unlocked;
        // RefreshPcLock repeats this after a lock response.
        if (_SelectPCInfo.IsLock == 1)
        {
            _goLock.SetActive(true);
            _goUnLock.SetActive(false);
        }
        else
        {
            _goLock.SetActive(false);
            _goUnLock.SetActive(true);
        }

        // Costs are shown as absolute values, so an amount of -1500 from GetRequireResource is
        // passed to ConvertCommaNumber as 1500.
        int metal = 0, nutrient = 0, power = 0;
        Common.GetRequireResource(_SelectPCInfo, ref metal, ref nutrient, ref power);
        _lblCostMetal.text = Common.ConvertCommaNumber(Mathf.Abs(metal));
        _lblCostNutrient.text = Common.ConvertCommaNumber(Mathf.Abs(nutrient));
        _lblCostPower.text = Common.ConvertCommaNumber(Mathf.Abs(power));

        // The int cast drops the fraction, so a power of 1234.9 shows 1234.
        _lblPower.text = ((int)_SelectPCInfo.GetPower()).ToString();
    }
    #region UI 버튼 함수
    /// <summary>
    /// Opens the workbench under the first UIRoot on the android enchant tab for this unit, and
    /// registers it with KeyListener as a popup.
    /// </summary>
    public void OnBtnGoEnchant()
    {
        var workbenchWindow = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Workbench")).GetComponent<Panel_Workbench>();
        KeyListener.GetClass().AddPopupObj(workbenchWindow.gameObject);

        workbenchWindow.SetTabType(Panel_Workbench.TABTYPE.TAB_ANDROIDENCHANT);
        workbenchWindow.SetTargetUnitEnchant(_SelectPCInfo);
    }

    /// <summary>
    /// Commits the current unit's pending skin, then steps backward through the squad slots with
    /// wrap-around, skipping slots whose PCId is 0. With slots [A, empty, B] and A shown, index 0
    /// wraps to 2 and B is shown.
    /// </summary>
    public void OnBtnLeft()
    {
        SendReqSetSkin();

        int idx = _SquadInfo.SquadSlotList.FindIndex(p => p.PCId == _selectPCID);
        while (true)
        {
            idx--;
            idx = idx < 0 ? _SquadInfo.SquadSlotList.Count - 1 : idx;

            var slotInfo = _SquadInfo.SquadSlotList[idx];
            if (slotInfo.PCId > 0)
            {
                _selectPCID = slotInfo.PCId;
                RefreshPCInfo();
                return;
            }
        }
    }

    /// <summary>
    /// Sends a request only when a skin is pending and differs from CurrentSkin; the "default" skin
    /// is sent as an empty key. The pending value is cleared in every case, so a second call sends
    /// nothing.
    /// </summary>
    private void SendReqSetSkin()
    {
        if (_sendPacketSkin != null && _sendPacketSkin != _SelectPCInfo.CurrentSkin)
        {
            ShowWaitMessage(true, true);
            if (string.Equals(_sendPacketSkin.SkinName, "default"))
            {
                LO_ClientNetwork.C2WPacket.Send_C2W_SET_SKIN(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _SelectPCInfo.PCId, string.Empty);
            }
            else
            {
                LO_ClientNetwork.C2WPacket.Send_C2W_SET_SKIN(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _SelectPCInfo.PCId, _sendPacketSkin.Key);
            }
        }
        _sendPacketSkin = null;
    }

    /// <summary>
    /// Mirror of OnBtnLeft that moves forward; the modulo wraps the last index back to 0 and skips
    /// empty slots the same way.
    /// </summary>
    public void OnBtnRight()
    {
        SendReqSetSkin();

        int idx = _SquadInfo.SquadSlotList.FindIndex(p => p.PCId == _selectPCID);
        while (true)
        {
            idx++;
            idx %= _SquadInfo.SquadSlotList.Count;

            var slotInfo = _SquadInfo.SquadSlotList[idx];
            if (slotInfo.PCId > 0)
            {
                _selectPCID = slotInfo.PCId;
                RefreshPCInfo();
                return;
            }
        }
    }

    /// <summary>
    /// Fills the skill detail area for HaveSkillList[index] and keeps the skill in _SelectSkillInfo
    /// for OnBtnNextSkill.
    /// </summary>
    public void OnBtnSkill(int index)
    {
        var selectSkill = _SelectPCInfo.HaveSkillList[index];
        _SelectSkillInfo = selectSkill;
        Table_Skill TS = SingleTon<DataManager>.Instance.GetTableSkill(selectSkill.SkillKeyString);
        Table_SkillLevel TSl = SingleTon<DataManager>.Instance.GetTableSkillLevel(selectSkill.SkillKeyString, selectSkill.SkillLevel);
        int maxSkillExp = SingleTon<DataManager>.Instance.GetSkillExpRequire(selectSkill.SkillLevel.ToString(), selectSkill.SkillLevel);

        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("Lv. ").Append(selectSkill.SkillLevel).Append(" ").Append(TS.SkillName);
        _lblSkillName.text = sb.ToString();
        // When no exp table exists for the next level, the skill counts as max level and the bar
        // is filled.
        var tableSkillLevelExp = SingleTon<DataManager>.Instance.GetTableSkillLevelExp((selectSkill.SkillLevel + 1).ToString());
        if (tableSkillLevelExp != null)
        {
            _goMaxSkillLv.SetActive(false);
            _lblSkillExp.text = selectSkill.SkillExp + "/" + maxSkillExp;
            _sliderSkillExp.value = (float)selectSkill.SkillExp / maxSkillExp;
        }
        else
        {
            _goMaxSkillLv.SetActive(true);
            _sliderSkillExp.value = 1;
        }

        // 스킬 설명
        _lblSkillDesc.text = Common.GetSkillDesc(TS, TSl, _SelectPCInfo.attrValue);

        // Only the first buff effect of this skill level feeds the effect lines below.
        Table_BuffEffect_Client temp = SingleTon<DataManager>.Instance.GetTableBuffEffect(TSl.BuffEffectIndex[0]);
        string str = Common.GetSkillBuffEffectString(selectSkill.SkillLevel, temp);

        Array.ForEach(_goSkillEffect, g => g.SetActive(false));

        var effectDescList = temp.GetListBuffDesc();
        int skillLevel = selectSkill.SkillLevel;

        // Each line's value is the base plus the per-level value times (level - 1), multiplied by
        // 100 for percent output. For example, base 0.1, per-level 0.05 and level 3 give 0.2,
        // shown as 20; "0:0.##" drops trailing zeros before the value goes into the description
        // format.
        for (int i = 0; i < effectDescList.Count; i++)
        {
            float fValue = (float.Parse(effectDescList[i].BuffEffectValue)
                          + float.Parse(effectDescList[i].BuffEffectLevelValue) * (skillLevel-1))
                          * (effectDescList[i].BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT ? 100 : 1);

            string viewValue = string.Format("{0:0.##}", fValue);
            viewValue = string.Format(effectDescList[i].BuffEffectType_Desc, viewValue);

            _goSkillEffect[i].SetActive(true);
            _lblSkillEffect[i].text = Common.COLOR_BUFFEFFECT + viewValue;
        }
        
        _lblSkillCost.text = TSl.NeedActionPoint.ToString();
        Table_Grid TG = SingleTon<DataManager>.Instance.GetTableGrid(TSl.GridIndex);
        ShowSplash(_skillSpashRange, TG);

        foreach (var item in _goSkillDistance)
        {
            item.SetActive(false);
        }

        // Turns on one distance marker per unit of Distance, counting from the first.
        for (int i = 0; i < TSl.Distance; i++)
        {
            _goSkillDistance[i].SetActive(true);
            
        }

        // A visible marker means a level-up not yet seen. DataManager's flag is cleared, the
        // marker is hidden, and the level-up panel opens.
        if (_goSkillLevelup[index].activeSelf == true)
        {
            SingleTon<DataManager>.Instance.RemoveSkillLevelUP(selectSkill);
            _goSkillLevelup[index].SetActive(false);

            var obj = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_SkillLevelUP"));
            var skillUpSkill = obj.GetComponent<Panel_SkillLevelUP>();

            skillUpSkill.SetSkillUPData(_SelectSkillInfo, _SelectSkillInfo.SkillLevel, _selectPCID);
        }


        _lblSkillDistance.text = TSl.Distance.ToString();
    }

    /// <summary>
    /// Hides every range, then shows the first nine using the grid's Pos1 to Pos9 parsed as floats;
    /// listSplash must hold at least nine entries.
    /// </summary>
    private void ShowSplash(List<Common.SkillSplashRange> listSplash, Table_Grid grid)
    {
        foreach (var item in listSplash)
        {
            item.Hide();
        }

        listSplash[0].ShowSlpash(float.Parse(grid.Pos1));
        listSplash[1].ShowSlpash(float.Parse(grid.Pos2));
        listSplash[2].ShowSlpash(float.Parse(grid.Pos3));
        listSplash[3].ShowSlpash(float.Parse(grid.Pos4));
        listSplash[4].ShowSlpash(float.Parse(grid.Pos5));
        listSplash[5].ShowSlpash(float.Parse(grid.Pos6));
        listSplash[6].ShowSlpash(float.Parse(grid.Pos7));
        listSplash[7].ShowSlpash(float.Parse(grid.Pos8));
        listSplash[8].ShowSlpash(float.Parse(grid.Pos9));
    }
    /// <summary>
    /// Stops with a message while _goExploration is active or while the slot is still level-locked.
    /// Otherwise it opens the item inventory for the slot's type, passing the serial of the
    /// non-core item already there, or 0 when the slot is empty.
    /// </summary>
    public void OnBtnEquipItem(int index)
    {
        if (_goExploration.activeSelf == true)
        {
            ShowMessage(Localization.Get("151"));
            return;
        }

        if (_listEquip[index].IsLock() == true)
        {
            ShowMessage(_listEquip[index].GetLevelText());
            return;
        }

        var itemInfo = _SelectPCInfo.PCEquipSlotList.Find(p => p.SlotNo == index && (p.EquippedItemInfo.ItemType != (byte)ITEM_TYPE.PCITEM));

        Panel_ItemInventory panelItemInventory = NGUITools.AddChild(this.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ItemInventory")).GetComponent<Panel_ItemInventory>();
        panelItemInventory.SetEquipPc(_listEquip[index].GetItemType(), _SelectPCInfo.PCId, _SelectPCInfo.Index, (byte)index, itemInfo == null ? 0 : itemInfo.EquippedItemInfo.ItemSN);
    }

    /// <summary>
    /// Removing a core from an occupied slot needs an UNLOCK_CORE consumable. With none,
    /// Common.IsCheckUseItem takes over; otherwise a confirm box shows the count and sends the
    /// unset request on confirm. An empty slot opens the unit warehouse instead, and since itemInfo
    /// is null on that branch, 0 is passed as the current serial.
    /// </summary>
    public void OnBtnCoreLink(int index)
    {
        if (_goExploration.activeSelf == true)
        {
            ShowMessage(Localization.Get("152"));
            return;
        }

        if (_listEquip[index].IsLock() == true)
        {
            ShowMessage(_listEquip[index].GetLevelText());
            return;
        }


        var itemInfo = _SelectPCInfo.PCEquipSlotList.Find(p => p.SlotNo == index && (p.EquippedItemInfo.ItemType == (byte)ITEM_TYPE.PCITEM));
        if (itemInfo != null)
        {
            int cnt = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.UNLOCK_CORE);

            if (cnt == 0)
            {
                Common.IsCheckUseItem(this, ITEM_SUB_TYPE.UNLOCK_CORE);
                return;
            }
            else
            {
                Table_ItemConsumable temp = SingleTon<DataManager>.Instance.GetTableItemConsumable(ITEM_SUB_TYPE.UNLOCK_CORE);
                ShowMessageItemBox(Localization.Get("197"), Localization.Get("196"), temp, 1, Localization.Format("213", cnt), () =>
                {
                    ShowWaitMessage();
                    LO_ClientNetwork.C2WPacket.Send_C2W_UNSET_CORESLOT(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID,
                        _SelectPCInfo.PCId, (byte)index, itemInfo.EquippedItemInfo.ItemSN);
                });
            }
        }
        else
        {
            var warehouse = NGUITools.AddChild(base.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_PcWarehouse")).GetComponent<Panel_PcWarehouse>();
            warehouse.SetEquipPc(_SelectPCInfo.PCId, (byte)index, itemInfo == null ? 0 : itemInfo.EquippedItemInfo.ItemSN);
        }
    }

    /// <summary>
    /// Opens the level-up panel for the skill last picked in OnBtnSkill, so _SelectSkillInfo must
    /// already be set.
    /// </summary>
    public void OnBtnNextSkill()
    {
        var obj = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_SkillLevelUP"));
        var skillUpSkill = obj.GetComponent<Panel_SkillLevelUP>();

        skillUpSkill.SetSkillUPData(_SelectSkillInfo, _SelectSkillInfo.SkillLevel, _selectPCID);
    }

    /// <summary>
    /// Takes the SD model parent from outside. On the first call only, it also creates the lobby
    /// Enemy at local x 60 under that parent, loaded from the monster table entry with the given
    /// key.
    /// </summary>
    public void SetModelParent( GameObject modelObj )
    {
        _goSpriteModelSD = modelObj;

        if( _targetLobby == null )
        {
            var enemy = new GameObject();
            enemy.transform.SetParent( _goSpriteModelSD.transform );
            enemy.transform.localPosition = new Vector3( 60, 0, 0 );
            enemy.transform.localScale = Vector3.one;
            _targetLobby = enemy.AddComponent<Enemy>();
            var table = SingleTon<DataManager>.Instance.GetTableMonster( "MOB_MP_NightChick_N" );
            StartCoroutine( _targetLobby.InitEnemyLobby( table, true ) );
        }
    }

    /// <summary>
    /// Hands out the two anchor transforms that bound the model view area.
    /// </summary>
    public void GetViewModelAnchor( ref Transform topLeft, ref Transform bottomRight )
    {
        topLeft = _viewTopLeft;
        bottomRight = _viewBottomRight;
    }

    #region Character 캐릭터 애니메이션 테스트 함수
    /// <summary>
    /// Removes every PlayMakerFSM under the SD character, including inactive ones, then restarts
    /// coAni with _skillType; StopAllCoroutines also halts any model load still in progress.
    /// </summary>
    public void OnBtnModelClick()
    {
        if (_character && _character.Animator)
        {
            var finds = _character.GetComponentsInChildren<PlayMakerFSM>(true);
            Array.ForEach( finds, (PlayMakerFSM m) => {
                Destroy(m);
                });
            StopAllCoroutines();
            StartCoroutine("coAni", _skillType);
        }
    }

    /// <summary>
    /// Selects the skill1 animation, broadcasts a message to hide the message box, then plays the
    /// animation.
    /// </summary>
    public void OnBtnSkill1()
    {
        _skillType = GlobalDefines.eAndroidAnimationType.skill1;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.ShowMessageBox(false));
        OnBtnModelClick();
    }

    /// <summary>
    /// Same as OnBtnSkill1, using the skill2 animation.
    /// </summary>
    public void OnBtnSkill2()
    {
        _skillType = GlobalDefines.eAndroidAnimationType.skill2;
        EventSystem.Handler.Broadcast(new EventSystem.Msg.ShowMessageBox(false));
        OnBtnModelClick();
    }
    #endregion Character 캐릭터 애니메이션 테스트 함수

    /// <summary>
    /// Opens the book detail for this unit; the label pads the collection number to three digits,
    /// so 7 gives "no. 007".
    /// </summary>
    public void OnBtnCharBook()
    {
        Panel_CharacterBookDetail book = NGUITools.AddChild(base.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CharacterBookDetail")).GetComponent<Panel_CharacterBookDetail>();
        Table_CharCollection index = SingleTon<DataManager>.Instance.GetTableCharCollection(_SelectPCInfo.Index);
        book.SetBookDetailInfo(index, _SelectPCInfo, "no. " + string.Format("{0:000}", index.Char_Number), index.Char_Number, true);
    }

    /// <summary>
    /// Shows ListCharSkin[_skinIndex], but swaps models only while an SD character exists.
    /// DestroyImmediate removes the old 2D model because the Actor lookup right after
    /// LoadCharacter2D would otherwise still find it, since Destroy waits for the end of the frame.
    /// </summary>
    private void ReFreshSkin()
    {
        if( _character != null )
        {
            _selectSkin = _SelectPCInfo.ListCharSkin[_skinIndex];

            if (_skinIndex == 0)
            {
                _lblSkinName.text = Localization.Get("193");
            }
            else
            {
                _lblSkinName.text = _selectSkin.SkinName;
            }

            StopAllCoroutines();
            if (_model != null)
            {
                DestroyImmediate(_model);
                _model = null;
            }

            SingleTon<ResourceManager>.Instance.LoadCharacter2D(_selectSkin.PC2DModelID, _cameraModel.transform, true);
            
            Actor actor = _cameraModel.GetComponentInChildren<Actor>();
            if (actor != null)
                _model = actor.gameObject;

            if (_character != null)
            {
                Destroy( _character.gameObject );
                _character = null;
            }

            GameObject charSD = new GameObject();
            charSD.transform.SetParent(_goSpriteModelSD.transform);
            charSD.transform.localPosition = Vector3.zero;
            charSD.transform.localScale = Vector3.one;
            _character = charSD.AddComponent<Character>();

            StartCoroutine(_character.InitCharacterLobby(_SelectPCInfo,true, _PixelPerfect,_selectSkin));

            _character.AddTargetLobby(_targetLobby);
        }

        // A skin counts as owned when it is the default or its key is in HaveSkinList; only then
        // is it queued in _sendPacketSkin and drawn in color. Otherwise the model is grayed out
        // and the unlock item's name is shown if the table has it, while any earlier queued skin
        // stays as it was.
        if( string.Equals( _selectSkin.SkinName, "default" ) ||
           ( _SelectPCInfo.HaveSkinList != null &&
             _SelectPCInfo.HaveSkinList.Find( s => string.Equals( s.SkinKeyString, _selectSkin.Key ) ) != null ) )
        {
            _sendPacketSkin = _selectSkin;

            _texPc.GrayScale(false);
            _goNotHaveSkin.SetActive(false);
        }
        else
        {
            var temp = SingleTon<DataManager>.Instance.GetTableItemConsumable(_selectSkin.SkinUnlockItem);
            _texPc.GrayScale(true);

            if (temp != null)
            {
                _goNotHaveSkin.SetActive(true);
                _lblNotHaveSkin.text = Localization.Format("540", temp.ItemName);
            }
        }
    }

    /// <summary>
    /// Both arrows are enabled first, so moving off an end re-enables its arrow; the index then
    /// moves forward and is clamped at the last skin, which disables the right arrow.
    /// </summary>
    public void OnBtnRigthSkin()
    {
        _btnSkinRight.isEnabled = true;
        _btnSkinLeft.isEnabled = true;

        _skinIndex++;
        if (_skinIndex >= _SelectPCInfo.ListCharSkin.Count - 1)
        {
            _skinIndex = _SelectPCInfo.ListCharSkin.Count - 1;
            _btnSkinRight.isEnabled = false;
        }

        ReFreshSkin();
    }
    
    /// <summary>
    /// Moves one skin back, clamping at 0 and disabling the left arrow there.
    /// </summary>
    public void OnBtnLeftSkin()
    {
        _btnSkinRight.isEnabled = true;
        _btnSkinLeft.isEnabled = true;

        _skinIndex--;
        if (_skinIndex <= 0)
        {
            _skinIndex = 0;
            _btnSkinLeft.isEnabled = false;
        }

        ReFreshSkin();
    }

    /// <summary>
    /// Asks the server to lock this unit; HandlePakcetPcLockChangeState clears the wait message and
    /// refreshes the icons.
    /// </summary>
    public void OnBtnLock()
    {
        if( _SelectPCInfo != null )
        {
            ShowWaitMessage();
            LO_ClientNetwork.C2WPacket.Send_C2W_PCLOCK_CHANGE_STATE( SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _selectPCID, (byte)LOCK_STATE.LOCK );
        }
    }

    public void OnBtnUnLock()
    {
        if( _SelectPCInfo != null )
        {
            ShowWaitMessage();
            LO_ClientNetwork.C2WPacket.Send_C2W_PCLOCK_CHANGE_STATE( SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _selectPCID, (byte)LOCK_STATE.UNLOCK );
        }
    }

    private void RefreshPcLock()
    {
        if (_SelectPCInfo.IsLock == 1)
        {
            _goLock.SetActive(true);
            _goUnLock.SetActive(false);
        }
        else
        {
            _goLock.SetActive(false);
            _goUnLock.SetActive(true);
        }
    }
    #endregion UI 버튼 함수

    #region Animation
    /// <summary>
    /// Loops while the SD character exists. A requested skill plays once after one frame of idle,
    /// for its clip length, and is then cleared. After that, victory plays, then five idle cycles,
    /// and the loop repeats. Until the Animator exists, each pass waits one fixed-update step.
    /// </summary>
    IEnumerator coAni(GlobalDefines.eAndroidAnimationType skill = GlobalDefines.eAndroidAnimationType.NONE)
    {
        while (_character)
        {
            if (_character.Animator != null)
            {
                if (skill != GlobalDefines.eAndroidAnimationType.NONE)
                {
                    _character.transform.localPosition = Vector3.zero;

                    _character.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);
                    yield return new WaitForEndOfFrame();  //애니메이션 리셋의 딜레이 예외처리...

                    _character.ReadySkill = skill;
                    _character.Animator.PlayAnimation(skill, true);
                    yield return new WaitForSeconds(_character.Animator.GetAnimLength(skill));

                    skill = GlobalDefines.eAndroidAnimationType.NONE;
                    _character.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);
                    yield return new WaitForEndOfFrame();
                }

                _character.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.victory, true);
                yield return new WaitForSeconds(_character.Animator.GetAnimLength(GlobalDefines.eAndroidAnimationType.victory));

                for (int i = 0; i < 5; i++)
                {
                    _character.Animator.PlayAnimation(GlobalDefines.eAndroidAnimationType.idle01, true);
                    yield return new WaitForSeconds(_character.Animator.GetAnimLength(GlobalDefines.eAndroidAnimationType.idle01));
                }

                yield return null;
            }
            else
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }
    #endregion Animation
    #endregion Member Function

    #region Handle Event Funcion
    /// <summary>
    /// Each response handler casts to its packet type, clears the wait message and refreshes only
    /// when ErrorCode is 0.
    /// </summary>
    private void HandlePakcetPcLockChangeState(LO_ClientNetwork.WebResponseState obj)
    {
        var packet = obj as LO_ClientNetwork.W2C_PCLOCK_CHANGE_STATE;
        ShowWaitMessage( false );

        if (packet.result.ErrorCode == 0)
        {
            RefreshPcLock();
        }
    }
    
    private void HandlePakcetSetEquipItem(LO_ClientNetwork.WebResponseState obj)
    {
        var packet = obj as LO_ClientNetwork.W2C_SET_EQUIPITEM;
        ShowWaitMessage( false );

        if (packet.result.ErrorCode == 0)
        {
            RefreshPCInfo();
        }
    }

    private void HandlePakcetUnSetEquipItem(LO_ClientNetwork.WebResponseState obj)
    {
        var packet = obj as LO_ClientNetwork.W2C_UNSET_EQUIPITEM;
        ShowWaitMessage( false );

        if (packet.result.ErrorCode == 0)
        {
            RefreshPCInfo();
        }
    }

    private void HandlePakcetUnSetCoreSlot(LO_ClientNetwork.WebResponseState obj)
    {
        var packet = obj as LO_ClientNetwork.W2C_UNSET_CORESLOT;
        ShowWaitMessage( false );

        if (packet.result.ErrorCode == 0)
        {
            RefreshPCInfo();
        }
    }

    private void HandlePakcetSetCoreSlot(LO_ClientNetwork.WebResponseState obj)
    {
        var packet = obj as LO_ClientNetwork.W2C_SET_CORESLOT;
        ShowWaitMessage( false );

        if (packet.result.ErrorCode == 0)
        {
            RefreshPCInfo();
        }
    }

    /// <summary>
    /// A successful enchant refreshes the whole screen, so the remaining enchant count and the
    /// stats are recomputed.
    /// </summary>
    private void HandlePakcetUnitEnchant(LO_ClientNetwork.WebResponseState obj)
    {
        var packet = obj as LO_ClientNetwork.W2C_PCENCHANT;

        if (packet.result.ErrorCode == 0)
        {
            RefreshPCInfo();
        }
    }

    private void HandlePakcetSetSkin(LO_ClientNetwork.WebResponseState obj)
    {
        var packet = obj as LO_ClientNetwork.W2C_SET_SKIN;
        ShowWaitMessage( false );

        if (packet.result.ErrorCode == 0)
        {
        }
    }

    private void HandlePakcetUnitEnchantReset(LO_ClientNetwork.WebResponseState obj)
    {
        var packet = obj as LO_ClientNetwork.W2C_PCENCHANT_RESET;

        if (packet.result.ErrorCode == 0)
        {
            RefreshPCInfo();
        }
    }

    /// <summary>
    /// Stores the pixel-perfect helper that RefreshPCInfo and ReFreshSkin pass to each new
    /// Character.
    /// </summary>
    public void SetSpritePixelPerfect(SpritePixelPerfect pixelPerfect)
    {
        _PixelPerfect = pixelPerfect;
    }

    /// <summary>
    /// Allocates a temporary ARGB32 texture with a 16-bit depth buffer, sized to the first SD
    /// texture, shows it on every SD texture with fixed aspect, and returns it; OnDestroy releases
    /// it.
    /// </summary>
    public RenderTexture SetRenderTextureSD()
    {
        _renderTextureSD = RenderTexture.GetTemporary(_texSD[0].width, _texSD[0].height, 16, RenderTextureFormat.ARGB32);
        _renderTextureSD.Create();

        foreach (var item in _texSD)
        {
            item.mainTexture = _renderTextureSD;
            item.fixedAspect = true;
        }
        return _renderTextureSD;
    }

    #endregion Handle Event Funcion
}
