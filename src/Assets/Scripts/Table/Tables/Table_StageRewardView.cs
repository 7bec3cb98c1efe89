/*
 * Serializable row linking a Stage_Key to two lists of reward keys, stored as strings.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_StageRewardView
{
	public string Key { get; set; }
	public string Stage_Key { get; set; }
	public List<string> Reward_Char { get; set; }
	public List<string> Reward_Item { get; set; }
}
