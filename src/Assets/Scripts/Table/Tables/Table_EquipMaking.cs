/// <summary>
/// Serializable row that defines only a string Key.
/// </summary>
[System.Serializable]
public class Table_EquipMaking
{
	public string Key { get; set; }
}
