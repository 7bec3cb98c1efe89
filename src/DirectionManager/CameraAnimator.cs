/*
 * Handlers for animation events on a camera animation: one invokes an optional lobby callback, one
 * initialises camera control, and OnEnd fires the Animator's End trigger.
 */
using System;
using UnityEngine;

public class CameraAnimator : MonoBehaviour
{
    [SerializeField]
    Animator _animator;

    public Action callBackLobby;
    public void EventLobbyShow()
    {
        if (callBackLobby != null)
            callBackLobby();
    }
	public void EventCameraControl()
	{
		CameraControl.Init();
	}

	public void OnEnd()
    {
        _animator.SetTrigger("End");

    }


}
