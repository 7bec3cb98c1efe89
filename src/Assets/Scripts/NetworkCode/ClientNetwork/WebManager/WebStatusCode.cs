/*
 * Maps HTTP 200 to OK; no other status has a name here.
 */
namespace LO_ClientNetwork
{
    public enum WebStatusCode
    {
        OK = 200,
    }

}
