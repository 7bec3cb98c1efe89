/*
 * Lets the player submit a new nickname to the web server and handles the reply. Sending shows a
 * wait message. The registered response handler hides it, then closes the panel on success or
 * shows a localized error.
 */
using UnityEngine;
using System;
using LO_ClientNetwork;

public class Panel_NickName : Panel_Base 
{
	#region private param
	[SerializeField]
	private UIInput _inputNickName;
	#endregion

	public Action callbackNickOk;
	void Start()
	{
		Show(true, false, false);
		// The handler is registered for the change-nickname command and removed again in
		// OnDestroy.
		EventManager.StartListening( this, (byte)WebCommand.C2W_CHANGE_NICKNAME, HandlePakcetChangeNickName);
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		EventManager.StopListening( this );
	}

	private void HandlePakcetChangeNickName (LO_ClientNetwork.WebResponseState response)
	{
		// The "as" cast yields null if the response has a different type.
		W2C_CHANGE_NICKNAME result = response as W2C_CHANGE_NICKNAME;
		
		ShowWaitMessage(false, false);
		if( result.result.ErrorCode == (short)ERROR_CODE.SUCCESS)
		{
			if( callbackNickOk != null)
				callbackNickOk();

			// The flag update and the settings save still run after Destroy, because Unity
			// destroys the object only after the current frame.
			GameObject.Destroy(this.gameObject);
			SingleTon<DataManager>.Instance.GetUserInfo().IsChangeNickName = 1;
			GameOption.SaveSetting();

		}else
		{
			string str = string.Empty;
			// Maps server error codes to localization keys. The mixed-characters code leaves the
			// key empty, so no message is shown for it.
			switch( result.result.ErrorCode )
			{
			case (short)ERROR_CODE.NICKNAME_LIMITLENGTH : 		//닉넴제한글자
				str = "757";
				break;
			case (short)ERROR_CODE.NICKNAME_MIX_UP: 			//닉넴 특수문자사용
				
				break;
			case (short)ERROR_CODE.NICKNAME_ALREADY_USING: 	//닉넴 이미사용중
				str = "758";
				break;
			default :
				str = "108";		//오류
				break;
				
			}
			if( string.IsNullOrEmpty(str) == false)
			{
				// Key sequence handling is paused while the error box is open and resumes when OK
				// is pressed.
				KeyListener.GetClass().isPlaySequence = false;
				ShowMessage(Localization.Get(str), GlobalDefines.MessageType.OK, ()=>KeyListener.GetClass().isPlaySequence = true);
			}
		}
	}

	public void OnBtnNickNameSend()
	{
		// An empty input sends nothing and shows no wait message.
		if( string.IsNullOrEmpty( _inputNickName.value ) == false)
		{
			ShowWaitMessage(true, false);
			C2WPacket.Send_C2W_CHANGE_NICKNAME(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, _inputNickName.value);
		}
	}
}
