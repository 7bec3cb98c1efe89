/// <summary>
/// Serializable row linking a Chapter_Key to event category text and icon, an int Apply_Event, and
/// a StartCutsceneIndex key like the one Table_MapStage holds.
/// </summary>
[System.Serializable]
public class Table_EventChapter
{
	public string Key { get; set; }
	public string Chapter_Key { get; set; }
	public int Apply_Event { get; set; }
	public string Event_CategoryName { get; set; }
	public string Event_CategoryDesc { get; set; }
	public string Event_CategoryIcon { get; set; }
	public string StartCutsceneIndex { get; set; }
}
