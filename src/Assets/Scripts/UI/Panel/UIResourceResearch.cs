/*
 * One squad slot in a squad picker. SetSquadInfo shows either an empty state for null or the
 * leader's icon, the squad number and the average member level. The owner registers select and
 * remove callbacks, which OnSelectPC and OnRemoveSelectPC call only when a squad is set. The Show*
 * methods turn status overlays on and nothing here turns them off, and the getters give the owner
 * the squad and the computed values for its checks.
 */
using UnityEngine;

public class UIResourceResearch : MonoBehaviour
{
    public delegate bool SquadDelegate();

    [SerializeField] private UISprite _texPCIcon;
    [SerializeField] private UILabel _lblSelectSquadNumber;
    [SerializeField] private UILabel _lblAttack;
    [SerializeField] private UILabel _lblSquadNumber;
    [SerializeField] private GameObject _goEmpty; 
    [SerializeField] private GameObject _goSelect;
    [SerializeField] private GameObject _goLock;
    [SerializeField] private GameObject _goSelected;
    [SerializeField] private GameObject _goFinding;
    [SerializeField] private GameObject _goLevelLack;
    [SerializeField] private GameObject _goPersonLack;
    [SerializeField] private GameObject _goRestoreing;
    [SerializeField] private GameObject _goDie;
    [SerializeField] private BoxCollider _boxCollider;

    /// <summary>
    /// Returns a bool, which OnSelectPC does not use.
    /// </summary>
    private SquadDelegate _calbackSelect;
    private System.Action _callbackRemove;
    private LO_ClientNetwork.SquadInfo _squadInfo;

    private int _squadNumber;
    /// <summary>
    /// Zero means not yet set. The first call with a nonzero selectSquadNumber fixes it and the
    /// label: after a first call with 2, a later call with 5 changes neither.
    /// </summary>
    private int _squadOrder;
    private int _averageLevel;

    void OnDestroy()
    {
        if (_calbackSelect != null)
        {
            _calbackSelect = null;
        }
    }

    public void OnHave()
    {
    }

    public void SetSquadIndex(int squadIndex)
    {
        _lblSquadNumber.text = squadIndex.ToString();
    }

    /// <summary>
    /// The select-order label is hidden in both branches; only the text written on the first call
    /// stays in it.
    /// </summary>
    public void SetSquadInfo(LO_ClientNetwork.SquadInfo squadInfo, int selectSquadNumber = 0)
    {
        _squadInfo = squadInfo;

        if (_squadOrder == 0)
        {
            _lblSelectSquadNumber.text = selectSquadNumber.ToString();
            _squadOrder = selectSquadNumber;
        }

        if (_squadInfo == null)
        {
            _goEmpty.SetActive(true);
            _texPCIcon.gameObject.SetActive(false);
            _lblSelectSquadNumber.gameObject.SetActive(false);
        }
        else
        {   
            _lblSelectSquadNumber.gameObject.SetActive(false);
            _goLock.SetActive(false);
            _goEmpty.SetActive(false);
            _texPCIcon.gameObject.SetActive(true);

            // The leader is the slot whose PCId equals LeaderPCID. With no such slot, or a leader
            // with PCId 0, the icon is cleared and the level shows "-".
            LO_ClientNetwork.SquadSlotInfo leader = squadInfo.SquadSlotList.Find(s => s.PCId == squadInfo.LeaderPCID);
        
            if (leader != null && leader.PCId != 0)
            {
                var pcID = leader.PCId;
                var PCInfo = SingleTon<DataManager>.Instance.GetMyPCClient(pcID);
                Table_PC tablePc = PCInfo.PCTable;               
                _texPCIcon.spriteName = PCInfo.CurrentSkin.PCInvenIconID;

    
                // A result of -1 keeps the number already written by SetSquadIndex.
                int squadNumber = SingleTon<DataManager>.Instance.GetSquadNumber(PCInfo.PCId);
                if(squadNumber != -1) 
                {
                    _lblSquadNumber.text = squadNumber.ToString();
                }


                // Sums the levels of occupied slots and divides by the count of nonzero slots with
                // integer division. Levels 10, 11 and 12 give 33/3 = 11; levels 10 and 11 give
                // 21/2 = 10.
                int average = 0;
                foreach (LO_ClientNetwork.SquadSlotInfo squadSlotinfo in squadInfo.SquadSlotList)
                {
                    if (squadSlotinfo.PCId > 0)
                    {
                        LO_ClientNetwork.PCInfo pc
                            = SingleTon<DataManager>.Instance.GetMyPCClient(squadSlotinfo.PCId);
                        average += pc.Level;
                    }
                }
                _averageLevel = average / squadInfo.SquadSlotList.FindAll(s => s.PCId != 0).Count;
                _lblAttack.text = _averageLevel.ToString();
            }
            else
            {
                _texPCIcon.spriteName = string.Empty;
                _lblAttack.text = "-";


            }
            

        }
        
    }

