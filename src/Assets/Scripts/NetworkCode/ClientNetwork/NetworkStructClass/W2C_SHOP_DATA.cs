/*
 * Reads a ShopDataResult from the JSON response body and hands its ErrorCode to the caller; a
 * JsonException leaves both result and _errcode untouched.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_SHOP_DATA : WebResponseState
    {
        public ShopDataResult result = new ShopDataResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<ShopDataResult>(response.Text);
                // Runs only after a successful mapping.
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
