/*
 * Parses the response into a CheckWaitingResult with LitJson and passes its ErrorCode out; on a
 * JsonException, result and _errcode keep their earlier values.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_CHECK_WAITING : WebResponseState
    {
        public CheckWaitingResult result = new CheckWaitingResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                // Covers numbers LitJson reads as long, which it would not otherwise assign to a
                // ulong field such as WaitingIndex.
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<CheckWaitingResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
