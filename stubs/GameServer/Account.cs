// Stand-in for the game server's account store: one account's state, read from a JSON seed and kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed class Account
{
    public readonly JObject State;
    ulong nextId = 100000;

    public Account(string seedPath)
    {
        State = JObject.Parse(File.ReadAllText(seedPath));
    }

    public static ulong Now => (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

    static JObject tables;

    // The tables the client ships (the costs and rules the server and the client share).
    public static JObject Tables => tables ??= JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/textassets/data.json")));

    // A row of one, by its Key.
    public static JObject Row(string table, string key) => Tables[table]?.OfType<JObject>().FirstOrDefault(r => (string)r["Key"] == key);

    public JObject User => (JObject)State["User"];
    public ulong WorkSeconds => (ulong?)State["WorkSeconds"] ?? 60;

    public JArray List(string name) => State[name] as JArray ?? (JArray)(State[name] = new JArray());

    public IEnumerable<JObject> Objects(string name) => List(name).OfType<JObject>();

    public JObject Find(string list, string field, ulong id) => Objects(list).FirstOrDefault(o => (ulong)o[field] == id);

    public JObject PC(ulong id) => Find("PCs", "PCId", id);

    public JObject Item(ulong sn) => Find("Items", "ItemSN", sn);

    public ulong NewId() => nextId++;

    public uint Currency(string name) => (uint?)State["Currency"][name] ?? 0;

    public void AddCurrency(string name, long amount) => State["Currency"][name] = (uint)Math.Max(0, Currency(name) + amount);

    public int ItemType(string key) => (int?)State["ItemTypes"]?[key] ?? 4;

    // Takes `count` from a stack; the client's UpdateItemInfo: 1 stack count changed, 0 removed.
    public JObject Use(JObject item, int count)
    {
        int left = (int)item["StackCount"] - count;
        item["StackCount"] = Math.Max(0, left);
        if (left <= 0)
            item.Remove();
        return new JObject { ["Info"] = item.DeepClone(), ["UpdateType"] = left > 0 ? 1 : 0 };
    }

    // Copies a template PC (from the seed) as a new android of this account.
    public JObject NewPC(JObject template)
    {
        var pc = (JObject)template.DeepClone();
        pc["PCId"] = NewId();
        pc["CreateTime"] = Now;
        pc["IsFirstGainPC"] = Objects("PCs").Any(p => (string)p["Index"] == (string)pc["Index"]) ? 0 : 1;
        List("PCs").Add(pc);
        if (!List("Collection").Any(k => (string)k == (string)pc["Index"]))
            List("Collection").Add(pc["Index"]);
        return pc;
    }

    public void RemovePC(ulong id)
    {
        PC(id)?.Remove();
        foreach (var squad in Objects("Squads"))
        {
            foreach (var slot in squad["SquadSlotList"].OfType<JObject>().Where(s => (ulong)s["PCId"] == id))
                slot["PCId"] = 0;
            if ((ulong)squad["LeaderPCID"] == id)
                squad["LeaderPCID"] = 0;
        }
        foreach (var item in Objects("Items").Where(i => (ulong)i["EquippedPCID"] == id))
            item["EquippedPCID"] = 0;
    }

    // Statuses of timed jobs (making 1 -> 2, research 0 -> 1) move on once their end time is past.
    public JArray Finished(string list, int from, int to)
    {
        foreach (var job in Objects(list).Where(j => (int)j["Status"] == from && (ulong)j["EndTime"] <= Now))
            job["Status"] = to;
        return List(list);
    }

    // One page of a list: the entries after the one whose id is `last` (all from the start when `first`).
    public static JArray Page(IEnumerable<JToken> all, Func<JToken, ulong> id, bool first, ulong last, int count)
    {
        var list = all.ToList();
        int start = first ? 0 : list.FindIndex(t => id(t) == last) + 1;
        return new JArray(list.Skip(start).Take(count > 0 ? count : list.Count));
    }
}
