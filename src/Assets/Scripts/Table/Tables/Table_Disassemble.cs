/*
 * Serializable row: type, grade, three int Obtain amounts, and separate lists of item keys and
 * counts whose lengths nothing here ties together.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_Disassemble
{
	public string Key { get; set; }
	public int DisassembleType { get; set; }
	public int Grade { get; set; }
	public int MetalObtain { get; set; }
	public int NutrientObtain { get; set; }
	public int PowerObtain { get; set; }
	public List<string> GiveItemKeyString { get; set; }
	public List<int> GiveItemCount { get; set; }
}
