// Stand-in for PlayMaker's FsmGameObject: a GameObject variable of an FSM.
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public class FsmGameObject
    {
        public GameObject Value { get; set; }
    }
}
