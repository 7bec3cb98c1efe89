/// <summary>
/// Row holding a Key, CutIn_CharKey, an int CutIn_Condition and a string CutIn_Condition_Value.
/// </summary>
[System.Serializable]
public class Table_BattleCutIn
{
	public string Key { get; set; }
	public string CutIn_CharKey { get; set; }
	public int CutIn_Condition { get; set; }
	public string CutIn_Condition_Value { get; set; }
}
