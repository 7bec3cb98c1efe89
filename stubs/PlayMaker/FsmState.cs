// Stand-in for PlayMaker's FsmState: one state of an FSM and its actions.
namespace HutongGames.PlayMaker
{
    public class FsmState
    {
        public bool IsInitialized { get; set; }
        public FsmStateAction[] Actions { get; set; } = new FsmStateAction[0];
    }
}
