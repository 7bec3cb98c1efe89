/// <summary>
/// Research status: ING is 0 and COMPLETE is 1.
/// </summary>
public enum RESEARCH_STATUS
{
	ING = 0,
	COMPLETE = 1,
}
