/*
 * Shows a popup for restoring a damaged unit: it prices the repair in metal, power and nutrient,
 * counts down the restore time, and lets the player either claim the finished restore or speed it
 * up with an item. SetRecoveryData works out the three costs and fills the labels. It also starts
 * a countdown that runs once a second. OnBtnRecoveryOk reads the costs and the stored slot and
 * unit to choose which request to send. SetRecoveryData must run before the button is pressed,
 * since the button handler reads `_pcRestore` and `_pc` without null checks. The panel closes when
 * either server response event arrives, through handlers registered in Start.
 */
using UnityEngine;

public class Panel_MessageBox_RecoverySpeed : Panel_Base
{
    [SerializeField]
    private UILabel			_lblMessage;
    [SerializeField]
    private UILabel			_lblRequireMetal;
    [SerializeField]
    private UILabel			_lblRequireNutrient;
    [SerializeField]
    private UILabel			_lblRequirePower;
    [SerializeField]
    private UILabel			_lblMetal;
    [SerializeField]
    private UILabel			_lblNutrient;
    [SerializeField]
    private UILabel			_lblPower;
    [SerializeField]
    private UILabel			_lblHaveItem;
    [SerializeField]
    private UILabel			_lblTime;
    [SerializeField]
    private UILabel			_lblFastItem;
    [SerializeField]
    private UILabel			_lblFastItemAmount;
    [SerializeField]
    private UILabel			_lblConfirm;

    /// <summary>
    /// Filled by SetRecoveryData and read again by OnBtnRecoveryOk to check that the player can
    /// afford a speed-up.
    /// </summary>
    private int metalNeed;
    private int powerNeed;
    private int nutrientNeed;


    /// <summary>
    /// Both are set by SetRecoveryData. `_pc` supplies the MaxHP sent with each request, and
    /// `_pcRestore` supplies the slot, the unit id and the expiry timestamp.
    /// </summary>
    private ClientPcInfo                            _pc = null;
    private LO_ClientNetwork.PCRestoreSlotInfo      _pcRestore = null;
    
    public override void Start()
    {
        Show(true, false, true);
		KeyListener.GetClass().AddPopupObj(gameObject);

        // Both responses just close the panel, so a result from either request ends the popup.
        EventManager.StartListening(this, EventType.UIPacket_UnitRestore_CheckSuccess, HandlePakcetUnitRestoreCheckSuccess);
        EventManager.StartListening(this, EventType.UIPacket_UnitRestore_UseItem, HandlePakcetUnitRestoreUseItem);
    }

    private void HandlePakcetUnitRestoreCheckSuccess(LO_ClientNetwork.WebResponseState obj)
    {


        OnBack();
    }

    private void HandlePakcetUnitRestoreUseItem(LO_ClientNetwork.WebResponseState obj)
    {
        OnBack();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Removes every handler this panel registered in Start, so the events no longer reach it
        // after it is destroyed.
        EventManager.StopListening(this);

    }

