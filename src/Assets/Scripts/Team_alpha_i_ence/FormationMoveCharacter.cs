/*
 * Moves the PC id held in GameManager.SelectPCID into this formation slot of the current squad. It
 * first flags a squad position change, shows a wait message and reinitialises FormationSet, then
 * sends the set-PC-to-squad packet.
 */
using UnityEngine;
using LO_ClientNetwork;

public class FormationMoveCharacter : PickableObject {
	[SerializeField]
	private int lineSpot;

	public int LineSpot{
		get{
			return lineSpot;
		}
	}

	/**
	 * @brief 슬롯을 바꾼다. PC는 서버 체계가 다르므로 별도의 패킷이 필요하다.
	 */
	protected override void OnPick (){
		// curSquad and squad come from the same call, and only squad is used in the packet.
		SquadInfo curSquad = SingleTon<DataManager>.Instance.GetCurrentSquad();
		ulong selectPcId = SingleTon<GameManager>.Instance.SelectPCID;
		SquadInfo squad = SingleTon<DataManager>.Instance.GetCurrentSquad();
		SingleTon<GameManager>.Instance.IsSquadPosChangeButton = true;

		SceneBase.Instance.ShowWaitMessage();
		MonoSingleton<FormationSet>.Instance.FormaiontInit();

		// The slot is sent as a byte and the last argument is always 0.
		C2WPacket.Send_C2W_SET_PC_TO_SQUAD(SingleTon<DataManager>.Instance.AccessToken, 
		                                   SingleTon<DataManager>.Instance.WID, 
		                                   selectPcId, 
		                                   squad.SquadIndex, 
		                                   (byte)lineSpot, 
		                                   0);
	}
}
