/// <summary>
/// Serializable row holding a single double StatUpValue and its Key.
/// </summary>
[System.Serializable]
public class Table_PCEnchant_StatUpValue
{
	public string Key { get; set; }
	public double StatUpValue { get; set; }
}
