/*
 * Popup that prices and requests the repair of a PC. SetRecoveryData turns missing HP into metal,
 * power and nutrient costs and a repair time, using the class restore table, a destroyed
 * multiplier, a grade ratio and an optional research discount. OnBtnRecoveryOk then does one of
 * three things: it sends a restore request into the first empty recovery slot, shows what is
 * lacking, or reports that no slot is free. Start subscribes to the UNIT_RESTORE_ADD response,
 * which closes the popup, and OnDestroy unsubscribes. SetRecoveryData must run before the OK
 * button, because it sets _pc and the costs.
 */
using System;
using UnityEngine;
using LO_ClientNetwork;

public class Panel_MessageBox_Recovery : Panel_Base {
	[SerializeField]private UILabel _lblMessage;    
	[SerializeField]private UILabel _lblRequireMetal;
	[SerializeField]private UILabel _lblRequireNutrient;
	[SerializeField]private UILabel _lblRequirePower;
	[SerializeField]private UILabel _lblMetal;
	[SerializeField]private UILabel _lblNutrient;
	[SerializeField]private UILabel _lblPower;	
	[SerializeField]private UILabel _lblHaveItem;
	[SerializeField]private UILabel _lblTime;

    /// <summary>
    /// These costs are filled by SetRecoveryData and compared with the player's stock in
    /// OnBtnRecoveryOk; they stay 0 until SetRecoveryData runs.
    /// </summary>
    private int metalNeed;
    private int powerNeed;
    private int nutrientNeed;
	/// <summary>
	/// The PC being priced is kept so the OK button can send its id and MaxHP, and so costs can be
	/// recomputed after a shop visit.
	/// </summary>
	ClientPcInfo _pc;
    // Use this for initialization
	public override void Start()
	{
		Show(true, false, true);		
		KeyListener.GetClass().AddPopupObj(gameObject);
		// The server's restore-add answer is routed to HandlePakcetUnitRestoreAdd for as long as
		// this popup exists.
		EventManager.StartListening(this, (uint)Protocol.UNIT_RESTORE_ADD, this.HandlePakcetUnitRestoreAdd);
	}

	void HandlePakcetUnitRestoreAdd (WebResponseState obj)
	{
		// Hides the wait message shown when the request was sent, then closes the popup.
		ShowWaitMessage(false, false);
		OnBack();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventManager.StopListening(this);
	}

    public void SetRecoveryData(ClientPcInfo pc)
    {
		_pc = pc;
        Table_PC TablePC = pc.PCTable;
      
        Table_PCRestore _TablePCRestore = SingleTon<DataManager>.Instance.GetTablePCRestore((ROLE_TYPE)TablePC.RoleType, (ACTOR_CLASS)TablePC.ActorClassType);
        // Every cost scales with missing HP, so a PC at full HP costs 0 of each resource and 0
        // time.
        int RestoreHP = pc.MaxHP - pc.HP;

        Table_GlobalValue _Table_GlobalHpValue = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_RESTORE_DEAD_COSTRATE);

