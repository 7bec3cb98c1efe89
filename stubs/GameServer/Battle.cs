// Stand-in for the game's battle rules: the squads' androids against the stage's waves (its mob groups' monsters),
// each one acting once a round in the order of its turn speed; damage from the tables' stats, in the plainest formula.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer;

public sealed class Battle
{
    public sealed class Actor
    {
        public ulong Aid, PCId;
        public string Key, Group;
        public int Wave, Grid, Level, HP, MaxHP, Atk, Def, Speed;
        public JArray Skills;
        public string Pick = "";
        public ulong PickTarget;
        public int PickGrid;
        public bool Alive => HP > 0;
    }

    public readonly JObject Stage;
    public readonly List<Actor> Monsters = new();
    // The androids fighting, and the squad waiting to come in (a friend's support squad).
    public List<Actor> Pcs = new(), Bench = new();
    // The friend's androids as the client's PCInfo.
    public readonly JArray FriendPCs = new();
    // The account's skills used this wave: their experience and level before it, and the experience gained.
    public readonly Dictionary<JObject, (int Exp, int Level, int Gained)> SkillsUsed = new();
    public readonly int Waves;
    public int Wave, Round = 1, Shifts;
    readonly Queue<Actor> order = new();
    int trid;

    static int Stat(JObject row, string name, int level) => (int)((double?)row?[name] ?? 0) + (int)((double?)row?[name + "_LvUp"] ?? 0) * (level - 1);

    Battle(JObject stage)
    {
        Stage = stage;
        Shifts = (int?)stage["SquadShiftLimit"] ?? 0;
        var groups = Enumerable.Range(1, 9).Select(n => stage["WaveMobGroup" + n]).Append(stage["BossMobGroup"])
            .Select(g => g?.Select(k => (string)k).ToList()).Where(g => g is { Count: > 0 }).ToList();
        Waves = groups.Count;
        ulong aid = 1000000;
        for (int wave = 0; wave < Waves; wave++)
            foreach (var key in groups[wave])
            {
                var group = Account.Row("Table_MobGroup", key);
                var mobs = group?["MobIndex"]?.Select(m => (string)m).ToList() ?? new List<string>();
                for (int i = 0; i < mobs.Count; i++)
                {
                    int level = (int?)group["MobLevel"]?[i] ?? 1;
                    var ability = Account.Row("Table_MonsterAbility", mobs[i]);
                    var skills = Account.Row("Table_SkillGroup", (string)Account.Row("Table_Monster", mobs[i])?["SkillGroupIndex"]);
                    var m = new Actor
                    {
                        Aid = aid++, Key = mobs[i], Group = key, Wave = wave, Grid = (int?)group["MobGridPos"]?[i] ?? i, Level = level,
                        HP = Stat(ability, "HP", level), Atk = Stat(ability, "ATK", level), Def = Stat(ability, "DEF", level),
                        Speed = Stat(ability, "TurnSpeed", level),
                        Skills = new JArray(new JObject { ["SkillKeyString"] = skills?["SkillIndex1"], ["SkillLevel"] = 1 }),
                    };
                    m.MaxHP = m.HP;
                    Monsters.Add(m);
                }
            }
    }

    // The stage's waves and the androids standing on the chosen squads' slots, the friend's support squad on the bench;
    // null when the stage or the squads are empty.
    public static Battle Enter(Account a, string stageKey, IEnumerable<int> squads, JObject friend)
    {
        var stage = Account.Row("Table_MapStage", stageKey);
        if (stage == null)
            return null;
        var battle = new Battle(stage);
        foreach (var squad in squads.Select(n => a.Find("Squads", "SquadIndex", (ulong)n)).Where(s => s != null))
            foreach (var (slot, grid) in squad["SquadSlotList"].Select((s, i) => (s, i)))
            {
                var pc = a.PC((ulong)slot["PCId"]);
                if (pc == null || (int)pc["HP"] <= 0)
                    continue;
                var ability = Account.Row("Table_PCAbility", (string)pc["Index"]);
                int level = (int)pc["Level"];
                battle.Pcs.Add(new Actor
                {
                    Aid = (ulong)pc["PCId"], PCId = (ulong)pc["PCId"], Key = (string)pc["Index"], Group = squad["SquadIndex"].ToString(),
                    Grid = grid, Level = level, HP = (int)pc["HP"], MaxHP = (int)pc["MaxHP"],
                    Atk = Stat(ability, "ATK", level) + (int)pc["ATK"], Def = Stat(ability, "DEF", level) + (int)pc["DEF"],
                    Speed = Stat(ability, "TurnSpeed", level) + (int)pc["TURNSPEED"], Skills = (JArray)pc["HaveSkillList"],
                });
            }
        battle.Support(friend);
        return battle.Pcs.Count == 0 || battle.Waves == 0 ? null : battle;
    }

