/// <summary>
/// Holds REDDOT_IDX, which gives four GlobalDefines.REDDOT values shorter names while keeping each
/// one's integer value.
/// </summary>
public class BenefitManager
{
	// DataManager.AlramNotice 의 인덱스
	public enum REDDOT_IDX
	{
		CHAPTER = (int)GlobalDefines.REDDOT.REDDOT_STORYDUNGEON,
		PCSTORY = (int)GlobalDefines.REDDOT.REDDOT_STORY_POSSIBLE,
		GIFT = (int)GlobalDefines.REDDOT.REDDOT_NEW_GIFT,
		FRIEND = (int)GlobalDefines.REDDOT.REDDOT_NEW_FRIEND,
	}
}
