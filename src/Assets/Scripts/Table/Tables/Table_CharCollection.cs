/// <summary>
/// Serializable character-entry row: identity and descriptive strings, four int category fields,
/// six int Disp stats, and icon and troop strings.
/// </summary>
[System.Serializable]
public class Table_CharCollection
{
	public string Key { get; set; }
	public string Char_Key { get; set; }
	public int Char_Number { get; set; }
	public string Char_Name { get; set; }
	public string Char_Name_EngDisp { get; set; }
	public string Char_Desc { get; set; }
	/// <summary>
	/// Height and weight are free strings, unlike the int Disp columns, so they are kept as
	/// written.
	/// </summary>
	public string Char_Height { get; set; }
	public string Char_Weight { get; set; }
	public string Char_WeaponDesc1 { get; set; }
	public string Char_WeaponDesc2 { get; set; }
	public int Char_BodyType { get; set; }
	public int Char_Class { get; set; }
	public int Char_Role { get; set; }
	public int Char_Grade { get; set; }
	public int Char_HpDisp { get; set; }
	public int Char_AtkDisp { get; set; }
	public int Char_DefDisp { get; set; }
	public int Char_SpeedDisp { get; set; }
	public int Char_AtkRateDisp { get; set; }
	public int Char_AssistDisp { get; set; }
	public string PCInvenIconID { get; set; }
	public string Troop_Category { get; set; }
}
