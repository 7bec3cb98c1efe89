/*
 * A pick shows an OK message with localized text 755 only when the data manager's PC story
 * dictionary is empty.
 */
using UnityEngine;

public class RoomPCStory : PickableObject
{
    [SerializeField]
    private BoxCollider _boxCollider;

    protected override void OnPick()
    {
        //동화 스토리 활성화 후 터치액션
        if (SingleTon<DataManager>.Instance.GetPcStoryDic().Count == 0)
        {
            MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("755"), string.Empty, GlobalDefines.MessageType.OK, null, null);
        }
    }
}
