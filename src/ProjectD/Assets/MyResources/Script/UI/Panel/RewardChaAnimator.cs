using UnityEngine;

/// <summary>
/// Sound hooks for the reward character panel; TablePC must be set before EventJoinVoice runs.
/// </summary>
public class RewardChaAnimator : MonoBehaviour
{
    #region Private Fields

    private AudioSource _audioFind;
    private Panel_RewardCha _panelRewardCha;

    #endregion

    #region Public Properties

    public Table_PC TablePC { get; set; }           // 캐릭터 성우 받아오기

    /// <summary>
    /// 탐색 사운드
    /// </summary>
    public AudioSource AudioFind { get { return _audioFind; } }

    #endregion

    #region Public Methods

    /// <summary>
    /// 참여 사운드
    /// </summary>
    public void EventJoinVoice()
    {
        GameSoundManager.Instance.PlayVoice(TablePC.Key, GlobalDefines.VOICETYPE.JOIN);
    }


    /// <summary>
    /// 일반 사운드 플레이
    /// </summary>
    /// <param name="clipName"></param>
    public void PlaySound(string clipName)
    {
        // The earlier sound's object is destroyed first, so AudioFind always refers to the latest
        // one-shot sound.
        if (_audioFind != null)
        {
            Destroy(_audioFind.gameObject);
        }

        _audioFind = GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI(clipName));
    }


    /// <summary>
    /// 계속 반복 사운드 플레이
    /// </summary>
    /// <param name="clipName"></param>
    public void PlaySoundLoop(string clipName)
    {
        // The loop keeps playing until its object is destroyed, for example by the next PlaySound.
        _audioFind = GameSoundManager.Instance.PlaySFXUI(SingleTon<ResourceManager>.Instance.LoadAudioClipUI(clipName));
        _audioFind.loop = true;
    }

    #endregion

    #region Private Mtehods

    #endregion
}
