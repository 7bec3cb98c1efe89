/// <summary>
/// INDEX_SQUAD is the int value of REDDOT_NEW_PC_COLLECTION, made a compile-time constant.
/// </summary>
public static class ReddotTag
{
    public const int INDEX_SQUAD = (int)GlobalDefines.REDDOT.REDDOT_NEW_PC_COLLECTION;
}
