/*
 * Lets the player choose how much metal, nutrient and power to spend on crafting equipment, then
 * sends that request to the server. Three rolling digit wheels (hundreds, tens, ones) show the
 * amount for whichever resource is selected. The wheels, the per-resource labels and
 * DataManager.EquipResource are kept in step: button handlers move the wheels through CalView,
 * then RefreshEnterResource reads the centred digits back, stores the number in the selected
 * EquipResource slot and redraws the labels. A send shows a wait message until
 * HandlerPacketEquipMakingCreate receives the server's reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EventSystem;

public class Panel_Equipment_parts_Creator : Panel_Base
{
    [SerializeField]
    UILabel[] _lblMetal;
    [SerializeField]
    UILabel[] _lblNutrient;
    [SerializeField]
    UILabel[] _lblPower;
    [SerializeField]
    GameObject      _goMetalResourceMax;
    [SerializeField]
    GameObject      _goNutrientResourceMax;
    [SerializeField]
    GameObject      _goPowerResourceMax;

    [SerializeField]
    UICenterOnChild _centerChild100digits;
    [SerializeField]
    UICenterOnChild _centerChild10digits;
    [SerializeField]
    UICenterOnChild _centerChild1digits;
    [SerializeField]
    UIButton[] _btn100digits;
    [SerializeField]
    UIButton[] _btn10digits;
    [SerializeField]
    UIButton[] _btn1digits;
    [SerializeField]
    UILabel _lblMakingCount;
    [SerializeField]
    UISprite _sprMakingNeedIcon;
    [SerializeField]
    GameObject _goSelect;
    [SerializeField]
    GameObject _goEnterMetal;
    [SerializeField]
    TweenPosition _twPos;

    [SerializeField]
    Transform[] _go100digits;
    [SerializeField]
    Transform[] _go10digits;
    [SerializeField]
    Transform[] _go1digits;

    [SerializeField]
    UILabel _lblCurMetal;
    [SerializeField]
    UILabel _lblCurNutrient;
    [SerializeField]
    UILabel _lblCurPower;
    [SerializeField]
    UILabel _lblCurTicket;

    /// <summary>
    /// Working copies of EquipResource slots 0, 1 and 2. IsPossible checks its bounds against these
    /// copies, and RefreshEnterResource reloads them after every write.
    /// </summary>
    ushort _enterMetal = 0;
    ushort _enterNutrient = 0;
    ushort _enterPower = 0;

    byte _makerSlot = 0;
    /// <summary>
    /// Selects which resource the digit wheels and the up/down buttons edit. Its numeric value is
    /// also used as the EquipResource index.
    /// </summary>
    GlobalDefines.RESOURCETYPE _resourecType = GlobalDefines.RESOURCETYPE.METAL;
    int _coreTicketCount = 0;
    /// <summary>
    /// Set for half a second by coBtnDelay so that OnBtnMax and OnBtnMin cannot fire again straight
    /// away. The digit buttons do not check it.
    /// </summary>
    bool _isBtnDelay = false;

    void Start()
    {
        // Restores the amounts last stored in DataManager, so reopening the panel keeps the
        // previous choice.
        _enterMetal = SingleTon<DataManager>.Instance.EquipResource[0];
        _enterNutrient =  SingleTon<DataManager>.Instance.EquipResource[1];
        _enterPower = SingleTon<DataManager>.Instance.EquipResource[2];

        KeyListener.GetClass().AddPopupObj(gameObject);
        Show(true, false, false);
        // Each digit button pair is bound with a bool argument: element 0 passes true (raise),
        // element 1 passes false (lower).
        Common.AddonClickEvent(this, _btn100digits[0], "OnBtn100Digits", true, typeof(bool));
        Common.AddonClickEvent(this, _btn100digits[1], "OnBtn100Digits", false, typeof(bool));
        Common.AddonClickEvent(this, _btn10digits[0], "OnBtn10Digits", true, typeof(bool));
        Common.AddonClickEvent(this, _btn10digits[1], "OnBtn10Digits", false, typeof(bool));
        Common.AddonClickEvent(this, _btn1digits[0], "OnBtn1Digits", true, typeof(bool));
        Common.AddonClickEvent(this, _btn1digits[1], "OnBtn1Digits", false, typeof(bool));

        EventManager.StartListening(this, (uint)LO_ClientNetwork.C2W.C2W_EQUIPMAKING_CREATE, HandlerPacketEquipMakingCreate);


        // Centres the wheels on the metal amount straight away, so that RefreshEnterResource below
        // reads metal's digits and writes them back to the metal slot.
        OnBtnMakingMetal();
        _lblMetal[0].text = _enterMetal.ToString();        
        _lblMetal[1].text =  _enterMetal.ToString();
        _lblNutrient[0].text = _enterNutrient.ToString();
        _lblNutrient[1].text = _enterNutrient.ToString();
        _lblPower[0].text = _enterPower.ToString();
        _lblPower[1].text = _enterPower.ToString();
        ResourceRefresh();
        RefreshEnterResource();
    }

    /// <summary>
    /// On success the panel closes. On any error code only the wait message is cleared, so the
    /// player can adjust the amounts and send again.
    /// </summary>
    void HandlerPacketEquipMakingCreate(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_EQUIPMAKING_CREATE packet = obj as LO_ClientNetwork.W2C_EQUIPMAKING_CREATE;
        ShowWaitMessage(false);

        if (packet.result.ErrorCode == 0)
        {

            OnBack();
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Removes the packet listener registered in Start, so a destroyed panel is no longer
        // called back.
        EventManager.StopListening(this);
    }

    public void SetEquipment(byte Slot, int coreTicketCount)
    {
        _makerSlot = Slot;
        _coreTicketCount = coreTicketCount;
        _coreTicketCount = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.EQUIP_MAKING);
        _lblCurTicket.text = _coreTicketCount.ToString();
    }

    public void OnBtnMaking()
    {
        // With no crafting tickets the send is skipped and Common.IsCheckUseItem is called for the
        // EQUIP_MAKING item type instead.
        if (_coreTicketCount == 0)
        {

            Table_ItemConsumable table = SingleTon<DataManager>.Instance.GetTableItemConsumable(ITEM_SUB_TYPE.EQUIP_MAKING);
            Common.IsCheckUseItem(this, ITEM_SUB_TYPE.EQUIP_MAKING);
            return;
        }

        // A true result from Common.IsCheckItemInven also stops the send.
        if (Common.IsCheckItemInven(this))
            return;

        ShowWaitMessage(true);
        // Sends the slot set by SetEquipment and the three stored amounts. The wait message stays
        // up until the reply reaches HandlerPacketEquipMakingCreate.
        LO_ClientNetwork.C2WPacket.Send_C2W_EQUIPMAKING_CREATE(SingleTon<DataManager>.Instance.AccessToken,
           SingleTon<DataManager>.Instance.WID,
           _makerSlot,
           SingleTon<DataManager>.Instance.EquipResource[0],
           SingleTon<DataManager>.Instance.EquipResource[1],
           SingleTon<DataManager>.Instance.EquipResource[2]);
    }
    
    public void OnBtnMax()
    {
        if (_isBtnDelay)
            return;

        StartCoroutine(coBtnDelay());

        int max = 0;
        // The wheels go to whichever is smaller: the cap or the amount the player owns of the
        // selected resource. For example, owning 250 metal with a cap above 250 gives 250.
        if (_resourecType == GlobalDefines.RESOURCETYPE.METAL)
            max = (int)Mathf.Min((float)GlobalDefines.Const.MAX_MAKING_RESOURCE, (float)SingleTon<DataManager>.Instance.Metal);
        else if (_resourecType == GlobalDefines.RESOURCETYPE.NUTRIENT)
            max = (int)Mathf.Min((float)GlobalDefines.Const.MAX_MAKING_RESOURCE, (float)SingleTon<DataManager>.Instance.Nutrient);
        else
            max = (int)Mathf.Min((float)GlobalDefines.Const.MAX_MAKING_RESOURCE, (float)SingleTon<DataManager>.Instance.Power);


        CalView((ushort)max, false);
        RefreshEnterResource();
    }

    public void OnBtnMin()
    {

        if (_isBtnDelay)
            return;

        StartCoroutine(coBtnDelay());
        
        CalView(GlobalDefines.Const.MIN_EQUIPMAKER, false);        
        RefreshEnterResource();
    }

    /// <summary>
    /// All three digit handlers do their work inside IsPossible. A refused step leaves the wheels
    /// and the labels unchanged.
    /// </summary>
    public void OnBtn100Digits(bool up)
    {
        if (IsPossible(up, 100))
        {
        }
    }

    public void OnBtn10Digits(bool up)
    {
        if (IsPossible(up, 10))
        {
        }
    }

    public void OnBtn1Digits(bool up)
    {
        if (IsPossible(up, 1))
        {
        }
    }

    /// <summary>
    /// Rebuilds the number from the three centred wheel labels. For example, centred labels 3, 4
    /// and 5 give 300 + 40 + 5 = 345. That number is written both to the selected resource's labels
    /// and to its EquipResource slot.
    /// </summary>
    void RefreshEnterResource()
    {
        int eterMetalFirst = int.Parse(_centerChild100digits.centeredObject.GetComponent<UILabel>().text) * 100;
        int eterMetalSecond = int.Parse(_centerChild10digits.centeredObject.GetComponent<UILabel>().text) * 10;
        int eterMetalThird = int.Parse(_centerChild1digits.centeredObject.GetComponent<UILabel>().text);

        ushort metal = (ushort)(eterMetalFirst + eterMetalSecond + eterMetalThird);
        
        if (_resourecType == GlobalDefines.RESOURCETYPE.METAL)
        {
            _lblMetal[0].text = metal.ToString();
            _lblMetal[1].text = metal.ToString();
        }
        else if (_resourecType == GlobalDefines.RESOURCETYPE.NUTRIENT)
        {
            _lblNutrient[0].text = metal.ToString();
            _lblNutrient[1].text = metal.ToString();
        }
        else if (_resourecType == GlobalDefines.RESOURCETYPE.POWER)
        {
            _lblPower[0].text = metal.ToString();
            _lblPower[1].text = metal.ToString();
        }

        // The enum value is cast to the slot index. Its order must therefore match the metal,
        // nutrient and power slots that Start reads as 0, 1 and 2.
        SingleTon<DataManager>.Instance.EquipResource[(byte)_resourecType] = metal;

        _enterMetal = SingleTon<DataManager>.Instance.EquipResource[0];
        _enterNutrient = SingleTon<DataManager>.Instance.EquipResource[1];
        _enterPower = SingleTon<DataManager>.Instance.EquipResource[2];

        SetMaxValue();

    }

    /// <summary>
    /// Changes the selected amount by plus when up is true, or by minus plus when up is false.
    /// Every step must stay at 10 or above and at or below MAX_MAKING_RESOURCE. When raising, it
    /// also must not go above the amount owned. Example: metal 15 lowered by 10 gives 5, which is
    /// below 10, so it returns false and nothing changes.
    /// </summary>
    bool IsPossible(bool up, int plus)
    {
        if (up == false)
            plus = -plus;

        if (_resourecType == GlobalDefines.RESOURCETYPE.METAL)
        {
            if (up == true &&  (_enterMetal + plus) > SingleTon<DataManager>.Instance.Metal)        
                return false;            
            if( (_enterMetal + plus) > GlobalDefines.Const.MAX_MAKING_RESOURCE)
                return false;
            if ((_enterMetal + plus) < 10)
                return false;


            // When lowering, plus is negative, so (ushort)plus wraps. For example, -10 becomes
            // 65526, and adding it wraps modulo 65536, which gives a net decrease of 10.
            _enterMetal += (ushort)plus;
            SingleTon<DataManager>.Instance.EquipResource[(byte)_resourecType] = _enterMetal;
            
            // The wheels are moved animated, and then RefreshEnterResource reads them back to
            // store and display the final value.
            CalView(_enterMetal, false);
            _lblMetal[0].text = _enterMetal.ToString();
            _lblMetal[1].text =  _enterMetal.ToString();
        }
        else if (_resourecType == GlobalDefines.RESOURCETYPE.NUTRIENT)
        {
            if (up == true && (_enterNutrient + plus) > SingleTon<DataManager>.Instance.Nutrient)
                return false;
            if ((_enterNutrient + plus) > GlobalDefines.Const.MAX_MAKING_RESOURCE)
                return false;
            if ((_enterNutrient + plus) < 10)
                return false;


            _enterNutrient += (ushort)plus;            
            SingleTon<DataManager>.Instance.EquipResource[(byte)_resourecType] = _enterNutrient;
            
            
            CalView(_enterNutrient, false);
            _lblNutrient[0].text = _enterNutrient.ToString();
            _lblNutrient[1].text = _enterNutrient.ToString();
        }
        else if (_resourecType == GlobalDefines.RESOURCETYPE.POWER)
        {
            if (up == true && (_enterPower + plus) > SingleTon<DataManager>.Instance.Power)
                return false;
            if ((_enterPower + plus) > GlobalDefines.Const.MAX_MAKING_RESOURCE)
                return false;
            if ((_enterPower + plus) < 10)
                return false;


            _enterPower += (ushort)plus;
            SingleTon<DataManager>.Instance.EquipResource[(byte)_resourecType] = _enterPower;

            CalView(_enterPower, false);
            _lblPower[0].text = _enterPower.ToString();
            _lblPower[1].text = _enterPower.ToString();
        }
        RefreshEnterResource();
        return true;
    }
            
    public void OnBtnMakingMetal()
    {
        _resourecType = GlobalDefines.RESOURCETYPE.METAL;
        CalView( _enterMetal , true);
    }

    public void OnBtnMakingNutrient()
    {
        _resourecType = GlobalDefines.RESOURCETYPE.NUTRIENT;
        CalView(_enterNutrient, true);
    }

    public void OnBtnMakingPower()
    {
        _resourecType = GlobalDefines.RESOURCETYPE.POWER;
        CalView(_enterPower, true);
    }


    /// <summary>
    /// Splits the amount into decimal digits, for example 345 into 3, 4 and 5. Each wheel is
    /// centred on the child whose index is that digit. rightNow controls whether it jumps there or
    /// moves animated.
    /// </summary>
    void CalView(ushort resource, bool rightNow = true)
    {

        int first = resource / 100;
        int second = (resource % 100) / 10;
        int there = (resource % 100) % 10;
        _centerChild100digits.CenterOn(_go100digits[first], rightNow);
        _centerChild10digits.CenterOn(_go10digits[second], rightNow);
        _centerChild1digits.CenterOn(_go1digits[there], rightNow);

    }
    
    public override void OnBack()
    {
        base.OnBack();

        
    }

    public override void OnEscBack(System.Action callbackEscBack)
    {
        // The parent panel's back handling runs only in onComplete, so the panel closes after its
        // slide-out tween finishes.
        _twPos.PlayReverse();
        _twPos.ResetToBeginning();
        _twPos.onComplete =
            () =>
            {
                base.OnEscBack(callbackEscBack);
            };
    }

    public void OnEvent(EventSystem.Msg.Base msg)
    {
        eType type = msg.Type;

        if (type == eType.ResourceRefresh)
        {
            EventSystem.Msg.ResourceRefresh msgRefresh = msg as EventSystem.Msg.ResourceRefresh;

            ResourceRefresh();
        }
    }

    /// <summary>
    /// Shows the player's owned amounts with comma grouping. The stored crafting amounts are not
    /// touched.
    /// </summary>
    void ResourceRefresh()
    {
        _lblCurMetal.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.Metal);
        _lblCurNutrient.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.Nutrient);
        _lblCurPower.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.Power);
    }

    /// <summary>
    /// Each resource's MAX marker is shown only when its plain label (index 0) equals the cap.
    /// Label 1 gets the " [sub](MAX)" suffix appended. Once suffixed, its text no longer equals the
    /// cap, so later refreshes never append it twice.
    /// </summary>
    void SetMaxValue()
    {
        bool bFalse = true;
        int maxValue = GlobalDefines.Const.MAX_MAKING_RESOURCE;
        _goMetalResourceMax.SetActive(_lblMetal[0].text.Equals(maxValue.ToString()) == bFalse);
        _goNutrientResourceMax.SetActive(_lblNutrient[0].text.Equals(maxValue.ToString()) == bFalse);
        _goPowerResourceMax.SetActive(_lblPower[0].text.Equals(maxValue.ToString()) == bFalse);        

        string strMax = " [sub](MAX)";

        if(_lblMetal[1].text.Equals(maxValue.ToString()))
            _lblMetal[1].text += strMax;
        if(_lblNutrient[1].text.Equals(maxValue.ToString()))
            _lblNutrient[1].text += strMax;
        if (_lblPower[1].text.Equals(maxValue.ToString()))
            _lblPower[1].text += strMax;
    }

    /// <summary>
    /// Runs as a coroutine. It clears the lock after 0.5 seconds of scaled game time.
    /// </summary>
    IEnumerator coBtnDelay()
    {
        _isBtnDelay = true;

        yield return new WaitForSeconds(0.5f);

        _isBtnDelay = false;
    }
}
