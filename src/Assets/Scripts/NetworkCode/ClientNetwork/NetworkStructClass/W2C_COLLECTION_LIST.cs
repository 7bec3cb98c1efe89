/*
 * Reads the response text into a CollectionListResult and reports its ErrorCode through _errcode;
 * malformed JSON is caught and the earlier values stay.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_COLLECTION_LIST : WebResponseState
    {
        public CollectionListResult result = new CollectionListResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<CollectionListResult>(response.Text);
                // Reached only after parsing succeeds, so _errcode gets the parsed ErrorCode,
                // never a half-read one.
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
