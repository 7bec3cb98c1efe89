/*
 * Shows one quest requirement of a research as a description line plus a progress count. It also
 * holds plain unlock-condition text, with the count hidden. Text is coloured with NGUI markup
 * according to whether the quest's count has reached its target. GetCondition joins whatever is
 * currently visible back into a single string.
 */
using System.Text;
using UnityEngine;

public class UIResearchCondition : MonoBehaviour
{
    [SerializeField]
    private UILabel _lblTitle;
    [SerializeField]
    private UILabel _lblState;

    /// <summary>
    /// Progress comes from the player's quest entry, or 0 if there is none. For IngCount 3 of 5,
    /// the state reads the count in the shortfall colour followed by " / 5". The bool returned
    /// depends only on the quest status being COMPLETE, not on the count.
    /// </summary>
    public bool SetResearchCondition(Table_Quest quest)
    {
        uint value = 0;
        ClientQuestInfo info = SingleTon<DataManager>.Instance.GetQuest(quest.Key);
        if (info != null)
        {
            value = info.IngCount;
        }

        string start = Common.COLOR_WHITE;
        string startintamt = "[c][ff0000]";
        // At or above the target, both the title and the count switch to the same success colour;
        // otherwise the title is drawn in a translucent colour.
        if (value >= quest.QuestCompleteValue)
        {
            start = "[c][8af500]";
            startintamt = "[c][8af500]";
            _lblTitle.text = start + quest.QuestDesc;
        }
        else
            _lblTitle.text = "[c][ffffff7D]" + quest.QuestDesc + Common.COLOR_END;

        _lblState.text = new StringBuilder().Append(startintamt).Append(value).Append(Common.COLOR_END).Append(start).Append(" / ").Append(quest.QuestCompleteValue).Append(Common.COLOR_END).ToString();
        return info != null && info.Status == (int)QUEST_STATUS.COMPLETE;
    }

    /// <summary>
    /// Hiding the state label also makes GetCondition return only the title.
    /// </summary>
    public void SetResearchUnLockCondition(string unlockCondition)
    {
        _lblState.gameObject.SetActive(false);
        _lblTitle.text = unlockCondition;
    }

    public string GetCondition()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(_lblTitle.text);

        // activeInHierarchy also depends on the parents, so a state label under an inactive parent
        // is left out; the count follows six spaces of padding.
        if (_lblState.gameObject.activeInHierarchy)
        {
            sb.Append(string.Empty.PadLeft(6)).Append(_lblState.text);
        }
        return sb.ToString();
    }
}
