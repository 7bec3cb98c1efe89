/// <summary>
/// Serializable row made of a Key, four text fields and Is_SkinItem, which is stored as an int.
/// </summary>
[System.Serializable]
public class Table_ShopDesc
{
	public string Key { get; set; }
	public string ProductName { get; set; }
	public string NPCDescription { get; set; }
	public string SellItemIcon { get; set; }
	public int Is_SkinItem { get; set; }
}
