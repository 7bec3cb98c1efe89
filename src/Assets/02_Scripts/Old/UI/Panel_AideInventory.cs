/*
 * Lists the player's characters, excluding the current master, in a reusable grid, so the player
 * can pick one as the new master. Start fills _listPc once through CreatePC; ToogleChange rebuilds
 * the grid from that list through the grade, class and role filters. Choosing a cell opens
 * Panel_AideSelect, and confirming there sends the set-master request; a success reply closes this
 * panel. The sort comparison is assigned to the grid, and the ascending/descending direction lives
 * in GameManager.InvertSort, which is shared state.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LO_ClientNetwork;

public class Panel_AideInventory : Panel_Base
{
    [SerializeField] UIReuseGrid _reUseGrid;
    [SerializeField] GameObject _goSortPanel;
    [SerializeField] UILabel _lblSort;
    [SerializeField] GameObject _goOrderChange;

    List<ClientPcInfo> _listPc = new List<ClientPcInfo>();

    public override void Start()
    {
        base.Start();

        Show(true, false, true);
        AddResources(false);
        KeyListener.GetClass().AddPopupObj(gameObject);

        // _listPc is filled here, before the filter setup and sort below, because ToogleChange
        // builds cells only from that list.
        CreatePC();

        EventManager.StartListening(this, (int)PACKET.C2W_SET_MASTER_PC, PacketHandlerSetMasterPc);
        OnFilterSetChange();
        // Resets the shared direction to 1, which matches the order indicator being shown;
        // OnBtnSortOrder keeps the two in step.
        SingleTon<GameManager>.Instance.InvertSort = 1;
        _goOrderChange.SetActive(true);
        _goSortPanel.SetActive(false);
        Sorting(Common.SortGrade);



    }

    public override void OnBack()
    {
        base.OnBack();
        // Both back paths run the base handling first and then the callback set through
        // SetCallbackBack, if any.
        if (_callbackBack != null)
        {
            _callbackBack();
        }
    }

    public override void OnEscBack(System.Action callbackEscBack)
    {
        base.OnEscBack(callbackEscBack);
        if (_callbackBack != null)
        {
            _callbackBack();
        }
    }

    public void SetCallbackBack(System.Action callbackBack)
    {
        _callbackBack = callbackBack;
    }

    private void PacketHandlerSetMasterPc(WebResponseState obj)
    {
        W2C_SET_MASTER_PC handler = obj as W2C_SET_MASTER_PC;
        // The wait message is hidden whatever the result. Only error code 0 closes the panel, so
        // on failure the list stays open.
        ShowWaitMessage(false, false);
        if (handler.result.ErrorCode == 0)
        {
            OnBack();
        }

    }
    void CreatePC()
    {
        // The grid calls this factory to build each cell it needs, from the "UIInvenSquad" prefab.
        _reUseGrid.InitData(delegate ()
        {
            GameObject temp = Instantiate(SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIInvenSquad"));
            return temp;
        });

        List<ClientPcInfo> copyList = SingleTon<DataManager>.Instance.GetAllPc();
        // Sorts by level, highest first. List.Sort is not stable, so the order among equal levels
        // is not defined.
        copyList.Sort((a, b) =>
        {
            if (a.Level > b.Level)
            {
                return -1;
            }
            else if (a.Level < b.Level)
            {
                return 1;
            }
            return 0;
        });

        // GroupBy keeps the groups in order of first appearance and their elements in source
        // order, so First yields the highest-level character for each Index. For example, two
        // entries with Index 7 at levels 30 and 12 keep only the level-30 one.
        copyList = copyList.GroupBy(x => x.Index).Select(Enumerable.First).ToList();
        foreach (ClientPcInfo value in copyList)
        {

            // Leaves out the current master (compared by reference) and any character whose table
            // marks it as master-exclusive.
            if (value != SingleTon<DataManager>.Instance.GetMater() && value.PCTable.Enchant_Exclusive != (int)EnchantPostion.Master)
            {
                _listPc.Add(value);
            }

        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        EventManager.StopListening(this);
    }

    public override void ToogleChange()
    {
        base.ToogleChange();
        // The grid is cleared before refilling, so each filter change shows only the characters
        // that pass the current grade, class and role filters.
        _reUseGrid.ClearItem(true);
        foreach (var item in _listPc)
        {
            if (IsFilerGrade(item))
            {
                if (IsFilterActorClass(item))
                {
                    if (IsFilterRoleType(item))
                    {
                        ItemCellInvenCharacter data = new ItemCellInvenCharacter();
                        data.pcInfo = item;
                        data.callbackSelect = delegate ()
                        {
                            Panel_AideSelect aideSelect = ((GameObject)NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_AideSelect"))).GetComponent<Panel_AideSelect>();
                            // The lambda captures the foreach variable item, which C# gives a
                            // fresh copy each iteration, so each cell sends its own PCId.
                            aideSelect.SetAideSelectDate(item, delegate ()
                            {
                                aideSelect.OnBack();
                                ShowWaitMessage(true, false);
                                C2WPacket.Send_C2W_SET_MASTER_PC(SingleTon<DataManager>.Instance.AccessToken, SingleTon<DataManager>.Instance.WID, item.PCId);
                            });
                        };

                        _reUseGrid.AddItem(data, false);
                    }
                }
            }
        }
        // Cell data is pushed to the visible cells once, after every row has been added.
        _reUseGrid.UpdateAllCellData();
    }

    public void OnBtnSortOrder()
    {
        // Flips the direction between 1 and -1, then asks the grid to re-lay out so the new order
        // shows.
        SingleTon<GameManager>.Instance.InvertSort = SingleTon<GameManager>.Instance.InvertSort * -1;
        _reUseGrid.repositionNow = true;
        if (SingleTon<GameManager>.Instance.InvertSort == -1)
        {
            _goOrderChange.SetActive(false);
        }
        else
        {
            _goOrderChange.SetActive(true);

        }
    }

    void Sorting(System.Comparison<IReuseCellData> sortFunc)
    {
        // Swapping the comparison alone does not reorder; repositionNow asks the grid to apply it.
        _reUseGrid.onCustomSort = sortFunc;
        _reUseGrid.repositionNow = true;
    }

    public void OnBtnSortOpen()
    {
        _goSortPanel.SetActive(true);
    }

    public void OnBtnSortClose()
    {
        _goSortPanel.SetActive(false);
    }

    public void OnSortLevel(GameObject lbl)
    {
        Sorting(Common.SortLevel);
        // The clicked button must carry a UILabel, whose text becomes the sort caption.
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
    public void OnSortGrade(GameObject lbl)
    {
        Sorting(Common.SortGrade);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
    public void OnSortFavor(GameObject lbl)
    {
        Sorting(Common.SortFavor);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
    public void OnSortHp(GameObject lbl)
    {
        Sorting(Common.SortHp);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
    public void OnSortAtt(GameObject lbl)
    {
        Sorting(Common.SortAtt);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
    public void OnSortDef(GameObject lbl)
    {
        Sorting(Common.SortDef);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
    public void OnSortApply(GameObject lbl)
    {
        Sorting(Common.SortApply);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
    public void OnSortEvade(GameObject lbl)
    {
        Sorting(Common.SortEvade);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
    public void OnSortCri(GameObject lbl)
    {
        Sorting(Common.SortCri);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
    public void OnSortActivePoint(GameObject lbl)
    {
        Sorting(Common.SortActivePoint);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
    public void OnSortGetTime(GameObject lbl)
    {
        Sorting(Common.SortGetTime);
        _lblSort.text = lbl.GetComponent<UILabel>().text;
    }
}
