/*
 * Result with a ulong version number and shop data held as one string.
 */
namespace LO_ClientNetwork
{
    public class ShopCheckVerResult : DefaultResult
    {
        public ulong NewVersion;
        public string ShopData;
    }
}
