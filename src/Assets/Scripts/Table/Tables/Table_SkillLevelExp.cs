/// <summary>
/// Row pairing a string Key with an int RequireSkillExp.
/// </summary>
[System.Serializable]
public class Table_SkillLevelExp
{
	public string Key { get; set; }
	public int RequireSkillExp { get; set; }
}
