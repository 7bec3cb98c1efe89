/*
 * Shows the post-battle reward panel with experience, HP, level and skill results for each squad
 * member. Awake builds one user-info wrapper per row transform, plus five skill-icon wrappers per
 * skill transform, keyed by row index. SetUser hides every wrapper and then fills rows in squad
 * order from the server experience list. It matches skill results to each PC by PCID and starts
 * one coroutine per exp table to lay it out once its row has grown. Animation events call
 * EventTrigger and EventTriggerSkill to play effects, with _showEffect shared between them and
 * reset in OnEnable. Remove plays the close animation, waits for its length, then InvokeDestroy
 * runs the stored callback once and returns the panel to the UI pool.
 */
using LO_ClientNetwork;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Panel_BattleResult : Panel_Base
{
    // userInfo : 유저(4개) 경험치, 체력, 스킬 정보 등이 포함
    [SerializeField]
    private Transform[] _transUserInfo;
    /// <summary>
    /// Each entry must contain descendants named skill_1_icon through skill_5_icon; Awake stores
    /// entry i under key i of _dicUserSkillInfo, so keys match user row indexes.
    /// </summary>
    [SerializeField]
    private Transform[] _transUserSkillInfo;
    [SerializeField]
    private Animator _animator;
    /// <summary>
    /// Paired by index with _transUserInfo when SetUser starts the layout coroutines, so it must
    /// not be longer than that array.
    /// </summary>
    [SerializeField]
    private UITable[] _tbExp;

    private List<Common.BattleResultUserInfo> _listUserInfo = new List<Common.BattleResultUserInfo>();
    // <UIIndex , 스킬List> 형태이다.
    private Dictionary<int, List<Common.BattleResultUserSkillInfo>> _dicUserSkillInfo = new Dictionary<int, List<Common.BattleResultUserSkillInfo>>();
    private Action _callbackDestroy;

    /// <summary>
    /// Set by EventTriggerSkill and cleared in OnEnable; while it is true, EventTrigger plays no
    /// per-user effect.
    /// </summary>
    private bool _showEffect;

    private void Awake()
    {
        foreach(Transform t in _transUserInfo)
        {
            Common.BattleResultUserInfo userInfo = new Common.BattleResultUserInfo();
            userInfo.LoadUI(t);
            _listUserInfo.Add(userInfo);
        }
        int index = 0;
        foreach(Transform t in _transUserSkillInfo)
        {
            List<Common.BattleResultUserSkillInfo> listSkillInfo = new List<Common.BattleResultUserSkillInfo>();
            // Always five skill slots per row; the child name is built from i, giving skill_1_icon
            // up to skill_5_icon.
            for(int i = 1; i <= 5 ; i++)
            {
                string childName = "skill_" + i + "_icon";
                Transform skillInfo = FindChildRecursion.FindEnd(t, childName);
                Common.BattleResultUserSkillInfo skillInfoClass = new Common.BattleResultUserSkillInfo();
                skillInfoClass.LoadUI(skillInfo);
                listSkillInfo.Add(skillInfoClass);
            }
            _dicUserSkillInfo[index] = listSkillInfo;
            ++index;
        }
    }

    private void Start()
    {
        Show(true, false, false);
        UIRewardAnimator component = GetComponentInChildren<UIRewardAnimator>();
        // Requires a UIRewardAnimator among the children, which receives this panel as its owner.
        component.SetUIBattleResult(this);
    }

    private void OnEnable()
    {
        _showEffect = false;   
    }

    public void SetUser(List<PCExpAndLevelupInfo> pcExpAndLevelupList, List<PCSkillExpAndLevelupInfo> pcSkillInfo)
    {
        _animator.enabled = true;
        SquadInfo squadInfo = SingleTon<DataManager>.Instance.GetCurrentSquad();
        // 참여된 사용자인만큼 출력한다.
        List<SquadSlotInfo> listSquadInfo = squadInfo.SquadSlotList.Where(w => w.PCId != 0).ToList();
        // index is both the position read from pcExpAndLevelupList and the UI row being filled; it
        // advances only after a row is filled.
        int index = 0;
        // Everything is hidden first, so rows and skill icons beyond the participants, or left
        // over from an earlier result, stay hidden.
        foreach (Common.BattleResultUserInfo userInfo in _listUserInfo)
        {
            userInfo.Hide();
        }

        foreach (KeyValuePair<int, List<Common.BattleResultUserSkillInfo>> kvp in _dicUserSkillInfo)
        {
            foreach (Common.BattleResultUserSkillInfo skillInfo in kvp.Value)
            {
                skillInfo.Hide();
            }
        }

        foreach (SquadSlotInfo squadSlotInfo in listSquadInfo)
        {
            // Filling stops once the server list runs out; for example, three squad members with
            // two entries fill rows 0 and 1 only.
            if (pcExpAndLevelupList.Count <= index || pcExpAndLevelupList[index] == null)
                continue;
            ClientPcInfo clientPC = SingleTon<DataManager>.Instance.GetMyPCClient(pcExpAndLevelupList[index].PCID);

            if(clientPC == null)
                continue;

            // 출현여부를 판단해서 출력한다.
            SquadInfo squad = SingleTon<DataManager>.Instance.GetCurrentSquad();
            int slotNumber = Common.GetSquadSlotNumber(squad, pcExpAndLevelupList[index].PCID);

            // GetSquadSlotNumber returns -1 when no slot of the current squad holds this PC; such
            // an entry leaves its row hidden.
            if (slotNumber != -1)
            {
                _listUserInfo[index].SetBTResultInfo(pcExpAndLevelupList[index].OffsetExp,
                                        pcExpAndLevelupList[index].AfterExp, pcExpAndLevelupList[index].BeforeExp, pcExpAndLevelupList[index].BeforeHP,
                                        pcExpAndLevelupList[index].AfterHP, clientPC.MaxHP,
                                        pcExpAndLevelupList[index].BeforeLevel, pcExpAndLevelupList[index].AfterLevel,
                                        clientPC);

                if(pcSkillInfo != null)
                {
                    // Skill results are matched by PCID, not by position, so pcSkillInfo may be in
                    // any order or may lack a PC entirely.
                    PCSkillExpAndLevelupInfo skillInfo = pcSkillInfo.Find(p => p.PCID == pcExpAndLevelupList[index].PCID);
                    if(skillInfo != null)
                    {
                        List<Common.BattleResultUserSkillInfo> list = _dicUserSkillInfo[index];
                        int count = 0;
                        foreach(Common.BattleResultUserSkillInfo sInfo in list)
                        {
                            // Only the first SkillInfo.Count icons are filled; with three skill
                            // results, icons 4 and 5 keep the hidden state set above.
                            if(skillInfo.SkillInfo.Count > count)
                            {
                                SkillLevelupInfo levelInfo = skillInfo.SkillInfo[count];
                                sInfo.SetBTResultInfo(levelInfo.OffsetExp, levelInfo.AfterExp,
                                                    levelInfo.BeforeExp, levelInfo.BeforeLevel,
                                                    levelInfo.AfterLevel, skillInfo.SkillInfo[count]);
                                ++count;
                            }
                        }
                    }
                }

                ++index;
            }
        }

        for(int i = 0; i < _tbExp.Length; ++i)
        {
            // Table i is laid out only after row i's transform has a nonzero Y scale, which
            // coChekTable waits for.
            StartCoroutine(coChekTable(_transUserInfo[i],_tbExp[i]));
        }
    }

    public void SetUserTest()
    {
        SquadInfo squadInfo = SingleTon<DataManager>.Instance.GetCurrentSquad();
        List<SquadSlotInfo> listSquadInfo = squadInfo.SquadSlotList.Where(w => w.PCId != 0).ToList();
        int index = 0;
        foreach(Common.BattleResultUserInfo userInfo in _listUserInfo)
            userInfo.Hide();

        foreach(SquadSlotInfo info in listSquadInfo)
        {
            Character character = MonoSingleton<BattleManager>.Instance.GetCharacter(info.PCId);
            // Fills each participant row with fixed sample numbers instead of server data, leaves
            // skill icons untouched and needs no more participants than rows.
            _listUserInfo[index].SetBTResultInfo(20, 120, 100, 20, 30, 100,11, 12, SingleTon<DataManager>.Instance.GetMyPCClient(info.PCId));
            ++index;
        }
    }

    public void Remove( Action callbackDestroy)
    {
        _animator.SetTrigger("UI_reward_EXP_close");
        _callbackDestroy = callbackDestroy;
        // Destruction waits until the close animation has played.
        StartCoroutine(coTime());
    }

    IEnumerator coTime()
    {
        // Waits one frame so the animator has entered the state started by the close trigger
        // before its length is read.
        yield return new WaitForEndOfFrame();

        float time = _animator.GetCurrentAnimatorStateInfo(0).length;
        // InvokeDestroy is called by name here, so renaming that method breaks the delayed call.
        Invoke("InvokeDestroy", _animator.GetCurrentAnimatorStateInfo(0).length);
    }

    public void SkillAnim()
    {
        _animator.SetTrigger("UI_reward_skill_open");
    }

    public void InvokeDestroy()
    {
        // The callback is cleared after it runs, so it fires at most once per Remove.
        if(_callbackDestroy != null)
        {
            _callbackDestroy();
            _callbackDestroy = null;
        }
        // The panel goes back to the UI pool instead of being destroyed, so Awake does not run
        // again on reuse, while OnEnable does.
        MonoSingleton<ObjectPoolsUI>.Instance.Despawn(this.transform);
    }

    public void EventTrigger(int index)
    {
        // _showEffect를 통해 중복실행 방지
        if(_listUserInfo.Count > index && _listUserInfo[index].isActive() && !_showEffect)
        {
            Common.BattleResultUserInfo info = _listUserInfo[index];
            if(info.isActive())
            {
                info.ShowEffect();
            }
        }
    }

    public void EventTriggerSkill(int index)
    {
        // Keys exist only from 0 to the number of skill transforms minus one, as assigned in
        // Awake.
        if(_dicUserSkillInfo.Count > index)
        {
            List<Common.BattleResultUserSkillInfo> list = _dicUserSkillInfo[index];
            foreach(Common.BattleResultUserSkillInfo info in list)
            {
                if(info.isActive())
                    info.ShowEffect();
            }
        }
        // Set even when index is out of range, so after any skill trigger no per-user effect plays
        // until the panel is enabled again.
        _showEffect = true;
    }

    IEnumerator coChekTable(Transform t, UITable table)
    {
        // Polls once per frame while the row's Y scale is exactly zero.
        while(t.localScale.y == 0)
            yield return null;

        // Lays the table out immediately and also flags it for another layout on its next update.
        table.repositionNow = true;
        table.Reposition();
    }
}
