/*
 * Result with shop data held as one string and a ulong version.
 */
namespace LO_ClientNetwork
{
    public class ShopDataResult : DefaultResult
    {
        public string ShopData;
        public ulong Version;
    }
}
