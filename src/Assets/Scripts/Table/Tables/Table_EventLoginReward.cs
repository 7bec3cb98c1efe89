/// <summary>
/// Serializable row with an attendance type, a reward day and a reward string.
/// </summary>
[System.Serializable]
public class Table_EventLoginReward
{
	public string Key { get; set; }
	public int AttendanceType { get; set; }
	public int LoginRewardDay { get; set; }
	public string Login_Reward { get; set; }
}
