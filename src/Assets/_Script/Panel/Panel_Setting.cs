/*
 * Settings popup that copies GameOption values onto NGUI toggles and sliders at start, then writes
 * each user change back to GameOption and calls SaveSetting. Each option uses an array of toggles
 * whose positions match the private enums, so a stored byte or bool is turned into an array index.
 * For bool options, ON is at index 0 and OFF at index 1. The tab chosen in OnBtnClickTab decides
 * which group OnBtnDefault resets. Account buttons either link a device login to Google, with
 * OnEvent refreshing the label on GoogleBindSuccess, or clear the account and load the title
 * scene.
 */
using EventSystem;
using Msg = EventSystem.Msg;
using System;
using UnityEngine;

/// <summary>
/// 설정창
/// </summary>
public class Panel_Setting : Panel_Base, Listener
{
    /// <summary>
    /// GameOption.BattleSpeed holds one of these byte values and is used directly as an index into
    /// _toggleBattleSpeed, so that array's inspector order must be x0.5, x1, x2, x3.
    /// </summary>
    private enum BATTLESPEED : byte
    {
        BATTLESPEED_X05 = 0,
        BATTLESPEED_X1 = 1,
        BATTLESPEED_x2 = 2,
        BATTLESPEED_x3 = 3,
    }
    /// <summary>
    /// Same scheme as BATTLESPEED: GameOption.TextSpeed holds 0 to 2 and indexes _toggleTextSpeed
    /// directly.
    /// </summary>
    private enum TEXTSPEED : byte
    {
        TEXTSPEED_SLOW = 0,
        TEXTSPEED_NORMAL = 1,
        TEXTSPEED_FAST = 2,
    }
    /// <summary>
    /// This enum and the two-value enums after it map a bool option onto a pair of toggles. True
    /// selects index 0 and false selects index 1, so each pair must be laid out ON then OFF.
    /// </summary>
    private enum STORYREVIEW : byte
    {
        STORYREVIEW_ON = 0,
        STORYREVIEW_OFF = 1,
    }
    private enum MISSIONCOMPELTE : byte
    {
        MISSIONCOMPELTE_ON = 0,
        MISSIONCOMPELTE_OFF = 1,
    }
    private enum CUTINEFFECT : byte
    {
        CUTINEFFECT_ON = 0,
        CUTINEFFECT_OFF = 1,
    }
    private enum WOUNDEFFECT : byte
    {
        WOUNDEFFECT_ON = 0,
        WOUNDEFFECT_OFF = 1,
    }
    private enum BGM : byte
    {
        BGM_ON = 0,
        BGM_OFF = 1
    }
    private enum SFX : byte
    {
        SFX_ON = 0,
        SFX_OFF
    }
    private enum VOICE : byte
    {
        VOICE_ON = 0,
        VOICE_OFF
    }
    private enum NOTICEALRAM : byte
    {
        NOTICEALRAM_ON = 0,
        NOTICEALRAM_OFF,
    }
    private enum EXPLORATIONALRAM : byte
    {
        EXPLORATIONALRAM_ON = 0,
        EXPLORATIONALRAM_OFF,
    }
    private enum RESTOREALRAM : byte
    {
        RESTOREALRAM_ON = 0,
        RESTOREALRAM_OFF,
    }
    private enum RESEARCHALRAM : byte
    {
        RESEARCHALRAM_ON = 0,
        RESEARCHALRAM_OFF,
    }
    /// <summary>
    /// Position of each tab object in _Tabs, since OnBtnClickTab turns an array position into this
    /// type. TAB_ACCOUNT and TAB_COUPON have no reset branch in OnBtnDefault.
    /// </summary>
    public enum TABTYPE : byte
    {
        TAB_GAMEOPTION = 0,
        TAB_SOUND,
        TAB_ALRAM,
        TAB_ACCOUNT,
        TAB_COUPON,
        TAB_MAX,
    }

