/*
 * Turns the response text into a MailInfoResult with LitJson and copies its ErrorCode to the
 * caller; malformed JSON is caught, leaving the earlier values.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_MAIL_INFO : WebResponseState
    {
        public MailInfoResult result = new MailInfoResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<MailInfoResult>(response.Text);
                // Set only after a successful parse, so a failure leaves the caller's error code
                // untouched.
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
