/// <summary>
/// String keys for UI panel prefabs. Each constant's value is the same text as its name, so a key
/// written in code matches the lookup string.
/// </summary>
public static class PREFAB_KEY
{
	/// <summary>
	/// Adding a panel means adding a constant whose value exactly equals the prefab name.
	/// </summary>
	public const string Panel_Attendance = "Panel_Attendance";
	public const string Panel_CharacterBook = "Panel_CharacterBook";
	public const string Panel_Coupon = "Panel_Coupon";
	public const string Panel_Event = "Panel_Event";
	public const string Panel_Friend = "Panel_Friend";
	public const string Panel_GameModeMenu = "Panel_GameModeMenu";
	public const string Panel_ItemInventory = "Panel_ItemInventory";
	public const string Panel_Mail = "Panel_Mail";
	public const string Panel_MaterialWarehouse = "Panel_MaterialWarehouse";
	public const string Panel_Notice = "Panel_Notice";
	public const string Panel_PcWarehouse = "Panel_PcWarehouse";
	public const string Panel_Profile = "Panel_Profile";
	public const string Panel_Quest = "Panel_Quest";
	public const string Panel_ResearchLab = "Panel_ResearchLab";
	public const string Panel_Setting = "Panel_Setting";
	public const string Panel_Shop = "Panel_Shop";
}
