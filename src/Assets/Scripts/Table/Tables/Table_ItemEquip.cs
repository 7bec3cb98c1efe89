/// <summary>
/// Serializable equipment row with text and image, int grade and type, class and role limits, a
/// PCLimit string, a float EnchantUpgRate, an Enchant_Exclusive int, and one attribute type with a
/// double value.
/// </summary>
[System.Serializable]
public class Table_ItemEquip
{
	public string Key { get; set; }
	public string ItemName { get; set; }
	public string ItemDesc { get; set; }
	public string ItemDesc_Detail { get; set; }
	public string ImgName { get; set; }
	public int ItemGrade { get; set; }
	public int ItemType { get; set; }
	public int ClassLimit { get; set; }
	public int RoleLimit { get; set; }
	public string PCLimit { get; set; }
	public float EnchantUpgRate { get; set; }
	public int Enchant_Exclusive { get; set; }
	public int AttrType { get; set; }
	public double AttrValue { get; set; }
}
