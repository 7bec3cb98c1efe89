/*
 * Fills the mission popup with win, loss and clear-condition labels plus the stage title and round
 * progress. OnEnable registers the popup with KeyListener for back-key handling and takes the
 * title from MapStage, or from MapDailyStage when MapStage is null. The setters return this so
 * they can be chained. Each setter walks its label array and blanks the labels past the supplied
 * strings.
 */
using System;
using UnityEngine;

public class UIMissionInfo : MonoBehaviour
{
    [SerializeField]
    UILabel[] _lblWinCondition;

    [SerializeField]
    UILabel[] _lblLostCondition;

    [SerializeField]
    UILabel[] _lblMissionClearCondition;

    [SerializeField]
    GameObject[] _goMissionClearText;

    // 앞으로 스테이지 진행도는 이것만 남게됨. 
    [SerializeField]
    UILabel _lblStageTitle;

    [SerializeField]
    UILabel _lblStageProgress;

    string clearClear = "89D800FF";
    string normal = "C8C8C8FF";

    public void OnEnable()
    {
        KeyListener.GetClass().AddPopupObj(gameObject);
        _lblStageProgress.text = Localization.Format("675", MonoSingleton<BattleManager>.Instance.TotalRound);


        if (SingleTon<GameManager>.Instance.MapStage != null)
        {
            _lblStageTitle.text = SingleTon<GameManager>.Instance.MapStage.StageName;
        }
        else if(SingleTon<GameManager>.Instance.MapDailyStage != null)
        {
            _lblStageTitle.text = SingleTon<GameManager>.Instance.MapDailyStage.Daily_MainName;
        }
    }

    public UIMissionInfo SetMissionInfoWinCondition(params string[] winCondition)
    {
        for (int i = 0; i < _lblWinCondition.Length; ++i)
        {
            // "0" means no condition and blanks the label; for example, three labels given ("A",
            // "0") show "A", "", "".
            if (winCondition.Length > i && !winCondition[i].Equals("0"))
            {
                _lblWinCondition[i].text = winCondition[i];
            }
            else
            {
                _lblWinCondition[i].text = string.Empty;
            }
        }

        return this;
    }

    public UIMissionInfo SetMissionInfolostCondition(params string[] lostCondition)
    {
        for (int i = 0; i < _lblLostCondition.Length; ++i)
        {
            if (lostCondition.Length > i && !lostCondition[i].Equals("0"))
            {
                _lblLostCondition[i].text = lostCondition[i];
            }
            else
            {
                _lblLostCondition[i].text = string.Empty;
            }
        }

        return this;
    }

    public UIMissionInfo SetMissionInfoClearCondition(byte[] clear, params string[] clearCondition)
    {
        for (int i = 0; i < _lblMissionClearCondition.Length; ++i)
        {
            if (clearCondition.Length > i)
            {
                // A clear flag of 1 marks a condition as done and shows its clear marker. clear
                // needs an entry for each supplied condition, and _goMissionClearText must be at
                // least as long as the label array.
                if (clear[i] == 1)
                {
                    _lblMissionClearCondition[i].text = "[c][" + clearClear + "]" + "★ " + clearCondition[i];
                    _goMissionClearText[i].SetActive(true);
                }
                else
                {
                    _goMissionClearText[i].SetActive(false);
                    _lblMissionClearCondition[i].text = "[c][65ffde]" + "☆ " + clearCondition[i];
                }
            }
            else
            {
                _goMissionClearText[i].SetActive(false);
                _lblMissionClearCondition[i].text = string.Empty;
            }
        }

        return this;
    }

    public void OnBack()
    {
        // Back goes through KeyListener's back action instead of closing the popup directly.
        KeyListener.GetClass().Call_BackBtnAction();
    }
}
