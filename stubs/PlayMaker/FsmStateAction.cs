// Stand-in for PlayMaker's FsmStateAction: the base of the actions of a state.
namespace HutongGames.PlayMaker
{
    public abstract class FsmStateAction
    {
    }
}
