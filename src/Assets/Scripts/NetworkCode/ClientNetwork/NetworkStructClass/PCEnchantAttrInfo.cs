/*
 * Record of a byte attribute type, a float value, a ushort count and a float exp.
 */
namespace LO_ClientNetwork
{
    public class PCEnchantAttrInfo
    {
        public byte AttrType;
        public float AttrValue;
        public ushort EnchantAfterCount;
        public float EnchantExp;
    }
}
