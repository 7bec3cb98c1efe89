/*
 * Shows a quest notification. SetQuestNoti fills it and stores a callback, and SetDestory destroys
 * the panel after _destroyTime seconds and runs that callback once.
 */
using System;
using UnityEngine;

public class Panel_QuestNoti : Panel_Base
{
    [SerializeField] private UIQuestNoti _questNoti;
    private Action callbackEnd = null;
    [SerializeField] private float _destroyTime = 2.0f;

	private void Start()
	{
		Show(true, false, false);
	}

    public void SetDestory()
    {
        // The string must match the method name self.
        Invoke("self", _destroyTime);
    }

    private void self()
    {
        Destroy(gameObject);

        if (callbackEnd != null)
        {
            callbackEnd();
            callbackEnd = null;
        }
    }

    public void SetQuestNoti(ClientQuestInfo quest, Action callbackEnd)
    {
        _questNoti.SetQuestNoti(quest);

        this.callbackEnd = callbackEnd;
    }
}
