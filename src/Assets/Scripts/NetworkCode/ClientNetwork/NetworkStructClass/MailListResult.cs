/*
 * Result holding a list of MailInfo records under MailList.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class MailListResult : DefaultResult
    {
        public List<MailInfo> MailList;
    }
}
