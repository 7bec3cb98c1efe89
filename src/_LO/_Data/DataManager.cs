/*
 * Keeps the client's game data in one singleton: static game tables read from packaged assets, and
 * player state such as squads, characters, items, quests, mail and shop records. LoadJsonFile and
 * LoadJsonFileNovel replace _TableManager and the two public client dictionaries by reference.
 * Every Get* method reads from _TableManager, so it sees whatever the last load put there. Before
 * any load, the field initializers leave empty tables, and the lookups return null, or 0 for
 * experience. Overloads that take a ulong id first resolve the owned PC through GetMyPCClient,
 * then use its Index as the string table key.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using LitJson;

public partial class DataManager : SingleTon<DataManager>
{

    /// <summary>
    /// Holds the whole deserialized bundle. Each load copies its fields into _TableManager and the
    /// two client dictionaries below. The empty initial instance means a lookup made before loading
    /// finds nothing, instead of hitting a null manager.
    /// </summary>
    private LastOnTable _TableLastOne = new LastOnTable();
    /// <summary>
    /// The single source for every table lookup in this file. LoadJsonFile replaces it as a whole,
    /// which discards any entries added to the previous instance.
    /// </summary>
    private LO_JsonReader.LoTableManager _TableManager = new LO_JsonReader.LoTableManager();

    /// <summary>
    /// Swapped by reference on load, so a caller that kept the old dictionary still sees the old
    /// tables after a reload.
    /// </summary>
    public Dictionary<string, Table_BuffEffect_Client> _Table_BuffEffect_Client = new Dictionary<string, Table_BuffEffect_Client>();
    public Dictionary<int, List<Table_PCStory>> _Table_PCStory_Client = new Dictionary<int, List<Table_PCStory>>();

    private List<Table_EventChapter> _listEventChapter = new List<Table_EventChapter>();

    public string _Device_idPlus = string.Empty;

    // 인증 시스템 사용
    public GlobalDefines.AUTH_TYPE mAuthType;
    public string auth_id = string.Empty;
    public string auth_name = string.Empty;
    public string auth_email = string.Empty;
    public string mFCMToken = string.Empty;
    public string mAPNToken = string.Empty;

    // 보유중 부대 정보
    private List<LO_ClientNetwork.SquadInfo> _mySquadInfo = new List<LO_ClientNetwork.SquadInfo>();

    //보유중 DC 정보
    private List<ClientPcInfo> _myAllCharacter = new List<ClientPcInfo>();

    // 즐겨찾기 PC 리스트 (ContentsIdx 리스트)
    private List<ulong> _FavorPCList = new List<ulong>();

    // 보유중 재화 정보 (화루, 이건는 자주 변하니 따로 관리한다)
    private LO_ClientNetwork.CurrencyResult _CurrencyInfo = new LO_ClientNetwork.CurrencyResult();

    // 퀘스트 리스트
    private List<LO_ClientNetwork.StageClearInfo> _StageClearInfo = new List<LO_ClientNetwork.StageClearInfo>();
    private Dictionary<string, Table_MapStage> _dicStagePcStoryUnlock = new Dictionary<string, Table_MapStage>();
    // 부대 배치리스트
    private List<LO_ClientNetwork.SquadInfo> _FreeSetList = new List<LO_ClientNetwork.SquadInfo>();
    // 탐사 리스트
    private List<LO_ClientNetwork.ExplorationInfo> _exPlorationInfo = new List<LO_ClientNetwork.ExplorationInfo>();
    // 할당된 인벤
    private List<LO_ClientNetwork.InvenMaxSlotInfo> _invenMaxSlotInfo = new List<LO_ClientNetwork.InvenMaxSlotInfo>();
    // 아이템 리스트
    private List<ClientItemInfo> _invenItemInfo = new List<ClientItemInfo>();
    // 보급 상자 내역
    private List<ClientItemInfo> _newGiftItemInfo = new List<ClientItemInfo>();
    // 코어 장착 PC리스트
    private List<CorePcInfo> _coreLinkPcInfo = new List<CorePcInfo>();
    // 장비 제작리스트
    private List<LO_ClientNetwork.EquipMakingIngInfo> _equipMakingIngInfoList = new List<LO_ClientNetwork.EquipMakingIngInfo>();
    private List<LO_ClientNetwork.PCMakingIngInfo> _pcMakingIngInfoList = new List<LO_ClientNetwork.PCMakingIngInfo>();
    // 친구리스트
    private List<LO_ClientNetwork.FriendInfo> _friendList = new List<LO_ClientNetwork.FriendInfo>();
    private List<LO_ClientNetwork.FriendInfo> _friendRecvList = new List<LO_ClientNetwork.FriendInfo>();

    // 각종 알림 상태값
    public bool[] AlramNotice = new bool[20];

    // 복원 슬롯 정보 리스트
    private Dictionary<byte, LO_ClientNetwork.PCRestoreSlotInfo> _dicPcResotreSlotInfo = new Dictionary<byte, LO_ClientNetwork.PCRestoreSlotInfo>();

    // 스토리 진행 내역
    private Dictionary<int, Table_PCStory> _dicStoryIng = new Dictionary<int, Table_PCStory>();
    private List<int> _listStoryIng = new List<int>();
    private List<int> _listStoryRead = new List<int>();
    private List<int> _listSuccessStoryIdx = new List<int>();
    private List<int> _listStoryGetList = new List<int>();
    private Dictionary<string, List<Table_PCStory>> _dicStroyIngPcInfo = new Dictionary<string, List<Table_PCStory>>();
    private List<string> _chaptherKey = new List<string>();
    // 스킬 레벨업 내역
    private List<LO_ClientNetwork.SkillInfo> _listSkillLevelUP = new List<LO_ClientNetwork.SkillInfo>();

    // 성단도서관 영웅 리스트
    private List<string> _listCollectionHero = new List<string>();
    private List<string> _listNewCollectionHero = new List<string>();
    private List<Table_CharCollection> _listReddotCollectionHero = new List<Table_CharCollection>();
    private List<Table_TroopCategory> _listReddotCollectionReward = new List<Table_TroopCategory>();

    // 서버에서 갱신된 부대 인덱스 리스트
    private List<int> _SqIdxList = new List<int>();

    // 메일함 List
    private List<LO_ClientNetwork.MailInfo> _listMailInfo = new List<LO_ClientNetwork.MailInfo>();

    private Dictionary<ulong, List<ulong>> _dicChatRoom = new Dictionary<ulong, List<ulong>>();

    // 퀘스트 리스트
    private Dictionary<string, ClientQuestInfo> _dicQuestInfo = new Dictionary<string, ClientQuestInfo>();
    //완료 누적 퀘스트 리스트
    private List<ClientQuestInfo> _CompleteQuestList = new List<ClientQuestInfo>();

    // 연구기지 리스트
    private List<LO_ClientNetwork.ResearchInfo> _listResearchList = new List<LO_ClientNetwork.ResearchInfo>();

    // 공지 리스트
    [SerializeField]
    private List<GameNotice> _listGameNotice = new List<GameNotice>();

    // 팝업 노티스
    private List<GameNotice> _listNotice = new List<GameNotice>();

    #region Shop
    public List<Table_Shop> _listShopData = new List<Table_Shop>();
    public List<Table_Shop> _listNewShopData = new List<Table_Shop>();
    public Dictionary<string, LO_ClientNetwork.ShopBuyInfo> _dicShopBuyInfo = new Dictionary<string, LO_ClientNetwork.ShopBuyInfo>();

    private string _shopData;
    #endregion

    /// <summary>
    /// 사입장 착불 데이터
    /// DC - 스피드전 안드로이드
    /// </summary>
    private ushort[] _androidResource = new ushort[5];

    /// <summary>
    /// 사입장 착불 데이터
    /// DC - 인피니트 안드로이드
    /// </summary>
    private ushort[] _SpecialandroidResource = new ushort[5];

    /// <summary>
    /// 사입장 착불 데이터
    /// 장비 - 제작
    /// </summary>
    private ushort[] _equipResource = new ushort[3];

    private bool _init = false;
    private uint _invenPcMaxSlot;

    private ulong mDBTime;
    private DateTime mStartDateTime;

    /// <summary>
    /// Loads the text asset and parses it. If the top-level key exists, it maps that node to a
    /// single Table_CharCollection stored under m.Key, so each call adds at most one entry.
    /// Dictionary.Add throws if that key is already present, so a second call on the same data
    /// fails. The entry goes into the current _TableManager, so a later LoadJsonFile drops it.
    /// </summary>
    public void LoadJsonFileCharCollection()
    {
        var File = SingleTon<ResourceManager>.Instance.LoadTextAsset("LoJson.js", "textassets");

        JsonData table = JsonMapper.ToObject(File.text);
        // When the key is absent, the method returns without changing any table.
        if (table.Keys.Contains("Table_CharCollection") == true)
        {
            JsonData CharCollection = table["Table_CharCollection"];
            // The node is serialized back to a string because JsonMapper.ToObject<T> maps from
            // JSON text into the typed class.
            string Json1 = JsonMapper.ToJson(CharCollection);
            Table_CharCollection m = JsonMapper.ToObject<Table_CharCollection>(Json1);
            _TableManager._Table_CharCollection.Add(m.Key, m);
        }
    }

    /// <summary>
    /// Same steps as LoadJsonFileCharCollection, for the troop category node. It adds one
    /// Table_TroopCategory under m.Key and throws on a duplicate key.
    /// </summary>
    public void LoadJsonFileTroops()
    {
        var File = SingleTon<ResourceManager>.Instance.LoadTextAsset("LoJson.js", "textassets");

        JsonData table = JsonMapper.ToObject(File.text);
        if (table.Keys.Contains("Table_TroopCategory") == true)
        {
            JsonData TroopCategory = table["Table_TroopCategory"];
            string Json1 = JsonMapper.ToJson(TroopCategory);
            Table_TroopCategory m = JsonMapper.ToObject<Table_TroopCategory>(Json1);
            _TableManager._Table_TroopCategory.Add(m.Key, m);
        }
    }

    /// <summary>
    /// Rebuilds the complete LastOnTable object graph from the asset bytes in one Deserialize call.
    /// The StreamReader only wraps the MemoryStream, and the formatter reads its BaseStream
    /// directly. The cast throws if the stored root object is not a LastOnTable.
    /// </summary>
    public void LoadJsonFile(TextAsset textAsset)
    {
        System.IO.MemoryStream filestream = new System.IO.MemoryStream(textAsset.bytes);
        System.IO.StreamReader sr = new System.IO.StreamReader(filestream);
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        _TableLastOne = (LastOnTable)bformatter.Deserialize(sr.BaseStream);
        // Closing the reader also closes the underlying MemoryStream.
        sr.Close();
        
        // After these three assignments, all getters read the newly loaded tables. Nothing from
        // the previous tables is merged in.
        _TableManager = _TableLastOne._TableManager;
        _Table_BuffEffect_Client = _TableLastOne._Table_BuffEffect_Client;
        _Table_PCStory_Client = _TableLastOne._Table_PCStory_Client;
    }

    /// <summary>
    /// Runs the same steps as LoadJsonFile, so whichever of the two runs last decides which tables
    /// every getter sees.
    /// </summary>
    public void LoadJsonFileNovel(TextAsset textAsset)
    {
        System.IO.MemoryStream filestream = new System.IO.MemoryStream(textAsset.bytes);
        System.IO.StreamReader sr = new System.IO.StreamReader(filestream);
        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bformatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
        _TableLastOne = (LastOnTable)bformatter.Deserialize(sr.BaseStream);
        sr.Close();

        _TableManager = _TableLastOne._TableManager;
        _Table_BuffEffect_Client = _TableLastOne._Table_BuffEffect_Client;
        _Table_PCStory_Client = _TableLastOne._Table_PCStory_Client;
    }

    #region 캐릭터 능력치

    // Monster테이블 value값 뽑기.
    public Table_MonsterAbility GetTableMonsterAbility(string key)
    {
        Table_MonsterAbility TableMonsterAbility = null;
        // The lookup pattern used throughout this file: a missing key gives null. A null key makes
        // ContainsKey throw ArgumentNullException.
        if (_TableManager._Table_MonsterAbility.ContainsKey(key))
            TableMonsterAbility = _TableManager._Table_MonsterAbility[key];
        return TableMonsterAbility;
    }

    // DC테이블 value값 뽑기.
    public Table_PC GetTablePC(string key)
    {
        Table_PC TablePC = null;
        if (_TableManager._Table_PC.ContainsKey(key))
            TablePC = _TableManager._Table_PC[key];
        return TablePC;
    }

    // Droid테이블 value값 뽑기.
    public Table_Summon GetTableSummon(string key)
    {
        Table_Summon TableSummon = null;
        if (_TableManager._Table_Summon.ContainsKey(key))
            TableSummon = _TableManager._Table_Summon[key];
        return TableSummon;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy. Changes a caller makes to it affect every lookup
    /// until the next load replaces the manager.
    /// </summary>
    public Dictionary<string, Table_PC> GetTablePC()
    {
        return _TableManager._Table_PC;
    }

    // DC테이블 value값 뽑기.
    public Table_PC GetTablePC(ulong key)
    {
        // Two steps: the owned PC record comes from the id, then its Index string selects the
        // Table_PC row. The id must belong to a PC that GetMyPCClient can find, because Info.Index
        // is read without a check.
        LO_ClientNetwork.PCInfo Info = GetMyPCClient(key);
        Table_PC TablePC = null;
        if (_TableManager._Table_PC.ContainsKey(Info.Index))
            TablePC = _TableManager._Table_PC[Info.Index];
        return TablePC;
    }

    public Table_EquipSlot GetTablePcEquipSlot(string key)
    {
        Table_EquipSlot TablePCEquip = null;
        if (_TableManager._Table_EquipSlot.ContainsKey(key))
            TablePCEquip = _TableManager._Table_EquipSlot[key];
        return TablePCEquip;
    }

    /// <summary>
    /// Resolves the owned PC the same way, then reuses the string-key lookup with its Index. An
    /// Index missing from the equip slot table gives null.
    /// </summary>
    public Table_EquipSlot GetTablePcEquipSlot(ulong pcId)
    {
        LO_ClientNetwork.PCInfo Info = GetMyPCClient(pcId);
        return GetTablePcEquipSlot(Info.Index);
    }

    public Table_PCAbility GetTablePCAbility(string key)
    {
        Table_PCAbility TablePCAbility = null;
        if (_TableManager._Table_PCAbility.ContainsKey(key))
            TablePCAbility = _TableManager._Table_PCAbility[key];
        return TablePCAbility;
    }

    public Table_SummonAbility GetTableSummonAbility(string key)
    {
        Table_SummonAbility TableSummonAbility = null;
        if (_TableManager._Table_SummonAbility.ContainsKey(key))
            TableSummonAbility = _TableManager._Table_SummonAbility[key];
        return TableSummonAbility;
    }
    #endregion

    #region 경험치

    /// <summary>
    /// Scans every row of _Table_PCExp and returns NeedExp from the first row, in enumeration
    /// order, whose Level and Grade both match. For example, level 10 and grade 2 with a matching
    /// row whose NeedExp is 500 returns 500. A level with no row, such as one past the table's end,
    /// returns 0.
    /// </summary>
    public int GetMaxExp(int level, int grade)
    {
        List<Table_PCExp> Table = _TableManager._Table_PCExp.Where(p => p.Value.Level == level && p.Value.Grade == grade).Select(p => p.Value).ToList();
        if (Table != null && Table.Count > 0)
            return Table[0].NeedExp;
        return 0;
    }
    #endregion

    #region 스킬
    public Table_Skill GetTableSkill(string key)
    {
        Table_Skill TableSkill = null;
        if (_TableManager._Table_Skill.ContainsKey(key))
            TableSkill = _TableManager._Table_Skill[key];
        return TableSkill;
    }

    /// <summary>
    /// Forwards the PC's SkillGroupIndex and the same grade to the overload that takes a group
    /// index.
    /// </summary>
    public List<Table_Skill> GetTableSkill(Table_PC pcTable, byte grade)
    {
        List<Table_Skill> List = null;
        List = this.GetTableSkill(pcTable.SkillGroupIndex, grade);
        return List;
    }

    /// <summary>
    /// The Char_Key must exist in the PC table. Otherwise GetTablePC returns null and reading
    /// SkillGroupIndex throws NullReferenceException. The skill list then comes from the
    /// group-index overload with the same grade.
    /// </summary>
    public List<Table_Skill> GetTableSkill(Table_CharCollection pcTable, byte grade)
    {
        List<Table_Skill> List = null;
        Table_PC PC = GetTablePC(pcTable.Char_Key);
        List = this.GetTableSkill(GetTablePC(pcTable.Char_Key).SkillGroupIndex, grade);
        return List;
    }

    /// <summary>
    /// Same missing-key rule as the other getters, written as an early return: null when the group
    /// key is absent.
    /// </summary>
    public Table_SkillGroup GetTableSkillGroup(string key)
    {
        if (_TableManager._Table_SkillGroup.ContainsKey(key))
            return _TableManager._Table_SkillGroup[key];
        return null;
    }
    #endregion
}
