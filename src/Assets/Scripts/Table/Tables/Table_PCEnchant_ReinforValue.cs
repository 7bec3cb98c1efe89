/// <summary>
/// Serializable row with one int GiveReinforceValue under a Key.
/// </summary>
[System.Serializable]
public class Table_PCEnchant_ReinforValue
{
	public string Key { get; set; }
	public int GiveReinforceValue { get; set; }
}
