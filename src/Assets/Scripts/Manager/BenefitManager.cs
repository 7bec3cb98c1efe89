public class BenefitManager
{
	// DataManager.AlramNotice 의 인덱스
	public enum REDDOT_IDX
	{
		CHAPTER = 1,
		PCSTORY = 12,
		GIFT = 13,
		FRIEND = 14,
	}
}
