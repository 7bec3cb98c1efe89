/*
 * Decodes the response text as JSON into a SetMasterSquadResult and copies its ErrorCode out
 * through _errcode.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_SET_MASTER_SQUAD : WebResponseState
    {
        public SetMasterSquadResult result = new SetMasterSquadResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                // On a JsonException this assignment and the next are skipped, so result keeps its
                // earlier value and _errcode stays as the caller passed it.
                result = JsonMapper.ToObject<SetMasterSquadResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
