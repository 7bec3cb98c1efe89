/*
 * Base result type whose ErrorCode every class here extending DefaultResult inherits; the W2C
 * readers copy it into their caller's error code.
 */
namespace LO_ClientNetwork
{
    public class DefaultResult
    {
        public int ErrorCode;
    }
}
