/*
 * Turns each client request into a call on the shared WebManager singleton. Every public static
 * Send_ method reads the gate server base URL from WebManager.Instance, appends a fixed endpoint
 * path, and creates a new parameter object of the matching type. It copies its arguments into that
 * object field by field and passes the object, with a C2W id, to SendRequest. SendRequest casts
 * the id to uint and forwards all three to WebManager.Instance.SendRequest, the one place this
 * class reaches the network layer. The class has no fields, and the base URL is read again on
 * every call, so a change to gateServerURL affects the next request sent.
 */
using System.Collections.Generic;
using UnityEngine;


namespace LO_ClientNetwork
{
    //***************************************************************************
    //Main
    //***************************************************************************
    public class C2WPacket
    {
        public C2WPacket()
        {
        }
        /// <summary>
        /// Every Send_ method below goes through this funnel. The C2W value is cast to uint, so the
        /// id forwarded is the member's numeric value. jsonParameter is typed as object, so the
        /// compiler does not check whether a payload type matches its id. The method returns void
        /// and reads no reply, so nothing here reports success or failure to the caller.
        /// </summary>
        public static void SendRequest(C2W pktId, string url, object jsonParameter)
        {
            // WebManager.Instance is read at the moment of the call, not cached, so each request
            // uses whatever instance the singleton exposes at that time.
            WebManager.Instance.SendRequest((uint)pktId, url, jsonParameter);
        }

        //***************************************************************************
        //C2W_GET_SERVER_LIST
        //***************************************************************************
        public static void Send_C2W_GET_SERVER_LIST(int Platform, string ClientVersionCode, string PatchType, int FastWaiting, string DeviceID)
        {
            // string.Format with "{0}{1}" joins the base and the path with nothing between them.
            // The base therefore must not end in a slash, or the URL gets a doubled slash before
            // "serverlist". A null gateServerURL is formatted as an empty string, which leaves
            // only the relative path. Every method below builds its URL the same way.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/serverlist");

            // Like every payload in this file, the object is created fresh for each call, so
            // nothing from an earlier request can leak into this one.
            C2W_GET_SERVER_LIST jsonParam = new C2W_GET_SERVER_LIST();
            // Arguments are copied as given, with no range or null checks. A null
            // ClientVersionCode, PatchType or DeviceID stays null in the payload.
            jsonParam.Platform = Platform;
            jsonParam.ClientVersionCode = ClientVersionCode;
            jsonParam.PatchType = PatchType;
            // FastWaiting is an int rather than a flag type, so any int value the caller passes,
            // including negatives, is sent unchanged.
            jsonParam.FastWaiting = FastWaiting;
            jsonParam.DeviceID = DeviceID;

            // The enum member and the URL path are written separately in each method. When a
            // method is copied to make a new request, both must be changed, because nothing in
            // this class ties one to the other.
            SendRequest(C2W.C2W_GET_SERVER_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_CHECK_WAITING
        //***************************************************************************
        public static void Send_C2W_CHECK_WAITING(string DeviceID, ulong WaitingIndex, string FrontAccessToken)
        {
            // This is one of the four requests that carry no AccessToken or WID. From
            // change_nickname onward, every request in this class sends both fields.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/check_waiting");

            C2W_CHECK_WAITING jsonParam = new C2W_CHECK_WAITING();
            jsonParam.DeviceID = DeviceID;
            // WaitingIndex is a ulong taken straight from the caller. This method neither stores
            // nor advances it, so a caller that repeats this request must supply the index it
            // wants sent each time.
            jsonParam.WaitingIndex = WaitingIndex;
            // FrontAccessToken is forwarded as given. It is separate from the AccessToken field
            // that the later requests use, and this class never converts one into the other.
            jsonParam.FrontAccessToken = FrontAccessToken;

            SendRequest(C2W.C2W_CHECK_WAITING, url, jsonParam);
        }
        //***************************************************************************
        //C2W_CHECK_VERSION
        //***************************************************************************
        public static void Send_C2W_CHECK_VERSION(int PacketVersion, int DataVersion, string DeviceID, string FrontAccessToken)
        {
            // PacketVersion and DataVersion are plain ints. The client makes no comparison here;
            // both numbers are simply sent, and any mismatch can only be detected from the reply.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/version");

            C2W_CHECK_VERSION jsonParam = new C2W_CHECK_VERSION();
            jsonParam.PacketVersion = PacketVersion;
            jsonParam.DataVersion = DataVersion;
            jsonParam.DeviceID = DeviceID;
            // DeviceID and FrontAccessToken sit alongside the version numbers, giving this request
            // the same identifying pair as the waiting check.
            jsonParam.FrontAccessToken = FrontAccessToken;

            SendRequest(C2W.C2W_CHECK_VERSION, url, jsonParam);
        }

        //***************************************************************************
        //C2W_LOGIN
        //***************************************************************************
        public static void Send_C2W_LOGIN(string ID, string NPSN, string NPToken, string CountryCode, byte RuntimePlatform, byte Market, string NPLocale, string DeviceName, string DeviceID, string FrontAccessToken)
        {
            // Login sends the largest identity payload in the class: ten values with no
            // AccessToken or WID. Any later AccessToken can only come from outside this method,
            // because nothing here returns or stores a value.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/login");

            C2W_LOGIN jsonParam = new C2W_LOGIN();
            jsonParam.ID = ID;
            jsonParam.NPSN = NPSN;
            jsonParam.NPToken = NPToken;
            jsonParam.CountryCode = CountryCode;
            // RuntimePlatform and Market are bytes. A caller holding an int must cast explicitly,
            // and an unchecked cast wraps: 256 becomes 0 and 300 becomes 44. The wrapped value is
            // what gets sent.
            jsonParam.RuntimePlatform = RuntimePlatform;
            jsonParam.Market = Market;
            jsonParam.NPLocale = NPLocale;
            jsonParam.DeviceName = DeviceName;
            jsonParam.DeviceID = DeviceID;
            // ID, NPToken and Market also appear in the account-link request with the same types.
            // A change to how the caller produces them affects both requests.
            jsonParam.FrontAccessToken = FrontAccessToken;

            SendRequest(C2W.C2W_LOGIN, url, jsonParam);
        }

        //***************************************************************************
        //C2W_CHANGE_NICKNAME
        //***************************************************************************
        public static void Send_C2W_CHANGE_NICKNAME(string AccessToken, ulong WID, string NickName)
        {
            // From here on, every request carries AccessToken and WID as its first two fields.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/change_nickname");

            C2W_CHANGE_NICKNAME jsonParam = new C2W_CHANGE_NICKNAME();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            // NickName is sent exactly as passed, with no trimming, length limit or empty-string
            // check on the client side. An empty string is sent as an empty string.
            jsonParam.NickName = NickName;

            SendRequest(C2W.C2W_CHANGE_NICKNAME, url, jsonParam);
        }

        //***************************************************************************
        //C2W_PC2S_LIST_REQ
        //***************************************************************************
        public static void Send_C2W_PC2S_LIST(string AccessToken, ulong WID, byte IsFirst, ulong LastRecvPCID, byte Offset)
        {
            // This is the first of several paged list requests built from the trio IsFirst, a
            // last-received id, and Offset. The class keeps no cursor, so whatever values the
            // caller passes are sent unchanged on every call.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pclist");

            C2W_PC2S_LIST jsonParam = new C2W_PC2S_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            // IsFirst is a raw byte, not a bool, so the caller chooses the exact numeric value
            // sent.
            jsonParam.IsFirst = IsFirst;
            jsonParam.LastRecvPCID = LastRecvPCID;
            // Offset is a byte, so it can hold at most 255. A caller holding a larger int must
            // narrow it, and an unchecked cast wraps the value, so 256 is sent as 0.
            jsonParam.Offset = Offset;

            SendRequest(C2W.C2W_PC2S_LIST, url, jsonParam);
        }


        //***************************************************************************
        //C2W_CURRENCY_INFO_REQ
        //***************************************************************************
        public static void Send_C2W_CURRENCY_INFO(string AccessToken, ulong WID)
        {
            // The payload holds only AccessToken and WID. Many requests below share this two-field
            // shape and differ only in payload type, enum member and path.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/currencyinfo");

            C2W_CURRENCY_INFO jsonParam = new C2W_CURRENCY_INFO();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_CURRENCY_INFO, url, jsonParam);
        }

        //***************************************************************************
        //C2W_STAGECLEAR_LIST_REQ
        //***************************************************************************
        public static void Send_C2W_STAGECLEAR_LIST(string AccessToken, ulong WID, byte IsFirst, ulong LastRecvStageClearUID, byte Offset)
        {
            // This request uses the same paging trio as the PC list, with LastRecvStageClearUID as
            // the ulong cursor and Offset again limited to 0–255.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/stageclearlist");

            C2W_STAGECLEAR_LIST jsonParam = new C2W_STAGECLEAR_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsFirst = IsFirst;
            // LastRecvStageClearUID is passed through untouched. Sending 0 is not treated
            // specially here, so any meaning given to it is decided by the receiver.
            jsonParam.LastRecvStageClearUID = LastRecvStageClearUID;
            jsonParam.Offset = Offset;

            SendRequest(C2W.C2W_STAGECLEAR_LIST, url, jsonParam);
        }


        //***************************************************************************
        //C2W_SQUAD_LIST_REQ
        //***************************************************************************
        public static void Send_C2W_SQUAD_LIST(string AccessToken, ulong WID)
        {
            // This is a two-field request; the squad list itself arrives, if at all, through
            // whatever handles replies outside this class.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/squadlist");

            C2W_SQUAD_LIST jsonParam = new C2W_SQUAD_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_SQUAD_LIST, url, jsonParam);
        }

