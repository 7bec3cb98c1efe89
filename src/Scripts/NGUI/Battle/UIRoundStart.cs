/*
 * Animates the round counter rolling from the previous round to the current one, then calls the
 * stored callback and returns itself to the UI pool. The end is timed by the current animator
 * state's length.
 */
using UnityEngine;
using System.Collections;

public class UIRoundStart : MonoBehaviour {
	#region private param
	[SerializeField]
	private UILabel _lblCurRound;
	[SerializeField]
	private UILabel _lblBeforeRound;
	[SerializeField]
	private UILabel[] _lbl10DigitCurRound;
	[SerializeField]
	private UILabel _lbl10DigitBeforeRound;
	[SerializeField]
	private Animator _animator;
	[SerializeField]
	private GameObject _goDigit10_On;
	[SerializeField]
	private GameObject _goDigit10_off;
	#endregion

	#region Control
	private System.Action _eventEnd;

	private IEnumerator coActive()
	{
		// The length is read when the coroutine starts, so the wait matches the state playing on
		// enable.
		float time = _animator.GetCurrentAnimatorStateInfo(0).length;
		yield return new WaitForSeconds(time);

		// The callback is read only after the wait, so a SetEventEnd that arrives during the
		// animation still takes effect.
		if (_eventEnd != null)
			_eventEnd();

		_eventEnd = null;
		MonoSingleton<ObjectPoolsUI>.Instance.Despawn(transform);
	}

	/// <summary>
	/// Resets to the plain ten-digit display every time the object is enabled; SetEventEnd may then
	/// switch to the ten-digit flip.
	/// </summary>
	void OnEnable() 
	{
		_goDigit10_On.SetActive(false);
		_goDigit10_off.SetActive(true);
		StartCoroutine(coActive());
	}
	#endregion

	public void SetEventEnd( int round, System.Action end)
	{
		int tenDigit = round / 10;
		int oneDigit = round % 10;
		
		_lblCurRound.text = oneDigit.ToString();
		// The previous one-digit wraps around: round 10 shows 9 rolling to 0, and round 7 shows 6
		// rolling to 7.
		_lblBeforeRound.text = Mathf.Max( 0, (10 + oneDigit-1)%10).ToString();

		_lbl10DigitCurRound[0].text = tenDigit.ToString();
		_lbl10DigitCurRound[1].text = tenDigit.ToString();
		// The ten-digit flips only when a new ten begins: round 20 shows the tens going from 1 to
		// 2.
		if( tenDigit > 0 && oneDigit == 0)
		{
			_goDigit10_On.SetActive(true);
			_goDigit10_off.SetActive(false);
			_lbl10DigitBeforeRound.text = (tenDigit-1).ToString();
		}
		_eventEnd = end;
	}
}
