/// <summary>
/// Serializable row with a Key and ten numbered slots. Each slot is a triplet of SkillActiveType,
/// SkillActiveValue and SkillIndex, and slot n uses the properties ending in n. The slots are
/// separate properties rather than an array, so code that walks them must name each one or use
/// reflection.
/// </summary>
[System.Serializable]
public class Table_SkillGroup
{
	public string Key { get; set; }
	/// <summary>
	/// Each slot pairs two ints with a string SkillIndex, and a slot left empty in the data keeps
	/// default values (0, 0, null).
	/// </summary>
	public int SkillActiveType1 { get; set; }
	public int SkillActiveValue1 { get; set; }
	public string SkillIndex1 { get; set; }
	public int SkillActiveType2 { get; set; }
	public int SkillActiveValue2 { get; set; }
	public string SkillIndex2 { get; set; }
	public int SkillActiveType3 { get; set; }
	public int SkillActiveValue3 { get; set; }
	public string SkillIndex3 { get; set; }
	public int SkillActiveType4 { get; set; }
	public int SkillActiveValue4 { get; set; }
	public string SkillIndex4 { get; set; }
	public int SkillActiveType5 { get; set; }
	public int SkillActiveValue5 { get; set; }
	public string SkillIndex5 { get; set; }
	public int SkillActiveType6 { get; set; }
	public int SkillActiveValue6 { get; set; }
	public string SkillIndex6 { get; set; }
	public int SkillActiveType7 { get; set; }
	public int SkillActiveValue7 { get; set; }
	public string SkillIndex7 { get; set; }
	public int SkillActiveType8 { get; set; }
	public int SkillActiveValue8 { get; set; }
	public string SkillIndex8 { get; set; }
	public int SkillActiveType9 { get; set; }
	public int SkillActiveValue9 { get; set; }
	public string SkillIndex9 { get; set; }
	public int SkillActiveType10 { get; set; }
	public int SkillActiveValue10 { get; set; }
	public string SkillIndex10 { get; set; }
}
