// Stand-in for the game's battle server: version check, login, stage entry (its cost paid), then the battle turn by turn
// as the client's packets lead it (Battle.cs), and the clear's record, experience and rewards put on the account.
using System;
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
        C2S_REQUEST_START_TURN_PLAY = 6, C2S_SKILL_SELECT_COMPLETE = 7, C2S_SKILL_PLAY_TIME_ENDED = 8, C2S_WAVE_CHANGE_ENDED = 9,
        C2S_ROUND_CHANGE_ENDED = 10, C2S_BATTLE_LOGOUT = 11, C2S_CHANGE_FRIENDSQUAD = 16, C2S_CHECK_CONNECTION = 23;
    const int S2C_PACKET_VERSION_SUCCESS = 0, S2C_BATTLE_LOGIN_SUCCESS = 3, S2C_ENTER_STAGE_FAIL = 5, S2C_ENTER_STAGE_SUCCESS = 6,
        S2C_LOAD_STAGE_RESOURCE = 7, S2C_START_NEW_TURN = 15, S2C_HP = 16, S2C_ATTACK_TARGET = 17, S2C_CHANGE_WAVE_BEGIN = 18,
        S2C_STAGE_CLEAR = 19, S2C_CREATEPC_SUCCESS = 21, S2C_CHANGE_ROUND = 25, S2C_STAGECLEAR_UPDATE = 26, S2C_ITEM_UPDATE = 27,
        S2C_SKILL_LEVELUP = 28, S2C_BATTLE_LOGOUT = 29, S2C_CHANGE_FRIENDSQUAD = 33, S2C_ACCOUNT_EXP = 39, S2C_CHECK_CONNECTION = 45;
    const int SkillExpPerUse = 10;
    const int NoStage = 1, NotEnoughResources = 2, DailyMode = 2;

    readonly Account a;
    readonly Dictionary<Connection, Battle> battles = new();

    public BattleServer(Account account, IPAddress address, int port) : base(address, port)
    {
        a = account;
    }

    static string Json(object value) => JsonConvert.SerializeObject(value, Formatting.None);

    protected override void Serve(Connection c, int id, BinaryReader body)
    {
        lock (a)
        {
            battles.TryGetValue(c, out var b);
            switch (id)
            {
                case C2S_PACKET_VERSION:
                    c.Send(S2C_PACKET_VERSION_SUCCESS);
                    break;
                case C2S_BATTLE_LOGIN:
                    body.ReadString();
                    body.ReadUInt64();
                    c.FriendWid = body.ReadUInt64();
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
                case C2S_REQUEST_START_TURN_PLAY or C2S_WAVE_CHANGE_ENDED when b != null:
                    StartTurn(c, b, true);
                    break;
                case C2S_SKILL_SELECT_COMPLETE when b != null:
                    b.Pick(JArray.Parse(body.ReadString()));
                    StartTurn(c, b, false);
                    Next(c, b);
                    break;
                case C2S_SKILL_PLAY_TIME_ENDED when b != null:
                    Next(c, b);
                    break;
                case C2S_CHANGE_FRIENDSQUAD when b != null:
                    b.Shift();
                    c.Send(S2C_CHANGE_FRIENDSQUAD, w =>
                    {
                        w.Write(0);
                        w.Write(b.Shifts);
                    });
                    break;
                case C2S_ROUND_CHANGE_ENDED when b != null:
                    b.NextRound();
                    StartTurn(c, b, true);
                    break;
                case C2S_CHECK_CONNECTION:
                    c.Send(S2C_CHECK_CONNECTION);
                    break;
                case C2S_BATTLE_LOGOUT:
                    battles.Remove(c);
                    c.Send(S2C_BATTLE_LOGOUT);
                    break;
            }
        }
    }

    protected override void Closed(Connection c)
    {
        lock (a)
            battles.Remove(c);
    }

    // The androids of the chosen squads, the friend's support squad (the friend named at login) and every wave's monsters
    // are loaded at once; the sortie's resources are paid (none for daily training, whose squad choice shows none),
    // and a daily stage's training tickets (the TokenCost of its level in Table_DailyStage).
    void EnterStage(Connection c, string stage, int difficulty, List<int> squads)
    {
        var friend = a.Objects("Friends").FirstOrDefault(f => (ulong)f["WID"] == c.FriendWid);
        var b = Battle.Enter(a, stage, squads, friend);
        bool daily = (int?)b?.Stage["GameModeType"] == DailyMode;
        var cost = new[] { "Metal", "Nutrient", "Power" }.ToDictionary(n => n, n => daily ? 0 : b?.Pcs.Sum(p => Cost(p, n)) ?? 0);
        cost["TrainingTicket"] = Account.Tables["Table_DailyStage"].OfType<JObject>().SelectMany(r => Enumerable.Range(1, 4)
            .Where(n => (string)r["Daily_StageKey_" + n] == stage).Select(n => (int?)r["TokenCost_" + n] ?? 0)).FirstOrDefault();
        int error = b == null ? NoStage : cost.Any(k => a.Currency(k.Key) < k.Value) ? NotEnoughResources : 0;
        if (error != 0)
        {
            c.Send(S2C_ENTER_STAGE_FAIL, w => w.Write(error));
            return;
        }
        foreach (var (name, amount) in cost)
            a.AddCurrency(name, -amount);
        battles[c] = b;
        c.Send(S2C_LOAD_STAGE_RESOURCE, w =>
        {
            w.Write(stage);
            w.Write(friend == null ? 0UL : c.FriendWid);
            w.Write(Json(b.Pcs.Concat(b.Bench).Select(p => new { p.Aid, GridPosIndex = p.Grid, p.HP, p.MaxHP, PCID = p.PCId })));
            w.Write(Json(b.Monsters.Select(m => new { m.Aid, Grade = 1, GridPosIndex = m.Grid, m.HP, Index = m.Key, m.Level, m.MaxHP, MobGroupKeyString = m.Group })));
            w.Write(Json(b.FriendPCs));
        });
    }

    // Table_RequireResource: what one android costs to send out, by its body, class, role and grade.
    int Cost(Battle.Actor pc, string name)
    {
        var table = Account.Row("Table_PC", pc.Key);
        int grade = (int)a.PC(pc.PCId)["Grade"];
        var row = Account.Tables["Table_RequireResource"].OfType<JObject>().FirstOrDefault(r =>
            new[] { "ActorBodyType", "ActorClassType", "RoleType" }.All(f => ((int?)r[f] ?? 0) == ((int?)table?[f] ?? 0))
            && (int?)r["Grade"] == grade && ((int?)r["CoreLink"] ?? 0) == 0);
        return (int?)row?[name] ?? 0;
    }

    void StartTurn(Connection c, Battle b, bool select)
    {
        var turns = Json(b.Turns());
        c.Send(S2C_START_NEW_TURN, w =>
        {
            w.Write((byte)b.Round);
            w.Write((byte)(select ? 1 : 0));
            w.Write(turns);
            w.Write(turns);
        });
    }

    // The next action of the round, or the round's end: the wave cleared, the battle lost, or the next round.
    void Next(Connection c, Battle b)
    {
        var act = b.Act();
        if (act is var (hits, attack, grid))
        {
            foreach (var hit in hits)
                c.Send(S2C_HP, w =>
                {
                    w.Write((int)hit["Trid"]);
                    w.Write((ulong)hit["Aid"]);
                    w.Write((ulong)hit["Aid_Doer"]);
                    w.Write((ushort)(int)hit["HP"]);
                    w.Write((int)hit["Damage"]);
                    w.Write((int)hit["DamageType"]);
                    w.Write((byte)0);
                    w.Write(0);
                });
            c.Send(S2C_ATTACK_TARGET, w =>
            {
                w.Write(grid);
                w.Write((byte)0);
                w.Write(Json(new[] { attack }));
            });
            var skill = a.PC((ulong)attack["AttackerAid"])?["HaveSkillList"].OfType<JObject>().FirstOrDefault(s => (string)s["SkillKeyString"] == (string)attack["AttackerSkillKeyString"]);
            if (skill != null && GainSkillExp(b, skill))
                c.Send(S2C_SKILL_LEVELUP, w =>
                {
                    w.Write((ulong)attack["AttackerAid"]);
                    w.Write(Json(skill));
                });
        }
        else if (b.Lost)
            End(c, b, false);
        else if (b.WaveCleared)
            WaveCleared(c, b);
        else
            c.Send(S2C_CHANGE_ROUND, w => w.Write(Json(b.Fighting.Select(t => new { t.Aid, GridPosIndex = t.Grid, TeamId = t.PCId != 0 ? 0 : 1 }))));
    }

    // Each of the account's androids in the sortie still standing (fighting or on the bench while a friend's squad fights)
    // gets 10 experience a level of the wave's monsters, and the wave's skill experience is shown (every skill of theirs,
    // before and after); the last wave ends the stage.
    void WaveCleared(Connection c, Battle b)
    {
        int exp = b.Monsters.Where(m => m.Wave == b.Wave).Sum(m => 10 * m.Level);
        var own = b.Pcs.Concat(b.Bench).Where(p => p.Alive && a.PC(p.PCId) != null).ToList();
        var levels = new JArray(own.Select(p => GainExp(a.PC(p.PCId), exp)));
        var skills = new JArray(own.Select(p => new JObject
        {
            ["PCID"] = p.PCId,
            ["SkillInfo"] = new JArray(p.Skills.OfType<JObject>().Select(s =>
            {
                var (before, level, gained) = b.SkillsUsed.GetValueOrDefault(s, ((int)s["SkillExp"], (int)s["SkillLevel"], 0));
                return new JObject
                {
                    ["SkillKeyString"] = s["SkillKeyString"], ["BeforeExp"] = before, ["BeforeLevel"] = level, ["OffsetExp"] = gained,
                    ["AfterExp"] = s["SkillExp"], ["AfterLevel"] = s["SkillLevel"],
                };
            })),
        }));
        b.SkillsUsed.Clear();
        bool last = b.Wave + 1 >= b.Waves;
        c.Send(S2C_CHANGE_WAVE_BEGIN, w =>
        {
            w.Write(last ? 255 : b.Wave + 1);
            w.Write((byte)0);
            w.Write(0UL);
            w.Write(Json(levels));
            w.Write(Json(skills));
            w.Write(Json(new GiftInfo()));
        });
        if (last)
            End(c, b, true);
        else
            b.NextWave();
    }

    JObject GainExp(JObject pc, int exp)
    {
        var info = new JObject { ["PCID"] = pc["PCId"], ["BeforeExp"] = pc["CurrentExp"], ["BeforeLevel"] = pc["Level"], ["BeforeHP"] = pc["HP"], ["OffsetExp"] = exp };
        int level = (int)pc["Level"], total = (int)pc["CurrentExp"] + exp;
        for (int need; (need = (int?)Account.Row("Table_PCExp", pc["Grade"] + "_" + level)?["NeedExp"] ?? 0) > 0 && total >= need; level++)
            total -= need;
        pc["Level"] = level;
        pc["CurrentExp"] = total;
        info.Merge(new JObject { ["AfterExp"] = total, ["AfterLevel"] = level, ["AfterHP"] = pc["HP"] });
        return info;
    }

    // A use of one of the account's skills gives it SkillExpPerUse experience; Table_SkillLevelExp's requirement for its
    // level moves it up while Table_SkillLevel has the next level. True when it went up.
    bool GainSkillExp(Battle b, JObject skill)
    {
        string key = (string)skill["SkillKeyString"];
        int level = (int)skill["SkillLevel"], exp = (int)skill["SkillExp"];
        var (before, from, gained) = b.SkillsUsed.GetValueOrDefault(skill, (exp, level, 0));
        b.SkillsUsed[skill] = (before, from, gained + SkillExpPerUse);
        exp += SkillExpPerUse;
        for (int need; (need = (int?)Account.Row("Table_SkillLevelExp", level.ToString())?["RequireSkillExp"] ?? 0) > 0 && exp >= need
            && Account.Row("Table_SkillLevel", key + "_" + (level + 1)) != null; level++)
            exp -= need;
        skill["SkillExp"] = exp;
        bool up = level > (int)skill["SkillLevel"];
        skill["SkillLevel"] = level;
        return up;
    }

    // The stage's end: the androids keep their HP; a clear is recorded with its missions and gives the stage's rewards
    // (Table_Reward: the stage's, the first clear's, all missions' once), then the client shows the result.
    void End(Connection c, Battle b, bool won)
    {
        battles.Remove(c);
        foreach (var p in b.Pcs.Concat(b.Bench).Where(p => a.PC(p.PCId) != null))
            a.PC(p.PCId)["HP"] = p.HP;
        var missions = new JArray(Enumerable.Range(1, 4).Select(n => (string)b.Stage["StageMission" + n]).Where(k => !string.IsNullOrEmpty(k) && k != "0")
            .Select(k => new JObject
            {
                ["MissionKeyString"] = k,
                ["SuccessYN"] = won && (k != "Mission_NoLoss" || b.Pcs.All(p => p.Alive)) && (k != "Mission_Turn10" || b.Round <= 10) ? 1 : 0,
            }));
        var gift = new GiftInfo();
        uint exp = 0;
        if (won)
        {
            string key = (string)b.Stage["Key"];
            var clear = a.Objects("StageClears").FirstOrDefault(s => (string)s["StageKeyString"] == key);
            bool allBefore = clear != null && clear["MissionInfoList"].All(m => (int)m["SuccessYN"] == 1);
            if (clear == null)
                a.List("StageClears").Add(clear = new JObject { ["ClearCount"] = 0, ["MissionInfoList"] = missions, ["StageKeyString"] = key, ["UID"] = a.NewId() });
            clear["ClearCount"] = (int)clear["ClearCount"] + 1;
            foreach (var (best, now) in clear["MissionInfoList"].Zip(missions))
                best["SuccessYN"] = Math.Max((int)best["SuccessYN"], (int)now["SuccessYN"]);
            var rewards = b.Stage["RewardIndex"].Select(k => (string)k).ToList();
            if ((int)clear["ClearCount"] == 1)
                rewards.Add((string)b.Stage["Stage_FirstClear_Reward"]);
            if (!allBefore && clear["MissionInfoList"].All(m => (int)m["SuccessYN"] == 1))
                rewards.Add((string)b.Stage["Stage_AllMissionClear_Reward"]);
            foreach (var row in rewards.Select(k => Account.Row("Table_Reward", k)).Where(r => r != null))
                exp += Give(c, gift, row);
            c.Send(S2C_ACCOUNT_EXP, w =>
            {
                w.Write((int)a.User["AccountLevel"]);
                w.Write((int)a.User["AccountExp"]);
            });
            c.Send(S2C_STAGECLEAR_UPDATE, w => w.Write(Json(clear)));
        }
        c.Send(S2C_STAGE_CLEAR, w =>
        {
            w.Write((byte)(won ? 1 : 0));
            w.Write(exp);
            w.Write(Json(missions));
            w.Write(Json(gift));
        });
    }

    // One Table_Reward row on the account (its maxima, plainly): currencies, account experience, items and androids.
    uint Give(Connection c, GiftInfo gift, JObject row)
    {
        uint Max(string name) => (uint?)row[name + "Max"] ?? 0;
        foreach (var name in new[] { "Cash", "Metal", "Nutrient", "Power" })
            a.AddCurrency(name, Max(name));
        gift.Cash += Max("Cash");
        gift.Metal += Max("Metal");
        gift.Nutrient += Max("Nutrient");
        gift.Power += Max("Power");
        uint exp = Max("AccountExp");
        int level = (int)a.User["AccountLevel"], total = (int)a.User["AccountExp"] + (int)exp;
        for (int need; (need = (int?)Account.Row("Table_AccountExp", level.ToString())?["NeedExp"] ?? 0) > 0 && total >= need; level++)
            total -= need;
        a.User["AccountLevel"] = level;
        a.User["AccountExp"] = total;
        var reward = new Reward(a);
        foreach (var (key, count) in row["ItemIndexString"].Zip(row["ItemCount"], (k, n) => ((string)k, (int)n)))
            reward.Item(key, count);
        foreach (var item in reward.Items)
        {
            gift.ItemRewardList.Add(item["Info"]);
            c.Send(S2C_ITEM_UPDATE, w =>
            {
                w.Write((byte)(int)item["UpdateType"]);
                w.Write(Json(item["Info"]));
            });
        }
        foreach (var template in row["CharIndexString"].Select(k => a.Objects("MakingPCs").FirstOrDefault(p => (string)p["Index"] == (string)k)).Where(t => t != null))
        {
            var pc = a.NewPC(template);
            gift.PCRewardList.Add(new JObject { ["Grade"] = pc["Grade"], ["PCKeyString"] = pc["Index"] });
            c.Send(S2C_CREATEPC_SUCCESS, w => w.Write(Json(pc)));
        }
        return exp;
    }

    // The client's GiveRewardInfo.
    sealed class GiftInfo
    {
        public uint Cash, Metal, Nutrient, Power;
        public JArray ItemRewardList = new(), PCRewardList = new();
    }
}
