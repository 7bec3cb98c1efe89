/*
 * Parses the response text into a ShopCheckVerResult via LitJson and passes its ErrorCode out
 * through _errcode.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_SHOP_CHECK_VER : WebResponseState
    {
        public ShopCheckVerResult result = new ShopCheckVerResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                // If LitJson throws JsonException here, it is swallowed, and result stays the
                // instance made at construction or by an earlier Read.
                result = JsonMapper.ToObject<ShopCheckVerResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
