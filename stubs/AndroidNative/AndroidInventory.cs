// Stand-in for Android Native's AndroidInventory: the store's products and which of them are owned (none, billing answering unpaid).
using System.Collections.Generic;

public class AndroidInventory
{
    public List<GoogleProductTemplate> Products { get; } = new List<GoogleProductTemplate>();

    public bool IsProductPurchased(string SKU) => false;
}
