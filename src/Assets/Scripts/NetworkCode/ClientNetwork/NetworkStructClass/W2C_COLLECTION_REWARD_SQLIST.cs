/*
 * Converts the response body into a CollectionRewardSqListResult with LitJson and returns its
 * ErrorCode via the ref argument; a JsonException is swallowed, leaving result and _errcode as
 * they were.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_COLLECTION_REWARD_SQLIST : WebResponseState
    {
        public CollectionRewardSqListResult result = new CollectionRewardSqListResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                // Assigned only when ToObject returns, so a parse failure keeps the previous
                // result object.
                result = JsonMapper.ToObject<CollectionRewardSqListResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
