/// <summary>
/// Serializable row pairing an int Type with a float Value under a Key.
/// </summary>
[System.Serializable]
public class Table_GlobalValue
{
	public string Key { get; set; }
	public int Type { get; set; }
	public float Value { get; set; }
}
