/// <summary>
/// Actor places, numbered from 1 (RIGHT 2, CENTER 3); ActorManager indexes modelParent by them.
/// </summary>
public enum Actor_Positions
{
    LEFT = 1,
    RIGHT,
    CENTER,
}
