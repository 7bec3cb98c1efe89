/*
 * Reads the response body into a FriendAcceptAllResult via LitJson and reports its ErrorCode;
 * malformed JSON is swallowed with no change to either value.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_FRIEND_ACCEPT_ALL : WebResponseState
    {
        public FriendAcceptAllResult result = new FriendAcceptAllResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                // The ulong list entries rely on the importers above when LitJson reads a value as
                // long.
                result = JsonMapper.ToObject<FriendAcceptAllResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
