/// <summary>
/// Serializable row of int body, class and role types, grade and CoreLink, and three int resource
/// amounts.
/// </summary>
[System.Serializable]
public class Table_RequireResource
{
	public string Key { get; set; }
	public int ActorBodyType { get; set; }
	public int ActorClassType { get; set; }
	public int RoleType { get; set; }
	public int Grade { get; set; }
	public int CoreLink { get; set; }
	public int Metal { get; set; }
	public int Nutrient { get; set; }
	public int Power { get; set; }
}
