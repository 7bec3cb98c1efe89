/*
 * Runs the lobby character's reaction to a touch: it shows a speech balloon and plays a voice line
 * chosen by the master character's favor points. Start caches the master character and the child
 * Animator. OnBtnFullBodyTouch picks a random sentence from one of four script tiers, splits it
 * into balloon lines, stops any voice still playing on this actor or on its linked
 * LobbyActorSpecialTouch, and starts the new one. It then schedules three Invoke timers: hide the
 * balloon after 5 seconds, allow the model animation again after 3 to 7 seconds, and accept
 * touches again after 1 second. The talk wrapper must be set, either in the inspector or through
 * SetLobbyActorUI, because every accepted touch activates it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LobbyActor : PickableObject
{
    [SerializeField]
    private GameObject _goTalkWrapper;

    /// <summary>
    /// True while the touch-animation cooldown runs; OnModelTouch clears it.
    /// </summary>
    private bool _bModelAni;
    private Animator _modelAnimator;
    private ClientPcInfo _masterPc;
    public Action callBackPick;

    /// <summary>
    /// Index of the sentence picked last; the same index selects the matching voice name.
    /// </summary>
    private byte _selectIndex;
    private AudioSource _goPlayingVoice;
    public AudioSource GoPlayingVoice
    {
        get { return _goPlayingVoice; }
        set { _goPlayingVoice = value; }
    }
    /// <summary>
    /// Blocks re-entry into OnBtnFullBodyTouch until InvokeVoice clears it one second later.
    /// </summary>
    private bool _talkActive = false;

    private LobbyActorSpecialTouch _childSpecialTouch;

    private void Start()
    {
        _masterPc = SingleTon<DataManager>.Instance.GetMater();
        _modelAnimator = gameObject.GetComponentInChildren<Animator>();
        Depth = 1;
    }

    public void SetChildActor(LobbyActorSpecialTouch pActor)
    {
        _childSpecialTouch = pActor;
    }

    protected override void OnPick()
    {
        base.OnPick();
        OnBtnFullBodyTouch();
    }

    public void OnBtnFullBodyTouch(string talkParam = "")
    {
        if (_talkActive) return;
        if (GameSoundManager.Instance.IsConnectVoice) return;

        if (_masterPc == null) return;
        _talkActive = true;

        Table_LobbyScript lobbyScript = SingleTon<DataManager>.Instance.GetTableLobbyScript(_masterPc.PCTable.Key);
        if (lobbyScript == null) return;

        List<string> sentences = new List<string>();
        List<string> voiceNames = new List<string>();

        // Favor tiers: 0–39 uses LobbyScript1, 40–69 uses LobbyScript2, 70–99 uses LobbyScript3,
        // and 100 or more uses LobbyScript4. For example, a ViewFavorPoint of 85 falls into the
        // second branch and uses LobbyScript3.
        if (_masterPc.ViewFavorPoint >= 40u &&
            _masterPc.ViewFavorPoint <= 69u)
        {
            sentences = lobbyScript.LobbyScript2; voiceNames = lobbyScript.LobbyScript2VoiceName;
        }
        else if (_masterPc.ViewFavorPoint >= 70u &&
            _masterPc.ViewFavorPoint <= 99u)
        {
            sentences = lobbyScript.LobbyScript3; voiceNames = lobbyScript.LobbyScript3VoiceName;
        }
        else if (_masterPc.ViewFavorPoint >= 100u)
        {
            sentences = lobbyScript.LobbyScript4; voiceNames = lobbyScript.LobbyScript4VoiceName;
        }
        else
        {
            sentences = lobbyScript.LobbyScript1; voiceNames = lobbyScript.LobbyScript1VoiceName;
        }

        _goTalkWrapper.SetActive(true);

        if (string.IsNullOrEmpty(talkParam))
        {
            // The int overload of Random.Range excludes its maximum, so with 5 sentences the index
            // is 0 to 4.
            _selectIndex = (byte)UnityEngine.Random.Range(0, sentences.Count);

            string sbValue = sentences[_selectIndex];
            // Both "&n" and ':' act as line breaks. "Hi&nThere" becomes "Hi:There" and then ["Hi",
            // "There"], and each piece is added as its own balloon line.
            sbValue = sbValue.Replace("&n", ":");
            string[] listValue = sbValue.Split(new char[] { ':' });

            MonoSingleton<Panel_Textbaloon>.Instance.ClearText();
            foreach (var strValue in listValue)
            {
                MonoSingleton<Panel_Textbaloon>.Instance.AddText(strValue);
            }

            // A voice plays only when the voice list has an entry at the same index, so sentences
            // beyond the end of a shorter voice list stay silent.
            if (_selectIndex < voiceNames.Count)
            {
                // The previous voice is stopped by destroying the GameObject that owns its
                // AudioSource.
                if (_goPlayingVoice != null)
                {
                    GameObject.Destroy(_goPlayingVoice.gameObject);
                    _goPlayingVoice = null;
                }

                // Also stops the special-touch actor's voice so the two actors don't talk over
                // each other.
                if (_childSpecialTouch != null &&
                    _childSpecialTouch.GoPlayingVoice != null)
                {
                    GameObject.Destroy(_childSpecialTouch.GoPlayingVoice.gameObject);
                    _childSpecialTouch.GoPlayingVoice = null;
                }

                // The returned AudioSource is kept so the next touch here, or on the special-touch
                // actor, can stop it.
                _goPlayingVoice = GameSoundManager.Instance.PlayVoiceLobby(_masterPc.PCTable.Key, voiceNames[_selectIndex], 1.0f, 0, true);
            }
        }
        else
        {
            // The explicit-text path shows talkParam as one line, without splitting, and plays no
            // voice.
            if (MonoSingleton<Panel_Textbaloon>.Instance != null)
            {
                MonoSingleton<Panel_Textbaloon>.Instance.ClearText();
                MonoSingleton<Panel_Textbaloon>.Instance.AddText(talkParam);
            }

        }


        // Cancelling first restarts the 5-second hide timer, so repeated touches keep the balloon
        // up longer.
        CancelInvoke("OnTalkHide");
        Invoke("OnTalkHide", 5.0f);

        // The trigger fires only after the previous random 3–7 second cooldown has ended.
        if (_bModelAni == false && _modelAnimator != null)
        {
            _modelAnimator.SetTrigger("Tep_1");

            CancelInvoke("OnModelTouch");
            Invoke("OnModelTouch", UnityEngine.Random.Range(3.0f, 7.0f));
            _bModelAni = true;
        }

        // Despite its name, InvokeVoice only clears _talkActive, reopening touches after 1 second.
        Invoke("InvokeVoice", 1.0f);
    }

    void OnTalkHide()
    {
        _goTalkWrapper.SetActive(false);
    }

    void OnModelTouch()
    {
        _bModelAni = false;
    }

    /// <summary>
    /// Assigns the wrapper and hides it at once, so the balloon starts closed.
    /// </summary>
    public void SetLobbyActorUI(GameObject goTalkWrapper)
    {
        _goTalkWrapper = goTalkWrapper;
        OnTalkHide();
    }

    private void InvokeVoice()
    {
        _talkActive = false;
    }
}
