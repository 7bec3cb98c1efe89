using UnityEngine;

public class Scene_Squad : SceneBase {
    // Use this for initialization
	public override void Start()
	{
    }
}
