/// <summary>
/// UNLOCK is 0 and LOCK is 1, the reverse of RESTORE_STATE.
/// </summary>
public enum LOCK_STATE
{
	UNLOCK = 0,
	LOCK = 1,
}
