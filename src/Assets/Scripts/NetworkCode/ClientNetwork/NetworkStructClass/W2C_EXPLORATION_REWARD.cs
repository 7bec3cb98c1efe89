/*
 * Parses the response text into an ExplorationRewardResult and copies its ErrorCode to _errcode; a
 * JsonException is caught and both keep their prior values.
 */
using LitJson;

namespace LO_ClientNetwork
{
    public class W2C_EXPLORATION_REWARD : WebResponseState
    {
        /// <summary>
        /// Initialized up front, so callers reading result after a failed parse get an empty
        /// instance, not null.
        /// </summary>
        public ExplorationRewardResult result = new ExplorationRewardResult();

        public override void Read(WebRequestState response, ref int _errcode)
        {
            try
            {
                JsonMapper.RegisterImporter<long, ulong>(System.Convert.ToUInt64);
                JsonMapper.RegisterImporter<uint, ulong>(System.Convert.ToUInt64);
                result = JsonMapper.ToObject<ExplorationRewardResult>(response.Text);
                _errcode = result.ErrorCode;
            }
            catch (JsonException)
            { }
        }
    }
}
