using UnityEngine;

public class UIInstantPanelWrapper : MonoSingleton<UIInstantPanelWrapper> {

	// made on its own by Instance: it belongs under the UI root
	void Awake() {
		if (transform.parent == null && UIRoot.list.Count > 0)
			transform.parent = UIRoot.list[0].transform;
	}
}
