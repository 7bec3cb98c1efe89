/*
 * Presents the characters that can be consumed as enchant material for one target character, and
 * previews how far each of its seven attribute levels would rise. Start derives the used and
 * remaining enchant counts from the target's per-attribute info. It wraps each attribute transform
 * in an ActorAttr and seeds the per-attribute point lists through Init. It then collects eligible
 * characters into _listPcInfo and re-applies any materials passed in earlier. Toggling a cell adds
 * or removes that character's points through AddReFreshCal or RemoveReFreshCal, and RefreshCal
 * checks the level-ups against the remaining count before animating the gauges. SetSelectPc has to
 * run before Start, and OnBtnOk hands the chosen list back through its callback.
 */
using LO_ClientNetwork;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Panel_CombatReinforMaterialInven : Panel_Base
{
    private enum SELECTGRADE
    {
        GRADE_B,
        GRADE_A,
        GRADE_S,
        GRADE_SS
    }

    /// <summary>
    /// One row transform per attribute, in ACTOR_ATTR_TYPE order; Init and RefreshCal index the
    /// wrapped list for slots 0 to 6, so it needs at least seven entries, and a null entry simply
    /// marks a slot to skip.
    /// </summary>
    [SerializeField] UnityEngine.Transform[] _transActorAttr;
    [SerializeField] UIReuseGrid _reUseGrid;
    [SerializeField] UILabel _lblHavePoint;
    [SerializeField] UILabel _lblUsePoint;

    [SerializeField] GameObject _goSortPanel;
    [SerializeField] UILabel     _lblSort;
    [SerializeField] GameObject _goOrderChange;

    /// <summary>
    /// These three lists share _listActorAttr's indices: _listEnchantPointBasic holds the target's
    /// stored exp, _listEnchantPointTemp adds the selected materials' points on top, and
    /// _listEnchantPoint holds what was last sent to the gauge.
    /// </summary>
    List<double>	_listEnchantPoint		= new List<double>();
    List<double>	_listEnchantPointTemp	= new List<double>();
    List<double>	_listEnchantPointBasic	= new List<double>();

    List<ActorAttr> _listActorAttr = new List<ActorAttr>();

    ClientPcInfo                       _selectPc;
    ItemCellInvenCharacter			   _selectCellChar;
    List<LO_ClientNetwork.PCInfo>	    _selectMaterialPc       = new List<LO_ClientNetwork.PCInfo>();
    System.Action<List<PCInfo>>         callbackOk;
    List<ClientPcInfo>                  _listPcInfo				= new List<ClientPcInfo>();
    /// <summary>
    /// Remaining count is MaxEnchantCount minus the levels already spent; for example, a maximum of
    /// 30 with 12 used leaves 18.
    /// </summary>
    long								_leftEnchantCount			= 0;
    long								_useEhchantCount			= 0;
    /// <summary>
    /// Set when a material is rejected, so OnBtnFilterSelect stops auto-selecting.
    /// </summary>
    bool								_isOverPoint;

    void Start()
    {
        base.Start();
        // 뒤로가기 지원
        KeyListener.GetClass().AddPopupObj (gameObject);

        Show (true, false, true);

        AddResources (false);
        // 계산해주자
        _useEhchantCount	= _selectPc.PCEnchantAttrInfoList.Select(p => p.EnchantAfterCount).Sum(p => p);
        _leftEnchantCount	= _selectPc.MaxEnchantCount - _useEhchantCount;
        _lblUsePoint.text	= _useEhchantCount.ToString ();
        _lblHavePoint.text	= _leftEnchantCount.ToString ();


        // Null transforms are wrapped too, so the list position still equals the attribute index.
        Array.ForEach (_transActorAttr, t => 
            {
                _listActorAttr.Add (new ActorAttr (t));
            }
        );
        // Init indexes _listActorAttr, so it has to come after the list is filled.
        Init ();
        _reUseGrid.InitData (() =>
            {
                GameObject goCell = UnityEngine.GameObject.Instantiate (SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UICombatReinforMaterial")) as GameObject;
                return goCell;
            }
        );

        // 승천, 탐험대, 코어에 들어있는 캐릭터, 미잠금 캐릭터, 마스터캐릭 제외
        List<ClientPcInfo> list = SingleTon<DataManager>.Instance.GetAllPcNotExplorationNotRecoveryNotSquadUnLockNotMasterNotCoreNot21SquadNotHaveCore ();
        // A character joins _listPcInfo only if it has no equip slots, is not in a squad, has no
        // core, is not the target, and is not a 21 squad character unless IsFirstGainPC is 0.
        // Separately, a character that is already among the chosen materials gets its points
        // re-added.
        for (int index = 0, max = list.Count; index < max; ++index)
        {
            ClientPcInfo instPCInfo = list [index];
            bool isSquad = SingleTon<DataManager>.Instance.IsSquadContainPc (instPCInfo.PCId);
            bool isCore = SingleTon<DataManager>.Instance.GetCorePc (instPCInfo.PCId) == null ? false : true;
            if (instPCInfo.PCEquipSlotList == null || instPCInfo.PCEquipSlotList.Count == 0)
            {
				if (!isSquad && !isCore && instPCInfo != _selectPc)
                {
					if (!Common.Is21Squad (instPCInfo) || instPCInfo.IsFirstGainPC == 0)
					{
						_listPcInfo.Add (instPCInfo);
					}
                }
            }

			if (_selectMaterialPc.Contains (instPCInfo))
			{
				// A zero duration makes the gauges jump straight to the preview for materials
				// chosen before the panel opened.
				AddReFreshCal (instPCInfo, 0f);
			}
        }

        // InvertSort 1 pairs with the order arrow being visible; OnBtnSortOrder flips both
        // together.
        SingleTon<GameManager>.Instance.InvertSort = 1;
        _goOrderChange.SetActive (true);
        _goSortPanel.SetActive (false);

        Sorting (Common.SortGrade);
    }

    /// <summary>
    /// Resets all three point lists to the target's stored exp and shows each attribute's current
    /// level and gauge fraction. An EnchantAfterCount of n looks up the required points for level
    /// n+1, and the slider shows n plus exp divided by NeedPoint; for example, n 2, exp 30 and
    /// NeedPoint 120 give 2.25.
    /// </summary>
    void Init()
    {
        _listEnchantPoint.Clear ();
        _listEnchantPointTemp.Clear ();
        _listEnchantPointBasic.Clear ();

		List<PCEnchantAttrInfo> listEnchanterInfo = _selectPc.PCEnchantAttrInfoList;
        _lblUsePoint.text = _useEhchantCount.ToString ();
        _lblHavePoint.text = _leftEnchantCount.ToString ();

		// A zero is appended to every list before the null check, so skipped slots still keep
		// later indices aligned.
		for (ACTOR_ATTR_TYPE attr = ACTOR_ATTR_TYPE.ATK; (int)attr < 7; ++attr)
        {
            _listEnchantPoint.Add (0);
            _listEnchantPointTemp.Add (0);
            _listEnchantPointBasic.Add (0);

            if (_listActorAttr [(int)attr] == null || _listActorAttr [(int)attr].IsNull () == true)
            {
                continue;
            }

			PCEnchantAttrInfo findInfo = listEnchanterInfo.Find ((PCEnchantAttrInfo p) => 
                {
                    return p.AttrType == (byte)attr;
                }
            );

            Table_PCEnchant_ReqReinforValue nextEnchanterValue = null;

			// With no info for the attribute, the level stays 1, so SetValue receives level 0 and
			// offset 0.
			uint level = 1;
            if (findInfo != null)
            {
                level = findInfo.EnchantAfterCount;
				level++;
            }

            nextEnchanterValue = SingleTon<DataManager>.Instance.GetTablePCEnchantReqReinforValue (level.ToString ());
            _listActorAttr [(int)attr].SetValue (attr, level - 1, findInfo == null || nextEnchanterValue == null ? 0 : findInfo.EnchantExp / (float)nextEnchanterValue.NeedPoint);

            _listEnchantPoint [(int)attr] = findInfo == null ? 0 : findInfo.EnchantExp;
            _listEnchantPointTemp [(int)attr] = findInfo == null ? 0 : findInfo.EnchantExp;
            _listEnchantPointBasic [(int)attr] = findInfo == null ? 0 : findInfo.EnchantExp;
        }
    }

    /// <summary>
    /// Must be called before Start, which reads _selectPc; the selected list is appended to, not
    /// replaced.
    /// </summary>
    public void SetSelectPc( ClientPcInfo pcInfo, List<PCInfo> selected, System.Action<List<PCInfo>> callbackOk )
    {
        _selectPc							= pcInfo;
		_selectMaterialPc.AddRange (selected);
        this.callbackOk						= callbackOk;
    }

	/// <summary>
	/// Splits a material's points across attributes: GiveReinforceValue for its grade, times each
	/// percentage from the proportion table for its class and role. For example, 100 points with
	/// ATK 0.4, DEF 0.3 and HP 0.3 adds 40, 30 and 30. Returns RefreshCal's verdict.
	/// </summary>
	public bool AddReFreshCal(LO_ClientNetwork.PCInfo selectMaterialPc, float duration)
    {
        LO_ClientNetwork.PCInfo instPCInfo              = selectMaterialPc;
        Table_PC pcInfo					= Common.GetTablePC (instPCInfo);
        Table_PCEnchant_Proportion proportionInfo       = SingleTon<DataManager>.Instance.GetTablePCEnchantProportion (pcInfo.ActorClassType, pcInfo.RoleType);
        Table_PCEnchant_ReinforValue reinforValue       = SingleTon<DataManager>.Instance.GetTablePCEnchantReinforValue (instPCInfo.Grade.ToString ());
		int giveEnchantPoint							= reinforValue.GiveReinforceValue;

		double atk										= giveEnchantPoint * proportionInfo.ATKPercentage;
		double def										= giveEnchantPoint * proportionInfo.DEFPercentage;
		double hp										= giveEnchantPoint * proportionInfo.HPPercentage;
		double evade									= giveEnchantPoint * proportionInfo.EVADEPercentage;
		double apply									= giveEnchantPoint * proportionInfo.APPLYPercentage;
		double cri										= giveEnchantPoint * proportionInfo.CRIPercentage;

		// A mismatch in the percentage sum only shows a message; the points are still added.
		if (atk + def + hp + evade + apply + cri != giveEnchantPoint)
		{
			ShowMessage ("atk + def + hp + evade + hit + cri not same giveValue", GlobalDefines.MessageType.OK);
		}

        // APPLY points go to slot 6 and CRI points to slot 5; slot 4 receives nothing from
        // materials.
        _listEnchantPointTemp [0] += atk;
        _listEnchantPointTemp [1] += def;
        _listEnchantPointTemp [2] += hp;
        _listEnchantPointTemp [3] += evade;
		_listEnchantPointTemp [6] += apply;
        _listEnchantPointTemp [5] += cri;

		return RefreshCal (duration, selectMaterialPc);
    }

    /// <summary>
    /// Subtracts exactly what AddReFreshCal added for the same character. It passes null to
    /// RefreshCal, so a removal skips the limit check and is never rejected.
    /// </summary>
    public void RemoveReFreshCal(LO_ClientNetwork.PCInfo selectMaterialPc, float duration)
    {
        LO_ClientNetwork.PCInfo instPCInfo              = selectMaterialPc;
        Table_PC pcInfo					= Common.GetTablePC (instPCInfo);
        Table_PCEnchant_Proportion proportionInfo       = SingleTon<DataManager>.Instance.GetTablePCEnchantProportion (pcInfo.ActorClassType, pcInfo.RoleType);
        Table_PCEnchant_ReinforValue reinforValue       = SingleTon<DataManager>.Instance.GetTablePCEnchantReinforValue (instPCInfo.Grade.ToString ());
        int giveEnchantPoint                            = reinforValue.GiveReinforceValue;

		double atk										= giveEnchantPoint * proportionInfo.ATKPercentage;
		double def										= giveEnchantPoint * proportionInfo.DEFPercentage;
		double hp										= giveEnchantPoint * proportionInfo.HPPercentage;
		double evade									= giveEnchantPoint * proportionInfo.EVADEPercentage;
		double apply									= giveEnchantPoint * proportionInfo.APPLYPercentage;
		double cri										= giveEnchantPoint * proportionInfo.CRIPercentage;

        _listEnchantPointTemp [0] -= atk;
        _listEnchantPointTemp [1] -= def;
        _listEnchantPointTemp [2] -= hp;
        _listEnchantPointTemp [3] -= evade;
        _listEnchantPointTemp [6] -= apply;
        _listEnchantPointTemp [5] -= cri;

		RefreshCal (duration, null);
    }

	/// <summary>
	/// Runs in two passes. When a material is being added, it first converts every attribute's
	/// pending points into level-ups from the current level and rejects the material if the table
	/// runs out or the total exceeds the remaining count. It then animates each gauge whose pending
	/// points changed.
	/// </summary>
	bool RefreshCal(float duration, LO_ClientNetwork.PCInfo selectMat)
	{
		long leftPoint										= _leftEnchantCount;
		if (selectMat != null)
		{
			for (ACTOR_ATTR_TYPE attr = ACTOR_ATTR_TYPE.ATK; (int)attr < 7; ++attr)
			{
				if (_listActorAttr [(int)attr] == null || _listActorAttr [(int)attr].IsNull () == true)
				{
					continue;
				}
				double newPoint									= _listEnchantPointTemp [(int)attr];
				// Points equal to the stored exp mean no material touched this attribute, so it
				// counts as zero level-ups.
				if (newPoint == _listEnchantPointBasic [(int)attr])
				{
					newPoint = 0;
				}

				int plusPoint									= _listActorAttr [(int)attr].GetLevelUpValue ((int)newPoint);

				// GetLevelUpValue returns 10000 when the table has no row for a level the points
				// would reach.
				if (plusPoint == 10000)
				{
					// Re-invoking the last clicked cell's callback toggles it off again, which
					// removes the material and rolls back its points before the message appears.
					_selectCellChar.callbackSelect.Invoke ();
					ShowMessageBox (Localization.Get ("238"), Localization.Get ("237"), string.Empty, GlobalDefines.MessageType.OK, null);
					return false;
				}

				// Each attribute's level-ups are charged against the remaining count; for example,
				// 18 left minus 1 and 2 leaves 15.
				leftPoint -= plusPoint;
			}

			if (leftPoint < 0)
			{
				_selectCellChar.callbackSelect.Invoke ();
				ShowMessageBox (Localization.Get ("815"), Localization.Get ("235"), string.Empty, GlobalDefines.MessageType.OK, null);
				return false;
			}
		}

        for (ACTOR_ATTR_TYPE attr = ACTOR_ATTR_TYPE.ATK; (int)attr < 7; ++attr)
        {
            if (_listActorAttr [(int)attr] == null || _listActorAttr [(int)attr].IsNull () == true)
            {
                continue;
            }

            // Only attributes whose pending points differ from the last animated value get a new
            // tween, and that value is recorded right after.
            if (_listEnchantPointTemp [(int)attr] != _listEnchantPoint [(int)attr])
            {
				double newPoint = _listEnchantPointTemp [(int)attr];
				if (newPoint == _listEnchantPointBasic [(int)attr])
				{
					newPoint = 0;
				}
                _listActorAttr [(int)attr].SetNewValue (newPoint, duration, _lblUsePoint, () =>
                    {
                        // Once the tween ends, the remaining label is recomputed as
                        // MaxEnchantCount minus whatever number _lblUsePoint then holds.
                        int usePoint = 0;
                        if (int.TryParse(_lblUsePoint.text, out usePoint))
                        {
                            _lblHavePoint.text = (_selectPc.MaxEnchantCount - usePoint).ToString();
                        }
                    }
                );
                _listEnchantPoint [(int)attr] = _listEnchantPointTemp [(int)attr];
            }
        }
		return true;
	}

    public void OnBtnOk()
    {
        // Without a callback, the panel stays open and nothing is returned.
        if (callbackOk != null)
        {
            callbackOk(_selectMaterialPc);
            base.OnBack();
        }
    }

    /// <summary>
    /// Auto-selects from scratch. It clears the chosen list, resets the points through Init, then
    /// fires each grid cell's select callback in order until one is rejected, which sets
    /// _isOverPoint.
    /// </summary>
    public void OnBtnFilterSelect()
	{
		if (_reUseGrid.GetCellData () != null)
		{
	        _selectMaterialPc.Clear();
	        Init ();
			_isOverPoint = false;
	        foreach (var cell in _reUseGrid.GetCellData())
	        {
				if (_isOverPoint == true)
					break;
	            ItemCellInvenCharacter cellChar          = (ItemCellInvenCharacter) cell;
	            cellChar.callbackSelect.Invoke();
	        }
			_reUseGrid.UpdateAllCellData();
		}
    }

    /// <summary>
    /// Rebuilds the grid from _listPcInfo, keeping only characters that pass the grade, class and
    /// role filters; cells for characters already chosen start selected.
    /// </summary>
    public override void ToogleChange()
    {
        base.ToogleChange();

        _reUseGrid.ClearItem (false);

        foreach (var pc in _listPcInfo)
        {
            if (IsFilerGrade (pc) && IsFilterActorClass (pc) &&
                IsFilterRoleType (pc) == true)
            {
                ItemCellInvenCharacter instCell		= new ItemCellInvenCharacter ();
                instCell.pcInfo						= pc;
                instCell.callbackSelect				= () =>
                    {
                        // Remembered so that RefreshCal can re-invoke this same callback to undo a
                        // rejected selection.
                        _selectCellChar				= instCell;
                        // 카운트 체크
                        if (_selectMaterialPc.Contains(pc) == false)
                        {
                            instCell.IsSelect			= true;
                        }
                        else
                        {
                            instCell.IsSelect			= false;
                        }

                        // With no remaining count, nothing is added or removed: the cell is forced
                        // off and a message is shown.
                        if (_leftEnchantCount > 0)
                        {
                            if (instCell.IsSelect == true)
                            {
								if (_selectMaterialPc.Contains (pc) == false)
								{
									_selectMaterialPc.Add (pc);
									// A rejection raises _isOverPoint, which ends the
									// OnBtnFilterSelect loop.
									_isOverPoint = !AddReFreshCal (pc, 1f);
								}
                            }
                            else
                            {
								if (_selectMaterialPc.Contains (pc) == true)
								{
									_selectMaterialPc.Remove (pc);
									RemoveReFreshCal (pc, 1f);
								}
                            }
                        }
                        else
                        {
							instCell.IsSelect			= false;
							ShowMessageBox(Localization.Get ("236"), Localization.Get ("235"), string.Empty, GlobalDefines.MessageType.OK, null);
                        }
                        // Redraws only this cell rather than the whole grid.
                        _reUseGrid.UpdateCellData( instCell.Index );
                    };

				if (_selectMaterialPc.Contains(pc) == true)
				{
					instCell.IsSelect = true;
				}

                _reUseGrid.AddItem (instCell);
            }
        }
        _reUseGrid.UpdateAllCellData();
    }

    public void OnBtnSortOrder()
    {
        // 정렬은 오름 차순 내림차순이 있으므로, 정렬기준변경은 다시 정렬함수를 할필요가없다.
        SingleTon<GameManager>.Instance.InvertSort = -SingleTon<GameManager>.Instance.InvertSort;
        _reUseGrid.repositionNow = true;
        // A value of -1 hides the order arrow and 1 shows it, matching the state set in Start.
        if (SingleTon<GameManager>.Instance.InvertSort == -1)
        {
            _goOrderChange.SetActive (false);
        }
        else
        {
            _goOrderChange.SetActive (true);
        }
    }

    // 보유한 캐릭터 정렬
    void Sorting(Comparison<IReuseCellData> sortFunc)
    {
        // The grid keeps the comparison and applies it on the next reposition.
        _reUseGrid.onCustomSort = sortFunc;
        _reUseGrid.repositionNow = true;
    }

    // 정렬바 플러스 버튼
    public void OnBtnSortOpen()
    {
        _goSortPanel.SetActive (true);
    }
    // 정렬바 닫기 버튼
    public void OnBtnSortClose()
    {
        _goSortPanel.SetActive (false);
    }

    /// <summary>
    /// Each OnSort handler installs its comparer and copies the clicked button's label text into
    /// the sort bar.
    /// </summary>
    public void OnSortLevel(GameObject lbl)
    {
        Sorting(Common.SortLevel);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }
    public void OnSortGrade(GameObject lbl)
    {
        Sorting(Common.SortGrade);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }
    public void OnSortFavor(GameObject lbl)
    {
        Sorting(Common.SortFavor);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }
    public void OnSortHp(GameObject lbl)
    {
        Sorting(Common.SortHp);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }
    public void OnSortAtt(GameObject lbl)
    {
        Sorting(Common.SortAtt);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }
    public void OnSortDef(GameObject lbl)
    {
        Sorting(Common.SortDef);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }
    public void OnSortApply(GameObject lbl)
    {
        Sorting(Common.SortApply);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }
    public void OnSortEvade(GameObject lbl)
    {
        Sorting(Common.SortEvade);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }
    public void OnSortCri(GameObject lbl)
    {
        Sorting(Common.SortCri);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }
    public void OnSortActivePoint(GameObject lbl)
    {
        Sorting(Common.SortActivePoint);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }
    public void OnSortGetTime(GameObject lbl)
    {
        Sorting(Common.SortGetTime);
        _lblSort.text		= lbl.GetComponent<UILabel>().text;
    }

    /// <summary>
    /// Drives one attribute row: level labels, a base slider, and an up slider that previews the
    /// gain. _curLevel, set by SetValue, is the starting point for both GetLevelUpValue and
    /// SetNewValue.
    /// </summary>
    public class ActorAttr
    {
        UILabel                             _lblLevel;
        UILabel                             _lblLevelUP;
        UnityEngine.GameObject              _goLevelUP;
        UISlider                            _twSlider;
        UISlider							_twSliderUP;
        UnityEngine.Transform               _activeTrans;

		UILabel					            _lblLevelCount;
		GameObject							_goYellowGauge;

		UILabel								_lblUpPoint;

		int									_curLevel;
		ACTOR_ATTR_TYPE						_attrType;

        /// <summary>
        /// A null transform leaves the row inert; every method that touches widgets returns early
        /// through the _activeTrans check.
        /// </summary>
        public ActorAttr( UnityEngine.Transform trans )
        {
            _activeTrans    = trans;
            if (trans != null)
            {
                Load (trans);
                Init ();
            }
        }

        public bool IsNull()
        {
			return _activeTrans == null;
        }

        public void Init()
        {
            if (_activeTrans == null)
            {
                return;
            }

            _lblLevel.text				= string.Empty;
            _lblLevelUP.text			= string.Empty;
            _goLevelUP.SetActive (false);
            _twSlider.Set( 0, true );
        }

        /// <summary>
        /// The base slider sits on the row transform itself; the other widgets are found by child
        /// name, and the up-point label starts hidden.
        /// </summary>
        public void Load(UnityEngine.Transform trans)
        {
            if (_activeTrans == null)
            {
                return;
            }
            _lblLevel						= FindChildRecursion.FindEnd(trans, "LevelNumberLabel").GetComponent<UILabel>();
            _lblLevelUP						= FindChildRecursion.FindEnd(trans, "LevelUpNumberLabel").GetComponent<UILabel>();
            _lblLevelCount					= FindChildRecursion.FindEnd(trans, "GaugeMultiply").GetComponent<UILabel>();
            _goLevelUP						= FindChildRecursion.FindEnd(trans, "LevelUpArrow").gameObject;
			_goYellowGauge					= FindChildRecursion.FindEnd(trans, "Gauge-max").gameObject;
            _twSlider						= trans.GetComponent<UISlider>();
			_twSliderUP						= FindChildRecursion.FindEnd (trans, "twSlider").GetComponent<UISlider>();
			_lblUpPoint						= FindChildRecursion.FindEnd (trans, "upPoint").GetComponent<UILabel> ();
			_lblUpPoint.gameObject.SetActive (false);
        }

        /// <summary>
        /// Both sliders tween from 0 to the level plus the fraction; for example, level 2 at a
        /// quarter of the next level's need shows 2.25.
        /// </summary>
        public void SetValue ( ACTOR_ATTR_TYPE attr, uint level, float offset)
        {
            if (_activeTrans == null)
            {
                return;
            }

			_attrType			= attr;
            _lblLevel.text		= level.ToString();
            _lblLevelUP.text	= level.ToString ();
            _lblLevel.gameObject.SetActive(true);
            TweenSliderCount.Begin( _twSlider, 0f, level + offset);
            TweenSliderCount.Begin( _twSliderUP, 0f, level + offset);

			_curLevel = (int)level;

			_lblUpPoint.gameObject.SetActive (false);
        }

		public int GetCurLevel()
		{
			return _curLevel;
		}

		/// <summary>
		/// Counts how many whole levels the points pay for, starting from the next level. With
		/// _curLevel 2, NeedPoint 100 for level 3 and 150 for level 4, 180 points leave 80 after
		/// level 3, stop before level 4, and return 4 - 1 - 2 = 1.
		/// </summary>
		public int GetLevelUpValue(int point)
		{
			var levelInfo = _curLevel + 1;
			var enchantInfo = SingleTon<DataManager>.Instance.GetTablePCEnchantReqReinforValue (levelInfo.ToString ());
			if (enchantInfo == null)
			{
				return 10000;
			}
			var nextPoint = enchantInfo.NeedPoint;

			while (point - nextPoint >= 0)
			{
				point -= nextPoint;
				levelInfo++;
				enchantInfo = SingleTon<DataManager>.Instance.GetTablePCEnchantReqReinforValue (levelInfo.ToString ());
				if (enchantInfo == null)
				{
					return 10000;
				}
				nextPoint = enchantInfo.NeedPoint;
			}

			return levelInfo - 1 - _curLevel;
		}

		/// <summary>
		/// Looks up this attribute's per-level stat gain; APPLY, CRI and EVADE go through
		/// Common.Get3float, and the others are floored to a whole number.
		/// </summary>
		decimal SetUpPoint()
		{
			var upInfo						= SingleTon<DataManager>.Instance.GetTablePCEnchantStatUpValue (((int)_attrType).ToString ());
			decimal type					= (decimal)upInfo.StatUpValue;
			if (_attrType == ACTOR_ATTR_TYPE.APPLY ||
				_attrType == ACTOR_ATTR_TYPE.CRI ||
				_attrType == ACTOR_ATTR_TYPE.EVADE)
			{
				type = (decimal)Common.Get3float ((float)type);
			}
			else
			{
				type = (decimal)Mathf.Floor ((float)type);
			}
			return type;
		}

		/// <summary>
		/// Starts from the base slider's current tween value (0 if it has no tween), adds one whole
		/// level for each NeedPoint the points cover, then adds the leftover fraction, and tweens
		/// the up slider there. For example, 2.25 with 180 points against needs of 100 and 150
		/// becomes 3, then 3 + 80/150, about 3.53.
		/// </summary>
		public void SetNewValue(double point, float duration, UILabel lblUse, System.Action callback)
		{
			if (_activeTrans == null)
			{
				return;
			}

			TweenSliderCount tscTemp = _twSlider.GetComponent<TweenSliderCount> ();
			float value = 0;
			if (tscTemp != null)
			{
				value = tscTemp.currentValue;
			}

			var nextLevel				= _curLevel + 1;
			var nextReqReinforValue		= SingleTon<DataManager>.Instance.GetTablePCEnchantReqReinforValue (nextLevel.ToString ());
			var nextPoint				= nextReqReinforValue.NeedPoint;

			while (point - nextPoint >= 0)
			{
				point -= nextPoint;
				nextLevel++;
				nextReqReinforValue		= SingleTon<DataManager>.Instance.GetTablePCEnchantReqReinforValue (nextLevel.ToString ());
				nextPoint				= nextReqReinforValue.NeedPoint;
				value++;
				value					= Mathf.Floor (value);
			}
			float offsetPoint			= (float)point / nextPoint;

			// 우선 현재 값을 적용하고 포인트는 그 위에 더해지게한다.
			if (offsetPoint > 0)
			{
				value = (int)value;
				value = value + (float)offsetPoint;
			}

			TweenSliderCount ts = TweenSliderCount.Begin (_twSliderUP, _goYellowGauge, lblUse, _lblLevelUP, _lblLevel, duration, value, _curLevel, _attrType, _lblUpPoint, () =>
				{
					if (callback != null)
						callback();
				}
			);
		}
    }
}
