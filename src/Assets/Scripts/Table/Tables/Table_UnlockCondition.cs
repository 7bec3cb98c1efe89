[System.Serializable]
public class Table_UnlockCondition
{
	/// <summary>
	/// The row stores a single string Key and nothing else.
	/// </summary>
	public string Key { get; set; }
}
