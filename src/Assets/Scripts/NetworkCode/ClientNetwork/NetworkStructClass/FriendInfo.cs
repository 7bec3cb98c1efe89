/*
 * Record with a byte level, uint power, two ulong times, key and text strings, an int squad index,
 * a PCSimpleInfo list and a ulong WID.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class FriendInfo
    {
        public byte AccountLevel;
        public uint BattlePower;
        public ulong LastConnectTime;
        public ulong LastUseTime;
        public string MasterPCKeyString;
        public string NickName;
        public string ProfileText;
        public List<PCSimpleInfo> SquadInPCList;
        public int SquadIndex;
        public ulong WID;
    }
}
