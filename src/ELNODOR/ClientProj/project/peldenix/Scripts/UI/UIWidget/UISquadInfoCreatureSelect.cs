/*
 * Pops up a per-character squad menu anchored over a formation character and reports the chosen
 * entry through a callback. A caller sets the character with one of the SetCreatureSelect
 * overloads, which decide from HP and the PC's restore slot which menu objects show. The first
 * overload also fills a two-character picker from pickable objects. Start pins the popup at the
 * character's anchor and starts a per-frame input poll. The poll closes the popup on a mouse
 * release in the editor or a completed touch on device. Most button handlers fire the callback at
 * most once and then destroy the popup.
 */
using LO_ClientNetwork;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISquadInfoCreatureSelect : MonoBehaviour
{
	public enum SQUADINFOSELECT
	{
		POS,
		CHANGE,
		RECOVERY,
		RECOVERYFINISH,
		RECOVERYFINISHITEM,
		REMOVE,
	}

	[SerializeField]
	private GlobalDefines.eCreatureSpecialPositionType _spPosType;

	[SerializeField]
	private GameObject[] _goMenu;

	[SerializeField]
	private GameObject _goBotUser;

	[SerializeField]
	private UISprite[] _sprPcIcon;

	[SerializeField]
	private UILabel[] _lblPcName;

	private FormationCharacter _creature;
	public FormationCharacter creature
	{
		get
		{
			return this._creature;
		}
		set
		{
			this._creature = value;
		}
	}
	private Transform mTrans;

	private List<FormationCharacterPick> _listPick = new List<FormationCharacterPick>();
	private PCRestoreSlotInfo _pcRestoreSlotInfo;

	/// <summary>
	/// Set only by the first SetCreatureSelect overload and cleared after one call, so each
	/// assignment reports at most one menu choice.
	/// </summary>
	private Action<GlobalDefines.SQUADINFOMENU> callbackOK;

	private void Start()
	{
		this.mTrans = base.transform;
		// Start dereferences creature, so SetCreatureSelect or the creature setter must run before
		// the popup's first frame.
		Common.SetViewPointMainCam(this.creature.GetSpecialPos(this._spPosType), this.mTrans);
		Vector3 localPosition = this.mTrans.localPosition;
		this.mTrans.localPosition = localPosition;
		base.StartCoroutine(this.UpdateEx());
	}

	private IEnumerator UpdateEx()
	{
		// The first poll happens at the end of the frame Start runs in. After that, ProcBase runs
		// once per frame until the object is destroyed, which also stops this coroutine.
		yield return new WaitForEndOfFrame();
		while (true)
		{
			this.ProcBase();
			yield return null;
		}
	}

	private void ProcBase()
	{
		// Mouse input is polled only in the editor, and builds read touches instead.
		if (Application.isEditor)
		{
			this.ProcessMouse();
		}
		else
		{
			this.ProcessTouch();
		}
	}

	private bool _touchBegin;
	private void ProcessMouse()
	{
		// Any left-button release closes the popup.
		if (Input.GetMouseButtonUp(0))
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	private void ProcessTouch()
	{
		for (int i = 0; i < Input.touches.Length; i++)
		{
			Touch touch = Input.touches[i];
			// A touch must begin while this popup is polling, so lifting a finger that was already
			// down when the popup opened does not close it.
			if (touch.phase == TouchPhase.Began)
			{
				this._touchBegin = true;
			}
			else if (touch.phase == TouchPhase.Ended && this._touchBegin)
			{
				UnityEngine.Object.Destroy(base.gameObject);
				return;
			}
		}
	}

	private void OnDestroy()
	{
		EventManager.StopListening(this);
	}

	public PCRestoreSlotInfo GetRestoreSlot()
	{
		return this._pcRestoreSlotInfo;
	}

	public void SetCreatureSelect(FormationCharacter creture, List<PickableObject> listPick, Action<GlobalDefines.SQUADINFOMENU> callbackOK)
	{
		this._creature = creture;

		this.callbackOK = callbackOK;

		MonoSingleton<BattleManager>.Instance.SelectChangeCharacter = null;
		Array.ForEach<GameObject>(this._goMenu, delegate(GameObject g)
		{
			g.SetActive(true);
		});
		// All menu objects start visible, then indices 2, 3 and 4 are hidden and at most one of
		// them is shown again below. At full HP all three stay hidden.
		this._goMenu[3].SetActive(false);
		this._goMenu[4].SetActive(false);
		this._goMenu[2].SetActive(false);
		if (creture.ClientPcInfo.HP < creture.ClientPcInfo.MaxHP)
		{
			// Only a character with HP below MaxHP looks up a restore slot, and the result is kept
			// for GetRestoreSlot. With no slot, index 2 is shown.
			this._pcRestoreSlotInfo = SingleTon<DataManager>.Instance.GetRecoverySlotInfo(creture.ClientPcInfo.PCId);

			if (this._pcRestoreSlotInfo != null)
			{
				// An ExpireDate at or before the DB timestamp shows index 3, and a later one shows
				// index 4. For example, ExpireDate 1000 with timestamp 1200 selects index 3.
				if ((ulong)this._pcRestoreSlotInfo.ExpireDate <= SingleTon<DataManager>.Instance.GetDBTimestamp())
				{
					this._goMenu[3].SetActive(true);
				}
				else
				{
					this._goMenu[4].SetActive(true);
				}

			}
			else
			{
				this._goMenu[2].SetActive(true);
			}
		}
		this._listPick.Clear();
		if (listPick == null)
		{
			this._goBotUser.SetActive(false);
		}
		else
		{
			// Only FormationCharacterPick entries are kept. For example, three pickables of which
			// one is another type leave two, which is enough to fill the picker.
			foreach (PickableObject current in listPick)
			{
				FormationCharacterPick formationCharacterPick = current as FormationCharacterPick;
				if (formationCharacterPick != null)
				{
					this._listPick.Add(formationCharacterPick);
				}
			}
			// Fewer than two kept picks hide the picker. Otherwise only the first two fill the
			// name and icon slots, so _lblPcName and _sprPcIcon need at least two entries each.
			if (this._listPick.Count <= 1)
			{
				this._goBotUser.SetActive(false);
			}
			else
			{
				for (int i = 0; i < 2; i++)
				{
					FormationCharacterPick formationCharacterPick2 = this._listPick[i];
					this._lblPcName[i].text = formationCharacterPick2.GetClientPc().PCTable.Name;
					this._sprPcIcon[i].spriteName = formationCharacterPick2.GetClientPc().PCTable.PCInvenIconID;
				}
			}
		}
	}

	/// <summary>
	/// Shows every menu object, hides the picker and leaves callbackOK unchanged, so buttons report
	/// a choice only if a callback was set earlier.
	/// </summary>
	public void SetCreatureSelect(FormationCharacter creture)
	{
		this._creature = creture;
		MonoSingleton<BattleManager>.Instance.SelectChangeCharacter = null;
		Array.ForEach<GameObject>(this._goMenu, delegate(GameObject g)
		{
			g.SetActive(true);
		});
		this._goBotUser.SetActive(false);
	}

	public void OnBtnMoveSquadPos()
	{
		// During a tutorial this button does nothing and the popup stays open.
		if (SingleTon<TutorialManager>.Instance.IsTutorial())
		{
			return;
		}

		// Clearing the callback after its call stops a second press from reporting again before
		// the deferred Destroy takes effect.
		if (callbackOK != null)
		{
			callbackOK(GlobalDefines.SQUADINFOMENU.SQUADPC_POSMOVE);
			callbackOK = null;
		}

		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnBtnSquadRemove()
	{
		if (SingleTon<TutorialManager>.Instance.IsTutorial())
		{
			return;
		}

		if (callbackOK != null)
		{
			callbackOK(GlobalDefines.SQUADINFOMENU.SQUADPC_REMOVE);
			callbackOK = null;
		}

		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnBtnSquadPcSelect1()
	{
		if (callbackOK != null)
		{
			callbackOK(GlobalDefines.SQUADINFOMENU.SQUADPC_SELECT1);
			callbackOK = null;
		}

		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnBtnSquadPcRecovery()
	{
		if (callbackOK != null)
		{
			callbackOK(GlobalDefines.SQUADINFOMENU.SQUADPC_RECOVERY);
			callbackOK = null;
		}

		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnBtnSquadPcRecoveryFinish()
	{
		if (callbackOK != null)
		{
			callbackOK(GlobalDefines.SQUADINFOMENU.SQUADPC_RECOVERYFINISH);
			callbackOK = null;
		}

		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnBtnSquadPcRecoveryFinishItem()
	{
		if (callbackOK != null)
		{
			callbackOK(GlobalDefines.SQUADINFOMENU.SQUADPC_RECOVERYFINISHITEM);
			callbackOK = null;
		}

		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnBtnSquadPcSelect2()
	{
		if (callbackOK != null)
		{
			callbackOK(GlobalDefines.SQUADINFOMENU.SQUADPC_SELECT2);
			callbackOK = null;
		}

		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnBtnSquadChange()
	{
		if (SingleTon<TutorialManager>.Instance.IsTutorial())
		{
			return;
		}
		// A PC on exploration only gets a message. Otherwise its ID and squad slot are stored on
		// GameManager, and the inventory panel opens under the first UIRoot and is registered with
		// KeyListener as a popup. This popup is not destroyed here.
		if (SingleTon<DataManager>.Instance.IsExploration(this._creature.ClientPcInfo.PCId))
		{
			MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("652"), string.Empty, GlobalDefines.MessageType.OK, null, null);
			return;
		}
		SingleTon<GameManager>.Instance.SelectPCID = this._creature.ClientPcInfo.PCId;
		SingleTon<GameManager>.Instance.SelectPCSlot = (byte)Common.GetSquadSlotNumber(SingleTon<DataManager>.Instance.GetCurrentSquad(), this._creature.ClientPcInfo.PCId);
		GameObject gameObject = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidInventory"));
		if (gameObject != null)
		{
			KeyListener.GetClass().AddPopupObj(gameObject);
		}
	}

	public FormationCharacterPick GeFormationCharacter(int index)
	{
		// Returns null for an index at or past the number of kept picks.
		if (this._listPick.Count > index)
		{
			return this._listPick[index];
		}
		return null;
	}
}
