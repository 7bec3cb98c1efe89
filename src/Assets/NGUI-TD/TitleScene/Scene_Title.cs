/*
 * Sets up the managers and shows the title panel. Pressing login shows the wait message, points
 * the network at the gate server address and requests the server list.
 */
using UnityEngine;

public class Scene_Title : SceneBase 
{
    // Use this for initialization
	void Start()
	{
		DataManager dataManger = SingleTon<DataManager>.Instance;
		NotificationManager notificationManger = SingleTon<NotificationManager>.Instance;
		TutorialManager TutorialManger = SingleTon<TutorialManager>.Instance;
        Onestore_IapCallbackManager OnestoreCallbackManger = SingleTon<Onestore_IapCallbackManager>.Instance;

        SingleTon<IAPManager>.Instance.Init();

		Panel_Title panel = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_Title")).GetComponent<Panel_Title>();
		panel.SetLoginCallback(()=>{
            MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true);

			LO_ClientNetwork.WebManager.Instance.gateServerURL = string.Format("{0}:{1}",LO_ClientNetwork.WebConfig.GATESERVERLIST_IP,LO_ClientNetwork.WebConfig.GATESERVERLIST_PORT);
			// The request carries the app version, the fast-waiting option as 1 or 0, and the
			// device identifier.
			LO_ClientNetwork.C2WPacket.Send_C2W_GET_SERVER_LIST(2,Application.version,"LIVE", GameOption.WaitingFast ? 1 : 0, SystemInfo.deviceUniqueIdentifier);
		});

		SingleTon<GameManager>.Instance.CurrentSceneType = GlobalDefines.eSceneType.TITLE;

		GameOption.RefreshSetting();

		SingleTon<GPGManager>.Instance.InitGPG();

		GameOption.RefreshSetting();
	}
}
