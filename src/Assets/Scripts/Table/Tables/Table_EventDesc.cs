/// <summary>
/// Serializable row with an int activation, a title, a description and an int quick link.
/// </summary>
[System.Serializable]
public class Table_EventDesc
{
	public string Key { get; set; }
	public int Event_Activation { get; set; }
	public string Event_Title { get; set; }
	public string Event_Desc { get; set; }
	public int Event_QuickLink { get; set; }
}
