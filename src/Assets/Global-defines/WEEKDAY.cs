/// <summary>
/// Declares no members, so any value of it is unnamed.
/// </summary>
public enum WEEKDAY
{
}
