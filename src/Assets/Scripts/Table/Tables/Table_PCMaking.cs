/// <summary>
/// Serializable row defining only a string Key.
/// </summary>
[System.Serializable]
public class Table_PCMaking
{
	public string Key { get; set; }
}
