/// <summary>
/// String constants whose text is the number in their own name; for example, StringIndex_600 is
/// "600". As consts they can serve as switch case labels or attribute arguments. Only the string
/// text carries the value, so a changed name or text must be kept in step by hand.
/// </summary>
public static class Defines
{
    public const string StringIndex_11 = "11";
    public const string StringIndex_12 = "12";
    public const string StringIndex_19 = "19";
    public const string StringIndex_168 = "168";
    public const string StringIndex_600 = "600";
    public const string StringIndex_601 = "601";
    public const string StringIndex_602 = "602";
    public const string StringIndex_603 = "603";
    public const string StringIndex_604 = "604";
    public const string StringIndex_605 = "605";
    public const string StringIndex_806 = "806";
    public const string StringIndex_807 = "807";
    public const string StringIndex_810 = "810";
    public const string StringIndex_814 = "814";
    public const string StringIndex_828 = "828";
    public const string StringIndex_831 = "831";
    public const string StringIndex_836 = "836";
    public const string StringIndex_840 = "840";
    public const string StringIndex_847 = "847";
    public const string StringIndex_848 = "848";
}
