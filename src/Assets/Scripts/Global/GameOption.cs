using UnityEngine;
using GlobalDefines;

/// <summary>
/// Holds the options as static properties, so there is one copy per process whatever the singleton
/// instance. RefreshSetting loads them from PlayerPrefs, SaveSetting writes the options and
/// SaveReddot writes the three red-dot counters; nothing is persisted until one of those runs. Keys
/// are enum member names from ToString(), so renaming an OPTION_TYPE or REDDOT_SAVETYPE member
/// makes the next load miss the saved value and fall back to its default. WeekDay uses the literal
/// key "WeekDay" and is stored as its int value, so reordering WEEKDAY members changes what a saved
/// number means. Flags are stored as strings: bool.ToString() writes "True" or "False", which
/// bool.Parse reads back case-insensitively, but any other stored text makes bool.Parse throw
/// FormatException and stops RefreshSetting at that line.
/// </summary>
public class GameOption : NativeSingleton<GameOption>
{
    /// <summary>
    /// Private, so code outside the class can't create its own GameOption.
    /// </summary>
    GameOption() { }
    //--------------------------------------------------
    //  전투 배속
    //--------------------------------------------------
    public static int BattleSpeed { get; set; }
    //--------------------------------------------------
    //  대사 텍스트 속도
    //--------------------------------------------------
    public static int TextSpeed { get; set; }
    //--------------------------------------------------
    //  이미 본 대사 건너뛰기 설정
    //--------------------------------------------------
    public static bool StoryReview { get; set; }
    //--------------------------------------------------
    //  자동 미션 완료 설정
    //--------------------------------------------------
    public static bool MissionComplete { get; set; }
    //--------------------------------------------------
    //  유닛 등장 연출 설정
    //--------------------------------------------------
    public static bool CutinEffect { get; set; }
    //--------------------------------------------------
    //  AP 소모 연출 설정
    //--------------------------------------------------
    public static bool WoundEffect { get; set; }
    //--------------------------------------------------
    //  배경음 볼륨
    //--------------------------------------------------
    public static float BgmVolume { get; set; }
    //--------------------------------------------------
    //  효과음 볼륨
    //--------------------------------------------------
    public static float SfxVolume { get; set; }
    //--------------------------------------------------
    //  음성 볼륨
    //--------------------------------------------------
    public static float VoiceVolume { get; set; }
    //--------------------------------------------------
    //  공지 알림
    //--------------------------------------------------
    public static bool NoticeAlram { get; set; }
    //--------------------------------------------------
    //  탐사 완료 알림
    // --------------------------------------------------
    public static bool ExplorationAlram { get; set; }
    //--------------------------------------------------
    //  체력 회복 알림
    // --------------------------------------------------
    public static bool RestoreAlram { get; set; }
    //--------------------------------------------------
    //  연구 완료 알림
    // --------------------------------------------------
    public static bool ResearchAlram { get; set; }
    //--------------------------------------------------
    //  전투 화면 종료 후 자동전투 실행
    // --------------------------------------------------
    public static bool BattleAuto { get; set; }
    //--------------------------------------------------
    // 반복 작전 자동 실행
    //--------------------------------------------------
    public static bool BattleRepeatAuto { get; set; }
    //--------------------------------------------------
    //  보상 획득 확인 창 표시
    // --------------------------------------------------
    public static bool BattleConfirm { get; set; }
    //--------------------------------------------------
    //  로그인 이벤트 공지 자동 설정
    // --------------------------------------------------
    public static bool NoticeAutoOpen { get; set; }
    //--------------------------------------------------
    // 요일이벤트 재시작 요일
    // --------------------------------------------------
    public static WEEKDAY WeekDay { get; set; }
    //-----------------------------------------
    //시스템 우편 카운트
    //-----------------------------------------
    public static int SystemMailCount { get; set; }
    //-----------------------------------------
    //일반 우편 카운트
    //-----------------------------------------
    public static int NormalMailCount { get; set; }
    //-----------------------------------------
    //친구 요청 카운트
    //-----------------------------------------
    public static int FriendCount { get; set; }
    //--------------------------------------------------
    //자율지하철모드
    //--------------------------------------------------
    public static bool SubwayMode { get; set; }
    //--------------------------------------------------
    //메인 화면 인드라 표기 여부
    //--------------------------------------------------
    public static bool CoreLinkView { get; set; }
    //--------------------------------------------------
    // 캐릭터 통신 대기 없이 참가
    //--------------------------------------------------
    public static bool WaitingFast { get; set; }

