/// <summary>
/// An enchant position value; its only member, Master, is 1.
/// </summary>
public enum EnchantPostion
{
	Master = 1,
}
