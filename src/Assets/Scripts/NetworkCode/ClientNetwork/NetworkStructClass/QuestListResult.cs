/*
 * Result wrapping a list of QuestInfo records.
 */
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class QuestListResult : DefaultResult
    {
        public List<QuestInfo> QuestList;
    }
}
