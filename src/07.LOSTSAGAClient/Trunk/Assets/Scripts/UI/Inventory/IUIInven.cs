// what the inventory cells (PC, item) have in common
public interface IUIInven
{
}
