// Replaces NGUI's UIDragScrollView (NGUI is not here): marks a widget whose drags would scroll its view; nothing is dragged here.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
