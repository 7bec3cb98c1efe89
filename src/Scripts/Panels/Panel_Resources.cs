/*
 * Shows the player's metal, nutrient, power and cash, with the gain per tick, fill bars against a
 * cap that grows with user level, and "max" markers, and redraws them whenever a ResourceRefresh
 * event arrives. If the expand flag is set before Start, it also listens for four exploration
 * server responses and shows running explorations in a drop-down, one row per entry of _explor.
 * One coroutine, held in _coExplorTime, fills those rows from DataManager and then updates their
 * remaining time every second; each refresh stops the old coroutine before starting a new one.
 * Cancel and complete buttons show a wait message and send a request, and the matching response
 * handler restarts the coroutine on success.
 */
using LO_ClientNetwork;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One row of the exploration drop-down; _expInfo is set by the coroutine, not the inspector, and
/// is null while the row is hidden.
/// </summary>
[Serializable]
public class UIExpandExploration
{
	public GameObject _goRoot;
	public UILabel _lblStageNumber;
	public UILabel _lblSquadNumber;
	public UILabel _lblRemainTime;
	public ButtonChangeSupport _expBtn;

	[HideInInspector]
	public ExplorationInfo _expInfo;
}

public class Panel_Resources : Panel_Base, EventSystem.Listener
{
	[SerializeField]
	private UILabel _lblMetal;

	[SerializeField]
	private UILabel _lblNutrient;

	[SerializeField]
	private UILabel _lblPower;

	[SerializeField]
	private UILabel _lblCan;
	
	[SerializeField]
	private UILabel _lblMetalTick;
	
	[SerializeField]
	private UILabel _lblNutrientTick;
	
	[SerializeField]
	private UILabel _lblPowerTick;
	
	[SerializeField]
	private GameObject _bgDark;

	[SerializeField]
	private UIProgressBar _barMetal;
	
	[SerializeField]
	private UIProgressBar _barNutrient;
	
	[SerializeField]
	private UIProgressBar _barPower;

	[SerializeField]
	private UISprite _texBgDark;
	
	[SerializeField]
	private GameObject _goMaxMetal;
	
	[SerializeField]
	private GameObject _goMaxNutrient;

	[SerializeField]
	private GameObject _goMaxPower;
	
	[SerializeField]
	private UIButton _btnMetal;
	
	[SerializeField]
	private UIButton _btnNutrient;
	
	[SerializeField]
	private UIButton _btnPower;
	
	[SerializeField]
	private UIButton _btnCash;
	
	[SerializeField]
	private UIButton _btnResource;

	/// <summary>
	/// Cap for each of the three resources, computed in SetResources; it is both the divisor for
	/// the fill bars and the threshold for the max markers.
	/// </summary>
	double _maxResource;

	[SerializeField]
	private GameObject _goBtnExpand;
	
	[SerializeField]
	private GameObject _goExpandMenu;

	[SerializeField]
	private UILabel _lblResourceMax;

	[SerializeField]
	private UILabel _lblTickBonus;

	[SerializeField]
	private UIExpandExploration[] _explor;

	/// <summary>
	/// Read only in Start and OnBtnExpandMenuOn, so SetExpandMenu must run before Start for the
	/// listeners to be registered and the expand button to appear.
	/// </summary>
	private bool _isExpandMenu;
	
	Coroutine _coExplorTime;
    #region MonoBehaviour

    void Start()
    {
        EventSystem.Handler.RegListner(this, EventSystem.eType.ResourceRefresh);

        Show(true, false, false);

            // Moves the dark background to sit beside this panel under the same parent, then tells
            // the sprite its parent changed so NGUI re-evaluates it.
            if (_bgDark != null)
            {
                _bgDark.transform.parent = this.transform.parent;
                _texBgDark.ParentHasChanged();
            }
		
		_goExpandMenu.SetActive(false);
		_goBtnExpand.SetActive(_isExpandMenu);
        SetResources();

		if (_isExpandMenu) 
		{
			EventManager.StartListening(this, (uint)EventID.EW2C_EXPLORATION_ENTER, HandlePakcetExplorationEnter);
			EventManager.StartListening(this, (uint)EventID.EW2C_EXPLORATION_REWARD, HandlePakcetExplorationReward);
			EventManager.StartListening(this, (uint)EventID.EW2C_EXPLORATION_CANCEL, HandlePakcetExplorationCancel);
			EventManager.StartListening(this, (uint)EventID.EW2C_EXPLORATION_INGINFO, HandlePakcetExplorationIngInfo);
		}
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventSystem.Handler.RemoveListner(this);
        EventManager.StopListening(this);
		
		if(_coExplorTime != null)	StopCoroutine(_coExplorTime);
	}
    #endregion

    #region Call Functions
    public void OnBtnResources()
    {
        // Creates a new shop panel at the UI root each time and opens it on the resource tab.
        Panel_Shop shop = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Shop")).GetComponent<Panel_Shop>() as Panel_Shop;
        
        shop.SetTab(SHOP_CATEGORY.RESOURCE);
    }

