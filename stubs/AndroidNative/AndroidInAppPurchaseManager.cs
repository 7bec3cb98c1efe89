// Stand-in for Android Native's AndroidInAppPurchaseManager (Google Play billing): billing answers unpaid, so nothing is ever owned.
public class AndroidInAppPurchaseManager
{
    public static AndroidInAppPurchaseManager Client { get; } = new AndroidInAppPurchaseManager();

    public AndroidInventory Inventory { get; } = new AndroidInventory();

    public void Consume(string SKU) => Inventory.Products.RemoveAll(p => p.SKU == SKU);
}
