/*
 * Result carrying one profile text string.
 */
namespace LO_ClientNetwork
{
    public class SetProfileTextResult : DefaultResult
    {
        public string ProfileText;
    }
}
