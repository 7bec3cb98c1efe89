/*
 * Shows a popup with battle details for a clicked creature, covering name, icon, HP, skill slots,
 * stats, buffs, the selected skill and the action-point gauge. SetCharacterDetail must be called
 * before Start, because Start reads _target. SetCharacterDetail fills the header and skill icons,
 * has AttrHandler compute attrValue for the creature kind, writes the stat labels and adds one row
 * per active buff. Start then builds the splash-range helpers, wires each skill button to
 * OnBtnSkill with its index, shows skill 0 and fills the monster text and gauge. Summons,
 * characters and every other kind, which is treated as Enemy, take separate branches throughout.
 * Monsters above the player's account level show "??" in place of stats and skill details.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LO_ClientNetwork;

// 전투정보 UI Panel
public class Panel_BattleCharacterDetail : Panel_Base {
    [SerializeField]
    private UILabel _lblLevel;
    [SerializeField]
    private UILabel _lblName;
    [SerializeField]
    private UITexture _texPcIcon;

    [SerializeField]
    private UIProgressBar _barHp;
    [SerializeField]
    private UILabel _lblHp;

    [SerializeField]
    private UITexture[] _texSkillIcon;
    [SerializeField]
    private UILabel[] _lblSkillLevel;
    /// <summary>
    /// Index i of _texSkillIcon, _lblSkillLevel and _goSkillWrapper describes one skill slot;
    /// SetCharacterDetail hides every wrapper and then shows only the slots it fills.
    /// </summary>
    [SerializeField]
    private GameObject[] _goSkillWrapper;
    [SerializeField]
    private UILabel[] _lblSkillType;
    [SerializeField]
    private UILabel _lblCurSkillName;
    [SerializeField]
    private UIProgressBar _barSkillExp;
    [SerializeField]
    private UILabel _lblSkillExp;

    [SerializeField]
    private UILabel _lblCurSkillDesc;
    [SerializeField]
    private GameObject _goLblSkillNot;
    [SerializeField]
    private UILabel _lblSkillDist;
    /// <summary>
    /// Each transform becomes one Common.SkillSplashRange in Start, and Common.ShowSplash draws the
    /// selected skill's grid on them.
    /// </summary>
    [SerializeField]
    private Transform[] _transSkillSplashRange;
    /// <summary>
    /// Button i is wired to OnBtnSkill(i), which uses i to index the target's skill tables.
    /// </summary>
    [SerializeField]
    private UIButton[] _btnHaveSkill;
    [SerializeField]
    private UILabel _lblMonsterInfo;
    [SerializeField]
    private UILabel _lblAttack;
    [SerializeField]
    private UILabel _lblHitRate;
    [SerializeField]
    private UILabel _lblCriRate;
    [SerializeField]
    private UILabel _lblDef;
    [SerializeField]
    private UILabel _lblAvoidRate;
    [SerializeField]
    private UILabel _lblActionPoint;

    [SerializeField]
    private UITable _tableBuffWrapper;
    [SerializeField]
    private GameObject _goEffectNone;
    [SerializeField]
    private GameObject _goHaveEffect;
    [SerializeField]
    private GameObject _goMonsterInfo;

    [SerializeField]
    private UILabel _lblAp;
    [SerializeField]
    private UILabel _lblApPersent;
    /// <summary>
    /// One sprite per action-point step; Start enables as many of them as the truncated TurnPos.
    /// </summary>
    [SerializeField]
    private UISprite[] sprAp;

    /// <summary>
    /// Pivoted to the left only for targets that are neither summons nor characters.
    /// </summary>
    [SerializeField]
    private UIWidget _wrapper;
    [SerializeField]
    private UISprite _sprSkillAttr;

    private Creature _target;
    private List<Common.SkillSplashRange> _listSkillRanage = new List<Common.SkillSplashRange>();

    /// <summary>
    /// Attribute table indexed by [VALUE_TYPE, ACTOR_ATTR_TYPE] and filled by AttrHandler in
    /// SetCharacterDetail. UpdateStatus reads it, and OnBtnSkill passes it to the skill
    /// descriptions of summons and characters.
    /// </summary>
    private float[,] attrValue = new float[2, 16];

    private void Start()
    {
        this.Show(true , false, true);
        KeyListener.GetClass().AddPopupObj(this.gameObject);

        foreach(Transform t in _transSkillSplashRange)
        {
            Common.SkillSplashRange info = new Common.SkillSplashRange();
            info.LoadUI(t);
            _listSkillRanage.Add(info);
        }

        int i = 0;
        foreach(UIButton b in _btnHaveSkill)
        {
            // Binds by method name with the loop index as the int argument, so button i opens
            // skill i, and renaming OnBtnSkill breaks the binding.
            Common.AddonClickEvent(this, b, "OnBtnSkill", i, typeof(int));
            i++;
        }

        // Skill 0 is shown by default, which requires the target to have at least one skill entry.
        this.OnBtnSkill(0);
        _goMonsterInfo.SetActive(false);

        // ** 서머너와 캐릭터는 능력치가 나오고 몬스터만 몬스터 정보를 보이게한다 **
        if(_target.CreatureType != GlobalDefines.eCreatureType.SUMMON && _target.CreatureType != GlobalDefines.eCreatureType.CHARACTER)
        {
            _wrapper.pivot = UIWidget.Pivot.Left;
            _goMonsterInfo.SetActive(true);
            // Any target that is neither a summon nor a character is cast to Enemy here.
            _lblMonsterInfo.text = ((Enemy)_target).TableMonster.Mob_Info;
        }


        foreach(UISprite spr in sprAp)
        {
            spr.enabled = false;
        }

        if(_target != null && _target.ViewTurnInfo != null)
        {
            // TurnPos is truncated to an int and used as the count of lit sprites, so 7.6 lights
            // 7. At 10 or more the percent label shows apIdx*10, so 10 reads 100%; apIdx must not
            // exceed sprAp.Length.
            int apIdx = (int)(_target.ViewTurnInfo.TurnPos);
            if(apIdx >= 10){
                _lblAp.gameObject.SetActive(true);
                _lblApPersent.text = apIdx*10 + "%";
            }else{
                _lblAp.gameObject.SetActive(false);
            }

            for(int j = 0; j < apIdx; j++)
                sprAp[j].enabled = true;
        }

        BackGroundClose();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }

    public void OnBtnTab()
    {
        _tableBuffWrapper.repositionNow = true;
    }

    // 클릭한 캐릭터 정보 받기
    public void SetCharacterDetail(Creature target)
    {
        _target = target;

        // Every slot is hidden first, and each branch re-shows only the slots it fills, so slots
        // from a creature shown earlier do not linger.
        Array.ForEach(_goSkillWrapper, g => g.SetActive(false));
        _lblLevel.text = "Lv. " +  target.GetLevel();

        if(target.CreatureType == GlobalDefines.eCreatureType.SUMMON)
        {
            Summon s = target as Summon;
            _lblName.text = s.TableSummon.Name;
            _texPcIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadTbTexture(s.TableSummon.SummonTbarIconID);

            _barHp.Set(s.GetCurrentHpSlider(), true);
            _lblHp.text = s.GetCurrentHPString();

            // ** 서머너 스킬 아이콘과 레벨 **
            for(int i = 0; i < s.GetSummonEnterInfo().HaveSkillList.Count; i++)
            {
                _lblSkillLevel[i].text = "Lv. " + s.GetSummonEnterInfo().HaveSkillList[i].SkillLevel;
                _texSkillIcon[i].mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(s.TableSkill[i].SkillIconIDCircle);
                _goSkillWrapper[i].SetActive(true);
            }

            List<EquippedItemMok> listEquippedItemMok = new List<EquippedItemMok>();
            List<Table_PC> listItemSupport = new List<Table_PC>();

            // 서머너의 능력치는 summonTable에서 가져온다.
            AttrHandler.Instance.UpdateAttrSummon(ref attrValue, s.TableSummonAblity, s.GetSummonEnterInfo().Grade, s.GetSummonEnterInfo().Level);

            UpdateStatus(attrValue);
        }
        else if(target.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
        {
            Character c = target as Character;
            _lblName.text = c.TablePC.Name;
            _texPcIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadPcInvenTexture(c.TableSkin.PCInvenIconID);

            _barHp.Set(c.GetCurrentHpSlider(), true);
            _lblHp.text = c.GetCurrentHPString();

            // ** char_skill slot의 번호로 표기된다 **
            for(int i = 0; i < c.TableSkill.Count; i++)
            {
                // Skills with a slot type above SKILLSLOTMAX get no slot, and their index is
                // skipped rather than compacted. Slot i therefore matches TableSkill[i],
                // HaveSkillList[i] and the index OnBtnSkill receives.
                if(c.TableSkill[i].SkillSlotType > GlobalDefines.Const.SKILLSLOTMAX)
                    continue;
                _lblSkillLevel[i].text = "Lv. " + c.PC.HaveSkillList[i].SkillLevel;
                _texSkillIcon[i].mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(c.TableSkill[i].SkillIconIDCircle);
                _goSkillWrapper[i].SetActive(true);
            }
            List<EquippedItemMok> listEquippedItemMok = new List<EquippedItemMok>();
            List<Table_PC> listItemSupport = new List<Table_PC>();

            // Equipment is split in two: non-PC items become EquippedItemMok with their enchant
            // level, while PCITEM entries are looked up as Table_PC by ItemSN. Both lists feed
            // UpdateAttrPC.
            foreach(PCEquipSlotInfo iter in c.PC.PCEquipSlotList)
            {
                if(iter.EquippedItemInfo.ItemType != (int)ITEM_TYPE.PCITEM)
                {
                    Table_ItemEquip tableItemEquip = SingleTon<DataManager>.Instance.GetTableItemEquip(iter.EquippedItemInfo.ItemKeyString);
                    EquippedItemMok itemMok = new EquippedItemMok(tableItemEquip, iter.EquippedItemInfo.EnchantLevel);
                    listEquippedItemMok.Add(itemMok);
                }
                else
                {
                    // PC 아이템 정보
                    Table_PC tablePC = SingleTon<DataManager>.Instance.GetTablePC(iter.EquippedItemInfo.ItemSN);
                    listItemSupport.Add(tablePC);
                }
            }

            AttrHandler.Instance.UpdateAttrPC(ref attrValue, c.TablePC, c.TablePCAblity, c.PC.Grade, c.PC.Level, listEquippedItemMok, listItemSupport, c.PC.PCEnchantAttrInfoList);
            UpdateStatus(attrValue);
        }
            
        else // 몬스터라면
        {
            Enemy e = target as Enemy;
            // Monster attributes use the table's StartGrade together with the level from the
            // network info.
            AttrHandler.Instance.UpdateAttrMonster(ref attrValue, e.TableMonsterAblity, e.TableMonster.StartGrade, e.NetMonsterInfo.Level);

            _lblName.text = e.TableMonster.Name;
            _texPcIcon.mainTexture = SingleTon<ResourceManager>.Instance.LoadTbTexture(e.TableMonster.MonsterTbarIconID);

            _barHp.Set(e.GetCurrentHpSlider(), true);
            _lblHp.text = e.GetCurrentHPString();

            Table_SkillGroup eSkillGroup = SingleTon<DataManager>.Instance.GetTableSkillGroup(e.TableMonster.SkillGroupIndex);
            for(int i = 0; i < e.TableSkill.Count; i++)
            {

                // Monster slots are capped by a literal 5 and by the label array length, so i
                // never exceeds the slot arrays here.
                if(e.TableSkill[i].SkillSlotType > 5)
                    continue;

                if(i >= _lblSkillLevel.Length)
                    continue;

                _lblSkillLevel[i].text = "Lv. " + Common.GetSkillGroupLevel(eSkillGroup, e.TableSkill[i].Key);

                _texSkillIcon[i].mainTexture = SingleTon<ResourceManager>.Instance.LoadSkillIconTexture(e.TableSkill[i].SkillIconIDCircle);
                _goSkillWrapper[i].SetActive(true);
            }

            UpdateStatus(attrValue);
        }

        // Buff rows are built for every creature kind from its aid.
        ApplyBuff(target.GetAid());
    }

    private void ApplyBuff(ulong aid)
    {

        // 중첩 버프관련.
        List<S2C_APPLY_BUFF> listBuff = MonoSingleton<BattleManager>.Instance.GetCreatureBuff(aid);

        // With no buffs only the none marker is shown.
        if(listBuff.Count == 0){
            _goEffectNone.SetActive(true);
        }else{
            _goEffectNone.SetActive(false);
        }

        for(int i = 0; i < listBuff.Count; i++)
        {
            S2C_APPLY_BUFF s = listBuff[i];

            //버프처리 리스트갱신
            Table_BuffEffect_Client buffEffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(s.BuffTableKeyString);

            UIBattleApplyBuffDesc buffInfo = null;

            // One new row per buff is added as a child of the buff table on each call; OnBtnTab
            // flags the table for re-layout.
            buffInfo = NGUITools.AddChild(_tableBuffWrapper.gameObject
                , SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBattleApplyBuffDesc")).GetComponent<UIBattleApplyBuffDesc>();
            buffInfo.gameObject.SetActive(true);

            // A row whose BuffSortIndex has no description stays active but is left unfilled.
            Table_BuffEffect_Client.BuffDesc desc = buffEffect.GetBuffDesc(s.BuffSortIndex);

            if(desc != null) {
                // Percent-type values are scaled by 100 and printed with at most two decimals:
                // AttrValue 0.155 gives 15.5, and a plain value of 2.0 prints as 2. The number is
                // then substituted into the description's format string.
                double valueRoundDown = s.AttrValue * ((desc.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT)? 100:1 );
                string printString = string.Format("{0:0.##}", valueRoundDown);
                printString = string.Format(desc.BuffEffectType_Desc, printString);

                buffInfo.SetBattleApplyBuff(desc.BuffIcon, printString, desc.BuffEffectLeftCount, s.LeftRoundCount);
            }
        }
    }

    private void UpdateStatus(float[,] attrValue)
    {
        // 몬스터인경우 공격력 방어력은 취약도, 내성에 제한은 있어도 실제값을 제공하므로 실제값 표시 (그전에는 max min 을 표시해서 능력치가 안정해진값처럼 제공)
        _lblAttack.text = ((int)attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.ATK]).ToString();
        _lblDef.text = ((int)attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.DEF]).ToString();

        // 히트율의 경우 실제 계산되는 상태는 확률값이므로 1.0 기준 100% 가 된다.
        float realValue = attrValue[(int)VALUE_TYPE.RATE, (int)ACTOR_ATTR_TYPE.APPLY] * 100f;
        // Rate values are fractions, so 0.853 prints as 85.3% and 0.5 as 50%.
        _lblHitRate.text = string.Format("{0:0.##}", realValue) + "%";

        // 회피는 수치의 유리함이 있지만 실제 회피 보정상태이므로 1.0 기준 100% 가 된다.
        realValue = attrValue[(int)VALUE_TYPE.RATE, (int)ACTOR_ATTR_TYPE.EVADE] * 100f;
        _lblAvoidRate.text = string.Format("{0:0.##}", realValue) + "%";

        // Critical rate is computed for every target but printed only for non-monsters.
        realValue = attrValue[(int)VALUE_TYPE.RATE, (int)ACTOR_ATTR_TYPE.CRI] * 100f;

        // 몬스터정보와 정보보기 제한
        if(_target.CreatureType == GlobalDefines.eCreatureType.MONSTER){
            UserInfo user = SingleTon<DataManager>.Instance.GetUserInfo();
            // A monster whose GetInfoAccLevel is above the player's account level hides attack,
            // defense, hit and evade. Critical rate is hidden for every MONSTER regardless of
            // level.
            if(user.AccountLevel < ((Enemy)_target).GetInfoAccLevel()){
                _lblAttack.text = "??";
                _lblDef.text = "??";
                _lblHitRate.text = "??%";
                _lblAvoidRate.text = "??%";
            }
            _lblCriRate.text = "??%";
        }else{
            _lblCriRate.text = string.Format("{0:0.##}", realValue) + "%";
        }

        // 활력은 능력치 그 자체
        _lblActionPoint.text = attrValue[(int)VALUE_TYPE.ABS, (int)ACTOR_ATTR_TYPE.TURNSPEED].ToString();
    }

    // 클릭한 캐릭터의 스킬 정보 받기
    public void OnBtnSkill(int index)
    {
        // The locked marker is cleared first and re-shown only for a level-restricted monster.
        _goLblSkillNot.SetActive(false);
        Table_SkillLevel tableSkillLevel = null;
        // ** 서머너의 스킬 정보 **
        if(_target.CreatureType == GlobalDefines.eCreatureType.SUMMON)
        {
            Summon s = _target as Summon;

            // index must be valid for TableSkill, TableSkillLevel and HaveSkillList, which are
            // read in parallel.
            Table_Skill tSkill = s.TableSkill[index];
            tableSkillLevel = s.TableSkillLevel[index];

            //레벨치삽입 - desc:none
            _lblCurSkillName.text = Localization.Format("414",tableSkillLevel.SkillLevel, tSkill.SkillName);
            _lblCurSkillDesc.text = Common.GetSkillDesc(tSkill, tableSkillLevel, attrValue);
            Table_Grid grid = SingleTon<DataManager>.Instance.GetTableGrid(tableSkillLevel.GridIndex);
            Common.ShowSplash(_listSkillRanage, grid);
            _lblSkillDist.text = tableSkillLevel.Distance.ToString();

            // Only the first buff-effect index of the skill level is looked up.
            Table_BuffEffect_Client buffEffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(tableSkillLevel.BuffEffectIndex[0]);
            List<Table_BuffEffect_Client.BuffDesc> listBuffDesc = buffEffect.GetListBuffDesc();

            int naturalLevel = tableSkillLevel.SkillLevel;
            _goHaveEffect.SetActive(true);

            int reqExp = SingleTon<DataManager>.Instance.GetSkillExpRequire(naturalLevel.ToString(), naturalLevel);
            // Progress is current SkillExp over the requirement for the skill's level, so 30 of
            // 120 sets the bar to 0.25 and the label to 30/120. The float cast keeps the division
            // from truncating to 0.
            _barSkillExp.Set((float)s.GetSummonEnterInfo().HaveSkillList[index].SkillExp / reqExp, true);
            _lblSkillExp.text = s.GetSummonEnterInfo().HaveSkillList[index].SkillExp + "/" + reqExp;

        }
        // ** 플레이어 캐릭터의 스킬 정보 **
        else if(_target.CreatureType == GlobalDefines.eCreatureType.CHARACTER)
        {
            Character c = _target as Character;

            Table_Skill tSkill = c.TableSkill[index];
            tableSkillLevel = c.TableSkillLevel[index];

            _lblCurSkillName.text = Localization.Format("414",tableSkillLevel.SkillLevel, tSkill.SkillName);
            _lblCurSkillDesc.text = Common.GetSkillDesc(tSkill, tableSkillLevel, attrValue);

            Table_Grid grid = SingleTon<DataManager>.Instance.GetTableGrid(tableSkillLevel.GridIndex);
            Common.ShowSplash(_listSkillRanage, grid);
            _lblSkillDist.text = tableSkillLevel.Distance.ToString();

            Table_BuffEffect_Client buffEffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(tableSkillLevel.BuffEffectIndex[0]);

            List<Table_BuffEffect_Client.BuffDesc> listBuffDesc = buffEffect.GetListBuffDesc();
            int naturalLevel = tableSkillLevel.SkillLevel;
            _goHaveEffect.SetActive(true);

            int reqExp = SingleTon<DataManager>.Instance.GetSkillExpRequire(naturalLevel.ToString(), naturalLevel);
            _barSkillExp.Set((float)c.PC.HaveSkillList[index].SkillExp / reqExp, true);
            _lblSkillExp.text = c.PC.HaveSkillList[index].SkillExp + "/" + reqExp;

        }
        else // ** 몬스터의 스킬 정보 **
        {
            // Monster skills have no experience, so the exp bar and label are hidden.
            _lblSkillExp.gameObject.SetActive(false);
            _barSkillExp.gameObject.SetActive(false);
            Enemy enemy = _target as Enemy;
            // ** 출현몬스터는 실제 몬스터에 적용된 스킬그룹 레벨로 레벨 읽음
            Table_SkillGroup skillGroup = SingleTon<DataManager>.Instance.GetTableSkillGroup(enemy.TableMonster.SkillGroupIndex);
            Table_Skill table_skill = enemy.TableSkill[index];
            // The level comes from the monster's skill group rather than a per-creature list, and
            // selects the matching Table_SkillLevel row.
            int curSkillLvl = Common.GetSkillGroupLevel(skillGroup, table_skill.Key);
            tableSkillLevel = SingleTon<DataManager>.Instance.GetTableSkillLevel(table_skill.Key, curSkillLvl);

            // Name, description, splash and distance are written only for MONSTER-type targets.
            if(_target.CreatureType == GlobalDefines.eCreatureType.MONSTER)
            {
                // 몬스터정보와 정보보기 제한
                UserInfo user = SingleTon<DataManager>.Instance.GetUserInfo();
                if(user.AccountLevel < enemy.GetInfoAccLevel())
                {
                    _lblCurSkillName.text = "?????";
                    _lblCurSkillDesc.text = string.Empty;
                    _goLblSkillNot.SetActive(true);
                    _lblSkillDist.text = "?";
                }
                else
                {
                    _goLblSkillNot.SetActive(false);
                    // 레벨 표시 제어
                    _lblCurSkillName.text = Localization.Format("414",curSkillLvl, table_skill.SkillName);
                    // Monster descriptions take the enemy itself instead of attrValue.
                    _lblCurSkillDesc.text = Common.GetSkillDesc(table_skill, tableSkillLevel, enemy);
                    Table_Grid grid = SingleTon<DataManager>.Instance.GetTableGrid(tableSkillLevel.GridIndex);

                    Common.ShowSplash(_listSkillRanage, grid);
                    _lblSkillDist.text = tableSkillLevel.Distance.ToString();
                }
            }

            Table_BuffEffect_Client buffEffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(tableSkillLevel.BuffEffectIndex[0]);
            List<Table_BuffEffect_Client.BuffDesc> listBuffDesc = buffEffect.GetListBuffDesc();
            _goHaveEffect.SetActive(true);
        }

        // Every branch sets tableSkillLevel, so the attribute icon updates for all kinds,
        // including locked monsters.
        SKILL_ATTR skillAttr = (SKILL_ATTR)tableSkillLevel.MagicSkillAttrType;
        _sprSkillAttr.spriteName = Common.GetSkillAttrIconName(skillAttr);
    }
}
