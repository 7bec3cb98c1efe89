/*
 * Holds static helpers that many screens share. They cover NGUI color tags, number and time text,
 * click and tooltip wiring, sprite names, squad and character lookups, skill text, battle-result
 * cells, sort comparers, placing UI over world points, and widget fades. Most of them read game
 * state from SingleTon<DataManager> and return plain values or strings. The IsCheck methods open a
 * message box and return true when something falls short, so the caller can stop. The nested cell
 * classes bind to a transform through LoadUI, which must run before their other calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LO_ClientNetwork;
using UnityEngine;

// 여러 화면이 함께 쓰는 도움 함수들
public static class Common
{
    #region 색 (NGUI 색 코드)
    /// <summary>
    /// Colored text is built as a color tag, then the text, then COLOR_END, as SetResource and the
    /// skill and result texts do.
    /// </summary>
    public static string COLOR_END = "[-]";
    public static string COLOR_NORMAL;
    public static string COLOR_WHITE;
    public static string COLOR_RED;
    public static string COLOR_GREEN;
    public static string COLOR_YELLOW;
    public static string COLOR_BUFFEFFECT;

    /// <summary>
    /// The static constructor also runs this, so the color fields are set before any member of
    /// Common is used.
    /// </summary>
    public static void InitColor()
    {
        COLOR_NORMAL = "[c][ffffff]";
        COLOR_WHITE = "[c][ffffff]";
        COLOR_RED = "[c][ff3c3c]";
        COLOR_GREEN = "[c][50e646]";
        COLOR_YELLOW = "[c][ffd200]";
        COLOR_BUFFEFFECT = "[c][64c8ff]";
    }

    static Common()
    {
        InitColor();
    }
    #endregion

    #region 전투 배속
    /// <summary>
    /// The two arrays run in parallel: the same index gives a multiplier and its label, so index 1
    /// gives 1.5f and "x1.5".
    /// </summary>
    public static float[] GameSpeedArray = { 1f, 1.5f, 2f };
    public static string[] strGameSpeedArray = { "x1", "x1.5", "x2" };
    #endregion

    public enum DISASSEMBLE_TYPE
    {
        SQUAD = 0,
        CHARACTER = 1,
    }

    public enum ENCHANT_EXCLUSIVE
    {
        NONE = 0,
        SPECIAL_ACTIVE = 1,
    }

    #region 숫자, 시간, 문자열
    public static string ConvertCommaNumber(string number)
    {
        long value;
        // Text that does not parse as a whole long is returned unchanged, so "abc" stays "abc"
        // while "1234567" becomes "1,234,567".
        if (!long.TryParse(number, out value))
            return number;
        return ConvertCommaNumber(value);
    }

    public static string ConvertCommaNumber(long number)
    {
        // Thousands are grouped with the current culture's separator; zero shows as "0", and -1500
        // becomes "-1,500".
        return number.ToString("#,##0");
    }

    public static string ConvertCommaNumber(double number)
    {
        // Keeps up to two decimals and drops trailing zeros: 1234.5 becomes "1,234.5" and 2.0
        // becomes "2".
        return number.ToString("#,##0.##");
    }

    public static string ConvertSecToTimeString(ulong sec)
    {
        // Values above long.MaxValue are capped before the cast so they cannot wrap to a negative
        // number; the long overload then turns such huge values into 0.
        return ConvertSecToTimeString((long)Math.Min(sec, long.MaxValue));
    }

    // 남은 시간: 00:00:00 (시간은 24를 넘을 수 있다), 지난 시간(음수)은 0
    public static string ConvertSecToTimeString(long sec)
    {
        // Negative values, and values over 100 years of 365 days, are treated as no time and show
        // as 00:00:00.
        if (sec < 0 || sec > 100L * 365 * 24 * 3600)
            sec = 0;
        // Hours are not wrapped at 24: 90061 seconds is 25 hours, 1 minute and 1 second, which
        // gives "25:01:01".
        return string.Format("{0:00}:{1:00}:{2:00}", sec / 3600, sec / 60 % 60, sec % 60);
    }

    public static string ConvertSecToTimeStringLast(ulong sec)
    {
        return ConvertSecToTimeStringLast((long)Math.Min(sec, long.MaxValue));
    }

    // 가장 큰 단위 하나만: 3d, 5h, 12m
    public static string ConvertSecToTimeStringLast(long sec)
    {
        if (sec < 0)
            sec = 0;
        // Each unit is truncated, not rounded: 90000 becomes "1d", 3599 becomes "59m", and
        // anything under a minute, including 0, becomes "1m".
        if (sec >= 86400)
            return (sec / 86400) + "d";
        if (sec >= 3600)
            return (sec / 3600) + "h";
        return Math.Max(1, sec / 60) + "m";
    }

    // 큰 단위 둘: 3d 5h, 5h 20m, 12m
    public static string ConvertSecToTimeStringLast2(long sec)
    {
        if (sec < 0)
            sec = 0;
        // 93600 seconds is 26 hours, which gives "1d 2h"; 12000 gives "3h 20m". The smaller unit
        // is truncated and seconds never show.
        if (sec >= 86400)
            return (sec / 86400) + "d " + (sec / 3600 % 24) + "h";
        if (sec >= 3600)
            return (sec / 3600) + "h " + (sec / 60 % 60) + "m";
        return Math.Max(1, sec / 60) + "m";
    }

    // 유닉스 시간(초) -> 날짜
    public static string ConverTimeString(ulong unixTime)
    {
        // Caps the seconds at the largest value that FromUnixTimeSeconds accepts, then shows the
        // date in the device's local time zone.
        return DateTimeOffset.FromUnixTimeSeconds((long)Math.Min(unixTime, 253402300799UL)).ToLocalTime().ToString("yyyy-MM-dd HH:mm");
    }

    public static WEEKDAY GetDay()
    {
        // A non-zero weekday from DataManager wins; otherwise the device day is used, where Sunday
        // is 0. A 0 becomes 7, and 1 to 6 pass through unchanged.
        int day = SingleTon<DataManager>.Instance.Weekday != 0 ? SingleTon<DataManager>.Instance.Weekday : (int)DateTime.Now.DayOfWeek;
        return (WEEKDAY)(day == 0 ? 7 : day);
    }

    public static string GetDayString()
    {
        // Gives the WEEKDAY member name, or the number itself if no member has that value.
        return GetDay().ToString();
    }

    public static void SetStringBuilder(UILabel label, params object[] values)
    {
        StringBuilder sb = new StringBuilder();
        // Each value is appended through its own text form, with no separator: (1, "/", 5) gives
        // "1/5".
        foreach (object value in values)
            sb.Append(value);
        label.text = sb.ToString();
    }

    public static float Get3float(float value)
    {
        // Rounds through decimal so the cut lands on exact decimal digits rather than on float
        // steps.
        return (float)Get3Decimal((decimal)value);
    }

    // 소수 셋째 자리까지
    public static decimal Get3Decimal(decimal value)
    {
        // decimal.Round rounds a midpoint to the even digit: 1.2345 gives 1.234 and 1.2355 gives
        // 1.236.
        return decimal.Round(value, 3);
    }

    public static void Shuffle<T>(IList<T> list)
    {
        // Walks from the end, swapping each slot i with a random slot from 0 to i. Random.Range's
        // int maximum is exclusive, hence the i + 1. Lists of 0 or 1 items are left as they are.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T temp = list[i];
            list[i] = list[j];
            list[j] = temp;
        }
    }

    public static T RandomEnum<T>()
    {
        Array values = Enum.GetValues(typeof(T));
        // The exclusive maximum lets every declared value be picked with equal weight.
        return (T)values.GetValue(UnityEngine.Random.Range(0, values.Length));
    }
    #endregion

    #region NGUI 이벤트
    /// <summary>
    /// Pairs a value with the type that the NGUI parameter is declared with.
    /// </summary>
    public class sParameter
    {
        public object value;
        public Type type;

        public sParameter(object value, Type type)
        {
            this.value = value;
            this.type = type;
        }
    }

    public static EventDelegate.Parameter MakeParameter(object value, Type type)
    {
        return new EventDelegate.Parameter(value, type);
    }

    public static void AddonClickEvent(MonoBehaviour target, UIButton button, string methodName, object value, Type type = null)
    {
        // Without a type, the value's runtime type is used, so value must be non-null unless type
        // is given.
        AddonClickEvents(target, button, methodName, new sParameter(value, type ?? value.GetType()));
    }

    public static void AddonClickEvents(MonoBehaviour target, UIButton button, string methodName, params sParameter[] parameters)
    {
        EventDelegate ev = new EventDelegate(target, methodName);
        // Parameters are matched to the method's parameters by position; extra ones are dropped,
        // and any the caller leaves out keep what EventDelegate set up.
        for (int i = 0; i < parameters.Length && i < ev.parameters.Length; i++)
            ev.parameters[i] = MakeParameter(parameters[i].value, parameters[i].type);
        EventDelegate.Add(button.onClick, ev);
    }

    // 누르고 있으면 아이템/캐릭터 툴팁을 띄운다 (data: 테이블 또는 그림 이름)
    public static void AddTooltip(Component target, object data)
    {
        // A string is read as a sprite name and looked up in order: equipment, then consumable,
        // then PC table. The first match becomes the data; any other object is used as it is.
        string sprName = data as string;
        if (sprName != null)
        {
            DataManager dm = SingleTon<DataManager>.Instance;
            data = dm.GetTableItemEquipBySpr(sprName) ?? (object)dm.GetTableItemConsumableBySpr(sprName) ?? dm.GetTablePCBySpr(sprName);
        }
        // With no target or no match, no tooltip handler is set.
        if (target == null || data == null)
            return;
        // Assigning onTooltip replaces any earlier tooltip handler on that object. Only the show
        // event opens a panel, and nothing here closes it.
        UIEventListener.Get(target.gameObject).onTooltip = (go, show) =>
        {
            if (show)
                ShowTooltip(data);
        };
    }

    private static void ShowTooltip(object data)
    {
        // Adds a new tooltip panel each time. Data of any other type leaves the panel without
        // content.
        Panel_ItemTooltip tooltip = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ItemTooltip")).GetComponent<Panel_ItemTooltip>();
        if (data is Table_ItemEquip)
            tooltip.SetItemTooltip((Table_ItemEquip)data);
        else if (data is Table_ItemConsumable)
            tooltip.SetItemTooltip((Table_ItemConsumable)data);
        else if (data is Table_PC)
            tooltip.SetItemTooltip((Table_PC)data);
        else if (data is Table_ShopDesc)
            tooltip.SetItemTooltip((Table_ShopDesc)data);
    }
    #endregion

    #region 그림 이름
    public static string GetGradeSpriteName(UISprite sprite, ROLE_TYPE roleType, int grade)
    {
        // Built from the enum name and the grade: grade 3 gives "UI_Grade_" followed by the role
        // name, "_" and "3".
        return "UI_Grade_" + roleType + "_" + grade;
    }

    public static string GetGradeUnitCreateSpriteName(ROLE_TYPE roleType, int grade)
    {
        return "UI_UnitCreate_Grade_" + roleType + "_" + grade;
    }

    public static string GetItemGradeSpriteNameCommon(ITEM_TYPE itemType, int grade)
    {
        return "UI_ItemGrade_" + itemType + "_" + grade;
    }

    public static string GetSkillAttrIconName(SKILL_ATTR attr)
    {
        return "UI_Icon_SkillAttr_" + attr;
    }

    public static string GetPcInvenSpriteName(ulong pcid)
    {
        ClientPcInfo pc = SingleTon<DataManager>.Instance.GetMyPCClient(pcid);
        // An unknown PC gives an empty sprite name.
        return pc != null ? pc.CurrentSkin.PCInvenIconID : string.Empty;
    }

    public static string GetSquadLeaderSpriteName(SquadInfo squad)
    {
        ClientPcInfo leader = GetLeaderPcInfo(squad);
        return leader != null ? leader.CurrentSkin.PCInvenIconID : string.Empty;
    }

    public static string GetPCCharacter2d(ClientPcInfo pc)
    {
        // Uses the skin's 2D model when the skin has one, and the PC table's model otherwise.
        return pc.CurrentSkin != null && !string.IsNullOrEmpty(pc.CurrentSkin.PC2DModelID) ? pc.CurrentSkin.PC2DModelID : pc.PCTable.PC2DModelID;
    }
    #endregion

    #region 등급, 분류
    /// <summary>
    /// Index 0 to 5 maps to D up to SS.
    /// </summary>
    private static readonly string[] GRADE_NAME = { "D", "C", "B", "A", "S", "SS" };

    public static string GetGradeString(int grade)
    {
        // A grade outside the list is shown as digits: 6 gives "6" and -1 gives "-1".
        return grade >= 0 && grade < GRADE_NAME.Length ? GRADE_NAME[grade] : grade.ToString();
    }

    // 능력치 표시 등급(1~5)을 글자로
    public static string GetStatGradeString(int grade)
    {
        // Stat grades start at 1, so 1 gives "D" and 5 gives "S".
        return GetGradeString(grade - 1);
    }

    public static string GetClassRoleType(ACTOR_CLASS actorClass, ROLE_TYPE roleType)
    {
        return actorClass + " " + roleType;
    }

    public static int GetItemGrade(ItemInfo item)
    {
        Table_ItemEquip table = SingleTon<DataManager>.Instance.GetTableItemEquip(item.ItemKeyString);
        // An item key with no equipment row gives grade 0.
        return table != null ? table.ItemGrade : 0;
    }
    #endregion

    #region 아이템 설명
    private static string Lines(string text)
    {
        // Table text marks line breaks with "&n", which are turned into real newlines.
        return string.IsNullOrEmpty(text) ? string.Empty : text.Replace("&n", "\n");
    }

    public static string GetItemDesc(ItemInfo item)
    {
        return GetItemDesc(SingleTon<DataManager>.Instance.GetTableItemEquip(item.ItemKeyString));
    }

    public static string GetItemDesc(Table_ItemEquip table)
    {
        return table != null ? Lines(table.ItemDesc) : string.Empty;
    }

    public static string GetEquipDesc(Table_ItemEquip table, int enchantLevel)
    {
        // A positive enchant level is appended after the description: level 3 adds " +3", and
        // level 0 adds nothing.
        return GetItemDesc(table) + (enchantLevel > 0 ? " +" + enchantLevel : string.Empty);
    }

    // 상세 설명의 {0}은 강화로 오른 비율(%)
    public static string GetEquipOnlyDetailDesc(Table_ItemEquip table, int enchantLevel)
    {
        if (table == null)
            return string.Empty;
        // The rate is the enchant level times EnchantUpgRate, with up to two decimals: level 4 at
        // 2.5 gives "10". It fills {0} of the detail text.
        string rate = string.Format("{0:0.##}", enchantLevel * table.EnchantUpgRate);
        return string.Format(Lines(table.ItemDesc_Detail), rate);
    }

    public static string GetEquipDetailDesc(ItemInfo item, int addLevel)
    {
        // addLevel previews a higher level: an item at level 2 with addLevel 1 shows the text for
        // level 3.
        return GetEquipOnlyDetailDesc(SingleTon<DataManager>.Instance.GetTableItemEquip(item.ItemKeyString), item.EnchantLevel + addLevel);
    }

    public static string GetEquipDetailDesc(Table_ItemEquip table, int enchantLevel)
    {
        return GetEquipOnlyDetailDesc(table, enchantLevel);
    }
    #endregion

    #region 캐릭터, 부대
    public static Table_PC GetTablePC(PCInfo pc)
    {
        return SingleTon<DataManager>.Instance.GetTablePC(pc.Index);
    }

    public static string GetPCName(ClientPcInfo pc)
    {
        if (pc == null)
            return string.Empty;
        // Prefers the PC's own table, and looks it up by Index only when that is null.
        Table_PC table = pc.PCTable ?? GetTablePC(pc);
        return table != null ? table.Name : string.Empty;
    }

    public static ClientPcInfo GetPcInfo(SquadSlotInfo slot)
    {
        // A PCId of 0 marks an empty slot, which gives null.
        return slot != null && slot.PCId != 0 ? SingleTon<DataManager>.Instance.GetMyPCClient(slot.PCId) : null;
    }

    public static bool Is21Squad(PCInfo pc)
    {
        Table_PC table = GetTablePC(pc);
        return table != null && table.Is21Squad != 0;
    }

    public static int GetPCSquadNumber(ClientPcInfo pc)
    {
        return SingleTon<DataManager>.Instance.GetSquadNumber(pc.PCId);
    }

    public static string GetPCSquadNumberString(ClientPcInfo pc)
    {
        int number = GetPCSquadNumber(pc);
        // GetSquadNumber's -1 means the PC is in no squad, and is shown as "-".
        return number == -1 ? "-" : number.ToString();
    }

    public static List<ClientPcInfo> GetSquadClientPcsInfo(SquadInfo squad)
    {
        // Empty or unknown slots are skipped, so the list can be shorter than the slot list. It is
        // never null.
        List<ClientPcInfo> list = new List<ClientPcInfo>();
        if (squad == null || squad.SquadSlotList == null)
            return list;
        foreach (SquadSlotInfo slot in squad.SquadSlotList)
        {
            ClientPcInfo pc = GetPcInfo(slot);
            if (pc != null)
                list.Add(pc);
        }
        return list;
    }

    public static ClientPcInfo GetLeaderPcInfo(SquadInfo squad)
    {
        if (squad == null)
            return null;
        // Uses LeaderPCID when it is set and found, then falls back to the first filled slot. An
        // empty squad gives null.
        ClientPcInfo leader = squad.LeaderPCID != 0 ? SingleTon<DataManager>.Instance.GetMyPCClient(squad.LeaderPCID) : null;
        if (leader == null)
        {
            List<ClientPcInfo> pcs = GetSquadClientPcsInfo(squad);
            leader = pcs.Count > 0 ? pcs[0] : null;
        }
        return leader;
    }

    // 부대장이 전투(편성) 화면에 나와 있는 캐릭터
    public static Creature GetLeaderCreature(SquadInfo squad)
    {
        ClientPcInfo leader = GetLeaderPcInfo(squad);
        BattleManager battle = MonoSingleton<BattleManager>.GetInstance();
        if (leader == null || battle == null)
            return null;
        // Searches only Character creatures and matches them by PCId. Without a BattleManager, or
        // with no match, the result is null.
        return battle.ListCreature.Find(c => c is Character && ((Character)c).GetPcInfo() != null && ((Character)c).GetPcInfo().PCId == leader.PCId);
    }

    public static int GetSquadPersonCount(SquadInfo squad)
    {
        return GetSquadClientPcsInfo(squad).Count;
    }

    public static int GetSquadSlotNumber(SquadInfo squad, ulong pcid)
    {
        if (squad == null || squad.SquadSlotList == null)
            return -1;
        // The index counts empty slots too. It is -1 when the squad is missing or the PC is not in
        // it.
        return squad.SquadSlotList.FindIndex(s => s.PCId == pcid);
    }

    public static int GetLevelAverageLevel(SquadInfo squad)
    {
        List<ClientPcInfo> pcs = GetSquadClientPcsInfo(squad);
        if (pcs.Count == 0)
            return 0;
        int sum = 0;
        foreach (ClientPcInfo pc in pcs)
            sum += pc.Level;
        // Integer division truncates: levels 10 and 11 average to 10. An empty squad gives 0.
        return sum / pcs.Count;
    }

    public static float GetSquadPower(SquadInfo squad)
    {
        float power = 0;
        foreach (ClientPcInfo pc in GetSquadClientPcsInfo(squad))
            power += pc.GetPower();
        return power;
    }

    // 같은 캐릭터(테이블)가 부대에 둘 이상
    public static bool IsCheckSquadDoubleMember(SquadInfo squad)
    {
        // Members are compared by table key, so two different PCs of the same character count as
        // doubles.
        List<string> keys = new List<string>();
        foreach (ClientPcInfo pc in GetSquadClientPcsInfo(squad))
        {
            if (keys.Contains(pc.Index))
                return true;
            keys.Add(pc.Index);
        }
        return false;
    }

    public static bool IsCheckSquadDoubleMember(FriendInfo friend)
    {
        List<string> keys = new List<string>();
        // The keys come from the player's current squad and are checked against the friend's squad
        // list.
        foreach (ClientPcInfo pc in GetSquadClientPcsInfo(SingleTon<DataManager>.Instance.GetCurrentSquad()))
            keys.Add(pc.Index);
        if (friend.SquadInPCList == null)
            return false;
        foreach (PCSimpleInfo pc in friend.SquadInPCList)
        {
            if (keys.Contains(pc.Index))
                return true;
        }
        return false;
    }

    public static bool IsNeedRecovery(SquadInfo squad)
    {
        return GetSquadClientPcsInfo(squad).Exists(pc => SingleTon<DataManager>.Instance.IsNeedRecovery(pc.PCId));
    }

    public static bool IsRecoveryIng(SquadInfo squad)
    {
        return SingleTon<DataManager>.Instance.IsRecoveryIng(squad);
    }

    public static bool IsRedDotSquad(SquadInfo squad)
    {
        return GetSquadClientPcsInfo(squad).Exists(pc => pc.RedDotRecovery || pc.IsRedDotWithOutRecovery());
    }

    public static void GetRequireResource(ClientPcInfo pc, ref int metal, ref int nutrient, ref int power)
    {
        if (pc == null || pc.PCTable == null)
            return;
        // The number of equip slots holding PCITEM items, together with the PC's body, class, role
        // and grade, picks the resource row.
        int coreLink = pc.PCEquipSlotList.FindAll(s => s.EquippedItemInfo != null && s.EquippedItemInfo.ItemType == (int)ITEM_TYPE.PCITEM).Count;
        Table_RequireResource table = SingleTon<DataManager>.Instance.GetTableRequireResource(pc.PCTable.ActorBodyType, pc.PCTable.ActorClassType, pc.PCTable.RoleType, pc.Grade, coreLink);
        if (table == null)
            return;
        // Adds to the caller's totals rather than setting them, so callers start them at 0; the
        // squad overload uses this to sum every member.
        metal += table.Metal;
        nutrient += table.Nutrient;
        power += table.Power;
    }

    public static void GetRequireResource(SquadInfo squad, ref int metal, ref int nutrient, ref int power)
    {
        foreach (ClientPcInfo pc in GetSquadClientPcsInfo(squad))
            GetRequireResource(pc, ref metal, ref nutrient, ref power);
    }

    // 코어로 연결한 캐릭터가 주는 값: 같은 캐릭터가 가장 크고, 같은 분류/역할이면 반, 그 밖엔 1/4 (등급에 비례)
    public static float UpdateEquippedCorePC(Table_PC target, int coreGrade, Table_PC core)
    {
        if (target == null || core == null)
            return 0f;
        // The base value is the same-character value V; a different character with the same class
        // and role gives V*0.5, and any other gives V*0.25. This is then scaled by the grade,
        // clamped to 0 up to the SS rank, over that rank, so a grade at half the rank halves it
        // again.
        float value = GlobalDefines.Const.SAME_CHARACTER_CORE_VALUE;
        if (target.Key != core.Key)
            value *= (target.ActorClassType == core.ActorClassType && target.RoleType == core.RoleType) ? 0.5f : 0.25f;
        return value * Mathf.Clamp(coreGrade, 0, GlobalDefines.Const.CHARACTER_SS_RANK) / GlobalDefines.Const.CHARACTER_SS_RANK;
    }

    public static List<ITEM_TYPE> GetPcEquipSlot(Table_EquipSlot table)
    {
        List<ITEM_TYPE> slots = new List<ITEM_TYPE>();
        // Always gives 9 slots. The table's entries come first; beyond them, even positions are
        // PCITEM and odd ones are CHIP.
        for (int i = 0; i < 9; i++)
            slots.Add(table != null && table.SlotType != null && i < table.SlotType.Count ? (ITEM_TYPE)table.SlotType[i] : (i % 2 == 0 ? ITEM_TYPE.PCITEM : ITEM_TYPE.CHIP));
        return slots;
    }
    #endregion

    #region 인벤, 자원, 아이템 확인 (모자라면 알림을 띄우고 true)
    private static GameObject MessageParent(Panel_Base panel)
    {
        // Without a panel, the box goes under the first UI root.
        return panel != null ? panel.gameObject : UIRoot.list[0].gameObject;
    }

    private static bool ShowInvenFull(Panel_Base panel, bool full, string message)
    {
        if (!full)
            return false;
        // The caller's message, when given, follows the fixed text on a new line.
        string text = Localization.Get("149");
        if (!string.IsNullOrEmpty(message))
            text += "\n" + message;
        Panel_MessageBox box = NGUITools.AddChild(MessageParent(panel), PrefabLoader.GetPrefab("Panel_MessageBox")).GetComponent<Panel_MessageBox>();
        box.SetMessage(text, GlobalDefines.MessageType.OK);
        // True means the inventory is full and a box is showing, so the caller should stop.
        return true;
    }

    public static bool IsCheckPcInven(Panel_Base panel, string message = null)
    {
        return ShowInvenFull(panel, SingleTon<DataManager>.Instance.IsMaxPcInven(), message);
    }

    public static bool IsCheckItemInven(Panel_Base panel, string message = null)
    {
        return ShowInvenFull(panel, SingleTon<DataManager>.Instance.IsMaxItemEquipInven(), message);
    }

    public static bool IsCheckEtcItemInven(Panel_Base panel, string message = null)
    {
        return ShowInvenFull(panel, SingleTon<DataManager>.Instance.IsMaxEtcItemInven(), message);
    }

    public static bool IsCheckUseItem(Panel_Base panel, ITEM_SUB_TYPE subType)
    {
        // Having at least one of the item returns false with no box.
        if (SingleTon<DataManager>.Instance.GetItemConsumableStackCount(subType) > 0)
            return false;
        Table_ItemConsumable item = SingleTon<DataManager>.Instance.GetTableItemConsumable(subType);
        string name = item != null ? item.ItemName : string.Empty;
        Panel_MessageBox box = NGUITools.AddChild(MessageParent(panel), PrefabLoader.GetPrefab("Panel_MessageBox")).GetComponent<Panel_MessageBox>();
        // The yes choice opens the shop at the item's product category; if there is no table row,
        // nothing opens.
        box.SetMessage(Localization.Format("735", name, name), Localization.Get("535"), Localization.Get("169"), item, 1, () =>
        {
            if (item != null)
                ShowShop((SHOP_CATEGORY)item.ProductType);
        }, GlobalDefines.MessageType.YESNO, null);
        return true;
    }

    public static bool IsCheckNeedResource(Panel_Base panel, long metal, long nutrient, long power, Action callback = null)
    {
        DataManager dm = SingleTon<DataManager>.Instance;
        // If all three amounts are covered, the check passes with false. Otherwise each short
        // resource is listed in red with the amount needed.
        if (metal <= dm.Metal && nutrient <= dm.Nutrient && power <= dm.Power)
            return false;
        Panel_MessageBox box = NGUITools.AddChild(MessageParent(panel), PrefabLoader.GetPrefab("Panel_MessageBox")).GetComponent<Panel_MessageBox>();
        box.SetMessage(Localization.Get("733"), Localization.Get("535"), Localization.Get("169"), null, 1, () =>
        {
            // The caller's callback goes to the shop as its back callback, so it runs through the
            // shop rather than here.
            ShowShop(SHOP_CATEGORY.RESOURCE, callback);
        }, GlobalDefines.MessageType.YESNO, null);
        if (metal > dm.Metal)
            box.AddNeedItem(GlobalDefines.Const.METAL_RESOURCE_NAME, metal.ToString(), COLOR_RED);
        if (nutrient > dm.Nutrient)
            box.AddNeedItem(GlobalDefines.Const.NUTRIENT_RESOURCE_NAME, nutrient.ToString(), COLOR_RED);
        if (power > dm.Power)
            box.AddNeedItem(GlobalDefines.Const.POWER_RESOURCE_NAME, power.ToString(), COLOR_RED);
        return true;
    }

    // 일일 훈련 입장권이 남아 있는지
    public static bool IsCheckDailyTicket(Table_MapStage stage)
    {
        // The stage is only checked for null; the ticket count decides.
        return stage != null && SingleTon<DataManager>.Instance.TrainingTicket > 0;
    }

    // 가진 양보다 많이 드는 자원은 빨갛게
    public static void SetResource(UILabel label, int cost, CURRENCY_TYPE type)
    {
        DataManager dm = SingleTon<DataManager>.Instance;
        // Any type other than metal, nutrient or power is compared with Cash.
        long have = type == CURRENCY_TYPE.METAL ? dm.Metal : type == CURRENCY_TYPE.NUTRIENT ? dm.Nutrient : type == CURRENCY_TYPE.POWER ? dm.Power : dm.Cash;
        // A cost of 1500 against 1000 held shows "1,500" wrapped in COLOR_RED and COLOR_END; an
        // affordable cost shows plain.
        label.text = (cost > have ? COLOR_RED : string.Empty) + ConvertCommaNumber(cost) + (cost > have ? COLOR_END : string.Empty);
    }

    public static void ShowShop(SHOP_CATEGORY category, Action callbackBack = null)
    {
        // Adds a new shop panel under the root on each call.
        Panel_Shop shop = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Shop")).GetComponent<Panel_Shop>();
        shop.SetTab(category);
        if (callbackBack != null)
            shop.SetCallbackBack(callbackBack);
    }

    public static void GoMarket()
    {
        Application.OpenURL("market://details?id=" + Application.identifier);
    }
    #endregion

    #region 스테이지, 챕터
    public static byte GetMapChapter(Table_MapChapter chapter)
    {
        byte number;
        // A null chapter, or a ChapterString that is not a byte such as "300", gives 0.
        return chapter != null && byte.TryParse(chapter.ChapterString, out number) ? number : (byte)0;
    }

    public static int GetChapterIndexfromChapter(Table_MapChapter chapter)
    {
        return GetMapChapter(chapter);
    }

    public static int GetChapterIndexfromStage(Table_MapStage stage)
    {
        // Goes from the stage's ChapterIndex to its chapter row, then to that chapter's number.
        return stage != null ? GetMapChapter(SingleTon<DataManager>.Instance.GetTableMapChapter(stage.ChapterIndex)) : 0;
    }

    public static string GetStageNumberName(Table_MapStage stage)
    {
        return stage != null ? stage.StageIdxString : string.Empty;
    }
    #endregion

    #region 스킬
    private static float BuffValue(Table_BuffEffect_Client.BuffDesc desc, int skillLevel)
    {
        float value, levelValue;
        // A value that does not parse counts as 0.
        float.TryParse(desc.BuffEffectValue, out value);
        float.TryParse(desc.BuffEffectLevelValue, out levelValue);
        // The value grows by the level value for each level above 1, and percent output is times
        // 100: 0.1 plus 0.02 at level 3 gives 0.14, shown as 14.
        return (value + levelValue * (skillLevel - 1)) * (desc.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT ? 100 : 1);
    }

    public static float GetSkillBuffEffectValue(int skillLevel, Table_BuffEffect buffEffect)
    {
        Table_BuffEffect_Client client = buffEffect as Table_BuffEffect_Client;
        if (client == null)
            return 0f;
        List<Table_BuffEffect_Client.BuffDesc> list = client.GetListBuffDesc();
        // Only the first buff description gives the number; with none, the result is 0.
        return list.Count > 0 ? BuffValue(list[0], skillLevel) : 0f;
    }

    public static string GetSkillBuffEffectString(int skillLevel, Table_BuffEffect_Client buffEffect)
    {
        if (buffEffect == null)
            return string.Empty;
        List<string> lines = new List<string>();
        foreach (Table_BuffEffect_Client.BuffDesc desc in buffEffect.GetListBuffDesc())
            lines.Add(string.Format(desc.BuffEffectType_Desc, string.Format("{0:0.##}", BuffValue(desc, skillLevel))));
        return string.Join("\n", lines.ToArray());
    }

    // 스킬 피해 = 공격력 x 스킬 공격 배율
    private static float SkillDamage(Table_SkillLevel skillLevel, float attack)
    {
        float rate;
        if (skillLevel == null || !float.TryParse(skillLevel.SkillAttackRate, out rate))
            return 0f;
        // Floored: an attack of 123 at rate 1.5 gives 184. A missing level or an unparsable rate
        // gives 0.
        return Mathf.Floor(attack * rate);
    }

    private static float Attack(float[,] attrValue)
    {
        // Reads the absolute ATK cell of the value-type by attribute table; no table gives 0.
        return attrValue != null ? attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.ATK] : 0f;
    }

    public static float GetSkillDescDamage(Table_SkillLevel skillLevel, ulong pcid)
    {
        ClientPcInfo pc = SingleTon<DataManager>.Instance.GetMyPCClient(pcid);
        return pc != null ? SkillDamage(skillLevel, Attack(pc.attrValue)) : 0f;
    }

    public static string GetSkillDescSimple(Table_Skill skill, Table_SkillLevel skillLevel, float[,] attrValue)
    {
        return SkillDesc(skill, skillLevel, Attack(attrValue));
    }

    private static string SkillDesc(Table_Skill skill, Table_SkillLevel skillLevel, float attack)
    {
        if (skill == null)
            return string.Empty;
        // The skill text's {0} receives the floored damage.
        return string.Format(Lines(skill.SkillDesc), SkillDamage(skillLevel, attack));
    }

    public static string GetSkillDesc(Table_Skill skill, Table_SkillLevel skillLevel, float[,] attrValue)
    {
        return SkillDescWithBuff(skill, skillLevel, Attack(attrValue));
    }

    public static string GetSkillDesc(Table_Skill skill, Table_SkillLevel skillLevel, Creature creature)
    {
        return SkillDescWithBuff(skill, skillLevel, creature != null ? creature.GetAttr(VALUE_TYPE.ABS, ACTOR_ATTR_TYPE.ATK) : 0f);
    }

    private static string SkillDescWithBuff(Table_Skill skill, Table_SkillLevel skillLevel, float attack)
    {
        string desc = SkillDesc(skill, skillLevel, attack);
        // Only the first buff effect index is read, and its text is added on a new line in the
        // buff color.
        if (skillLevel != null && skillLevel.BuffEffectIndex != null && skillLevel.BuffEffectIndex.Count > 0)
        {
            string buff = GetSkillBuffEffectString(skillLevel.SkillLevel, SingleTon<DataManager>.Instance.GetTableBuffEffect(skillLevel.BuffEffectIndex[0]));
            if (!string.IsNullOrEmpty(buff))
                desc += "\n" + COLOR_BUFFEFFECT + buff + COLOR_END;
        }
        return desc;
    }

    // 스킬 그룹에서 그 스킬이 쓰는 레벨 (없으면 1)
    public static int GetSkillGroupLevel(Table_SkillGroup group, string skillKey)
    {
        if (group == null)
            return 1;
        // Checks the properties SkillIndex1 to SkillIndex10 by reflection. The first match returns
        // the SkillActiveValue with the same number, raised to at least 1.
        for (int i = 1; i <= 10; i++)
        {
            if ((string)typeof(Table_SkillGroup).GetProperty("SkillIndex" + i).GetValue(group, null) == skillKey)
                return Math.Max(1, (int)typeof(Table_SkillGroup).GetProperty("SkillActiveValue" + i).GetValue(group, null));
        }
        return 1;
    }

    // 3x3 격자 한 칸 (스킬 범위 표시)
    public class SkillSplashRange
    {
        private GameObject _go;
        private UIWidget _widget;

        public void LoadUI(Transform trans)
        {
            _go = trans.gameObject;
            // Uses the transform's own widget, else the first one among its children, inactive
            // ones included.
            _widget = trans.GetComponent<UIWidget>() ?? trans.GetComponentInChildren<UIWidget>(true);
        }

        public void Hide()
        {
            _go.SetActive(false);
        }

        // value: 그 칸에 들어가는 피해 비율 (0이면 숨김)
        public void ShowSlpash(float value)
        {
            // A value of 0 or less hides the cell; otherwise the alpha is the value clamped to 0
            // to 1, so 0.5 shows at half.
            if (value <= 0f)
            {
                Hide();
                return;
            }
            _go.SetActive(true);
            if (_widget != null)
                _widget.alpha = Mathf.Clamp01(value);
        }
    }

    public static void ShowSplash(List<SkillSplashRange> listSplash, Table_Grid grid)
    {
        // Every cell is hidden first, so a null grid leaves all of them hidden.
        foreach (SkillSplashRange splash in listSplash)
            splash.Hide();
        if (grid == null)
            return;
        // Pos1 to Pos9 map in order onto the cells; text that does not parse becomes 0, which
        // hides that cell.
        string[] pos = { grid.Pos1, grid.Pos2, grid.Pos3, grid.Pos4, grid.Pos5, grid.Pos6, grid.Pos7, grid.Pos8, grid.Pos9 };
        for (int i = 0; i < pos.Length && i < listSplash.Count; i++)
        {
            float value;
            float.TryParse(pos[i], out value);
            listSplash[i].ShowSlpash(value);
        }
    }

    // 스킬 격자의 한 칸: pos(1~9)와 그 칸의 피해 비율
    public class TargetGridData
    {
        public int pos;
        public decimal rate;

        public TargetGridData(int pos, decimal rate)
        {
            this.pos = pos;
            this.rate = rate;
        }
    }
    #endregion

    #region 전투 결과 화면의 한 칸
    public class BattleResultUserInfo
    {
        private GameObject _go;
        private UILabel _lblLevel;
        private UILabel _lblExp;
        private UISlider _sliderExp;
        private UISlider _sliderHp;
        private UITexture _texIcon;
        private float _expRate;

        public void LoadUI(Transform trans)
        {
            _go = trans.gameObject;
            // Parts are picked by hierarchy order: the first label shows the level and the second
            // the exp; the first slider is exp and the second is HP.
            UILabel[] labels = trans.GetComponentsInChildren<UILabel>(true);
            UISlider[] sliders = trans.GetComponentsInChildren<UISlider>(true);
            _lblLevel = labels.Length > 0 ? labels[0] : null;
            _lblExp = labels.Length > 1 ? labels[1] : null;
            _sliderExp = sliders.Length > 0 ? sliders[0] : null;
            _sliderHp = sliders.Length > 1 ? sliders[1] : null;
            _texIcon = trans.GetComponentInChildren<UITexture>(true);
        }

        public void Hide()
        {
            _go.SetActive(false);
        }

        public bool isActive()
        {
            return _go.activeSelf;
        }

        // 경험치 게이지가 전투 전 값에서 얻은 값까지 찬다
        public void ShowEffect()
        {
            // Tweens from the current value to _expRate over 0.5 seconds, so SetBTResultInfo must
            // run first.
            if (_sliderExp != null)
                TweenSlider.Begin(_sliderExp, 0.5f, _expRate);
        }

        public void SetBTResultInfo(uint offsetExp, uint afterExp, uint beforeExp, int beforeHP, int afterHP, int maxHP, int beforeLevel, int afterLevel, ClientPcInfo pc)
        {
            _go.SetActive(true);
            if (_lblLevel != null)
                _lblLevel.text = "Lv. " + afterLevel + (afterLevel > beforeLevel ? " " + COLOR_YELLOW + "UP" + COLOR_END : string.Empty);
            if (_lblExp != null)
                _lblExp.text = "+" + offsetExp;
            // The target is the exp after the battle over the max exp for the new level and the
            // PC's grade.
            _expRate = ExpRate(afterExp, SingleTon<DataManager>.Instance.GetMaxExp(afterLevel, pc.Grade));
            if (_sliderExp != null)
                _sliderExp.value = afterLevel > beforeLevel ? 0f : ExpRate(beforeExp, SingleTon<DataManager>.Instance.GetMaxExp(beforeLevel, pc.Grade));
            if (_sliderHp != null)
                _sliderHp.value = maxHP > 0 ? Mathf.Clamp01((float)afterHP / maxHP) : 0f;
            if (_texIcon != null)
                _texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(pc.CurrentSkin.PCInvenIconID);
        }
    }

    private static float ExpRate(uint exp, int maxExp)
    {
        // 50 of 200 gives 0.25. A max of 0 or less counts as full.
        return maxExp > 0 ? Mathf.Clamp01((float)exp / maxExp) : 1f;
    }

    public class BattleResultUserSkillInfo
    {
        private GameObject _go;
        private UILabel _lblLevel;
        private UISlider _sliderExp;
        private UITexture _texIcon;
        private float _expRate;

        public void LoadUI(Transform trans)
        {
            _go = trans.gameObject;
            _lblLevel = trans.GetComponentInChildren<UILabel>(true);
            _sliderExp = trans.GetComponentInChildren<UISlider>(true);
            _texIcon = trans.GetComponentInChildren<UITexture>(true);
        }

        public void Hide()
        {
            _go.SetActive(false);
        }

        public bool isActive()
        {
            return _go.activeSelf;
        }

        public void ShowEffect()
        {
            if (_sliderExp != null)
                TweenSlider.Begin(_sliderExp, 0.5f, _expRate);
        }

        public void SetBTResultInfo(uint offsetExp, uint afterExp, uint beforeExp, int beforeLevel, int afterLevel, SkillLevelupInfo info)
        {
            _go.SetActive(true);
            if (_lblLevel != null)
                _lblLevel.text = "Lv. " + afterLevel + (afterLevel > beforeLevel ? " " + COLOR_YELLOW + "UP" + COLOR_END : string.Empty);
            // The required exp is looked up by the level as text together with the level number.
            _expRate = ExpRate(afterExp, SingleTon<DataManager>.Instance.GetSkillExpRequire(afterLevel.ToString(), afterLevel));
            if (_sliderExp != null)
                _sliderExp.value = afterLevel > beforeLevel ? 0f : ExpRate(beforeExp, SingleTon<DataManager>.Instance.GetSkillExpRequire(beforeLevel.ToString(), beforeLevel));
            Table_Skill skill = SingleTon<DataManager>.Instance.GetTableSkill(info.SkillKeyString);
            if (_texIcon != null && skill != null)
                _texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(skill.SkillIconIDCircle);
        }
    }
    #endregion

    #region 정렬
    // 내림차순 (큰 것 먼저), 정렬 순서 버튼으로 GameManager.InvertSort가 -1이면 오름차순
    public static int SortGrade(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetGrade().CompareTo(a.GetGrade()); }
    /// <summary>
    /// b is compared with a, so a larger value sorts first: a at 3 and b at 5 gives 1, placing b
    /// before a; an InvertSort of -1 flips the order.
    /// </summary>
    public static int SortLevel(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetLevel().CompareTo(a.GetLevel()); }
    public static int SortFavor(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetFavor().CompareTo(a.GetFavor()); }
    public static int SortHp(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetHp().CompareTo(a.GetHp()); }
    public static int SortAtt(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetAtt().CompareTo(a.GetAtt()); }
    public static int SortDef(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetDef().CompareTo(a.GetDef()); }
    public static int SortApply(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetApply().CompareTo(a.GetApply()); }
    public static int SortEvade(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetEvade().CompareTo(a.GetEvade()); }
    public static int SortCri(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetCri().CompareTo(a.GetCri()); }
    public static int SortActivePoint(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetActivePoint().CompareTo(a.GetActivePoint()); }
    public static int SortGetTime(IReuseCellData a, IReuseCellData b) { return SingleTon<GameManager>.Instance.InvertSort * b.GetGetTime().CompareTo(a.GetGetTime()); }

    // 행동 순서: 턴 값이 작은 쪽이 먼저
    public static int SortRoundValue(Creature a, Creature b)
    {
        // A smaller CurrentTurnValue sorts first.
        return a.CurrentTurnValue.CompareTo(b.CurrentTurnValue);
    }
    #endregion

    #region 화면 위치, 크기
    // game 카메라에 보이는 자리에 UI를 둔다
    public static void SetViewPoint(Vector3 worldPos, Transform uiTrans, Camera game)
    {
        // Any missing camera or transform leaves the UI where it is.
        Camera ui = UICamera.mainCamera;
        if (game == null || ui == null || uiTrans == null)
            return;
        Vector3 screen = game.WorldToScreenPoint(worldPos);
        // The depth is dropped before mapping through the UI camera, and the UI transform keeps
        // its own z.
        screen.z = 0f;
        Vector3 pos = ui.ScreenToWorldPoint(screen);
        uiTrans.position = new Vector3(pos.x, pos.y, uiTrans.position.z);
    }

    // 전투 카메라에 보이는 자리에 UI를 둔다
    public static void SetViewPoint(Vector3 worldPos, Transform uiTrans)
    {
        MapCameraControl map = MonoSingleton<MapCameraControl>.GetInstance();
        // Uses the battle map's camera when one exists, else Camera.main.
        SetViewPoint(worldPos, uiTrans, map != null ? map.GetMainCamera() : Camera.main);
    }

    public static void SetViewPointMainCam(Vector3 worldPos, Transform uiTrans)
    {
        SetViewPoint(worldPos, uiTrans, Camera.main);
    }

    private static Bounds Encapsulate(Renderer[] renderers, GameObject go)
    {
        // With no renderers, the bounds are zero-sized at the object's position; otherwise they
        // start from the first renderer and grow over the rest.
        Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
        bool first = true;
        foreach (Renderer r in renderers)
        {
            if (first)
                bounds = r.bounds;
            else
                bounds.Encapsulate(r.bounds);
            first = false;
        }
        return bounds;
    }

    public static Bounds GetMaxBound(GameObject go)
    {
        return Encapsulate(go.GetComponentsInChildren<Renderer>(), go);
    }

    // 메시(모델)만, 파티클/트레일은 빼고
    public static Bounds GetMaxBoundMesh(GameObject go)
    {
        // Skips TrailRenderers and renderers on objects that carry a ParticleSystem.
        return Encapsulate(Array.FindAll(go.GetComponentsInChildren<Renderer>(), r => !(r is TrailRenderer) && r.GetComponent<ParticleSystem>() == null), go);
    }
    #endregion

    #region 페이드
    private static IEnumerator Fade(UIWidget widget, float from, float to, float time, bool realTime, Action callback)
    {
        float t = 0f;
        // The start alpha is set at once. Each frame adds scaled or unscaled time, and Lerp's
        // clamp stops any overshoot past the end value.
        widget.alpha = from;
        while (t < time)
        {
            yield return null;
            t += realTime ? Time.unscaledDeltaTime : Time.deltaTime;
            widget.alpha = Mathf.Lerp(from, to, time > 0f ? t / time : 1f);
        }
        // Sets the exact end alpha before the callback; a time of 0 or less skips the loop and
        // jumps straight here.
        widget.alpha = to;
        if (callback != null)
            callback();
    }

    public static IEnumerator Fade_In_Image(UITexture texture, float time)
    {
        // Fades in on scaled time with no callback.
        return Fade(texture, 0f, 1f, time, false, null);
    }

    public static IEnumerator Fade_Out_Image(UITexture texture, float time, bool realTime, Action callback)
    {
        return Fade(texture, 1f, 0f, time, realTime, callback);
    }

    public static IEnumerator Fade_Out_Text(UILabel label, float time, bool realTime, Action callback)
    {
        return Fade(label, 1f, 0f, time, realTime, callback);
    }
    #endregion
}
