/*
 * Shows one battle creature's floating info bar: tag, name, level, HP text, two HP sliders, a
 * table of buff icons and, during skill confirmation, a hit-rate panel. SetCreatureInfoBar binds
 * the creature and hands this bar to it. After that, UpdateInfo refreshes every field from the
 * creature, and Update keeps the bar pinned to the creature's buff-icon position each frame.
 * AddBuff and RemoveBuff keep _listBuffIcon in step with server buff packets, matched by BuffID
 * and Aid. A removal that arrives before its buff is parked in _listRemoveBuff and replayed when
 * the matching AddBuff comes. Camera and selection events switch the view group and the buff table
 * on or off.
 */
using LO_ClientNetwork;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using EventSystem;

public class UICreatureInfo : MonoBehaviour, EventSystem.Listener
{
    [SerializeField] UILabel _lblTag;
    [SerializeField] UISlider _sliderViewHP;
    [SerializeField] UISlider _sliderHP;
    [SerializeField] GameObject _go;
    [SerializeField] UILabel _lblName;
    [SerializeField] UILabel _lblLevel;
    [SerializeField] UILabel _lblHP;
    [SerializeField] TweenPosition _tweenBuff;
    [SerializeField] GameObject _goSelectCreature;
    [SerializeField] TweenSlider _tweenSlider;
    [SerializeField] UITable _tableBuffIcon;
    [SerializeField] GameObject _goView;
    [SerializeField] GameObject _goWait;
    [SerializeField] TweenScale _twWait;
    [SerializeField] GameObject _goBuffOver;
    [SerializeField] UILabel _lblCount;

    /// <summary>
    /// Tween endpoints are captured once in Awake so ShowSelectCreatureInfo can swap them to run
    /// the buff tween in either direction without losing the inspector values.
    /// </summary>
    Vector3 _vBuffFrom;
    Vector3 _vBuffTo;
    Creature _creature;
    /// <summary>
    /// Icons are kept in the order their buffs were added; BuffCountCheck shows only the first
    /// seven.
    /// </summary>
    List<UIBuffIcon> _listBuffIcon = new List<UIBuffIcon>();
    /// <summary>
    /// Created on SKillConfirmOn only when this creature is one of the readied skill's targets and
    /// is a monster.
    /// </summary>
    UIEnemyRate _enemyRate = null;
    string _tag;
    Transform _trans;
    /// <summary>
    /// Removal packets whose icon did not exist yet; AddBuff looks here for a match after creating
    /// an icon.
    /// </summary>
    List<S2C_REMOVE_BUFF> _listRemoveBuff = new List<S2C_REMOVE_BUFF>();

    void Awake()
    {
        _trans = transform;
        _vBuffFrom = _tweenBuff.from;
        _vBuffTo = _tweenBuff.to;
        // The whole group stays hidden until ShowSelectCreatureInfo(true) or Hide(false) turns it
        // on.
        _go.SetActive(false);
    }

    void OnEnable()
    {
        // Every registration here is undone in OnDisable, so a disabled bar receives no packets or
        // events.
        EventManager.BattleStartListening(this, (uint)PACKETID.S2C_FAST_PCRESTORE, HandlerPakcetFastPcRestore);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleMapCameraAddCreature);
        EventSystem.Handler.RegListner(this, eType.BattleMapCameraInit);
        EventSystem.Handler.RegListner(this, EventSystem.eType.BattleSelectCreature);
        EventSystem.Handler.RegListner(this, EventSystem.eType.SKillConfirmOn);
        EventSystem.Handler.RegListner(this, EventSystem.eType.SKillConfirmOff);


