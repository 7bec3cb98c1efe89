/// <summary>
/// Serializable row with an item name, a description and an image name.
/// </summary>
[System.Serializable]
public class Table_ItemMaterial
{
	public string Key { get; set; }
	public string ItemName { get; set; }
	public string ItemDesc { get; set; }
	public string ImgName { get; set; }
}
