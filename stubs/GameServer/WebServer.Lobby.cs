// Stand-in for the game web server's account actions (squads, equipment, making, mail, friends, quests, shop, ...).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class WebServer
{
    static readonly string[] Resources = { "Metal", "Nutrient", "Power" };

    // Making slot -> what comes out of it (PC template or item key), decided when the making starts.
    readonly Dictionary<(string, int), JToken> making = new();
    int madeCount;

    JObject Squad(int index) => a.Find("Squads", "SquadIndex", (ulong)index);

    JObject Gift(string key) => a.S["Rewards"]?[key] as JObject ?? new JObject();

    JObject Timed(JObject job)
    {
        job["StartTime"] = Account.Now;
        job["EndTime"] = Account.Now + a.WorkSeconds;
        return job;
    }

    JObject ByKey(string key) => a.Objects("Items").FirstOrDefault(i => (string)i["ItemKeyString"] == key);

    Reward UseItem(Reward reward, string key)
    {
        var item = ByKey(key);
        return item == null ? reward : reward.Use(item);
    }

    JObject StartMaking(string list, JObject r, JToken product)
    {
        var slot = a.Find(list, "SlotNo", U(r, "MakingSlot"));
        slot["Status"] = 1;
        making[(list, (int)slot["SlotNo"])] = product;
        return Timed(slot);
    }

    // The product of a making slot goes to the account; the slot is empty again.
    JObject FinishMaking(string list, JObject r, Reward reward)
    {
        var slot = a.Find(list, "SlotNo", U(r, "MakingSlot"));
        if (making.Remove((list, (int)slot["SlotNo"]), out var product))
        {
            if (product is JObject pc)
                reward.PC(a.NewPC(pc));
            else
                reward.Item((string)product, 1);
        }
        slot["Status"] = 0;
        slot["StartTime"] = slot["EndTime"] = 0;
        return Ok(new { RewardInfo = reward.Info(), SlotNo = (int)slot["SlotNo"] });
    }

    JToken NextOf(string list)
    {
        var all = a.List(list);
        return all.Count == 0 ? null : all[madeCount++ % all.Count];
    }

    JObject EquipSlot(JObject pc, int slotNo) => pc["PCEquipSlotList"].OfType<JObject>().FirstOrDefault(s => (int)s["SlotNo"] == slotNo);

    void Unequip(JObject pc, int slotNo)
    {
        var slot = EquipSlot(pc, slotNo);
        if (slot == null)
            return;
        var item = a.Item((ulong)slot["EquippedItemInfo"]["ItemSN"]);
        if (item != null)
            item["EquippedPCID"] = item["EquipSlot"] = 0;
        slot.Remove();
    }

    JObject Restored(JObject slot, Reward reward)
    {
        var pc = a.PC((ulong)slot["PCID"]);
        pc["HP"] = pc["MaxHP"];
        pc["Destroyed"] = 0;
        slot["PCID"] = slot["RegDate"] = slot["ExpireDate"] = 0;
        return Ok(new { HP = (int)pc["HP"], PCID = (ulong)pc["PCId"], RewardInfo = reward.Info(), SlotNo = (int)slot["SlotNo"] });
    }

    JArray Mails(int category) => a.List(category == 0 ? "NormalMail" : "SystemMail");

    JObject MailReward(IEnumerable<JObject> mails)
    {
        var reward = new Reward(a);
        var taken = mails.ToList();
        foreach (var mail in taken)
        {
            reward.From(mail);
            mail.Remove();
        }
        return Ok(new { RewardInfo = reward.Info(), RewardMailIndexList = taken.Select(m => (ulong)m["MailIndex"]) });
    }

    JObject QuestReward(IEnumerable<JObject> quests)
    {
        var reward = new Reward(a);
        var taken = quests.Where(q => (int)q["Status"] == 1).ToList();
        foreach (var quest in taken)
        {
            quest["Status"] = 2;
            reward.From(Gift((string)quest["QuestKeyString"]));
        }
        return Ok(new { NewQuestList = new JArray(), RewardInfo = reward.Info(), RewardQuestIdxList = taken.Select(q => (ulong)q["UID"]) });
    }

    JObject MoveFriend(ulong wid, string from, string to)
    {
        var friend = a.Find(from, "WID", wid);
        friend?.Remove();
        if (friend != null && to != null)
            a.List(to).Add(friend);
        return friend;
    }

    JObject Buy(JObject r, bool payCash)
    {
        string key = T(r, "BuyShopKeyString");
        var shop = a.Objects("Shop").FirstOrDefault(s => (string)s["Key"] == key);
        if (shop == null || (payCash && a.Currency("Cash") < (double)shop["CashCurrency"]))
            return Err(Fail);
        var reward = new Reward(a).Cost("Cash", payCash ? (long)(double)shop["CashCurrency"] : 0).From(Gift(key));
        var bought = a.Objects("ShopBuyInfo").FirstOrDefault(b => (string)b["ShopKeyString"] == key);
        if (bought == null)
            a.List("ShopBuyInfo").Add(bought = new JObject { ["BuyCount"] = 0, ["EndTime"] = 0, ["ShopItemType"] = (int)shop["ShopItemType"], ["ShopKeyString"] = key });
        bought["BuyCount"] = (int)bought["BuyCount"] + 1;
        return Ok(new { BuyShopKeyString = key, IsGacha = 0, RewardInfo = reward.Info(), ShopAddInfo = bought });
    }

    IEnumerable<KeyValuePair<string, Func<JObject, JObject>>> LobbyRoutes() => new Dictionary<string, Func<JObject, JObject>>
    {
        ["/getbattleserver"] = r => Ok(new { InstantKey = "standin-" + a.User["WID"], ServerIP = host, ServerPort = battlePort }),
        ["/friend_chatserver_info"] = r => Ok(new { FriendWID = U(r, "TargetWID"), ServerIP = host, ServerPort = chatPort }),
        ["/get_chatserverinfo"] = r => Ok(),
        ["/gmmsg"] = r => Ok(),
        ["/account_link"] = r => Ok(),

        ["/set_pc_to_squad"] = r =>
        {
            ulong pcid = U(r, "TargetPCID");
            var squad = Squad(I(r, "TargetSquadIndex"));
            var slots = (JArray)squad["SquadSlotList"];
            var target = slots[I(r, "TargetSlotNo")];
            ulong displaced = (ulong)target["PCId"];
            var from = a.Objects("Squads").FirstOrDefault(s => s["SquadSlotList"].Any(p => (ulong)p["PCId"] == pcid));
            if (from != null)
            {
                from["SquadSlotList"].First(p => (ulong)p["PCId"] == pcid)["PCId"] = displaced;
                if (from != squad && (ulong)from["LeaderPCID"] == pcid)
                    from["LeaderPCID"] = displaced;
            }
            target["PCId"] = pcid;
            if (I(r, "IsSetLeader") != 0 || (from != squad && (ulong)squad["LeaderPCID"] == displaced))
                squad["LeaderPCID"] = pcid;
            return Ok(new { UpdateSquadInfo = new[] { squad, from }.Where(s => s != null).Distinct() });
        },
        ["/unset_pc_to_squad"] = r =>
        {
            var squad = Squad(I(r, "TargetSquadIndex"));
            squad["SquadSlotList"][I(r, "TargetSlotNo")]["PCId"] = 0;
            if ((ulong)squad["LeaderPCID"] == U(r, "TargetPCID"))
                squad["LeaderPCID"] = 0;
            return Ok(new { PCID = U(r, "TargetPCID"), SlotNo = I(r, "TargetSlotNo"), SquadIndex = I(r, "TargetSquadIndex") });
        },
        ["/set_leader"] = r =>
        {
            Squad(I(r, "TargetSquadIndex"))["LeaderPCID"] = U(r, "LeaderPCID");
            return Ok(new { LeaderPCID = U(r, "LeaderPCID"), TargetSquadIndex = I(r, "TargetSquadIndex") });
        },
        ["/set_master_pc"] = r =>
        {
            a.User["MasterPCID"] = U(r, "TargetPCID");
            return Ok(new { MasterPCID = U(r, "TargetPCID") });
        },
        ["/set_profile_text"] = r =>
        {
            a.User["ProfileText"] = T(r, "ProfileText");
            return Ok(new { ProfileText = T(r, "ProfileText") });
        },

        ["/set_item_to_equip"] = r =>
        {
            var pc = a.PC(U(r, "TargetPCID"));
            var item = a.Item(U(r, "ItemSN"));
            int slotNo = I(r, "TargetEquipSlotNo");
            Unequip(pc, slotNo);
            item["EquippedPCID"] = pc["PCId"];
            item["EquipSlot"] = slotNo;
            ((JArray)pc["PCEquipSlotList"]).Add(new JObject { ["EquippedItemInfo"] = item.DeepClone(), ["SlotNo"] = slotNo });
            return Ok(new { ItemSN = (ulong)item["ItemSN"], TargetEquipSlotNo = slotNo, TargetPCID = (ulong)pc["PCId"] });
        },
        ["/unset_item_to_equip"] = r =>
        {
            var pc = a.PC(U(r, "TargetPCID"));
            ulong sn = (ulong?)EquipSlot(pc, I(r, "TargetEquipSlotNo"))?["EquippedItemInfo"]["ItemSN"] ?? 0;
            Unequip(pc, I(r, "TargetEquipSlotNo"));
            return Ok(new { ItemSN = sn, TargetPCID = U(r, "TargetPCID") });
        },
        ["/set_core_to_equip"] = r =>
        {
            var pc = a.PC(U(r, "TargetPCID"));
            int slotNo = I(r, "TargetCoreSlotNo");
            ((JArray)pc["PCEquipSlotList"]).Add(new JObject
            {
                ["EquippedItemInfo"] = new JObject { ["ItemSN"] = U(r, "CorePCID"), ["ItemType"] = 3, ["EquipSlot"] = slotNo },
                ["SlotNo"] = slotNo,
            });
            return Ok(new { CorePCID = U(r, "CorePCID"), TargetCoreSlotNo = slotNo, TargetPCID = U(r, "TargetPCID") });
        },
        ["/unset_core_to_equip"] = r =>
        {
            var pc = a.PC(U(r, "TargetPCID"));
            pc["PCEquipSlotList"].FirstOrDefault(s => (ulong)s["EquippedItemInfo"]["ItemSN"] == U(r, "CorePCID"))?.Remove();
            UseItem(new Reward(a), "Consumable_UnlockCore");
            return Ok(new { CorePCID = U(r, "CorePCID"), TargetPCID = U(r, "TargetPCID") });
        },

        ["/exploration_enter"] = r =>
        {
            var info = new JObject
            {
                ["EndTime"] = Account.Now + a.WorkSeconds, ["EnterTime"] = Account.Now,
                ["SquadIndex"] = I(r, "SquadIndex"), ["StageKeyString"] = T(r, "StageKeyString"), ["Status"] = 0,
            };
            a.List("Explorations").Add(info);
            return Ok(new { EnterInfo = info });
        },
        ["/exploration_reward"] = r =>
        {
            var info = a.Objects("Explorations").First(e => (string)e["StageKeyString"] == T(r, "StageKeyString"));
            info.Remove();
            var reward = new Reward(a).From(Gift(T(r, "StageKeyString")));
            return Ok(new { RewardInfo = reward.Info(), SquadIndex = (int)info["SquadIndex"], StageKeyString = T(r, "StageKeyString") });
        },
        ["/exploration_cancel"] = r =>
        {
            var info = a.Objects("Explorations").First(e => (string)e["StageKeyString"] == T(r, "StageKeyString"));
            info.Remove();
            return Ok(new { SquadIndex = (int)info["SquadIndex"], StageKeyString = T(r, "StageKeyString") });
        },

        ["/pcmaking_create"] = r =>
        {
            var reward = new Reward(a);
            foreach (var need in r["NeedResInfo"]?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
                reward.Cost(Resources[(int)need["CurrencyType"]], (int)need["Count"]);
            for (int n = I(r, "SpecialModuleItemCount"); n > 0; n--)
                UseItem(reward, "Special_Module");
            var slot = StartMaking("PCMaking", r, NextOf("MakingPCs"));
            slot["MakingType"] = I(r, "CreateType");
            return Ok(new { IngInfo = slot, RewardInfo = reward.Info() });
        },
        ["/pcmaking_robot_create"] = r =>
        {
            var slot = StartMaking("PCMaking", r, a.S["Robots"]?[T(r, "PCMakingRobotKeyString")]);
            return Ok(new { IngInfo = slot, RewardInfo = new Reward(a).Info() });
        },
        ["/pcmaking_result"] = r => FinishMaking("PCMaking", r, new Reward(a)),
        ["/pcmaking_useitem"] = r => FinishMaking("PCMaking", r, UseItem(new Reward(a), "Consumable_FastMaking")),
        ["/equipmaking_create"] = r =>
        {
            var reward = new Reward(a);
            foreach (var name in Resources)
                reward.Cost(name, I(r, name));
            var slot = StartMaking("EquipMaking", r, NextOf("MakingItems"));
            return Ok(new { IngInfo = slot, RewardInfo = reward.Info() });
        },
        ["/equipmaking_result"] = r => FinishMaking("EquipMaking", r, new Reward(a)),
        ["/equipmaking_useitem"] = r => FinishMaking("EquipMaking", r, UseItem(new Reward(a), "Consumable_FastMaking")),

        ["/enchant"] = r =>
        {
            var item = a.Item((ulong)r["TargetItem"]["ItemSN"]);
            var reward = new Reward(a);
            foreach (var need in r["NeedItems"]?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
            {
                var used = a.Item((ulong)need["ItemSN"]);
                if (used != null)
                    reward.Use(used, (int)used["ItemType"] >= 4 ? Math.Max(1, (int?)need["StackCount"] ?? 1) : (int)used["StackCount"]);
                item["EnchantPoint"] = (uint)item["EnchantPoint"] + 10;
            }
            item["EnchantLevel"] = (int)item["EnchantLevel"] + 1;
            foreach (var copy in a.Objects("PCs").SelectMany(p => p["PCEquipSlotList"]).Select(s => s["EquippedItemInfo"]).Where(i => (ulong)i["ItemSN"] == (ulong)item["ItemSN"]))
            {
                copy["EnchantLevel"] = item["EnchantLevel"];
                copy["EnchantPoint"] = item["EnchantPoint"];
            }
            return Ok(new { EnchantLevel = (int)item["EnchantLevel"], EnchantPoint = (uint)item["EnchantPoint"], ItemSN = (ulong)item["ItemSN"], RewardInfo = reward.Info() });
        },
        ["/pc_enchant"] = r =>
        {
            var removed = r["NeedPCIDList"]?.Select(t => (ulong)t).ToList() ?? new List<ulong>();
            removed.ForEach(a.RemovePC);
            return Ok(new { Info = a.PC(U(r, "TargetPCID")), RemovePCIDList = removed });
        },
        ["/pc_enchant_reset"] = r =>
        {
            var pc = a.PC(U(r, "TargetPCID"));
            pc["PCEnchantAttrInfoList"] = new JArray();
            var item = ByKey("Consumable_EnchantInit");
            var update = item == null ? null : a.Use(item, 1);
            return Ok(new { Info = pc, ItemInfo = update });
        },

        ["/mail_list"] = r => Ok(new { MailList = Account.Page(Mails(I(r, "MainCategory")), By("MailIndex"), First(r), U(r, "LastMailIndex"), I(r, "Offset")) }),
        ["/mail_reward"] = r => MailReward(a.Objects("NormalMail").Concat(a.Objects("SystemMail")).Where(m => (ulong)m["MailIndex"] == U(r, "MailIndex"))),
        ["/mail_reward_all"] = r =>
        {
            var mails = Mails(I(r, "MainCategory")).OfType<JObject>().ToList();
            int start = Math.Max(0, mails.FindIndex(m => (ulong)m["MailIndex"] == U(r, "StartMailIndex")));
            return MailReward(mails.Skip(start).Take(I(r, "Offset") > 0 ? I(r, "Offset") : mails.Count));
        },

        ["/pcrestore_add"] = r =>
        {
            var slot = a.Find("RestoreSlots", "SlotNo", U(r, "TargetSlotNo"));
            slot["PCID"] = U(r, "PCID");
            slot["RegDate"] = Account.Now;
            slot["ExpireDate"] = Account.Now + a.WorkSeconds;
            return Ok(new { RegInfo = slot, RewardInfo = new Reward(a).Info() });
        },
        ["/pcrestore_useitem"] = r => Restored(a.Find("RestoreSlots", "SlotNo", U(r, "TargetSlotNo")), UseItem(new Reward(a), "Consumable_FastRestore")),
        ["/pcrestore_checksuccess"] = r =>
        {
            var slot = a.Find("RestoreSlots", "SlotNo", U(r, "SlotNo"));
            return (ulong)slot["PCID"] == 0 || (ulong)slot["ExpireDate"] > Account.Now ? Err(Fail) : Restored(slot, new Reward(a));
        },
        ["/pcrestore_openslot"] = r =>
        {
            a.Find("RestoreSlots", "SlotNo", U(r, "SlotNo"))["SlotState"] = 1;
            UseItem(new Reward(a), "Consumable_RestoreSlot");
            return Ok(new { SlotNo = I(r, "SlotNo") });
        },

        ["/disassemble_pc"] = r =>
        {
            var removed = r["PCInfoList"]?.Select(p => (ulong)p["PCId"]).ToList() ?? new List<ulong>();
            var reward = new Reward(a);
            foreach (ulong id in removed)
            {
                int grade = (int?)a.PC(id)?["Grade"] ?? 2;
                a.RemovePC(id);
                reward.Currency("Metal", 10 * grade).Currency("Nutrient", 5 * grade).Currency("Power", 5 * grade).Item("Normal_Module", 1);
            }
            return Ok(new { RemovePCIDList = removed, RewardInfo = reward.Info() });
        },
        ["/disassemble_item"] = r =>
        {
            var removed = r["ItemInfoList"]?.Select(i => (ulong)i["ItemSN"]).ToList() ?? new List<ulong>();
            var reward = new Reward(a);
            foreach (ulong sn in removed)
            {
                a.Item(sn)?.Remove();
                reward.Currency("Metal", 10).Item("Normal_Module", 1);
            }
            return Ok(new { RemoveItemSNList = removed, RewardInfo = reward.Info() });
        },

        ["/story_get"] = r =>
        {
            var got = r["StoryIndexList"]?.Select(t => (int)t).Where(n => !a.List("StoryIng").Any(s => (int)s == n)).ToList() ?? new List<int>();
            foreach (int n in got)
            {
                a.List("StoryIng").Add(n);
                a.List("StoryRead").Add(0);
            }
            return Ok(new { StoryIdxList = got });
        },
        ["/story_read"] = r =>
        {
            int i = a.List("StoryIng").Select(s => (int)s).ToList().IndexOf(I(r, "ReadStoryIndex"));
            if (i >= 0)
                a.List("StoryRead")[i] = 1;
            return Ok();
        },
        ["/story_complete"] = r =>
        {
            var done = r["StoryIndexList"]?.Select(t => (int)t).ToList() ?? new List<int>();
            foreach (int n in done)
            {
                int i = a.List("StoryIng").Select(s => (int)s).ToList().IndexOf(n);
                if (i >= 0)
                {
                    a.List("StoryIng").RemoveAt(i);
                    a.List("StoryRead").RemoveAt(i);
                }
                a.List("StorySuccess").Add(n);
            }
            return Ok(new { StoryIdxList = done });
        },

        ["/friend_search"] = r =>
        {
            var found = KnownAccounts().FirstOrDefault(f => I(r, "SearchType") == 0 ? (ulong)f["WID"] == U(r, "TargetWid") : (string)f["NickName"] == T(r, "TargetNickName"));
            return found == null ? Err(Fail) : Ok(new { Info = found });
        },
        ["/friend_findlist"] = r => Ok(new { FindFriendList = a.List("Others") }),
        ["/friend_invite"] = r =>
        {
            var target = KnownAccounts().FirstOrDefault(f => (ulong)f["WID"] == U(r, "TargetWID"));
            return target == null ? Err(Fail) : Ok(new { InviteInfo = target });
        },
        ["/friend_accept"] = r =>
        {
            var friend = MoveFriend(U(r, "TargetWID"), "FriendRecv", "Friends");
            return friend == null ? Err(Fail) : Ok(new { AcceptFriendInfo = friend });
        },
        ["/friend_accept_all"] = r =>
        {
            var wids = a.Objects("FriendRecv").Select(f => (ulong)f["WID"]).ToList();
            wids.ForEach(w => MoveFriend(w, "FriendRecv", "Friends"));
            return Ok(new { FriendWidList = wids });
        },
        ["/friend_deny"] = r =>
        {
            MoveFriend(U(r, "TargetWID"), "FriendRecv", "Others");
            return Ok(new { RemoveFriendWID = U(r, "TargetWID") });
        },
        ["/friend_deny_all"] = r =>
        {
            a.Objects("FriendRecv").Select(f => (ulong)f["WID"]).ToList().ForEach(w => MoveFriend(w, "FriendRecv", "Others"));
            return Ok();
        },
        ["/friend_remove"] = r =>
        {
            MoveFriend(U(r, "TargetWID"), "Friends", "Others");
            return Ok(new { RemoveFriendWID = U(r, "TargetWID") });
        },
        ["/give_favorpoint"] = r =>
        {
            var pc = a.PC(U(r, "TargetPCID"));
            pc["FavorPoint"] = (uint)pc["FavorPoint"] + 100;
            pc["LastGiveFavorPointTime"] = Account.Now;
            a.List("FavorPCList").FirstOrDefault(t => (ulong)t == (ulong)pc["PCId"])?.Remove();
            return Ok(new { CurrentFavorPoint = (uint)pc["FavorPoint"], TargetPCID = (ulong)pc["PCId"] });
        },
        ["/gift"] = r =>
        {
            var pc = a.PC(U(r, "TargetPCID"));
            var item = ByKey(T(r, "GiveItemKeyString"));
            uint count = (uint)Math.Min(U(r, "GiveItemCount"), (ulong)((int?)item?["StackCount"] ?? 0));
            var reward = new Reward(a);
            if (count > 0)
            {
                reward.Use(item, (int)count).Favor((ulong)pc["PCId"], 100 * count);
                pc["FavorPoint"] = (uint)pc["FavorPoint"] + 100 * count;
            }
            return Ok(new { RewardInfo = reward.Info(), TargetPCID = (ulong)pc["PCId"] });
        },
        ["/setskin"] = r =>
        {
            a.PC(U(r, "TargetPCID"))["SetSkinKeyString"] = T(r, "SkinKeyString");
            return Ok(new { ApplyPCID = U(r, "TargetPCID"), ApplySkinKeyString = T(r, "SkinKeyString") });
        },
        ["/pc_lock"] = r =>
        {
            a.PC(U(r, "Pcid"))["IsLock"] = I(r, "ChangeState");
            return Ok(new { Pcid = U(r, "Pcid"), State = I(r, "ChangeState") });
        },
        ["/item_lock"] = r =>
        {
            a.Item(U(r, "ItemSN"))["IsLock"] = I(r, "ChangeState");
            return Ok(new { ItemSN = U(r, "ItemSN"), State = I(r, "ChangeState") });
        },
        ["/item_remove"] = r =>
        {
            var item = a.Item(U(r, "ItemSN"));
            a.Use(item, I(r, "RemoveCount"));
            return Ok(new { ItemSN = U(r, "ItemSN"), StackCount = (int)item["StackCount"] });
        },

        ["/quest_reward"] = r => QuestReward(a.Objects("Quests").Where(q => (ulong)q["UID"] == U(r, "QuestUID"))),
        ["/quest_reward_all"] = r => QuestReward(Quests(I(r, "QuestType"))),
        ["/quest_update"] = r => Ok(new { QuestList = a.List("Quests") }),
        ["/collection_reward"] = r =>
        {
            string troop = T(r, "TroopKeyString");
            var squadIndex = a.S["TroopSquadIndex"]?[troop];
            if (squadIndex == null || a.List("CollectionRewardSq").Any(s => (int)s == (int)squadIndex))
                return Err(Fail);
            a.List("CollectionRewardSq").Add(squadIndex);
            return Ok(new { RewardInfo = new Reward(a).From(Gift(troop)).Info(), TroopKeyString = troop });
        },

        ["/research_begin"] = r =>
        {
            var info = Timed(new JObject { ["EffectValue"] = "", ["ResearchKeyString"] = T(r, "ResearchKeyString"), ["ResultType"] = 0, ["Status"] = 0, ["UID"] = a.NewId() });
            a.List("Research").Add(info);
            return Ok(new { NewInfo = info, RewardInfo = new Reward(a).Info() });
        },
        ["/research_cancel"] = r =>
        {
            a.Find("Research", "UID", U(r, "ResearchUID"))?.Remove();
            return Ok(new { UID = U(r, "ResearchUID") });
        },
        ["/research_update"] = r =>
        {
            var done = a.Objects("Research").Where(j => (int)j["Status"] == 0 && (ulong)j["EndTime"] <= Account.Now).ToList();
            done.ForEach(j => j["Status"] = 1);
            return Ok(new { UpdateResearchList = done });
        },
        ["/research_useitem"] = r =>
        {
            var info = a.Find("Research", "UID", U(r, "ResearchUID"));
            info["Status"] = 1;
            info["EndTime"] = Account.Now;
            return Ok(new { RewardInfo = UseItem(new Reward(a), "Consumable_InsResearch").Info(), SuccessInfo = info });
        },

        ["/check_attendance"] = r =>
        {
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            var reward = new Reward(a);
            var list = new JArray();
            if ((string)a.S["AttendanceDate"] != today)
            {
                a.S["AttendanceDate"] = today;
                foreach (var entry in a.Objects("Attendance"))
                {
                    entry["RewardDayCount"] = (int)entry["RewardDayCount"] + 1;
                    reward.From(Gift("Attendance_" + entry["Type"] + "_" + entry["RewardDayCount"]));
                    list.Add(entry);
                }
            }
            return Ok(new { RewardInfo = reward.Info(), RewardList = list });
        },
        ["/get_attendance"] = r =>
        {
            var entry = a.Objects("Attendance").FirstOrDefault(e => (int)e["Type"] == I(r, "AttendanceType"));
            return entry == null ? Err(Fail) : Ok(new { AttendanceType = (int)entry["Type"], RewardDayCount = (int)entry["RewardDayCount"], RewardMonth = (int)entry["RewardMonth"], RewardYear = (int)entry["RewardYear"] });
        },
        ["/use_coupon"] = r =>
        {
            var gift = a.S["Rewards"]?["Coupon_" + T(r, "CouponNo")] as JObject;
            if (gift == null)
                return Err(Fail);
            gift.Parent.Remove();
            return Ok(new { RewardInfo = new Reward(a).From(gift).Info() });
        },
        ["/shop_buy_cash"] = r => Buy(r, true),
        ["/shop_buy_won"] = r => Buy(r, false),
        ["/onestore_buyshop"] = r => Buy(r, false),
        ["/shop_buy_won_payload"] = r => Ok(new { PayloadCode = "standin-" + T(r, "ProductID") }),
    };
}
