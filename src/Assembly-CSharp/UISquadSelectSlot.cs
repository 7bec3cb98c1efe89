/*
 * Shows one squad as a row of member portraits with level, grade and per-member recovery markers.
 * The data comes either from the player's own SquadInfo through SetSquadInfo or from a friend's
 * FriendInfo through SetSquadInfoFriend. Members go into a compact index that counts only
 * non-empty slots, and the event handlers subscribed in Start walk the slot list the same way to
 * switch recovery markers for a single PC. For friend squads, a coroutine counts down an
 * 86400-second window from LastUseTime and keeps a lock overlay up until it ends. Select, remove
 * and edit actions are handed to callbacks supplied by the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISquadSelectSlot : MonoBehaviour
{
    [SerializeField]
    private UILabel _lblSquadNumber;

    [SerializeField]
    private UILabel _lblSquadPower;

    /// <summary>
    /// Public so that UISquadSelect can clear it when it relinks to a different slot.
    /// </summary>
    [SerializeField]
    public GameObject _goSelect;

    /// <summary>
    /// These parallel arrays are indexed by compact member position, not by slot list index, and
    /// need an entry for each possible non-empty slot.
    /// </summary>
    [SerializeField]
    private GameObject[] _goSquadSlot;

    [SerializeField]
    private GameObject[] _goSquadSlotNeedRecovery;

    [SerializeField]
    private GameObject[] _goSquadSlotRecoverying;

    [SerializeField]
    private GameObject _goExplo;

    [SerializeField]
    private GameObject _goLock;

    [SerializeField]
    private GameObject _goSquadTab;

    [SerializeField]
    private UISprite[] _sprPcIcon;

    [SerializeField]
    private UILabel[] _lblLevel;

    [SerializeField]
    private UISprite[] _sprGrade;

    [SerializeField]
    private GameObject _goEditSquad;

    [SerializeField]
    private GameObject _goFriendLock;

    [SerializeField]
    private UILabel _lblFriendUseTime;

    /// <summary>
    /// Each fill method sets only one of these; the restore handlers act only when _squadInfo is
    /// set.
    /// </summary>
    private LO_ClientNetwork.SquadInfo _squadInfo;

    private LO_ClientNetwork.FriendInfo _friendSquadInfo;

    private UISquadSelectSlot.SquadDelegate _calbackSelect;

    private Action _callbackRemove;

    private Action _callbackEdit;

    private int _squadNumber;

    private int _squadOrder;

    /// <summary>
    /// Only ever set to true, in SetSquadInfo, when a member is recovering or has 0 HP.
    /// </summary>
    private bool _IsRecoveryIng;

    private bool _IsNeedRecovery;

    /// <summary>
    /// The lock stays up until a fill method receives non-null data.
    /// </summary>
    private void Awake()
    {
        this._goLock.SetActive(true);
        this._goFriendLock.SetActive(false);
    }

    private void Start()
    {
        EventManager.StartListening(this, 41U, new Action<LO_ClientNetwork.WebResponseState>(this.HandlePakcetUnitRestoreCheckSuccess));
        EventManager.StartListening(this, 39U, new Action<LO_ClientNetwork.WebResponseState>(this.HandlePakcetUnitRestoreUseItem));
        // Three event ids: two handlers clear a member's recovery markers, and one marks a member
        // as recovering.
        EventManager.StartListening(this, 38U, new Action<LO_ClientNetwork.WebResponseState>(this.HandlePakcetUnitRestoreAdd));
    }

    private void HandlePakcetUnitRestoreCheckSuccess(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_PCRESTORE_CHECKSUCCESS w2C_PCRESTORE_CHECKSUCCESS = obj as LO_ClientNetwork.W2C_PCRESTORE_CHECKSUCCESS;
        if (w2C_PCRESTORE_CHECKSUCCESS.result.ErrorCode == 0 && this._squadInfo != null)
        {
            this.RemoveRecoverySpr(w2C_PCRESTORE_CHECKSUCCESS.result.PCID);
        }
    }

    private void HandlePakcetUnitRestoreUseItem(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_PCRESTORE_USEITEM w2C_PCRESTORE_USEITEM = obj as LO_ClientNetwork.W2C_PCRESTORE_USEITEM;
        if (w2C_PCRESTORE_USEITEM.result.ErrorCode == 0 && this._squadInfo != null)
        {
            this.RemoveRecoverySpr(w2C_PCRESTORE_USEITEM.result.PCID);
        }
    }

    private void HandlePakcetUnitRestoreAdd(LO_ClientNetwork.WebResponseState obj)
    {
        LO_ClientNetwork.W2C_PCRESTORE_ADD w2C_PCRESTORE_ADD = obj as LO_ClientNetwork.W2C_PCRESTORE_ADD;
        if (w2C_PCRESTORE_ADD.result.ErrorCode == 0 && this._squadInfo != null)
        {
            this.AddRecoveryingSpr(w2C_PCRESTORE_ADD.result.RegInfo.PCID);
        }
    }

    /// <summary>
    /// Walks the slot list counting only non-zero PCIds, so num matches the index SetSquadInfo
    /// used. Example: slots [A, 0, B] put B at index 1, so a restored B clears markers 1.
    /// </summary>
    private void RemoveRecoverySpr(ulong recoverPCID)
    {
        int num = 0;
        for (int i = 0; i < this._squadInfo.SquadSlotList.Count; i++)
        {
            ulong pCId = this._squadInfo.SquadSlotList[i].PCId;
            if (pCId != 0UL)
            {
                if (recoverPCID == pCId)
                {
                    this._goSquadSlotRecoverying[num].SetActive(false);
                    this._goSquadSlotNeedRecovery[num].SetActive(false);
                }
                num++;
            }
        }
    }

    /// <summary>
    /// Same compact walk as RemoveRecoverySpr, but it shows the recovering marker and hides
    /// need-recovery for the matching PC.
    /// </summary>
    private void AddRecoveryingSpr(ulong recoverPCID)
    {
        int num = 0;
        for (int i = 0; i < this._squadInfo.SquadSlotList.Count; i++)
        {
            ulong pCId = this._squadInfo.SquadSlotList[i].PCId;
            if (pCId != 0UL)
            {
                if (recoverPCID == pCId)
                {
                    this._goSquadSlotRecoverying[num].SetActive(true);
                    this._goSquadSlotNeedRecovery[num].SetActive(false);
                }
                num++;
            }
        }
    }

    private void OnDestroy()
    {
        if (this._calbackSelect != null)
        {
            this._calbackSelect = null;
        }
        EventManager.StopListening(this);
    }

    public void SetSquadIndex(int squadIndex)
    {
        this._lblSquadNumber.text = squadIndex.ToString();
    }

    /// <summary>
    /// Null hides the whole tab. Otherwise portraits use the table icon rather than a skin, level
    /// and grade come from the friend's data, power is the friend's reported BattlePower, and
    /// editing is hidden before the use-time lock is evaluated.
    /// </summary>
    public void SetSquadInfoFriend(LO_ClientNetwork.FriendInfo squadInfo)
    {
        if (squadInfo == null)
        {
            this._goSquadTab.SetActive(false);
            return;
        }
        this._goLock.SetActive(false);
        this._friendSquadInfo = squadInfo;
        this._goEditSquad.SetActive(false);
        int num = 0;
        // Every member object is hidden first, so slots beyond the new member count stay hidden.
        Array.ForEach<GameObject>(this._goSquadSlot, delegate (GameObject p)
        {
            p.gameObject.SetActive(false);
        });
        for (int i = 0; i < this._friendSquadInfo.SquadInPCList.Count; i++)
        {
            ulong pCId = this._friendSquadInfo.SquadInPCList[i].PCId;
            if (pCId != 0UL)
            {
                Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(this._friendSquadInfo.SquadInPCList[i].Index);
                this._sprPcIcon[num].spriteName = tablePC.PCInvenIconID;
                this._lblLevel[num].text = this._friendSquadInfo.SquadInPCList[i].Level.ToString();
                this._goSquadSlot[num].SetActive(true);
                this._sprGrade[num].spriteName = Common.GetGradeSpriteName(null, (ROLE_TYPE)tablePC.RoleType, this._friendSquadInfo.SquadInPCList[i].Grade);
                num++;
            }
        }
        this._lblSquadPower.text = Common.ConvertCommaNumber((long)this._friendSquadInfo.BattlePower);
        this._lblSquadNumber.text = this._friendSquadInfo.SquadIndex.ToString();
        this.SetFriendUseTime();
    }

    /// <summary>
    /// Reads members through DataManager.GetMyPCClient, so each non-zero PCId is looked up among
    /// the player's own PCs. A recovering member shows the recovering marker; otherwise 0 HP shows
    /// need-recovery.
    /// </summary>
    public void SetSquadInfo(LO_ClientNetwork.SquadInfo squadInfo)
    {
        if (squadInfo == null)
        {
            this._goSquadTab.SetActive(false);
            return;
        }
        this._goLock.SetActive(false);
        this._squadInfo = squadInfo;
        if (SingleTon<DataManager>.Instance.IsExplorationSquad(this._squadInfo.SquadIndex))
        {
            this._goExplo.SetActive(true);
        }
        int num = 0;
        Array.ForEach<GameObject>(this._goSquadSlot, delegate (GameObject p)
        {
            p.gameObject.SetActive(false);
        });
        for (int i = 0; i < this._squadInfo.SquadSlotList.Count; i++)
        {
            ulong pCId = this._squadInfo.SquadSlotList[i].PCId;
            if (pCId != 0UL)
            {
                ClientPcInfo myPCClient = SingleTon<DataManager>.Instance.GetMyPCClient(pCId);
                Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(myPCClient.Index);
                this._sprPcIcon[num].spriteName = myPCClient.CurrentSkin.PCInvenIconID;
                this._lblLevel[num].text = myPCClient.Level.ToString();
                this._goSquadSlot[num].SetActive(true);
                if (SingleTon<DataManager>.Instance.IsRecoveryIng(pCId))
                {
                    this._goSquadSlotRecoverying[num].SetActive(true);
                    this._IsRecoveryIng = true;
                }
                else if (myPCClient.HP == 0)
                {
                    this._goSquadSlotNeedRecovery[num].SetActive(true);
                    this._IsNeedRecovery = true;
                }
                this._sprGrade[num].spriteName = Common.GetGradeSpriteName(null, (ROLE_TYPE)myPCClient.PCTable.RoleType, myPCClient.Grade);
                num++;
            }
        }
        // Power is computed from the squad here, whereas the friend path uses the BattlePower
        // value it receives.
        this._lblSquadPower.text = Common.ConvertCommaNumber((long)Common.GetSquadPower(this._squadInfo));
        this._lblSquadNumber.text = this._squadInfo.SquadIndex.ToString();
    }

    internal void ShowFinding()
    {
        this._goExplo.SetActive(true);
    }

    /// <summary>
    /// The exploration overlay doubles as the state flag read here.
    /// </summary>
    public bool IsFinding()
    {
        return this._goExplo.activeSelf;
    }

    public void OnBtnLock()
    {
        GameObject obj = NGUITools.AddChild(UIRoot.list[0].gameObject, PrefabLoader.GetPrefab("Panel_MessageBox"));
        obj.GetComponent<Panel_MessageBox>().SetMessage(Localization.Get("225"), GlobalDefines.MessageType.YESNO, null, null);
    }

    public LO_ClientNetwork.SquadInfo GetSquadInfo()
    {
        return this._squadInfo;
    }

    public LO_ClientNetwork.FriendInfo GetFriendInfo()
    {
        return this._friendSquadInfo;
    }

    public void OnBtnEdit()
    {
        if (this._callbackEdit != null)
        {
            this._callbackEdit();
        }
    }

    public void SetcallbackEdit(Action callbackEdit)
    {
        this._callbackEdit = callbackEdit;
    }

    /// <summary>
    /// The callback's result sets the marker directly rather than toggling it. With no squad, as
    /// for a friend squad, the callback runs and its result is ignored.
    /// </summary>
    public void OnSelectPC()
    {
        if (this._calbackSelect != null && this._squadInfo != null)
        {
            bool active = this._calbackSelect();
            this._goSelect.SetActive(active);
            return;
        }
        if (this._calbackSelect != null)
        {
            this._calbackSelect();
        }
    }

    /// <summary>
    /// Clears the marker before the remove callback runs, so the callback sees the slot deselected;
    /// with no callback nothing changes.
    /// </summary>
    public void OnRemoveSelectPC()
    {
        if (this._callbackRemove != null)
        {
            this._goSelect.SetActive(false);
            this._callbackRemove();
        }
    }

    public void CallBackSelect(UISquadSelectSlot.SquadDelegate callbackSelect)
    {
        this._calbackSelect = callbackSelect;
    }

    public void CallBackRemove(Action callbackRemove)
    {
        this._callbackRemove = callbackRemove;
    }

    /// <summary>
    /// The lock shows only when LastUseTime is not in the future and at most 86400 seconds have
    /// passed. The first check also keeps the unsigned subtraction from wrapping.
    /// </summary>
    private void SetFriendUseTime()
    {
        this._goFriendLock.SetActive(false);
        if (this._friendSquadInfo.LastUseTime <= SingleTon<DataManager>.Instance.GetDBTimestamp() && SingleTon<DataManager>.Instance.GetDBTimestamp() - this._friendSquadInfo.LastUseTime <= 86400UL)
        {
            this._goFriendLock.SetActive(true);
            base.StartCoroutine(this.coUseTime());
        }
    }

    /// <summary>
    /// Once a second, shows the seconds left in the window through localization key 406. Example:
    /// LastUseTime 1000 and timestamp 5000 give 4000 elapsed, so 82400 seconds are formatted. When
    /// elapsed reaches 86400, the lock hides and the coroutine ends.
    /// </summary>
    private IEnumerator coUseTime()
    {
        if (this._friendSquadInfo == null)
        {
            yield break;
        }
        while (true)
        {
            if (SingleTon<DataManager>.Instance.GetDBTimestamp() - this._friendSquadInfo.LastUseTime >= 86400UL)
            {
                this._goFriendLock.SetActive(false);
                yield break;
            }
            this._lblFriendUseTime.text = Localization.Format("406", new object[]
            {
                Common.ConvertSecToTimeString(86400UL - (SingleTon<DataManager>.Instance.GetDBTimestamp() - this._friendSquadInfo.LastUseTime))
            });
            yield return new WaitForSeconds(1f);
        }
    }

    public delegate bool SquadDelegate();
}
