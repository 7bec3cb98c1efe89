/// <summary>
/// Only a string Key is defined for this serializable row.
/// </summary>
[System.Serializable]
public class Table_Gacha
{
	public string Key { get; set; }
}
