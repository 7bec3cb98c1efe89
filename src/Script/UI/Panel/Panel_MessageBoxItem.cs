/*
 * Component with empty Start and Update; it does nothing at runtime.
 */
using UnityEngine;

public class Panel_MessageBoxItem : MonoBehaviour
{
	void Start ()
    {
	}

	void Update ()
    {
	}
}
