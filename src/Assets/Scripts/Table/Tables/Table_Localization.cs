/// <summary>
/// Serializable class defining only the string Key property.
/// </summary>
[System.Serializable]
public class Table_Localization
{
	public string Key { get; set; }
}
