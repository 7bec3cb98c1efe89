/// <summary>
/// Serializable row of three float ratios, for metal, nutrient and power, under a Key.
/// </summary>
[System.Serializable]
public class Table_EnchantCost
{
	public string Key { get; set; }
	public float EquipUpMetalRatio { get; set; }
	public float EquipUpNutrientRatio { get; set; }
	public float EquipUpPowerRatio { get; set; }
}
