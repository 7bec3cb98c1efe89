/*
 * Aliases the C2W exploration-enter packet id as a uint event constant.
 */
namespace LO_ClientNetwork
{
    public static class EVENT_LIST
    {
        public const uint EV_PACKET_EXPLORATION_ENTER = (uint)C2W.C2W_EXPLORATION_ENTER;
    }
}