    //--------------------------------------------------
    //  세팅 불러오기
    //--------------------------------------------------
    public static void RefreshSetting()
    {
        // 전투 배속
        BattleSpeed = PlayerPrefs.GetInt(GlobalDefines.OPTION_TYPE.OPTION_BATTLESPEED.ToString(), 1);
        // A stored index at or past the end of Common.GameSpeedArray is pulled back to its last
        // index; with a length of 3, a saved 5 becomes 2. This also covers the default of 1 when
        // the array has only one entry.
        if (Common.GameSpeedArray.Length <= BattleSpeed)
            BattleSpeed = Common.GameSpeedArray.Length - 1;

        // 대사 텍스트 속도
        TextSpeed = PlayerPrefs.GetInt(GlobalDefines.OPTION_TYPE.OPTION_TEXTSPEED.ToString(), 0);

        // 이미 본 대사 건너뛰기 설정
        StoryReview = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_STORYREVIEW.ToString(), "false"));

        // 자동 미션 완료 설정
        MissionComplete = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_MISSIONCOMPLETE.ToString(), "true"));

        // 유닛 등장 연출 설정
        CutinEffect = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_CUTINEFFECT.ToString(), "true"));
            
        // AP 소모 연출 설정
        WoundEffect = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_WOUNDEFFECT.ToString(), "true"));

        // 배경음 볼륨
        BgmVolume = PlayerPrefs.GetFloat(GlobalDefines.OPTION_TYPE.OPTION_BGM.ToString(), 1f);

        // 효과음 볼륨
        SfxVolume = PlayerPrefs.GetFloat(GlobalDefines.OPTION_TYPE.OPTION_SFX.ToString(), 1f);

        // 음성 볼륨
        VoiceVolume = PlayerPrefs.GetFloat(GlobalDefines.OPTION_TYPE.OPTION_VOICE.ToString(), 1f);

        // 공지 알림 설정
        NoticeAlram = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_NOTICEALRAM.ToString(), "true"));

        // 보낸 편지 알림 설정
        ExplorationAlram = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_EXPLORATIONALRAM.ToString(), "true"));    

        // 회수 완료 알림 설정
        RestoreAlram = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_RESTOREALRAM.ToString(), "false")); 
        
        // 연구 완료 알림 설정
        ResearchAlram = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_RESEARCHALRAM.ToString(), "true"));

        //  전투 화면 종료 후 자동전투 실행
        BattleAuto = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_BATTLEAUTO.ToString(), "false"));

        // 보상 획득 확인 창 표시
        BattleConfirm = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_BATTLECONFIRM.ToString(), "false"));

        //로그인 이벤트 공지 자동 설정
        NoticeAutoOpen = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_NOTICEAUTOOPEN.ToString(), "true"));

        //-----------------------------------------
        //시스템 우편 카운트
        //-----------------------------------------
        SystemMailCount = PlayerPrefs.GetInt(GlobalDefines.REDDOT_SAVETYPE.REDDOT_SYSTEMMAILCOUNT.ToString(), 0);
        //-----------------------------------------
        //일반 우편 카운트
        //-----------------------------------------
        NormalMailCount = PlayerPrefs.GetInt(GlobalDefines.REDDOT_SAVETYPE.REDDOT_NORMALMAILCOUNT.ToString(), 0);
        //-----------------------------------------
        //친구 요청 카운트
        //-----------------------------------------
        FriendCount = PlayerPrefs.GetInt(GlobalDefines.REDDOT_SAVETYPE.REDDOT_FRIENDCOUNT.ToString(), 0);
        // 요일이벤트 재시작 요일
        WeekDay = (WEEKDAY)PlayerPrefs.GetInt("WeekDay", 8);

        //지하철모드
        SubwayMode = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_SUBWAYMODE.ToString(), "false"));
        //코어링크 표시
        CoreLinkView = bool.Parse(PlayerPrefs.GetString(GlobalDefines.OPTION_TYPE.OPTION_CORELINKVIEW.ToString(), "false"));

    }

    //-----------------------------------------
    //인게임 설정 저장
    //-----------------------------------------
    public static void SaveSetting()
    {
        // 전투 배속
        PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_BATTLESPEED.ToString(), BattleSpeed);
        // 대사 텍스트 속도
        PlayerPrefs.SetInt(GlobalDefines.OPTION_TYPE.OPTION_TEXTSPEED.ToString(),    TextSpeed);
        //  전투 화면 종료 후 자동전투 실행
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_BATTLEAUTO.ToString(),        BattleAuto.ToString());
        // 반복전투 종료 후 자동전투 실행
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_BATTLEREPEATAUTO.ToString(),  BattleRepeatAuto.ToString());
        // 보상 획득 확인 창 표시
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_BATTLECONFIRM.ToString(),     BattleConfirm.ToString());
        // 이미 본 대사 건너뛰기 설정
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_STORYREVIEW.ToString(),       StoryReview.ToString());
        // 자동 미션 완료 설정
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_MISSIONCOMPLETE.ToString(),   MissionComplete.ToString());
        // 유닛 등장 연출 설정
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_CUTINEFFECT.ToString(),       CutinEffect.ToString());     
        // AP 소모 연출 설정                                                 
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_WOUNDEFFECT.ToString(),       WoundEffect.ToString());

        // 배경음 볼륨
        PlayerPrefs.SetFloat(GlobalDefines.OPTION_TYPE.OPTION_BGM.ToString(),                BgmVolume);
        // 효과음 볼륨
        PlayerPrefs.SetFloat(GlobalDefines.OPTION_TYPE.OPTION_SFX.ToString(),                SfxVolume);
        // 음성 볼륨
        PlayerPrefs.SetFloat(GlobalDefines.OPTION_TYPE.OPTION_VOICE.ToString(),              VoiceVolume);
        // 공지 알림 설정
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_NOTICEALRAM.ToString(),       NoticeAlram.ToString());
        // 송신 보관함의 편지 알림 설정
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_EXPLORATIONALRAM.ToString(),  ExplorationAlram.ToString());
        // 회수 완료 알림 설정
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_RESTOREALRAM.ToString(),      RestoreAlram.ToString());
        // 연구 완료 알림 설정
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_RESEARCHALRAM.ToString(),     ResearchAlram.ToString());
        // 로그인 이벤트 공지 자동 설정
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_NOTICEAUTOOPEN.ToString(),    NoticeAutoOpen.ToString());
        
        // 요일 시스템 시작 요일
        PlayerPrefs.SetInt("WeekDay", (int)WeekDay);

        // These two flags use the same True/False string format as the others, and RefreshSetting
        // reads them back with "false" as the default.
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_SUBWAYMODE.ToString(),        SubwayMode.ToString());
        PlayerPrefs.SetString(GlobalDefines.OPTION_TYPE.OPTION_CORELINKVIEW.ToString(),      CoreLinkView.ToString());

        // By default Unity writes PlayerPrefs to disk only when the application quits; this forces
        // the write now so a crash or forced kill doesn't drop the values set above.
        PlayerPrefs.Save();
    }
    //-----------------------------------------
    //레드닷 카운트 저장
    //-----------------------------------------
    public static void SaveReddot()
    {
        //-----------------------------------------
        //시스템 우편 카운트
        //-----------------------------------------
        PlayerPrefs.SetInt(GlobalDefines.REDDOT_SAVETYPE.REDDOT_SYSTEMMAILCOUNT.ToString(), SystemMailCount);
        //-----------------------------------------
        //일반 우편 카운트
        //-----------------------------------------
        PlayerPrefs.SetInt(GlobalDefines.REDDOT_SAVETYPE.REDDOT_NORMALMAILCOUNT.ToString(), NormalMailCount);
        //-----------------------------------------
        //친구 요청 카운트
        //-----------------------------------------
        PlayerPrefs.SetInt(GlobalDefines.REDDOT_SAVETYPE.REDDOT_FRIENDCOUNT.ToString(), FriendCount);

        // The mail and friend counts are written only here, not in SaveSetting. PlayerPrefs.Save
        // flushes every pending PlayerPrefs change, not just these three keys, so any option set
        // earlier but not yet saved is written too.
        PlayerPrefs.Save();
    }
}
