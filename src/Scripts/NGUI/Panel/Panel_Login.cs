/*
 * Login loading panel: shows itself on start and displays a loading percentage text given by the
 * caller.
 */
using UnityEngine;

public class Panel_Login : Panel_Base 
{	
	[SerializeField]
	private UILabel _lblPersent;
	
	public override void Start()
	{
		Show( true, false, false);

		_lblPersent.text = "0%";
	}

	public void SetPersent( string persent)
	{
		// The text is shown exactly as given, so the caller supplies any percent sign.
		_lblPersent.text = persent;
	}
}
