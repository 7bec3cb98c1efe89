/*
 * Status codes that WebManager checks; any value other than OK (200) is treated as a failure.
 */
namespace LO_ClientNetwork
{
    public enum WebStatusCode
    {
        NO_RESPONSE = 0,
        OK = 200,
    }

}
