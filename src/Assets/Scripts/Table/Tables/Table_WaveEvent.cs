[System.Serializable]
public class Table_WaveEvent
{
	/// <summary>
	/// A serializable row whose only member is its string Key.
	/// </summary>
	public string Key { get; set; }
}
