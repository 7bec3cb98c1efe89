/*
 * Wraps a single skin key string.
 */
namespace LO_ClientNetwork
{
    public class SkinInfo
    {
        public string SkinKeyString;
    }
}
