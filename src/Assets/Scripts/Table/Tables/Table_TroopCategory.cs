/// <summary>
/// Serializable row: Key, an int Squad_Index, name and icon strings, and Req_Squad_Member.
/// </summary>
[System.Serializable]
public class Table_TroopCategory
{
	public string Key { get; set; }
	public int Squad_Index { get; set; }
	public string Squad_Name { get; set; }
	public string Squad_Icon { get; set; }
	public int Req_Squad_Member { get; set; }
}
