/// <summary>
/// Five game modes numbered 0 to 4, with STORY first.
/// </summary>
public enum GAME_MODE
{
	STORY = 0,
	HARD = 1,
	DAILY = 2,
	EVENT = 3,
	PCSTORY = 4,
}