    /// <summary>
    /// Each toggle array holds one toggle per value of the matching enum, in enum order. The
    /// handlers below read the value of fixed indices.
    /// </summary>
    [SerializeField]
    UIToggle[]  _toggleBattleSpeed; 
    [SerializeField]
    UIToggle[]  _toggleTextSpeed;   
    [SerializeField]
    UIToggle[]  _toggleStoryView;   
    [SerializeField]
    UIToggle[]  _toggleMission;
    [SerializeField]
    UIToggle[]  _toggleCutin;       
    [SerializeField]
    UIToggle[]  _toggleWound;
    [SerializeField]
    UIToggle[]  _toggleBgm;
    [SerializeField]
    UIToggle[]  _toggleSfx;
    [SerializeField]
    UIToggle[]  _toggleVoice;
    [SerializeField]
    UIToggle[]  _toggleNoticeAlram;
    [SerializeField]
    UIToggle[]  _toggleExplorationalram;
    [SerializeField]
    UIToggle[]  _toggleRestorealram;
    [SerializeField]
    UIToggle[]  _toggleResearchalram;
    /// <summary>
    /// Volume sliders. The OnBtn*Volume handlers copy their value into GameOption, and the on/off
    /// toggle handlers move them to 0 or 1.
    /// </summary>
    [SerializeField]
    UISlider    _sliderBgm;
    [SerializeField]
    UISlider    _sliderSfx;
    [SerializeField]
    UISlider    _sliderVoice;
    [SerializeField]
    UILabel     _lblGoogle;
    [SerializeField]
    GameObject  _goLogout;
    /// <summary>
    /// Every label in this array is given the same account WID in Start.
    /// </summary>
    [SerializeField]
    UILabel[]   _lblUID;
    /// <summary>
    /// OnBtnClickTab matches the clicked object against these objects by name, and a match's array
    /// position becomes the TABTYPE.
    /// </summary>
    [SerializeField]
    GameObject[] _Tabs;
    /// <summary>
    /// Help popup. It is hidden in Start, filled and placed by OnBtnSettingInfoOpen, and hidden
    /// again by OnBtnSettingInfoClose.
    /// </summary>
    [SerializeField]
    GameObject  _goSettingInfo;
    [SerializeField]
    UILabel     _lblSettingInfo;
    /// <summary>
    /// Current tab. It keeps its default value TAB_GAMEOPTION until a tab is clicked.
    /// </summary>
    TABTYPE     _eTabType;

