/// <summary>
/// Speaker sides, numbered like Actor_Positions: LEFT 1, RIGHT 2, CENTER 3.
/// </summary>
public enum DIALOG_SPEAKER
{
	LEFT = 1,
	RIGHT = 2,
	CENTER = 3,
}
