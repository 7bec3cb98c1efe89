/*
 * Shows one buff line inside a skill tooltip: its effect text, its remaining duration and its
 * icon.
 */
using UnityEngine;

public class UISkill_InDetail : MonoBehaviour 
{
	[SerializeField]
	private UILabel _lblEffect;
	[SerializeField]
	private UILabel _lblLeftCount;
	[SerializeField]
	private UISprite _sprIcon;

	public void SetSkillEffect( string effect, int leftCount, string icon)
	{
		_lblEffect.text = effect;
		// A count of -1 means no duration, so the label is cleared; 0 selects the
		// immediate-activation text.
		if( leftCount == -1)
		{
			_lblLeftCount.text = string.Empty;
		}
		else
		{
			// Any other count, for example 3, is passed as the argument to the turn-count format.
			_lblLeftCount.text = leftCount == 0 ? Localization.Get("835") // 즉시 발동
					: Localization.Format("827", leftCount); // %s 턴 동안
		}
		_sprIcon.spriteName = icon;
	}
}
