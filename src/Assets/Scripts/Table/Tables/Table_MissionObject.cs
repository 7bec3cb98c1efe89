/// <summary>
/// Serializable row holding a mission object string under a Key.
/// </summary>
[System.Serializable]
public class Table_MissionObject
{
	public string Key { get; set; }
	public string Mission_ObjectString { get; set; }
}
