/// <summary>
/// Serializable row holding int ClassType and RoleType and six double percentages: ATK, DEF, HP,
/// EVADE, APPLY and CRI.
/// </summary>
[System.Serializable]
public class Table_PCEnchant_Proportion
{
	public string Key { get; set; }
	public int ClassType { get; set; }
	public int RoleType { get; set; }
	public double ATKPercentage { get; set; }
	public double DEFPercentage { get; set; }
	public double HPPercentage { get; set; }
	public double EVADEPercentage { get; set; }
	public double APPLYPercentage { get; set; }
	public double CRIPercentage { get; set; }
}
