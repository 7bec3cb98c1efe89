public static class ReddotTag
{
    public const int INDEX_SQUAD = 2;
}
