/*
 * Terms agreement panel. The confirm button is enabled only while both agreement toggles are on.
 * Each scroll view's stop handler enables its side button when the view is not past its lower
 * limit. Pressing confirm runs the stored callback once.
 */
using UnityEngine;
using System;

public class Panel_Terms : Panel_Base 
{
	#region private params
	[SerializeField]
	private UIToggle _toggleLeft;
	[SerializeField]
	private UIToggle _toggleRight;
	[SerializeField]
	private UIExtendButton _btnTerms;
	[SerializeField]
	private UIExtendButton _btnLeft;
	[SerializeField]
	private UIExtendButton _btnRight;
	[SerializeField]
	private UIScrollView _scrollViewLeft;
	[SerializeField]
	private UIScrollView _scrollViewRight;
	#endregion

	private Action callbackConfirm;

	public override void Start()
	{
		Show(true, false, true);

		// Confirm starts disabled until both toggles are checked.
		_btnTerms.isEnabled = false;
		_btnLeft.isEnabled = true;
		_btnRight.isEnabled = true;

		_scrollViewLeft.onStoppedMoving =()=>
		{
			// NGUI's constrain offset is positive in y when the content is outside the panel's
			// limits vertically; zero or less leaves the side button enabled.
			Vector3 diff  = _scrollViewLeft.panel.CalculateConstrainOffset(_scrollViewLeft.bounds.min, _scrollViewLeft.bounds.max);
			
			if( diff.y > 0f)
			{
			}else if( diff.y <= 0f)
			{
				_btnLeft.isEnabled = true;
			}
		};
		_scrollViewRight.onStoppedMoving =()=>
		{
			Vector3 diff  = _scrollViewRight.panel.CalculateConstrainOffset(_scrollViewRight.bounds.min, _scrollViewRight.bounds.max);
			
			if( diff.y > 0f)
			{
			}else if( diff.y <= 0f)
			{
				_btnRight.isEnabled = true;
			}
		};
		
	}

	public void SetCallback( Action callbackConfirm)
	{
		this.callbackConfirm = callbackConfirm;
	}

	public void OnChangeToggle()
	{
		// Meant to be called when either toggle changes, so the button follows both values.
		if( _toggleLeft.value && _toggleRight.value)
		{
			_btnTerms.isEnabled = true;
		}else
		{
			_btnTerms.isEnabled = false;
		}
	}

	public void OnBtnTerms()
	{
		if( callbackConfirm != null)
		{
			callbackConfirm();
			// Clearing the callback makes any further presses do nothing.
			callbackConfirm = null;
		}
	}
}
