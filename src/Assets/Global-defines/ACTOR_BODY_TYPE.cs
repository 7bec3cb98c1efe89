/// <summary>
/// Three body kinds numbered from 0: android, robot, humanoid.
/// </summary>
public enum ACTOR_BODY_TYPE
{
	ANDROID = 0,
	ROBOT = 1,
	HUMANOID = 2,
}
