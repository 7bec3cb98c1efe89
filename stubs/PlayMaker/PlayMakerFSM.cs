// Stand-in for PlayMaker's PlayMakerFSM: a state machine component; the game only reads its states (none are authored here).
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
    public FsmState[] FsmStates { get; set; } = new FsmState[0];
}
