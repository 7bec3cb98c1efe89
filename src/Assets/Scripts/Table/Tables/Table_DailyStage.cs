/*
 * Serializable row: a main name, UI position and background, a list of int OpeningDayType, and
 * four numbered groups, each with a stage key, sub-description, Stage_Rec_Power and token cost.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_DailyStage
{
	public string Key { get; set; }
	public string Daily_MainName { get; set; }
	public int DailyMainUiPos { get; set; }
	public string DailyMainUiBG { get; set; }
	/// <summary>
	/// Stays null unless assigned, so callers have to handle both a null list and an empty one.
	/// </summary>
	public List<int> OpeningDayType { get; set; }
	public string Daily_StageKey_1 { get; set; }
	public string DailySubDesc_1 { get; set; }
	public int Stage_Rec_Power1 { get; set; }
	public int TokenCost_1 { get; set; }
	public string Daily_StageKey_2 { get; set; }
	public string DailySubDesc_2 { get; set; }
	public int Stage_Rec_Power2 { get; set; }
	public int TokenCost_2 { get; set; }
	public string Daily_StageKey_3 { get; set; }
	public string DailySubDesc_3 { get; set; }
	public int Stage_Rec_Power3 { get; set; }
	public int TokenCost_3 { get; set; }
	public string Daily_StageKey_4 { get; set; }
	public string DailySubDesc_4 { get; set; }
	public int Stage_Rec_Power4 { get; set; }
	public int TokenCost_4 { get; set; }
}
