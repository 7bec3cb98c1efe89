/// <summary>
/// Serializable grid row with a name, int StandardPoint and UsePoint, and nine position strings.
/// </summary>
[System.Serializable]
public class Table_Grid
{
	public string Key { get; set; }
	public string GridName { get; set; }
	public int StandardPoint { get; set; }
	public int UsePoint { get; set; }
	/// <summary>
	/// Pos1 to Pos9 are separate string properties, and this class does not parse them.
	/// </summary>
	public string Pos1 { get; set; }
	public string Pos2 { get; set; }
	public string Pos3 { get; set; }
	public string Pos4 { get; set; }
	public string Pos5 { get; set; }
	public string Pos6 { get; set; }
	public string Pos7 { get; set; }
	public string Pos8 { get; set; }
	public string Pos9 { get; set; }
}
