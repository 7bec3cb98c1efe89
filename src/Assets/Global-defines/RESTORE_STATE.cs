/// <summary>
/// LOCK is 0 and UNLOCK is 1, the reverse of LOCK_STATE's numbering.
/// </summary>
public enum RESTORE_STATE
{
	LOCK = 0,
	UNLOCK = 1,
}
