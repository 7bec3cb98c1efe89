/// <summary>
/// Serializable row with one int NeedPoint under a string Key.
/// </summary>
[System.Serializable]
public class Table_PCEnchant_ReqReinforValue
{
	public string Key { get; set; }
	public int NeedPoint { get; set; }
}
