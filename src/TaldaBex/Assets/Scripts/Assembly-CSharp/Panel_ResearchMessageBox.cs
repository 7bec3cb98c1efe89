/*
 * Asks the player to confirm starting a research. SetResearchInfo fills in the name, the duration,
 * one slot per required item and the three resource costs. Any requirement the player's current
 * holdings fall short of is marked red. SetCallback stores the action that the research button
 * runs, and Start opens the popup and registers it with KeyListener.
 */
using System;
using UnityEngine;

public class Panel_ResearchMessageBox : Panel_Base
{
	public override void Start()
	{
		Show(true, false);

		KeyListener.GetClass().AddPopupObj(gameObject);
	}

	public void OnBtnResearch()
	{
		// OnBack closes the popup before the action runs. The callback is then cleared, so a
		// second press does nothing.
		if (callback != null)
		{
			OnBack();
			callback();
			callback = null;
		}
	}

	public void SetResearchInfo(Table_Research TableResearch)
	{
		_lblMessage.text = Localization.Format("495", new object[]
		{
			TableResearch.Research_Name
		});

		_lblResearchTime.text = Common.ConvertSecToTimeString((long)TableResearch.Research_Time);

		string COLOR = Common.COLOR_NORMAL;

		// NeedItemCount is read with the same index as NeedItemKeyString, so it needs at least as
		// many entries. COLOR is decided anew for each item: needing 5 with 3 in stock gives red,
		// and needing 5 with 5 gives normal.
		for (int i = 0; i < TableResearch.NeedItemKeyString.Count; i++)
		{
			Table_ItemConsumable TableItem = DataManager.Instance.GetTableItemConsumable(TableResearch.NeedItemKeyString[i]);
			int stackCount = DataManager.Instance.GetItemConsumableStackCount(TableResearch.NeedItemKeyString[i]);

			if (stackCount < TableResearch.NeedItemCount[i])
				COLOR = Common.COLOR_RED;
			else
				COLOR = Common.COLOR_NORMAL;

			//슬롯
			GameObject go = NGUITools.AddChild(_grid.gameObject, ResourceManager.Instance.LoadUIPrefabObejct("UIResearchModuleSlot"));
			UIResearchModuleSlot researchSlot = go.GetComponent<UIResearchModuleSlot>();
			researchSlot.SetResearchModuleSlot(stackCount, TableItem, TableResearch.NeedItemCount[i].ToString(), COLOR);
		}

		_lblMetal.text = "/ " + DataManager.Instance.ConvertMetal;
		_lblNutrient.text = "/ " + DataManager.Instance.ConvertNutrient;
		_lblPower.text = "/ " + DataManager.Instance.ConvertPower;

		// A cost turns red only when the held amount is strictly below it; an equal amount keeps
		// the prefab's color.
		if (DataManager.Instance.Metal < TableResearch.MetalCost)
			_lblRequireMetal.color = Color.red;

		if (DataManager.Instance.Nutrient < TableResearch.NutrientCost)
			_lblRequireNutrient.color = Color.red;

		if (DataManager.Instance.Power < TableResearch.PowerCost)
			_lblRequirePower.color = Color.red;

		_lblRequireMetal.text = Common.ConvertCommaNumber((long)TableResearch.MetalCost);
		_lblRequireNutrient.text = Common.ConvertCommaNumber((long)TableResearch.NutrientCost);
		_lblRequirePower.text = Common.ConvertCommaNumber((long)TableResearch.PowerCost);
	}
	public void SetCallback(Action callback) { this.callback = callback; }

	[SerializeField]
	private UILabel _lblMessage;
	[SerializeField]
	private UILabel _lblRequireMetal;
	[SerializeField]
	private UILabel _lblRequireNutrient;
	[SerializeField]
	private UILabel _lblRequirePower;
	[SerializeField]
	private UILabel _lblMetal;
	[SerializeField]
	private UILabel _lblNutrient;
	[SerializeField]
	private UILabel _lblPower;
	[SerializeField]
	private UILabel _lblResearchTime;
	[SerializeField]
	private UIGrid _grid;

	Action callback = null;
}