    public override void Start()
    {
        base.Start();
        
        Show(true, false, false);

        KeyListener.GetClass().AddPopupObj(this.gameObject);

        // A Google login shows the player's email plus localized text 797 and activates the logout
        // object. Any other auth type shows text 711 and leaves the logout object as it is in the
        // scene.
        if (SingleTon<DataManager>.Instance.mAuthType == GlobalDefines.AUTH_TYPE.GOOGLE)
        {
            _lblGoogle.text = SingleTon<GPGManager>.Instance.Player.Email + " " + Localization.Get("797");
            _goLogout.SetActive(true);
        }
        else
        {
            _lblGoogle.text = Localization.Get("711");
        }

        foreach (var label in _lblUID)
        {
            label.text = SingleTon<DataManager>.Instance.WID.ToString();
        }

        // The stored byte picks the toggle directly, so BattleSpeed 2 checks
        // _toggleBattleSpeed[2], the x2 entry. The false second argument is NGUI's notify flag, so
        // change callbacks are not run while loading.
        _toggleBattleSpeed[GameOption.BattleSpeed].Set(true, false);
        _toggleTextSpeed[GameOption.TextSpeed].Set(true, false);
        // The bool becomes an index: StoryReview true checks index 0 (ON), and false checks index
        // 1 (OFF).
        _toggleStoryView[GameOption.StoryReview ? (int)STORYREVIEW.STORYREVIEW_ON : (int)STORYREVIEW.STORYREVIEW_OFF].Set(true, false);
        _toggleMission[GameOption.MissionComplete ? (int)MISSIONCOMPELTE.MISSIONCOMPELTE_ON : (int)MISSIONCOMPELTE.MISSIONCOMPELTE_OFF].Set(true, false); ;
        _toggleCutin[GameOption.CutinEffect ? (int)CUTINEFFECT.CUTINEFFECT_ON : (int)CUTINEFFECT.CUTINEFFECT_OFF].Set(true, false);
        _toggleWound[GameOption.WoundEffect ? (int)WOUNDEFFECT.WOUNDEFFECT_ON : (int)WOUNDEFFECT.WOUNDEFFECT_OFF].Set(true, false);

        // Only the ON toggle is set, and it is checked only when the stored volume is exactly 1.0,
        // so a partial volume such as 0.5 leaves it unchecked. These three calls pass true as the
        // notify flag, unlike the calls above.
        _toggleBgm[(int)BGM.BGM_ON].Set(GameOption.BgmVolume == 1.0f, true);
        _toggleSfx[(int)SFX.SFX_ON].Set(GameOption.SfxVolume == 1.0f, true);
        _toggleVoice[(int)VOICE.VOICE_ON].Set(GameOption.VoiceVolume == 1.0f, true);

        _toggleNoticeAlram[GameOption.NoticeAlram ? (int)NOTICEALRAM.NOTICEALRAM_ON : (int)NOTICEALRAM.NOTICEALRAM_OFF].Set(true, false);
        _toggleExplorationalram[GameOption.ExplorationAlram ? (int)EXPLORATIONALRAM.EXPLORATIONALRAM_ON : (int)EXPLORATIONALRAM.EXPLORATIONALRAM_OFF].Set(true, false);
        _toggleRestorealram[GameOption.RestoreAlram ? (int)RESTOREALRAM.RESTOREALRAM_ON : (int)RESTOREALRAM.RESTOREALRAM_OFF].Set(true, false);
        _toggleResearchalram[GameOption.ResearchAlram ? (int)RESEARCHALRAM.RESEARCHALRAM_ON : (int)RESEARCHALRAM.RESEARCHALRAM_OFF].Set(true, false);

        // The sliders are loaded from the stored volumes after the toggles have been set.
        _sliderBgm.SetIgnoreStarted(GameOption.BgmVolume, true);
        _sliderSfx.SetIgnoreStarted(GameOption.SfxVolume, true);
        _sliderVoice.SetIgnoreStarted(GameOption.VoiceVolume, true);

        _goSettingInfo.SetActive(false);

        // Paired with RemoveListner in OnDestroy. This registration lets OnEvent refresh the
        // Google label.
        EventSystem.Handler.RegListner(this, EventSystem.eType.GoogleBindSuccess);
    }
    /// <summary>
    /// 객체 파괴시 처리
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Undoes the listener registration made in Start.
        EventSystem.Handler.RemoveListner(this);
    }
    /// <summary>
    /// 탭 클릭 처리
    /// </summary>
    /// <param name="go"></param>
    public void OnBtnClickTab(GameObject go)
    {
        var tabType = _eTabType;

        // Linear search by object name, where the matching position becomes the tab. For example,
        // clicking the object named like _Tabs[2] selects TAB_ALRAM. If no name matches, the
        // current tab is kept.
        for (var i = 0; i < _Tabs.Length; ++i)
        {
            var tab = _Tabs[i];
            if (tab.name == go.name)
            {
                _eTabType = (TABTYPE)i;
                break;
            }
        }
    }
    /// <summary>
    /// 초기화
    /// </summary>
    public void OnBtnDefault()
    {
        // Resets only the group for the current tab. The defaults are x0.5 battle speed, normal
        // text speed, story review off and every other option on. Toggles are set with notify
        // true, and this method writes nothing to GameOption itself.
        if (_eTabType == TABTYPE.TAB_GAMEOPTION)
        {
            _toggleBattleSpeed[(int)BATTLESPEED.BATTLESPEED_X05].Set(true, true);
            _toggleTextSpeed[(int)TEXTSPEED.TEXTSPEED_NORMAL].Set(true, true);
            _toggleStoryView[(int)STORYREVIEW.STORYREVIEW_OFF].Set(true, true);
            _toggleMission[(int)MISSIONCOMPELTE.MISSIONCOMPELTE_ON].Set(true, true);
            _toggleCutin[(int)CUTINEFFECT.CUTINEFFECT_ON].Set(true, true);
            _toggleWound[(int)WOUNDEFFECT.WOUNDEFFECT_ON].Set(true, true);
        }
        else if (_eTabType == TABTYPE.TAB_SOUND)
        {
            _toggleBgm[(int)BGM.BGM_ON].Set(true, true);
            _toggleSfx[(int)SFX.SFX_ON].Set(true, true);
            _toggleVoice[(int)VOICE.VOICE_ON].Set(true, true);
        }
        else if (_eTabType == TABTYPE.TAB_ALRAM)
        {
            _toggleNoticeAlram[(int)NOTICEALRAM.NOTICEALRAM_ON].Set(true, true);
            _toggleExplorationalram[(int)EXPLORATIONALRAM.EXPLORATIONALRAM_ON].Set(true, true);
            _toggleRestorealram[(int)RESTOREALRAM.RESTOREALRAM_ON].Set(true, true);
            _toggleResearchalram[(int)RESEARCHALRAM.RESEARCHALRAM_ON].Set(true, true);
        }
    }

    /// <summary>
    /// Checks the first toggle in the array whose startsActive flag is set, with notify true, and
    /// stops there. If no toggle has the flag, nothing changes.
    /// </summary>
    void OnToggleDefaultSet(UIToggle[] toggle)
    {
        for (int i = 0; i < toggle.Length; ++i)
        {
            if (toggle[i].startsActive)
            {
                toggle[i].Set(true, true);
                break;
            }
        }
    }
    /// <summary>
    /// 전투속도
    /// </summary>
    public void OnBtnBattleSpeed()
    {
        // The toggles are tested in enum order and the first checked one wins. Each branch stores
        // that index and broadcasts a GameSpeed message with the new byte. If none is checked,
        // BattleSpeed keeps its old value and no message is sent, but the setting is still saved.
        if (_toggleBattleSpeed[(int)BATTLESPEED.BATTLESPEED_X05].value)
        {
            GameOption.BattleSpeed = (byte)BATTLESPEED.BATTLESPEED_X05;
            Handler.Broadcast(new Msg.GameSpeed(GameOption.BattleSpeed));
        }
        else if (_toggleBattleSpeed[(int)BATTLESPEED.BATTLESPEED_X1].value)
        {
            GameOption.BattleSpeed = (byte)BATTLESPEED.BATTLESPEED_X1;
            Handler.Broadcast(new Msg.GameSpeed(GameOption.BattleSpeed));
        }
        else if (_toggleBattleSpeed[(int)BATTLESPEED.BATTLESPEED_x2].value)
        {
            GameOption.BattleSpeed = (byte)BATTLESPEED.BATTLESPEED_x2;
            Handler.Broadcast(new Msg.GameSpeed(GameOption.BattleSpeed));
        }
        else if (_toggleBattleSpeed[(int)BATTLESPEED.BATTLESPEED_x3].value)
        {
            GameOption.BattleSpeed = (byte)BATTLESPEED.BATTLESPEED_x3;
            Handler.Broadcast(new Msg.GameSpeed(GameOption.BattleSpeed));
        }

        GameOption.SaveSetting();
    }


    /// <summary>
    /// 텍스트 속도
    /// </summary>
    public void OnBtnTextSpeed()
    {
        // Uses the same first-checked-wins order as battle speed, with no broadcast. If no toggle
        // is checked, the old value is kept and still saved.
        if (_toggleTextSpeed[(int)TEXTSPEED.TEXTSPEED_SLOW].value)
        {
            GameOption.TextSpeed = (byte)TEXTSPEED.TEXTSPEED_SLOW;
        }
        else if (_toggleTextSpeed[(int)TEXTSPEED.TEXTSPEED_NORMAL].value)
        {
            GameOption.TextSpeed = (byte)TEXTSPEED.TEXTSPEED_NORMAL;
        }
        else if (_toggleTextSpeed[(int)TEXTSPEED.TEXTSPEED_FAST].value)
        {
            GameOption.TextSpeed = (byte)TEXTSPEED.TEXTSPEED_FAST;
        }

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 스토리 다시보기
    /// </summary>
    public void OnBtnStoryReview()
    {
        // The bool comes from the ON toggle alone; the OFF toggle of the pair is never read here.
        GameOption.StoryReview = _toggleStoryView[(int)STORYREVIEW.STORYREVIEW_ON].value;

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 미션 진행/완료 팝업 표시
    /// </summary>
    public void OnBtnMission()
    {
        GameOption.MissionComplete = _toggleMission[(int)MISSIONCOMPELTE.MISSIONCOMPELTE_ON].value;

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 대화창 컷인 효과 표시
    /// </summary>
    public void OnBtnCutin()
    {
        GameOption.CutinEffect = _toggleCutin[(int)CUTINEFFECT.CUTINEFFECT_ON].value;

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 전투 장면 부상/노멀
    /// </summary>
    public void OnBtnWound()
    {
        GameOption.WoundEffect = _toggleWound[(int)WOUNDEFFECT.WOUNDEFFECT_ON].value;

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 배경음 업
    /// </summary>
    public void OnBtnBgmUp()
    {
        // Steps the slider by 0.01 with notify true, so 0.50 becomes 0.51. Nothing is written to
        // GameOption in this method.
        _sliderBgm.Set(_sliderBgm.value + 0.01f, true);
    }
    /// <summary>
    /// 배경음 다운
    /// </summary>
    public void OnBtnBgmDown()
    {
        _sliderBgm.Set(_sliderBgm.value - 0.01f, true);
    }
    /// <summary>
    /// 효과음 업
    /// </summary>
    public void OnBtnSfxUp()
    {
        _sliderSfx.Set(_sliderSfx.value + 0.01f, true);
    }
    /// <summary>
    /// 효과음 다운
    /// </summary>
    public void OnBtnSfxDown()
    {
        _sliderSfx.Set(_sliderSfx.value - 0.01f, true);
    }
    /// <summary>
    /// 음성 업
    /// </summary>
    public void OnBtnVoiceUp()
    {
        _sliderVoice.Set(_sliderVoice.value + 0.01f, true);
    }
    /// <summary>
    /// 음성 다운
    /// </summary>
    public void OnBtnVoiceDown()
    {
        _sliderVoice.Set(_sliderVoice.value - 0.01f, true);
    }
    /// <summary>
    /// 배경음 볼륨
    /// </summary>
    public void OnBtnBgmVolume()
    {
        // Copies the slider value into GameOption before asking the sound manager to apply the
        // music volume, then saves.
        GameOption.BgmVolume = _sliderBgm.value;
        
        GameSoundManager.Instance.ChangeMusicVolume();

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 효과음 볼륨
    /// </summary>
    public void OnBtnSfxVolume()
    {
        GameOption.SfxVolume = _sliderSfx.value;

        GameSoundManager.Instance.ChangeEffectVolume();

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 배경음 온오프
    /// </summary>
    public void OnBtnBgmVolumeToggle()
    {
        // Toggle on means full volume 1.0 and off means 0.0. No earlier level is remembered, so
        // turning it back on after a setting such as 0.3 jumps to 1.0.
        if (_toggleBgm[(int)BGM.BGM_ON].value)
        {
            GameOption.BgmVolume = 1.0f;
        }
        else
        {
            GameOption.BgmVolume = 0.0f;
        }

        // The slider is moved to match with notify true. This method does not call the sound
        // manager itself.
        _sliderBgm.Set(GameOption.BgmVolume, true);

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 효과음 온오프
    /// </summary>
    public void OnBtnSfxVolumeToggle()
    {
        if (_toggleSfx[(int)SFX.SFX_ON].value)
        {
            GameOption.SfxVolume = 1.0f;
        }
        else
        {
            GameOption.SfxVolume = 0.0f;
        }

        _sliderSfx.Set(GameOption.SfxVolume, true);

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 음성 온오프
    /// </summary>
    public void OnBtnVoiceVolumeToggle()
    {
        if (_toggleVoice[(int)VOICE.VOICE_ON].value)
        {
            GameOption.VoiceVolume = 1.0f;
        }
        else
        {
            GameOption.VoiceVolume = 0.0f;
        }

        _sliderVoice.Set(GameOption.VoiceVolume, true);

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 음성 볼륨
    /// </summary>
    public void OnBtnVoiceVolume()
    {
        GameOption.VoiceVolume = _sliderVoice.value;

        GameSoundManager.Instance.ChangeVoiceVolume();

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 공지사항 알람
    /// </summary>
    public void OnBtnNoticAlram()
    {
        // Unlike the other alarm handlers, this one also calls ChangeScribe on the notification
        // manager after the new value is saved.
        GameOption.NoticeAlram = _toggleNoticeAlram[(int)NOTICEALRAM.NOTICEALRAM_ON].value;

        GameOption.SaveSetting();

        SingleTon<NotificationManager>.Instance.ChangeScribe();
    }
    /// <summary>
    /// 탐사지시 알람
    /// </summary>
    public void OnBtnExAlram()
    {
        GameOption.ExplorationAlram = _toggleExplorationalram[(int)EXPLORATIONALRAM.EXPLORATIONALRAM_ON].value;

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 바나배터리 알람
    /// </summary>
    public void OnBtnRestoreAlram()
    {
        GameOption.RestoreAlram = _toggleRestorealram[(int)RESTOREALRAM.RESTOREALRAM_ON].value;

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 개발 알람
    /// </summary>
    public void OnBtnResearchAlram()
    {
        GameOption.ResearchAlram = _toggleResearchalram[(int)RESEARCHALRAM.RESEARCHALRAM_ON].value;

        GameOption.SaveSetting();
    }
    /// <summary>
    /// 쿠폰사용
    /// </summary>
    public void OnBtnCoupon()
    {
        // Returns without opening the coupon panel when any of the three Common inventory checks
        // returns true. The checks run in order and stop at the first true one.
        if (Common.IsCheckPcInven(this) || Common.IsCheckItemInven(this) || Common.IsCheckEtcItemInven(this))
            return;

        // Loads the Panel_Coupon prefab and adds it under the UI root.
        var obj = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_Coupon"));
        var panle = obj.GetComponent<Panel_Coupon>();
    }
    /// <summary>
    /// 통신고도
    /// </summary>
    public void OnBtnCenter()
    {
        // Shows localized text 817 with an OK button and no callback.
        ShowMessage(Localization.Get("817"),GlobalDefines.MessageType.OK,null);
    }
    /// <summary>
    /// 페이스북 연동
    /// </summary>
    public void OnBtnFacebookBind()
    {
        NoFunc();
    }
    /// <summary>
    /// 구글 연동
    /// </summary>
    public void OnBtnGoogleBind()
    {
        // The wait message is shown first on every path. This method hides it only when a
        // device-to-Google bind fails.
        MonoSingleton<SceneBase>.Instance.ShowWaitMessage(true, false, false);

        if (SingleTon<DataManager>.Instance.mAuthType == GlobalDefines.AUTH_TYPE.DEVICE)
        {
            // On success, the link packet carries the access token, WID, Google user id, auth code
            // and the value 1, and the wait message stays up. OnEvent updates the label when a
            // GoogleBindSuccess event arrives.
            SingleTon<GPGManager>.Instance.AccountGoogleBind((IsSuccess) =>
            {
                if (IsSuccess)
                {
                    LO_ClientNetwork.C2WPacket.Send_C2W_ACCOUNT_LINK(SingleTon<DataManager>.Instance.AccessToken,
                        SingleTon<DataManager>.Instance.WID, SingleTon<GPGManager>.Instance.Player.UserId, SingleTon<GPGManager>.Instance.Player.AuthCode, 1);
                }
                else
                {
                    MonoSingleton<SceneBase>.Instance.ShowWaitMessage(false, false, false);
                }
            });
        }
        else if (SingleTon<DataManager>.Instance.mAuthType == GlobalDefines.AUTH_TYPE.GOOGLE)
        {
            // Already signed in with Google: the account is cleared and the game goes back to the
            // title scene, the same steps as OnBtnLogout.
            GameOption.WaitingFast = true;

            SingleTon<DataManager>.Instance.InitAccount();

            // Both manager objects are destroyed before the title scene is loaded.
            GameObject.Destroy(SingleTon<DataManager>.Instance.gameObject);
            GameObject.Destroy(SingleTon<GameManager>.Instance.gameObject);
            UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Title");
        }

    }
    /// <summary>
    /// 로그아웃
    /// </summary>
    public void OnBtnLogout()
    {
        SingleTon<DataManager>.Instance.InitAccount();

        GameOption.WaitingFast = true;

        GameObject.Destroy(SingleTon<DataManager>.Instance.gameObject);
        GameObject.Destroy(SingleTon<GameManager>.Instance.gameObject);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Title");
    }
    /// <summary>
    /// 세팅 도움말 열기
    /// </summary>
    /// <param name="local"></param>
    public void OnBtnSettingInfoOpen(UILocalize local)
    {
        // The help text uses the localization key of the UILocalize that was clicked.
        _lblSettingInfo.text = Localization.Get(local.key);

        // Keeps the popup's x position but moves it to the clicked element's world y and sets z to
        // 0, so it lines up with the pressed row.
        _goSettingInfo.transform.position = new Vector3(_goSettingInfo.transform.position.x, local.transform.position.y, 0.0f);
        _goSettingInfo.SetActive(true);
    }
    /// <summary>
    /// 세팅 도움말 닫기
    /// </summary>
    public void OnBtnSettingInfoClose()
    {
        _goSettingInfo.SetActive(false);
    }

    /// <summary>
    /// Handles only GoogleBindSuccess, rebuilding the Google label from the player's email and text
    /// 797 the same way Start does. Other event types are ignored.
    /// </summary>
    public void OnEvent(Msg.Base msg)
    {
        var type = msg.Type;

        switch (type)
        {
            case eType.GoogleBindSuccess: {
                    var EventMsg = msg as Msg.GoogleBindSuccess;

                    _lblGoogle.text = SingleTon<GPGManager>.Instance.Player.Email + " " + Localization.Get("797");
                }
                break;
        }
    }
}