		// Only grades 2 to 5 read a repair ratio; any other grade leaves it at 0, which makes
		// every cost and the time 0.
		float repairRate = 0;
		if(pc.Grade == 2)
		{
			var _Table_GlobalValue = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_B);
			repairRate = (float)_Table_GlobalValue.Value;
		}

		if(pc.Grade == 3)
		{
			var _Table_GlobalValue = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_A);
			repairRate = (float)_Table_GlobalValue.Value;
		}

		if(pc.Grade == 4)
		{
			var _Table_GlobalValue = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_S);
			repairRate = (float)_Table_GlobalValue.Value;
		}

		if(pc.Grade == 5)
		{
			var _Table_GlobalValue = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PCRESTORE_REPAIR_RATIO_SS);
			repairRate = (float)_Table_GlobalValue.Value;
		}

        double deadRestoreRate = (double)_Table_GlobalHpValue.Value;

		// Destroyed == 1 applies the dead-restore rate. Example: missing HP 100, metal cost 2,
		// dead rate 1.5, ratio 0.5 gives floor(100*2*1.5*0.5) = 150 metal.
		metalNeed = (int)Math.Floor(RestoreHP * (double)_TablePCRestore.MetalCost * (pc.Destroyed == 1 ? deadRestoreRate : 1 ) * repairRate );
		powerNeed = (int)Math.Floor(RestoreHP * (double)_TablePCRestore.PowerCost * (pc.Destroyed == 1 ? deadRestoreRate : 1 ) * repairRate );
		nutrientNeed = (int)Math.Floor(RestoreHP * (double)_TablePCRestore.NutrientCost * (pc.Destroyed == 1 ? deadRestoreRate : 1 ) * repairRate );

		_lblMessage.text = Localization.Format("276", Common.GetPCName(pc));

		Table_GlobalValue _Table_GlobalHpTimeValue = SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.PC_RESTORE_DEAD_TIMERATE);

		double deadRestoreTimeRate = (double)_Table_GlobalHpTimeValue.Value;
		// Time applies its dead rate when HP is 0 rather than when Destroyed is 1, and the
		// research discount below is not applied to it.
		_lblTime.text = Common.ConvertSecToTimeString((int)Math.Floor(RestoreHP * (double)_TablePCRestore.TimeCost * (pc.HP == 0 ? deadRestoreTimeRate : 1 ) * repairRate));


		string repairMagin = string.Empty;
		// 수리 감소 연구 있는지 확인
		var researchInfo = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.REPAIRCOST_DOWN);

		if(researchInfo != null)
		{
			// EffectValue is parsed with the invariant culture as a fraction.
			float rd = float.Parse(researchInfo.EffectValue, System.Globalization.CultureInfo.InvariantCulture);

			// The int cast truncates. Example: rd 0.1 turns a cost of 155 into (int)(155 - 15.5) =
			// 139.
			nutrientNeed = (int)(nutrientNeed - nutrientNeed * rd);
			powerNeed = (int)(powerNeed - powerNeed * rd);
			metalNeed = (int)(metalNeed - metalNeed * rd);

			repairMagin = Localization.Format("506", rd * 100 )+"%";

		}

		// Each label is reset to white first, so a colour left red by an earlier call does not
		// survive a recalculation.
		_lblRequireNutrient.color = Color.white;
		_lblRequirePower.color = Color.white;
		_lblRequireMetal.color = Color.white;

		if((long)SingleTon<DataManager>.Instance.Nutrient < nutrientNeed)
			_lblRequireNutrient.color = Color.red;
		_lblRequireNutrient.text = Common.ConvertCommaNumber(nutrientNeed);

		if((long)SingleTon<DataManager>.Instance.Power < powerNeed)
			_lblRequirePower.color = Color.red;
		_lblRequirePower.text = Common.ConvertCommaNumber(powerNeed);

		if((long)SingleTon<DataManager>.Instance.Metal < metalNeed)
			_lblRequireMetal.color = Color.red;
		_lblRequireMetal.text = Common.ConvertCommaNumber(metalNeed);

		// The player's current amounts are shown after the costs as "/ amount".
		_lblMetal.text = "/ " + SingleTon<DataManager>.Instance.ConvertMetal;
		_lblNutrient.text = "/ " + SingleTon<DataManager>.Instance.ConvertNutrient;
		_lblPower.text = "/ " + SingleTon<DataManager>.Instance.ConvertPower;

    }

    public void OnBtnRecoveryOk()
    {
		// A null slot means no recovery slot is free; the popup closes and a message explains
		// this.
		var info = SingleTon<DataManager>.Instance.GetRecoveryEmptySlot();

		if(info != null)
		{
			// The request is sent only when all three resources cover their costs, and it passes
			// the slot number and the PC's MaxHP.
			if(metalNeed <= (long)SingleTon<DataManager>.Instance.Metal 
			   && powerNeed <= (long)SingleTon<DataManager>.Instance.Power
			   && nutrientNeed <= (long)SingleTon<DataManager>.Instance.Nutrient )
			{
				ShowWaitMessage(true, false);
				C2WPacket.Send_C2W_PCRESTORE_ADD(SingleTon<DataManager>.Instance.AccessToken,
				                                 SingleTon<DataManager>.Instance.WID,
				                                 _pc.PCId, info.SlotNo,
				                                 _pc.MaxHP);
			}
            else if (SingleTon<GameManager>.Instance.CurrentSceneType != GlobalDefines.eSceneType.BATTLESTAGE)
            {                
				var msg = ShowLackMessage(	Localization.Get("733"), 
				                          Localization.Get("535"), 
				                          Localization.Get("169"),
				                          null, 1, ()=>
				                          {
					Common.ShowShop(SHOP_CATEGORY.RESOURCE, ()=>{ SetRecoveryData(_pc);} );
				},null );
				// Only resources that fall short are listed. Inside each block the colour test is
				// always false, so the amount is shown in red.
				if(nutrientNeed > (long)SingleTon<DataManager>.Instance.Nutrient)
				{
					msg.AddNeedItem( GlobalDefines.Const.NUTRIENT_RESOURCE_NAME,
					                 nutrientNeed.ToString(), 
					                 (long)SingleTon<DataManager>.Instance.Nutrient >= nutrientNeed ? Common.COLOR_NORMAL : Common.COLOR_RED,
					                 true, string.Empty);
				}
				
				if(powerNeed > (long)SingleTon<DataManager>.Instance.Power)
				{
					msg.AddNeedItem( GlobalDefines.Const.POWER_RESOURCE_NAME,
					                powerNeed.ToString(), 
					                (long)SingleTon<DataManager>.Instance.Power >= powerNeed ? Common.COLOR_NORMAL : Common.COLOR_RED,
					                true, string.Empty);
				}
				
				if(metalNeed > (long)SingleTon<DataManager>.Instance.Metal)
				{
					msg.AddNeedItem( GlobalDefines.Const.METAL_RESOURCE_NAME,
					                metalNeed.ToString(), 
					                (long)SingleTon<DataManager>.Instance.Metal >= metalNeed ? Common.COLOR_NORMAL : Common.COLOR_RED,
					                true, string.Empty);
				}
				msg.AddLabel(Localization.Get("734"));
					
			}
            else
            {
				// In the battle stage the popup closes and the shortage is passed to
				// Common.IsCheckNeedResource.
				OnBack();
            	Common.IsCheckNeedResource(this, metalNeed, nutrientNeed, powerNeed);
            }
		}else
		{
			OnBack();
			ShowMessage(Localization.Get("575"));
		}
    }


}
