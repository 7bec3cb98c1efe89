// the cell of Panel_PcWarehouse's list (its prefab "UIPcWarehouse"): one android, as the squad inventory's cell shows it
public class UIPcWarehouse : UIInvenSquad
{
}
