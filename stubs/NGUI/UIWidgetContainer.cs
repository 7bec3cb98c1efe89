// Replaces NGUI's UIWidgetContainer (NGUI is not here): the base of the interactive controls.
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}
