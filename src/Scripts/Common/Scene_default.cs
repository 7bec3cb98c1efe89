using UnityEngine;

/// <summary>
/// Start is empty; this component adds no behaviour to its scene.
/// </summary>
public class Scene_default : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
}
