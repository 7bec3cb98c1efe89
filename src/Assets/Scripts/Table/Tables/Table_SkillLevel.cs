/*
 * Serializable row of per-level skill data, with Accuracy as a double and buff effects as a list
 * of string keys.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_SkillLevel
{
	public string Key { get; set; }
	public string SkillIndex { get; set; }
	public int SkillLevel { get; set; }
	public double Accuracy { get; set; }
	public List<string> BuffEffectIndex { get; set; }
	public int Distance { get; set; }
	public string GridIndex { get; set; }
	public int IsSummonSkill { get; set; }
	public string SummonKeyString { get; set; }
	public int MagicSkillAttrType { get; set; }
	public int NeedActionPoint { get; set; }
	/// <summary>
	/// SkillAttackRate is kept as a string, unlike the numeric Accuracy, so any numeric use must
	/// parse it.
	/// </summary>
	public string SkillAttackRate { get; set; }
}