    public void OnBtnCash()
    {
        Panel_Shop shop = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Shop")).GetComponent<Panel_Shop>() as Panel_Shop;
        
        shop.SetTab(SHOP_CATEGORY.CASH);
    }

    /// <summary>
    /// Disables the five resource and shop buttons; nothing in this class enables them again.
    /// </summary>
    public void ButtonOff()
    {
        _btnMetal.isEnabled = false;
        _btnNutrient.isEnabled = false;
        _btnPower.isEnabled = false;
        _btnCash.isEnabled = false;
        _btnResource.isEnabled = false;
    }

    void SetResources()
    {
        SingleTon<DataManager>.Instance.SetResource(_lblMetal, _lblNutrient, _lblPower);
        _lblCan.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.Cash.ToString());
		
		// Cap = default + (level - 1) * per-level step; with default 1000, step 50 and level 5 it
		// is 1000 + 4 * 50 = 1200.
		_maxResource = SingleTon<DataManager>.Instance.GetTableGlobalValue(
			GLOBAL_VALUE_TYPE.RESOURCE_CHARGE_MAX_DEFAULT).Value
				+ ((int)SingleTon<DataManager>.Instance.GetUserLevel() - 1) 
				* SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.RESOURCE_CHARGE_MAX_ACCLEVEL).Value;

		float chargeResearch = 0;
		// The research bonus is parsed with the invariant culture; if parsing fails,
		// chargeResearch is 0 and the base tick values are shown unchanged.
		float.TryParse(SingleTon<DataManager>.Instance.GetResourceSearchValue(RESEARCH_RESULT.RESOURCE_CHANGE_UP), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out chargeResearch);

		// Each tick is base value * (1 + bonus); base 10 with bonus 0.2 shows "+12", and the bonus
		// label below shows "+20%".
		_lblMetalTick.text = "+" + (SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.METAL_CHARGE_VALUE).Value * (1 + chargeResearch)).ToString();
		_lblNutrientTick.text = "+" + (SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.NUTRIENT_CHARGE_VALUE).Value * (1 + chargeResearch)).ToString();
		_lblPowerTick.text = "+" + (SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.POWER_CHARGE_VALUE).Value * (1 + chargeResearch)).ToString();

		_barMetal.value = (float)SingleTon<DataManager>.Instance.Metal/(float)_maxResource;
		_barNutrient.value = (float)SingleTon<DataManager>.Instance.Nutrient/(float)_maxResource;
		_barPower.value = (float)SingleTon<DataManager>.Instance.Power/(float)_maxResource;
		
		_lblCan.text = Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.Cash.ToString());

		_lblResourceMax.text = Common.ConvertCommaNumber(_maxResource);
		_lblTickBonus.text = "+"+(chargeResearch*100).ToString()+"%";
		
		// The marker appears once a resource reaches or exceeds the cap, equality included.
		if((double)_maxResource <= SingleTon<DataManager>.Instance.Metal)
		{
			_goMaxMetal.SetActive(true);
		}
		else
		{
			_goMaxMetal.SetActive(false);
		}
		
		if((double)_maxResource <= SingleTon<DataManager>.Instance.Nutrient)
		{
			_goMaxNutrient.SetActive(true);
		}
		else
		{
			_goMaxNutrient.SetActive(false);
		}

		if((double)_maxResource <= SingleTon<DataManager>.Instance.Power)
		{
			_goMaxPower.SetActive(true);
		}
		else
		{
			_goMaxPower.SetActive(false);
		}
    }
	
	
	public void SetExpandMenu(bool isExpandMenu)
	{
		_isExpandMenu = isExpandMenu;
	}
	
	public void OnBtnExpandMenuOn()
	{
		// Does nothing unless the expand flag was set, so the menu cannot open on a panel that
		// never registered for exploration packets.
		if(!_isExpandMenu)	return;
		
		_goExpandMenu.SetActive(true);
		
		RefreshExpandExplor();
	}
	
	public void OnBtnExpandMenuOff()
	{
		
		// Stops the once-per-second timer so it does not keep writing labels while the menu is
		// hidden.
		if(_coExplorTime != null)	StopCoroutine(_coExplorTime);
		_goExpandMenu.SetActive(false);
		
	}

	/// <summary>
	/// Finds the row whose root object has the same name as the clicked object; a hidden row (null
	/// _expInfo) or no match returns without doing anything.
	/// </summary>
	public void OnBtnExplorCancel(GameObject go)
	{
		ExplorationInfo exp = null;
		foreach( UIExpandExploration temp in _explor)
		{
			if(temp._goRoot.name.Equals(go.name))
			{
				exp = temp._expInfo;
				break;
			}
		}

		if(exp == null)	return;

		Panel_ExplorationCancel exploCancel = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ExplorationCancel")).GetComponent<Panel_ExplorationCancel>() as Panel_ExplorationCancel;
		
		// Of the two callbacks given to the confirmation dialog, only the second one does any
		// work: it shows the wait message and sends the cancel request for this row's stage key.
		exploCancel.SetMessage(delegate(){}, delegate()
		                       {
			MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true,false,false);
			C2WPacket.Send_C2W_EXPLORATION_CANCEL(SingleTon<DataManager>.Instance.AccessToken,SingleTon<DataManager>.Instance.WID, exp.StageKeyString);
		});
	}
	
	/// <summary>
	/// Unlike cancel, completion sends the reward request right away, with no confirmation dialog.
	/// </summary>
	public void OnBtnExplorComplete(GameObject go)
	{
		ExplorationInfo exp = null;
		foreach( UIExpandExploration temp in _explor)
		{
			if(temp._goRoot.name.Equals(go.name))
			{
				exp = temp._expInfo;
				break;
			}
		}
		
		if(exp == null)	return;
		
		MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true,false,false);
		C2WPacket.Send_C2W_EXPLORATION_REWARD(SingleTon<DataManager>.Instance.AccessToken,SingleTon<DataManager>.Instance.WID, exp.StageKeyString);
	}
	
	void RefreshExpandExplor()
	{
		// Stopping first keeps a single coroutine writing to the rows.
		if(_coExplorTime != null)	StopCoroutine(_coExplorTime);
		
		_coExplorTime = StartCoroutine(coExplorationTimeCheck());
	}
	
	void HandlePakcetExplorationCancel(WebResponseState obj)
	{
		W2C_EXPLORATION_CANCEL packet = obj as W2C_EXPLORATION_CANCEL;
		// The wait message is hidden whatever the result; the rows are rebuilt only when ErrorCode
		// is 0.
		MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false,false,false);
		if(packet.result.ErrorCode == 0)
		{
			RefreshExpandExplor();
		}
	}
	
	void HandlePakcetExplorationReward(WebResponseState obj)
	{
		W2C_EXPLORATION_REWARD packet = obj as W2C_EXPLORATION_REWARD;
		MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false,false,false);
		if(packet.result.ErrorCode == 0)
		{
			RefreshExpandExplor();
		}
	}
	
	void HandlePakcetExplorationEnter(WebResponseState obj)
	{
		W2C_EXPLORATION_ENTER packet = obj as W2C_EXPLORATION_ENTER;
		MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false,false,false);
		if(packet.result.ErrorCode == 0)
		{
			RefreshExpandExplor();
		}
	}
	
	void HandlePakcetExplorationIngInfo(WebResponseState obj)
	{
		// This handler leaves the wait message alone, and, like the others, restarts the coroutine
		// even while the drop-down is closed.
		W2C_EXPLORATION_INGINFO packet = obj as W2C_EXPLORATION_INGINFO;
		if(packet.result.ErrorCode == 0)
		{
			RefreshExpandExplor();
		}
	}
	
	IEnumerator coExplorationTimeCheck()
	{
		// The list is read once per coroutine run, so new data is only shown after
		// RefreshExpandExplor starts a fresh run.
		List<LO_ClientNetwork.ExplorationInfo> explorationList = SingleTon<DataManager>.Instance.GetExplorationInfo();
		for(int num = 0; num < _explor.Length ; ++num)
		{
			if(num < explorationList.Count)
			{
				_explor[num]._goRoot.SetActive(true);
				Table_MapStage stage = SingleTon<DataManager>.Instance.GetTableChapterStage(explorationList[num].StageKeyString);
				_explor[num]._lblStageNumber.text = stage.StageIdxString;
				_explor[num]._lblSquadNumber.text = explorationList[num].SquadIndex.ToString();
				_explor[num]._expInfo = explorationList[num];
			}
			else
			{
				_explor[num]._goRoot.SetActive(false);
				_explor[num]._expInfo = null;
			}
		}
		while(true)
		{
			// Remaining = EndTime - DB time; EndTime 1000 at time 940 shows 60 seconds with
			// ButtonChoice(false), and once time passes 1000 it shows 0 with ButtonChoice(true);
			// at exact equality it shows 0 but still false.
			for(int num = 0; num < explorationList.Count ; ++num)
			{
				LO_ClientNetwork.ExplorationInfo expInfo = explorationList[num];

				if (expInfo.EndTime >= SingleTon<DataManager>.Instance.GetDBTimestamp()) {
					_explor [num]._lblRemainTime.text = Common.ConvertSecToTimeString (expInfo.EndTime - SingleTon<DataManager>.Instance.GetDBTimestamp ());
					_explor [num]._expBtn.ButtonChoice (false);
				} else {
					_explor [num]._lblRemainTime.text = Common.ConvertSecToTimeString (0);
					_explor [num]._expBtn.ButtonChoice (true);
				}

			}
			
			// The loop never exits by itself; it ends only through StopCoroutine.
			yield return new WaitForSeconds(1);
		}
	}

	/// <summary>
	/// Only ResourceRefresh is handled; it recomputes all labels, bars and markers from
	/// DataManager.
	/// </summary>
	public void OnEvent (EventSystem.Msg.Base msg){

		EventSystem.eType type = msg.Type;
		switch(type){
		case EventSystem.eType.ResourceRefresh:
			EventSystem.Msg.ResourceRefresh m = msg as EventSystem.Msg.ResourceRefresh;
			SetResources();
			break;
		}
	}
    #endregion
}
