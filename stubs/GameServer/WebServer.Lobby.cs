// Stand-in for the game web server's account actions (squads, equipment, making, mail, friends, quests, shop, ...).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class WebServer
{
    static readonly string[] Resources = { "Metal", "Nutrient", "Power" };
    const int EnchantCostDown = 9, RepairCostDown = 10, ResourceSearchUp = 12;

    // Making slot -> what comes out of it (PC template or item key), decided when the making starts.
    readonly Dictionary<(string, int), JToken> making = new();
    int madeCount;

    // Payload codes handed out for real-money purchases -> the billing product id each is for.
    readonly Dictionary<string, string> payloads = new();

    JObject Squad(int index) => a.Find("Squads", "SquadIndex", (ulong)index);

    JObject Gift(string key) => a.State["Rewards"]?[key] as JObject ?? new JObject();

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

    // The resources and items a request costs, taken together; null (nothing taken) when the account lacks any of them.
    Reward Charge(long metal, long nutrient, long power, params (string Key, int Count)[] items)
    {
        if (a.Currency("Metal") < metal || a.Currency("Nutrient") < nutrient || a.Currency("Power") < power
            || items.Any(i => i.Count > 0 && ((int?)ByKey(i.Key)?["StackCount"] ?? 0) < i.Count))
            return null;
        var reward = new Reward(a).Cost("Metal", metal).Cost("Nutrient", nutrient).Cost("Power", power);
        foreach (var (key, count) in items.Where(i => i.Count > 0))
            reward.Use(ByKey(key), count);
        return reward;
    }

    // A table row's NeedItemKeyString/NeedItemCount pairs.
    static (string, int)[] Needs(JObject row) => row["NeedItemKeyString"].Zip(row["NeedItemCount"], (k, c) => ((string)k, (int)c)).ToArray();

    // A making starts in a ready slot once its costs are taken; the client's creator reads ErrorCode 2 as "not enough making materials".
    JObject StartMaking(string list, JObject r, JToken product, Func<Reward> charge)
    {
        var slot = a.Find(list, "SlotNo", U(r, "MakingSlot"));
        if (slot == null || (int)slot["Status"] != 0)
            return Err(Fail);
        var reward = charge();
        if (reward == null)
            return Err(2);
        slot["Status"] = 1;
        if (list == "PCMaking")
            slot["MakingType"] = I(r, "CreateType");
        making[(list, (int)slot["SlotNo"])] = product;
        return Ok(new { IngInfo = Timed(slot), RewardInfo = reward.Info() });
    }

    // The product of a finished making, or of one a fast-making ticket finishes, goes to the account once; the slot is ready again.
    JObject FinishMaking(string list, JObject r, bool fast)
    {
        var slot = a.Find(list, "SlotNo", U(r, "MakingSlot"));
        var ticket = ByKey("Consumable_FastMaking");
        if (slot == null || !making.ContainsKey((list, (int)slot["SlotNo"])) || (fast ? ticket == null : (ulong)slot["EndTime"] > Account.Now))
            return Err(Fail);
        making.Remove((list, (int)slot["SlotNo"]), out var product);
        var reward = new Reward(a);
        if (product is JObject pc)
            reward.PC(a.NewPC(pc));
        else
            reward.Item((string)product, 1);
        if (fast)
            reward.Use(ticket);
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

    // What a repair costs, as the client's repair box works it out: the missing HP (of the MaxHP the client reports) times the
    // class and role's rates, the destroyed rate for a destroyed android and the grade's ratio, less the repair research's rate.
    long[] RepairCost(JObject pc)
    {
        var table = Account.Row("Table_PC", (string)pc["Index"]);
        var rates = Account.Row("Table_PCRestore", $"{(int?)table?["ActorClassType"] ?? 0}_{(int?)table?["RoleType"] ?? 0}");
        double Global(string key) => (float?)Account.Row("Table_GlobalValue", key)?["Value"] ?? 0f;
        double dead = (int)pc["Destroyed"] == 1 ? Global("PC_RESTORE_DEAD_COSTRATE") : 1;
        double grade = Global("PCRESTORE_REPAIR_RATIO_" + new[] { "B", "A", "S", "SS" }[Math.Clamp((int)pc["Grade"], 2, 5) - 2]);
        float down = ResearchRate(RepairCostDown);
        return Resources.Select(n =>
        {
            int need = (int)Math.Floor(((int)pc["MaxHP"] - (int)pc["HP"]) * (double)((float?)rates?[n + "Cost"] ?? 0f) * dead * grade);
            return (long)(int)(need - need * down);
        }).ToArray();
    }

    // The rate of the last finished research of that result, as the client reads it (0 without one).
    float ResearchRate(int result)
    {
        var research = a.Objects("Research").LastOrDefault(j => (int)j["Status"] == 1 && (int)j["ResultType"] == result);
        return research == null ? 0f : float.Parse((string)research["EffectValue"], System.Globalization.CultureInfo.InvariantCulture);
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
        if (taken.Count == 0)
            return Err(Fail);
        foreach (var quest in taken)
        {
            quest["Status"] = 2;
            reward.Table((string)Account.Row("Table_Quest", (string)quest["QuestKeyString"])?["QuestReward"]);
        }
        return Ok(new { NewQuestList = new JArray(), RewardInfo = reward.Info(), RewardQuestIdxList = taken.Select(q => (ulong)q["UID"]) });
    }

    // The reward of an attendance's day as the client's attendance screens find it: the event rows of its type where it has
    // them, else the login rows of its month.
    static string AttendanceReward(JObject entry)
    {
        int day = (int)entry["RewardDayCount"];
        var events = Account.Tables["Table_EventLoginReward"].Where(e => ((int?)e["AttendanceType"] ?? 0) == (int)entry["Type"]).ToList();
        var row = events.Count > 0 ? events.FirstOrDefault(e => (int)e["LoginRewardDay"] == day)
            : Account.Tables["Table_LoginReward"].FirstOrDefault(l => (int)l["Login_Reward_Year"] == (int)entry["RewardYear"]
                && (int)l["Login_Reward_Month"] == (int)entry["RewardMonth"] && (int)l["Login_Reward_Day"] == day);
        return (string)row?["Login_Reward"];
    }

    JObject MoveFriend(ulong wid, string from, string to)
    {
        var friend = a.Find(from, "WID", wid);
        friend?.Remove();
        if (friend != null && to != null)
            a.List(to).Add(friend);
        return friend;
    }

    // Taking apart (kind 0 an android, 1 equipment) gives its Table_Disassemble row's resources and items, by grade.
    void Disassembled(Reward reward, int kind, int grade)
    {
        var row = Account.Row("Table_Disassemble", kind + "_" + grade) ?? new JObject();
        foreach (var name in Resources)
            reward.Currency(name, (int?)row[name + "Obtain"] ?? 0);
        foreach (var (key, count) in (row["GiveItemKeyString"] ?? new JArray()).Zip(row["GiveItemCount"] ?? new JArray(), (k, c) => ((string)k, (int)c)))
            reward.Item(key, count);
    }

    // A real-money product is granted only for a purchase that billing made: the store's purchase id with the payload code handed out for that product, once.
    bool Paid(JObject r, string product) =>
        (T(r, "PurchaseID") != "" || T(r, "OrderID") != "") && payloads.Remove(T(r, "PayloadCode"), out var p) && p == product;

    // MoneyType 1 is paid in cash (tuna cans), 0 in real money through billing.
    JObject Buy(JObject r, bool payCash)
    {
        string key = T(r, "BuyShopKeyString");
        var shop = a.Objects("Shop").FirstOrDefault(s => (string)s["Key"] == key);
        if (shop == null || ((int)shop["MoneyType"] == 1) != payCash
            || (payCash ? a.Currency("Cash") < (double)shop["CashCurrency"] : !Paid(r, (string)shop["BillingID"])))
            return Err(Fail);
        var reward = new Reward(a).Cost("Cash", payCash ? (long)(double)shop["CashCurrency"] : 0).From(Gift(key));
        var bought = a.Objects("ShopBuyInfo").FirstOrDefault(b => (string)b["ShopKeyString"] == key);
        if (bought == null)
            a.List("ShopBuyInfo").Add(bought = new JObject { ["BuyCount"] = 0, ["EndTime"] = 0, ["ShopItemType"] = (int)shop["ShopItemType"], ["ShopKeyString"] = key });
        bought["BuyCount"] = (int)bought["BuyCount"] + 1;
        return Ok(new { BuyShopKeyString = key, IsGacha = (int)shop["GachaType"] != 0 ? 1 : 0, RewardInfo = reward.Info(), ShopAddInfo = bought });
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
            // A squad explores one stage at a time, a stage takes one squad.
            if (a.Objects("Explorations").Any(e => (string)e["StageKeyString"] == T(r, "StageKeyString") || (int)e["SquadIndex"] == I(r, "SquadIndex")))
                return Err(Fail);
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
            // The reward comes once, when the exploration has come back: the stage's resources with the exploration research's
            // bonus, as the client works them out, and its ticket reward's items.
            var info = a.Objects("Explorations").FirstOrDefault(e => (string)e["StageKeyString"] == T(r, "StageKeyString") && (ulong)e["EndTime"] <= Account.Now);
            if (info == null)
                return Err(Fail);
            info.Remove();
            var stage = Account.Row("Table_MapStage", T(r, "StageKeyString"));
            var reward = new Reward(a).Table((string)stage["TicketReward1"]);
            float bonus = ResearchRate(ResourceSearchUp);
            foreach (var name in Resources)
                reward.Currency(name, (int)(((int?)stage["Get" + name] ?? 0) * (1f + bonus)));
            return Ok(new { RewardInfo = reward.Info(), SquadIndex = (int)info["SquadIndex"], StageKeyString = T(r, "StageKeyString") });
        },
        ["/exploration_cancel"] = r =>
        {
            var info = a.Objects("Explorations").FirstOrDefault(e => (string)e["StageKeyString"] == T(r, "StageKeyString"));
            info?.Remove();
            return info == null ? Err(Fail) : Ok(new { SquadIndex = (int)info["SquadIndex"], StageKeyString = T(r, "StageKeyString") });
        },

        ["/pcmaking_create"] = r =>
        {
            long Spent(int type) => r["NeedResInfo"]?.Where(n => (int)n["CurrencyType"] == type).Sum(n => (int)n["Count"]) ?? 0;
            int modules = I(r, "IsSpecialMaking") != 0 ? I(r, "SpecialModuleItemCount") : 0;
            return StartMaking("PCMaking", r, NextOf("MakingPCs"), () => Charge(Spent(0), Spent(1), Spent(2), ("Consumable_BioMaking", 1), ("Advanced_Module", modules)));
        },
        ["/pcmaking_robot_create"] = r =>
        {
            string key = T(r, "PCMakingRobotKeyString");
            var row = Account.Row("Table_RobotMaking", key);
            return row == null ? Err(Fail) : StartMaking("PCMaking", r, a.State["Robots"]?[key],
                () => Charge((long)row["MetalCost"], (long)row["NutrientCost"], (long)row["PowerCost"], Needs(row).Append(("Consumable_RobotMaking", 1)).ToArray()));
        },
        ["/pcmaking_result"] = r => FinishMaking("PCMaking", r, false),
        ["/pcmaking_useitem"] = r => FinishMaking("PCMaking", r, true),
        ["/equipmaking_create"] = r => StartMaking("EquipMaking", r, NextOf("MakingItems"),
            () => Charge(I(r, "Metal"), I(r, "Nutrient"), I(r, "Power"), ("Consumable_EquipMaking", 1))),
        ["/equipmaking_result"] = r => FinishMaking("EquipMaking", r, false),
        ["/equipmaking_useitem"] = r => FinishMaking("EquipMaking", r, true),

        ["/enchant"] = r =>
        {
            // Each material gives its grade's OfferUpgradeValue in points; the points cost the target level's ratios of them (less the
            // enchant research's rate) and raise the level by the grade's RequireUpgradeNN each, up to 10.
            var item = a.Item((ulong?)r["TargetItem"]?["ItemSN"] ?? 0);
            var used = r["NeedItems"]?.Select(n => a.Item((ulong)n["ItemSN"])).ToList() ?? new List<JObject>();
            if (item == null || used.Count == 0 || used.Any(u => u == null || u == item) || (int)item["EnchantLevel"] >= 10)
                return Err(Fail);
            int Grade(JObject i) => (int?)Account.Row("Table_ItemEquip", (string)i["ItemKeyString"])?["ItemGrade"] ?? 2;
            float points = used.Sum(u => (int)Account.Row("Table_Enchant", Grade(u).ToString())["OfferUpgradeValue"]);
            var ratios = Account.Row("Table_EnchantCost", item["EnchantLevel"].ToString());
            float down = ResearchRate(EnchantCostDown);
            long Cost(string n)
            {
                float ratio = (float?)ratios?["EquipUp" + n + "Ratio"] ?? 0f;
                return (int)(ratio * points - ratio * points * down);
            }
            var reward = Charge(Cost("Metal"), Cost("Nutrient"), Cost("Power"));
            if (reward == null)
                return Err(Fail);
            used.ForEach(u => reward.Use(u, (int)u["StackCount"]));
            var levels = Account.Row("Table_Enchant", Grade(item).ToString());
            float rate = (float?)Account.Row("Table_ItemEquip", (string)item["ItemKeyString"])?["EnchantUpgRate"] ?? 1f;
            int level = (int)item["EnchantLevel"];
            float point = (uint)item["EnchantPoint"] + points;
            int Require() => (int)((int)levels[$"RequireUpgrade{level + 1:00}"] * rate);
            while (level < 10 && point - Require() >= 0)
            {
                point -= Require();
                level++;
            }
            item["EnchantLevel"] = level;
            item["EnchantPoint"] = (uint)point;
            foreach (var copy in a.Objects("PCs").SelectMany(p => p["PCEquipSlotList"]).Select(s => s["EquippedItemInfo"]).Where(i => (ulong)i["ItemSN"] == (ulong)item["ItemSN"]))
            {
                copy["EnchantLevel"] = item["EnchantLevel"];
                copy["EnchantPoint"] = item["EnchantPoint"];
            }
            return Ok(new { EnchantLevel = (int)item["EnchantLevel"], EnchantPoint = (uint)item["EnchantPoint"], ItemSN = (ulong)item["ItemSN"], RewardInfo = reward.Info() });
        },
        ["/pc_enchant"] = r =>
        {
            // While the android has enchant count left, each material android gives its grade's GiveReinforceValue, shared out by its class and role's proportions; an attribute's
            // points raise its level by the ReqReinforValue NeedPoint of each next level, and its value by the attribute's StatUpValue a level.
            var pc = a.PC(U(r, "TargetPCID"));
            var removed = r["NeedPCIDList"]?.Select(t => (ulong)t).ToList() ?? new List<ulong>();
            if (pc == null || removed.Count == 0 || removed.Any(id => id == (ulong)pc["PCId"] || a.PC(id) == null)
                || (int)pc["MaxEnchantCount"] <= pc["PCEnchantAttrInfoList"].Sum(i => (int)i["EnchantAfterCount"]))
                return Err(Fail);
            var points = new double[6];
            foreach (var used in removed.Select(a.PC))
            {
                var table = Account.Row("Table_PC", (string)used["Index"]);
                var share = Account.Row("Table_PCEnchant_Proportion", $"{(int?)table?["ActorClassType"] ?? 0}_{(int?)table?["RoleType"] ?? 0}");
                int give = (int)Account.Row("Table_PCEnchant_ReinforValue", used["Grade"].ToString())["GiveReinforceValue"];
                foreach (var (attr, name) in new[] { (0, "ATK"), (1, "DEF"), (2, "HP"), (3, "APPLY"), (4, "CRI"), (5, "EVADE") })
                    points[attr] += give * ((double?)share?[name + "Percentage"] ?? 0);
            }
            var attrs = (JArray)pc["PCEnchantAttrInfoList"];
            for (int attr = 0; attr < points.Length; attr++)
            {
                if (points[attr] <= 0)
                    continue;
                var info = attrs.OfType<JObject>().FirstOrDefault(i => (int)i["AttrType"] == attr);
                if (info == null)
                    attrs.Add(info = new JObject { ["AttrType"] = attr, ["AttrValue"] = 0f, ["EnchantAfterCount"] = 0, ["EnchantExp"] = 0f });
                int before = (int)info["EnchantAfterCount"], level = before;
                int point = (int)(points[attr] + (float)info["EnchantExp"]);
                int Need() => (int?)Account.Row("Table_PCEnchant_ReqReinforValue", (level + 1).ToString())?["NeedPoint"] ?? int.MaxValue;
                while (point - Need() >= 0)
                {
                    point -= Need();
                    level++;
                }
                info["EnchantAfterCount"] = level;
                info["EnchantExp"] = (float)point;
                info["AttrValue"] = (float)info["AttrValue"] + (float)Account.Row("Table_PCEnchant_StatUpValue", attr.ToString())["StatUpValue"] * (level - before);
            }
            removed.ForEach(a.RemovePC);
            return Ok(new { Info = pc, RemovePCIDList = removed });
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
            var pc = a.PC(U(r, "PCID"));
            if (pc != null && I(r, "MaxHP") > 0)
                pc["MaxHP"] = I(r, "MaxHP");
            if (slot == null || pc == null || (int)slot["SlotState"] != 1 || (ulong)slot["PCID"] != 0 || (int)pc["HP"] >= (int)pc["MaxHP"]
                || a.Objects("RestoreSlots").Any(s => (ulong)s["PCID"] == (ulong)pc["PCId"]))
                return Err(Fail);
            var cost = RepairCost(pc);
            var reward = Charge(cost[0], cost[1], cost[2]);
            if (reward == null)
                return Err(Fail);
            slot["PCID"] = pc["PCId"];
            slot["RegDate"] = Account.Now;
            slot["ExpireDate"] = Account.Now + a.WorkSeconds;
            return Ok(new { RegInfo = slot, RewardInfo = reward.Info() });
        },
        ["/pcrestore_useitem"] = r =>
        {
            var slot = a.Find("RestoreSlots", "SlotNo", U(r, "TargetSlotNo"));
            var ticket = ByKey("Consumable_FastRestore");
            return slot == null || (ulong)slot["PCID"] == 0 || ticket == null ? Err(Fail) : Restored(slot, new Reward(a).Use(ticket));
        },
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
            if (removed.Any(id => a.PC(id) == null))
                return Err(Fail);
            var reward = new Reward(a);
            foreach (ulong id in removed)
            {
                Disassembled(reward, 0, (int)a.PC(id)["Grade"]);
                a.RemovePC(id);
            }
            return Ok(new { RemovePCIDList = removed, RewardInfo = reward.Info() });
        },
        ["/disassemble_item"] = r =>
        {
            var removed = r["ItemInfoList"]?.Select(i => (ulong)i["ItemSN"]).ToList() ?? new List<ulong>();
            if (removed.Any(sn => a.Item(sn) == null))
                return Err(Fail);
            var reward = new Reward(a);
            foreach (ulong sn in removed)
            {
                var item = a.Item(sn);
                Disassembled(reward, 1, (int?)Account.Row("Table_ItemEquip", (string)item["ItemKeyString"])?["ItemGrade"] ?? 2);
                item.Remove();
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
            // Only stories under way complete (once); the answer names those.
            var done = r["StoryIndexList"]?.Select(t => (int)t).Distinct().Where(n => a.List("StoryIng").Any(s => (int)s == n)).ToList() ?? new List<int>();
            foreach (int n in done)
            {
                int i = a.List("StoryIng").Select(s => (int)s).ToList().IndexOf(n);
                a.List("StoryIng").RemoveAt(i);
                a.List("StoryRead").RemoveAt(i);
                a.List("StorySuccess").Add(n);
            }
            return Ok(new { StoryIdxList = done });
        },

        ["/friend_search"] = r =>
        {
            var found = KnownAccounts().FirstOrDefault(f => I(r, "SearchType") == 0 ? (ulong)f["WID"] == U(r, "TargetWid") : (string)f["NickName"] == T(r, "TargetNickName"));
            return Ok(new { Info = found });
        },
        ["/friend_findlist"] = r => Ok(new { FindFriendList = a.List("Others") }),
        ["/friend_invite"] = r =>
        {
            var target = KnownAccounts().FirstOrDefault(f => (ulong)f["WID"] == U(r, "TargetWID"));
            MoveFriend(U(r, "TargetWID"), "Others", "FriendSent");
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
                uint favor = count * ((uint?)Account.Row("Table_ItemConsumable", (string)item["ItemKeyString"])?["GiveFavorPoint"] ?? 0);
                reward.Use(item, (int)count).Favor((ulong)pc["PCId"], favor);
                pc["FavorPoint"] = (uint)pc["FavorPoint"] + favor;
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
            var squadIndex = a.State["TroopSquadIndex"]?[troop];
            if (squadIndex == null || a.List("CollectionRewardSq").Any(s => (int)s == (int)squadIndex))
                return Err(Fail);
            a.List("CollectionRewardSq").Add(squadIndex);
            return Ok(new { RewardInfo = new Reward(a).From(Gift(troop)).Info(), TroopKeyString = troop });
        },

        ["/research_begin"] = r =>
        {
            // One research at a time, each once; it costs what its row shows; its effect (a rate the client reads) is its row's EffectValue.
            var row = Account.Row("Table_Research", T(r, "ResearchKeyString"));
            var reward = row == null || a.Objects("Research").Any(j => (int)j["Status"] == 0 || (string)j["ResearchKeyString"] == (string)row["Key"]) ? null
                : Charge((long)row["MetalCost"], (long)row["NutrientCost"], (long)row["PowerCost"], Needs(row));
            if (reward == null)
                return Err(Fail);
            var info = Timed(new JObject { ["EffectValue"] = (string)row["EffectValue"] ?? "0", ["ResearchKeyString"] = row["Key"], ["ResultType"] = row["Research_Result"], ["Status"] = 0, ["UID"] = a.NewId() });
            a.List("Research").Add(info);
            return Ok(new { NewInfo = info, RewardInfo = reward.Info() });
        },
        ["/research_cancel"] = r =>
        {
            var info = a.Objects("Research").FirstOrDefault(j => (ulong)j["UID"] == U(r, "ResearchUID") && (int)j["Status"] == 0);
            info?.Remove();
            return info == null ? Err(Fail) : Ok(new { UID = U(r, "ResearchUID") });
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
            var ticket = ByKey("Consumable_InsResearch");
            if (info == null || (int)info["Status"] != 0 || ticket == null)
                return Err(Fail);
            info["Status"] = 1;
            info["EndTime"] = Account.Now;
            return Ok(new { RewardInfo = new Reward(a).Use(ticket).Info(), SuccessInfo = info });
        },

        ["/check_attendance"] = r =>
        {
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            var reward = new Reward(a);
            var list = new JArray();
            if ((string)a.State["AttendanceDate"] != today)
            {
                a.State["AttendanceDate"] = today;
                foreach (var entry in a.Objects("Attendance"))
                {
                    entry["RewardDayCount"] = (int)entry["RewardDayCount"] + 1;
                    reward.Table(AttendanceReward(entry));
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
            var gift = a.State["Rewards"]?["Coupon_" + T(r, "CouponNo")] as JObject;
            if (gift == null)
                return Err(Fail);
            gift.Parent.Remove();
            return Ok(new { RewardInfo = new Reward(a).From(gift).Info() });
        },
        ["/shop_buy_cash"] = r => Buy(r, true),
        ["/shop_buy_won"] = r => Buy(r, false),
        ["/onestore_buyshop"] = r => Buy(r, false),
        ["/shop_buy_won_payload"] = r =>
        {
            string code = "standin-" + a.NewId();
            payloads[code] = T(r, "ProductID");
            return Ok(new { PayloadCode = code });
        },
    };
}
