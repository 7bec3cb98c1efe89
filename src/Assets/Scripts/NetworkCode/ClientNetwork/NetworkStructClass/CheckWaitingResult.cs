/*
 * Result with a ulong index and an int count; W2C_CHECK_WAITING deserializes it from JSON.
 */
namespace LO_ClientNetwork
{
    public class CheckWaitingResult : DefaultResult
    {
        public ulong WaitingIndex;
        public int WaitingPeopleCount;
    }
}
