/*
 * One tab for a daily stage. SetDailyTabe stores the stage row, writes its main name into every
 * name label and the current day string into every weekday label, and keeps a callback that
 * OnBtnSelect invokes.
 */
using UnityEngine;

public class UIDailyTrainingTab : MonoBehaviour
{
    [SerializeField]
    private UIToggle _toggle;
    [SerializeField]
    private UITexture _texIcon;
    [SerializeField]
    private UILabel[] _lblName;
    [SerializeField]
    private UILabel[] _lblWeekDay;

    private Table_DailyStage _tDailyStage;

    private System.Action callbackSelect;

	public void SetFirst()
	{
		// Marks the toggle to start switched on. NGUI reads startsActive when the toggle starts,
		// so this only has an effect if called before then.
		_toggle.startsActive = true;
	}

    public void SetDailyTabe(Table_DailyStage tDailyStage, System.Action callbackSelect)
    {
        _tDailyStage = tDailyStage;
        for (int i = 0; i < _lblName.Length; i++)
        {
            _lblName[i].text = tDailyStage.Daily_MainName;
        }
        for (int i = 0; i < _lblWeekDay.Length; i++)
        {
            _lblWeekDay[i].text = Common.GetDayString();
        }
        this.callbackSelect = callbackSelect;
    }

    public void OnBtnSelect()
    {
        if (callbackSelect != null)
        {
			callbackSelect();
        }
    }
}
