/*
 * Pairs an int count with a byte inventory category.
 */
namespace LO_ClientNetwork
{
    public class InvenMaxSlotInfo
    {
        public int Count;
        public byte InvenCategory;
    }
}
