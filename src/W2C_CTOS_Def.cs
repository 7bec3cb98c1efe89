/*
 * Request payload classes, each a mutable set of auto-properties with a public parameterless
 * constructor and no behaviour of its own. Every class carries an AccessToken string and a UInt64
 * WID, then adds the fields its request needs, such as a target identifier, key string, index or
 * count. Nothing here validates, links or orders these objects: a caller creates one, sets its
 * properties and passes it on, so the class type is what tells one request from another. Until
 * set, strings stay null and numbers stay zero.
 */
using System;

namespace LO_ClientNetwork
{
    /// <summary>
    /// Has the same three properties as C2W_FRIEND_DENY and C2W_FRIEND_REMOVE, so only the class
    /// type separates these requests; merging them into one class would lose that distinction.
    /// </summary>
    public class C2W_FRIEND_ACCEPT
    {
        /// <summary>
        /// The explicit constructor adds nothing beyond default values, but it must stay if another
        /// constructor is ever added. C# then drops the implicit one, and initializers like new
        /// C2W_FRIEND_ACCEPT { WID = 1 } would stop compiling.
        /// </summary>
        public C2W_FRIEND_ACCEPT() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetWID { get; set; }
    };

    public class C2W_FRIEND_DENY
    {
        public C2W_FRIEND_DENY() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetWID { get; set; }
    };

    public class C2W_FRIEND_REMOVE
    {
        public C2W_FRIEND_REMOVE() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetWID { get; set; }
    };
    /// <summary>
    /// Targets by TargetPCID, not TargetWID as the friend requests do; both are UInt64, so the
    /// compiler cannot catch one kind of identifier being put in the other.
    /// </summary>
    public class C2W_SET_MASTER_PC
    {
        public C2W_SET_MASTER_PC() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetPCID { get; set; }
    };

    public class C2W_SET_PROFILE_TEXT
    {
        public C2W_SET_PROFILE_TEXT() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        /// <summary>
        /// No length or content limit is applied here, and an unset value stays null rather than
        /// empty.
        /// </summary>
        public string ProfileText { get; set; }
    };

    public class C2W_SET_MASTER_SQUAD
    {
        public C2W_SET_MASTER_SQUAD() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        /// <summary>
        /// SquadIndex and BattlePower are unsigned 32-bit, so negatives cannot be held; in an
        /// unchecked context a cast from int -1 yields 4294967295.
        /// </summary>
        public UInt32 SquadIndex { get; set; }
        public UInt32 BattlePower { get; set; }
    };

    public class C2W_GET_CHATSERVERINFO
    {
        public C2W_GET_CHATSERVERINFO() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };

    public class C2W_FRIEND_CHATSERVER_INFO
    {
        public C2W_FRIEND_CHATSERVER_INFO() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetWID { get; set; }
    };

    /// <summary>
    /// Carries no target, unlike C2W_FRIEND_ACCEPT, so only the token and WID go with it; the same
    /// holds for C2W_FRIEND_DENY_ALL.
    /// </summary>
    public class C2W_FRIEND_ACCEPT_ALL
    {
        public C2W_FRIEND_ACCEPT_ALL() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };

    public class C2W_FRIEND_DENY_ALL
    {
        public C2W_FRIEND_DENY_ALL() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };

