/*
 * Full PC record: int combat and resistance stats, ushort HP and MaxHP, grade and level, byte
 * flags, favor data, and lists of skills, skins, enchant attributes and equip slots.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class PCInfo
    {
        public int ATK;
        public ulong CreateTime;
        public uint CurrentExp;
        public int DEF;
        /// <summary>
        /// Flags such as Destroyed, IsLock and IsFirstGainPC are held as bytes, not bools.
        /// </summary>
        public byte Destroyed;
        public int EVADE;
        public uint FavorPoint;
        public byte Grade;
        public ushort HP;
        public List<SkillInfo> HaveSkillList;
        public List<SkinInfo> HaveSkinList;
        public string Index;
        public byte IsFirstGainPC;
        public byte IsLock;
        public byte IsUseCoreslotRef;
        public ulong LastGiveFavorPointTime;
        public int Level;
        public int MaxEnchantCount;
        public ushort MaxHP;
        public List<PCEnchantAttrInfo> PCEnchantAttrInfoList;
        public List<PCEquipSlotInfo> PCEquipSlotList;
        /// <summary>
        /// Spelled PCId, as in PCSimpleInfo and SquadSlotInfo, while other types use PCID; LitJson
        /// matches JSON names to these exact field names.
        /// </summary>
        public ulong PCId;
        public int RESFIRE;
        public int RESICE;
        public int RESLIGHTNING;
        public string SetSkinKeyString;
        public int TURNSPEED;
    }
}
