// Stand-in for the game server's reward giving: changes the account and writes the client's WebGiveRewardInfo.
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed class Reward
{
    readonly Account a;
    readonly JObject add = new();
    readonly JArray items = new(), pcs = new(), favors = new();

    public Reward(Account account)
    {
        a = account;
    }

    public Reward Currency(string name, long amount)
    {
        if (amount == 0)
            return this;
        a.AddCurrency(name, amount);
        if (amount > 0)
            add["Add" + name] = ((long?)add["Add" + name] ?? 0) + amount;
        return this;
    }

    public Reward Cost(string name, long amount) => Currency(name, -amount);

    static readonly string[] Currencies = { "Cash", "Metal", "Nutrient", "Power" };

    // Mail and shop rewards: Cash, Metal, Nutrient, Power and MailItemList of a mail-like object.
    public Reward From(JToken gift)
    {
        foreach (var name in Currencies)
            Currency(name, (long?)gift[name] ?? 0);
        foreach (var item in gift["MailItemList"]?.OfType<JObject>() ?? Enumerable.Empty<JObject>())
            Item((string)item["ItemKeyString"], (int)item["ItemCount"]);
        return this;
    }

    // A Table_Reward row of the client's tables, by its Key, as the client shows it: its currencies' maxima and its items.
    public Reward Table(string key)
    {
        var row = Account.Row("Table_Reward", key);
        if (row == null)
            return this;
        foreach (var name in Currencies)
            Currency(name, (long?)row[name + "Max"] ?? 0);
        foreach (var (item, count) in row["ItemIndexString"].Zip(row["ItemCount"], (k, c) => ((string)k, (int)c)))
            Item(item, count);
        return this;
    }

    // Stackables (consumables, materials) grow one stack; equipment comes one item at a time.
    public Reward Item(string key, int count)
    {
        int type = a.ItemType(key);
        var stack = type >= 4 ? a.Objects("Items").FirstOrDefault(i => (string)i["ItemKeyString"] == key) : null;
        if (stack != null)
        {
            stack["StackCount"] = (int)stack["StackCount"] + count;
            return Changed(stack, 1);
        }
        for (int n = type >= 4 ? 1 : count; n > 0; n--)
        {
            ulong sn = a.NewId();
            var item = new JObject
            {
                ["StackCount"] = type >= 4 ? count : 1, ["EnchantLevel"] = 0, ["EnchantPoint"] = 0, ["EquipSlot"] = 0,
                ["EquippedPCID"] = 0, ["InvenCategory"] = type <= 2 ? 0 : 1, ["InvenPos"] = 0, ["IsLock"] = 0,
                ["ItemKeyString"] = key, ["ItemSN"] = sn, ["ItemType"] = type, ["ItemUID"] = sn,
            };
            a.List("Items").Add(item);
            Changed(item, 2);
        }
        return this;
    }

    // UpdateType: 1 stack count changed, 2 new item.
    Reward Changed(JObject item, int updateType)
    {
        items.Add(new JObject { ["Info"] = item.DeepClone(), ["UpdateType"] = updateType });
        return this;
    }

    // The items changed, as the client's UpdateItemInfo (Info, UpdateType).
    public JArray Items => items;

    public Reward Use(JObject item, int count = 1)
    {
        items.Add(a.Use(item, count));
        return this;
    }

    public Reward PC(JObject pc)
    {
        pcs.Add(pc.DeepClone());
        return this;
    }

    public Reward Favor(ulong pcid, uint points)
    {
        favors.Add(new JObject { ["PCID"] = pcid, ["GiveFavorPoint"] = points });
        return this;
    }

    public JObject Info()
    {
        var info = new JObject
        {
            ["AddAccountExp"] = 0, ["AddCash"] = 0, ["AddMetal"] = 0, ["AddNutrient"] = 0, ["AddPower"] = 0,
            ["BeforAccountLevel"] = a.User["AccountLevel"], ["CurrAccountExp"] = a.User["AccountExp"],
            ["CurrCash"] = a.Currency("Cash"), ["CurrCoin"] = a.Currency("Coin"), ["CurrMetal"] = a.Currency("Metal"),
            ["CurrNutrient"] = a.Currency("Nutrient"), ["CurrPower"] = a.Currency("Power"),
            ["CurrTriningTicket"] = a.Currency("TrainingTicket"), ["CurrentAccountLevel"] = a.User["AccountLevel"],
            ["FavorRewardList"] = favors, ["InvenExtendList"] = new JArray(), ["ItemRewardList"] = items,
            ["PCRewardList"] = pcs, ["PCSkinKeyList"] = new JArray(), ["PCUpdateList"] = new JArray(),
            ["UpdateSkillUpList"] = new JArray(),
        };
        info.Merge(add);
        return info;
    }
}
