/// <summary>
/// Category values for filtering: All is 0 and People is 1.
/// </summary>
public enum Category
{
    All,
    People,
}
