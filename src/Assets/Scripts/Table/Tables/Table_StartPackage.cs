[System.Serializable]
public class Table_StartPackage
{
	/// <summary>
	/// Serializable row carrying nothing but its string Key.
	/// </summary>
	public string Key { get; set; }
}
