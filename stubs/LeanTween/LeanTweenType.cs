// Stand-in for LeanTween's LeanTweenType: the easing curves the game asks for (linear is the default).
public enum LeanTweenType
{
    linear,
    easeOutBack,
    easeInBack,
}
