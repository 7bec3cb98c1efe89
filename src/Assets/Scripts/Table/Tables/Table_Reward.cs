/*
 * Serializable reward row of six int maxima and lists of character keys, item keys and item
 * counts; nothing here ties the lengths of ItemIndexString and ItemCount together.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_Reward
{
	public string Key { get; set; }
	public int AccountExpMax { get; set; }
	public int CashMax { get; set; }
	public int CoinMax { get; set; }
	public int MetalMax { get; set; }
	public int NutrientMax { get; set; }
	public int PowerMax { get; set; }
	public List<string> CharIndexString { get; set; }
	public List<string> ItemIndexString { get; set; }
	public List<int> ItemCount { get; set; }
}
