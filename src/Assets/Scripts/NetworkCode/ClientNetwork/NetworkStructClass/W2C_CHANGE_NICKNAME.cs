/*
 * Deserializes the response text into a ChangeNickNameResult and copies its ErrorCode to the
 * caller; malformed JSON is swallowed, keeping the prior values.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_CHANGE_NICKNAME : WebResponseState
    {
        /// <summary>
        /// Starts non-null, so a failed Read still leaves an object in place.
        /// </summary>
        public ChangeNickNameResult result = new ChangeNickNameResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<ChangeNickNameResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
