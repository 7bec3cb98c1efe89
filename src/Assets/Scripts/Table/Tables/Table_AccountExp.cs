/// <summary>
/// Serializable row pairing an int Level with an int NeedExp under a string Key.
/// </summary>
[System.Serializable]
public class Table_AccountExp
{
	public string Key { get; set; }
	public int Level { get; set; }
	public int NeedExp { get; set; }
}
