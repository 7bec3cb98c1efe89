/*
 * Mail record: four uint currency amounts, a MailItemInfo list, ulong sent and expire values, a
 * ulong index, and title and message strings.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class MailInfo
    {
        public uint Cash;
        public ulong ExpireDate;
        public ulong MailIndex;
        public List<MailItemInfo> MailItemList;
        public uint Metal;
        public string Msg;
        public uint Nutrient;
        public uint Power;
        public ulong SentDate;
        public string Title;
    }
}