    public int GetAverageLevel() { return _averageLevel; }
    /// <summary>
    /// Counts nonzero slots; a squad must already be set.
    /// </summary>
    public int GetPersonCount() { return _squadInfo.SquadSlotList.FindAll(s => s.PCId != 0).Count; }


    public void CallBackSelect(SquadDelegate callbackSelect)
    {
        _calbackSelect = callbackSelect;
    }

    public void CallBackRemove(System.Action callbackRemove)
    {
        _callbackRemove = callbackRemove;
    }

    /// <summary>
    /// IsSelect reads _goSelect, so this call also decides what IsSelect returns.
    /// </summary>
    public void SetSelected(bool active)
    {
        _goSelected.SetActive(active);
        _goSelect.SetActive(active);
    }

    public int GetUse()
    {
        return _squadNumber;
    }

    public byte GetSquadIndex()
    {
        return _squadInfo.SquadIndex;
    }
    
    public bool IsSelect()
    {
        return _goSelect.activeSelf;
    }


    public void OnBtnLock()
    {
        GameObject gameObject = NGUITools.AddChild(UIRoot.list[ 0 ].gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        gameObject.GetComponent<Panel_MessageBox>()
            .SetMessage(Localization.Get("225"), 
                         GlobalDefines.MessageType.OK,
                         null, 
                         null);
    }

    public LO_ClientNetwork.SquadInfo GetSquadInfo()
    {
        return _squadInfo;
    }

    public void LockActive (bool active)
    {
        _goLock.SetActive(active);
    }

    /// <summary>
    /// Does nothing until both a callback and a squad are set; the callback's bool result is
    /// discarded.
    /// </summary>
    public void OnSelectPC()
    {
        if (_calbackSelect != null && _squadInfo != null)
        {
            bool isCallback = _calbackSelect();
        }
    }

    public void OnRemoveSelectPC()
    {
        if (_callbackRemove != null && _squadInfo != null)
        {
            _callbackRemove();
        }
    }

    public void ShowLevelLack()
    {
        _goLevelLack.SetActive(true);
    }

    public void ShowFinding()
    {
        _goFinding.SetActive(true);
    }

    public void ShowPersonLack()
    {

        _goPersonLack.SetActive(true);
    }

    public void ShowRestoreing()
    {
        _goRestoreing.SetActive(true);
    }

    public void ShowDie()
    {

        _goDie.SetActive(true);
    }

    public void OnBtnDie()
    {
        MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("655"), string.Empty, GlobalDefines.MessageType.OK, null, null);
    }

    public void OnBtnRestoreing()
    {
        MonoSingleton<SceneBase>.Instance.ShowMessage(Localization.Get("654"), string.Empty, GlobalDefines.MessageType.OK, null, null);
    }

    /// <summary>
    /// With the collider off, the slot no longer receives clicks.
    /// </summary>
    public void HideConllider()
    {
        _boxCollider.enabled = false;
    }
}
