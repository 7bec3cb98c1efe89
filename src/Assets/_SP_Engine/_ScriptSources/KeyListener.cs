/*
 * Tracks open popup objects and visited scene names in two stacks, and turns an Escape key release
 * into a back action. If any live popup is open, the back action closes the topmost one; otherwise
 * it returns to the previous scene. GetClass is the shared entry point: it finds an existing
 * instance or creates one that is kept across scene loads. AddSceneObj pushes scene names, hands
 * any still-open popups to GameManager and empties the popup stack. The back methods pop scene
 * names and skip entries equal to the active scene, and while isPlaySequence is set, Escape
 * handling and popup deletion do nothing.
 */
using EventSystem;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class KeyListener : MonoBehaviour
{
	/// <summary>
	/// Cached instance; OnDestroy clears it, so the next GetClass call searches again.
	/// </summary>
	private static KeyListener s_instance;

	/// <summary>
	/// Popups are pushed by AddPopupObj without duplicates and removed from the top; entries can
	/// turn into Unity-null after their GameObject is destroyed elsewhere.
	/// </summary>
	public Stack<GameObject> listOpenObj = new Stack<GameObject>();
	/// <summary>
	/// Scene history; unlike popups, the same name can be pushed more than once.
	/// </summary>
	public Stack<string> listSceneObj = new Stack<string>();

	/// <summary>
	/// Set true just before the battle pull-back in Call_BackBtnAction; nothing in this class sets
	/// it back to false.
	/// </summary>
	private bool _isPlaySequence;

	public bool isPlaySequence
	{
		get
		{
			return _isPlaySequence;
		}
		set
		{
			_isPlaySequence = value;
		}
	}

	private void OnDestroy()
	{
		s_instance = null;
	}

	/// <summary>
	/// Resolves in three steps: the cached field, then any KeyListener already in the loaded
	/// scenes, then a new "KeyListener" GameObject marked DontDestroyOnLoad.
	/// </summary>
	public static KeyListener GetClass()
	{
		if (s_instance == null)
		{
			s_instance = FindObjectOfType(typeof(KeyListener)) as KeyListener;
		}
		if (s_instance == null)
		{
			GameObject gameObject = new GameObject("KeyListener");
			s_instance = (gameObject.AddComponent(typeof(KeyListener)) as KeyListener);
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
		return s_instance;
	}

	public void Init()
	{
	}

	/// <summary>
	/// A live popup always wins and is closed first; only when none is open does the scene history
	/// or the current scene type decide what Back does.
	/// </summary>
	public void Call_BackBtnAction()
	{
		if (!isBaseCondition())
		{
			DeletePopupObj();
			return;
		}
		string sceneName = string.Empty;
		if (SingleTon<GameManager>.Instance.CurrentSceneType != GlobalDefines.eSceneType.BATTLESTAGE && listSceneObj.Count > 0)
		{
			// Pops until the name differs from the active scene or the stack runs out, which
			// yields an empty string. Example: top-down Shop, Shop, Lobby with Shop active pops
			// twice and ends on Lobby. This pop is skipped in battle stages, so their history
			// stays intact.
			for (sceneName = listSceneObj.Pop(); string.Equals(sceneName, SceneManager.GetActiveScene().name); sceneName = ((listSceneObj.Count > 0) ? listSceneObj.Pop() : string.Empty))
			{
			}
		}
		switch (SingleTon<GameManager>.Instance.CurrentSceneType)
		{
		case GlobalDefines.eSceneType.LOBBY:
			// In the lobby, any name popped above is discarded and Back only offers a yes/no quit
			// dialog.
			MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("109"), string.Empty, GlobalDefines.MessageType.YESNO, delegate
			{
				Application.Quit();
			});
			return;
		case GlobalDefines.eSceneType.BATTLESTAGE:
			// Nothing happens without history or while a battle is running; the yes callback
			// checks IsBattle again, because a battle can start while the dialog is open.
			if (listSceneObj.Count > 0)
			{
				if (MonoSingleton<BattleManager>.Instance.IsBattle)
				{
					return;
				}
				MonoSingleton<BattleManager>.Instance.ShowMessage(Localization.Get("104"), Panel_MessageDialog.MessageType.YESNO, delegate
				{
					if (!MonoSingleton<BattleManager>.Instance.IsBattle)
					{
						// Blocks further Escape presses and popup deletion while the pull-back
						// runs.
						GetClass().isPlaySequence = true;
						sceneName = listSceneObj.Pop();
						// Title and Lodging are never pull-back targets; both are mapped to the
						// lobby.
						if (string.Equals(sceneName, "Scene_Title"))
						{
							sceneName = "Scene_Lobby";
						}
						if (string.Equals(sceneName, "Scene_Lodging"))
						{
							sceneName = "Scene_Lobby";
						}
						MonoSingleton<BattleManager>.Instance.Fsm.ChangeState(GlobalDefines.eBATTLESPOTSTATE.STATEPULLBACK, sceneName);
					}
					else
					{
						// A battle has started since the dialog opened, so the client sends a
						// battle logout packet and shows a wait message instead of leaving.
						MonoSingleton<BattleManager>.Instance.AddBattleLogOut();
						MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true, false, false);
						SingleTon<GameManager>.Instance.IsSendLogout = true;
						LO_ClientNetwork.C2S_BATTLE_LOGOUT packet = new LO_ClientNetwork.C2S_BATTLE_LOGOUT();
						SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_BATTLE_LOGOUT, packet);
						MonoSingleton<BattleManager>.Instance.StopCheckConnect();
					}
				}, delegate
				{
					MonoSingleton<BattleManager>.Instance.RemoveBattleLogOut();
					Time.timeScale = MonoSingleton<BattleManager>.Instance.GameSpeed;
				});
				if (MonoSingleton<BattleManager>.Instance.IsBattle)
				{
					Time.timeScale = 0f;
				}
			}
			return;
		}
		// Scenes other than lobby, title and lodging fall back to the lobby when the history gives
		// nothing; title and lodging with no history do nothing.
		if (string.IsNullOrEmpty(sceneName) && SingleTon<GameManager>.Instance.CurrentSceneType != GlobalDefines.eSceneType.LOBBY && SingleTon<GameManager>.Instance.CurrentSceneType != GlobalDefines.eSceneType.TITLE && SingleTon<GameManager>.Instance.CurrentSceneType != GlobalDefines.eSceneType.LODGING)
		{
			sceneName = "Scene_Lobby";
		}
		if (!string.IsNullOrEmpty(sceneName))
		{
			EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange(sceneName));
		}
	}

	/// <summary>
	/// Like Call_BackBtnAction but with no confirmation dialog. When the history holds only the
	/// active scene, the names are consumed and nothing changes.
	/// </summary>
	public void Call_BackAction()
	{
		if (!isBaseCondition())
		{
			DeletePopupObj();
			return;
		}
		if (listSceneObj.Count == 0)
		{
			return;
		}
		string text = listSceneObj.Pop();
		while (string.Equals(text, SceneManager.GetActiveScene().name))
		{
			if (listSceneObj.Count == 0)
			{
				return;
			}
			text = listSceneObj.Pop();
		}
		switch (SingleTon<GameManager>.Instance.CurrentSceneType)
		{
		case GlobalDefines.eSceneType.BATTLESTAGE:
			if (string.Equals(text, "Scene_Title"))
			{
				text = "Scene_Lobby";
			}
			if (string.Equals(text, "Scene_Lodging"))
			{
				text = "Scene_Lobby";
			}
			// Battle stages load through GameManager's battle loading screen, not the SceneChange
			// broadcast.
			SingleTon<GameManager>.Instance.BattleLoadeScene(text, GlobalDefines.eBattleLoadingType.BattleOutScreen, true);
			break;
		default:
			EventSystem.Handler.Broadcast(new EventSystem.Msg.SceneChange(text));
			break;
		}
	}

	public void QuitGame()
	{
	}

	public void RemovePopupObj(GameObject obj)
	{
	}

	public void AddPopupObj(GameObject obj)
	{
		if (!listOpenObj.Contains(obj))
		{
			listOpenObj.Push(obj);
		}
	}

	/// <summary>
	/// "Scene_DialogNovel" is never recorded and leaves popups untouched. For any other scene, each
	/// remaining live popup name is passed to AddCurrentOpenUI from the top down before the scene
	/// is pushed.
	/// </summary>
	public void AddSceneObj(string obj)
	{
		if (!string.Equals(obj, "Scene_DialogNovel"))
		{
			while (listOpenObj.Count > 0)
			{
				GameObject gameObject = listOpenObj.Pop();
				if (gameObject != null)
				{
					SingleTon<GameManager>.Instance.AddCurrentOpenUI(gameObject.name);
				}
			}
			listSceneObj.Push(obj);
			listOpenObj.Clear();
		}
	}

	/// <summary>
	/// Returns an empty string rather than throwing when there is no history.
	/// </summary>
	public string GetScenePop()
	{
		if (listSceneObj.Count == 0)
		{
			return string.Empty;
		}
		return listSceneObj.Pop();
	}

	public void ClearOpenObj()
	{
		listOpenObj.Clear();
	}

	/// <summary>
	/// Removes at most one popup per call and pops past destroyed entries first. A Panel_Base gets
	/// OnEscBack with a callback that destroys it; other objects are destroyed at once.
	/// </summary>
	public void DeletePopupObj()
	{
		if (!isPlaySequence && listOpenObj.Count != 0)
		{
			GameObject gameObject = listOpenObj.Pop();
			while (gameObject == null)
			{
				if (listOpenObj.Count == 0)
				{
					break;
				}
				gameObject = listOpenObj.Pop();
			}
			if (gameObject != null)
			{
				Panel_Base component = gameObject.GetComponent<Panel_Base>();
				if (component != null)
				{
					component.OnEscBack(delegate
					{
						UnityEngine.Object.Destroy(gameObject);
						gameObject = null;
					});
				}
				else
				{
					UnityEngine.Object.Destroy(gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Unlike DeletePopupObj, it neither skips null entries nor calls OnEscBack.
	/// </summary>
	public void DeletePopupObjRight()
	{
		if (!isPlaySequence && listOpenObj.Count != 0)
		{
			GameObject gameObject = listOpenObj.Pop();
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	public void Clear()
	{
		listOpenObj.Clear();
	}

	/// <summary>
	/// Counts only live entries, so a stack that holds only destroyed popups still counts as having
	/// none open.
	/// </summary>
	public bool isBaseCondition()
	{
		return (from go in listOpenObj
			where go != null
			select go).Count() == 0;
	}

	private void Update()
	{
		// Back runs on the key release only when no Panel_Wait instance exists, no sequence is
		// playing and no tutorial is active.
		if (Input.GetKeyUp(KeyCode.Escape) && MonoSingleton<Panel_Wait>.GetInstance() == null && !isPlaySequence && !SingleTon<TutorialManager>.Instance.IsTutorial())
		{
			Call_BackBtnAction();
		}
	}
}
