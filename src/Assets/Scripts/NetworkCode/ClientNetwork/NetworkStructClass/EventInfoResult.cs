/*
 * Declares no fields of its own, so an instance carries only the inherited ErrorCode.
 */
namespace LO_ClientNetwork
{
    public class EventInfoResult : DefaultResult
    {
    }
}
