/*
 * Plays the squad leader's stage-start voice as soon as the object wakes, and shows the mission
 * title when a caller hands over the end callback.
 */
using UnityEngine;

public class UIMissionStart : UIAnimatorAni
{
	[SerializeField]
	private UILabel _lblTitle;

	// Use this for initialization
	void Awake() 
	{
		LO_ClientNetwork.SquadInfo squadInfo =  SingleTon<DataManager>.Instance.GetCurrentSquad();
		ClientPcInfo leaderInfo = Common.GetLeaderPcInfo(squadInfo);

		// The voice is skipped when no leader can be resolved for the current squad.
		if( leaderInfo != null)
		{
			GameSoundManager.Instance.PlayVoice(leaderInfo.Index, GlobalDefines.VOICETYPE.STAGESTART);
		}
	}
	/// <summary>
	/// Passes the callback to the base animator class first, then writes the title into the label.
	/// </summary>
	public void SetEventEnd( string tilte, System.Action end)
	{
		base.SetEventEnd(end);
		_lblTitle.text = tilte;
	}
}
