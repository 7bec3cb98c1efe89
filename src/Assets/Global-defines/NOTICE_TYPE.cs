/// <summary>
/// Notice kinds; only SHUTDOWN, value 1, is defined.
/// </summary>
public enum NOTICE_TYPE
{
	SHUTDOWN = 1,
}
