/// <summary>
/// Serializable row with int class and role types and four float costs: metal, nutrient, power and
/// time.
/// </summary>
[System.Serializable]
public class Table_PCRestore
{
	public string Key { get; set; }
	public int ActorClassType { get; set; }
	public int RoleType { get; set; }
	public float MetalCost { get; set; }
	public float NutrientCost { get; set; }
	public float PowerCost { get; set; }
	public float TimeCost { get; set; }
}
