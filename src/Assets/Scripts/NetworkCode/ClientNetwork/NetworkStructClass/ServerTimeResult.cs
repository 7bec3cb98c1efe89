/*
 * Result carrying one byte weekday value.
 */
namespace LO_ClientNetwork
{
    public class ServerTimeResult : DefaultResult
    {
        public byte Weekday;
    }
}
