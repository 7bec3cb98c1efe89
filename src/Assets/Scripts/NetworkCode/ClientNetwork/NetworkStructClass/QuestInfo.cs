/*
 * Quest record: a uint IngCount, five byte category, type and status codes, a key string and a
 * ulong UID.
 */
namespace LO_ClientNetwork
{
    public class QuestInfo
    {
        public uint IngCount;
        public byte QuestCategory;
        public string QuestKeyString;
        public byte QuestObjectType;
        public byte QuestSubType;
        public byte QuestType;
        public byte Status;
        public ulong UID;
    }
}
