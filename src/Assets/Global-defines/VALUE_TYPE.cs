/// <summary>
/// First index of AttrHandler's stat table: ABS is 0, RATE is 1.
/// </summary>
public enum VALUE_TYPE
{
	ABS = 0,
	RATE = 1,
}
