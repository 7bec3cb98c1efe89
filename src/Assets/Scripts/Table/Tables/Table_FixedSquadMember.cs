/// <summary>
/// Holds only a string Key and is serializable like the other table rows.
/// </summary>
[System.Serializable]
public class Table_FixedSquadMember
{
	public string Key { get; set; }
}
