/// <summary>
/// Serializable character row with a name, int type and grade fields, skill-group and dialog keys,
/// an Enchant_Exclusive int, and eleven asset-ID strings.
/// </summary>
[System.Serializable]
public class Table_PC
{
	public string Key { get; set; }
	public string Name { get; set; }
	/// <summary>
	/// Is21Squad is typed int rather than bool.
	/// </summary>
	public int Is21Squad { get; set; }
	public int ActorBodyType { get; set; }
	public int ActorClassType { get; set; }
	public int RoleType { get; set; }
	public int StartGrade { get; set; }
	public string SkillGroupIndex { get; set; }
	public string DialogJoin { get; set; }
	public int Enchant_Exclusive { get; set; }
	/// <summary>
	/// These eleven asset fields match those of Table_CharSkin name for name.
	/// </summary>
	public string PCModelID { get; set; }
	public string PCModelID_CH { get; set; }
	public string PCFullbodyID { get; set; }
	public string PCLongIMGID { get; set; }
	public string PCInvenIconID { get; set; }
	public string PCTbarIconID { get; set; }
	public string PCTbarIconID_CH { get; set; }
	public string PCETCIconID { get; set; }
	public string PCETCIconID_CH { get; set; }
	public string PC2DModelID { get; set; }
	public string PC2DModelID_Damage { get; set; }
}
