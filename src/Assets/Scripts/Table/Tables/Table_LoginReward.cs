/// <summary>
/// Serializable row with a reward string and its year, month and day stored as three ints.
/// </summary>
[System.Serializable]
public class Table_LoginReward
{
	public string Key { get; set; }
	public int Login_Reward_Year { get; set; }
	public int Login_Reward_Month { get; set; }
	public int Login_Reward_Day { get; set; }
	public string Login_Reward { get; set; }
}
