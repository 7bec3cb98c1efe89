// Stand-in for the DynamicBone asset's DynamicBone: spring bones of a model; no physics is simulated here, so a reset has nothing to undo.
using UnityEngine;

public class DynamicBone : MonoBehaviour
{
    public void EventReset() { }
}