    // The friend's squad (its SquadInPCList: key, grade, level) made from the tables: its stats at its level, its skill group
    // at level 1; its androids stand on the middle line's slots (3, 4, 5).
    void Support(JObject friend)
    {
        foreach (var (simple, i) in (friend?["SquadInPCList"] ?? new JArray()).Select((p, i) => (p, i)))
        {
            string key = (string)simple["Index"];
            int level = (int)simple["Level"];
            var ability = Account.Row("Table_PCAbility", key);
            var group = Account.Row("Table_SkillGroup", (string)Account.Row("Table_PC", key)?["SkillGroupIndex"]);
            var skills = new JArray(Enumerable.Range(1, 10).Select(n => (string)group?["SkillIndex" + n]).Where(k => k != null && k != "0")
                .Select(k => new JObject { ["SkillExp"] = 0, ["SkillKeyString"] = k, ["SkillLevel"] = 1 }));
            var pc = new Actor
            {
                Aid = (ulong)simple["PCId"], PCId = (ulong)simple["PCId"], Key = key, Group = "255", Grid = 3 + i, Level = level,
                HP = Stat(ability, "HP", level), Atk = Stat(ability, "ATK", level), Def = Stat(ability, "DEF", level),
                Speed = Stat(ability, "TurnSpeed", level), Skills = skills,
            };
            pc.MaxHP = pc.HP;
            Bench.Add(pc);
            FriendPCs.Add(new JObject
            {
                ["PCId"] = pc.PCId, ["Index"] = key, ["Grade"] = simple["Grade"], ["Level"] = level, ["HP"] = pc.HP, ["MaxHP"] = pc.MaxHP,
                ["HaveSkillList"] = skills, ["HaveSkinList"] = new JArray(), ["PCEquipSlotList"] = new JArray(),
                ["PCEnchantAttrInfoList"] = new JArray(), ["SetSkinKeyString"] = "",
            });
        }
    }

    // The squad on the bench comes in for the one fighting (a squad shift).
    public void Shift()
    {
        (Pcs, Bench) = (Bench, Pcs);
        Shifts--;
    }

    public IEnumerable<Actor> Fighting => Pcs.Where(p => p.Alive).Concat(Monsters.Where(m => m.Wave == Wave && m.Alive));

    public bool Lost => !Pcs.Any(p => p.Alive);

    public bool WaveCleared => !Monsters.Any(m => m.Wave == Wave && m.Alive);

    // The client's TurnInfo list: who acts this round, in order, with the action points of one action (Const.ACTIVE_ROUND).
    public JArray Turns() => new(Ordered().Select((t, i) => new JObject
    {
        ["Aid"] = t.Aid, ["Index"] = i, ["IsReserveSkill"] = 0, ["PreTurnPos"] = 0, ["ReserveRound"] = Round,
        ["ReserveSkillKeyString"] = "", ["TurnPos"] = 10,
    }));

    IEnumerable<Actor> Ordered() => Fighting.OrderByDescending(t => t.Speed).ThenBy(t => t.PCId == 0).ThenBy(t => t.Grid);

    // The player's choices for the androids (SkillSelectInfo): a skill, "Wait", or "Move" to a grid cell.
    public void Pick(JArray selects)
    {
        foreach (var s in selects)
        {
            var pc = Pcs.FirstOrDefault(p => p.Aid == (ulong)s["Aid"]);
            if (pc == null)
                continue;
            pc.Pick = (string)s["SkillKeyString"] ?? "";
            pc.PickTarget = (ulong?)s["TargetAid"] ?? 0;
            pc.PickGrid = (int?)s["TargetGridPos"] ?? 0;
        }
        order.Clear();
        foreach (var t in Ordered())
            order.Enqueue(t);
    }

    public void NextRound()
    {
        Round++;
        foreach (var pc in Pcs)
            pc.Pick = "";
    }

    public void NextWave()
    {
        Wave++;
        NextRound();
    }

    // The next action of this round: the S2C_HP of what it hit, and its AttackTargetInfo; null when the round is over.
    public (List<JObject> Hits, JObject Attack, int Grid)? Act()
    {
        while (order.Count > 0 && !Lost && !WaveCleared)
        {
            var actor = order.Dequeue();
            if (!actor.Alive)
                continue;
            var attack = new JObject
            {
                ["AttackerAid"] = actor.Aid, ["SsInfoList"] = new JArray(), ["TargetAidList"] = new JArray(), ["TargetGridList"] = new JArray(),
            };
            var hits = new List<JObject>();
            if (actor.Pick == "Wait" || actor.Pick == "Move")
            {
                attack["AttackerSkillKeyString"] = actor.Pick;
                if (actor.Pick == "Move" && !Pcs.Any(p => p.Alive && p.Grid == actor.PickGrid))
                {
                    actor.Grid = actor.PickGrid;
                    ((JArray)attack["SsInfoList"]).Add(new JObject { ["TargetAID"] = actor.Aid, ["Type"] = 0, ["Value"] = actor.Grid, ["SkillKeyString"] = "Move" });
                }
                return (hits, attack, actor.Grid);
            }
            var skill = actor.Skills.FirstOrDefault(s => (string)s["SkillKeyString"] == actor.Pick) ?? actor.Skills[0];
            string key = (string)skill["SkillKeyString"];
            attack["AttackerSkillKeyString"] = key;
            var level = Account.Row("Table_SkillLevel", key + "_" + skill["SkillLevel"]);
            int targetType = (int?)Account.Row("Table_Skill", key)?["TargetType"] ?? 0;
            var foes = (actor.PCId != 0 ? Monsters.Where(m => m.Wave == Wave) : Pcs).Where(f => f.Alive).OrderBy(f => f.Grid).ToList();
            var target = targetType < 3 ? actor : foes.FirstOrDefault(f => f.Aid == actor.PickTarget) ?? foes[0];
            ((JArray)attack["TargetAidList"]).Add(target.Aid);
            if (target != actor)
            {
                double rate = double.TryParse((string)level?["SkillAttackRate"], out var r) ? r : 1;
                int damage = Math.Max(1, (int)Math.Round(actor.Atk * rate) - target.Def);
                target.HP = Math.Max(0, target.HP - damage);
                hits.Add(new JObject
                {
                    ["Trid"] = ++trid, ["Aid"] = target.Aid, ["Aid_Doer"] = actor.Aid, ["HP"] = target.HP, ["Damage"] = damage,
                    ["DamageType"] = 0, ["IsCri"] = 0, ["BuffEffectType"] = 0,
                });
            }
            return (hits, attack, target.Grid);
        }
        return null;
    }
}
