/*
 * Shows "Round N", fades its label to zero alpha over 2.5 seconds after a 2-second delay, then
 * destroys itself and runs the callback.
 */
using UnityEngine;

public class Panel_RoundStart : MonoBehaviour
{
	[SerializeField] UILabel _lblRound;

	void Start()
	{
		
	}

	public void SetRound(int round, System.Action _event)
	{
		_lblRound.text = "Round " + round;

		TweenAlpha.Begin(_lblRound.gameObject, 2.5f, 0, 2f).SetOnFinished(
			delegate
			{
				Destroy(gameObject);
				if(_event != null)
				{
					_event();
					_event = null;
				}
			});
	}
}
