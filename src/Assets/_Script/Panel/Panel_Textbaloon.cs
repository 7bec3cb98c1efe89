/*
 * Singleton speech-bubble list. AddText instantiates a UITextbaloon prefab under the grid and sets
 * its label, while ClearText destroys every child of the grid.
 */
using UnityEngine;

/// <summary>
/// 대화창말풍선
/// </summary>
public class Panel_Textbaloon : MonoSingleton<Panel_Textbaloon>
{
    [SerializeField]
    GameObject _goTalkWrapper;
    [SerializeField]
    UIGrid _grid;

    public GameObject GoTalkWrapper { get{ return _goTalkWrapper; } }
    public UIGrid GridWrapper { get { return _grid; } }

    /// <summary>
    /// 대사창 초기화
    /// </summary>
    public void ClearText()
    {
        NGUITools.DestroyChildren(_grid.transform);
    }
    /// <summary>
    /// 텍스트 추가
    /// </summary>
    /// <param name="talk"></param>
    public void AddText(string talk)
    {
        var baloon = NGUITools.AddChild(_grid.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UITextbaloon"));
        var lbl = baloon.GetComponent<UILabel>();

        lbl.text = talk;

        // Asks the UIGrid to lay out its children again so the new bubble is placed.
        _grid.repositionNow = true;
    }
}
