/*
 * Serves as the shared base for scene controllers: it registers for scene-change events in Awake,
 * rebuilds saved popup panels in Start, and offers helpers that place message boxes, wait dialogs
 * and loaded panels under one instant-panel parent. A scene switch runs ShowSceneMsg, then the
 * broadcast, then OnEvent, ShowScene and CoShowScene, which loads the next scene asynchronously
 * and holds its activation until an optional exit animation has played. OnDestroy undoes the
 * registrations and resets the global time scale to 1, which SceneStageBattle changes from the
 * battle speed option.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class SceneBase : MonoSingleton<SceneBase>, EventSystem.Listener {

	[SerializeField]
	private Animator _offAnim;
	[SerializeField]
	protected GameObject panelInstant;
	[SerializeField]
	protected UITexture _background;
	[SerializeField]
	protected UITexture _foreground;
	
	protected GameObject lastPopupPanel;

	/// <summary>
	/// Only one wait dialog is kept; ShowWaitMessage destroys the previous one before it makes a
	/// new one.
	/// </summary>
	private GameObject waitMessageDialog;
	
    static MessageDialogCallBack bob;
	[SerializeField]
	private bool _isTopFx = true;
	void Awake() {
		// This registration is what lets ShowSceneMsg broadcasts reach OnEvent; OnDestroy removes
		// it again.
		EventSystem.Handler.RegListner(this, EventSystem.eType.SceneChange);
		KeyListener.GetClass().isPlaySequence = false;

		// _isTopFx defaults to true, so only a scene that serializes it as false gets a separate
		// "Top Fx" root on the UI layer, scaled 23 by 13 and holding the lobby top-layer effect
		// prefab; that root has no parent, so it is not a child of this scene object.
		if (!_isTopFx)
		{
            GameObject topFx = new GameObject("Top Fx");
            topFx.transform.localScale = new Vector3(23, 13, 1);
            topFx.layer = LayerMask.NameToLayer("UI");
            NGUITools.AddChild(topFx, SingleTon<ResourceManager>.Instance.LoadUIPrefab("loby_Top_layer_FX"));
        }
        
	}

	public virtual void Start() {
		Stack<string> listOpenUi = SingleTon<GameManager>.Instance.GetCurrentOpenUI();
		// Pops saved open-UI names until the returned stack is empty, so the most recently pushed
		// panel is rebuilt first; the names carry the "(Clone)" suffix that Unity gives
		// instantiated objects.
		while (listOpenUi.Count > 0) {
			string openUi = listOpenUi.Pop();

			GameObject tmpObj = null;
			switch (openUi) {
				case "Panel_SquadSelect(Clone)":
					// The squad panel needs the stored map stage, so it is skipped when
					// GameManager.MapStage is null.
					if (SingleTon<GameManager>.Instance.MapStage != null) {
						// 이전 스테이지 유닛 조합 창
						tmpObj = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_SquadSelect"));
						Panel_SquadSelect s = tmpObj.GetComponent<Panel_SquadSelect>();
						s.SetMapStage(SingleTon<GameManager>.Instance.MapStage);
					}
					break;
				case "Panel_GameModeMenu(Clone)":
					// 게임 플레이 방식 선택창
					tmpObj = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_GameModeMenu"));
					break;
				case "Panel_DailyTraining(Clone)":
				    // 오메가 이계 던전
					tmpObj = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_DailyTraining"));
					Panel_DailyTraining oeks = tmpObj.GetComponent<Panel_DailyTraining>();
					break;
				case "Panel_LastStory(Clone)":
					// 엘을 추모하는 석상
                    Panel_LastStory ls = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_LastStory")).GetComponent<Panel_LastStory>();
					break;
				case "Panel_PcWarehouse(Clone)":
					// PC 창고
					Panel_PcWarehouse pcw = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_PcWarehouse")).GetComponent<Panel_PcWarehouse>();
					// The warehouse panel is added to the popup list here because tmpObj stays
					// null in this case; the last-story panel reaches neither AddPopupObj call.
					KeyListener.GetClass().AddPopupObj(pcw.gameObject);
					break;
			}
			// Names that match no case leave tmpObj null and are dropped.
			if (tmpObj != null) {
				KeyListener.GetClass().AddPopupObj(tmpObj);
			}
		}
	}

	/// <summary>
	/// Uses the panelInstant field as it stands, without the fallbacks of GetInstantPanel, and
	/// remembers the new panel in lastPopupPanel.
	/// </summary>
	public GameObject LoadPanel(string panelName) {
		lastPopupPanel = NGUITools.AddChild(panelInstant, PrefabLoader.GetPrefab(panelName));
		return lastPopupPanel;
	}

	public override void OnDestroy() {
		base.OnDestroy();
		EventSystem.Handler.RemoveListner(this);
		EventManager.StopListening(this);
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Looks for the transient UI parent in order: the UIInstantPanelWrapper singleton, then an
	/// object named InstantPanelWrapper, then a new child of the first UI root with that component
	/// added; the result is cached in panelInstant. Unity's object truth test treats destroyed
	/// objects as missing, so a stale reference falls through to the next step.
	/// </summary>
	protected GameObject GetInstantPanel() {
		if (!panelInstant && MonoSingleton<UIInstantPanelWrapper>.Instance && MonoSingleton<UIInstantPanelWrapper>.Instance.gameObject) {
			panelInstant = MonoSingleton<UIInstantPanelWrapper>.Instance.gameObject;
		}
		if (!panelInstant) {
			panelInstant = GameObject.Find("InstantPanelWrapper");
		}
		if (!panelInstant) {
			panelInstant = NGUITools.AddChild(UIRoot.list[0].gameObject);
			panelInstant.AddComponent<UIInstantPanelWrapper>();
		}
		return panelInstant;
	}

    /// <summary>
    /// Full form: the caller gives the title, all three button labels and one callback per button;
    /// it returns the component rather than the GameObject.
    /// </summary>
    public Panel_MessageBox ShowMessage(string msg, string title, string yes, string no, string ok,
        GlobalDefines.MessageType msgType = GlobalDefines.MessageType.OK,
        MessageDialogCallBack eventYesCallback = null, MessageDialogCallBack eventNoCancelCallback = null, MessageDialogCallBack eventOkCallback = null)
    {
        GameObject instPanel = GetInstantPanel();

        GameObject msgObj = NGUITools.AddChild(instPanel, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox com = msgObj.GetComponent<Panel_MessageBox>();
        com.SetMessage(msg, title, yes, no, ok, msgType, eventYesCallback, eventNoCancelCallback, eventOkCallback);
        
        return com;
    }
    
    /// <summary>
    /// Short form with an empty title; the single label and the two callbacks go to the
    /// six-argument SetMessage.
    /// </summary>
    public GameObject ShowMessage(string message, string ok = "", GlobalDefines.MessageType mtype = GlobalDefines.MessageType.OK,
                                        MessageDialogCallBack eventYESOKCallback = null, MessageDialogCallBack eventNOCancelCallback = null) {
        GameObject instPanel = GetInstantPanel();

        GameObject msgObj = NGUITools.AddChild(instPanel, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox com = msgObj.GetComponent<Panel_MessageBox>();
        com.SetMessage(message, string.Empty, ok, mtype, eventYESOKCallback, eventNOCancelCallback);
        return msgObj;
    }

	public GameObject ShowMessageBox(string message, string title,
                                    GlobalDefines.MessageType mtype = GlobalDefines.MessageType.OK,
                                    MessageDialogCallBack callbackYES = null, MessageDialogCallBack callbackNO = null) {
		GameObject instPanel = GetInstantPanel();

		GameObject msgObj = NGUITools.AddChild(instPanel, PrefabLoader.GetPrefab("Panel_MessageBox"));
		Panel_MessageBox com = msgObj.GetComponent<Panel_MessageBox>();
	
		// Like the short ShowMessage, but with a title and an empty button label.
		com.SetMessage(message, title, string.Empty, mtype, callbackYES, callbackNO);
		return msgObj;
	}
    
	public GameObject ShowMessageBoxSubMsg(string message, string title, string subMsg, GlobalDefines.MessageType mtype = GlobalDefines.MessageType.OK,
        MessageDialogCallBack callbackYES = null, MessageDialogCallBack callbackNO = null) {
		GameObject instPanel = GetInstantPanel();
		GameObject msgObj = NGUITools.AddChild(instPanel, PrefabLoader.GetPrefab("Panel_MessageBox"));
		Panel_MessageBox com = msgObj.GetComponent<Panel_MessageBox>();
		com.SetMessage(message, title, string.Empty, mtype, callbackYES, callbackNO);
        // The sub message and its fixed font size of 40 are set after SetMessage has run.
        com.subMsg = subMsg;
        com.subMsgFontSize = 40;
		return msgObj;
	}
    
    public Panel_MessageBox ShowLackMessage(string message, string title, string yes, Table_ItemConsumable item, int itemCount,
        MessageDialogCallBack eventYESOKCallback = null, MessageDialogCallBack eventNOCancelCallback = null) {
        GameObject instPanel = GetInstantPanel();

        GameObject msgObj = NGUITools.AddChild(instPanel, PrefabLoader.GetPrefab("Panel_MessageBox"));
        Panel_MessageBox com = msgObj.GetComponent<Panel_MessageBox>();
        // Passes the consumable item and its count to SetMessage, with the message type fixed to
        // OK.
        com.SetMessage(message, title, yes, item, itemCount, eventYESOKCallback, GlobalDefines.MessageType.OK, eventNOCancelCallback);
        return com;
    }

    protected void ShowGotoLoading(string message) {
		// YES loads Scene_Loading directly through SceneManager, skipping the wait dialog and exit
		// animation of ShowScene; NO has no callback.
		ShowMessage(message, string.Empty, GlobalDefines.MessageType.YESNO,
			() => {
				SceneManager.LoadScene("Scene_Loading");
			}, null);
	}

	/// <summary>
	/// With show true, any existing wait dialog is replaced and the new one is returned; with show
	/// false, it is destroyed and null is returned. notUseSequence leaves
	/// KeyListener.isPlaySequence untouched in both directions, so showing with true and hiding
	/// with false clears a flag that was never set.
	/// </summary>
	public GameObject ShowWaitMessage(bool show = true, bool HideIndicator = false, bool notUseSequence = false) {		
        if (show) {
			if (waitMessageDialog) {
				Destroy(waitMessageDialog);
			}
			waitMessageDialog = NGUITools.AddChild(GetInstantPanel(),
				PrefabLoader.GetPrefab("Panel_Wait"));
		    if (HideIndicator)
		    {
		        Panel_Wait wmd = waitMessageDialog.GetComponent<Panel_Wait>();
		        wmd.HideIndicator();
		    }
		    if (!notUseSequence) {
		        KeyListener.GetClass().isPlaySequence = true;
		    }
			return waitMessageDialog;
		} else {
			if (waitMessageDialog) {
				Destroy(waitMessageDialog);
			}
            if (!notUseSequence) {
                KeyListener.GetClass().isPlaySequence = false;
            }
        }
        return null;
	}

	// 코루틴으로 씬을 전송한다.
	public Coroutine ShowScene(string sceneName) {
		// A null or empty name starts nothing and returns null.
		if (!string.IsNullOrEmpty(sceneName)) {
			return StartCoroutine(CoShowScene(sceneName));
		}

		return null;
	}

	// 기본적인 씬 전송만 한다.
	public void SceneChange(string sceneName) {
		// Loads synchronously, with no wait dialog, exit animation, history entry or
		// CurrentSceneName update.
		SceneManager.LoadScene(sceneName);
	}
    
	// 씬 전송 메시지를 중계 한다.
	public void ShowSceneMsg(string sceneName) {
	    // Goes through the event system so that OnEvent on every registered listener handles it;
	    // isHistory false makes OnEvent push the current scene name onto KeyListener's scene list
	    // first.
	    EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange(sceneName, false));
	}

	protected IEnumerator CoShowScene(string sceneName, bool showWaitMessage = true) {
		if (showWaitMessage) {
			ShowWaitMessage(true);
		}

		SingleTon<GameManager>.Instance.asyncSceneChange = SceneManager.LoadSceneAsync(sceneName);
		// The async load is stored on GameManager and kept from activating, so the old scene stays
		// on screen while the exit animation plays.
		SingleTon<GameManager>.Instance.asyncSceneChange.allowSceneActivation = false;

		// The "off" trigger and the 0.06 second wait are skipped when no animator is assigned or a
		// tutorial is running, and activation is then allowed at once.
		if (_offAnim != null && !SingleTon<TutorialManager>.Instance.IsTutorial()) {
			_offAnim.SetTrigger("off");
			yield return new WaitForSeconds(0.06f);
		}
		
		SingleTon<GameManager>.Instance.asyncSceneChange.allowSceneActivation = true;

		// Yielding the operation keeps the coroutine alive until loading finishes; the wait dialog
		// is not hidden here.
		yield return SingleTon<GameManager>.Instance.asyncSceneChange;
	}

	public virtual void OnEvent(EventSystem.Msg.Base msg) {
		EventSystem.eType nType = msg.Type;
		switch (nType) {
			case EventSystem.eType.SceneChange:
				EventSystem.Msg.SceneChange rdata = msg as EventSystem.Msg.SceneChange;

				if (!string.IsNullOrEmpty(rdata.sceneName)) {
                    if (!rdata.isHistory) {
                        KeyListener.GetClass().AddSceneObj(SceneManager.GetActiveScene().name);
                    }
					ShowScene(rdata.sceneName);
					// CurrentSceneName is set as soon as the coroutine starts, before the new
					// scene has loaded.
					SingleTon<GameManager>.Instance.CurrentSceneName = rdata.sceneName;
				}
				break;
		}
	}
	/// <summary>
	/// Background and foreground use different ResourceManager loaders: LoadNoveBgTexture here and
	/// LoadTexture in SetFG.
	/// </summary>
	public void SetBG(string bgName) {
		_background.mainTexture = SingleTon<ResourceManager>.Instance.LoadNoveBgTexture(bgName);
	}
	public UITexture GetBG() {
		return _background;
	}
	
	public void SetBGActive(bool b) {
		_background.gameObject.SetActive(b);
	}
	
	public void SetFG(string bgName) {
		_foreground.mainTexture = SingleTon<ResourceManager>.Instance.LoadTexture(bgName);
	}
	public UITexture GetFG() {
		return _foreground;
	}
	
	public void SetFGActive(bool b) {
		_foreground.gameObject.SetActive(b);
	}
}
