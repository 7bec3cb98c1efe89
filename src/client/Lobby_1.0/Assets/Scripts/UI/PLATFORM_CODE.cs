/// <summary>
/// Has one member, ANDROID, set to 1, so a cast from 0 gives no named member.
/// </summary>
public enum PLATFORM_CODE
{
	ANDROID = 1,
}
