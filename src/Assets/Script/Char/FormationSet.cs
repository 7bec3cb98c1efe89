/*
 * Drives the formation board's overlays: attack-range columns, attack and buff splash tiles on a
 * 3x3 grid, buff icon labels, add-character markers and a move-character mode. Start builds the
 * column table from child objects and attaches LineData to each character and monster line. Later,
 * the public Show* methods stop running coroutines and start one that first runs Init to hide what
 * is showing, then lights new tiles. Grid tiles are indexed 0 to 8 in the tile lists and given as
 * 1-based spots in the coroutines, with row = index / 3 and column = index % 3. ListTarget is
 * rebuilt by the splash coroutines from ListEnemy, whose entries are looked up by tile index.
 */
using GlobalDefines;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class FormationSet : MonoSingleton<FormationSet>
{
    /// <summary>
    /// One attack-range marker: LineColl is the _dicAttackRange key of the column it belongs to,
    /// and Range is the object toggled to show it.
    /// </summary>
    [Serializable]
    public class AttackRange
    {
        [SerializeField]
        public int LineColl { get; set; }
        public GameObject Range { get; set; }
    }

    /// <summary>
    /// Maps a column key to its three range markers; AttackRangeSet fills keys 0-2 from the
    /// character side and 3-5 from the monster side, so Count is 6 once Start has run.
    /// </summary>
    private Dictionary<int, List<AttackRange>> _dicAttackRange = new Dictionary<int, List<AttackRange>>();

    /// <summary>
    /// Indexed by 0-based grid tile 0-8; SetShowSplash activates entries at computed tile indices,
    /// and each entry needs an Animator for the "off" trigger in coAttackSplashRangeInit.
    /// </summary>
    [SerializeField]
    private List<GameObject> _listAttackSplashRange = new List<GameObject>();
    /// <summary>
    /// Highlight for the clicked tile, indexed the same way as _listAttackSplashRange.
    /// </summary>
    [SerializeField]
    private List<GameObject> _listAttackSplashRangeTab = new List<GameObject>();
    /// <summary>
    /// Buff tile highlights indexed 0-8, each also needing an Animator.
    /// </summary>
    [SerializeField]
    private List<GameObject> _listBuffSplashRange = new List<GameObject>();
    /// <summary>
    /// Indexed by the line numbers handed to ShowAddCharacter.
    /// </summary>
    [SerializeField]
    private List<FormationAddCharacter> _listAddCharacter = new List<FormationAddCharacter>();
    /// <summary>
    /// The first entry's active state decides whether UpdateEx keeps polling input, so the list
    /// must not be empty while move mode runs.
    /// </summary>
    [SerializeField]
    private List<GameObject> _listMoveCharacter = new List<GameObject>();

    [SerializeField]
    private Transform[] characterlines;
    [SerializeField]
    private Transform[] monsterlines;
    /// <summary>
    /// Filled by Start in characterlines and monsterlines order; _listPcData[i] is the anchor
    /// transform for buff icons on tile i.
    /// </summary>
    public List<LineData> _listEnemyData = new List<LineData>();
    public List<LineData> _listPcData = new List<LineData>();

    public List<FormationCharacterPick> _listFormationChr = new List<FormationCharacterPick>();

    /// <summary>
    /// Icon objects spawned by the buff coroutines; ClearBuffeffect destroys them and empties the
    /// list.
    /// </summary>
    private List<UIFormationBuffEffect> _listBuffeffect = new List<UIFormationBuffEffect>();

    public Panel_SquadInfo PanelSquadInfo { get; set; }
    
    /// <summary>
    /// Set true by ShowAttackRange and false by ShowSplashClick; coAttackRange checks it after its
    /// reveal, so a click made meanwhile is not replaced by the automatic splash.
    /// </summary>
    private bool _defalutSplash = true;

    
    // 공격 가능 적 리스트.
    public List<Enemy> ListEnemy = new List<Enemy>();

    /// <summary>
    /// Rebuilt by SetShowSplash; the clicked tile's enemy ends up at index 0 and the others follow
    /// in grid order.
    /// </summary>
    public List<Enemy> ListTarget = new List<Enemy>();

    /// <summary>
    /// Line indices to reveal when coShowAddCharacter runs; it holds the caller's list itself, not
    /// a copy, so later changes to that list show up.
    /// </summary>
    List<int> listBuffLines = new List<int>();

    /// <summary>
    /// Set when a touch begins during move mode, so only a release that follows a seen press ends
    /// move mode.
    /// </summary>
    bool _touchBegin;
    void Start()
    {
        Transform chr = FindChildRecursion.FindEnd(transform, "character");
        Transform mstr = FindChildRecursion.FindEnd(transform, "monster");
        int lineColl = 0;
        // lineColl carries over between the two calls, so the character columns get keys 0-2 and
        // the monster columns get keys 3-5.
        lineColl = AttackRangeSet(chr, lineColl);
        lineColl = AttackRangeSet(mstr, lineColl);

        // Line setup runs only when a character child was found; the monster lines are set up
        // inside the same check.
        if (chr)
        {
            SpotData spotData = new SpotData();
            // LineSlot numbers run 1, 2, 3... per side in array order.
            int idx = 1;
            foreach (Transform child in characterlines)
            {
                LineData lineData = child.gameObject.AddComponent<LineData>();
                lineData.LineSlot = idx++;
                spotData._pcSpwanPosition.Add(child.transform);
                lineData.transform.localRotation = Quaternion.Euler(0, 0, 0);
                _listPcData.Add(lineData);
            }
            idx = 1;
            foreach (Transform child in monsterlines)
            {
                LineData lineData = child.gameObject.AddComponent<LineData>();
                lineData.LineSlot = idx++;
                spotData._monsterSpwanPosition.Add(child.transform);
                lineData.transform.localRotation = Quaternion.Euler(0, 0, 0);
                _listEnemyData.Add(lineData);
            }

            // Needs a StageMapData on this same object; the spot data collected above becomes its
            // spawn points.
            StageMapData stageMapData = GetComponent<StageMapData>();
            stageMapData.SpotData.Add(spotData);
            stageMapData.SpotData.Add(spotData);
            stageMapData.SpotSetting();
        }
    }

    /// <summary>
    /// Returns the board to idle: ends move mode, cancels every running overlay coroutine, hides
    /// ranges and splashes via Init, and destroys the buff icons.
    /// </summary>
    public void FormaiontInit()
    {
        MoveCharacterInit();
        StopAllCoroutines();
        StartCoroutine(Init());
        ClearBuffeffect();
    }

    /// <summary>
    /// Move-mode input loop started by ShowMoveCharacter. It waits for the end of the first frame,
    /// then checks input every frame while the first move character is active, until it is stopped
    /// by name or by StopAllCoroutines.
    /// </summary>
    IEnumerator UpdateEx()
    {
        yield return new WaitForEndOfFrame();
        while (true)
        {
            if (_listMoveCharacter[0].activeSelf)
            {
                ProcBase();
            }
            yield return null;
        }
    }


    private void ProcBase()
    {
        // Editor builds read the left mouse button; device builds read touches.
        if (Application.isEditor)
        {
            ProcessMouse();
        }
        else
        {
            ProcessTouch();
        }
    }

    private void ProcessMouse()
    {
        // A left-button release ends move mode; unlike the touch path, no press has to be seen
        // first.
        if (Input.GetMouseButtonUp(0))
        {
            MoveCharacterInit();
        }
    }

    private void ProcessTouch()
    {
        // Scans all current touches; the first Ended touch after a Began ends move mode and stops
        // the scan.
        for (int t = 0; t < Input.touches.Length; ++t)
        {
            Touch touch = Input.touches[t];

            if (touch.phase == TouchPhase.Began)
            {
                _touchBegin = true;
            }
            else if (touch.phase == TouchPhase.Ended && _touchBegin)
            {
                _touchBegin = false;
                MoveCharacterInit();

                break;
            }
        }
    }

    



    /// <summary>
    /// Hides every add-character marker at once, without the fade used by ShowAddCharacter.
    /// </summary>
    public void AddCharacterInit()
    {
        _listAddCharacter.ForEach(g =>
        {
            g.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Leaves move mode: stops UpdateEx (by name, matching how ShowMoveCharacter starts it), hides
    /// the move markers, and switches the pick and add-character components back on, skipping null
    /// entries.
    /// </summary>
    public void MoveCharacterInit()
    {
        StopCoroutine("UpdateEx");
        _listMoveCharacter.ForEach(g =>
        {
            g.gameObject.SetActive(false);
        });

        foreach(FormationCharacterPick pick in _listFormationChr)
        {
            if (pick != null)
            {
                pick.enabled = true;
            }
        }

        foreach (FormationAddCharacter addChr in _listAddCharacter)
        {
            if (addChr != null)
            {
                addChr.enabled = true;
            }
        }
    }

    /// <summary>
    /// Common reset run before each new overlay. It hides all range columns at once, then waits for
    /// the attack splash fade and after that the buff splash fade; each fade takes 0.1 s, and only
    /// when something in that list is showing.
    /// </summary>
    IEnumerator Init()
    {
        foreach (KeyValuePair<int, List<AttackRange>> item in _dicAttackRange)
        {
            item.Value.ForEach(a => a.Range.SetActive(false));
        }

        yield return StartCoroutine(coAttackSplashRangeInit());
        yield return StartCoroutine(coBuffSplashRangeInit());
    }

    IEnumerator coAttackSplashRangeInit()
    {
        // When nothing is visible, the trigger and the wait are skipped, so the reset costs no
        // time; otherwise every tile plays "off", gets 0.1 s, and is then deactivated.
        if (_listAttackSplashRange.Find(p => p.activeSelf == true) != null)
        {
            _listAttackSplashRange.ForEach(p => p.GetComponent<Animator>().SetTrigger("off"));
            _listAttackSplashRangeTab.ForEach(p => p.GetComponent<Animator>().SetTrigger("off"));
            yield return new WaitForSeconds(.1f);
            _listAttackSplashRange.ForEach(p => p.SetActive(false));
            _listAttackSplashRangeTab.ForEach(p => p.SetActive(false));
        }
    }

    IEnumerator coBuffSplashRangeInit()
    {
        if (_listBuffSplashRange.Find(p => p.activeSelf == true) != null)
        {
            _listBuffSplashRange.ForEach(p => p.GetComponent<Animator>().SetTrigger("off"));
            yield return new WaitForSeconds(.1f);
            _listBuffSplashRange.ForEach(p => p.SetActive(false));
        }
    }

    /// <summary>
    /// Same fade-out pattern, applied to the add-character markers.
    /// </summary>
    IEnumerator coAddCharacterInit()
    {
        if (_listAddCharacter.Find(p => p.gameObject.activeSelf == true) != null)
        {
            _listAddCharacter.ForEach(p => p.GetComponent<Animator>().SetTrigger("off"));
            yield return new WaitForSeconds(.1f);
            _listAddCharacter.ForEach(p => p.gameObject.SetActive(false));
        }
    }

    /// <summary>
    /// For i = 1 to 3, collects the base_ATKRange child under line1-i, line2-i and line3-i of the
    /// given root into one list stored under key lineColl, then advances lineColl and returns the
    /// next free key. Example: called with 0, it fills keys 0, 1 and 2 and returns 3. A key that
    /// already exists keeps its first list.
    /// </summary>
    private int AttackRangeSet(Transform monster, int lineColl)
    {
        for (int i = 1; i < 4; i++)
        {
            List<AttackRange> attrgeList = new List<AttackRange>();
            for (int j = 1; j < 4; j++)
            {
                var line = FindChildRecursion.FindEnd(monster, string.Format("line{0}-{1}", j, i));
                var range = FindChildRecursion.FindEnd(line, "base_ATKRange");
                AttackRange data = new AttackRange();
                data.LineColl = lineColl;
                data.Range = range.gameObject;
                attrgeList.Add(data);
            }

            if(!_dicAttackRange.ContainsKey(lineColl))
                _dicAttackRange.Add(lineColl, attrgeList);
            lineColl++;
        }
        return lineColl;
    }

    


    public void ShowAttackRange(int pos, int range)
    {
        // Also stops every other coroutine on this component, including move-mode polling and buff
        // overlays.
        StopAllCoroutines();
        _defalutSplash = true;
        StartCoroutine(coAttackRange(pos, range));
    }

    /// <summary>
    /// Reveals columns pos+1 through pos+range, one every 0.2 s, never past key 5. Example: pos 2
    /// and range 2 light keys 3 and 4; index then becomes min(4, 4) = 4 and the default splash
    /// opens on spot 5. With pos 1 and range 1, only key 2 lights, and min(2, 4) = 2 is below 3, so
    /// no splash opens.
    /// </summary>
    IEnumerator coAttackRange(int pos, int range)
    {
        
        ListTarget.Clear();
        yield return StartCoroutine(Init());
        
        yield return null;
        var index = pos + 1;
        while (index <= range + pos && _dicAttackRange.Count > index)
        {
            yield return new WaitForSeconds(.2f);
            var listAttackRange = _dicAttackRange[index];

            listAttackRange.ForEach(a => a.Range.SetActive(true));
            index++;
        }
        index = Math.Min(pos + range, 4);
        
        if (_defalutSplash)
        {
            // Because of the pre-increment, the default spot is always 4 or 5: 4 when pos + range
            // is 3, and 5 when it is 4 or more.
            if (index >= 3) ShowSplash(++index);
        }
    }

    /// <summary>
    /// Player-chosen splash on a 1-based spot. It does not stop other coroutines, and clearing
    /// _defalutSplash keeps a column reveal still in progress from replacing this choice.
    /// </summary>
    public void ShowSplashClick(int spot)
    {
        _defalutSplash = false;
        StartCoroutine(coShowSplashClick(spot));
    }

    public void ShowSplash(int spot)
    {
        StartCoroutine(coShowSplash(spot));
    }

    /// <summary>
    /// Waits to the end of the frame, then replaces any running SetShowSplash; that coroutine is
    /// started and stopped by name so StopCoroutine(string) can find it.
    /// </summary>
    IEnumerator coShowSplash(int spot)
    {
        yield return new WaitForEndOfFrame();
        StopCoroutine("SetShowSplash");
        yield return StartCoroutine("SetShowSplash", spot);
    }

    /// <summary>
    /// Fades out the current splash before drawing the clicked one; the automatic path in
    /// coShowSplash skips that fade.
    /// </summary>
    IEnumerator coShowSplashClick(int spot)
    {
        yield return StartCoroutine(coAttackSplashRangeInit());
        StopCoroutine("SetShowSplash");
        yield return StartCoroutine("SetShowSplash", spot);
    }

    /// <summary>
    /// Maps the selected skill's grid pattern onto the 3x3 board around the 1-based spot and fills
    /// ListTarget. StandardPoint is split as a 0-based index, while each data.pos is split as
    /// 1-based. The offset between the spot and the standard point shifts every pattern cell, and
    /// cells shifted off the board are dropped.
    /// </summary>
    IEnumerator SetShowSplash(int spot)
    {
        ListTarget.Clear();

        // The grid always comes from the level 1 row of the selected skill.
        var skillInfo = PanelSquadInfo.SelectSkillInfo;
        var skillTable = SingleTon<DataManager>.Instance.GetTableSkill(skillInfo.SkillKeyString);
        var skillLevel = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillTable.Key, 1);
        var tableGrid = SingleTon<DataManager>.Instance.GetTableGrid(skillLevel.GridIndex);
        var gridData = SingleTon<DataManager>.Instance.GetTargetGridData(tableGrid);

        // Example: spot 5 gives column 1 and row 2; with StandardPoint 4 (row 2, column 1) the
        // shift is zero, so pattern pos 2 lands on tile 1. With spot 4 the shift is one column
        // left, so pos 1 (column 0) moves to column -1 and is skipped.
        var Cell = (spot - 1) % 3;
        var Row = (spot - 1) / 3 + 1;

        var clickPos = -1;

        foreach (var data in gridData)
        {
            var standardRow = tableGrid.StandardPoint / 3 + 1;
            var standardCell = tableGrid.StandardPoint % 3;

            var distanceRow = Row - standardRow;
            var distanceCell = Cell - standardCell;

            var posRow = (data.pos - 1) / 3 + 1;
            var posCell = (data.pos - 1) % 3;

            var conversionRow = posRow + distanceRow;
            var conversionCell = posCell + distanceCell;

            if (conversionCell < 0 || conversionCell > 2 || conversionRow < 1 || conversionRow > 3)
            {
                continue;
            }

            // Gives a 0-based tile index 0-8; the % 3 leaves the already range-checked column 0-2
            // unchanged.
            var _dicPos = (conversionRow - 1) * 3 + (conversionCell) % 3;

            _listAttackSplashRange[_dicPos].SetActive(true);

            // The clicked tile's enemy is held back so it can be put first after the delay;
            // ListEnemy needs an entry for every tile index reached.
            if(spot - 1 == _dicPos)
            {
                clickPos = _dicPos;
            }
            else
            {
                ListTarget.Add(ListEnemy[_dicPos]);
            }
        }
        yield return new WaitForSeconds(.1f);
        // After 0.1 s, the clicked tile gets its highlight and its enemy goes to the front of
        // ListTarget, but only if the pattern covers the clicked spot.
        if (clickPos != -1)
        {
            _listAttackSplashRangeTab[clickPos].SetActive(true);
            ListTarget.Insert(0, ListEnemy[clickPos]);
        }
    }

   
    #region Buff
    /// <summary>
    /// Each buff entry point takes a 0-based spot and passes spot + 1 to its coroutine, which works
    /// with 1-based spots; each first stops every other coroutine here.
    /// </summary>
    public void ShowBuffSplash(int spot, Table_Skill skillTable)
    {
        StopAllCoroutines();
        StartCoroutine(SkillBuffSplash(spot + 1, skillTable));
    }
    public void ShowBuffColSplash(int spot, Table_Skill skillTable)
    {
        StopAllCoroutines();
        StartCoroutine(SkillBuffColSplash(spot + 1, skillTable));
    }

    /// <summary>
    /// Lights the other tiles in the spot's column, never the spot itself, wherever no character
    /// stands or the character there accepts the buff. Example: spot 5 is column 1, so tiles 1 and
    /// 7 are checked and tile 4 is skipped. Only the first entry of BuffEffectIndex is used.
    /// </summary>
    IEnumerator SkillBuffColSplash(int spot, Table_Skill skillTable)
    {
        yield return StartCoroutine(Init());
        yield return new WaitForEndOfFrame();
        ClearBuffeffect();
        var skillLevel = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillTable.Key, 1);
        var tableGrid = SingleTon<DataManager>.Instance.GetTableGrid(skillLevel.GridIndex);
        var gridData = SingleTon<DataManager>.Instance.GetTargetGridData(tableGrid);

        var buffTable = SingleTon<DataManager>.Instance.GetTableBuffEffect(skillLevel.BuffEffectIndex[0]);




        var Cell = (spot - 1) % 3;

        for (int i = 0; i < 9; ++i)
        {
            if (i % 3 == Cell && i != spot - 1)
            {
                // LineSpot is compared as 1-based, so LineSpot - 1 matches tile i.
                Creature self = MonoSingleton<BattleManager>.Instance.ListCreature.Find(p =>
                {
                    return p != null && p.CreatureType == GlobalDefines.eCreatureType.CHARACTER && p.LineSpot - 1 == i;
                });

                Character chr = self as Character;
                if (chr == null || chr.IsBuffPossible(buffTable))
                {
                    _listBuffSplashRange[i].SetActive(true);
                }
            }
        }
        // The text of description 1 is shown as is, with no value formatted into it; one icon goes
        // on each lit tile's line transform.
        var buffEffectClient = buffTable.GetBuffDesc(1);

        if (buffEffectClient != null)
        {
            for (int i = 0; i < 9; ++i)
            {
                var obj = _listBuffSplashRange[i];
                if (obj.activeSelf == true)
                {
                    // Icons are created under the first NGUI root and tracked so ClearBuffeffect
                    // can remove them.
                    UIFormationBuffEffect buffEffect = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIFormationBuffEffect")).GetComponent<UIFormationBuffEffect>();
                    buffEffect.SetBuffEffect(buffEffectClient.BuffIcon, buffEffectClient.BuffEffectType_Desc, _listPcData[i].transform);

                    _listBuffeffect.Add(buffEffect);
                }
            }
        }
    }

    public void ClearBuffeffect()
    {
        _listBuffeffect.ForEach(l =>
        {
            // Entries may already have been destroyed elsewhere; Unity's null check on destroyed
            // objects skips them.
            if (l != null)
            {
                Destroy(l.gameObject);
            }
        });
        _listBuffeffect.Clear();
    }


    public void ShowBuffRowSplash(int spot, Table_Skill skillTable)
    {
        StopAllCoroutines();
        StartCoroutine(SkillBuffRowSplash(spot + 1, skillTable));
    }

    /// <summary>
    /// Looks at the spot's row, but only at tiles up to and including the spot: tiles with a lower
    /// index and the spot itself light when eligible. Example: spot 5 is row 1 (tiles 3-5); tiles 3
    /// and 4 are checked, and tile 5 is not. index records the spot's own tile for the self-only
    /// descriptions.
    /// </summary>
    IEnumerator SkillBuffRowSplash(int spot, Table_Skill skillTable)
    {
        yield return StartCoroutine(Init());
        yield return new WaitForEndOfFrame();
        ClearBuffeffect();

        var skillLevel = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillTable.Key, 1);
        var buffTable = SingleTon<DataManager>.Instance.GetTableBuffEffect(skillLevel.BuffEffectIndex[0]);
        var tableGrid = SingleTon<DataManager>.Instance.GetTableGrid(skillLevel.GridIndex);
        var gridData = SingleTon<DataManager>.Instance.GetTargetGridData(tableGrid);

        Transform self = null;
        var Row = (spot - 1)/ 3;
        var index = 0;
        for (int i = 0; i < 9; ++i)
        {
            var selectRow = i / 3;

            if (selectRow == Row)
            {
                if (i < spot - 1)
                {
                    Creature splashCreature = MonoSingleton<BattleManager>.Instance.ListCreature.Find(p =>
                    {
                        return p != null && p.CreatureType == GlobalDefines.eCreatureType.CHARACTER && p.LineSpot - 1 == i;
                    });

                    Character splashChar = splashCreature as Character;
                    if (splashChar == null || splashChar.IsBuffPossible(buffTable))
                    {
                        _listBuffSplashRange[i].SetActive(true);
                    }
                }
                if (i == spot - 1)
                {
                    Creature selfCreature = MonoSingleton<BattleManager>.Instance.ListCreature.Find(p =>
                    {
                        return p != null && p.CreatureType == GlobalDefines.eCreatureType.CHARACTER && p.LineSpot - 1 == i;
                    });

                    Character buffChar = selfCreature as Character;
                    if (buffChar == null || buffChar.IsBuffPossible(buffTable))
                    {
                        _listBuffSplashRange[i].SetActive(true);
                    }
                    index = i;
                }
            }
        }
        // Description 1 gets an icon on every lit tile except the spot's own.
        var rowValue = buffTable.GetBuffDesc(1);
        var count = 0;
        if (rowValue != null)
        {
            for (int i = 0; i < 9; ++i)
            {
                var obj = _listBuffSplashRange[i];
                if (obj.activeSelf == true)
                {
                    if (i != index)
                    {
                        UIFormationBuffEffect buffEffect = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIFormationBuffEffect")).GetComponent<UIFormationBuffEffect>();
                        buffEffect.SetBuffEffect(rowValue.BuffIcon, rowValue.BuffEffectType_Desc, _listPcData[i].transform);
                        count = 1;
                        _listBuffeffect.Add(buffEffect);
                    }
                }
            }
        }

        // Descriptions 2 and 3 are placed only on the spot's own tile; float.Parse throws on a
        // non-numeric string, which ends the coroutine.
        var buffType2 = buffTable.GetBuffDesc(2);

        if(buffType2 != null)
        {
            var buffEffect = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIFormationBuffEffect")).GetComponent<UIFormationBuffEffect>();
            // The amount is (BuffEffectValue + BuffEffectLevelValue × (selected skill level − 1)),
            // times 100 for PERCENT, with at most two decimals: 0.1 and 0.02 at level 3 give (0.1
            // + 0.04) × 100 = 14.
            var value = (float.Parse(buffType2.BuffEffectValue) + float.Parse(buffType2.BuffEffectLevelValue) * (PanelSquadInfo.SelectSkillInfo.SkillLevel - 1)) * (buffType2.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT ? 100 : 1);
            var conversionValue = string.Format("{0:0.##}", value);
            // Only description 2 passes the extra -1 argument; description 3 leaves it out.
            buffEffect.SetBuffEffect(buffType2.BuffIcon, string.Format(buffType2.BuffEffectType_Desc, conversionValue), _listPcData[index].transform, -1);
            _listBuffeffect.Add(buffEffect);
        }

        var buffType3 = buffTable.GetBuffDesc(3);

        if (buffType3 != null)
        {
            var buffEffect = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIFormationBuffEffect")).GetComponent<UIFormationBuffEffect>();
            var value = (float.Parse(buffType3.BuffEffectValue) + float.Parse(buffType3.BuffEffectLevelValue) * (PanelSquadInfo.SelectSkillInfo.SkillLevel - 1)) * (buffType3.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT ? 100 : 1);
            var conversionValue = string.Format("{0:0.##}", value);
            buffEffect.SetBuffEffect(buffType3.BuffIcon, string.Format(buffType3.BuffEffectType_Desc, conversionValue), _listPcData[index].transform);
            _listBuffeffect.Add(buffEffect);
        }
    }

    /// <summary>
    /// Uses the same grid mapping as SetShowSplash, but for buffs: each mapped tile lights when it
    /// is empty or its character accepts the buff, and then gets one label for each buff
    /// description present.
    /// </summary>
    IEnumerator SkillBuffSplash(int spot, Table_Skill skillTable)
    {
        yield return StartCoroutine(Init());
        yield return new WaitForEndOfFrame();
        ClearBuffeffect();

        var skillLevel = SingleTon<DataManager>.Instance.GetTableSkillLevel(skillTable.Key, 1);
        var buffTable = SingleTon<DataManager>.Instance.GetTableBuffEffect(skillLevel.BuffEffectIndex[0]);
        var tableGrid = SingleTon<DataManager>.Instance.GetTableGrid(skillLevel.GridIndex);
        var gridData = SingleTon<DataManager>.Instance.GetTargetGridData(tableGrid);

        var Cell = (spot - 1) % 3;
        var Row = (spot - 1) / 3 + 1;

        foreach (var data in gridData)
        {
            var standardRow = tableGrid.StandardPoint / 3 + 1;
            var standardCell = tableGrid.StandardPoint % 3;

            var distanceRow = Row - standardRow;
            var distanceCell = Cell - standardCell;

            var posRow = (data.pos - 1) / 3 + 1;
            var posCell = (data.pos - 1) % 3;

            var conversionRow = posRow + distanceRow;
            var conversionCell = posCell + distanceCell;

            if (conversionCell < 0 || conversionCell > 2 || conversionRow < 1 || conversionRow > 3)
            {
                continue;
            }

            var line = (conversionRow - 1) * 3 + (conversionCell) % 3;
            Creature self = MonoSingleton<BattleManager>.Instance.ListCreature.Find(p =>
            {
                return p != null && p.CreatureType == GlobalDefines.eCreatureType.CHARACTER && p.LineSpot - 1 == line;
            });

            Character chr = self as Character;
            if (chr == null || chr.IsBuffPossible(buffTable))
            {
                _listBuffSplashRange[line].SetActive(true);
                int plusY = -5;

                // Descriptions are read from 5 down to 1, and plusY rises by one each step whether
                // or not the description exists, so each has a fixed offset: 5 gets -4, 4 gets -3,
                // and so on down to 1, which gets 0.
                for (byte i = 5; i > 0; i--)
                {
                    var buffEffectClient = buffTable.GetBuffDesc(i);
                    plusY = plusY + 1;
                    if (buffEffectClient != null)
                    {
                        UIFormationBuffEffect buffEffect = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIFormationBuffEffect")).GetComponent<UIFormationBuffEffect>();
                        var value = (float.Parse(buffEffectClient.BuffEffectValue) + float.Parse(buffEffectClient.BuffEffectLevelValue) * (PanelSquadInfo.SelectSkillInfo.SkillLevel - 1)) * (buffEffectClient.BuffEffectType1_DescOutput == NUM_OUTPUTTYPE.PERCENT ? 100 : 1);
                        var conversionValue = string.Format("{0:0.##}", value);
                        buffEffect.SetBuffEffect(buffEffectClient.BuffIcon, string.Format(buffEffectClient.BuffEffectType_Desc, conversionValue), _listPcData[line].transform, plusY);
                        _listBuffeffect.Add(buffEffect);
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Cancels all overlay coroutines and hides ranges and splashes; buff icons stay until
    /// ClearBuffeffect runs.
    /// </summary>
    public void ShowSystem()
    {
        StopAllCoroutines();
        StartCoroutine(Init());
    }

    /// <summary>
    /// Fades out visible markers, hides all markers after 0.1 s, and shows the given lines after
    /// 0.2 s. CancelInvoke before each Invoke means a quick second call replaces the pending steps
    /// of the first instead of stacking them.
    /// </summary>
    public void ShowAddCharacter(List<int> lines)
    {
        if (_listAddCharacter.Find(p => p.gameObject.activeSelf == true) != null)
        {
            _listAddCharacter.ForEach(p => p.GetComponent<Animator>().SetTrigger("off"));
        }
        listBuffLines = lines;
        CancelInvoke("StopShowAddCharacter");
        Invoke("StopShowAddCharacter", .1f);
        CancelInvoke("coShowAddCharacter");
        Invoke("coShowAddCharacter", .2f);
    }

    void StopShowAddCharacter()
    {
        _listAddCharacter.ForEach(p => p.gameObject.SetActive(false));
    }

    void coShowAddCharacter()
    {
        // Each value in listBuffLines is an index into _listAddCharacter.
        foreach(int i in listBuffLines)
        {
            _listAddCharacter[i].gameObject.SetActive(true);
        }
                
    }

    /// <summary>
    /// Enters move mode: shows the move markers, switches off the pick and add-character components
    /// until MoveCharacterInit turns them back on, and restarts UpdateEx by name so only one loop
    /// runs and MoveCharacterInit can end it.
    /// </summary>
    public void ShowMoveCharacter()
    {
        foreach (GameObject mv in _listMoveCharacter)
        {
            mv.SetActive(true);
        }

        foreach (FormationCharacterPick pick in _listFormationChr)
        {
            if (pick != null)
            {
                pick.enabled = false;
            }
        }

        foreach (FormationAddCharacter addChr in _listAddCharacter)
        {
            addChr.enabled = false;
        }


        StopCoroutine("UpdateEx");
        StartCoroutine("UpdateEx");
    }
}
