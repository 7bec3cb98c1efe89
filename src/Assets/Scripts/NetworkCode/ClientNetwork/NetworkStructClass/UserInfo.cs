/*
 * Account record: access token, exp and level, a nickname flag and name, master PC ID and squad
 * index, profile text, WID and a terms byte.
 */
namespace LO_ClientNetwork
{
    public class UserInfo
    {
        public string AccessToken;
        public int AccountExp;
        public int AccountLevel;
        public int IsChangeNickName;
        public ulong MasterPCID;
        public int MasterSquadIndex;
        public string NickName;
        public string ProfileText;
        public ulong WID;
        public byte AcceptTerms;
    }
}
