/*
 * Fills one quest notification row from a client quest's progress and its static quest table row.
 * The quest key picks the table row, and the quest type picks a localized tag.
 */
using UnityEngine;

public class UIQuestNoti : MonoBehaviour 
{
	#region private param
	[SerializeField]
	private UILabel _lblQuestNo;
	[SerializeField]
	private UILabel _lblQuestTitle;
	[SerializeField]
	private UILabel _lblQuestContents;

	[SerializeField]
	private UIProgressBar _barIng;
	[SerializeField]
	private UILabel _lblIng;

	[SerializeField]
	private UILabel _lblQuestType;
	#endregion

	public void SetQuestNoti( ClientQuestInfo quest)
	{
		// The table row supplies the sort number, the title, the description and the completion
		// target.
		Table_Quest questInfo = SingleTon<DataManager>.Instance.GetTableQuest(quest.QuestKeyString);
		_lblQuestNo.text = "No."+questInfo.QuestSortIndex;
		_lblQuestTitle.text = questInfo.QuestTitle;
		_lblQuestContents.text = questInfo.QuestDesc;
		// Quest types outside these four cases leave the type label holding whatever text it had
		// before.
		switch ((QUEST_TYPE)quest.QuestType) {
		case QUEST_TYPE.DAY:
			_lblQuestType.text = Localization.Get("438"); // 일간
			break;

		case QUEST_TYPE.WEEK:
			_lblQuestType.text = Localization.Get("439"); // 주간
			break;
			
		case QUEST_TYPE.MONTH:
			_lblQuestType.text = Localization.Get("440"); // 월간
			break;
			
		case QUEST_TYPE.ACHIEVEMENT:
			_lblQuestType.text = Localization.Get("441"); // 업적
			break;
		}
		// For example, 3 done out of a target of 10 shows "3 / 10" and fills the bar to 0.3.
		_lblIng.text = new System.Text.StringBuilder().Append(quest.IngCount).Append( " / ").Append(questInfo.QuestCompleteValue).ToString();
		// The bar uses float division, so a target of zero gives Infinity or NaN rather than an
		// exception.
		_barIng.Set( (float)quest.IngCount / ((float)questInfo.QuestCompleteValue));
	}
}
