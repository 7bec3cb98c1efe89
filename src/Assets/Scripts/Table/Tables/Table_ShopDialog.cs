[System.Serializable]
public class Table_ShopDialog
{
	/// <summary>
	/// The row's only data is its string Key.
	/// </summary>
	public string Key { get; set; }
}
