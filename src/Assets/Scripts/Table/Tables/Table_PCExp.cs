/// <summary>
/// Serializable row with int Level, Grade and NeedExp under a Key.
/// </summary>
[System.Serializable]
public class Table_PCExp
{
	public string Key { get; set; }
	public int Level { get; set; }
	public int Grade { get; set; }
	public int NeedExp { get; set; }
}
