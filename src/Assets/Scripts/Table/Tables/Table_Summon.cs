/// <summary>
/// Serializable row describing a summon: a Name, five int type or count fields, and two string IDs
/// for its model and icon.
/// </summary>
[System.Serializable]
public class Table_Summon
{
	public string Key { get; set; }
	public string Name { get; set; }
	public int ActorBodyType { get; set; }
	public int ActorClassType { get; set; }
	public int RoleType { get; set; }
	public int SummonType { get; set; }
	public int SummonOverlapCnt { get; set; }
	public string SummonModelID { get; set; }
	public string SummonTbarIconID { get; set; }
}
