/*
 * Maps the JSON in a web response onto a ShopBuyWonPayloadResult and returns that result's
 * ErrorCode through the ref parameter.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_SHOP_BUY_WON_PAYLOAD : WebResponseState
    {
        public ShopBuyWonPayloadResult result = new ShopBuyWonPayloadResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                // Lets a JSON number that the reader yields as long or uint fill a ulong field;
                // Convert.ToUInt64 throws OverflowException for a negative value.
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<ShopBuyWonPayloadResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
