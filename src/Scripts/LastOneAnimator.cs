/*
 * Plays a queue of animator triggers on a grid-slot UI element and reacts to battle events.
 * Callers queue trigger and delay pairs before Start, which registers the events, rebinds the
 * animator to idle and starts the coroutine that fires them. A hit for this slot cancels the queue
 * and schedules the hit animation. Grid-off and creature-select events play the off trigger and
 * remove this component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EventSystem;

public class LastOneAnimator : MonoBehaviour, EventSystem.Listener
{
    Animator _animator;

    /// <summary>
    /// Two parallel queues, always enqueued together; the coroutine dequeues one from each per
    /// step.
    /// </summary>
    private Queue<string> _quTriggerName = new Queue<string>();
    private Queue<float> _qudelay = new Queue<float>();

    bool _destroy;

    public int Slot { get; set; }

    UIButton _btnSelect;

    /// <summary>
    /// Destroy(this) only takes effect at the end of the frame; the flag set beside it makes
    /// OnEvent ignore any later events.
    /// </summary>
    public bool IsDestory
    {
        get
        {
            return isDestory;
        }
    }
    void Start()
    {
        EventSystem.Handler.RegListner(this, eType.CreatureTouchHit);

        EventSystem.Handler.RegListner(this, eType.CreatureGridOff);
        EventSystem.Handler.RegListner(this, eType.BattleSelectCreature);
        EventSystem.Handler.RegListner(this, eType.CreatureTouchHitOff);
        EventSystem.Handler.RegListner(this, eType.CreatureTouchHitRangeOn);

        _animator = GetComponentInChildren<Animator>();
        _animator.Rebind();
        _animator.SetTrigger("UI_Grid_idle");
        _btnSelect = GetComponent<UIButton>();

        StartCoroutine(coFirstAnim());
        return;
    }

    bool isDestory = false;
    public void InitAnim()
    {
    }
    /// <summary>
    /// Example: pairs (A, 0.5) and (B, 1) fire A after 0.5 s and B one second later. Pairs queued
    /// after the queue empties are not played.
    /// </summary>
    IEnumerator coFirstAnim()
    {
        while (_qudelay.Count > 0)
        {
            yield return new WaitForSeconds(_qudelay.Dequeue());
            string triggerName = _quTriggerName.Dequeue();
            ResetTriggers();
            _animator.SetTrigger(triggerName);
        }
        yield break;

    }
    /// <summary>
    /// Also sets the slot that CreatureTouchHit events are matched against.
    /// </summary>
    public void SetLastOneTrigger(int slot, string triggerName, float delay, bool destroy = false)
    {
        Slot = slot;
        _quTriggerName.Enqueue(triggerName);
        _qudelay.Enqueue(delay);
        _destroy = destroy;
    }

    public void AddTrigger(string triggerName, float delay)
    {
        _quTriggerName.Enqueue(triggerName);
        _qudelay.Enqueue(delay);
    }

    void OnDestroy()
    {
        EventSystem.Handler.RemoveListner(this);
    }
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        if (isDestory)
        {
            return;
        }

        switch (msg.Type)
        {
            case eType.CreatureTouchHit:
                {
                    EventSystem.Msg.CreatureTouchHit Msg = msg as EventSystem.Msg.CreatureTouchHit;

                    // Clears every trigger and the pending queue, then plays the hit animation
                    // after the message's delay via Invoke.
                    if (Msg.slot == Slot)
                    {
                        var parameters = _animator.parameters;
                        for (int i = 0; i < parameters.Length; ++i)
                        {
                            _animator.ResetTrigger(parameters[i].name);
                        }
                        StopAllCoroutines();

                        Invoke("PlayHitAni", Msg.delayTime);
                    }
                }
                break;
            case eType.CreatureTouchHitOff:
                break;
            case eType.CreatureTouchHitRangeOn:
                {
                    // Applies to every instance regardless of slot.
                    var parameters = _animator.parameters;
                    for (int i = 0; i < parameters.Length; ++i)
                    {
                        _animator.ResetTrigger(parameters[i].name);
                    }
                    _animator.SetTrigger("UI_Grid_ATK_Range");
                }
                break;
            case eType.CreatureGridOff:
                {
                    // Disables the button if there is one, then removes only this component, not
                    // the GameObject.
                    StopAllCoroutines();
                    ResetTriggers();
                    _animator.SetTrigger("UI_Grid_off");
                    if (_btnSelect != null)
                        _btnSelect.isEnabled = false;
                    Destroy(this);
                    isDestory = true;
                }
                break;
            case eType.BattleSelectCreature:
                {
                    StopAllCoroutines();
                    ResetTriggers();
                    _animator.SetTrigger("UI_Grid_off");
                    // Same as grid-off but leaves the button enabled.
                    Destroy(this);
                    isDestory = true;
                }
                break;
        }
    }
    public void PlayHitAni()
    {
        ResetTriggers();
        _animator.SetTrigger("UI_Grid_Hit_Area");

    }
    public void InvokeDestroy()
    {
        Destroy(this);
    }

    void ResetTriggers()
    {
    }
}
