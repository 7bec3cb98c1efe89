/// <summary>
/// Serializable row with a chapter name and string, plus an int GameModeType.
/// </summary>
[System.Serializable]
public class Table_MapChapter
{
	public string Key { get; set; }
	public string ChapterName { get; set; }
	public string ChapterString { get; set; }
	public int GameModeType { get; set; }
}
