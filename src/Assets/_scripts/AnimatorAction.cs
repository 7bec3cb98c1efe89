/*
 * Start runs coAnim once. It waits for the length of the animator's current state on layer 0, or
 * no time if no Animator is found. For BattleInScreen it then runs BattleManager's preload
 * coroutine to the end, and finally fires the end action once.
 */
using System;
using System.Collections;
using UnityEngine;

// the battle loading screen: its event is called when its animation ends (the battle-in screen loads the battle first)
public class AnimatorAction : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;
    private Action _eventEnd;

    public GlobalDefines.eBattleLoadingType eType { get; set; }

    void Start()
    {
        StartCoroutine(coAnim());
    }

    IEnumerator coAnim()
    {
        if (_animator == null)
            _animator = GetComponentInChildren<Animator>();
        // The length is read on the first frame, so it covers only the state that is playing then.
        float time = _animator != null ? _animator.GetCurrentAnimatorStateInfo(0).length : 0f;
        yield return new WaitForSeconds(time);
        if (eType == GlobalDefines.eBattleLoadingType.BattleInScreen)
            yield return MonoSingleton<BattleManager>.Instance.StartCoroutine(MonoSingleton<BattleManager>.Instance.coStartPreload());

        if (_eventEnd != null)
        {
            // The action is cleared before the call, so it fires at most once.
            Action end = _eventEnd;
            _eventEnd = null;
            end();
        }
    }

    /// <summary>
    /// Must be set before coAnim finishes; otherwise nothing is called.
    /// </summary>
    public void SetEventEnd(Action end)
    {
        _eventEnd = end;
    }
}
