/*
 * Fills one chapter stage entry's display: SetLeaderIcon loads a character inventory texture by
 * name into the leader texture, and SetStatus sets the status text.
 */
using UnityEngine;

public class UIChapterStageFind : MonoBehaviour {

    [SerializeField]
    UISprite            _sprLeader;
    [SerializeField]
    UITexture           _texLeader;
    [SerializeField]
    UILabel             _lblStatus;

    public void SetLeaderIcon(string spriteName) {
        _texLeader.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(spriteName);
    }

    public void SetStatus(string status) {
        _lblStatus.text = status;
    }
}
