/*
 * Compact PC record of grade, index string, level and PC ID.
 */
namespace LO_ClientNetwork
{
    public class PCSimpleInfo
    {
        public byte Grade;
        public string Index;
        public int Level;
        public ulong PCId;
    }
}
