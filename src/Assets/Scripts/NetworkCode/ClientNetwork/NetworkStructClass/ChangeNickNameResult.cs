/*
 * Result holding one nickname string; W2C_CHANGE_NICKNAME fills it from JSON response text.
 */
namespace LO_ClientNetwork
{
    public class ChangeNickNameResult : DefaultResult
    {
        public string NickName;
    }
}
