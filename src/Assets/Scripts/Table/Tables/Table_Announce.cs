/// <summary>
/// Serializable row with a Key, two int fields, and title and description strings.
/// </summary>
[System.Serializable]
public class Table_Announce
{
	public string Key { get; set; }
	public int Announce_Show { get; set; }
	public int Announce_Type { get; set; }
	public string Announce_Title { get; set; }
	public string Announce_Desc { get; set; }
}
