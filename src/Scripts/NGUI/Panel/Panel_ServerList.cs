/*
 * Lists the available servers and starts a version check against the one the player picks.
 * SetServerList must supply the list before Start builds one slot per server. A pick stores the
 * server, shows a wait message and sends the check. The version-check response only hides the wait
 * message.
 */
using UnityEngine;
using LO_ClientNetwork;
public class Panel_ServerList : Panel_Base 
{
	#region private params
	[SerializeField]
	private UITable _tableServer;
	
	private ServerListResult _serverInfo;
	private Panel_MessageBox _panelMsgWaiting;
	private ulong _waitingIndex;	// 웨이팅 id
	#endregion

	void Start()
	{
		// Start reads _serverInfo.Result, so a panel shown without SetServerList fails here.
		Show(true, false, true);
		
		foreach( var server in _serverInfo.Result)
		{
			UIServerList slot = NGUITools.AddChild(_tableServer.gameObject, PrefabLoader.GetPrefab("UIServerList")).GetComponent<UIServerList>();
			
			slot.SetServerData( server.ServerName, ()=> 
			                   {
				// The chosen server is stored in DataManager before the request is sent.
				SingleTon<DataManager>.Instance.SelectServerInfo = server;
                ShowWaitMessage(true, false);
				OnBtnServerSelect( server.LoginServerIP, server.LoginServerPort );
			});
			
		}
	
        // The listener is registered after the slots are built and removed again in OnDestroy.
        EventManager.StartListening(this, (byte)WebCommand.C2W_CHECK_VERSION, HandlePakcetVersionCheck);
		_tableServer.Reposition();
		// Lays out the table now and also flags it to lay out again on its next update.
		_tableServer.repositionNow = true;
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		EventManager.StopListening( this );
	}

	public void HandlePakcetVersionCheck (WebResponseState arg1)
	{
		ShowWaitMessage(false, false);
	}

	public void OnBtnServerSelect( string serverIp, string serverPort )
	{
		// Points the web manager at the chosen server over http before the check request goes out.
		WebManager.Instance.SetURL( "http://"+serverIp, serverPort);
		C2WPacket.Send_C2W_CHECK_VERSION(366, 1, SystemInfo.deviceUniqueIdentifier, SingleTon<DataManager>.Instance.FrontAccessToken);
	}

	public void SetServerList( ServerListResult listServer)
	{
		_serverInfo = listServer;
	}

	private void InvokeWaitingCheck()
	{
		// Sends a waiting check using the stored waiting index and the front access token.
		C2WPacket.Send_C2W_CHECK_WAITING(SystemInfo.deviceUniqueIdentifier, _waitingIndex, SingleTon<DataManager>.Instance.FrontAccessToken);
	}
}
