/// <summary>
/// Serializable monster row that shares ActorBodyType, ActorClassType, RoleType, StartGrade and
/// SkillGroupIndex with Table_PC, plus model, icon and info strings and an int Req_InfoAccLevel.
/// </summary>
[System.Serializable]
public class Table_Monster
{
	public string Key { get; set; }
	public string Name { get; set; }
	public int ActorBodyType { get; set; }
	public int ActorClassType { get; set; }
	public int RoleType { get; set; }
	public int StartGrade { get; set; }
	public string SkillGroupIndex { get; set; }
	public string MonsterModelID { get; set; }
	public string MonsterTbarIconID { get; set; }
	public string Mob_Info { get; set; }
	public int Req_InfoAccLevel { get; set; }
}
