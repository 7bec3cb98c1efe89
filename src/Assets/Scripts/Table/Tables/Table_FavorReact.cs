/// <summary>
/// Serializable row whose only property is a string Key.
/// </summary>
[System.Serializable]
public class Table_FavorReact
{
	public string Key { get; set; }
}