    public void SetRecoveryData(LO_ClientNetwork.PCRestoreSlotInfo PcRestore, ClientPcInfo pc)
    {

        // The ratio stays 0 for any grade other than 2 to 5, and a ratio of 0 makes all three
        // costs 0.
        float repaireRatio = 0;

        // 등급 별로 회복할 가격이 다름.

        if (pc.Grade == 2)
        {
            Table_GlobalValue tGlobalValue = SingleTon < DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_B);
            repaireRatio = (float)tGlobalValue.Value;
        }
        if (pc.Grade == 3)
        {
            Table_GlobalValue tGlobalValue = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_A);
            repaireRatio = (float)tGlobalValue.Value;
        }
        if (pc.Grade == 4)
        {
            Table_GlobalValue tGlobalValue = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_S);
            repaireRatio = (float)tGlobalValue.Value;
        }
        if (pc.Grade == 5)
        {
            Table_GlobalValue tGlobalValue = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_SS);
            repaireRatio = (float)tGlobalValue.Value;
        }

        Table_ItemConsumable tConsumable = SingleTon<DataManager>.Instance.GetTableItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_FAST);
        Table_PCRestore tRestore = SingleTon<DataManager>.Instance.GetTablePCRestore((ROLE_TYPE)pc.PCTable.RoleType, (ACTOR_CLASS)pc.PCTable.ActorClassType);

        Table_GlobalValue tRecoverRatio = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_RESTORE_LOBBY_COSTRATE);
        Table_GlobalValue tDeadRatio = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_RESTORE_DEAD_COSTRATE);

        double costRatio = tRecoverRatio.Value;

        // Each cost is missing HP × the table cost × the lobby cost rate × the grade ratio,
        // multiplied again by the dead cost rate when the unit is destroyed, then floored. For
        // example, MaxHP 1000, HP 600, MetalCost 2, cost rate 0.5, grade ratio 1.5 and not
        // destroyed gives 400 × 2 × 0.5 × 1.5 = 600 metal.
        metalNeed = (int)System.Math.Floor((pc.MaxHP - pc.HP) * tRestore.MetalCost * costRatio * repaireRatio * (pc.Destroyed == 1 ? tDeadRatio.Value : 1d));
        powerNeed = (int)System.Math.Floor((pc.MaxHP - pc.HP) * tRestore.PowerCost * costRatio * repaireRatio * (pc.Destroyed == 1 ? tDeadRatio.Value : 1d));       
        nutrientNeed = (int)System.Math.Floor((pc.MaxHP - pc.HP) * tRestore.NutrientCost * costRatio * repaireRatio * (pc.Destroyed == 1 ? tDeadRatio.Value : 1d));


        _pc = pc;

        _pcRestore = PcRestore;

        Table_PC tPC = pc.PCTable;



        _lblMessage.text = Localization.Format("781", Common.GetPCName(pc));

        // A required amount turns red when the player holds less than it needs. Nothing here sets
        // the colour back.
        if (SingleTon<DataManager>.Instance.Nutrient < nutrientNeed)
        {
            _lblRequireNutrient.color = Color.red;
        }
        _lblRequireNutrient.text = Common.ConvertCommaNumber((long)nutrientNeed);


        if (SingleTon<DataManager>.Instance.Power < powerNeed)
        {
            _lblRequirePower.color = Color.red;
        }
        _lblRequirePower.text = Common.ConvertCommaNumber((long)powerNeed);

        if (SingleTon<DataManager>.Instance.Metal < metalNeed)
        {
            _lblRequireMetal.color = Color.red;
        }
        _lblRequireMetal.text = Common.ConvertCommaNumber((long)metalNeed);


        // Shows the player's current stock after a slash, beside the required amount.
        _lblMetal.text = "/ " + SingleTon<DataManager>.Instance.ConvertMetal;
        _lblNutrient.text = "/ " + SingleTon<DataManager>.Instance.ConvertNutrient;
        _lblPower.text = "/ " + SingleTon<DataManager>.Instance.ConvertPower;

        LO_ClientNetwork.ItemInfo itemInfo = SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_FAST);
        int fastAmount = SingleTon<DataManager>.Instance.GetItemConsumableStackCount(ITEM_SUB_TYPE.PC_RESTORE_FAST);
        // A zero count marks the speed-up item label red. The button handler later checks whether
        // the item exists.
        if(fastAmount == 0)
        {
            _lblFastItem.color = Color.red;
        }

        _lblFastItemAmount.text = "/ " + Common.ConvertCommaNumber(fastAmount);


        // Calls the countdown right away and then every second, for as long as the component keeps
        // the invoke.
        InvokeRepeating("InvokeRecoveryLeftTime", 0f, 1f);

    }

    public void InvokeRecoveryLeftTime( )
    {
        // Does nothing until restore data with a positive unit id has been set.
        if (_pcRestore != null && _pcRestore.PCID > 0)
        {
            ulong dbTime = SingleTon<DataManager>.Instance.GetDBTimestamp();

            // The comparison comes before the subtraction because the timestamps are unsigned.
            // With an expiry of 100 and a current time of 160, the subtraction would wrap to a
            // huge value instead of going negative.
            if (_pcRestore.ExpireDate >= dbTime)
            {
                _lblTime.text = Common.ConvertSecToTimeString(_pcRestore.ExpireDate - dbTime);
            }
            else
            {
                _lblTime.text = Common.ConvertSecToTimeString(0);

                // Once the time is up, the confirm button's label changes to the claim text.
                _lblConfirm.text = Localization.Get("709");//지급받기
            }
        }
    }
    public void OnBtnRecoveryOk()
    {


        //시간 지났어?
        if (SingleTon<DataManager>.Instance.GetDBTimestamp() >= _pcRestore.ExpireDate)
        {
            // The timer has run out, so the client asks the server to complete the restore instead
            // of spending resources.
            ShowWaitMessage(true);
            LO_ClientNetwork.C2WPacket.Send_C2W_PCRESTORE_CHECKSUCCESS(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _pcRestore.PCID, _pcRestore.SlotNo
                , _pc.MaxHP);
        }
        else
        {

            // 회복재료 있나 확인
            LO_ClientNetwork.ItemInfo itemInfo = SingleTon<DataManager>.Instance.GetItemConsumable(ITEM_SUB_TYPE.PC_RESTORE_FAST);

            // A speed-up needs the item and enough of all three resources. Otherwise the panel
            // closes and the player sees a prompt.
            if (itemInfo != null && metalNeed <= SingleTon<DataManager>.Instance.Metal && powerNeed <= SingleTon<DataManager>.Instance.Power && nutrientNeed <= SingleTon<DataManager>.Instance.Nutrient)
            {
                ShowWaitMessage(true);
                LO_ClientNetwork.C2WPacket.Send_C2W_PCRESTORE_USEITEM(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _pcRestore.PCID, _pcRestore.SlotNo, _pc.MaxHP);
            }
            else
            {
                OnBack();

                // If the item is missing, that prompt is shown ahead of any resource shortage.
                if(itemInfo == null)
                {
                    Common.IsCheckUseItem(null,ITEM_SUB_TYPE.PC_RESTORE_FAST);
                }
                else
                {
                    Common.IsCheckNeedResource(null, metalNeed, nutrientNeed, powerNeed);
                }
            }
        }
    }


}
