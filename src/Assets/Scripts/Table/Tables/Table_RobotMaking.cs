/*
 * Serializable data row holding a string Key, six int fields and three lists. Nothing here checks
 * that NeedItemKeyString and NeedItemCount have the same length.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_RobotMaking
{
	public string Key { get; set; }
	public string PCKeyString { get; set; }
	public int BluePrint_Idx { get; set; }
	public int MetalCost { get; set; }
	public int NutrientCost { get; set; }
	public int PowerCost { get; set; }
	public int PCMakingTime { get; set; }
	public List<string> NeedItemKeyString { get; set; }
	public List<int> NeedItemCount { get; set; }
	public List<string> ReqResearch { get; set; }
}
