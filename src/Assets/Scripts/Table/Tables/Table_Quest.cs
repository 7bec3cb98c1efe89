/// <summary>
/// Serializable quest row with an int type and complete value, a sort index, a title, a description
/// and a reward string.
/// </summary>
[System.Serializable]
public class Table_Quest
{
	public string Key { get; set; }
	public int QuestType { get; set; }
	public string QuestSortIndex { get; set; }
	public string QuestTitle { get; set; }
	public string QuestDesc { get; set; }
	public int QuestCompleteValue { get; set; }
	public string QuestReward { get; set; }
}
