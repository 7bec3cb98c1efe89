/*
 * Runs the squad formation screen: nine squad slots, the selected PC's stats and skill ranges, and
 * a lobby model that plays the skill animation. Notifiy draws the slots from the current squad and
 * attaches click and drag handlers to them. Picking a PC in OnPcClick fills the detail pane and
 * spawns a Character aimed at a shared dummy enemy. Later slot clicks, or drops onto a slot, send
 * set-PC-to-squad packets, and packetHandlerSetPcToSquad redraws when the reply arrives. The
 * fields _SelectPCID, _SelectPCInfo, _SelectSlot, bSendPacketGridChange and _changeSquad carry the
 * selection and request state between these handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using LO_ClientNetwork;
using GlobalDefines;

public class Panel_Formation : Panel_Base
{
    #region Serialize

    /// <summary>
    /// UpdateDistView picks one of these reach indicators: index 0 when the skill reaches one
    /// column past the PC's column, 1 for two columns, 2 for three or more.
    /// </summary>
    [SerializeField]
    GameObject[] _goSkillColRange;
    /// <summary>
    /// These hold nine splash markers per skill. Start wraps them into _skill1SpashRange and
    /// _skill2SpashRange in array order, and ShowSplash maps that order onto Pos1..Pos9.
    /// </summary>
    [SerializeField]
    Transform[] _goSkill1SplashRange;
    [SerializeField]
    Transform[] _goSkill2SplashRange;
    
    [SerializeField]
    UITexture _texBG;

    [SerializeField]
    UILabel _lblName;

    [SerializeField]
    UISprite _sprGrade;

    [SerializeField]
    UILabel _lblSquadAttack;

    [SerializeField]
    UILabel _lblSkill1Name;

    [SerializeField]
    UILabel _lblSkill2Name;

    [SerializeField]
    UILabel _lblPcAttack;

    [SerializeField]
    UILabel _lblPcDef;

    [SerializeField]
    UILabel _lblPcHP;

    [SerializeField]
    UILabel _lblPcHitRate;

    [SerializeField]
    UILabel _lblAvoidRate;

    [SerializeField]
    UITexture[] _texPcIcon;

    [SerializeField]
    UISprite[] _sprPcSlot;

    [SerializeField]
    Transform[] _transEnemySlot;

    [SerializeField]
    Transform _transPCSelect;

    [SerializeField]
    Transform _transSkillSelect;

    [SerializeField]
    Transform _btnSkill1;

    [SerializeField]
    Transform _btnSkill2;
    
    [SerializeField]
    GameObject _goSpriteModel;

    [SerializeField]
    UITexture _texSkill1Icon;

    [SerializeField]
    UITexture _texSkill2Icon;

    /// <summary>
    /// Empty slots get this tint while a PC is selected, to mark where it can be moved. Notifiy and
    /// deselecting set them back to white.
    /// </summary>
    [SerializeField]
    Color _slotMoveColor;

    [SerializeField]
    Transform _viewTopLeft;

    [SerializeField]
    Transform _viewBottomRight;

    [SerializeField]
    UILabel _lblSuqadNumber;
    
    [SerializeField]
    SpritePixelPerfect _PixelPerfect;

    /// <summary>
    /// Shown when the skill's distance cannot reach past the PC's own column. Ally-target skills
    /// hide it and show _goRangeBuff instead.
    /// </summary>
    [SerializeField]
    GameObject _goRangeOut;

    [SerializeField]
    GameObject _goRangeBuff;
    #endregion

    #region Field
    List<Common.SkillSplashRange> _skill1SpashRange = new List<Common.SkillSplashRange>();
    List<Common.SkillSplashRange> _skill2SpashRange = new List<Common.SkillSplashRange>();

    /// <summary>
    /// This flag is true while a two-packet swap is pending. The reply handler skips the first
    /// response and clears the flag, so only the second response hides the wait message and
    /// redraws.
    /// </summary>
    bool _changeSquad;

    Table_PC _SelectPCTable;
    /// <summary>
    /// This is null whenever no PC is selected, and the skill, info and change buttons all return
    /// early in that case.
    /// </summary>
    ClientPcInfo _SelectPCInfo;
    Character _character;
    /// <summary>
    /// This is 0 when nothing is selected. OnBtnPC compares it with the clicked PC to tell a
    /// deselect, a swap and a fresh selection apart.
    /// </summary>
    ulong _SelectPCID;
    /// <summary>
    /// The slot the selected PC sits in. In a swap, the clicked PC is sent to this slot.
    /// </summary>
    byte _SelectSlot;

    int _SelectSkillIndex;
    /// <summary>
    /// When true, clicking an empty slot opens the inventory instead of moving the selected PC. It
    /// is false only after a fresh selection, and it is set back to true once a move is sent or the
    /// PC is deselected.
    /// </summary>
    bool bSendPacketGridChange;

    /// <summary>
    /// SetModelParent creates this dummy enemy once. Every Character spawned by OnPcClick is given
    /// it as its lobby target.
    /// </summary>
    Enemy _targetLobby;    
    #endregion

    /// <summary>
    /// 테이블의 Resource 정보 로드
    /// </summary>
    void Start()
    {
        base.Start();

        AddResources();
        
        // NOTICE: 기본 정보
        Notifiy();        
        
        _texBG.mainTexture = SingleTon<ResourceManager>.Instance.LoadTexture("UI_Squad_Main_Common_Frame_BG");        

        // The set-PC-to-squad replies arrive on event 11u. OnDestroy unregisters this panel from
        // the EventManager.
        EventManager.StartListening(this, 11u, packetHandlerSetPcToSquad);
        
        InitPcInfo();
        
        // NOTICE: 부대원 슬롯 클릭 이벤트 세팅                
        int index = 0;
        // Each slot sprite gets one OnBtnPCSlot delegate on both its button and its drag-drop
        // component, so tapping an empty slot and dropping onto it behave the same. The parameter
        // is the slot's array index.
        foreach (var pcSlot in _sprPcSlot)
        {
            UIButton pButton = pcSlot.GetComponent<UIButton>();
            EventDelegate evDelegate = new EventDelegate(this, "OnBtnPCSlot");
            evDelegate.parameters[0] = Common.MakeParameter(index, typeof(int));
            EventDelegate.Add(pButton.onClick, evDelegate);
            
            UIFormationDragAndDrop ufdd = pcSlot.GetComponent<UIFormationDragAndDrop>();
            EventDelegate.Add(ufdd.onClick, evDelegate);

            index++;
        }
        
        // Each splash transform is wrapped in a SkillSplashRange. ShowSplash indexes these lists
        // by position 0..8.
        foreach (var skill1Range in _goSkill1SplashRange)
        {
            Common.SkillSplashRange splash = new Common.SkillSplashRange();
            splash.LoadUI(skill1Range);
            _skill1SpashRange.Add(splash);
        }

        foreach (var skill2Range in _goSkill2SplashRange)
        {
            Common.SkillSplashRange splash = new Common.SkillSplashRange();
            splash.LoadUI(skill2Range);
            _skill2SpashRange.Add(splash);
        }

        _lblSuqadNumber.text = SingleTon<GameManager>.Instance.CurrentSquadIndex.ToString();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        EventManager.StopListening(this);
    }

    /// <summary>
    /// Also creates the dummy target the first time it is called. It sits 60 units to the right
    /// under the model parent, and later calls reuse it.
    /// </summary>
    public void SetModelParent(GameObject modelObj)
    {
        _goSpriteModel = modelObj;

        if(_targetLobby == null)
        {
            var monsterGo = new GameObject();
            monsterGo.transform.SetParent(_goSpriteModel.transform);
            monsterGo.transform.localPosition = new Vector3(60, 0);
            monsterGo.transform.localScale = Vector3.one;
            _targetLobby = monsterGo.AddComponent<Enemy>();
            Table_Monster table = SingleTon<DataManager>.Instance.GetTableMonster("MOB_MP_NightChick_N");
            StartCoroutine(_targetLobby.InitEnemyLobby(table, true));            
        }
    }

    /// <summary>
    /// For a single move, the reply hides the wait message, redraws the slots and refreshes the
    /// range view. For a swap, the first reply finds _changeSquad true and only clears it; the
    /// second reply then does the refresh.
    /// </summary>
    void packetHandlerSetPcToSquad(WebResponseState obj)
    {
        if (!_changeSquad)
        {
            ShowWaitMessage(false);
        }

        var receive = obj as W2C_SET_PC_TO_SQUAD;

        if (!_changeSquad)
        {
            Notifiy();
            UpdateDistView(_SelectSkillIndex);
        }

        _changeSquad = false;

    }

    /// <summary>
    /// Rebuilds the nine slot icons from the current squad data and rewires their handlers. It also
    /// clears _SelectPCID, so the next PC click starts a fresh selection instead of a swap.
    /// </summary>
    public void Notifiy()
    {
        // 1. 편성 슬롯
        SquadInfo Squad = SingleTon<DataManager>.Instance.GetCurrentSquad();

        // This loop assumes SquadSlotList, _texPcIcon and _sprPcSlot each hold at least nine
        // entries.
        for (int i = 0; i < 9; i++)
        {
            SquadSlotInfo Slot = Squad.SquadSlotList[i];
            _texPcIcon[i].gameObject.SetActive(false);

            // A PCId of 0 marks an empty slot, whose icon stays hidden.
            if (Slot.PCId > 0)
            {
                _texPcIcon[i].gameObject.SetActive(true);
                ClientPcInfo Pc = SingleTon<DataManager>.Instance.GetMyPCClient(Slot.PCId);
                Table_PC Table = Pc.PCTable;
                UIButton uibt = _texPcIcon[i].GetComponent<UIButton>();
                // Clearing before adding keeps repeated refreshes from stacking duplicate handlers
                // on the same icon.
                uibt.onClick.Clear();

                _texPcIcon[i].mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(Pc.CurrentSkin.PCInvenIconID);
                EventDelegate evd = new EventDelegate(this, "OnBtnPC");
                evd.parameters[0] = Common.MakeParameter(_texPcIcon[i].transform, typeof(Transform));
                evd.parameters[1] = Common.MakeParameter(Slot.PCId, typeof(ulong));
                evd.parameters[2] = Common.MakeParameter(i, typeof(int));

                EventDelegate.Add(uibt.onClick, evd);

                UIFormationDragAndDrop ufdd = _texPcIcon[i].GetComponent<UIFormationDragAndDrop>();
                ufdd.onClick.Clear();
                ufdd.onDragStart.Clear();
                EventDelegate.Add(ufdd.onClick, evd);

                // Starting a drag on an occupied icon selects that PC, so a drop elsewhere then
                // works as a swap or a move.
                EventDelegate evStart = new EventDelegate(this, "OnBtnPCDragStart");
                evStart.parameters[0] = Common.MakeParameter(_texPcIcon[i].transform, typeof(Transform));
                evStart.parameters[1] = Common.MakeParameter(Slot.PCId, typeof(ulong));
                evStart.parameters[2] = Common.MakeParameter(i, typeof(int));

                EventDelegate.Add(ufdd.onDragStart, evStart);
                
            }
            // Clears the move-target tint that OnPcClick puts on empty slots.
            _sprPcSlot[i].GetComponent<UIButton>().defaultColor = Color.white;                        
        }

        _SelectPCID = 0;
    }

    public void OnBtnConfirm()
    {
        KeyListener.GetClass().Call_BackBtnAction();
    }

    public void OnBtnPcInfo()
    {
        if (_SelectPCInfo != null)
        {
            SingleTon<GameManager>.Instance.SelectPCID = _SelectPCInfo.PCId;
            ShowScene("Scene_CharacterDetails");
        }
    }

    public void OnBtnPcChange()
    {
        if (_SelectPCInfo != null)
        {
            SingleTon<GameManager>.Instance.SelectPCID = _SelectPCInfo.PCId;
            // The inventory popup reads SelectPCID and SelectPCSlot to know which PC and which
            // slot it is replacing.
            SingleTon<GameManager>.Instance.SelectPCSlot = (byte)Common.GetSquadSlotNumber(SingleTon<DataManager>.Instance.GetCurrentSquad(), _SelectPCInfo.PCId);
            GameObject popupObj = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidInventory"));

            if (popupObj != null)
            {
                KeyListener.GetClass().AddPopupObj(popupObj);
            }
        }
    }

    public void OnBtnSkill1()
    {
        if (_SelectPCInfo == null)
            return;

        _transSkillSelect.SetParent(_btnSkill1, false);
        UpdateDistView(0);
        StopCoroutine("coAni");
        // coAni was started by name, so StopCoroutine with the same name ends the previous
        // animation loop before the new skill plays.
        StartCoroutine("coAni", eAndroidAnimationType.skill1);
    }

    /// <summary>
    /// Stores skillIndex for the reply handler. It then lights the reach indicator from the skill
    /// level's Distance minus the PC's column.
    /// </summary>
    void UpdateDistView(int skillIndex)
    {
        if (_SelectPCInfo == null)
            return;
        _SelectSkillIndex = skillIndex;
        for (int i = 0, j = _goSkillColRange.Length; i < j; ++i)
        {
            _goSkillColRange[i].SetActive(false);
        }

        _transSkillSelect.gameObject.SetActive(true);

        SquadInfo Squad = SingleTon<DataManager>.Instance.GetCurrentSquad();
        int offset = Squad.SquadSlotList.FindIndex(delegate (SquadSlotInfo s) { return s.PCId == _SelectPCInfo.PCId; });
        // Example: slot 0 gives (8-0)%3 = 2 and slot 8 gives 0, so slots 2, 5 and 8 share column 0
        // and slots 0, 3 and 6 share column 2.
        var offsetCol = (8 - offset) % 3;

        Table_SkillLevel skillLv = SingleTon<DataManager>.Instance.GetTableSkillLevel(_SelectPCInfo.HaveSkillList[skillIndex].SkillKeyString, _SelectPCInfo.HaveSkillList[skillIndex].SkillLevel);
        Table_Skill skillTableBase = SingleTon<DataManager>.Instance.GetTableSkill(_SelectPCInfo.HaveSkillList[skillIndex].SkillKeyString);
        // Example: Distance 3 in slot 0 gives 3-2 = 1, which selects _goSkillColRange[0]. Distance
        // 2 in slot 0 gives 0, which shows _goRangeOut.
        var attackOffset = skillLv.Distance - offsetCol;

        GameObject showColObject = null;
        if (attackOffset > 0)
        {
            switch (attackOffset)
            {
                case 1:
                    showColObject = _goSkillColRange[0];
                    break;
                case 2:
                    showColObject = _goSkillColRange[1];
                    break;
                default:
                    showColObject = _goSkillColRange[2];
                    break;
            }
            _goRangeOut.SetActive(false);
        }
        else
        {
            _goRangeOut.SetActive(true);
        }

        // NOTICE: 아군 대상의 스킬
        if (skillTableBase.TargetType <= 2)
        {
            // This overrides the out-of-range state set just above, so ally-target skills never
            // show _goRangeOut.
            _goRangeOut.SetActive(false);
            _goRangeBuff.SetActive(true);
        }
        else
        {
            _goRangeBuff.SetActive(false);
        }
        if (showColObject != null)
        {
            showColObject.SetActive(true);
            // The tweens are rewound so the indicator animates again on every skill switch.
            var reset = showColObject.GetComponentsInChildren<TweenScale>(true);
            foreach (var item in reset)
            {
                item.ResetToBeginning();
                item.PlayForward();
            }
        }
    }

    public void OnBtnSkill2()
    {
        if (_SelectPCInfo == null)
            return;

        _transSkillSelect.SetParent(_btnSkill2, false);
        UpdateDistView(1);
        StopCoroutine("coAni");
        StartCoroutine("coAni", eAndroidAnimationType.skill2);
    }

    /// <summary>
    /// With no selection, or after a move has been sent, this opens the inventory to fill the slot.
    /// Otherwise it sends one packet moving the selected PC into slotIndex.
    /// </summary>
    public void OnBtnPCSlot(int slotIndex)
    {
        if (_SelectPCInfo == null || bSendPacketGridChange)
        {            
            SquadInfo Squad = SingleTon<DataManager>.Instance.GetCurrentSquad();
            // A full squad blocks adding a new PC and shows a message box instead.
            if (Common.GetSquadPersonCount(Squad) >= GlobalDefines.Const.MAX_SQUAD_ENTER_UNIT_COUNT)
            {
                ShowMessageBox(Localization.Get("212"), Localization.Get("211"), string.Empty, MessageType.OK, null, null);
                return;
            }

            // SelectPCID 0 tells the inventory popup that the slot is being filled, not replaced.
            SingleTon<GameManager>.Instance.SelectPCID = 0;
            SingleTon<GameManager>.Instance.SelectPCSlot = (byte)slotIndex;

            GameObject popupObj = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidInventory"));
            
            if (popupObj != null)
            {
                KeyListener.GetClass().AddPopupObj(popupObj);
            }
        }
        else if (!bSendPacketGridChange)
        {
            // Setting this first stops a second click from sending another move before the reply
            // arrives.
            bSendPacketGridChange = true;

            SquadInfo Squad = SingleTon<DataManager>.Instance.GetCurrentSquad();

            C2WPacket.Send_C2W_SET_PC_TO_SQUAD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _SelectPCInfo.PCId, Squad.SquadIndex, (byte)slotIndex, 0);
            ShowWaitMessage(true);
        }
        
    }

    public void OnBtnPCDragStart(Transform trans, ulong pcid, int slotindex)
    {
        // Re-dragging the PC that is already selected keeps its model and animation instead of
        // rebuilding them.
        if(_SelectPCID == pcid)
        {
            return;
        }

        OnPcClick(trans, pcid, (byte)slotindex);

    }

    /// <summary>
    /// Resets the pane and selects pcid. It fills the stats, spawns the lobby model, loads the
    /// skill icons and splash grids, and finally plays skill 1.
    /// </summary>
    void OnPcClick(Transform trans, ulong pcid, byte slotIndex)
    {                                
        // This destroys any previous model and stops the running coroutines before the new PC is
        // set up.
        InitPcInfo();

        bSendPacketGridChange = false;

        _SelectSlot = slotIndex;
        _SelectPCID = pcid;
                
        _SelectPCTable = SingleTon<DataManager>.Instance.GetTablePC(pcid);
        _SelectPCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(pcid);

        if (_SelectPCInfo == null || _SelectPCTable == null)
        {
            ShowMessage(Localization.Get("37") + pcid);
            return;
        }

        // 1. 스킬
        List<Table_Skill> Skills = _SelectPCInfo.HaveSkillList.Where(s => !string.IsNullOrEmpty(s.SkillKeyString) &&
                                                                            !s.SkillKeyString.Equals("0") &&
                                                                            SingleTon<DataManager>.Instance.GetTableSkill(s.SkillKeyString).SkillType == 0)
                                                              .Select(s => SingleTon<DataManager>.Instance.GetTableSkill(s.SkillKeyString)).ToList();

        // The filtered skills must have a key that is not empty or "0" and must have SkillType 0.
        // Fewer than two aborts after the message; more than two still shows the first two names.
        if (Skills.Count != 2)
        {
            ShowMessage(Localization.Get("38") + Skills.Count);
            if (Skills.Count < 2)
                return;
        }

        _lblSkill1Name.text = Skills[0].SkillName;

        _lblSkill2Name.text = Skills[1].SkillName;

        // NOTICE: 슬롯 선택
        _transPCSelect.SetParent(trans, false);
        _transPCSelect.gameObject.SetActive(true);

        // NOTICE: 슬롯 리스트
        _sprGrade.spriteName = Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)_SelectPCTable.RoleType, _SelectPCInfo.Grade);
        _lblName.text = string.Format("Lv. {0} {1}", _SelectPCInfo.Level, _SelectPCTable.Name);        
        _lblPcAttack.text = _SelectPCInfo.GetAttrPcAttack(true);
        _lblPcDef.text = _SelectPCInfo.GetAttrPcDef(true);
        _lblPcHitRate.text = _SelectPCInfo.GetAttrPcAtkRate(true);
        _lblPcHP.text = _SelectPCInfo.GetAttrPcHp(true);
        _lblAvoidRate.text = _SelectPCInfo.GetAttrPcAvoid(true);

        // Builds a new Character under the model parent. It is given _targetLobby so the skill
        // animation has a target.
        var characterGo = new GameObject();
        characterGo.transform.SetParent(_goSpriteModel.transform);
        characterGo.transform.localPosition = Vector3.zero;
        characterGo.transform.localScale = Vector3.one;
        _character = characterGo.AddComponent<Character>();

        StartCoroutine(_character.InitCharacterLobby(_SelectPCInfo, true, _PixelPerfect, _SelectPCInfo.CurrentSkin));

        _character.AddTargetLobby(_targetLobby);

        // Empty slots get the move tint, showing that a click there will move the selected PC.
        for (int i = 0, j = _sprPcSlot.Length; i < j; ++i)
        {
            var slot = _sprPcSlot[i];
            if (_texPcIcon[i].gameObject.activeSelf == false)
            {            
                slot.GetComponent<UIButton>().defaultColor = _slotMoveColor;
            }
        }
        // The icons and splash read the first two HaveSkillList entries directly, not the filtered
        // Skills list.
        var skillTable = SingleTon<DataManager>.Instance.GetTableSkill(_SelectPCInfo.HaveSkillList[0].SkillKeyString);
        var skillTable2 = SingleTon<DataManager>.Instance.GetTableSkill(_SelectPCInfo.HaveSkillList[1].SkillKeyString);
        _texSkill1Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(skillTable.SkillIconIDCircle);
        _texSkill2Icon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(skillTable2.SkillIconIDCircle);

        // NOTICE: Splash
        var skillLevel = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillTable.Key, 1);
        // The splash grid comes from each skill's level-1 row, while UpdateDistView uses the PC's
        // actual skill level.
        var grid = SingleTon<DataManager>.Instance.GetTableGrid(skillLevel.GridIndex);
        ShowSplash(_skill1SpashRange, grid);

        var skillLevel2 = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillTable2.Key, 1);
        Table_Grid grid2 = SingleTon<DataManager>.Instance.GetTableGrid(skillLevel2.GridIndex);
        ShowSplash(_skill2SpashRange, grid2);

        OnBtnSkill1();
    }

    /// <summary>
    /// Clicking the selected PC deselects it. Clicking another PC while one is selected swaps the
    /// two. With nothing selected, the click selects the PC.
    /// </summary>
    public void OnBtnPC(Transform trans, ulong pcid, int slotindex)
    {
        if(_SelectPCID == pcid)
        {
            _SelectPCID = 0;
            Array.ForEach(_sprPcSlot, p => p.GetComponent<UIButton>().defaultColor = Color.white);
            // NOTICE: false로 설정되어 있으면 슬롯에서 드래그가 팩으로감
            bSendPacketGridChange = true;
            return;
        }

        if (_SelectPCID != 0 && _SelectPCID != pcid)
        {
            // Example: PC A is selected in slot 2 and PC B in slot 5 is clicked. A is sent to slot
            // 5 and B to slot 2, and _changeSquad makes the handler wait for the second reply
            // before redrawing.
            bSendPacketGridChange = true;

            SquadInfo Squad = SingleTon<DataManager>.Instance.GetCurrentSquad();
            ShowWaitMessage(true);
            // 드래그 진행
            C2WPacket.Send_C2W_SET_PC_TO_SQUAD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _SelectPCID, Squad.SquadIndex, (byte)slotindex, 0);
            C2WPacket.Send_C2W_SET_PC_TO_SQUAD(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, pcid, Squad.SquadIndex, _SelectSlot, 0);

            _changeSquad = true;
            _transPCSelect.SetParent(trans, false);
            _transPCSelect.gameObject.SetActive(true);
            return;
        }

        OnPcClick(trans, pcid, (byte)slotindex);
    }

    /// <summary>
    /// Hides all nine markers, then shows each one with its grid position value. listSplash must
    /// hold nine entries.
    /// </summary>
    void ShowSplash(List<Common.SkillSplashRange> listSplash, Table_Grid grid)
    {
        foreach (var splash in listSplash)
            splash.Hide();
        // float.Parse uses the current culture and throws if a Pos field is not numeric.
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

    // -------------------------------------------------------
    public void InitPcInfo()
    {        
        // Returns the detail pane to its empty state: dashes, no name or grade, no model, no
        // selection markers and default skill labels.
        _lblPcAttack.text = "-";
        _lblPcDef.text = "-";
        _lblPcHitRate.text = "-";
        _lblPcHP.text = "-";
        _lblAvoidRate.text = "-";
        
        _SelectPCInfo = null;
        _SelectPCTable = null;

        _sprGrade.spriteName = string.Empty;
        _lblName.text = string.Empty;

        if(_character != null)
        {
            GameObject.Destroy(_character.gameObject);
            _character = null;
        }

        _transPCSelect.gameObject.SetActive(false);
        _transSkillSelect.gameObject.SetActive(false);
        _texSkill1Icon.mainTexture = null;
        _texSkill2Icon.mainTexture = null;

        _lblSkill1Name.text = Localization.Get("30");
        _lblSkill2Name.text = Localization.Get("31");

        for (int i = 0, j = _goSkillColRange.Length; i < j; ++i)
        {
            _goSkillColRange[i].SetActive(false);
        }

        // Stops coAni and any model setup the panel started, so nothing keeps driving the
        // destroyed Character.
        StopAllCoroutines();
    }

    public void OnBtnSupport()
    {
        NoFunc();
    }

    /// <summary>
    /// Hands back the anchor transforms that bound the model's view area.
    /// </summary>
    public void GetViewModelAnchor(ref Transform topLeft, ref Transform bottomRight)
    {
        topLeft = _viewTopLeft;
        bottomRight = _viewBottomRight;
    }

    public void OnBtnModelClick()
    {        
        if (_character && _character.Animator)
        {            
            // The model's PlayMakerFSM components are removed before skill 1 is replayed.
            var removeFSM = _character.GetComponentsInChildren<PlayMakerFSM>(true);
            Array.ForEach(removeFSM, m => Destroy(m));

            StopAllCoroutines();
            StartCoroutine("coAni", eAndroidAnimationType.skill1);
        }
    }
    
    public void SetSpritePixelPerfect(SpritePixelPerfect pixelPerfect)
    {
        _PixelPerfect = pixelPerfect;
    }

    /// <summary>
    /// Plays the requested skill once, then loops while the Character exists. Whenever its state
    /// machine is back in IDLE, it plays victory once and idle01 five times, each timed by its clip
    /// length.
    /// </summary>
    IEnumerator coAni(eAndroidAnimationType skill = eAndroidAnimationType.NONE)
    {
        while (_character)
        {
            if (_character.Animator != null)
            {
                if (skill != eAndroidAnimationType.NONE)
                {
                    // The model is returned to its spot and forced to IDLE for one frame before
                    // ReadySkill is set and SKILLATTACK starts.
                    _character.transform.localPosition = Vector3.zero;
                    _character.Fsm.ChangeState(eFSM_Creature_State.IDLE);
                    yield return new WaitForEndOfFrame();
                    _character.ReadySkill = skill;
                    _character.Fsm.ChangeState(eFSM_Creature_State.SKILLATTACK);
                    // Clearing the request means later passes only run the idle loop.
                    skill = eAndroidAnimationType.NONE;
                }

                if(_character.Fsm.GetCurrentStateID() == eFSM_Creature_State.IDLE)
                {
                    _character.Animator.PlayAnimationLobby(eAndroidAnimationType.victory);
                    yield return new WaitForSeconds(_character.Animator.GetAnimLength(eAndroidAnimationType.victory));
                    for (int i = 0; i < 5; ++i)
                    {
                        _character.Animator.PlayAnimationLobby(eAndroidAnimationType.idle01);
                        yield return new WaitForSeconds(_character.Animator.GetAnimLength(eAndroidAnimationType.idle01));
                    }
                }

                yield return null;
            }
            else
            {
                // Waits while the Animator is still null, for example during InitCharacterLobby.
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
