/*
 * Serializable story row covering the story number, name and text, a dialog character key, file
 * category, number, name, description and icon, next-file keys, line and row positions, start and
 * end dialogs, a stage-open key, three start triggers and one end trigger.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_PCStory
{
	public string Key { get; set; }
	public int StoryNo { get; set; }
	public string StoryName { get; set; }
	public string StoryDesc { get; set; }
	public string DialogPCKeyString { get; set; }
	public int StoryFileCategoryNo { get; set; }
	public int StoryFileNo { get; set; }
	public string StoryFileName { get; set; }
	public string StoryFileDesc { get; set; }
	public string StoryFileCharIcon { get; set; }
	public List<string> StoryFile_Next { get; set; }
	public int StoryFileLinePos { get; set; }
	public int StoryFileRowPos { get; set; }
	public string StartStoryDialog { get; set; }
	public string EndStoryDialog { get; set; }
	public string DgStageOpen { get; set; }
	/// <summary>
	/// Start trigger 1 of 3 has Type, Value, ValueSub and String; triggers 2 and 3 repeat these
	/// four fields, while the end trigger has only Type and Value.
	/// </summary>
	public int DgStartTriggerType1 { get; set; }
	public string DgStartTriggerValue1 { get; set; }
	public string DgStartTriggerValueSub1 { get; set; }
	public string DgStartTriggerString1 { get; set; }
	public int DgStartTriggerType2 { get; set; }
	public string DgStartTriggerValue2 { get; set; }
	public string DgStartTriggerValueSub2 { get; set; }
	public string DgStartTriggerString2 { get; set; }
	public int DgStartTriggerType3 { get; set; }
	public string DgStartTriggerValue3 { get; set; }
	public string DgStartTriggerValueSub3 { get; set; }
	public string DgStartTriggerString3 { get; set; }
	public int DgEndTriggerType { get; set; }
	public string DgEndTriggerValue { get; set; }
}
