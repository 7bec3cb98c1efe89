/*
 * Holds one tile of a 3x3 battle grid: its slot number, the cell and row worked out from that
 * slot, the creature standing on it and its summons. Awake makes the tile hit-testable in 3D
 * physics by adding a scaled box collider and a kinematic body. The two OnGridSelectTarget
 * overloads turn a skill's grid shape into a list of affected tiles. They do this by lining the
 * shape's standard point up with this tile. The list then goes to StageMapData and the event
 * system for highlighting, and in the parameterless form also to BattleManager as the multi-target
 * selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class LineData : MonoBehaviour
{
    /// <summary>
    /// 1-based slot number; the targeting code treats it as a place on a 3x3 board. Set it through
    /// LineSlot so that _Cell and _Row stay in step with it.
    /// </summary>
    [SerializeField]
    private int _lineSpot;
    [SerializeField]
    private int _Cell;
    [SerializeField]
    private int _Row;

    private GameObject _gameObject;
    private Transform _transform;
    
    [SerializeField]
    private Creature _lineCreature;
    [SerializeField]
    private List<Summon> _listLineSummon = new List<Summon>();

    /// <summary>
    /// Hides the inherited gameObject behind a cached copy. When the cache is null or its object
    /// has been destroyed, it is fetched again from base.gameObject.
    /// </summary>
    public GameObject gameObject
    {
        get
        {
            if (_gameObject == null)
                _gameObject = base.gameObject;
            return _gameObject;
        }
    }

    public Transform transform
    {
        get
        {
            if (_transform == null)
                _transform = base.transform;
            return _transform;
        }
    }

    public int LineSlot
    {
        get
        {
            return _lineSpot;
        }
        set
        {
            // Converts the slot to a zero-based cell and a 1-based row. Slot 5 gives cell (4 % 3)
            // = 1 and row (4 / 3) + 1 = 2; slot 7 gives cell 0, row 3.
            _lineSpot = value;
            _Cell = (_lineSpot - 1) % 3;
            _Row = ((_lineSpot - 1) / 3) + 1;
        }
    }

    public int Cell()
    {
        return _Cell;
    }

    public int Row()
    {
        return _Row;
    }

    public Creature LineCreature
    {
        get
        {
            return _lineCreature;
        }
        set
        {
            _lineCreature = value;
        }
    }

    /// <summary>
    /// Returns the live list, so callers add and remove summons on it directly.
    /// </summary>
    public List<Summon> ListLineSummon
    {
        get
        {
            return _listLineSummon;
        }
    }

    void Awake()
    {
        // Tilts the tile with a 90 degree X rotation and quadruples the new collider's local x and
        // y size. The kinematic Rigidbody keeps physics from moving the tile.
        transform.localRotation = Quaternion.Euler(90, 0, 0);
        BoxCollider _boxCollider = gameObject.AddComponent<BoxCollider>();
        _boxCollider.size = new Vector3(_boxCollider.size.x * 4, _boxCollider.size.y * 4 , _boxCollider.size.z);

        Rigidbody _rigidbody = gameObject.AddComponent<Rigidbody>();

        _rigidbody.isKinematic = true;
    }

    public Creature MoveCreature { get; set; }
    public Table_Summon CreateSummon { get; set; }

    public void OnGridSelectTarget(Table_Skill delaySkill)
    {
        // Clears any current selection, touch markers and grid highlights before the new target
        // area is drawn.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.BattleSelectCreature(null));
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureTouch(null, false, true){allRemove = true});
        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureGridOff());
        Transform _pLine = transform;
        List<LineData> _pList = new List<LineData>();

        Table_Skill pSkill = delaySkill;

        // Uses level 1 of the skill unless the selected character already has a ready skill level.
        Table_SkillLevel pSkillLv = SingleTon<DataManager>.Instance.GetTableSkillLevel(pSkill.Key, 1);

        if (MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkillLevel != null)
        {
            pSkillLv = MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkillLevel;
        }

        Table_Grid _pTableGrid = SingleTon<DataManager>.Instance.GetTableGrid(pSkillLv.GridIndex);

        List<Common.TargetGridData> _pTargetGridData = SingleTon<DataManager>.Instance.GetTargetGridData(_pTableGrid);

        // The monster tile at this slot's index always heads the list, whatever the grid shape.
        _pList.Add(MonoSingleton<StageMapData>.Instance.GetMonsterLineData(_lineSpot - 1));

        foreach (Common.TargetGridData pGridData in _pTargetGridData)
        {
            // Only target type 4 adds tiles from the shape; for any other type the list holds just
            // the first entry.
            if (pSkill.TargetType == 4)
            {
                // StandardPoint is read as zero-based, while grid positions are 1-based. Example:
                // StandardPoint 4 is row 2, cell 1. On slot 1 (row 1, cell 0) the offset is -1 row
                // and -1 cell, so shape position 5 maps to row 1, cell 0, which is index 0.
                int nSlRow = (_pTableGrid.StandardPoint / 3) + 1;
                int nSlCell = (_pTableGrid.StandardPoint % 3);

                int _pRowDis = Row() - nSlRow;
                int _pCellDis = Cell() - nSlCell;

                int nCurRow = ((pGridData.pos - 1) / 3) + 1;
                int nCurCell = ((pGridData.pos - 1) % 3);

                int nRow = nCurRow + _pRowDis;

                int nCell = nCurCell + _pCellDis;

                // Shape cells that the offset pushes off the 3x3 board are dropped.
                if (nCell >= 0 && nCell <= 2 &&
                    nRow >= 1 && nRow <= 3)
                {
                    // Zero-based index, in the same form as _lineSpot - 1.
                    int Cur = ((nRow - 1) * 3) + nCell % 3;
                    LineData pLineData = MonoSingleton<StageMapData>.Instance.GetCharacterLineData(Cur);

                    if (pLineData && pLineData.LineCreature != this)
                    {
                        _pList.Add(pLineData);
                    }
                }
            }
        }

        EventSystem.Handler.Broadcast(new EventSystem.Msg.CreatureGridOn(_pList, GlobalDefines.eCreatureType.MONSTER){hit = true});

        MonoSingleton<StageMapData>.Instance.SetGridViewSplashTarget(_pList);
    }

    public void OnGridSelectTarget()
    {
        Transform _pLine = transform;
        List<LineData> _pList = new List<LineData>();
        // Registers this tile as a grid target before the shape is resolved. The skill itself
        // comes from the selected character's ready skill.
        MonoSingleton<BattleManager>.Instance.GridTarget.Add(this);
        
        Table_Skill pSkill = MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkill;

        Table_SkillLevel pSkillLv = SingleTon<DataManager>.Instance.GetTableSkillLevel(pSkill.Key, 1);

        if (MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkillLevel != null)
        {
            pSkillLv = MonoSingleton<BattleManager>.Instance.SelectCharacter.ReadyTableSkillLevel;
        }
        
        Table_Grid _pTableGrid = SingleTon<DataManager>.Instance.GetTableGrid(pSkillLv.GridIndex);

        List<Common.TargetGridData> _pTargetGridData = SingleTon<DataManager>.Instance.GetTargetGridData(_pTableGrid);
        //초기화
        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Clear();
        // MultiTarget is rebuilt from scratch, with this tile first, and the selection is marked
        // as a line attack.
        MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(this);
        MonoSingleton<BattleManager>.Instance.SelectUICreature.LineAttack = true;

        _pList.Add(MonoSingleton<StageMapData>.Instance.GetMonsterLineData(_lineSpot - 1));

        foreach (Common.TargetGridData pGridData in _pTargetGridData)
        {
            int nSlRow = (_pTableGrid.StandardPoint / 3) + 1;
            int nSlCell = (_pTableGrid.StandardPoint % 3);

            int _pRowDis = Row() - nSlRow;
            int _pCellDis = Cell() - nSlCell;

            int nCurRow = ((pGridData.pos - 1) / 3) + 1;
            int nCurCell = ((pGridData.pos - 1) % 3);

            int nRow = nCurRow + _pRowDis;

            int nCell = nCurCell + _pCellDis;

            if (nCell >= 0 && nCell <= 2 &&
                nRow >= 1 && nRow <= 3)
            {
                int Cur = ((nRow - 1) * 3) + nCell % 3;

                
                LineData pLineData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(Cur);

                if (pSkill.TargetType == 2)
                {
                    pLineData = MonoSingleton<StageMapData>.Instance.GetMonsterLineData(Cur);
                }

                // Only tiles that hold a creature become targets. Every in-board tile other than
                // this one is added to the splash highlight list.
                if (pLineData && pLineData != this && pLineData.LineCreature != null)
                {
                    MonoSingleton<BattleManager>.Instance.SelectUICreature.MultiTarget.Add(pLineData);
                }

                if (pLineData && pLineData != this)
                {
                    _pList.Add(pLineData);
                }
            }
        }

        MonoSingleton<StageMapData>.Instance.SetGridViewSplashTarget(_pList);
        // SKillConfirm goes out last, once MultiTarget and the splash view are complete.
        EventSystem.Handler.Broadcast(new EventSystem.Msg.SKillConfirm(null, this));
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
    }
}
