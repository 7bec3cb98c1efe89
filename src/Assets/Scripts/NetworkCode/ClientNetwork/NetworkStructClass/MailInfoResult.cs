/*
 * Result with uint normal and system mail counts; W2C_MAIL_INFO fills it from JSON.
 */
namespace LO_ClientNetwork
{
    public class MailInfoResult : DefaultResult
    {
        public uint NormalMailCount;
        public uint SystemMailCount;
    }
}
