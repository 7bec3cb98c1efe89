/*
 * Parses the response body into a PCEnchantResetResult and forwards its ErrorCode; a JsonException
 * is swallowed, keeping result and _errcode unchanged.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_PCENCHANT_RESET : WebResponseState
    {
        public PCEnchantResetResult result = new PCEnchantResetResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                // Lets nested ulong fields such as PCId and the item serials accept numbers
                // LitJson reads as long.
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<PCEnchantResetResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
