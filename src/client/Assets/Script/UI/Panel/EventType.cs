/// <summary>
/// Exposes two C2W enum members as uint constants, usable as switch case labels.
/// </summary>
public static class EventType
{
    public const uint UIPacket_UnitRestore_CheckSuccess = (uint)LO_ClientNetwork.C2W.C2W_PCRESTORE_CHECKSUCCESS;
    public const uint UIPacket_UnitRestore_UseItem = (uint)LO_ClientNetwork.C2W.C2W_PCRESTORE_USEITEM;
}
