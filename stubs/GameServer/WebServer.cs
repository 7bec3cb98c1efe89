// Stand-in for the game's web server (HTTP on this machine, one account's state, the client's JSON shapes); starts the battle and chat stand-ins beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed partial class WebServer
{
    const int Fail = 100, AppVersionError = 1, NicknameAlreadyUsing = 9;

    readonly HttpListener listener = new();
    readonly Account a;
    readonly string host;
    readonly int port;
    readonly int battlePort, chatPort;
    readonly BattleServer battle;
    readonly ChatServer chat;
    readonly Dictionary<string, Func<JObject, JObject>> routes;

    WebServer(string prefix, string seedPath)
    {
        var uri = new Uri(prefix);
        host = uri.Host;
        port = uri.Port;
        a = new Account(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        routes = TitleRoutes().Concat(LobbyRoutes()).ToDictionary(r => r.Key, r => r.Value);
        listener.Prefixes.Add(prefix.EndsWith('/') ? prefix : prefix + "/");
        var address = IPAddress.TryParse(host, out var ip) ? ip : IPAddress.Loopback;
        battle = new BattleServer(a, address, battlePort = port + 1);
        chat = new ChatServer(a, address, chatPort = port + 2);
    }

    public static WebServer Start(string prefix, string seedPath)
    {
        var server = new WebServer(prefix, seedPath);
        server.listener.Start();
        new Thread(server.Loop) { IsBackground = true, Name = "GameServer.Web" }.Start();
        return server;
    }

    public void Stop()
    {
        listener.Close();
        battle.Stop();
        chat.Stop();
    }

    void Loop()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] reply = Encoding.UTF8.GetBytes(Answer(context.Request.Url.AbsolutePath, body).ToString(Formatting.None));
                context.Response.ContentType = "application/json";
                context.Response.ContentLength64 = reply.Length;
                context.Response.OutputStream.Write(reply);
                context.Response.Close();
            }
            catch (Exception e) when (e is HttpListenerException or IOException or ObjectDisposedException)
            {
            }
        }
    }

    JObject Answer(string route, string body)
    {
        if (!routes.TryGetValue(route, out var handle))
        {
            Console.WriteLine("GameServer: unknown route " + route);
            return Ok();
        }
        try
        {
            var request = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
            lock (a)
                return handle(request);
        }
        catch (Exception e)
        {
            Console.WriteLine("GameServer: " + route + ": " + e.Message);
            return Err(Fail);
        }
    }

    static JObject Ok(object fields = null)
    {
        var reply = new JObject { ["ErrorCode"] = 0 };
        if (fields != null)
            reply.Merge(JObject.FromObject(fields));
        return reply;
    }

    static JObject Err(int code) => new() { ["ErrorCode"] = code };

    static ulong U(JObject r, string field) => (ulong?)r[field] ?? 0;
    static int I(JObject r, string field) => (int?)r[field] ?? 0;
    static string T(JObject r, string field) => (string)r[field] ?? "";
    static bool First(JObject r) => I(r, "IsFirst") != 0;

    static Func<JToken, ulong> By(string field) => t => (ulong)t[field];

    IEnumerable<JObject> Quests(int type) => a.Objects("Quests").Where(q => (int)q["QuestType"] == type);

    IEnumerable<JObject> KnownAccounts() => a.Objects("Friends").Concat(a.Objects("FriendRecv")).Concat(a.Objects("Others")).Concat(a.Objects("FriendSent"));

    // Two lists kept side by side (stories and their read marks, collected PCs and their ids), paged together by one of them.
    static (JArray, JArray) PagePair(IList<JToken> keys, IList<JToken> values, int pageBy, JObject r, string last)
    {
        var pairs = keys.Select((k, i) => (JToken)new JArray(k, values[i]));
        var page = Account.Page(pairs, p => (ulong)(long)p[pageBy], First(r), U(r, last), I(r, "Offset"));
        return (new JArray(page.Select(p => p[0])), new JArray(page.Select(p => p[1])));
    }

    // What the title asks for, in its order, from the server list to the shop's bought counts.
    IEnumerable<KeyValuePair<string, Func<JObject, JObject>>> TitleRoutes() => new Dictionary<string, Func<JObject, JObject>>
    {
        ["/serverlist"] = r => Ok(new
        {
            FrontAccessToken = "standin",
            Result = new[] { new { GateServerIP = host, GateServerPort = port.ToString(), LoginServerIP = host, LoginServerPort = port.ToString(), ServerName = "Stand-in" } },
            WaitingIndex = 0,
            WaitingPeopleCount = 0,
        }),
        ["/check_waiting"] = r => Ok(new { WaitingIndex = 0, WaitingPeopleCount = 0 }),
        ["/version"] = r => I(r, "PacketVersion") == ((int?)a.State["PacketVersion"] ?? 366) ? Ok() : Err(AppVersionError),
        ["/login"] = r => Ok(new
        {
            BlockEndTime = 0,
            BlockType = 0,
            ChatServerIP = host,
            ChatServerPort = chatPort.ToString(),
            IsMasterPCGiveToFavorPoint = 0,
            Result = a.User,
            ServerTime = Account.Now,
            TutorialSqIndex = (ulong)a.State["TutorialSqIndex"],
        }),
        ["/change_nickname"] = r =>
        {
            string name = T(r, "NickName");
            if (KnownAccounts().Any(f => (string)f["NickName"] == name))
                return Err(NicknameAlreadyUsing);
            a.User["NickName"] = name;
            a.User["IsChangeNickName"] = 1;
            return Ok(new { NickName = name });
        },
        ["/accept_terms"] = r =>
        {
            a.User["AcceptTerms"] = 1;
            return Ok();
        },
        ["/pclist"] = r => Ok(new
        {
            FavorPCList = First(r) ? a.List("FavorPCList") : new JArray(),
            MaxHavePCSlot = (uint)a.State["MaxHavePCSlot"],
            Result = Account.Page(a.List("PCs"), By("PCId"), First(r), U(r, "LastRecvPCID"), I(r, "Offset")),
        }),
        ["/currencyinfo"] = r => Ok(new
        {
            Cash = a.Currency("Cash"),
            Metal = a.Currency("Metal"),
            Nutrient = a.Currency("Nutrient"),
            Power = a.Currency("Power"),
            TrainingTicket = a.Currency("TrainingTicket"),
        }),
        ["/stageclearlist"] = r => Ok(new { Result = Account.Page(a.List("StageClears"), By("UID"), First(r), U(r, "LastRecvStageClearUID"), I(r, "Offset")) }),
        ["/squadlist"] = r => Ok(new { Result = a.List("Squads") }),
        ["/freesetlist"] = r => Ok(new { FreeSetList = a.List("FreeSets") }),
        ["/set_master_squad"] = r =>
        {
            a.User["MasterSquadIndex"] = I(r, "SquadIndex");
            return Ok(new { SquadIndex = I(r, "SquadIndex") });
        },
        ["/exploration_inginfo"] = r => Ok(new { ExplorationList = a.Finished("Explorations", 0, 1) }),
        ["/inven_itemlist"] = r => Ok(new
        {
            Result = Account.Page(a.List("Items"), By("ItemUID"), First(r), U(r, "LastRecvItemUID"), I(r, "Offset")),
            SlotInfo = a.List("InvenSlots"),
        }),
        ["/equipmaking_list"] = r => Ok(new { IngInfoList = a.Finished("EquipMaking", 1, 2) }),
        ["/pcmaking_list"] = r => Ok(new { IngInfoList = a.Finished("PCMaking", 1, 2) }),
        ["/story_inglist"] = r =>
        {
            var (stories, reads) = PagePair(a.List("StoryIng"), a.List("StoryRead"), 0, r, "LastStoryIndex");
            return Ok(new { IngStoryIdxList = stories, ReadYNList = reads });
        },
        ["/story_successlist"] = r => Ok(new { SuccessStoryIdxList = Account.Page(a.List("StorySuccess"), t => (ulong)(long)t, First(r), U(r, "LastStoryIndex"), I(r, "Offset")) }),
        ["/friend_list"] = r => Ok(new { FriendList = Account.Page(a.List("Friends"), By("WID"), First(r), U(r, "LastFriendWid"), I(r, "Offset")) }),
        ["/friend_recvlist"] = r => Ok(new { FriendRecvList = Account.Page(a.List("FriendRecv"), By("WID"), First(r), U(r, "LastFriendWid"), I(r, "Offset")) }),
        ["/friend_reqlist"] = r => Ok(),
        ["/pcrestore_list"] = r => Ok(new { SlotList = a.List("RestoreSlots") }),
        ["/time_quest_list"] = r => Ok(new { QuestList = Quests(I(r, "QuestType")) }),
        ["/achievement_complete_list"] = r => Ok(new { QuestList = Account.Page(Quests(3).Where(q => (int)q["Status"] == 2), By("UID"), First(r), U(r, "LastQuestUID"), I(r, "Offset")) }),
        ["/achievement_ing_list"] = r => Ok(new { QuestList = Quests(3).Where(q => (int)q["Status"] != 2) }),
        ["/researchquest_list"] = r => Ok(new { QuestList = Quests(4) }),
        ["/event_quest_list"] = r => Ok(),
        ["/collection_list"] = r =>
        {
            var keys = a.List("Collection");
            var (pcs, uids) = PagePair(keys, keys.Select((k, i) => (JToken)(i + 1)).ToList(), 1, r, "LastCollectionUID");
            return Ok(new { CollectPCKeyString = pcs, UIDList = uids });
        },
        ["/collection_reward_sqlist"] = r => Ok(new { SqIdxList = a.List("CollectionRewardSq") }),
        ["/research_list"] = r => Ok(new { ResearchList = a.Finished("Research", 0, 1) }),
        ["/shop_data"] = r => Ok(new { ShopData = ShopData(), Version = (ulong)a.State["ShopVersion"] }),
        ["/shop_check_ver"] = r => Ok(new { NewVersion = (ulong)a.State["ShopVersion"], ShopData = ShopData() }),
        ["/mailinfo"] = r => Ok(new { NormalMailCount = a.List("NormalMail").Count, SystemMailCount = a.List("SystemMail").Count }),
        ["/shop_buy_info"] = r => Ok(new { ShopAddInfoList = a.List("ShopBuyInfo") }),
        ["/server_time"] = r => Ok(new { Weekday = DateTime.Now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)DateTime.Now.DayOfWeek }),
        ["/tutorial_update_sqidx"] = r =>
        {
            a.State["TutorialSqIndex"] = U(r, "TutorialSqIndex");
            return Ok();
        },
    };

    string ShopData() => new JObject { ["Table_Shop"] = a.List("Shop") }.ToString(Formatting.None);
}
