/*
 * Plain field holder for reward data: Add and Curr amounts as uint, two account levels as int, and
 * lists of rewarded or updated entries.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class WebGiveRewardInfo
    {
        public uint AddAccountExp;
        public uint AddCash;
        public uint AddMetal;
        public uint AddNutrient;
        public uint AddPower;
        public int BeforAccountLevel;
        public uint CurrAccountExp;
        public uint CurrCash;
        public uint CurrCoin;
        public uint CurrMetal;
        public uint CurrNutrient;
        public uint CurrPower;
        public uint CurrTriningTicket;
        public int CurrentAccountLevel;
        /// <summary>
        /// None of the lists has an initialiser, so each is null unless deserialisation assigns it,
        /// and readers must check before iterating.
        /// </summary>
        public List<FavorRewardInfo> FavorRewardList;
        public List<InvenExtendInfo> InvenExtendList;
        public List<UpdateItemInfo> ItemRewardList;
        public List<PCInfo> PCRewardList;
        public List<string> PCSkinKeyList;
        public List<PCInfo> PCUpdateList;
        public List<UpdatePCSkillInfo> UpdateSkillUpList;
    }
}
