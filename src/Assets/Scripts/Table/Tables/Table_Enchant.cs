/// <summary>
/// Serializable row with OfferUpgradeValue and ten numbered RequireUpgrade columns.
/// </summary>
[System.Serializable]
public class Table_Enchant
{
	public string Key { get; set; }
	public int OfferUpgradeValue { get; set; }
	/// <summary>
	/// RequireUpgrade01 to RequireUpgrade10 are distinct properties rather than an array, so code
	/// that picks one must use its name or reflection.
	/// </summary>
	public int RequireUpgrade01 { get; set; }
	public int RequireUpgrade02 { get; set; }
	public int RequireUpgrade03 { get; set; }
	public int RequireUpgrade04 { get; set; }
	public int RequireUpgrade05 { get; set; }
	public int RequireUpgrade06 { get; set; }
	public int RequireUpgrade07 { get; set; }
	public int RequireUpgrade08 { get; set; }
	public int RequireUpgrade09 { get; set; }
	public int RequireUpgrade10 { get; set; }
}