        //***************************************************************************
        //C2W_FREESET_LIST_REQ
        //***************************************************************************
        public static void Send_C2W_FREESET_LIST(string AccessToken, ulong WID)
        {
            // This has the same minimal shape as the squad list. Only the payload type, the enum
            // member and the "/freesetlist" path distinguish the two requests.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/freesetlist");

            C2W_FREESET_LIST jsonParam = new C2W_FREESET_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_FREESET_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_GET_BATTLE_SERVER
        //***************************************************************************
        public static void Send_C2W_GET_BATTLE_SERVER(string AccessToken, ulong WID, BattleServerResult NotConnectedServer)
        {
            // Besides the usual pair, this request carries NotConnectedServer, a
            // BattleServerResult value supplied by the caller.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/getbattleserver");

            C2W_GET_BATTLE_SERVER jsonParam = new C2W_GET_BATTLE_SERVER();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            // The field is set directly from the argument, so if BattleServerResult is a class,
            // the payload holds the caller's object itself rather than a copy. A null argument is
            // forwarded as null.
            jsonParam.NotConnectedServer = NotConnectedServer;

            SendRequest(C2W.C2W_GET_BATTLE_SERVER, url, jsonParam);
        }
        //***************************************************************************
        //C2W_SET_PC_TO_SQUAD
        //***************************************************************************
        public static void Send_C2W_SET_PC_TO_SQUAD(string AccessToken, ulong WID, ulong TargetPCID, uint TargetSquadIndex, byte TargetSlotNo, byte IsSetLeader)
        {
            // The squad is named by a uint TargetSquadIndex and the slot by a byte TargetSlotNo.
            // Callers keeping both in ints must narrow the slot number, where 256 or more would
            // wrap.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/set_pc_to_squad");

            C2W_SET_PC_TO_SQUAD jsonParam = new C2W_SET_PC_TO_SQUAD();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetPCID = TargetPCID;
            jsonParam.TargetSquadIndex = TargetSquadIndex;
            jsonParam.TargetSlotNo = TargetSlotNo;
            // IsSetLeader is a byte, so the caller decides the exact value sent; this method does
            // not derive it from the slot or from any other field.
            jsonParam.IsSetLeader = IsSetLeader;

            SendRequest(C2W.C2W_SET_PC_TO_SQUAD, url, jsonParam);
        }
        
        //***************************************************************************
        //C2W_UNSET_PC_TO_SQUAD
        //***************************************************************************
        public static void Send_C2W_UNSET_PC_TO_SQUAD(string AccessToken, ulong WID, ulong TargetPCID, uint TargetSquadIndex, byte TargetSlotNo)
        {
            // The arguments match the set request except that IsSetLeader is absent, so removing a
            // PC from a squad sends no leader information.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/unset_pc_to_squad");

            C2W_UNSET_PC_TO_SQUAD jsonParam = new C2W_UNSET_PC_TO_SQUAD();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetPCID = TargetPCID;
            jsonParam.TargetSquadIndex = TargetSquadIndex;
            // TargetSlotNo is sent along with TargetPCID. Both identify the target, and this
            // method does not check that they agree.
            jsonParam.TargetSlotNo = TargetSlotNo;

            SendRequest(C2W.C2W_UNSET_PC_TO_SQUAD, url, jsonParam);
        }
        //***************************************************************************
        //C2W_GM_MESSAGE
        //***************************************************************************
        public static void Send_C2W_GM_MESSAGE(string AccessToken, ulong WID, string Msg)
        {
            // Msg is forwarded unfiltered. This class applies no length cap, character check or
            // parsing, whatever the text contains.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/gmmsg");

            C2W_GM_MESSAGE jsonParam = new C2W_GM_MESSAGE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.Msg = Msg;

            SendRequest(C2W.C2W_GM_MESSAGE, url, jsonParam);
        }
        //***************************************************************************
        //C2W_INVEN_ITEMLIST
        //***************************************************************************
        public static void Send_C2W_INVEN_ITEMLIST(string AccessToken, ulong WID, byte IsFirst, ulong LastRecvItemUID, byte Offset)
        {
            // This is a paged inventory request using the same IsFirst, cursor and Offset pattern.
            // Here the cursor is LastRecvItemUID, a ulong.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/inven_itemlist");

            C2W_INVEN_ITEMLIST jsonParam = new C2W_INVEN_ITEMLIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsFirst = IsFirst;
            jsonParam.LastRecvItemUID = LastRecvItemUID;
            // Offset is a byte capped at 255, and the method does not clamp it or compare it to
            // any page size.
            jsonParam.Offset = Offset;

            SendRequest(C2W.C2W_INVEN_ITEMLIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_SET_EQUIPITEM
        //***************************************************************************
        public static void Send_C2W_SET_EQUIPITEM(string AccessToken, ulong WID, ulong ItemSN, byte InvenCategory, int InvenPos, string ItemKeyString, ulong TargetPCID, string TargetPCKeyString, byte TargetEquipSlotNo)
        {
            // This is the widest request after login, with nine arguments. The item is named both
            // by ItemSN and by ItemKeyString, and the target PC both by TargetPCID and by
            // TargetPCKeyString.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/set_item_to_equip");

            C2W_SET_EQUIPITEM jsonParam = new C2W_SET_EQUIPITEM();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ItemSN = ItemSN;
            jsonParam.InvenCategory = InvenCategory;
            // InvenPos is an int while InvenCategory is a byte, so positions beyond 255 can be
            // expressed but categories cannot.
            jsonParam.InvenPos = InvenPos;
            jsonParam.ItemKeyString = ItemKeyString;
            jsonParam.TargetPCID = TargetPCID;
            jsonParam.TargetPCKeyString = TargetPCKeyString;
            // TargetEquipSlotNo is a byte. Nothing here checks that the pairs of ids agree with
            // each other or with the slot; all fields are sent as passed.
            jsonParam.TargetEquipSlotNo = TargetEquipSlotNo;

            SendRequest(C2W.C2W_SET_EQUIPITEM, url, jsonParam);
        }

        //***************************************************************************
        //C2W_UNSET_EQUIPITEM
        //***************************************************************************
        public static void Send_C2W_UNSET_EQUIPITEM(string AccessToken, ulong WID, ulong TargetPCID, byte TargetEquipSlotNo)
        {
            // Unequipping names only the PC and the slot number. No item id or key string is sent,
            // so the slot alone identifies what is removed.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/unset_item_to_equip");

            C2W_UNSET_EQUIPITEM jsonParam = new C2W_UNSET_EQUIPITEM();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetPCID = TargetPCID;
            jsonParam.TargetEquipSlotNo = TargetEquipSlotNo;

            SendRequest(C2W.C2W_UNSET_EQUIPITEM, url, jsonParam);
        }

        //***************************************************************************
        //C2W_SET_CORESLOT
        //***************************************************************************
        public static void Send_C2W_SET_CORESLOT(string AccessToken, ulong WID, ulong TargetPCID, byte TargetCoreSlotNo, ulong CorePCID)
        {
            // The core slot is given as a byte TargetCoreSlotNo, and the core itself as a ulong
            // CorePCID, the same id type used for PCs elsewhere in this class.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/set_core_to_equip");

            C2W_SET_CORESLOT jsonParam = new C2W_SET_CORESLOT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetPCID = TargetPCID;
            jsonParam.TargetCoreSlotNo = TargetCoreSlotNo;
            // CorePCID and TargetPCID are separate arguments, and this method does not reject a
            // call where both are equal.
            jsonParam.CorePCID = CorePCID;

            SendRequest(C2W.C2W_SET_CORESLOT, url, jsonParam);
        }

        //***************************************************************************
        //C2W_UNSET_CORESLOT
        //***************************************************************************
        public static void Send_C2W_UNSET_CORESLOT(string AccessToken, ulong WID, ulong TargetPCID, byte TargetCoreSlotNo, ulong CorePCID)
        {
            // The argument list is identical to the set-core request. Only the payload type, the
            // enum member and the "/unset_core_to_equip" path differ, so swapping either of those
            // would send the opposite request.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/unset_core_to_equip");

            C2W_UNSET_CORESLOT jsonParam = new C2W_UNSET_CORESLOT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetPCID = TargetPCID;
            jsonParam.TargetCoreSlotNo = TargetCoreSlotNo;
            // CorePCID is sent on unset as well, even though the slot number already locates the
            // core.
            jsonParam.CorePCID = CorePCID;

            SendRequest(C2W.C2W_UNSET_CORESLOT, url, jsonParam);
        }
        //***************************************************************************
        //C2W_EXPLORATION_ENTER
        //***************************************************************************
        public static void Send_C2W_EXPLORATION_ENTER(string AccessToken, ulong WID, string StageKeyString, byte SquadIndex)
        {
            // The stage is named by a string StageKeyString, and the squad by a byte SquadIndex,
            // unlike the uint TargetSquadIndex used by the squad methods.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/exploration_enter");

            C2W_EXPLORATION_ENTER jsonParam = new C2W_EXPLORATION_ENTER();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.StageKeyString = StageKeyString;
            // A squad index held as uint must be cast to byte before this call, and values of 256
            // or more wrap: 256 becomes 0.
            jsonParam.SquadIndex = SquadIndex;

            SendRequest(C2W.C2W_EXPLORATION_ENTER, url, jsonParam);
        }
        //***************************************************************************
        //C2W_EXPLORATION_INGINFO
        //***************************************************************************
        public static void Send_C2W_EXPLORATION_INGINFO(string AccessToken, ulong WID)
        {
            // This request has the same two-field shape as the other status queries. It sends no
            // stage key, so it does not name a single exploration.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/exploration_inginfo");

            C2W_EXPLORATION_INGINFO jsonParam = new C2W_EXPLORATION_INGINFO();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_EXPLORATION_INGINFO, url, jsonParam);
        }

        //***************************************************************************
        //C2W_EXPLORATION_REWARD
        //***************************************************************************
        public static void Send_C2W_EXPLORATION_REWARD(string AccessToken, ulong WID, string StageKeyString)
        {
            // The reward request and the cancel request below take the same three arguments. Only
            // the type, the enum member and the path tell them apart.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/exploration_reward");

            C2W_EXPLORATION_REWARD jsonParam = new C2W_EXPLORATION_REWARD();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            // StageKeyString is forwarded as given; a null or empty key is not caught here.
            jsonParam.StageKeyString = StageKeyString;

            SendRequest(C2W.C2W_EXPLORATION_REWARD, url, jsonParam);
        }
        //***************************************************************************
        //C2W_EXPLORATION_CANCEL
        //***************************************************************************
        public static void Send_C2W_EXPLORATION_CANCEL(string AccessToken, ulong WID, string StageKeyString)
        {
            // Cancelling also names the stage by its key string rather than by any numeric id.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/exploration_cancel");

            C2W_EXPLORATION_CANCEL jsonParam = new C2W_EXPLORATION_CANCEL();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.StageKeyString = StageKeyString;

            SendRequest(C2W.C2W_EXPLORATION_CANCEL, url, jsonParam);
        }
        //***************************************************************************
        //C2W_PCMAKING_LIST
        //***************************************************************************
        public static void Send_C2W_PCMAKING_LIST(string AccessToken, ulong WID)
        {
            // This is a two-field list query, the counterpart of the equipment-making list further
            // down.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pcmaking_list");

            C2W_PCMAKING_LIST jsonParam = new C2W_PCMAKING_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_PCMAKING_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_PCMAKING_CREATE
        //***************************************************************************
        public static void Send_C2W_PCMAKING_CREATE(string AccessToken, ulong WID, byte IsSpecialMaking, byte MakingSlot, byte CreateType, List<PCMakingResInfo> NeedResInfo, int SpecialModuleItemCount)
        {
            // Creation combines byte flags (IsSpecialMaking, MakingSlot, CreateType) with a list
            // of PCMakingResInfo and an int SpecialModuleItemCount.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pcmaking_create");

            C2W_PCMAKING_CREATE jsonParam = new C2W_PCMAKING_CREATE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsSpecialMaking = IsSpecialMaking;
            jsonParam.MakingSlot = MakingSlot;
            jsonParam.CreateType = CreateType;
            // The payload holds the caller's List itself, not a copy. Changes the caller makes to
            // that list after this call are made to the same object the payload refers to. A null
            // list is forwarded as null.
            jsonParam.NeedResInfo = NeedResInfo;
            // SpecialModuleItemCount is a signed int, so negative values are representable and are
            // sent unchanged. Nothing here ties the count to IsSpecialMaking.
            jsonParam.SpecialModuleItemCount = SpecialModuleItemCount;

            SendRequest(C2W.C2W_PCMAKING_CREATE, url, jsonParam);
        }
        //***************************************************************************
        //C2W_PCMAKING_RESULT
        //***************************************************************************
        public static void Send_C2W_PCMAKING_RESULT(string AccessToken, ulong WID, byte MakingSlot)
        {
            // Collecting a result names only the MakingSlot byte, so the slot number alone picks
            // which job is meant.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pcmaking_result");

            C2W_PCMAKING_RESULT jsonParam = new C2W_PCMAKING_RESULT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.MakingSlot = MakingSlot;

            SendRequest(C2W.C2W_PCMAKING_RESULT, url, jsonParam);
        }
        //***************************************************************************
        //C2W_PCMAKING_USEITEM
        //***************************************************************************
        public static void Send_C2W_PCMAKING_USEITEM(string AccessToken, ulong WID, byte MakingSlot, byte InvenCategory, int InvenPos)
        {
            // This request names the slot plus an inventory location, using the same byte
            // InvenCategory and int InvenPos pair as the equip request.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pcmaking_useitem");

            C2W_PCMAKING_USEITEM jsonParam = new C2W_PCMAKING_USEITEM();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.MakingSlot = MakingSlot;
            jsonParam.InvenCategory = InvenCategory;
            jsonParam.InvenPos = InvenPos;

            SendRequest(C2W.C2W_PCMAKING_USEITEM, url, jsonParam);
        }
        //***************************************************************************
        //C2W_ENCHANT
        //***************************************************************************
        public static void Send_C2W_ENCHANT(string AccessToken, ulong WID, ItemInfo TargetItem, List<ItemInfo> NeedItems)
        {
            // Enchanting sends one ItemInfo target and a list of ItemInfo materials. Both are
            // object references placed straight into the payload.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/enchant");

            C2W_ENCHANT jsonParam = new C2W_ENCHANT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetItem = TargetItem;
            // NeedItems is stored by reference, and an empty list is sent as empty. This class
            // does not check that the target is absent from the material list.
            jsonParam.NeedItems = NeedItems;

            SendRequest(C2W.C2W_ENCHANT, url, jsonParam);
        }
        //***************************************************************************
        //C2W_EQUIPMAKING_LIST
        //***************************************************************************
        public static void Send_C2W_EQUIPMAKING_LIST(string AccessToken, ulong WID)
        {
            // This is a two-field list query with no paging arguments, unlike the inventory and
            // mail lists.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/equipmaking_list");

            C2W_EQUIPMAKING_LIST jsonParam = new C2W_EQUIPMAKING_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_EQUIPMAKING_LIST, url, jsonParam);
        }

        //***************************************************************************
        //C2W_EQUIPMAKING_CREATE
        //***************************************************************************
        public static void Send_C2W_EQUIPMAKING_CREATE(string AccessToken, ulong WID, byte MakingSlot, ushort Metal, ushort Nutrient, ushort Power)
        {
            // The three resources are ushort values, so each can range from 0 to 65535. A caller
            // holding ints must cast, and 65536 would wrap to 0.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/equipmaking_create");

            C2W_EQUIPMAKING_CREATE jsonParam = new C2W_EQUIPMAKING_CREATE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.MakingSlot = MakingSlot;
            jsonParam.Metal = Metal;
            jsonParam.Nutrient = Nutrient;
            // Metal, Nutrient and Power are sent independently, and this method does not check
            // their sum or any minimum.
            jsonParam.Power = Power;

            SendRequest(C2W.C2W_EQUIPMAKING_CREATE, url, jsonParam);
        }
        //***************************************************************************
        //C2W_EQUIPMAKING_RESULT
        //***************************************************************************
        public static void Send_C2W_EQUIPMAKING_RESULT(string AccessToken, ulong WID, byte MakingSlot)
        {
            // Like the PC-making result, this request is keyed only by the MakingSlot byte.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/equipmaking_result");

            C2W_EQUIPMAKING_RESULT jsonParam = new C2W_EQUIPMAKING_RESULT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.MakingSlot = MakingSlot;

            SendRequest(C2W.C2W_EQUIPMAKING_RESULT, url, jsonParam);
        }
        //***************************************************************************
        //C2W_EQUIPMAKING_USEITEM
        //***************************************************************************
        public static void Send_C2W_EQUIPMAKING_USEITEM(string AccessToken, ulong WID, byte MakingSlot, byte InvenCategory, int InvenPos)
        {
            // The arguments mirror the PC-making use-item request exactly. Only the type, the enum
            // member and the path select equipment making instead.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/equipmaking_useitem");

            C2W_EQUIPMAKING_USEITEM jsonParam = new C2W_EQUIPMAKING_USEITEM();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.MakingSlot = MakingSlot;
            jsonParam.InvenCategory = InvenCategory;
            jsonParam.InvenPos = InvenPos;

            SendRequest(C2W.C2W_EQUIPMAKING_USEITEM, url, jsonParam);
        }
        //***************************************************************************
        //C2W_PCENCHANT
        //***************************************************************************
        public static void Send_C2W_PCENCHANT(string AccessToken, ulong WID, ulong TargetPCID, List<ulong> NeedPCIDList)
        {
            // PC enchanting names the materials as a List<ulong> of PC ids, whereas item
            // enchanting sends full ItemInfo objects.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pc_enchant");

            C2W_PCENCHANT jsonParam = new C2W_PCENCHANT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetPCID = TargetPCID;
            // The payload keeps the caller's list object. An empty or null list is forwarded
            // unchanged, and duplicate ids in it are not removed.
            jsonParam.NeedPCIDList = NeedPCIDList;

            SendRequest(C2W.C2W_PCENCHANT, url, jsonParam);
        }

        //***************************************************************************
        //C2W_PCENCHANT_RESET
        //***************************************************************************
        public static void Send_C2W_PCENCHANT_RESET(string AccessToken, ulong WID, ulong TargetPCID)
        {
            // Resetting needs only the target PC id; no material list is involved.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pc_enchant_reset");

            C2W_PCENCHANT_RESET jsonParam = new C2W_PCENCHANT_RESET();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetPCID = TargetPCID;

            SendRequest(C2W.C2W_PCENCHANT_RESET, url, jsonParam);
        }
        //***************************************************************************
        //C2W_MAIL_LIST
        //***************************************************************************
        public static void Send_C2W_MAIL_LIST(string AccessToken, ulong WID, byte IsFirst, byte MainCategory, ulong LastMailIndex, byte Offset)
        {
            // The mail list adds MainCategory, a byte, to the usual paging trio. The cursor here
            // is LastMailIndex rather than a UID.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/mail_list");

            C2W_MAIL_LIST jsonParam = new C2W_MAIL_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsFirst = IsFirst;
            jsonParam.MainCategory = MainCategory;
            jsonParam.LastMailIndex = LastMailIndex;
            // Offset is a byte capped at 255, and the category is sent whether or not IsFirst is
            // set.
            jsonParam.Offset = Offset;

            SendRequest(C2W.C2W_MAIL_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_MAIL_REWARD
        //***************************************************************************
        public static void Send_C2W_MAIL_REWARD(string AccessToken, ulong WID, ulong MailIndex)
        {
            // Claiming a single mail names it only by the ulong MailIndex.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/mail_reward");

            C2W_MAIL_REWARD jsonParam = new C2W_MAIL_REWARD();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.MailIndex = MailIndex;

            SendRequest(C2W.C2W_MAIL_REWARD, url, jsonParam);
        }
        //***************************************************************************
        //C2W_MAIL_REWARD_ALL
        //***************************************************************************
        public static void Send_C2W_MAIL_REWARD_ALL(string AccessToken, ulong WID, byte MainCategory, ulong StartMailIndex, byte Offset)
        {
            // Claiming all mail has no IsFirst byte. StartMailIndex and Offset bound the range,
            // and MainCategory restricts it, all sent as passed.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/mail_reward_all");

            C2W_MAIL_REWARD_ALL jsonParam = new C2W_MAIL_REWARD_ALL();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.MainCategory = MainCategory;
            jsonParam.StartMailIndex = StartMailIndex;
            jsonParam.Offset = Offset;

            SendRequest(C2W.C2W_MAIL_REWARD_ALL, url, jsonParam);
        }

        //***************************************************************************
        //C2W_PCRESTORE_SLOTLIST
        //***************************************************************************
        public static void Send_C2W_PCRESTORE_SLOTLIST(string AccessToken, ulong WID)
        {
            // This is a two-field list query; the slot numbers used by the restore requests below
            // are taken from the caller, not from this class.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pcrestore_list");

            C2W_PCRESTORE_SLOTLIST jsonParam = new C2W_PCRESTORE_SLOTLIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_PCRESTORE_SLOTLIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_PCRESTORE_ADD
        //***************************************************************************
        public static void Send_C2W_PCRESTORE_ADD(string AccessToken, ulong WID, ulong PCID, byte TargetSlotNo, ushort MaxHP)
        {
            // MaxHP is a ushort, so 0–65535 can be sent. It comes from the caller; this class does
            // not compute it from the PC.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pcrestore_add");

            C2W_PCRESTORE_ADD jsonParam = new C2W_PCRESTORE_ADD();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.PCID = PCID;
            jsonParam.TargetSlotNo = TargetSlotNo;
            jsonParam.MaxHP = MaxHP;

            SendRequest(C2W.C2W_PCRESTORE_ADD, url, jsonParam);
        }
        //***************************************************************************
        //C2W_PCRESTORE_USEITEM
        //***************************************************************************
        public static void Send_C2W_PCRESTORE_USEITEM(string AccessToken, ulong WID, ulong PCID, byte TargetSlotNo, ushort MaxHP)
        {
            // The arguments are identical to the add request. Only the payload type, the enum
            // member and the path differ.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pcrestore_useitem");

            C2W_PCRESTORE_USEITEM jsonParam = new C2W_PCRESTORE_USEITEM();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.PCID = PCID;
            jsonParam.TargetSlotNo = TargetSlotNo;
            jsonParam.MaxHP = MaxHP;

            SendRequest(C2W.C2W_PCRESTORE_USEITEM, url, jsonParam);
        }
        
        //***************************************************************************
        //C2W_PCRESTORE_OPENSLOT
        //***************************************************************************
        public static void Send_C2W_PCRESTORE_OPENSLOT(string AccessToken, ulong WID, byte SlotNo)
        {
            // Opening a slot sends only the slot number, as the byte SlotNo.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pcrestore_openslot");

            C2W_PCRESTORE_OPENSLOT jsonParam = new C2W_PCRESTORE_OPENSLOT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.SlotNo = SlotNo;

            SendRequest(C2W.C2W_PCRESTORE_OPENSLOT, url, jsonParam);
        }
        //***************************************************************************
        //C2W_PCRESTORE_CHECKSUCCESS
        //***************************************************************************
        public static void Send_C2W_PCRESTORE_CHECKSUCCESS(string AccessToken, ulong WID, ulong PCID, byte SlotNo, ushort MaxHP)
        {
            // The fields match the add and use-item requests, but the slot field is named SlotNo
            // rather than TargetSlotNo, which matters when copying field assignments between these
            // methods.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pcrestore_checksuccess");

            C2W_PCRESTORE_CHECKSUCCESS jsonParam = new C2W_PCRESTORE_CHECKSUCCESS();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.PCID = PCID;
            jsonParam.SlotNo = SlotNo;
            jsonParam.MaxHP = MaxHP;

            SendRequest(C2W.C2W_PCRESTORE_CHECKSUCCESS, url, jsonParam);
        }
        //***************************************************************************
        //C2W_DISASSEMBLE_PC
        //***************************************************************************
        public static void Send_C2W_DISASSEMBLE_PC(string AccessToken, ulong WID, List<PCInfo> PCInfoList)
        {
            // The payload carries a List of PCInfo objects by reference. Whatever those objects
            // contain at the moment the payload is used is what gets sent.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/disassemble_pc");

            C2W_DISASSEMBLE_PC jsonParam = new C2W_DISASSEMBLE_PC();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.PCInfoList = PCInfoList;

            SendRequest(C2W.C2W_DISASSEMBLE_PC, url, jsonParam);
        }
        //***************************************************************************
        //C2W_DISASSEMBLE_ITEM
        //***************************************************************************
        public static void Send_C2W_DISASSEMBLE_ITEM(string AccessToken, ulong WID, List<ItemInfo> ItemInfoList)
        {
            // This is the item counterpart of the request above, taking a List of ItemInfo. Null
            // and empty lists pass through unchecked.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/disassemble_item");

            C2W_DISASSEMBLE_ITEM jsonParam = new C2W_DISASSEMBLE_ITEM();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ItemInfoList = ItemInfoList;

            SendRequest(C2W.C2W_DISASSEMBLE_ITEM, url, jsonParam);
        }
        //***************************************************************************
        //C2W_STORY_INGLIST
        //***************************************************************************
        public static void Send_C2W_STORY_INGLIST(string AccessToken, ulong WID, byte IsFirst, int LastStoryIndex, byte Offset)
        {
            // The story lists page with an int LastStoryIndex, a signed int rather than the ulong
            // cursors used elsewhere, together with IsFirst and Offset.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/story_inglist");

            C2W_STORY_INGLIST jsonParam = new C2W_STORY_INGLIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsFirst = IsFirst;
            jsonParam.LastStoryIndex = LastStoryIndex;
            // Offset is again a byte capped at 255.
            jsonParam.Offset = Offset;

            SendRequest(C2W.C2W_STORY_INGLIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_STORY_SUCCESSLIST
        //***************************************************************************
        public static void Send_C2W_STORY_SUCCESSLIST(string AccessToken, ulong WID, byte IsFirst, int LastStoryIndex, byte Offset)
        {
            // The arguments match the in-progress story list exactly; only the type, the enum
            // member and the "/story_successlist" path differ.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/story_successlist");

            C2W_STORY_SUCCESSLIST jsonParam = new C2W_STORY_SUCCESSLIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsFirst = IsFirst;
            jsonParam.LastStoryIndex = LastStoryIndex;
            jsonParam.Offset = Offset;

            SendRequest(C2W.C2W_STORY_SUCCESSLIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_STORY_GET
        //***************************************************************************
        public static void Send_C2W_STORY_GET(string AccessToken, ulong WID, List<int> StoryIndexList)
        {
            // Several stories are requested at once through a List<int>. The caller's list object
            // is placed in the payload as it is.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/story_get");

            C2W_STORY_GET jsonParam = new C2W_STORY_GET();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.StoryIndexList = StoryIndexList;

            SendRequest(C2W.C2W_STORY_GET, url, jsonParam);
        }
        //***************************************************************************
        //C2W_STORY_READ
        //***************************************************************************
        public static void Send_C2W_STORY_READ(string AccessToken, ulong WID, int ReadStoryIndex)
        {
            // Marking one story as read takes a single int index rather than a list.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/story_read");

            C2W_STORY_READ jsonParam = new C2W_STORY_READ();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ReadStoryIndex = ReadStoryIndex;

            SendRequest(C2W.C2W_STORY_READ, url, jsonParam);
        }
        //***************************************************************************
        //C2W_STORY_COMPLETE
        //***************************************************************************
        public static void Send_C2W_STORY_COMPLETE(string AccessToken, ulong WID, List<int> StoryIndexList)
        {
            // Completion takes the same List<int> shape as the get request, so the same list
            // object could be passed to both.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/story_complete");

            C2W_STORY_COMPLETE jsonParam = new C2W_STORY_COMPLETE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.StoryIndexList = StoryIndexList;

            SendRequest(C2W.C2W_STORY_COMPLETE, url, jsonParam);
        }
        //***************************************************************************
        //C2W_SET_LEADER
        //***************************************************************************
        public static void Send_C2W_SET_LEADER(string AccessToken, ulong WID, uint TargetSquadIndex, ulong LeaderPCID)
        {
            // The leader is set by squad index (uint) and PC id (ulong). This duplicates what
            // SET_PC_TO_SQUAD can do through its IsSetLeader byte, but the two requests use
            // different paths and enum members.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/set_leader");

            C2W_SET_LEADER jsonParam = new C2W_SET_LEADER();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetSquadIndex = TargetSquadIndex;
            jsonParam.LeaderPCID = LeaderPCID;

            SendRequest(C2W.C2W_SET_LEADER, url, jsonParam);
        }
        //***************************************************************************
        //C2W_FRIEND_LIST
        //***************************************************************************
        public static void Send_C2W_FRIEND_LIST(string AccessToken, ulong WID, byte IsFirst, ulong LastFriendWid, byte Offset)
        {
            // The three friend list requests share one argument shape: IsFirst, a ulong
            // LastFriendWid cursor and an Offset byte.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_list");

            C2W_FRIEND_LIST jsonParam = new C2W_FRIEND_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsFirst = IsFirst;
            jsonParam.LastFriendWid = LastFriendWid;
            jsonParam.Offset = Offset;
            // Here, and in several requests below, SendRequest directly follows the last field
            // assignment; the missing blank line has no effect.
            SendRequest(C2W.C2W_FRIEND_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_FRIEND_RECVLIST
        //***************************************************************************
        public static void Send_C2W_FRIEND_RECVLIST(string AccessToken, ulong WID, byte IsFirst, ulong LastFriendWid, byte Offset)
        {
            // This has the same paging fields as the friend list, sent to "/friend_recvlist" with
            // its own enum member.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_recvlist");

            C2W_FRIEND_RECVLIST jsonParam = new C2W_FRIEND_RECVLIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsFirst = IsFirst;
            jsonParam.LastFriendWid = LastFriendWid;
            jsonParam.Offset = Offset;
            SendRequest(C2W.C2W_FRIEND_RECVLIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_FRIEND_REQLIST
        //***************************************************************************
        public static void Send_C2W_FRIEND_REQLIST(string AccessToken, ulong WID, byte IsFirst, ulong LastFriendWid, byte Offset)
        {
            // This is the third request with identical arguments, sent to "/friend_reqlist".
            // Mixing up the enum members of these three would not be caught by the compiler.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_reqlist");

            C2W_FRIEND_REQLIST jsonParam = new C2W_FRIEND_REQLIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsFirst = IsFirst;
            jsonParam.LastFriendWid = LastFriendWid;
            jsonParam.Offset = Offset;
            SendRequest(C2W.C2W_FRIEND_REQLIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_FRIEND_SEARCH
        //***************************************************************************
        public static void Send_C2W_FRIEND_SEARCH(string AccessToken, ulong WID, byte SearchType, ulong TargetWid, string TargetNickName)
        {
            // The search always sends SearchType, TargetWid and TargetNickName together. The
            // argument that SearchType does not select is still sent with whatever value the
            // caller passed.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_search");

            C2W_FRIEND_SEARCH jsonParam = new C2W_FRIEND_SEARCH();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.SearchType = SearchType;
            jsonParam.TargetWid = TargetWid;
            // A null TargetNickName is placed in the payload as null, with no substitution.
            jsonParam.TargetNickName = TargetNickName;

            SendRequest(C2W.C2W_FRIEND_SEARCH, url, jsonParam);
        }
        //***************************************************************************
        //C2W_FRIEND_FINDLIST
        //***************************************************************************
        public static void Send_C2W_FRIEND_FINDLIST(string AccessToken, ulong WID, int AccountLevel)
        {
            // AccountLevel is a signed int and is forwarded without range checks.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_findlist");

            C2W_FRIEND_FINDLIST jsonParam = new C2W_FRIEND_FINDLIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.AccountLevel = AccountLevel;
            SendRequest(C2W.C2W_FRIEND_FINDLIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_FRIEND_INVITE
        //***************************************************************************
        public static void Send_C2W_FRIEND_INVITE(string AccessToken, ulong WID, ulong TargetWID)
        {
            // Invite, accept, deny and remove all take the same single ulong TargetWID. Only the
            // payload type, the enum member and the path differ among them.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_invite");

            C2W_FRIEND_INVITE jsonParam = new C2W_FRIEND_INVITE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetWID = TargetWID;
            SendRequest(C2W.C2W_FRIEND_INVITE, url, jsonParam);
        }
        //***************************************************************************
        //C2W_FRIEND_ACCEPT
        //***************************************************************************
        public static void Send_C2W_FRIEND_ACCEPT(string AccessToken, ulong WID, ulong TargetWID)
        {
            // This accept request names one target; the accept-all request further down sends
            // none.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_accept");

            C2W_FRIEND_ACCEPT jsonParam = new C2W_FRIEND_ACCEPT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetWID = TargetWID;
            SendRequest(C2W.C2W_FRIEND_ACCEPT, url, jsonParam);
        }
        //***************************************************************************
        //C2W_FRIEND_DENY
        //***************************************************************************
        public static void Send_C2W_FRIEND_DENY(string AccessToken, ulong WID, ulong TargetWID)
        {
            // This deny request has the same shape as the accept request above.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_deny");

            C2W_FRIEND_DENY jsonParam = new C2W_FRIEND_DENY();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetWID = TargetWID;
            SendRequest(C2W.C2W_FRIEND_DENY, url, jsonParam);
        }
        //***************************************************************************
        //C2W_FRIEND_REMOVE
        //***************************************************************************
        public static void Send_C2W_FRIEND_REMOVE(string AccessToken, ulong WID, ulong TargetWID)
        {
            // This is the last single-target friend request. The field is spelled TargetWID here,
            // while search uses TargetWid.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_remove");

            C2W_FRIEND_REMOVE jsonParam = new C2W_FRIEND_REMOVE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetWID = TargetWID;
            SendRequest(C2W.C2W_FRIEND_REMOVE, url, jsonParam);
        }

        //***************************************************************************
        //C2W_SET_MASTER_PC
        //***************************************************************************
        public static void Send_C2W_SET_MASTER_PC(string AccessToken, ulong WID, ulong TargetPCID)
        {
            // Choosing the master PC sends only its ulong id.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/set_master_pc");

            C2W_SET_MASTER_PC jsonParam = new C2W_SET_MASTER_PC();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetPCID = TargetPCID;
            SendRequest(C2W.C2W_SET_MASTER_PC, url, jsonParam);
        }
        //***************************************************************************
        //C2W_SET_PROFILE_TEXT
        //***************************************************************************
        public static void Send_C2W_SET_PROFILE_TEXT(string AccessToken, ulong WID, string ProfileText)
        {
            // ProfileText is passed through verbatim, with no trimming or length check.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/set_profile_text");

            C2W_SET_PROFILE_TEXT jsonParam = new C2W_SET_PROFILE_TEXT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ProfileText = ProfileText;

            SendRequest(C2W.C2W_SET_PROFILE_TEXT, url, jsonParam);
        }
        //***************************************************************************
        //C2W_SET_MASTER_SQUAD
        //***************************************************************************
        public static void Send_C2W_SET_MASTER_SQUAD(string AccessToken, ulong WID, uint SquadIndex, uint BattlePower)
        {
            // SquadIndex and BattlePower are both uint. BattlePower comes from the caller, and
            // this class does not compute or check it against the squad.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/set_master_squad");

            C2W_SET_MASTER_SQUAD jsonParam = new C2W_SET_MASTER_SQUAD();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.SquadIndex = SquadIndex;
            jsonParam.BattlePower = BattlePower;

            SendRequest(C2W.C2W_SET_MASTER_SQUAD, url, jsonParam);
        }

        //***************************************************************************
        //C2W_GET_CHATSERVERINFO
        //***************************************************************************
        public static void Send_C2W_GET_CHATSERVERINFO(string AccessToken, ulong WID)
        {
            // This is a two-field request for chat server details about the caller's own account.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/get_chatserverinfo");

            C2W_GET_CHATSERVERINFO jsonParam = new C2W_GET_CHATSERVERINFO();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_GET_CHATSERVERINFO, url, jsonParam);
        }

        //***************************************************************************
        //C2W_FRIEND_CHATSERVER_INFO
        //***************************************************************************
        public static void Send_C2W_FRIEND_CHATSERVER_INFO(string AccessToken, ulong WID, ulong TargetWID)
        {
            // The same kind of lookup is made for another account, named by TargetWID.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_chatserver_info");

            C2W_FRIEND_CHATSERVER_INFO jsonParam = new C2W_FRIEND_CHATSERVER_INFO();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetWID = TargetWID;

            SendRequest(C2W.C2W_FRIEND_CHATSERVER_INFO, url, jsonParam);
        }

        //***************************************************************************
        //C2W_FRIEND_ACCEPT_ALL
        //***************************************************************************
        public static void Send_C2W_FRIEND_ACCEPT_ALL(string AccessToken, ulong WID)
        {
            // Accepting all pending requests sends no target list, only the usual pair.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_accept_all");

            C2W_FRIEND_ACCEPT_ALL jsonParam = new C2W_FRIEND_ACCEPT_ALL();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_FRIEND_ACCEPT_ALL, url, jsonParam);
        }
        //***************************************************************************
        //C2W_FRIEND_DENY_ALL
        //***************************************************************************
        public static void Send_C2W_FRIEND_DENY_ALL(string AccessToken, ulong WID)
        {
            // This is the deny-all counterpart, with the same two fields.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/friend_deny_all");

            C2W_FRIEND_DENY_ALL jsonParam = new C2W_FRIEND_DENY_ALL();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_FRIEND_DENY_ALL, url, jsonParam);
        }
        //***************************************************************************
        //C2W_GIVE_FAVORPOINT
        //***************************************************************************
        public static void Send_C2W_GIVE_FAVORPOINT(string AccessToken, ulong WID, ulong TargetPCID)
        {
            // Favor points go to a PC named by TargetPCID; no amount is sent.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/give_favorpoint");

            C2W_GIVE_FAVORPOINT jsonParam = new C2W_GIVE_FAVORPOINT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetPCID = TargetPCID;

            SendRequest(C2W.C2W_GIVE_FAVORPOINT, url, jsonParam);
        }

        //***************************************************************************
        //C2W_TIMEQUEST_LIST
        //***************************************************************************
        public static void Send_C2W_TIMEQUEST_LIST(string AccessToken, byte QuestType, ulong WID)
        {
            // This is the only method whose second parameter is not WID: the order is AccessToken,
            // QuestType, WID. Because QuestType is a byte and WID a ulong, passing them the other
            // way round is caught by the compiler, since a ulong does not convert implicitly to
            // byte.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/time_quest_list");

            C2W_TIMEQUEST_LIST jsonParam = new C2W_TIMEQUEST_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.QuestType = QuestType;
            jsonParam.WID = WID;
            SendRequest(C2W.C2W_TIMEQUEST_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_ACHIEVEMENT_COMPLETE_LIST
        //***************************************************************************
        public static void Send_C2W_ACHIEVEMENT_COMPLETE_LIST(string AccessToken, ulong WID, byte IsFirst, ulong LastQuestUID, byte Offset)
        {
            // The completed-achievement list pages with LastQuestUID and an Offset byte, the same
            // trio as the other paged lists.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/achievement_complete_list");

            C2W_ACHIEVEMENT_COMPLETE_LIST jsonParam = new C2W_ACHIEVEMENT_COMPLETE_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsFirst = IsFirst;
            jsonParam.LastQuestUID = LastQuestUID;
            jsonParam.Offset = Offset;
            SendRequest(C2W.C2W_ACHIEVEMENT_COMPLETE_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_ACHIEVEMENT_ING_LIST
        //***************************************************************************
        public static void Send_C2W_ACHIEVEMENT_ING_LIST(string AccessToken, ulong WID)
        {
            // The in-progress achievement list has no paging arguments, unlike the completed list
            // above.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/achievement_ing_list");

            C2W_ACHIEVEMENT_ING_LIST jsonParam = new C2W_ACHIEVEMENT_ING_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_ACHIEVEMENT_ING_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_EVENTQUEST_LIST
        //***************************************************************************
        public static void Send_C2W_EVENTQUEST_LIST(string AccessToken, ulong WID)
        {
            // This is a two-field query for event quests.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/event_quest_list");

            C2W_EVENTQUEST_LIST jsonParam = new C2W_EVENTQUEST_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_EVENTQUEST_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_QUEST_REWARD : 퀘스트 및 업적 ui에서 보상 받기
        //***************************************************************************
        public static void Send_C2W_QUEST_REWARD(string AccessToken, ulong WID, ulong QuestUID)
        {
            // A single reward is claimed by the ulong QuestUID alone.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/quest_reward");

            C2W_QUEST_REWARD jsonParam = new C2W_QUEST_REWARD();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.QuestUID = QuestUID;
            SendRequest(C2W.C2W_QUEST_REWARD, url, jsonParam);
        }
        //***************************************************************************
        //C2W_QUEST_REWARD_ALL 
        //***************************************************************************
        public static void Send_C2W_QUEST_REWARD_ALL(string AccessToken, ulong WID, byte QuestType)
        {
            // Claiming all rewards is filtered only by the QuestType byte, with no list of ids.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/quest_reward_all");

            C2W_QUEST_REWARD_ALL jsonParam = new C2W_QUEST_REWARD_ALL();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.QuestType = QuestType;

            SendRequest(C2W.C2W_QUEST_REWARD_ALL, url, jsonParam);
        }
        //***************************************************************************
        //C2W_QUEST_UPDATE
        //***************************************************************************
        public static void Send_C2W_QUEST_UPDATE(string AccessToken, ulong WID)
        {
            // This update request carries no quest id, only the usual pair.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/quest_update");

            C2W_QUEST_UPDATE jsonParam = new C2W_QUEST_UPDATE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_QUEST_UPDATE, url, jsonParam);
        }
        //***************************************************************************
        //C2W_COLLECTION_LIST
        //***************************************************************************
        public static void Send_C2W_COLLECTION_LIST(string AccessToken, ulong WID, byte IsFirst, ulong LastCollectionUID, byte Offset)
        {
            // The collection list pages with a ulong LastCollectionUID cursor.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/collection_list");

            C2W_COLLECTION_LIST jsonParam = new C2W_COLLECTION_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.IsFirst = IsFirst;
            jsonParam.LastCollectionUID = LastCollectionUID;
            jsonParam.Offset = Offset;

            SendRequest(C2W.C2W_COLLECTION_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_COLLECTION_REWARD
        //***************************************************************************
        public static void Send_C2W_COLLECTION_REWARD(string AccessToken, ulong WID, string TroopKeyString)
        {
            // The collection reward is named by the string TroopKeyString rather than by a numeric
            // UID.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/collection_reward");

            C2W_COLLECTION_REWARD jsonParam = new C2W_COLLECTION_REWARD();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TroopKeyString = TroopKeyString;
            SendRequest(C2W.C2W_COLLECTION_REWARD, url, jsonParam);
        }
        //***************************************************************************
        //C2W_COLLECTION_REWARD_SQLIST
        //***************************************************************************
        public static void Send_C2W_COLLECTION_REWARD_SQLIST(string AccessToken, ulong WID)
        {
            // This is a two-field query to "/collection_reward_sqlist".
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/collection_reward_sqlist");

            C2W_COLLECTION_REWARD_SQLIST jsonParam = new C2W_COLLECTION_REWARD_SQLIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_COLLECTION_REWARD_SQLIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_SERVER_TIME
        //***************************************************************************
        public static void Send_C2W_SERVER_TIME(string AccessToken, ulong WID)
        {
            // The request sends no client clock value, so any server time obtained depends on the
            // reply alone.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/server_time");

            C2W_SERVER_TIME jsonParam = new C2W_SERVER_TIME();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_SERVER_TIME, url, jsonParam);
        }
        //***************************************************************************
        //C2W_PCMAKING_ROBOT_CREATE
        //***************************************************************************
        public static void Send_C2W_PCMAKING_ROBOT_CREATE(string AccessToken, ulong WID, string PCMakingRobotKeyString, byte MakingSlot)
        {
            // Robot creation names the recipe by the string PCMakingRobotKeyString and the target
            // by the MakingSlot byte.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pcmaking_robot_create");

            C2W_PCMAKING_ROBOT_CREATE jsonParam = new C2W_PCMAKING_ROBOT_CREATE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.PCMakingRobotKeyString = PCMakingRobotKeyString;
            jsonParam.MakingSlot = MakingSlot;
            SendRequest(C2W.C2W_PCMAKING_ROBOT_CREATE, url, jsonParam);
        }

        //***************************************************************************
        //C2W_RESEARCH_LIST
        //***************************************************************************
        public static void Send_C2W_RESEARCH_LIST(string AccessToken, ulong WID)
        {
            // This is a two-field query for research entries.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/research_list");

            C2W_RESEARCH_LIST jsonParam = new C2W_RESEARCH_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_RESEARCH_LIST, url, jsonParam);
        }
        //***************************************************************************
        //C2W_RESEARCH_BEGIN: 연구 시작
        //***************************************************************************
        public static void Send_C2W_RESEARCH_BEGIN(string AccessToken, ulong WID, string ResearchKeyString)
        {
            // Starting research identifies it by the string ResearchKeyString, whereas cancel and
            // use-item below identify it by a ulong ResearchUID.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/research_begin");

            C2W_RESEARCH_BEGIN jsonParam = new C2W_RESEARCH_BEGIN();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ResearchKeyString = ResearchKeyString;

            SendRequest(C2W.C2W_RESEARCH_BEGIN, url, jsonParam);
        }
        //***************************************************************************
        //C2W_RESEARCH_CANCEL : 연구 취소
        //***************************************************************************
        public static void Send_C2W_RESEARCH_CANCEL(string AccessToken, ulong WID, ulong ResearchUID)
        {
            // The UID is forwarded as given, so the caller must already hold the id of the
            // research entry it means.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/research_cancel");

            C2W_RESEARCH_CANCEL jsonParam = new C2W_RESEARCH_CANCEL();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ResearchUID = ResearchUID;
            SendRequest(C2W.C2W_RESEARCH_CANCEL, url, jsonParam);
        }
        //***************************************************************************
        //C2W_RESEARCH_UPDATE : 연구 완료 처리를 위해 정보를 업데이트 해준다.
        //***************************************************************************
        public static void Send_C2W_RESEARCH_UPDATE(string AccessToken, ulong WID)
        {
            // This request names no research entry; it sends only the usual pair.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/research_update");

            C2W_RESEARCH_UPDATE jsonParam = new C2W_RESEARCH_UPDATE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_RESEARCH_UPDATE, url, jsonParam);
        }
        //***************************************************************************
        //C2W_RESEARCH_USEITEM : 재화로 즉시완료 하기.
        //***************************************************************************
        public static void Send_C2W_RESEARCH_USEITEM(string AccessToken, ulong WID, ulong ResearchUID)
        {
            // The arguments are identical to the cancel request; only the type, the enum member
            // and the path differ.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/research_useitem");

            C2W_RESEARCH_USEITEM jsonParam = new C2W_RESEARCH_USEITEM();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ResearchUID = ResearchUID;
            SendRequest(C2W.C2W_RESEARCH_USEITEM, url, jsonParam);
        }
        //***************************************************************************
        //C2W_RESEARCHQUEST_LIST : 연구 퀘스트 목록 가져오기
        //***************************************************************************
        public static void Send_C2W_RESEARCHQUEST_LIST(string AccessToken, ulong WID)
        {
            // This is a two-field query for research quests.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/researchquest_list");

            C2W_RESEARCHQUEST_LIST jsonParam = new C2W_RESEARCHQUEST_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_RESEARCHQUEST_LIST, url, jsonParam);
        }

        //***************************************************************************
        //C2W_TUTORIAL_UPDATE_SQIDX : 튜토리얼 sq_index 업데이트
        //***************************************************************************
        public static void Send_C2W_TUTORIAL_UPDATE_SQIDX(string AccessToken, ulong WID, ulong TutorialSqIndex)
        {
            // TutorialSqIndex is a ulong and is sent unchanged. The method does not check that it
            // increases from one call to the next.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/tutorial_update_sqidx");

            C2W_TUTORIAL_UPDATE_SQIDX jsonParam = new C2W_TUTORIAL_UPDATE_SQIDX();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TutorialSqIndex = TutorialSqIndex;

            SendRequest(C2W.C2W_TUTORIAL_UPDATE_SQIDX, url, jsonParam);
        }
        //***************************************************************************
        //C2W_GIFT : 선물 보내기
        //***************************************************************************
        public static void Send_C2W_GIFT(string AccessToken, ulong WID, string GiveItemKeyString, uint GiveItemCount, ulong TargetPCID)
        {
            // A gift names the item by key string and the recipient PC by TargetPCID.
            // GiveItemCount is a uint, so negative counts cannot be expressed, and 0 is sent as
            // is.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/gift");

            C2W_GIFT jsonParam = new C2W_GIFT();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.GiveItemKeyString = GiveItemKeyString;
            jsonParam.GiveItemCount = GiveItemCount;
            jsonParam.TargetPCID = TargetPCID;

            SendRequest(C2W.C2W_GIFT, url, jsonParam);
        }

        //***************************************************************************
        //C2W_SET_SKIN : 스킨 정보 저장
        //***************************************************************************
        public static void Send_C2W_SET_SKIN(string AccessToken, ulong WID, ulong TargetPCID, string SkinKeyString)
        {
            // The skin is named by the string SkinKeyString, and the PC by TargetPCID. A null key
            // is forwarded as null.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/setskin");

            C2W_SET_SKIN jsonParam = new C2W_SET_SKIN();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.TargetPCID = TargetPCID;
            jsonParam.SkinKeyString = SkinKeyString;

            SendRequest(C2W.C2W_SET_SKIN, url, jsonParam);
        }

        //***************************************************************************
        //C2W_MAIL_INFO : 메일 정보
        //***************************************************************************
        public static void Send_C2W_MAIL_INFO(string AccessToken, ulong WID)
        {
            // This is a two-field mail summary request, separate from the paged mail list.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/mailinfo");

            C2W_MAIL_INFO jsonParam = new C2W_MAIL_INFO();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_MAIL_INFO, url, jsonParam);
        }


        //***************************************************************************
        //C2W_ATTENDANCE_CHECK : 출석 주사위 정보 확인
        //***************************************************************************
        public static void Send_C2W_ATTENDANCE_CHECK(string AccessToken, ulong WID)
        {
            // This is a two-field attendance query with no type argument.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/check_attendance");

            C2W_ATTENDANCE_CHECK jsonParam = new C2W_ATTENDANCE_CHECK();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_ATTENDANCE_CHECK, url, jsonParam);
        }

        //***************************************************************************
        //C2W_ATTENDANCE_LIST : 출석 주사위 받아오기
        //***************************************************************************
        public static void Send_C2W_ATTENDANCE_LIST(string AccessToken, ulong WID, int AttendanceType)
        {
            // AttendanceType is a signed int and is sent without range checks.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/get_attendance");

            C2W_ATTENDANCE_LIST jsonParam = new C2W_ATTENDANCE_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.AttendanceType = AttendanceType;

            SendRequest(C2W.C2W_ATTENDANCE_LIST, url, jsonParam);
        }

        //***************************************************************************
        //C2W_SHOP_DATA
        //***************************************************************************
        public static void Send_C2W_SHOP_DATA(string AccessToken, ulong WID, string DeviceID)
        {
            // This is the only request after login that sends DeviceID again, next to AccessToken
            // and WID.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/shop_data");

            C2W_SHOP_DATA jsonParam = new C2W_SHOP_DATA();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.DeviceID = DeviceID;
            SendRequest(C2W.C2W_SHOP_DATA, url, jsonParam);
        }
        //***************************************************************************
        //C2W_SHOP_CHECK_VER
        //***************************************************************************
        public static void Send_C2W_SHOP_CHECK_VER(string AccessToken, ulong WID, ulong Version)
        {
            // The caller's shop Version is a ulong and is forwarded unchanged; the client makes no
            // comparison here.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/shop_check_ver");

            C2W_SHOP_CHECK_VER jsonParam = new C2W_SHOP_CHECK_VER();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.Version = Version;
            SendRequest(C2W.C2W_SHOP_CHECK_VER, url, jsonParam);
        }
        //***************************************************************************
        //C2W_SHOP_BUY_WON
        //***************************************************************************
        public static void Send_C2W_SHOP_BUY_WON(string AccessToken, ulong WID, string BuyShopKeyString, string PackageName, string ProductID, string AuthCode, string PayloadCode, string OrderID)
        {
            // This purchase request sends six strings: the shop key plus PackageName, ProductID,
            // AuthCode, PayloadCode and OrderID, all as passed. Nothing is verified or transformed
            // on the client.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/shop_buy_won");

            C2W_SHOP_BUY_WON jsonParam = new C2W_SHOP_BUY_WON();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.BuyShopKeyString = BuyShopKeyString;
            jsonParam.PackageName = PackageName;
            jsonParam.ProductID = ProductID;
            jsonParam.AuthCode = AuthCode;
            jsonParam.PayloadCode = PayloadCode;
            jsonParam.OrderID = OrderID;
            SendRequest(C2W.C2W_SHOP_BUY_WON, url, jsonParam);
        }
        //***************************************************************************
        //C2W_SHOP_BUY_WON_PAYLOAD
        //***************************************************************************
        public static void Send_C2W_SHOP_BUY_WON_PAYLOAD(string AccessToken, ulong WID, string ProductID)
        {
            // The payload request sends only the ProductID string beside the usual pair.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/shop_buy_won_payload");

            C2W_SHOP_BUY_WON_PAYLOAD jsonParam = new C2W_SHOP_BUY_WON_PAYLOAD();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ProductID = ProductID;
            SendRequest(C2W.C2W_SHOP_BUY_WON_PAYLOAD, url, jsonParam);
        }
        //***************************************************************************
        //C2W_SHOP_BUY_CASH
        //***************************************************************************
        public static void Send_C2W_SHOP_BUY_CASH(string AccessToken, ulong WID, string BuyShopKeyString)
        {
            // Buying with in-game currency names only BuyShopKeyString, with none of the store
            // receipt fields that the purchase request above carries.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/shop_buy_cash");

            C2W_SHOP_BUY_CASH jsonParam = new C2W_SHOP_BUY_CASH();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.BuyShopKeyString = BuyShopKeyString;
            SendRequest(C2W.C2W_SHOP_BUY_CASH, url, jsonParam);
        }
        //***************************************************************************
        //C2W_ACCOUNT_LINK 계정 연동
        //***************************************************************************
        public static void Send_C2W_ACCOUNT_LINK(string AccessToken, ulong WID, string ID, string NPToken, byte Market)
        {
            // Account linking reuses ID, NPToken and Market with the same types as login, but adds
            // AccessToken and WID.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/account_link");

            C2W_ACCOUNT_LINK jsonParam = new C2W_ACCOUNT_LINK();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ID = ID;
            jsonParam.NPToken = NPToken;
            jsonParam.Market = Market;
            SendRequest(C2W.C2W_ACCOUNT_LINK, url, jsonParam);
        }
        //***************************************************************************
        //C2W_USE_COUPON 쿠폰 사용
        //***************************************************************************
        public static void Send_C2W_USE_COUPON(string AccessToken, ulong WID, string CouponNo)
        {
            // CouponNo is sent verbatim, with no trimming, case change or format check.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/use_coupon");

            C2W_USE_COUPON jsonParam = new C2W_USE_COUPON();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.CouponNo = CouponNo;
            SendRequest(C2W.C2W_USE_COUPON, url, jsonParam);
        }

        //***************************************************************************
        //C2W_PCLOCK_CHANGE_STATE
        //***************************************************************************
        public static void Send_C2W_PCLOCK_CHANGE_STATE(string AccessToken, ulong WID, ulong Pcid, byte ChangeState)
        {
            // Locking a PC sends its id in a field spelled Pcid, unlike PCID elsewhere. Use that
            // spelling when copying these assignments.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/pc_lock");

            C2W_PCLOCK_CHANGE_STATE jsonParam = new C2W_PCLOCK_CHANGE_STATE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.Pcid = Pcid;
            // ChangeState is a raw byte, so the caller chooses the exact value sent.
            jsonParam.ChangeState = ChangeState;


            SendRequest(C2W.C2W_PCLOCK_CHANGE_STATE, url, jsonParam);
        }

        //***************************************************************************
        //C2W_ITEMLOCK_CHANGE_STATE  아이템 잠금 상태 처리
        //***************************************************************************
        public static void Send_C2W_ITEMLOCK_CHANGE_STATE(string AccessToken, ulong WID, ulong ItemSN,  byte ChangeState)
        {
            // Item locking mirrors the PC lock request: the item is named by ItemSN, and the new
            // state is a byte.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/item_lock");


            C2W_ITEMLOCK_CHANGE_STATE jsonParam = new C2W_ITEMLOCK_CHANGE_STATE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ItemSN = ItemSN;
            jsonParam.ChangeState = ChangeState;

            SendRequest(C2W.C2W_ITEMLOCK_CHANGE_STATE, url, jsonParam);
        }

        //***************************************************************************
        //C2W_EVENT_LIST  이벤트 리스트 처리
        //***************************************************************************
        public static void Send_C2W_EVENT_LIST(string AccessToken, ulong WID)
        {
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/item_lock");


            // Only AccessToken and WID are set on this payload.
            C2W_EVENT_LIST jsonParam = new C2W_EVENT_LIST();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            

            // C2W.C2W_EVENT_LIST is the id that goes with this payload to SendRequest.
            SendRequest(C2W.C2W_EVENT_LIST, url, jsonParam);
        }

        //***************************************************************************
        //C2W_EVENT_INFO  이벤트 정보 요청
        //***************************************************************************
        public static void Send_C2W_EVENT_INFO(string AccessToken, ulong WID, int EventUID)
        {
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/item_lock");


            C2W_EVENT_INFO jsonParam = new C2W_EVENT_INFO();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            // EventUID is a signed int here, unlike the ulong UIDs used by the quest and research
            // requests.
            jsonParam.EventUID = EventUID;


            // C2W.C2W_EVENT_INFO is the id that goes with this payload to SendRequest.
            SendRequest(C2W.C2W_EVENT_INFO, url, jsonParam);
        }

        //***************************************************************************
        //C2W_REMOVE_CONSUMABLE_ITEM  소모성 아이템 삭제
        //***************************************************************************
        public static void Send_C2W_REMOVE_CONSUMABLE_ITEM(string AccessToken, ulong WID, ulong ItemSN, string ItemKeyString,int RemoveCount)
        {
            // The item is named both by ItemSN and by ItemKeyString. This method does not check
            // that the two agree.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/item_remove");

            C2W_REMOVE_CONSUMABLE_ITEM jsonParam = new C2W_REMOVE_CONSUMABLE_ITEM();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.ItemSN = ItemSN;
            jsonParam.ItemKeyString = ItemKeyString;
            // RemoveCount is a signed int, so negative or zero counts can be expressed and are
            // sent unchanged.
            jsonParam.RemoveCount = RemoveCount;

            SendRequest(C2W.C2W_REMOVE_CONSUMABLE_ITEM, url, jsonParam);
        }

        //***************************************************************************
        //C2W_ACCEPT_TERMS  약관 동의 ! 
        //***************************************************************************
        public static void Send_C2W_ACCEPT_TERMS(string AccessToken, ulong WID)
        {
            // This is a two-field request; no terms version or identifier is sent.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/accept_terms");

            C2W_ACCEPT_TERMS jsonParam = new C2W_ACCEPT_TERMS();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_ACCEPT_TERMS, url, jsonParam);
        }

        //***************************************************************************
        //C2W_SHOP_BUY_INFO  상점 구매 요청 리스트
        //***************************************************************************
        public static void Send_C2W_SHOP_BUY_INFO(string AccessToken, ulong WID)
        {
            // This is a two-field query for purchase records.
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/shop_buy_info");

            C2W_SHOP_BUY_INFO jsonParam = new C2W_SHOP_BUY_INFO();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;

            SendRequest(C2W.C2W_SHOP_BUY_INFO, url, jsonParam);
        }

        /// <summary>
        /// This purchase request mirrors the purchase request for "/shop_buy_won". It keeps
        /// BuyShopKeyString, PackageName, ProductID and PayloadCode, but sends one PurchaseID in
        /// place of the AuthCode and OrderID pair.
        /// </summary>
        public static void Send_C2W_SHOP_BUY_ONESTORE(string AccessToken, ulong WID, string BuyShopKeyString, string PackageName, string ProductID, string PurchaseID, string PayloadCode)
        {
            string url = string.Format("{0}{1}", WebManager.Instance.gateServerURL, "/onestore_buyshop");

            C2W_SHOP_BUY_ONESTORE jsonParam = new C2W_SHOP_BUY_ONESTORE();
            jsonParam.AccessToken = AccessToken;
            jsonParam.WID = WID;
            jsonParam.BuyShopKeyString = BuyShopKeyString;
            jsonParam.PackageName = PackageName;
            jsonParam.ProductID = ProductID;
            jsonParam.PurchaseID = PurchaseID;
            jsonParam.PayloadCode = PayloadCode;
            // Like every other method here, it passes its payload and enum member to SendRequest
            // and returns at once.
            SendRequest(C2W.C2W_SHOP_BUY_ONESTORE, url, jsonParam);
        }
    }
}
