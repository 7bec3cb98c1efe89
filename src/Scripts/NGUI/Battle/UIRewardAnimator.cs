/*
 * Relays animation events from the reward animation to the battle result panel that owns it, and
 * plays UI sound clips by name.
 */
using UnityEngine;

public class UIRewardAnimator : MonoBehaviour 
{
	private Panel_BattleResult _parentBattle;
	private Animator _animator;

	/// <summary>
	/// Must run before any animation event fires, because both relays dereference the parent panel.
	/// </summary>
	public void SetUIBattleResult(Panel_BattleResult uiBattle )
	{
		_animator = GetComponent<Animator>();
		_parentBattle = uiBattle;
	}

	public void EventTrigger(int index)
	{
		_parentBattle.EventTrigger(index);
	}

	public void EventTriggerSkill(int index)
	{
		_parentBattle.EventTriggerSkill(index);
	}

	public void SoundPlay(string clipName)
	{
		// An empty or null clip name from an animation event plays nothing.
		if (string.IsNullOrEmpty(clipName) == false)
		{
			GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI(clipName));
		}
	}
}
