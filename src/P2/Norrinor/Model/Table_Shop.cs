/*
 * One row of the shop table, filled from JSON by LoShopTableManager. The property names must match
 * the JSON field names, because LitJson maps values onto the public setters by name.
 */
using LO_JsonReader;
using LitJson;

[System.Serializable]
public class Table_Shop
{
	public string Key { get; set; }
	public int ProductType { get; set; }
	public int GachaType { get; set; }
	public int IsSale { get; set; }
	public int MoneyType { get; set; }
	public double CashCurrency { get; set; }
	public double KRW { get; set; }
	public double USD { get; set; }
	public string BillingID { get; set; }
	public int Recommendation { get; set; }
	public string SellItemKeyString { get; set; }
	public string ShopDescKeyString { get; set; }
	public int ShopItemType { get; set; }
	public int DurationValue { get; set; }
	public int LimitType { get; set; }
	public int LimitValue { get; set; }

	/// <summary>
	/// JsonMapper.ToObject&lt;Table_Shop&gt; needs this parameterless constructor to create the row
	/// before it sets each property.
	/// </summary>
	public Table_Shop() { }
	/// <summary>
	/// Sets every column in one call, in the same order as the properties above.
	/// </summary>
	public Table_Shop(string Key, int ProductType, int GachaType, int IsSale, int MoneyType, double CashCurrency, double KRW, double USD, string BillingID, int Recommendation, string SellItemKeyString, string ShopDescKeyString, int ShopItemType, int DurationValue, int LimitType, int LimitValue)
	{
		this.Key = Key;
		this.ProductType = ProductType;
		this.GachaType = GachaType;
		this.IsSale = IsSale;
		this.MoneyType = MoneyType;
		this.CashCurrency = CashCurrency;
		this.KRW = KRW;
		this.USD = USD;
		this.BillingID = BillingID;
		this.Recommendation = Recommendation;
		this.SellItemKeyString = SellItemKeyString;
		this.ShopDescKeyString = ShopDescKeyString;
		this.ShopItemType = ShopItemType;
		this.DurationValue = DurationValue;
		this.LimitType = LimitType;
		this.LimitValue = LimitValue;
	}
}
