// Replaces NGUI's UIRoot (NGUI is not here): the top of an interface; list holds every enabled one.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	void OnEnable() => list.Add(this);

	void OnDisable() => list.Remove(this);
}
