/*
 * Handles a pick on an empty formation slot. While the squad-edit tutorial runs, only the slot the
 * tutorial allows may continue. After that, the pick is refused with a message when the current
 * squad is exploring or already holds the maximum number of units. Otherwise the slot is stored in
 * GameManager and the android inventory popup opens.
 */
using UnityEngine;

public class FormationAddCharacter : PickableObject {
	[SerializeField]
	private int lineSpot;

	public int LineSpot{
		get{
			return lineSpot;
		}
	}
	
	/// <summary>
	/// Picking is possible exactly while this component is enabled.
	/// </summary>
	public override bool ActivePick ()
	{
		return enabled;
	}

	protected override void OnPick ()
	{
		if (SingleTon<TutorialManager>.Instance.IsTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT) == true)
		{
			// A slot the tutorial does not allow returns without any message, so the pick is
			// ignored during the tutorial.
			if (SingleTon<TutorialManager>.Instance.IsSquadEditEanbleAddChar(lineSpot) == true)
			{
				SingleTon<TutorialManager>.Instance.CheckEndTutorial(TUTORIAL_GUIDE_TYPE.SQUAD_EDIT);
			}
			else
			{
				return;
			}
		}

		LO_ClientNetwork.SquadInfo squad = SingleTon<DataManager>.Instance.GetCurrentSquad();
		if(SingleTon<DataManager>.Instance.IsExplorationSquad(squad.SquadIndex))
		{
			SceneBase.Instance.ShowMessage(Localization.Get("788"), string.Empty, GlobalDefines.MessageType.OK, null, null);
			return;
		}

		if (Common.GetSquadPersonCount(squad) >= GlobalDefines.Const.MAX_SQUAD_ENTER_UNIT_COUNT)
		{
			SceneBase.Instance.ShowMessageBox(Localization.Get("212"), Localization.Get("211"), GlobalDefines.MessageType.OK);
			return;
		}

		// The selected PC id is cleared and this slot is stored as a byte, so lineSpot has to lie
		// in 0–255.
		SingleTon<GameManager>.Instance.SelectPCID = 0;
		SingleTon<GameManager>.Instance.SelectPCSlot = (byte)lineSpot;

		var Android = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidInventory"));

		// The popup is registered with KeyListener only if it was created.
		if(Android != null)
			KeyListener.GetClass().AddPopupObj(Android);
	}
}
