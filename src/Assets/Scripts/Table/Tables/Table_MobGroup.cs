/// <summary>
/// Serializable row with nothing but a string Key.
/// </summary>
[System.Serializable]
public class Table_MobGroup
{
	public string Key { get; set; }
}