    public class C2W_GIVE_FAVORPOINT
    {
        public C2W_GIVE_FAVORPOINT() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetPCID { get; set; }
    };
    public class C2W_TIMEQUEST_LIST
    {
        public C2W_TIMEQUEST_LIST() { }
        public string AccessToken { get; set; }
        /// <summary>
        /// QuestType is a byte, so it holds 0 to 255; it is declared ahead of WID, unlike the other
        /// classes, which makes no difference to code that reads properties by name.
        /// </summary>
        public byte QuestType { get; set; }
        public UInt64 WID { get; set; }
    };
    /// <summary>
    /// Uses the same IsFirst, last-UID and Offset trio as C2W_COLLECTION_LIST, so changes to one
    /// shape likely belong in both.
    /// </summary>
    public class C2W_ACHIEVEMENT_COMPLETE_LIST
    {
        public C2W_ACHIEVEMENT_COMPLETE_LIST() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        /// <summary>
        /// IsFirst is a byte rather than a bool, so any value from 0 to 255 can be set; nothing
        /// here limits it to 0 and 1.
        /// </summary>
        public byte IsFirst { get; set; }
        public UInt64 LastQuestUID { get; set; }
        /// <summary>
        /// Offset is a byte, so the largest value it can carry is 255; a cast from 300 in an
        /// unchecked context would give 44.
        /// </summary>
        public byte Offset { get; set; }
    };
    public class C2W_ACHIEVEMENT_ING_LIST
    {
        public C2W_ACHIEVEMENT_ING_LIST() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };
    public class C2W_EVENTQUEST_LIST
    {
        public C2W_EVENTQUEST_LIST() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };
    public class C2W_QUEST_REWARD
    {
        public C2W_QUEST_REWARD() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 QuestUID { get; set; }
    };
    /// <summary>
    /// Differs from C2W_QUEST_REWARD by taking a QuestType byte in place of a QuestUID.
    /// </summary>
    public class C2W_QUEST_REWARD_ALL
    {
        public C2W_QUEST_REWARD_ALL() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte QuestType { get; set; }
    };
    public class C2W_QUEST_UPDATE
    {
        public C2W_QUEST_UPDATE() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };
    public class C2W_COLLECTION_LIST
    {
        public C2W_COLLECTION_LIST() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public byte IsFirst { get; set; }
        public UInt64 LastCollectionUID { get; set; }
        /// <summary>
        /// Offset here is also a byte with the same 0 to 255 range as in
        /// C2W_ACHIEVEMENT_COMPLETE_LIST.
        /// </summary>
        public byte Offset { get; set; }
    };
    public class C2W_COLLECTION_REWARD
    {
        public C2W_COLLECTION_REWARD() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string TroopKeyString { get; set; }
    };
    public class C2W_COLLECTION_REWARD_SQLIST
    {
        public C2W_COLLECTION_REWARD_SQLIST() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };
    public class C2W_SERVER_TIME
    {
        public C2W_SERVER_TIME() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };
    public class C2W_PCMAKING_ROBOT_CREATE
    {
        public C2W_PCMAKING_ROBOT_CREATE() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string PCMakingRobotKeyString { get; set; }
        /// <summary>
        /// MakingSlot is a byte, so slot numbers above 255 cannot be expressed.
        /// </summary>
        public byte MakingSlot { get; set; }
    };
    public class C2W_RESEARCH_LIST
    {
        public C2W_RESEARCH_LIST() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };
    public class C2W_RESEARCH_BEGIN
    {
        public C2W_RESEARCH_BEGIN() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string ResearchKeyString { get; set; }
    };
    public class C2W_RESEARCH_CANCEL
    {
        public C2W_RESEARCH_CANCEL() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 ResearchUID { get; set; }
    };
    public class C2W_RESEARCH_UPDATE
    {
        public C2W_RESEARCH_UPDATE() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };

    /// <summary>
    /// Has the same fields as C2W_RESEARCH_CANCEL; only the type tells the two apart.
    /// </summary>
    public class C2W_RESEARCH_USEITEM
    {
        public C2W_RESEARCH_USEITEM() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 ResearchUID { get; set; }
    };
    public class C2W_RESEARCHQUEST_LIST
    {
        public C2W_RESEARCHQUEST_LIST() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };

    public class C2W_TUTORIAL_UPDATE_SQIDX
    {
        public C2W_TUTORIAL_UPDATE_SQIDX() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        /// <summary>
        /// TutorialSqIndex is UInt64 while SquadIndex in C2W_SET_MASTER_SQUAD is UInt32, so moving
        /// a value from here to there needs an explicit, possibly truncating cast.
        /// </summary>
        public UInt64 TutorialSqIndex { get; set; }
    };
    
    public class C2W_GIFT
    {
        public C2W_GIFT() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string GiveItemKeyString { get; set; }
        /// <summary>
        /// GiveItemCount is unsigned, so a count cannot go negative, whereas
        /// C2W_REMOVE_CONSUMABLE_ITEM uses a signed RemoveCount.
        /// </summary>
        public UInt32 GiveItemCount { get; set; }
        public UInt64 TargetPCID { get; set; }
    };
    public class C2W_SET_SKIN
    {
        public C2W_SET_SKIN() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 TargetPCID { get; set; }
        public string SkinKeyString { get; set; }
    };
    
    public class C2W_MAIL_INFO
    {
        public C2W_MAIL_INFO() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };

