/*
 * Maps the response JSON onto an UnsetPCToSquadResult, storing it in result and copying its
 * ErrorCode into _errcode.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_UNSET_PC_TO_SQUAD : WebResponseState
    {
        public UnsetPCToSquadResult result = new UnsetPCToSquadResult();

        /// <summary>
        /// Only JsonException is caught, so any other exception thrown while mapping reaches the
        /// caller.
        /// </summary>
        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<UnsetPCToSquadResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
