/*
 * An empty component passed to Behave, which nodes cast to LodgingCharacter.
 */
using UnityEngine;

public class BehaviourState : MonoBehaviour
{
}
