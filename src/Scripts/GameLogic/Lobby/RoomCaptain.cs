/*
 * Picking the captain object resets the selected PC id to 0 and opens the android inventory panel
 * once. The panel is registered with the key listener as a popup. A PC the panel reports goes to
 * the callback given through SetCallback.
 */
using System;
using UnityEngine;

public class RoomCaptain : PickableObject
{
	private Panel_AndroidInventory _Panel_AndroidInventroy = null;
	private Action<ClientPcInfo> callback;

	[SerializeField]
	private PolyNav.PolyNav2D _nav2D;

	protected override void OnPick()
    {
		if (_Panel_AndroidInventroy == null)
		{            
			SingleTon<GameManager>.Instance.SelectPCID = 0;
			_Panel_AndroidInventroy = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AndroidInventory"))
												.GetComponent<Panel_AndroidInventory>();

			// The lambda reads the field when it runs, so a callback set later still applies.
			_Panel_AndroidInventroy.SetCaptain(pc => { callback(pc); });
            KeyListener.GetClass().AddPopupObj(_Panel_AndroidInventroy.gameObject);
		}
    }

	public void SetCallback(Action<ClientPcInfo> callback)
	{
		this.callback = callback;
	}

	// Nav을 반환합니다.
	public PolyNav.PolyNav2D GetNav2D()
	{
		return _nav2D;
	}
}
