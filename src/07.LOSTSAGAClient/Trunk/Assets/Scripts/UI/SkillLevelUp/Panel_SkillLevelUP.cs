/*
 * Popup that previews a skill at each level, and SetSkillUPData must run before Start because
 * Start reads the stored skill, level and character. Start registers the popup and builds left and
 * right splash-range helpers from their transforms. It then fills the description for the current
 * level, sets the names and icons, and binds one button per level up to the global maximum. Each
 * button calls OnBtnSkillLevel, which fetches that level's tables and redraws the same description
 * column through SetSkillInfo.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Panel_SkillLevelUP : Panel_Base
{
	#region Variable

	[SerializeField]	private UILabel[]		_lblSkillName;								// 스킬이름
	[SerializeField]	private UILabel			_lblSkillLevel;								// 스킬 레벨
	[SerializeField]	private UITexture[]		_texSkillIcon;								// 스킬 아이콘
	[SerializeField]	private UITexture 		_texCurSkillIcon;

	[SerializeField]	private Transform[]		_SkillLeftSplashRange;						// 스킬 범위 왼쪽
	[SerializeField]	private Transform[]		_SkillRightSplashRange;						// 스킬 범위 오른쪽

	[SerializeField]	private UILabel[]		_lblSkillRange;								// 스킬 범위

	[SerializeField]	private Transform[]		_skillDescParent;							// 스킬 설명 부모
	[SerializeField] 	private UIGrid 			_grid;										// 스킬 그리드

	[SerializeField]	private UIButton[]		_btnSkill;									// 스킬 버튼(4개)
	[SerializeField]	private UIToggle[]		_toggleSkill;								// 스킬 1~4 토글

	private LO_ClientNetwork.SkillInfo			_skillInfo;
	private int								_currentSkillLevel;
	private ulong 							_pcID;

	/// <summary>
	/// Built in Start with one helper per transform; SetSkillInfo shows the grid through the left
	/// list for index 0 and through the right list otherwise.
	/// </summary>
	private List<Common.SkillSplashRange>	_listskillLeftSplashRange 	= new List<Common.SkillSplashRange>();
	private List<Common.SkillSplashRange>	_listskillRightSplashRange 	= new List<Common.SkillSplashRange>();

	#endregion
	#region Function

	public override void Start()
	{
		KeyListener.GetClass().AddPopupObj(gameObject);
		Show(true, false, true);

		BackGroundClose();

		// These lists must be filled before the SetSkillInfo call below uses them.
		foreach(Transform tf in _SkillLeftSplashRange)
		{
			Common.SkillSplashRange skillSplash = new Common.SkillSplashRange();
			skillSplash.LoadUI(tf);
			_listskillLeftSplashRange.Add(skillSplash);
		}

		foreach(Transform tf in _SkillRightSplashRange)
		{
			Common.SkillSplashRange skillSplash = new Common.SkillSplashRange();
			skillSplash.LoadUI(tf);
			_listskillRightSplashRange.Add(skillSplash);
		}

		Table_SkillLevel skillLevelTable 		= SingleTon<DataManager>.Instance.GetTableSkillLevel(_skillInfo.SkillKeyString, _currentSkillLevel);
		Table_Grid skillGridTable 				= SingleTon<DataManager>.Instance.GetTableGrid(skillLevelTable.GridIndex);
		Table_SkillLevel skillLevelTableAfter 	= SingleTon<DataManager>.Instance.GetTableSkillLevel(_skillInfo.SkillKeyString, _currentSkillLevel + 1);
		Table_BuffEffect buffEffectTable 		= SingleTon<DataManager>.Instance.GetTableBuffEffect(skillLevelTableAfter.BuffEffectIndex[0]);
		Table_Grid skillGridTableAfter 			= SingleTon<DataManager>.Instance.GetTableGrid(skillLevelTableAfter.GridIndex);

		Table_Skill skillTable = SingleTon<DataManager>.Instance.GetTableSkill(_skillInfo.SkillKeyString);

		// Fills column 0 with the current level and no previous level, so no difference text
		// appears.
		SetSkillInfo(skillLevelTable, null, skillGridTable, skillTable, 0);

		foreach(UILabel label in _lblSkillName)
		{
			label.text = skillTable.SkillName;
		}

		foreach(UITexture tex in _texSkillIcon)
		{
			tex.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(skillTable.SkillIconIDCircle);
		}

		_texCurSkillIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(skillTable.SkillIconIDCircle);

		int maxLevel = (int)SingleTon<DataManager>.Instance.GetTableGlobalValue(GLOBAL_VALUE_TYPE.SKILL_LEVEL_MAX).Value;

		// Button i shows level i+1 when that level is within maxLevel and is hidden otherwise; for
		// example, maxLevel 3 with four buttons binds levels 1 to 3 and hides the fourth.
		for(int i = 0 ; i < _btnSkill.Length ; ++i)
		{
			if(maxLevel > i)
			{
				Common.AddonClickEvent(this, _btnSkill[i], "OnBtnSkillLevel", i + 1, typeof(int));
			}
			else
			{
				_btnSkill[i].gameObject.SetActive(false);
			}
		}
	}
	/// <summary>
	/// Rebuilds one description column in order: a damage line if the damage is nonzero, then
	/// distance, action points and buff lines, then the splash, level and range labels. Start and
	/// OnBtnSkillLevel both pass a null previous level and index 0.
	/// </summary>
	private void SetSkillInfo(Table_SkillLevel skillLevel, Table_SkillLevel skillLevelBefore,  Table_Grid skillGrid, Table_Skill skillTable, int index)
	{
		// Buff descriptions come from the level's first buff effect index.
		Table_BuffEffect_Client buffEffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(skillLevel.BuffEffectIndex[0]);
		// Clears labels from the last call, so choosing another level replaces them instead of
		// stacking them.
		NGUITools.DestroyChildren(_skillDescParent[index]);

		float damage = Common.GetSkillDescDamage(skillLevel, _pcID);
		if (damage != 0)
		{
			UILabel lbl = NGUITools.AddChild(_skillDescParent[index].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISkillDescLabel")).GetComponent<UILabel>();

			StringBuilder sb = new StringBuilder();
			sb.Append(Localization.Get("216")).Append(" : ");

			// With a previous level, the damage line appends the difference inside a colour tag;
			// for example, 120 after 100 appends "(+20" plus a localized suffix.
			if(skillLevelBefore != null)
			{
				decimal descDamageBefore = (decimal)Common.GetSkillDescDamage(skillLevelBefore, _pcID);
				decimal descDamage = (decimal)Common.GetSkillDescDamage(skillLevel, _pcID);
				sb.Append(Common.GetSkillDescDamage(skillLevel, _pcID)).Append("[c][c68115]").
				Append("(+").Append(descDamage - descDamageBefore).Append(Localization.Get("219")).Append(")").Append(
				Common.COLOR_END);
			}
			else
			{
				sb.Append(Common.GetSkillDescDamage(skillLevel, _pcID));
			}

			lbl.text = sb.ToString();
		}

		UILabel distLabel = NGUITools.AddChild(_skillDescParent[index].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISkillDescLabel")).GetComponent<UILabel>();
		distLabel.text = Localization.Get("782") + " : " + skillLevel.Distance;

		UILabel actionLabel = NGUITools.AddChild(_skillDescParent[index].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISkillDescLabel")).GetComponent<UILabel>();
		actionLabel.text = Localization.Get("783") + " : " + skillLevel.NeedActionPoint;

		List<Table_BuffEffect_Client.BuffDesc> listBuffDesc = buffEffect.GetListBuffDesc();

		// A heading label is added only when there is at least one buff line.
		if(listBuffDesc.Count > 0)
		{
			UILabel lbl = NGUITools.AddChild(_skillDescParent[index].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISkillDescLabel")).GetComponent<UILabel>();
			lbl.text = Localization.Get("217");
		}

		for(int i = 0 ; i < listBuffDesc.Count ; ++i)
		{
			// The value grows linearly with level and is scaled by 100 for percent output: base
			// "0.1", per-level "0.02" and level 3 give (0.1 + 0.04) * 100 = 14.
			float fValue = (float.Parse(listBuffDesc[i].BuffEffectValue) + float.Parse(listBuffDesc[i].BuffEffectLevelValue) * (skillLevel.SkillLevel - 1)) * (listBuffDesc[i].BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT ? 100 : 1);

			// Keeps at most two decimals and drops trailing zeros: 14 prints "14" and 12.5 prints
			// "12.5".
			string strValue = string.Format("{0:0.##}", fValue);

			// The description text is a format string that takes the value as {0}.
			strValue = string.Format(listBuffDesc[i].BuffEffectType_Desc,strValue);

			UILabel lbl = NGUITools.AddChild(_skillDescParent[index].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UISkillDescLabel")).GetComponent<UILabel>();

			if(skillLevelBefore != null)
			{
				Table_BuffEffect buffEffectBefore = SingleTon<DataManager>.Instance.GetTableBuffEffect(skillLevelBefore.BuffEffectIndex[0]);

				decimal descDamageBefore = (decimal)Common.GetSkillBuffEffectValue(skillLevelBefore.SkillLevel, buffEffectBefore);
				decimal descDamage = (decimal)Common.GetSkillBuffEffectValue(skillLevel.SkillLevel, buffEffectBefore);

				StringBuilder sb = new StringBuilder();
				sb.Append(descDamage).Append("[c][c68115]")
				.Append("(").Append(descDamageBefore > 0 ? "+" : string.Empty).Append(descDamage - descDamageBefore).Append(Localization.Get("219")).Append(")")
				.Append(Common.COLOR_END);
				lbl.text = "     " + strValue;
			} else {
				lbl.text = "     " + strValue;
			}
		}

		// Index 0 draws into the left splash helpers and any other index into the right ones.
		if(index == 0)
		{
			Common.ShowSplash(_listskillLeftSplashRange, skillGrid);
		}
		else
		{
			Common.ShowSplash(_listskillRightSplashRange, skillGrid);
		}

		_lblSkillLevel.text = "[LV. " + skillLevel.SkillLevel.ToString() + "]";

		_lblSkillRange[index].text = Localization.Get("138") + " : " + skillGrid.GridName;

		// Level 1 marks toggle 0 as the starting one, so the level must not exceed the toggle
		// count.
		_toggleSkill[skillLevel.SkillLevel-1].startsActive = true;

		// Asks the grid to lay out the labels added above.
		_grid.repositionNow = true;
	}
	public void SetSkillUPData(LO_ClientNetwork.SkillInfo skillInfo, int skillLevel, ulong pcid)
	{
		_skillInfo		= skillInfo;
		_currentSkillLevel	= skillLevel;
		_pcID				= pcid;
	}
	public void OnBtnSkillLevel(int level)
	{
		// Only the clicked level is shown; no previous level is passed, so no difference text
		// appears.
		Table_SkillLevel skillLevelTable 	= SingleTon<DataManager>.Instance.GetTableSkillLevel(_skillInfo.SkillKeyString, level);
		Table_Grid skillGridTable 			= SingleTon<DataManager>.Instance.GetTableGrid(skillLevelTable.GridIndex);
		Table_Skill skillTable 				= SingleTon<DataManager>.Instance.GetTableSkill(_skillInfo.SkillKeyString);

		SetSkillInfo(skillLevelTable, null, skillGridTable, skillTable, 0);
	}

	#endregion
}
