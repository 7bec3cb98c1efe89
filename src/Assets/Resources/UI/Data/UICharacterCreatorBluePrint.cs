/*
 * Draws one reusable scroll-list cell for a robot-making blueprint. UpdateData binds it to a
 * cell-data entry, fills the PC icon, grade, name and build time, and copies that entry's select
 * and need-research callbacks. It also collects the names of required research that is not yet
 * complete. The buttons forward to those callbacks, or open the character book detail for the
 * bound blueprint.
 */
using System;
using System.Collections.Generic;
using LO_ClientNetwork;
using UnityEngine;
using LitJson;

public class UICharacterCreatorBluePrint : UIReuseScrollViewCell
{
    [SerializeField] UISprite _sprPcIcon;
    [SerializeField] UISprite _sprGrade;
    [SerializeField] UILabel _lblGrade;
    [SerializeField] UILabel _lblName;
    [SerializeField] UILabel _lblMakeTime;
    [SerializeField] GameObject _goSelect;
    [SerializeField] GameObject _goNeedReserach;


    public Action callbackDetailView;
    public Action<UICharacterCreatorBluePrint> callbackSelect;

    public Action<UICharacterCreatorBluePrint> callbackNeedReserarch;
    itemCellCharacterCreatorBluePrint _cell;
    /// <summary>
    /// Red-prefixed names of unfinished required research; it is rebuilt on every UpdateData.
    /// </summary>
    public List<string> ListReqResearch { get; set; }
    Table_RobotMaking _tRobotMaking;
    /// <summary>
    /// Returns 0 until a cell-data entry has been bound.
    /// </summary>
    public override int Index
    {
        get
        {
            if (_cell == null)
                return 0;

            return _cell.Index;
        }
    }

    public void OnBtnSelect()
    {
        if (callbackSelect != null)
            callbackSelect.Invoke(this);
    }

    public void OnBtnNeedResearch()
    {
        if (callbackNeedReserarch != null)
            callbackNeedReserarch.Invoke(this);
    }

    /// <summary>
    /// Needs UpdateData to have run first, since it reads _tRobotMaking. Example: Char_Number 7 is
    /// shown as "no. 007".
    /// </summary>
    public void OnBtnInfo()
    {
        Panel_CharacterBookDetail panel = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_CharacterBookDetail")).GetComponent<Panel_CharacterBookDetail>();
        Table_CharCollection tChar = SingleTon<DataManager>.Instance.GetTableCharCollection(_tRobotMaking.PCKeyString);
        panel.SetBookDetailInfo(tChar, null, string.Format("no. {0:000}", tChar.Char_Number), tChar.Char_Number, true, true);
    }


    public void SetSelect(bool active)
    {
        _goSelect.SetActive(active);
    }

    /// <summary>
    /// Data that is not this cell's type is ignored, and the previous binding is kept.
    /// </summary>
    public override void UpdateData(IReuseCellData CellData)
    {
        itemCellCharacterCreatorBluePrint cell = CellData as itemCellCharacterCreatorBluePrint;
        if (cell != null)
        {
            _cell = cell;
            _tRobotMaking = cell.TableRobotMaking;
            Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(_tRobotMaking.PCKeyString);
            _sprPcIcon.spriteName = tablePC.PCInvenIconID;
            Common.GetGradeSpriteName(_sprGrade, (ROLE_TYPE)tablePC.RoleType, tablePC.StartGrade);
            _lblName.text = tablePC.Name;
            _lblMakeTime.text = Common.ConvertSecToTimeString(_tRobotMaking.PCMakingTime);

            _lblGrade.text = Common.GetClassRoleType((ACTOR_CLASS)tablePC.ActorClassType, (ROLE_TYPE)tablePC.RoleType);

            // Callbacks are taken from the data entry, so a reused cell always reports to the
            // owner of its current data.
            callbackSelect = cell.callbackSelect;
            callbackNeedReserarch = cell.callbackNeedReserarch;
            _goNeedReserach.SetActive(false);
            ListReqResearch = new List<string>();
            // The need-research marker shows if any required research is still unfinished.
            for (int i = 0; i < _tRobotMaking.ReqResearch.Count; i++)
            {
                if (SingleTon<DataManager>.Instance.IsResearchCompleteRobot(_tRobotMaking.ReqResearch[i]) == false)
                {
                    _goNeedReserach.SetActive(true);
                    Table_Research research = SingleTon<DataManager>.Instance.GetTableResearch(_tRobotMaking.ReqResearch[i]);
                    ListReqResearch.Add(Common.COLOR_RED + research.Research_Name);
                }
            }

            _goSelect.SetActive(cell.isSelect);
            // The flag is cleared before the call, so the entry auto-selects only the first time
            // it is bound. callbackSelect must be set on that entry.
            if (cell.firstSelect)
            {
                cell.firstSelect = false;
                callbackSelect.Invoke(this);
            }
        }
    }
}
