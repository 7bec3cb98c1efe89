/*
 * Turns a web response body into an AttendanceListResult via LitJson and hands its ErrorCode back
 * through _errcode; a JsonException leaves both untouched.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_ATTENDANCE_LIST : WebResponseState
    {
        public AttendanceListResult result = new AttendanceListResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                // Lets JSON integers that LitJson reads as long fill ulong fields.
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<AttendanceListResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
