/// <summary>
/// Serializable class whose only member is the string Key.
/// </summary>
[System.Serializable]
public class Table_Forbidden
{
	public string Key { get; set; }
}
