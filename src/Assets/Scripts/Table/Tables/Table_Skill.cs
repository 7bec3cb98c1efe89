/// <summary>
/// Serializable row of skill data. Every type, round and flag field is an int, IsDelaySkill
/// included, while names, descriptions and icon IDs are strings.
/// </summary>
[System.Serializable]
public class Table_Skill
{
	public string Key { get; set; }
	public string SkillName { get; set; }
	public string SkillDesc { get; set; }
	public string SkillIconIDCircle { get; set; }
	public int SkillSlotType { get; set; }
	public int SkillType { get; set; }
	public int TargetType { get; set; }
	public int MultiAttackType { get; set; }
	public int IsDelaySkill { get; set; }
	public int DelaySkillType { get; set; }
	public int DelaySkillRound { get; set; }
	public string DescChange_Wait { get; set; }
	public string IconChange_Wait { get; set; }
}
