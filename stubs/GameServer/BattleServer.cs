// Stand-in for the game's battle server: version check, login, stage entry and loading, then a plain win and logout.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed class BattleServer : Frames
{
    // Packet ids: the index of the name in the client's C2S and S2C enums.
    const int C2S_PACKET_VERSION = 1, C2S_BATTLE_LOGIN = 3, C2S_ENTER_STAGE = 4, C2S_STAGE_RESOURCE_LOADING_STATE = 5,
        C2S_REQUEST_START_TURN_PLAY = 6, C2S_BATTLE_LOGOUT = 11, C2S_CHECK_CONNECTION = 23;
    const int S2C_PACKET_VERSION_SUCCESS = 0, S2C_BATTLE_LOGIN_SUCCESS = 3, S2C_ENTER_STAGE_SUCCESS = 6, S2C_LOAD_STAGE_RESOURCE = 7,
        S2C_STAGE_CLEAR = 19, S2C_STAGECLEAR_UPDATE = 26, S2C_BATTLE_LOGOUT = 29, S2C_CHECK_CONNECTION = 45;

    readonly Account a;
    readonly Dictionary<Connection, string> stages = new();

    public BattleServer(Account account, IPAddress address, int port) : base(address, port)
    {
        a = account;
    }

    static string Json(object value) => JsonConvert.SerializeObject(value, Formatting.None);

    protected override void Serve(Connection c, int id, BinaryReader body)
    {
        lock (a)
        {
            switch (id)
            {
                case C2S_PACKET_VERSION:
                    c.Send(S2C_PACKET_VERSION_SUCCESS);
                    break;
                case C2S_BATTLE_LOGIN:
                    body.ReadString();
                    c.Wid = body.ReadUInt64();
                    c.Send(S2C_BATTLE_LOGIN_SUCCESS);
                    break;
                case C2S_ENTER_STAGE:
                    EnterStage(c, body.ReadString(), body.ReadInt32(), JsonConvert.DeserializeObject<List<int>>(body.ReadString()));
                    break;
                case C2S_STAGE_RESOURCE_LOADING_STATE:
                    if (body.ReadInt32() >= 100)
                        c.Send(S2C_ENTER_STAGE_SUCCESS, w =>
                        {
                            w.Write(a.Currency("Metal"));
                            w.Write(a.Currency("Nutrient"));
                            w.Write(a.Currency("Power"));
                        });
                    break;
                case C2S_REQUEST_START_TURN_PLAY:
                    if (stages.Remove(c, out var stage))
                        Win(c, stage);
                    break;
                case C2S_CHECK_CONNECTION:
                    c.Send(S2C_CHECK_CONNECTION);
                    break;
                case C2S_BATTLE_LOGOUT:
                    c.Send(S2C_BATTLE_LOGOUT);
                    break;
            }
        }
    }

    protected override void Closed(Connection c)
    {
        lock (a)
            stages.Remove(c);
    }

    // The squads' androids stand on their squad slots; the seed's monsters stand against them.
    void EnterStage(Connection c, string stage, int difficulty, List<int> squads)
    {
        stages[c] = stage;
        var pcs = squads.Select(n => a.Find("Squads", "SquadIndex", (ulong)n)).Where(s => s != null)
            .SelectMany(s => s["SquadSlotList"].Select((slot, i) => (pc: a.PC((ulong)slot["PCId"]), i)))
            .Where(p => p.pc != null)
            .Select(p => new JObject { ["Aid"] = p.pc["PCId"], ["GridPosIndex"] = p.i, ["HP"] = p.pc["HP"], ["MaxHP"] = p.pc["MaxHP"], ["PCID"] = p.pc["PCId"] });
        var monsters = a.Objects("Monsters").Select((m, i) =>
        {
            var monster = (JObject)m.DeepClone();
            monster["Aid"] = 1000000 + i;
            monster["MobGroupKeyString"] = "MobGroup_" + stage + "_W1";
            return monster;
        });
        c.Send(S2C_LOAD_STAGE_RESOURCE, w =>
        {
            w.Write(stage);
            w.Write(0UL);
            w.Write(Json(pcs));
            w.Write(Json(monsters));
            w.Write("[]");
        });
    }

    // A plain win: the stage counts one more clear with its first mission done.
    void Win(Connection c, string stage)
    {
        var clear = a.Objects("StageClears").FirstOrDefault(s => (string)s["StageKeyString"] == stage);
        if (clear == null)
            a.List("StageClears").Add(clear = new JObject
            {
                ["ClearCount"] = 0,
                ["MissionInfoList"] = new JArray(new JObject { ["MissionKeyString"] = "Mission_Clear", ["SuccessYN"] = 1 }),
                ["StageKeyString"] = stage,
                ["UID"] = a.NewId(),
            });
        clear["ClearCount"] = (int)clear["ClearCount"] + 1;
        c.Send(S2C_STAGECLEAR_UPDATE, w => w.Write(Json(clear)));
        c.Send(S2C_STAGE_CLEAR, w =>
        {
            w.Write((byte)1);
            w.Write(0u);
            w.Write(Json(clear["MissionInfoList"]));
            w.Write(Json(new { Cash = 0, ItemRewardList = new JArray(), Metal = 0, Nutrient = 0, PCRewardList = new JArray(), Power = 0 }));
        });
    }
}
