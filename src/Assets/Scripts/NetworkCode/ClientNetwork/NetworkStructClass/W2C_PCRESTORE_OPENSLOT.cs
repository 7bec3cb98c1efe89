/*
 * Turns a web response body into a PCRestoreOpenSlotResult with LitJson and passes that result's
 * ErrorCode back to the caller through the ref argument.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_PCRESTORE_OPENSLOT : WebResponseState
    {
        public PCRestoreOpenSlotResult result = new PCRestoreOpenSlotResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                // Both importers are registered on the static JsonMapper on every call, so later
                // mappings anywhere else use them too.
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<PCRestoreOpenSlotResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
