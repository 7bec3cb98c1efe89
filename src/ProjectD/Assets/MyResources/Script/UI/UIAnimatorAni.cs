/*
 * Plays a one-shot UI animation and destroys its object when it ends. Each time the object is
 * enabled, a coroutine waits the length of the animator's current state. It then runs the end
 * action from SetEventEnd once, fires the onFinished delegates and calls the overridable
 * DestroySelf.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UIAnimatorAni : MonoBehaviour
{
    [HideInInspector]
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    [SerializeField]
    protected Animator _animator;
    protected Action _eventEnd;

    private List<EventDelegate> mTemp;
    
    public virtual void OnEnable()
    {
        StartCoroutine(coAnim());
    }

    IEnumerator coAnim()
    {
        if (_animator == null)
        {
            _animator = GetComponentInChildren<Animator>();
        }
        float time = _animator.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(time);

        if (_eventEnd != null)
        {
            _eventEnd();
            _eventEnd = null;
        }

        if (onFinished != null)
        {
            mTemp = onFinished;
            // The list is swapped out before it runs, so delegates can add new ones while it runs;
            // afterwards only the non-oneShot delegates are put back.
            onFinished = new List<EventDelegate>();

            EventDelegate.Execute(mTemp);
            // Re-add the previous persistent delegates
            for (int i = 0; i < mTemp.Count; ++i)
            {
                EventDelegate ed = mTemp[i];
                if (ed != null && !ed.oneShot) EventDelegate.Add(onFinished, ed, ed.oneShot);
            }
            mTemp = null;
        }

        DestroySelf();
    }

    public virtual void SetEventEnd(Action end)
    {
        _eventEnd = end;
    }
    
    public virtual void DestroySelf()
    {
        Destroy(gameObject);
    }
}
