/*
 * Pairs an ItemInfo with a byte update type.
 */
namespace LO_ClientNetwork
{
    public class UpdateItemInfo
    {
        public ItemInfo Info;
        public byte UpdateType;
    }
}
