/// <summary>
/// Dialog talk action codes: NONE is 0 and GUIDE_UI_SHOW is 1.
/// </summary>
public enum DIALOG_TALK_ACTION
{
	NONE = 0,
	GUIDE_UI_SHOW = 1,
}
