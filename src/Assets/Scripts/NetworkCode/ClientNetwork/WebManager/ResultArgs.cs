/*
 * Carries a WebStatusCode that anyone can read but only the constructor can set.
 */
namespace LO_ClientNetwork
{
    public class ResultArgs
    {
        public WebStatusCode statusCode { get; private set; }

        public ResultArgs(WebStatusCode statusCode, string message)
        {
            this.statusCode = statusCode;
        }
    }

}
