/*
 * Serializable research row with category, result, texts and icon, position line and row, time,
 * three int costs, item key and count lists, required quests and unlock conditions.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_Research
{
	public string Key { get; set; }
	public int Research_Category { get; set; }
	public int Research_Result { get; set; }
	public string Research_Name { get; set; }
	public string Research_Desc { get; set; }
	public string Research_ResultDesc { get; set; }
	public string Research_Icon { get; set; }
	public int Research_Pos_Line { get; set; }
	public int Research_Pos_Row { get; set; }
	public int Research_Time { get; set; }
	public int MetalCost { get; set; }
	public int NutrientCost { get; set; }
	public int PowerCost { get; set; }
	public List<string> NeedItemKeyString { get; set; }
	public List<int> NeedItemCount { get; set; }
	/// <summary>
	/// This is the only array here; it and the lists all stay null unless assigned.
	/// </summary>
	public string[] Research_ReqQuest { get; set; }
	public List<string> Unlock_Condition { get; set; }
}
