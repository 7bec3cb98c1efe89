/*
 * Shows a creature's move icon and, on Remove, fires the animator's "off" trigger and destroys the
 * object after the current state's length.
 */
using UnityEngine;

public class UICreatureMove : MonoBehaviour
{
    [SerializeField]
    UITexture _texIcon;

    [SerializeField]
    Animator _animator;

    public void SetCreatureMoveTex(string name)
    {
        _texIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadTbTexture(name);
    }

    public void Remove()
    {
        _animator.SetTrigger("off");

        GameObject.Destroy(gameObject, _animator.GetCurrentAnimatorStateInfo(0).length);
    }
}
