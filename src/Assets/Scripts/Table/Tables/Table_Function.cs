/// <summary>
/// Table row that carries nothing but its string Key.
/// </summary>
[System.Serializable]
public class Table_Function
{
	public string Key { get; set; }
}
