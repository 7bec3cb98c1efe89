/*
 * Shows the after-loading panel, loaded from an asset bundle, under the first UI root when the
 * scene starts.
 */
using UnityEngine;

public class Scene_Loading : SceneBase
{
    [SerializeField] private int _LoadingOffset = 5;

    private void Start()
    {
        var obj = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabBundle("Panel_AfterLoading"));
        var panel = obj.GetComponent<Panel_AfterLoading>();
    }
}
