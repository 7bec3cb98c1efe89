/// <summary>
/// Serializable row of double stats: ATK, DEF and HP each have a _LvUp companion, while Apply, Cri,
/// Evade and TurnSpeed have none.
/// </summary>
[System.Serializable]
public class Table_MonsterAbility
{
	public string Key { get; set; }
	public double ATK { get; set; }
	public double ATK_LvUp { get; set; }
	public double DEF { get; set; }
	public double DEF_LvUp { get; set; }
	public double HP { get; set; }
	public double HP_LvUp { get; set; }
	public double Apply { get; set; }
	public double Cri { get; set; }
	public double Evade { get; set; }
	public double TurnSpeed { get; set; }
}
