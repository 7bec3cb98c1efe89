/*
 * Keeps one callback of each of four kinds, and each setter replaces the previous one; passing
 * null clears it. Each private method runs its callback only when one is set, so a clip event with
 * nothing attached does nothing.
 */
using System;
using UnityEngine;

// hands the animation events (methods the clips call by name) on to the callbacks set
public class EveryOneAnimator : MonoBehaviour
{
	private Action _callbackEvent;
	private Action<string> _callbackMoveEvent;
	private Action _callbackDestroyEvent;
	private Action _callbackAnimEndEvent;

	public void SetCallbackEvent(Action callback)
	{
		_callbackEvent = callback;
	}

	public void SetCallbackMoveEvent(Action<string> callback)
	{
		_callbackMoveEvent = callback;
	}

	public void SetCallbackDestroyEvent(Action callback)
	{
		_callbackDestroyEvent = callback;
	}

	public void SetCallbackAnimEndEvent(Action callback)
	{
		_callbackAnimEndEvent = callback;
	}

	void CallbackEvent()
	{
		if (_callbackEvent != null)
			_callbackEvent();
	}

	/// <summary>
	/// Receives the string parameter set on the clip's animation event.
	/// </summary>
	void CallbackMoveEvent(string owner)
	{
		if (_callbackMoveEvent != null)
			_callbackMoveEvent(owner);
	}

	void CallbackDestroyEvent()
	{
		if (_callbackDestroyEvent != null)
			_callbackDestroyEvent();
	}

	void CallbackAnimEndEvent()
	{
		if (_callbackAnimEndEvent != null)
			_callbackAnimEndEvent();
	}
}
