/*
 * Deserializes the response into a ServerListResult and passes its ErrorCode back through
 * _errcode; on a JsonException, result and _errcode stay as they were.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_GET_SERVER_LIST : WebResponseState
    {
        public ServerListResult result = new ServerListResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                // Lets WaitingIndex, a ulong, accept a number that LitJson reads as long.
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<ServerListResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
