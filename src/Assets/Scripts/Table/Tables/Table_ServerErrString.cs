/// <summary>
/// Serializable row with only a string Key and no other data.
/// </summary>
[System.Serializable]
public class Table_ServerErrString
{
	public string Key { get; set; }
}
