// one equipped item: its table and enchant level (for the stats)
public class EquippedItemMok
{
    public Table_ItemEquip TableItem { get; private set; }
    public int EnchantLevel { get; private set; }

    public EquippedItemMok(Table_ItemEquip tableItem, int enchantLevel)
    {
        TableItem = tableItem;
        EnchantLevel = enchantLevel;
    }
}
