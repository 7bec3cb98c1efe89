using UnityEngine;

// the hit effect handed to the animation event EventHitFxParam
public class FxParam : MonoBehaviour
{
    /// <summary>
    /// The field name is spelled hitEffet; renaming it drops values already saved in scenes and
    /// prefabs.
    /// </summary>
    public string hitEffet;
    public float scale = 1f;
}
