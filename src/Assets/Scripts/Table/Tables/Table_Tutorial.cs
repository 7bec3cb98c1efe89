/// <summary>
/// Serializable tutorial step row; every field is an int except Key and Dialog_Group, which are
/// strings.
/// </summary>
[System.Serializable]
public class Table_Tutorial
{
	public string Key { get; set; }
	public int Index { get; set; }
	public int Guide_Type { get; set; }
	public int Start_Type { get; set; }
	public string Dialog_Group { get; set; }
	public int Guide_Spot { get; set; }
	public int Guide_DestSpot { get; set; }
}
