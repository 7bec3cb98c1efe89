/*
 * Serializable stage row covering chapter and mode, names and descriptions, NeedClearStageIndex
 * and NextStageIndex keys, squad and search limits, resource yields and time, rewards, cut scenes,
 * four missions, victory and defeat texts, nine wave mob groups plus a boss group, and mid-stage
 * cut-scene lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_MapStage
{
	public string Key { get; set; }
	public string ChapterIndex { get; set; }
	public int GameModeType { get; set; }
	public string StageName { get; set; }
	public string StageIdxString { get; set; }
	public string StageDesc { get; set; }
	public int Stage_Pos { get; set; }
	public int BattlePower { get; set; }
	/// <summary>
	/// Stage links are plain string keys; nothing here checks whether a key is missing or unknown.
	/// </summary>
	public string NeedClearStageIndex { get; set; }
	public string NextStageIndex { get; set; }
	public int NumberOfSquad { get; set; }
	public int FriendSquadAllowed { get; set; }
	public int Search_Enable { get; set; }
	public int RequireSearchLv { get; set; }
	public int RequireSearchNo { get; set; }
	public int GetMetal { get; set; }
	public int GetNutrient { get; set; }
	public int GetPower { get; set; }
	public int GetTimeNeeds { get; set; }
	/// <summary>
	/// TicketReward1 is a single string, while RewardIndex is a list.
	/// </summary>
	public string TicketReward1 { get; set; }
	public List<string> RewardIndex { get; set; }
	public string Stage_FirstClear_Reward { get; set; }
	public string Stage_AllMissionClear_Reward { get; set; }
	public string StartCutsceneIndex { get; set; }
	public string EndCutsceneIndex { get; set; }
	public string StageMission1 { get; set; }
	public string StageMission2 { get; set; }
	public string StageMission3 { get; set; }
	public string StageMission4 { get; set; }
	public string VictoryDesc1 { get; set; }
	public string VictoryDesc2 { get; set; }
	public string VictoryDesc3 { get; set; }
	public string DefeatDesc1 { get; set; }
	public string DefeatDesc2 { get; set; }
	public string DefeatDesc3 { get; set; }
	/// <summary>
	/// WaveMobGroup1 to 9 are distinct list properties, so a tenth wave has no column, and any of
	/// them can stay null.
	/// </summary>
	public List<string> WaveMobGroup1 { get; set; }
	public List<string> WaveMobGroup2 { get; set; }
	public List<string> WaveMobGroup3 { get; set; }
	public List<string> WaveMobGroup4 { get; set; }
	public List<string> WaveMobGroup5 { get; set; }
	public List<string> WaveMobGroup6 { get; set; }
	public List<string> WaveMobGroup7 { get; set; }
	public List<string> WaveMobGroup8 { get; set; }
	public List<string> WaveMobGroup9 { get; set; }
	public List<string> BossMobGroup { get; set; }
	/// <summary>
	/// MidCutsceneIndex, MidCutsceneTiming and MidCutsceneWave are three separate lists; nothing
	/// here keeps them the same length.
	/// </summary>
	public List<string> MidCutsceneIndex { get; set; }
	public List<int> MidCutsceneTiming { get; set; }
	public List<int> MidCutsceneWave { get; set; }
	public int SquadShiftLimit { get; set; }
	public string StageBG { get; set; }
}
