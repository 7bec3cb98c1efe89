/*
 * Builds the skill tooltip shown while the player holds a battle skill button. The button's
 * configured type picks first skill, second skill or wait skill on the selected character. For
 * that skill it gathers the skill table, the level table, the experience ratio toward the next
 * level and the first buff effect's descriptions. It then fills the shared skill tooltip with one
 * effect line per buff description and shows it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISkillButton : MonoBehaviour 
{
	[SerializeField]
	private GlobalDefines.eAndroidAnimationType skill;

	/// <summary>
	/// NGUI sends this message with show true to open the tooltip and false to close it; nothing is
	/// hidden here when it is false.
	/// </summary>
	void OnTooltip(bool show)
	{
		// Stops NGUI from also treating this touch as a click on the button.
		UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		// A character with no wait skill shows no tooltip for the wait button.
		if( skill == GlobalDefines.eAndroidAnimationType.wait )
		{
			if( MonoSingleton<BattleManager>.Instance.SelectCharacter.TableWaitSkill == null )
				return;
		}
		if(show)
		{
			if( MonoSingleton<BattleManager>.Instance.SelectCharacter == null)
				return;

			
			string str = string.Empty;
			Table_Skill tempSkillTable = null;
			Table_BuffEffect_Client tempBuffTable = null;
			Table_SkillLevel skillLevelInfo = null;
			Table_PCAbility ablityTableInfo = SingleTon<DataManager>.Instance.GetTablePCAbility(MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.Index);
			byte skillLVA = 0;
			string str4 = string.Empty;
			float expRate =0.0f;
			// The first and second skill buttons read index 0 and index 1 of the character's skill
			// lists, so those lists need at least that many entries.
			if( skill == GlobalDefines.eAndroidAnimationType.skill1 )
			{
				tempSkillTable = MonoSingleton<BattleManager>.Instance.SelectCharacter.TableSkill[0];
				str = "Lv. " + MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[0].SkillLevel +" ";
				string skilltKey = tempSkillTable.Key.Remove(0, 5);
				skilltKey = "Effect_"+skilltKey;
				skillLevelInfo = SingleTon<DataManager>.Instance.GetTableSkillLevel( MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[0].SkillKeyString, MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[0].SkillLevel);
				skillLVA = MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[0].SkillLevel;
				int needExp = SingleTon<DataManager>.Instance.GetSkillExpRequire( MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[0].SkillLevel.ToString(), MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[0].SkillLevel );
				// For example, 30 experience against a requirement of 120 gives 0.25.
				expRate = (float)((float)MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[0].SkillExp / (float)needExp);
			}
			else if( skill == GlobalDefines.eAndroidAnimationType.skill2 )
			{
				tempSkillTable = MonoSingleton<BattleManager>.Instance.SelectCharacter.TableSkill[1];
				str = "Lv. " + MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[1].SkillLevel +" ";
				string skilltKey = tempSkillTable.Key.Remove(0, 5);
				skilltKey = "Effect_"+skilltKey;
				skillLevelInfo = SingleTon<DataManager>.Instance.GetTableSkillLevel( MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[1].SkillKeyString, MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[1].SkillLevel);
				skillLVA= MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[1].SkillLevel;
				int needExp = SingleTon<DataManager>.Instance.GetSkillExpRequire( MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[1].SkillLevel.ToString(), MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[1].SkillLevel );
				expRate = (float)((float)MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.HaveSkillList[1].SkillExp / (float)needExp);
			}
			else if( skill == GlobalDefines.eAndroidAnimationType.wait )
			{
				// The wait skill takes its level table directly from the character rather than
				// looking it up by key and level.
				tempSkillTable = MonoSingleton<BattleManager>.Instance.SelectCharacter.TableWaitSkill;
				str = "Lv. " + MonoSingleton<BattleManager>.Instance.SelectCharacter.TableWaitSkillLevel.SkillLevel +" ";
				string skilltKey = tempSkillTable.Key.Remove(0, 5);
				skilltKey = "Effect_"+skilltKey;
				skillLevelInfo = MonoSingleton<BattleManager>.Instance.SelectCharacter.TableWaitSkillLevel;
				skillLVA = ((byte)skillLevelInfo.SkillLevel);
				int needExp = SingleTon<DataManager>.Instance.GetSkillExpRequire( skillLevelInfo.SkillLevel.ToString(), skillLevelInfo.SkillLevel );
				expRate = (float)((float)MonoSingleton<BattleManager>.Instance.SelectCharacter.WaitSkillInfo.SkillExp / (float)needExp);
			}
			
		
			string str3 = string.Empty;
			// Only the first buff effect index on the level table feeds the effect lines.
			tempBuffTable = SingleTon<DataManager>.Instance.GetTableBuffEffect( skillLevelInfo.BuffEffectIndex[0] );
			
			str+=tempSkillTable.SkillName;
			str+="\n";
			str+=Common.GetSkillDesc(tempSkillTable, skillLevelInfo,MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.attrValue);
			
			List<Table_BuffEffect_Client.BuffDesc> listDesc = tempBuffTable.GetListBuffDesc();
			int maxLeftCount =-1;
			// Runs before the loop, which then adds one entry per buff description.
			UISkillToolTip.AddEffectClear();
			for( int i=0; i<listDesc.Count; ++i)
			{
				// Each level above 1 adds the per-level value once, and percent outputs are scaled
				// by 100. For example, base 0.1 with 0.02 per level at level 3 gives (0.1 + 0.04)
				// * 100 = 14. Both fields must parse as floats, or float.Parse throws.
				float buffValue = (float.Parse(listDesc[i].BuffEffectValue) +float.Parse(listDesc[i].BuffEffectLevelValue)*(skillLVA-1))* (listDesc[i].BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT ? 100:1);
			
				if( string.IsNullOrEmpty(str3) == false)
				{
					str3+= " , ";
				}
				// Keeps at most two decimals and drops trailing zeros, so 14.0 prints as "14".
				string str5 = string.Format("{0:0.##}",buffValue);
				UISkillToolTip.AddEffect( string.Format(listDesc[i].BuffEffectType_Desc, str5 ), listDesc[i].BuffEffectLeftCount, listDesc[i].BuffIcon);
			}
			// The header joins the level and the skill name; the expRate computed above drives the
			// tooltip's experience display.
			UISkillToolTip.Show(Common.GetSkillDesc(tempSkillTable, skillLevelInfo,MonoSingleton<BattleManager>.Instance.SelectCharacter.PC.attrValue),
			                    "Lv. " +skillLVA+" " +tempSkillTable.SkillName,skillLevelInfo.NeedActionPoint.ToString(), tempSkillTable.SkillIconIDCircle, Common.GetSkillAttrIconName((SKILL_ATTR)skillLevelInfo.MagicSkillAttrType),
			                    expRate);
		
			// Clears the click notification again after showing the tooltip.
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.None;
		}
	}
}
