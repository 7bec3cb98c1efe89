/*
 * Serializable consumable row with name, description, image and drop text, a DropImg list, int
 * grade, subtype, IsExpire, IsGiftItem and ProductType fields, and a Usable_PC string.
 */
using System.Collections.Generic;

[System.Serializable]
public class Table_ItemConsumable
{
	public string Key { get; set; }
	public string ItemName { get; set; }
	public string ItemDesc { get; set; }
	public string ImgName { get; set; }
	public string DropDesc { get; set; }
	public List<string> DropImg { get; set; }
	public int ItemGrade { get; set; }
	public int ItemSubType { get; set; }
	public int IsExpire { get; set; }
	public int IsGiftItem { get; set; }
	public int ProductType { get; set; }
	public string Usable_PC { get; set; }
}
