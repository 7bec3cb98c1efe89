/*
 * Runs the tutorial one table row at a time. The current row is looked up from the sequence index
 * that the server keeps. The start and end checks load and unload the additive tutorial scene and
 * move the index on, sending each new index to the server. _tutorial is only refreshed through the
 * TutorialSqIndex setter, and a null row means no tutorial is running, so every check then reads
 * false. Moving past the last row sets JustCompleteted. The jump methods only move forward, and
 * the battle methods enter one fixed chapter stage with the player's squad.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LO_ClientNetwork;

/// <summary>
/// 튜토리얼 진행 (Table_Tutorial 의 Index 순서대로 진행, 서버에 sq_index 저장)
/// </summary>
public class TutorialManager : SingleTon<TutorialManager>
{
    private const string TUTORIAL_SCENE = "Scene_Tutorial";
    private const string TUTORIAL_STAGE = "Ch01Stage01";

    private ulong _tutorialSqIndex;
    /// <summary>
    /// The row for _tutorialSqIndex, or null once the lookup finds none.
    /// </summary>
    private Table_Tutorial _tutorial;
    private bool _skip;
    // 닫히는 중인 튜토리얼 씬: 다음 단계는 새로 엽니다.
    private AsyncOperation _unload;

    public ulong TutorialSqIndex
    {
        get { return _tutorialSqIndex; }
        // Setting the index reloads the row straight away, so the index and _tutorial never
        // disagree.
        set
        {
            _tutorialSqIndex = value;
            _tutorial = SingleTon<DataManager>.Instance.GetTableTutorial((int)value);
        }
    }

    /// <summary>
    /// 방금 튜토리얼을 모두 마쳤음
    /// </summary>
    public bool JustCompleteted { get; set; }

    public Table_Tutorial GetTutorial()
    {
        return _tutorial;
    }

    public bool IsTutorial()
    {
        return _tutorial != null;
    }

    public bool IsTutorial(TUTORIAL_GUIDE_TYPE type)
    {
        return _tutorial != null && _tutorial.Guide_Type == (int)type;
    }

    public string GetDialogName()
    {
        return _tutorial != null ? _tutorial.Dialog_Group : string.Empty;
    }

    public void SetSkip(bool skip)
    {
        _skip = skip;
    }

    #region Start / End
    public bool CheckStartTutorial(TUTORIAL_GUIDE_TYPE type)
    {
        // A skipped tutorial, or a step that guides another type, returns false and leaves the
        // scene alone.
        if (_skip || !IsTutorial(type))
            return false;

        // A scene that is still being unloaded cannot host the next step, so the scene is loaded
        // again. _unload is cleared so that UnLoadSceneTutorial can close the new copy later.
        if (!SceneManager.GetSceneByName(TUTORIAL_SCENE).isLoaded || _unload != null && !_unload.isDone)
        {
            _unload = null;
            SceneManager.LoadScene(TUTORIAL_SCENE, LoadSceneMode.Additive);
        }
        return true;
    }

    public bool CheckStartTutorial(List<TUTORIAL_GUIDE_TYPE> types)
    {
        // The first type that starts wins and later types are not checked; an empty list gives
        // false.
        foreach (TUTORIAL_GUIDE_TYPE type in types)
        {
            if (CheckStartTutorial(type))
                return true;
        }
        return false;
    }

    public void CheckEndTutorial(TUTORIAL_GUIDE_TYPE type)
    {
        if (_skip || !IsTutorial(type))
            return;

        UnLoadSceneTutorial();
        // Ends the step by moving the index on by one: index 5 becomes 6, and the row for 6 is
        // loaded.
        SaveIndex(_tutorialSqIndex + 1);
    }

    public void UnLoadSceneTutorial()
    {
        // Starts an unload only while the scene is loaded and no earlier unload is pending, so two
        // calls in a row start one unload.
        if (SceneManager.GetSceneByName(TUTORIAL_SCENE).isLoaded && (_unload == null || _unload.isDone))
            _unload = SceneManager.UnloadSceneAsync(TUTORIAL_SCENE);
    }

    public void GuideUiOff()
    {
        EventSystem.Handler.Broadcast(new EventSystem.Msg.TutorialDialogStop());
    }

    public bool IsGuideRoundStart()
    {
        // A guide round runs only while there is a step and its scene is loaded.
        return IsTutorial() && SceneManager.GetSceneByName(TUTORIAL_SCENE).isLoaded;
    }
    #endregion

    #region Index
    private void SaveIndex(ulong index)
    {
        TutorialSqIndex = index;
        // No row for the new index means the table has run out; the index is still sent to the
        // server.
        if (_tutorial == null)
            JustCompleteted = true;

        C2WPacket.Send_C2W_TUTORIAL_UPDATE_SQIDX(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, index);
    }

    /// <summary>
    /// 앞으로만 건너뜁니다.
    /// </summary>
    private void JumpTo(Table_Tutorial tutorial, int add)
    {
        // The target is the row's Index plus add. Example: at index 7, a row Index of 5 with add 1
        // gives 6, which is ignored; a row Index of 9 gives 10, which is saved. A null row is
        // ignored.
        if (tutorial == null || tutorial.Index + add <= (int)_tutorialSqIndex)
            return;

        SaveIndex((ulong)(tutorial.Index + add));
    }

    public void SetCharMakeCompleteIndex()
    {
        // Jumps to the first row of the LOBBY_CHAR_COMPLETE group.
        JumpTo(SingleTon<DataManager>.Instance.GetTableTutorialByGroupFirst(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE), 0);
    }

    public void WorkBenchOverwrite()
    {
        // Jumps to the last row of that group instead.
        JumpTo(SingleTon<DataManager>.Instance.GetTableTutorialByGroupLast(TUTORIAL_GUIDE_TYPE.LOBBY_CHAR_COMPLETE), 0);
    }

    /// <summary>
    /// 전투에서 시작하는 단계는 스테이지 클리어로 끝납니다: 같은 종류의 마지막 단계 다음으로 갑니다.
    /// </summary>
    public void BattleOverwriteSave()
    {
        if (_tutorial == null || _tutorial.Start_Type != (int)TUTORIAL_START_TYPE.STAGE_BATTLE)
            return;

        // An add of 1 lands on the step after the group's last row.
        JumpTo(SingleTon<DataManager>.Instance.GetTableTutorialByGroupLast((TUTORIAL_GUIDE_TYPE)_tutorial.Guide_Type), 1);
    }
    #endregion

    #region Squad Edit
    public bool IsSquadEditEnablePick(int lineSpot)
    {
        // Only the spot that the step guides can be picked; with no step running, every spot is
        // refused.
        return _tutorial != null && _tutorial.Guide_Spot == lineSpot;
    }

    public bool IsSquadEditEnableDrag(int lineSpot)
    {
        return _tutorial != null && _tutorial.Guide_Spot == lineSpot;
    }

    public bool IsSquadEditEnableDragEnd(int lineSpot)
    {
        // A drag may only end on the step's destination spot.
        return _tutorial != null && _tutorial.Guide_DestSpot == lineSpot;
    }

    public bool IsSquadEditEanbleAddChar(int lineSpot)
    {
        return _tutorial != null && _tutorial.Guide_Spot == lineSpot;
    }
    #endregion

    #region Battle
    /// <summary>
    /// 배틀 서버 로그인 후 튜토리얼 전투 입장
    /// </summary>
    public void SetTutorialBattle()
    {
        if (_tutorial == null || _tutorial.Start_Type != (int)TUTORIAL_START_TYPE.STAGE_BATTLE)
            return;

        GameManager gameManager = SingleTon<GameManager>.Instance;
        // The tutorial battle always uses TUTORIAL_STAGE at difficulty 1, with the player's squad
        // as the only squad.
        gameManager.MapStage = SingleTon<DataManager>.Instance.GetTableChapterStage(TUTORIAL_STAGE);

        C2S_ENTER_STAGE req = new C2S_ENTER_STAGE();
        req.StageKeyString = gameManager.MapStage.Key;
        req.Difficulty = 1;
        req.SelectedSquadNoList.Add(SingleTon<DataManager>.Instance.GetMySquadInfo().SquadIndex);
        // GameManager keeps the same list object as the request.
        gameManager.BattleSquadIndex = req.SelectedSquadNoList;

        SingleTon<Network>.Instance.SendBattle(C2S.C2S_ENTER_STAGE, req);
    }

    /// <summary>
    /// 튜토리얼 전투는 보통 속도, 수동으로
    /// </summary>
    public void SetTutorialPrefSetting()
    {
        if (!IsTutorial())
            return;

        GameOption.BattleSpeed = 0;
        GameOption.BattleAuto = false;
        GameOption.BattleRepeatAuto = false;
    }

    public void SetDisableBattleBtn(UIExtendButton button, UILabel label)
    {
        button.triggerType = UIExtendButton.Trigger.OnClickEnabled;
        button.isEnabled = false;
        label.gameObject.SetActive(false);
    }
    #endregion
}
