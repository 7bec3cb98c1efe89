/*
 * Result wrapping a single ExplorationInfo record under EnterInfo.
 */
namespace LO_ClientNetwork
{
    public class ExplorationEnterResult : DefaultResult
    {
        public ExplorationInfo EnterInfo;
    }
}
