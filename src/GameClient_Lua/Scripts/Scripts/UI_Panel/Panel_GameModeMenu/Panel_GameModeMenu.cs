/*
 * Shows the game mode menu and routes each button to a mode: story, daily training, PC story or
 * event dungeons. Start fills the training ticket label, requests currency info and sets which
 * buttons are enabled from event chapter and research data. Daily mode runs in two steps:
 * OnBtnDayMode sends a server time request, and the panel opens only when HandlePakcetServerTime
 * receives the reply. Red-dot markers come from DataManager flags through RefreshNotice.
 * ResourceRefresh events keep the ticket count current until OnDestroy removes both listeners.
 */
using EventSystem;
using Msg = EventSystem.Msg;
using LO_ClientNetwork;
using System;
using System.Collections.Generic;
using UnityEngine;
public class Panel_GameModeMenu : Panel_Base, EventSystem.Listener {


	/// <summary>
	/// Values are indexes into _goNotice, so that array needs at least three entries.
	/// </summary>
	private enum NOTICETYPE : byte
	{
		NOTICETYPE_DALIY = 0,
		NOTICETYPE_SUBSTORY = 1,
		NOTICETYPE_EVENT = 2
	}
	[SerializeField]
	private UnityEngine.GameObject[] _goNotice;
	[SerializeField]
	private UILabel _lblDayCount;
	[SerializeField]
	private UnityEngine.GameObject _goLblNotEvent;
	[SerializeField]
	private UIExtendButton _btnEventDungeon;
	[SerializeField]
	private UIExtendButton _btnStory;
	[SerializeField]
	private UIExtendButton _btnDaily;
	[SerializeField]
	private UnityEngine.GameObject _goDailyLock;
	/// <summary>
	/// Event chapters found at Start and handed on to the event dungeon panel.
	/// </summary>
	private System.Collections.Generic.List<Table_EventChapter> _listEventChapter = new System.Collections.Generic.List<Table_EventChapter>();
	private void Start()
	{
		base.Show(true, false, true);
		KeyListener.GetClass().AddPopupObj(base.gameObject);
		this._lblDayCount.text = Localization.Format("754", new object[]
		{
			Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.TrainingTicket.ToString())
		});
		// Event 77 is the server time reply that OnBtnDayMode waits for.
		EventManager.StartListening(this, 77u, new System.Action<LO_ClientNetwork.WebResponseState>(this.HandlePakcetServerTime));
		C2WPacket.Send_C2W_CURRENCY_INFO(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
		EventSystem.Handler.RegListner(this, eType.ResourceRefresh);
		this._listEventChapter = SingleTon<DataManager>.Instance.GetTableEventChapterApplyEvent();
		// With no active chapters the "no event" label stays visible; otherwise it is hidden.
		if (this._listEventChapter.Count == 0)
		{
			this._btnEventDungeon.isEnabled = false;
		}
		else
		{
			this._goLblNotEvent.SetActive(false);
		}
		// A missing DAILY_STAGE research entry locks daily mode, and the lock overlay routes to
		// OnBtnDailyLock.
		ResearchInfo researchInfo = SingleTon<DataManager>.Instance.GetResourceSearchInfo(RESEARCH_RESULT.DAILY_STAGE);
		if (researchInfo == null)
		{
			this._btnDaily.isEnabled = false;
			this._goDailyLock.SetActive(true);
		}
		else
		{
			this._goDailyLock.SetActive(false);
		}
		this._btnStory.isEnabled = false;
		this._btnEventDungeon.isEnabled = false;
		// RefreshNotice is public, so other code can call it again to update the markers.
		this.RefreshNotice();
		SingleTon<TutorialManager>.Instance.CheckStartTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_WORLD);
	}
	public void RefreshNotice()
	{
		GameObject[] goNotice = this._goNotice;
		// All markers are hidden first so that flags cleared since the last refresh take effect.
		for (int i = 0; i < goNotice.Length; i++)
		{
			GameObject gameObject = goNotice[i];
			gameObject.SetActive(false);
		}
		if (SingleTon<DataManager>.Instance.AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_DAILYTRAINING])
		{
			this._goNotice[(int)NOTICETYPE.NOTICETYPE_DALIY].SetActive(true);
		}
		if (SingleTon<DataManager>.Instance.AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_STORYDUNGEON])
		{
			this._goNotice[(int)NOTICETYPE.NOTICETYPE_SUBSTORY].SetActive(true);
		}
		if (SingleTon<DataManager>.Instance.AlramNotice[(int)GlobalDefines.REDDOT.REDDOT_EVENTDUNGEON])
		{
			this._goNotice[(int)NOTICETYPE.NOTICETYPE_EVENT].SetActive(true);
		}
	}
	protected override void OnDestroy()
	{
		base.OnDestroy();
		EventManager.StopListening(this);
		EventSystem.Handler.RemoveListner(this);
	}
	private void HandlePakcetServerTime(WebResponseState obj)
	{
		W2C_SERVER_TIME w2C_SERVER_TIME = obj as W2C_SERVER_TIME;
		// Clears the wait message that OnBtnDayMode showed.
		base.ShowWaitMessage(false, false);
		Panel_DailyTraining component = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_DailyTraining")).GetComponent<Panel_DailyTraining>();
		component.SetOnback(delegate
		{
			// When the daily panel closes, the chosen daily stage is cleared.
			SingleTon<GameManager>.Instance.MapDailyStage = null;
		});
	}
	public void OnBtnMainStroyMode()
	{
		SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.LOBBY_WORLD);
		// The map state is reset before the scene changes; the game mode is set after the open UI
		// is cleared.
		SingleTon<GameManager>.Instance.MapInit();
		base.ShowScene("Scene_World");
		SingleTon<GameManager>.Instance.RemoveAllOpenUI();
		SingleTon<GameManager>.Instance.GameMode = GAME_MODE.STORY;
	}
	public void OnBtnDayMode()
	{
		base.ShowWaitMessage(true, false);
		C2WPacket.Send_C2W_SERVER_TIME(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID);
		SingleTon<GameManager>.Instance.GameMode = GAME_MODE.DAILY;
	}
	public void OnBtnExtroversionMode()
	{
		// An empty PC story stage list stops here with a message and leaves the current scene.
		if (SingleTon<DataManager>.Instance.GetPcStroyMapStage().Count == 0)
		{
			base.ShowMessage(Localization.Get("477"), GlobalDefines.MessageType.OK, null, null);
			return;
		}
		Table_MapChapter tableMapChapter = SingleTon<DataManager>.Instance.GetTableMapChapter(1, GAME_MODE.PCSTORY);
		// If chapter 1 has no PC story row, the button does nothing.
		if (tableMapChapter != null)
		{
			SingleTon<GameManager>.Instance.MapInit();
			SingleTon<GameManager>.Instance.MapChapter = tableMapChapter;
			base.ShowScene("Scene_World");
			SingleTon<GameManager>.Instance.RemoveAllOpenUI();
			SingleTon<GameManager>.Instance.GameMode = GAME_MODE.PCSTORY;
		}
	}
	public void OnBtnEventMode()
	{
		if (this._listEventChapter.Count > 0)
		{
			SingleTon<GameManager>.Instance.GameMode = GAME_MODE.EVENT;
			// This menu is hidden rather than destroyed, so the back callback can show it again.
			base.gameObject.SetActive(false);
			Panel_EventDungeon component = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_EventDungeon")).GetComponent<Panel_EventDungeon>();
			component.SetEventDungeon(this._listEventChapter);
			component.SetCallbackBack(delegate
			{
				base.gameObject.SetActive(true);
			});
		}
	}
	public void OnBtnDailyLock()
	{
		// The research name fills the lock message; choosing yes opens the research lab preset to
		// DAILY_STAGE.
		string contents = Localization.Format("753", new object[]
		{
			SingleTon<DataManager>.Instance.GetTableResearch(RESEARCH_RESULT.DAILY_STAGE).Research_Name
		});
		base.ShowMessageBox(contents, string.Empty, Localization.Get("512"), GlobalDefines.MessageType.YESNO, delegate
		{
			Panel_ResearchLab component = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_ResearchLab")).GetComponent<Panel_ResearchLab>();
			component.SetResearchDefault(RESEARCH_RESULT.DAILY_STAGE);
		}, null);
	}
	public void OnEvent(Msg.Base msg)
	{
		eType type = msg.Type;
		// Only ResourceRefresh is handled, and it rebuilds the ticket label the same way Start
		// does.
		if (type != eType.ResourceRefresh)
		{
			return;
		}
		this._lblDayCount.text = Localization.Format("754", new object[]
		{
			Common.ConvertCommaNumber(SingleTon<DataManager>.Instance.TrainingTicket.ToString())
		});
	}
}
