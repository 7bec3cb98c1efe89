/*
 * Pairs a mission key string with a byte success flag.
 */
namespace LO_ClientNetwork
{
    public class MissionInfo
    {
        public string MissionKeyString;
        public byte SuccessYN;
    }
}
