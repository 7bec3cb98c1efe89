public enum Actor_Positions
{
    LEFT,
    RIGHT,
    CENTER,
}
