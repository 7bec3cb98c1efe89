/*
 * Shows a speech bubble above a creature that displays either a skill icon or an empty bubble,
 * switched by Animator triggers. The owner is set to anchor the bubble at the creature's bubble
 * position. SetActionBubble switches between the two looks, and Remove plays an exit animation
 * before destroying the object. A PullBack event from the shared EventSystem hides the bubble
 * instead of destroying it; the listener registered in Start is removed in OnDestroy.
 */
using UnityEngine;

public class UIActionBubble : MonoBehaviour, EventSystem.Listener
{
    [SerializeField] private GameObject _goNoSkill;
    [SerializeField] private UITexture _texSkill;
    [SerializeField] private Animator _animator;

    private Creature _OwnerCreature;        // 소유자

    void Start()
    {        
        EventSystem.Handler.RegListner(this, EventSystem.eType.PullBack);
    }

    void OnDestroy()
    {
        // Unregistering happens only in play mode, which is also the only time Start has
        // registered the listener.
        if (Application.isPlaying)
        {
            EventSystem.Handler.RemoveListner(this);
        }
    }

    public Creature GetOwnerActonBubble()
    {
        return _OwnerCreature;
    }

    /// <summary>
    /// 소유자 설정(스페셜 포지션 설정)
    /// </summary>
    /// <param name="owner"></param>
    public void SetOnwerActionBubble(Creature owner)
    {
        _OwnerCreature = owner;
        // The owner must be non-null, because its bubble anchor is read at once to place this
        // object.
        Common.SetViewPoint(_OwnerCreature.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._bubble), transform);
    }

    /// <summary>
    /// 좌우 이동
    /// </summary>
    /// <param name="x"></param>
    public void MovePosX(float x)
    {
        transform.localPosition = new Vector3(transform.localPosition.x + x, transform.localPosition.y, transform.localPosition.z);
    }

    /// <summary>
    /// 값에 따라 있는 말풍선 출력, 없는 말풍선 출력(빈 말풍선 입력은 이 둘중 하나를 출력해준다.)
    /// </summary>
    /// <param name="skillIcon"></param>
    public void SetActionBubble(string skillIcon)
    {
        // The texture is loaded even for an empty name; which object is activated below decides
        // whether it is seen.
        _texSkill.mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(skillIcon);

        if (!string.IsNullOrEmpty(skillIcon))
        {
            // The opposite trigger is reset first because an unconsumed Animator trigger stays set
            // and could fire after this one.
            _animator.ResetTrigger("UI_ActionBubble_disable_idle");
            _animator.SetTrigger("UI_ActionBubble_enable");
            _goNoSkill.SetActive(false);
            _texSkill.gameObject.SetActive(true);
        }
        else
        {
            _goNoSkill.SetActive(true);
            _texSkill.gameObject.SetActive(false);
            _animator.ResetTrigger("UI_ActionBubble_enable");
            _animator.SetTrigger("UI_ActionBubble_disable_idle");
        }
    }

    /// <summary>
    /// 말풍선 제거
    /// </summary>
    public void Remove()
    {
        _animator.SetTrigger("UI_ActionBubble_off");
        // The delay is the length of the state the animator is in at this call. The method is
        // invoked by name, so renaming InvokeDestroy stops the destroy.
        Invoke("InvokeDestroy", _animator.GetCurrentAnimatorStateInfo(0).length);
    }

    public void InvokeDestroy()
    {
        Destroy(gameObject);
    }

    #region EventSystem.Listener
    public void OnEvent(EventSystem.Msg.Base msg)
    {
        switch (msg.Type)
        {
            case EventSystem.eType.PullBack:
                {
                    gameObject.SetActive(false);
                }
                break;
        }
    }
    #endregion
}