    public class C2W_ATTENDANCE_CHECK
    {
        public C2W_ATTENDANCE_CHECK() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };
    public class C2W_ATTENDANCE_LIST
    {
        public C2W_ATTENDANCE_LIST() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        /// <summary>
        /// AttendanceType is a signed int, unlike the byte-typed QuestType and ChangeState fields
        /// elsewhere, so negative values are representable.
        /// </summary>
        public int AttendanceType { get; set; }
    };
    public class C2W_SHOP_DATA
    {
        public C2W_SHOP_DATA() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string DeviceID { get; set; }
    };
    public class C2W_SHOP_CHECK_VER
    {
        public C2W_SHOP_CHECK_VER() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 Version { get; set; }
    };
    /// <summary>
    /// Every purchase field is a plain string with no checks, and any of them left unset is null.
    /// </summary>
    public class C2W_SHOP_BUY_WON
    {
        public C2W_SHOP_BUY_WON() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string BuyShopKeyString { get; set; }
        public string PackageName { get; set; }
        public string ProductID { get; set; }
        public string AuthCode { get; set; }
        public string PayloadCode { get; set; }
        public string OrderID { get; set; }
    };

    /// <summary>
    /// A reduced form of C2W_SHOP_BUY_WON that holds only ProductID beside the token and WID.
    /// </summary>
    public class C2W_SHOP_BUY_WON_PAYLOAD
    {
        public C2W_SHOP_BUY_WON_PAYLOAD() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string ProductID { get; set; }
    };

    /// <summary>
    /// Carries only a BuyShopKeyString, with none of the store fields C2W_SHOP_BUY_WON has.
    /// </summary>
    public class C2W_SHOP_BUY_CASH
    {
        public C2W_SHOP_BUY_CASH() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string BuyShopKeyString { get; set; }
    };

    public class C2W_ACCOUNT_LINK
    {
        public C2W_ACCOUNT_LINK() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string ID { get; set; }
        public string NPToken { get; set; }
        /// <summary>
        /// Market is a byte; the values it may take are not defined in this file.
        /// </summary>
        public byte Market { get; set; }
    };
    public class C2W_USE_COUPON
    {
        public C2W_USE_COUPON() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string CouponNo { get; set; }
    };
    /// <summary>
    /// Same shape as C2W_ITEMLOCK_CHANGE_STATE except that the target is a Pcid rather than an
    /// ItemSN.
    /// </summary>
    public class C2W_PCLOCK_CHANGE_STATE
    {
        public C2W_PCLOCK_CHANGE_STATE() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 Pcid { get; set; }
        public byte ChangeState { get; set; }
    };
    public class C2W_ITEMLOCK_CHANGE_STATE
    {
        public C2W_ITEMLOCK_CHANGE_STATE() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 ItemSN { get; set; }
        public byte ChangeState { get; set; }
    };
    public class C2W_EVENT_LIST
    {
        public C2W_EVENT_LIST() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };
    public class C2W_EVENT_INFO
    {
        public C2W_EVENT_INFO() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        /// <summary>
        /// EventUID is a signed Int32 while the other UID properties here are UInt64, so copying a
        /// UInt64 UID into it needs an explicit cast, and values above Int32.MaxValue do not fit.
        /// </summary>
        public Int32 EventUID { get; set; }
    };
    
    public class C2W_REMOVE_CONSUMABLE_ITEM
    {
        public C2W_REMOVE_CONSUMABLE_ITEM() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public UInt64 ItemSN { get; set; }
        public string ItemKeyString { get; set; }
        /// <summary>
        /// RemoveCount is signed, so zero and negative counts can be set, and nothing here rejects
        /// them; ItemSN and ItemKeyString are independent and can both be filled.
        /// </summary>
        public Int32 RemoveCount { get; set; }
    };
    
    public class C2W_ACCEPT_TERMS
    {
        public C2W_ACCEPT_TERMS() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };
    public class C2W_SHOP_BUY_INFO
    {
        public C2W_SHOP_BUY_INFO() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
    };
    /// <summary>
    /// Shares BuyShopKeyString, PackageName, ProductID and PayloadCode with C2W_SHOP_BUY_WON, with
    /// PurchaseID in place of AuthCode and OrderID.
    /// </summary>
    public class C2W_SHOP_BUY_ONESTORE
    {
        public C2W_SHOP_BUY_ONESTORE() { }
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public string BuyShopKeyString { get; set; }
        public string PackageName { get; set; }
        public string ProductID { get; set; }
        public string PurchaseID { get; set; }
        public string PayloadCode { get; set; }
    };
}