        EventManager.StartListening(this, (uint)PACKETID.C2S_UNIT_RESTORE, HandlePakcetUnitRestoreCheckSuccess);
        EventManager.StartListening(this, (uint)PACKETID.C2S_UNIT_RESTORE_USE_ITEM, HandlePakcetUnitRestoreUseItem);
    }

    void OnDisable()
    {
        EventManager.StopListening(this);
        EventSystem.Handler.RemoveListner(this);
    }
    void OnDestroy()
    {
    }

    private void HandlerPacketAttackTarget(LO_ClientNetwork.IPacketHandler obj)
    {
        var pkt = obj as LO_ClientNetwork.S2C_ATTACK_TARGET;

        for (int i = 0; i < pkt.AttackTargetList.Count; ++i)
        {
        }
    }


    void HandlerPakcetFastPcRestore(IPacketHandler obj)
    {
        S2C_FAST_PCRESTORE pkt = obj as S2C_FAST_PCRESTORE;
        // Only successful restores count, and only when the restored PCId is the PC bound here; a
        // bound monster fails the Character cast and is ignored.
        if (pkt.nErrCode == (int)ERROR_CODE.SUCCESS)
        {
            Character character = _creature as Character;

            if (character != null && character.PC.PCId == pkt.pcInfo.PCId)
            {
                character.SetHp(pkt.pcInfo.HP);
                UpdateInfo();
            }
        }
    }

    /// <summary>
    /// Both web responses redraw without inspecting the response, so the bar shows whatever HP the
    /// creature holds at that moment.
    /// </summary>
    void HandlePakcetUnitRestoreCheckSuccess(WebResponseState obj)
    {
        UpdateInfo();
    }

    void HandlePakcetUnitRestoreUseItem(WebResponseState obj)
    {
        UpdateInfo();
    }

    /// <summary>
    /// 크리처 정보창 설정
    /// </summary>
    /// <param name="creature"></param>
    public void SetCreatureInfoBar(Creature creature, string tag)
    {
        // Must run before UpdateInfo or any handler that redraws, since UpdateInfo reads _creature
        // without a null check.
        _tag = tag;
        _creature = creature;
        creature.SetUICreatureInfo(this);
        _goSelectCreature.SetActive(false);

        UpdateInfo();
    }

    /// <summary>
    /// 정보 갱신
    /// </summary>
    public void UpdateInfo()
    {
        // Both sliders read the same GetCurrentHpSlider value; the view slider goes through Set
        // while _sliderHP.value is assigned directly.
        _sliderViewHP.Set(_creature.GetCurrentHpSlider(), true);
        _lblTag.text = _tag;
        _lblName.text = _creature.GetName();
        _lblLevel.text = _creature.GetLevel();
        _lblHP.text = _creature.GetCurrentHPString();
        _sliderHP.value = _creature.GetCurrentHpSlider();
    }

    void Update()
    {
        if (_creature != null)
        {
            // Re-placed every frame so the bar follows the creature as it or the camera moves;
            // nothing is done until a creature is bound.
            Common.SetViewPoint(_creature.GetSpecialPos(GlobalDefines.eCreatureSpecialPositionType._buffIcon), _trans);
        }


    }

    /// <summary>
    /// 정보창 HP 수정(체력증감시)
    /// </summary>
    /// <param name="creature"></param>
    public void SetHP(Creature creature)
    {
        // Only the view slider changes here; the HP label and _sliderHP keep their old values
        // until the next UpdateInfo.
        _sliderViewHP.Set(creature.GetCurrentHpSlider(), true);
    }

    /// <summary>
    /// 타겟 선택 상태시 활성화
    /// </summary>
    /// <param name="active"></param>
    public void ShowSelectCreatureInfo(bool active)
    {
        // Returns early when already in the requested state, so repeated calls do not restart the
        // tween.
        if (_goSelectCreature.activeSelf == active)
        {
            return;
        }

        // Selecting plays the buff tween from the captured from to the captured to and hides the
        // view group; deselecting plays it in reverse and shows the view group again.
        if (active)
        {
            _tweenBuff.from = _vBuffFrom;
            _tweenBuff.to = _vBuffTo;
            _goView.SetActive(false);
        }
        else
        {
            _tweenBuff.from = _vBuffTo;
            _tweenBuff.to = _vBuffFrom;
            _goView.SetActive(true);
        }

        UpdateInfo();
        // The tween is reset only after from and to are set, so it restarts from the new start
        // point.
        _tweenBuff.ResetToBeginning();

        _tweenBuff.enabled = true;

        _goSelectCreature.SetActive(active);

        if (active)
        {
            if (_creature != null)
            {
                // For monsters, the selection panel's local x is forced to 8 and y and z are kept.
                if (_creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
                {
                    Vector3 v = _goSelectCreature.transform.localPosition;
                    v.x = 8;
                    _goSelectCreature.transform.localPosition = v;
                }
            }
            // Deselecting leaves _go as it is; only selecting or Hide changes it.
            _go.SetActive(true);
        }
    }

    /// <summary>
    /// 버프 아이콘 추가
    /// </summary>
    /// <param name="buff"></param>
    public void AddBuff(S2C_APPLY_BUFF buff)
    {
        // The description is looked up by the buff's sort index; when there is none, no icon is
        // created and parked removals are not checked.
        Table_BuffEffect_Client buffTable = SingleTon<DataManager>.Instance.GetTableBuffEffect(buff.BuffTableKeyString);
        Table_BuffEffect_Client.BuffDesc buffDesc = buffTable.GetBuffDesc(buff.BuffSortIndex);
        if (null == buffDesc)
        {
            return;
        }

        // The overflow count is cleared first; BuffCountCheck writes it again only when there are
        // more than seven icons and the table is active.
        _lblCount.text = string.Empty;

        // 버프 아이콘
        UIBuffIcon icon = NGUITools.AddChild(_tableBuffIcon.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBuffIcon")).GetComponent<UIBuffIcon>();

        string bufficonName = buffTable.GetBuffDesc(buff.BuffSortIndex).BuffIcon;

        icon.SetBuffIcon(bufficonName, buff.Aid, buff.BuffID, buff);

        if (string.IsNullOrEmpty(bufficonName))
        {
            icon.gameObject.AddComponent<ignoreTabel>();
        }

        _listBuffIcon.Add(icon);
        BuffCountCheck();

        _tableBuffIcon.repositionNow = true;
        // The table is repositioned after BuffCountCheck, so icon visibility is already set when
        // the layout runs.
        _tableBuffIcon.Reposition2();

        StringBuilder sb = new StringBuilder();
        sb.Append("<color=magenta>ApplyBuff : " + _creature.name + "</color>" + " ");
        sb.Append("<color=darkblue>AddBuff BuffID = " + buff.BuffID + "</color>" + " ");
        sb.Append("<color=grey>AddBuff Aid = " + buff.Aid + "</color>");

        // Replays a parked removal: if a removal for the same BuffID and Aid arrived before this
        // buff, the new icon is removed at once and the packet is dropped. The loop breaks right
        // after List.Remove, so only the first match is handled.
        for (int i = 0; i < _listRemoveBuff.Count; i++)
        {
            S2C_REMOVE_BUFF pkt = _listRemoveBuff[i];

            if (pkt.BuffID == buff.BuffID && pkt.Aid == buff.Aid)
            {
                RemoveBuff(pkt);
                _listRemoveBuff.Remove(pkt);
                break;
            }
        }
    }

    public void RemoveBuff(S2C_REMOVE_BUFF removeBuff)
    {
        // Matching on both BuffID and Aid keeps two stacked buffs with the same BuffID from
        // removing each other's icon.
        UIBuffIcon icon = _listBuffIcon.Find(b => b.BuffID == removeBuff.BuffID && b.Aid == removeBuff.Aid);//버프 겹쳐질떄 이미지 삭제오류 수정(유일 아이디)

        StringBuilder sb = new StringBuilder();

        if (icon != null)
        {
            GameObject.Destroy(icon.gameObject);
            _listBuffIcon.Remove(icon);
            // Only the reposition flag is set here; Reposition2 is not called on removal.
            _tableBuffIcon.repositionNow = true;

            sb.Append("<color=magenta>(성공)RemoveBuff : ");

            BuffCountCheck();
        }
        else
        {
            sb.Append("<color=magenta>(실패)RemoveBuff : ");
            // The icon is not there yet, so the packet waits in _listRemoveBuff until AddBuff
            // creates the matching icon.
            _listRemoveBuff.Add(removeBuff);
        }


        if (_creature != null)
        {
            sb.Append(_creature.name + "</color>" + " ");
        }

        sb.Append("<color=darkblue>RemoveBuff BuffID = " + removeBuff.BuffID + "</color>" + " ");
        sb.Append("<color=grey>RemoveBuff Aid = " + removeBuff.Aid + "</color>" + " ");
    }

    /// <summary>
    /// Example: with 10 icons, indices 0 to 6 are shown, 7 to 9 are hidden, and the overflow label
    /// reads "3" if the table is active. With seven or fewer icons, the overflow marker is hidden.
    /// </summary>
    void BuffCountCheck()
    {
        for (int i = 0; i < _listBuffIcon.Count; i++)
        {
            UIBuffIcon child = _listBuffIcon[i];
            if (i < 7)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }

        if (_listBuffIcon.Count > 7)
        {
            // While the buff table is inactive, the overflow marker is left as it was.
            if (_tableBuffIcon.gameObject.activeSelf == true)
            {
                _goBuffOver.SetActive(true);
                _lblCount.text = (_listBuffIcon.Count - 7).ToString();
            }
        }
        else
        {
            _goBuffOver.SetActive(false);
        }
    }

    /// <summary>
    /// 턴 결과 적용 시 - 남은라운드 차감
    /// </summary>
    public void ReduceBuffTurns()
    {
        // Each icon counts down its own remaining rounds; no icon is removed here.
        foreach (UIBuffIcon buffIcon in _listBuffIcon)
        {
            buffIcon.ReduceBuffRound();
        }

    }
    /// <summary>
    /// 네트워크에서 호출하기 위해서 사용됨
    /// </summary>
    /// <returns></returns>
    public Creature GetCreature()
    {
        return _creature;
    }

    /// <summary>
    /// 그룹 숨기기
    /// </summary>
    /// <param name="active"></param>
    public void Hide(bool active)
    {
        // The argument means "hide": true turns the group off.
        _go.SetActive(!active);
    }
    /// <summary>
    /// 대기 아이콘 표시
    /// </summary>
    public void ShowWait()
    {
        _goWait.SetActive(true);
        _twWait.ResetToBeginning();
        _twWait.PlayForward();
        // CancelInvoke comes before Invoke, so calling again within 0.5 s restarts the timer
        // instead of letting an earlier HideWait cut the new display short.
        CancelInvoke("HideWait");
        Invoke("HideWait", 0.5f);
    }

    void HideWait()
    {
        _goWait.SetActive(false);
    }

    /// <summary>
    /// 버프 존재 여부, 보유 체크용
    /// </summary>
    /// <param name="buffType"></param>
    /// <returns></returns>
    public bool IsBuffeffectType(BUFFEFFECT_TYPE buffType)
    {
        // True as soon as any icon carries the given effect type.
        if (_listBuffIcon.Find(p => p.GetBuffEffectType() == buffType) != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// 거리증가 버프 int 넘겨 줌
    /// </summary>
    /// <returns></returns>
    public int AddSkillDist()
    {
        // Only the first icon with a range effect counts, so two range buffs are not added
        // together.
        UIBuffIcon resultUIBuff = _listBuffIcon.Find(p => p.GetBuffEffectType() == BUFFEFFECT_TYPE.STAT_RANGE_VALUE);
        if (resultUIBuff == null)
        {
            return 0;
        }

        int buffValue = 0;
        // The effect value is text; anything that is not an integer (for example "1.5" or empty)
        // gives 0.
        if (int.TryParse(resultUIBuff.GetBuffEffectValue(), out buffValue) == true)
        {
            return buffValue;
        }

        return 0;
    }

	public void OnEvent(EventSystem.Msg.Base msg) 
	{
		
		// Each event type is checked in turn; BattleMapCameraInit returns early, and
		// SKillConfirmOn returns once this creature is found among the targets.
		if (msg.Type == EventSystem.eType.BattleMapCameraAddCreature)
		{
			
			EventSystem.Msg.BattleMapCameraAddCreature camMsg = msg as EventSystem.Msg.BattleMapCameraAddCreature;
			
			// Only the bar whose creature the camera was pointed at turns on its view group and
			// buff table.
			if (camMsg.CamcontrolCreature == _creature) 
			{
				_goView.SetActive (true);
				_tableBuffIcon.gameObject.SetActive(true);
				BuffCountCheck();
				_tableBuffIcon.repositionNow = true;
				_tableBuffIcon.Reposition2();
           }
		}

        // Camera init hides the view group, the buff table and the overflow marker on every bar.
        if (msg.Type == eType.BattleMapCameraInit)
        {
            if(_goView != null)
                _goView.SetActive(false);

            _tableBuffIcon.gameObject.SetActive(false);
            _goBuffOver.SetActive(false);
            return;
        }
		
		if (msg.Type == EventSystem.eType.BattleSelectCreature)
		{
			EventSystem.Msg.BattleSelectCreature camMsg = msg as EventSystem.Msg.BattleSelectCreature;
			

			if (_goView != null)
			{
				// The selected creature's bar hides its view group while every other bar shows its
				// own; all bars show their buff table.
				if (_creature == camMsg.selectCreature)
				{
                    _goView.SetActive(false);
				}
				else
                {
                    _goView.SetActive(true);
				}
			}
			
			_tableBuffIcon.gameObject.SetActive(true);
			BuffCountCheck();
			_tableBuffIcon.repositionNow = true;
			_tableBuffIcon.Reposition2();
		}

		if (msg.Type == EventSystem.eType.SKillConfirmOn)
		{
			EventSystem.Msg.SKillConfirmOn choiceReady = msg as EventSystem.Msg.SKillConfirmOn;
			
			
			// Any earlier panel is destroyed first, so a bar holds at most one.
			if (_enemyRate != null) 
			{
				GameObject.Destroy( _enemyRate.gameObject);
				_enemyRate = null;
			}
			
			if (MonoSingleton<BattleManager>.Instance.SelectUICreature != null)
			{
				// The readied skill's MultiTarget lines are scanned; the first line that points at
				// this creature decides the outcome.
				foreach(LineData line in MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget)
				{
					if(line.LineCreature == _creature)
					{
						
						if (_creature.CreatureType == GlobalDefines.eCreatureType.MONSTER)
						{
							GameObject go = NGUITools.AddChild(gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIEnemyRate"));
							
							_enemyRate = go.GetComponent<UIEnemyRate>();
							_enemyRate.SetEnemyRateInfo(_creature as Enemy, line);
						}
						
						return;
					}
				}
			}
			
		}


		if (msg.Type == EventSystem.eType.SKillConfirmOff)
		{
			if (_enemyRate != null)
			{
				GameObject.Destroy(_enemyRate.gameObject);
			}
		}
	}
}
