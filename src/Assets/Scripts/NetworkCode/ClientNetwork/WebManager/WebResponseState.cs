/*
 * Base for typed server replies whose Read parses a WebRequestState and reports an error code.
 */
namespace LO_ClientNetwork
{
    public abstract class WebResponseState
    {
        public WebStatusCode statusCode { get; set; }
        public WebRequestState response { get; set; }

        public abstract void Read(WebRequestState response, ref int _errcode);
    }

}
