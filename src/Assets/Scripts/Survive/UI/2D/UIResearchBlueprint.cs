/*
 * Renders one robot blueprint cell in a reusable scroll list and tells its owner when it is
 * chosen. UpdateData fills the icon, grade and name from the PC table row of the cell's
 * robot-making entry. It then checks every required research key against the player's finished
 * research and greys the cell out if any is missing. The select callback and the start-active flag
 * also come from the cell data, so a cell can select itself the first time it is filled.
 */
using LO_ClientNetwork;
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIResearchBlueprint : UIReuseScrollViewCell
{
    [SerializeField]
    private UISprite _srpIcon;
    [SerializeField]
    private UISprite _sprGrade;
    [SerializeField]
    private UILabel _lblName;
    [SerializeField]
    private UIExtendButton _btnClick;
    [SerializeField]
    private UIButton _btnInfo;
    [SerializeField]
    private UIToggle _toggle;

    public bool IsCreateRobot { get; set; }

    public Table_RobotMaking TableRobotMaking;
    private System.Action<UIResearchBlueprint> callbackSelect;
    /// <summary>
    /// Required research keys with no finished-research entry, rebuilt on each UpdateData, so
    /// callers can list what is still missing for this robot.
    /// </summary>
    private List<string> _listNotResearch = new List<string>();
    public List<string> ListNotResearch
    {
        get { return _listNotResearch; }
    }

    public void OnBtnClick()
    {
        if (callbackSelect != null)
            callbackSelect(this);
    }

    /// <summary>
    /// Depends on TableRobotMaking having been set by UpdateData; the collection number is
    /// zero-padded to three digits, so 7 shows as "no. 007".
    /// </summary>
    public void OnBtnInfo()
    {
        GameObject goPopup = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CharacterBookDetail"));
        Panel_CharacterBookDetail panel = goPopup.GetComponent<Panel_CharacterBookDetail>();

        Table_CharCollection tablechar = SingleTon<DataManager>.Instance.GetTableCharCollection(TableRobotMaking.PCKeyString);
        panel.SetBookDetailInfo(tablechar, null, string.Format("no. {0:000}", tablechar.Char_Number), tablechar.Char_Number, true, true);
    }

    /// <summary>
    /// Cells whose data is not an itemCellRobotBluePrint are ignored and keep whatever they showed
    /// before.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        itemCellRobotBluePrint data = CellData as itemCellRobotBluePrint;
        if (data == null)
            return;
        // Cleared before the loop so keys from a previously shown blueprint do not linger in this
        // reused cell.
        _listNotResearch.Clear();

        Table_PC table_PC = SingleTon<DataManager>.Instance.GetTablePC(data.TableRobotMaking.PCKeyString);
        _srpIcon.spriteName = table_PC.PCInvenIconID;


        Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)table_PC.RoleType, table_PC.StartGrade);

        _lblName.text = table_PC.Name;
        TableRobotMaking = data.TableRobotMaking;

        // Starts as buildable, so a blueprint with no required research stays enabled.
        IsCreateRobot = true;
        _btnClick.SetGray(false);
        _btnInfo.isEnabled = true;
        for (int i = 0; i < TableRobotMaking.ReqResearch.Count; i++)
        {
            string researchkey = TableRobotMaking.ReqResearch[i];
            ResearchInfo info = SingleTon<DataManager>.Instance.GetResourceSearchInfo(researchkey);
            if (info == null)
            {
                _btnClick.SetGray(true);
                _btnInfo.isEnabled = false;
                IsCreateRobot = false;
                _listNotResearch.Add(researchkey);
            }
            else
            {
                // Once any key has failed, IsCreateRobot stays false, so later finished keys
                // cannot re-enable the buttons; for keys A done, B missing, C done, the cell ends
                // greyed with ListNotResearch = [B].
                if (IsCreateRobot)
                {
                    _btnClick.SetGray(false);
                    _btnInfo.isEnabled = true;
                }
            }
        }

        // Reset first because reused cells may still carry the toggle state of the blueprint shown
        // before.
        _toggle.Set(false, true);
        // Assigned before the start-active branch so the OnBtnClick call below reaches the new
        // callback.
        callbackSelect = data.callbackSelect;
        if (data.startActive)
        {
            _toggle.Set(true, true);
            OnBtnClick();
            // Cleared so the auto-selection happens only on the first fill of this data, not on
            // every scroll reuse.
            data.startActive = false;
        }
    }
}
