/// <summary>
/// Serializable skin row: a Key, a Skin_Equip_Char string, an index, name and description, an
/// unlock item key, and the same eleven asset-ID strings that Table_PC has.
/// </summary>
[System.Serializable]
public class Table_CharSkin
{
	public string Key { get; set; }
	public string Skin_Equip_Char { get; set; }
	public int Skin_Idx { get; set; }
	public string SkinName { get; set; }
	public string SkinDesc { get; set; }
	public string SkinUnlockItem { get; set; }
	public string PCModelID { get; set; }
	public string PCModelID_CH { get; set; }
	public string PCFullbodyID { get; set; }
	public string PCLongIMGID { get; set; }
	public string PCInvenIconID { get; set; }
	public string PCTbarIconID { get; set; }
	public string PCTbarIconID_CH { get; set; }
	public string PCETCIconID { get; set; }
	public string PCETCIconID_CH { get; set; }
	public string PC2DModelID { get; set; }
	public string PC2DModelID_Damage { get; set; }
}
