/*
 * Shows the stage-fail screen. SetStageFailData places PC reward icons, and Start plays the panel,
 * enables the escape button after the opening animation and listens for the battle logout reply.
 * Pressing escape sends the logout request. The reply clears open UI and runs the key listener's
 * back action.
 */
using UnityEngine;
using System.Collections.Generic;
using LO_ClientNetwork;

public class Panel_MissionFail : Panel_Base
{
	[SerializeField] UITable _table;
	[SerializeField] Animator _animator;
	[SerializeField] UIButton _btnEscape;
	[SerializeField] List<UITexture> _listIcon = new List<UITexture>();

	private void Start()
	{
		Show(true, false, false);
		Invoke("ShowBtnEscape", _animator.GetCurrentAnimatorStateInfo(0).length);

		EventManager.BattleStartListening(this, (uint)LO_ClientNetwork.S2C.S2C_BATTLE_LOGOUT, HandlerPacketBattleLogOut);
		
	}

	private void HandlerPacketBattleLogOut(LO_ClientNetwork.IPacketHandler obj)
	{		
        SingleTon<GameManager>.Instance.RemoveAllOpenUI();		
		// The lobby is pushed onto an empty scene stack so the back action has a target.
		if(KeyListener.GetClass().listSceneObj.Count == 0)
		{
			KeyListener.GetClass().listSceneObj.Push("Scene_Lobby");
		}
		KeyListener.GetClass().Call_BackAction();
    }

	protected override void OnDestroy()
	{
		base.OnDestroy();

		EventManager.StopListening(this);
	}

	public void SetStageFailData(LO_ClientNetwork.S2C_STAGE_CLEAR failData)
	{
		List<LO_ClientNetwork.GiveRewardPCInfo> listRewardPC = failData.StageClearRewardInfo.PCRewardList;
		// Icon slots match the reward index, so a reward with no table entry leaves its slot
		// hidden, and _listIcon needs at least as many entries as there are rewards. An empty key
		// only shows a message, and the table lookup then decides whether the slot is filled.
		for(int i = 0; i < listRewardPC.Count; i++)
		{
			LO_ClientNetwork.GiveRewardPCInfo rewardPc = listRewardPC[i];
            if (string.IsNullOrEmpty(rewardPc.PCKeyString))
            {
                ShowMessage("미션 실패 PCKeyString 이 NullOrEmpty", GlobalDefines.MessageType.OK);
            }
            Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(rewardPc.PCKeyString);
            if (tablePC == null)
            {
                ShowMessage("미션 실패 tablePc 이 null =>" + rewardPc.PCKeyString, GlobalDefines.MessageType.OK);
                continue;
            }
			_listIcon[i].mainTexture = SingleTon<ResourceManager>.Instance.LoadTbTexture(tablePC.PCTbarIconID);
			_listIcon[i].gameObject.SetActive(true);
		}
	}

	void ShowBtnEscape()
	{
		_btnEscape.enabled = true;
	}

	public void OnBtnEscape()
	{
		ShowWaitMessage(true);

		SingleTon<GameManager>.Instance.IsSendLogout = true;
		LO_ClientNetwork.C2S_BATTLE_LOGOUT sendLogout = new LO_ClientNetwork.C2S_BATTLE_LOGOUT();
		SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_BATTLE_LOGOUT, sendLogout);

		MonoSingleton<BattleManager>.Instance.StopCheckConnect();
	}
}
