/*
 * Deserializes the response into an EquipMakingListResult and forwards its ErrorCode to the
 * caller; on malformed JSON nothing is changed.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_EQUIPMAKING_LIST : WebResponseState
    {
        public EquipMakingListResult result = new EquipMakingListResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                // Needed so ulong fields inside the nested making records, such as EndTime, accept
                // numbers LitJson reads as long.
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<EquipMakingListResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
