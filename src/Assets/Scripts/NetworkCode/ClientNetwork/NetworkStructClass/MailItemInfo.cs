/*
 * Pairs an int item count with an item key string.
 */
namespace LO_ClientNetwork
{
    public class MailItemInfo
    {
        public int ItemCount;
        public string ItemKeyString;
    }
}
