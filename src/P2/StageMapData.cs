/*
 * Builds per-spot battle grids from this object's child hierarchy and serves them to the battle
 * code. On Start, each child spot that has a "character" node becomes a SpotData of player and
 * monster slot transforms, each tagged with a 1-based LineData slot. SpotSetting then copies the
 * current spot's slots into the working arrays and LineData lists, which the query, move and
 * targeting methods read. Prev/NextSpot change the spot and must be followed by reading the new
 * arrays. Grid highlighting is driven by broadcasting EventSystem messages rather than by touching
 * the views directly.
 */
using EventSystem;
using EventSystem.Msg;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StageMapData : MonoSingleton<StageMapData>
{
	// 배경
	[SerializeField]
	GameObject _goBG;
	[SerializeField]
	Transform _creatureParent;
	[SerializeField]
	Transform[] _pcSpwanPosition;
	[SerializeField]
	Transform[] _monsterSpwanPosition;

	[SerializeField]
	int _spotCount;

	[SerializeField]
	Transform[] _camPos;



	[SerializeField]
	Color _ObjectFadeInColor;

	/// <summary>
	/// Index into _spotData. It starts at 0, or at 1 for test and formation battles, and also
	/// indexes _camPos.
	/// </summary>
	int _currentSpot;


	//spot별 셀 데이터
	[SerializeField]
	List<SpotData> _spotData = new List<SpotData>();
	/// <summary>
	/// Rebuilt by SpotSetting as the current player slots followed by the monster slots.
	/// </summary>
	List<Transform> _allSpwanPosition = new List<Transform>();

	List<LineData> _enemyLineData = new List<LineData>();
	List<LineData> _myLineData = new List<LineData>();

	public Transform[] MonsterSpwanPositon
	{
		get
		{
			return _monsterSpwanPosition;
		}
		// Assigning here leaves _enemyLineData and _allSpwanPosition unchanged, and the next
		// SpotSetting call overwrites the array.
		set
		{
			_monsterSpwanPosition = value;
		}
	}

	public Color ObjectFadeInColor
	{
		get
		{
			return _ObjectFadeInColor;
		}
	}

	public int CurrentSpot
	{
		get
		{
			return _currentSpot;
		}
	}

	public Transform CreatureParent
	{
		get
		{
			return _creatureParent;
		}
	}

	public List<SpotData> SpotData
	{
		get
		{
			return _spotData;
		}
	}

	public List<LineData> MyLineData
	{
		get
		{
			return _myLineData;
		}
	}



	void Start()
	{
		// The spot must be chosen before the loop because SpotSetting at the end reads
		// _currentSpot.
		if (MonoSingleton<BattleManager>.Instance.TestBattle)
		{
            _currentSpot = 1;
		}

        if (MonoSingleton<BattleManager>.Instance.Formation)
        {
            _currentSpot = 1;
        }
        
		// initialize spot characters
		for (var i = 0; i < transform.childCount; ++i)
		{
			// Children without a "character" node are skipped, so _spotData indices count only
			// real spots, not child positions.
			var spot = transform.GetChild(i);

			var charCols = spot.Find("character");
			if (charCols == null)
				continue;

			var monstCols = spot.Find("monster");

			var spotData = new SpotData();

			var charSprites = charCols.GetComponentsInChildren<SpriteRenderer>(true);

			var monstColSprites  = monstCols.GetComponentsInChildren<SpriteRenderer>(true);

			// Slots are numbered from 1 in GetComponentsInChildren order, so callers subtract 1 to
			// get array indices.
			int count = 1;
			foreach (var s in charSprites)
			{
				var lineData = s.gameObject.AddComponent<LineData>();
				lineData.LineSlot = count++;

				spotData._pcSpwanPosition.Add(s.transform);
				spotData._listSprite.Add(s);

				// The object stays active so its LineData works, but the renderer is off so the
				// cell is invisible until highlighted.
				s.gameObject.SetActive(true);
				s.enabled = false;
			}

			count = 1;
			// Monster index c borrows the y of player sprite c, so each monster row lines up with
			// a player row. This requires at least as many player sprites as monster sprites.
			for (var c = 0; c < monstColSprites.Length; ++c)
			{
				var s = monstColSprites[c];
				var lineData = s.gameObject.AddComponent<LineData>();
				lineData.LineSlot = count++;

				s.transform.localPosition = new Vector3(s.transform.localPosition.x,
					 charSprites[c].transform.localPosition.y, s.transform.localPosition.z);

				spotData._monsterSpwanPosition.Add(s.transform);

				s.gameObject.SetActive(true);
				s.enabled = false;
			}

			_spotData.Add(spotData);
		}

		SpotSetting();


	}

	public void LoadBg()
	{
		if (SingleTon<GameManager>.Instance.MapStage != null && _goBG != null)
		{
			MonoSingleton<ObjectPools>.Instance.SpawnGameObject(SingleTon<GameManager>.Instance.MapStage.StageBG, _goBG.transform);
		}
	}

	public void SpotSetting()
	{
		// An out-of-range spot leaves the previous arrays in place instead of throwing.
		if (_spotData.Count > _currentSpot)
		{
			_pcSpwanPosition = _spotData[_currentSpot]._pcSpwanPosition.ToArray();
			_monsterSpwanPosition = _spotData[_currentSpot]._monsterSpwanPosition.ToArray();

			_allSpwanPosition.Clear();
			_allSpwanPosition.AddRange(_pcSpwanPosition);
			_allSpwanPosition.AddRange(_monsterSpwanPosition);

			// LineData lists are cached in slot order, so _myLineData[i] matches
			// _pcSpwanPosition[i].
			_enemyLineData = _monsterSpwanPosition.Select<Transform, LineData>(p => p.GetComponent<LineData>()).ToList();
			_myLineData = _pcSpwanPosition.Select<Transform, LineData>(p => p.GetComponent<LineData>()).ToList();
		}
	}


	public override void OnDestroy()
	{
		base.OnDestroy();
	}

	public Transform GetSwapnTransform(int index)
	{
		return _pcSpwanPosition[index];
	}

	public Transform GetPreSwapnTransform(int index)
	{
		// Reads the previous spot, so _currentSpot must be at least 1.
		var pcPosition = _spotData[_currentSpot - 1]._pcSpwanPosition.ToArray();

		return pcPosition[index];
	}

	public List<Transform> GetSwapnTransform()
	{
		return _pcSpwanPosition.ToList();
	}

	public List<Transform> GetAllPCSwapnTrasnform()
	{
		List<Transform> grids = new List<Transform>();
		var boselist = MonoSingleton<BattleManager>.Instance.ListCreature;

		var lists = boselist.OfType<Character>().ToList();
		foreach (var c in lists)
		{
			// LineSpot is 1-based, so a character on spot 4 maps to slot index 3 of the current
			// spot.
			grids.Add(GetSwapnTransform(c.LineSpot - 1));
		}

		return grids;
	}

	public List<Summon> GetSummonTransform()
	{
		var lists = MonoSingleton<BattleManager>.Instance.ListCreature.OfType<Summon>().ToList();

		// Only small-vehicle summons are returned, not their transforms.
		return lists.FindAll(s => { return s.TableSummon.SummonType == (int)SUMMON_TYPE.SMALLVEHICLE; });
	}

	public Transform GetMonsterSwapnTransform(int index)
	{
		return _monsterSpwanPosition[index];
	}

	public Transform GetCamPositon()
	{
		// _camPos must have an entry for every spot index reached.
		return _camPos[_currentSpot];
	}



	public LineData GetMonsterLineData(int index)
	{
		if (index < 0 || index >= _monsterSpwanPosition.Length)
		{
			return null;
		}

		return _monsterSpwanPosition[index].GetComponent<LineData>();
	}

	public bool isMonsterColData(int col)
	{
		// Checks indices col, col+3 and col+6, a column in a 3-wide layout. For example, col 1
		// reads slots 1, 4 and 7, so the array needs at least 9 entries for col 2.
		for (int i = 0; i < 3; i++)
		{
			int data = col + (i * 3);

			LineData ld = _monsterSpwanPosition[data].GetComponent<LineData>();
			if (ld.LineCreature != null)
				return true;
		}

		return false;
	}

	public List<LineData> GetMonsterLine(int col)
	{
		List<LineData> ld = _monsterSpwanPosition.Where(p => p.GetComponent<LineData>().Cell() == col).Select(s => s.GetComponent<LineData>()).ToList();
		return ld;
	}

	public List<LineData> GetPCLine(int col)
	{
		List<LineData> ld = _pcSpwanPosition.Where(p => p.GetComponent<LineData>().Cell() == col).Select(s => s.GetComponent<LineData>()).ToList();
		return ld;
	}

	public List<LineData> GetMonsterLineDistance(int cell, int skillDist)
	{
		List<LineData> grids = new List<LineData>();
		foreach (LineData ld in _enemyLineData)
		{
			int lcell = ld.Cell();
			// Adds the caller's cell plus one to each enemy column. For example, cell 0 against
			// enemy column 1 gives 2, which is kept only if skillDist is at least 2.
			int cellSub = Mathf.Abs(lcell + cell + 1);

			if (cellSub <= skillDist) grids.Add(ld);
		}

		return grids;
	}


	public LineData GetCharacterLineData(int index)
	{
		if (index < 0 || index >= _pcSpwanPosition.Length)
		{
			return null;
		}

		// The bound is checked against _pcSpwanPosition, which has the same length as _myLineData
		// because both come from SpotSetting.
		return _myLineData[index];
	}

	public void MoveCreatureInit(Creature creature)
	{
		// Clears every slot this creature has reserved for a pending move, then tells the grid
		// view to drop each marker.
		List<LineData> ld = _pcSpwanPosition.Where(w => w.GetComponent<LineData>().MoveCreature == creature).Select(w => w.GetComponent<LineData>()).ToList();
		foreach (LineData cLine in ld)
		{
			cLine.MoveCreature = null;
			EventSystem.Handler.Broadcast(new CreatureGridMoveCreate(cLine.LineSlot - 1, null, false));
		}
	}

    public void CreateSummonInit(int index)
    {
        // Takes an array index, not a 1-based slot, and sends it unchanged.
        LineData cLine = _pcSpwanPosition[index].GetComponent<LineData>();
        cLine.CreateSummon = null;
        EventSystem.Handler.Broadcast(new GridSummonCreate(index, null, false));
    }



    public void AllMoveCreatureInit()
	{
		List<LineData> lds = _pcSpwanPosition.Where(w => w.GetComponent<LineData>().MoveCreature != null).Select(w => w.GetComponent<LineData>()).ToList();
		foreach (LineData ld in lds)
		{
			ld.MoveCreature = null;
			EventSystem.Handler.Broadcast(new CreatureGridMoveCreate(ld.LineSlot - 1, null, false));
		}
	}

	public void AllCreateSummonInit()
	{
		List<LineData> lds = _pcSpwanPosition.Where(w => w.GetComponent<LineData>().CreateSummon != null).Select(w => w.GetComponent<LineData>()).ToList();
		foreach (LineData ld in lds)
		{
			ld.CreateSummon = null;
			EventSystem.Handler.Broadcast(new GridSummonCreate(ld.LineSlot - 1, null, false));
		}
	}

	public void OnBtnPosition(int index)
	{
		// With a character selected, the slot is reserved for a move, the character is pointed at
		// it, and MOVE_POINT is paid from its turn value. The UI and grid are then refreshed.
		if (MonoSingleton<BattleManager>.Instance.SelectCharacter != null)
		{
            _pcSpwanPosition[index].GetComponent<LineData>().MoveCreature = MonoSingleton<BattleManager>.Instance.SelectCharacter;
            MonoSingleton<BattleManager>.Instance.SelectCharacter.SetMovePos(_pcSpwanPosition[index].transform);
            MonoSingleton<BattleManager>.Instance.SelectCharacter.ActionType = GlobalDefines.eActionType.TARGETMOVE;
			MonoSingleton<BattleManager>.Instance.SelectCharacter.CurrentTurnValue -= GlobalDefines.Const.MOVE_POINT;
           

			MonoSingleton<BattleManager>.Instance.SelectUICreature.ActionType = GlobalDefines.eActionType.TARGETMOVE;
			MonoSingleton<BattleManager>.Instance.SelectUICreature.SetSkillIcon();

			EventSystem.Handler.Broadcast(new UIBattleDel(MonoSingleton<BattleManager>.Instance.SelectCharacter, true));
			EventSystem.Handler.Broadcast(new CreatureGridMoveCreate(index, MonoSingleton<BattleManager>.Instance.SelectCharacter, true));
			EventSystem.Handler.Broadcast(new UIDefaultCreature());
			EventSystem.Handler.Broadcast(new BattleSelectCreature(MonoSingleton<BattleManager>.Instance.SelectCharacter, null));
		}
		else
		{ //체인지
			// Otherwise, for a position swap, nothing moves locally. A request is sent listing the
			// selected character at the new index and, if occupied, the occupant at the selected
			// character's old index.
			if (MonoSingleton<BattleManager>.Instance.SelectChangeCharacter != null)
			{
                EventSystem.Handler.Broadcast(new CreatureGridOff());

                LO_ClientNetwork.C2S_CHANGE_GRIDPOS data = new LO_ClientNetwork.C2S_CHANGE_GRIDPOS();
                data.SquardIndex = (byte)SingleTon<GameManager>.Instance.CurrentSquadIndex;
				data.ChangeGridPosList = new List<LO_ClientNetwork.GridPosInfo>();

				LO_ClientNetwork.GridPosInfo changeChar = new LO_ClientNetwork.GridPosInfo();
				changeChar.Aid = MonoSingleton<BattleManager>.Instance.SelectChangeCharacter.GetAid();
				changeChar.TeamId = 0;
				changeChar.GridPosIndex = (ushort)index;
				data.ChangeGridPosList.Add(changeChar);


				// 다른 캐릭이 있으면 
				Character other = MonoSingleton<BattleManager>.Instance.GetCharacterLineSpot(index + 1);
				if (other != null)
				{
					LO_ClientNetwork.GridPosInfo otherChar = new LO_ClientNetwork.GridPosInfo();
					otherChar.Aid = other.GetAid();
					otherChar.TeamId = 0;
					otherChar.GridPosIndex = (ushort)(MonoSingleton<BattleManager>.Instance.SelectChangeCharacter.LineSpot - 1);
					data.ChangeGridPosList.Add(otherChar);
				}

				SingleTon<Network>.Instance.SendBattle(LO_ClientNetwork.C2S.C2S_CHANGE_GRIDPOS, data);
			}
		}
	}

	public void PrevSpot()
	{
		// No bounds check here; SpotSetting ignores an out-of-range spot, but _currentSpot still
		// changes.
		_currentSpot--;
		SpotSetting();
	}

	public void NextSpot()
	{
		_currentSpot++;
		SpotSetting();
	}

	public float SpotLength()
	{
		// Requires a next spot. The result is the x distance between the first player slots, so x
		// 2 then 12 gives 10.
		var pcPosition = _spotData[_currentSpot + 1]._pcSpwanPosition.ToArray();
		return pcPosition[0].position.x - _pcSpwanPosition[0].position.x;
	}

	public bool isEndSpot()
	{
		return false;
	}

	public List<int> GetMovePossible()
	{
		var positions = GetAllPCSwapnTrasnform();
		// Returns 0-based indices of player slots with no character, no pending move and no
		// pending summon.
		var grids = _pcSpwanPosition.Where(s => !positions.Contains(s) && s.GetComponent<LineData>().MoveCreature == null && s.GetComponent<LineData>().CreateSummon == null).Select(s => s.GetComponent<LineData>().LineSlot - 1).ToList();
		return grids;
	}

    public List<int> SetMovePossible()
    {
        EventSystem.Handler.Broadcast(new CreatureGridOff());

        var positions = GetAllPCSwapnTrasnform();
        var grids = _pcSpwanPosition.Where(s => {
         
                LineData cld = s.GetComponent<LineData>();
                // Same filter as GetMovePossible, plus slots holding a small-vehicle summon are
                // excluded. The old highlight is cleared first and the result is highlighted.
                if (!positions.Contains(s) && cld.MoveCreature == null && cld.CreateSummon == null)
                {
                    if (cld.ListLineSummon.FindAll(p => p.TableSummon.SummonType == (int)SUMMON_TYPE.SMALLVEHICLE).Count == 0)
                        return true;
                }

                return false;
            })
            .Select(s => s.GetComponent<LineData>().LineSlot - 1).ToList();

        EventSystem.Handler.Broadcast(new CreatureGridMove(grids));

        return grids;
    }

    public void HideMovePos()
    {
        EventSystem.Handler.Broadcast(new CreatureGridOff());
    }

    public void CellEnemyDist(int cell, int skillDist, bool attack = false)
	{
		// A negative value sends a whole-side view message. Otherwise monster columns 0 to dist-1
		// are highlighted, so skillDist 3 from cell 1 gives columns 0 and 1.
		int dist = skillDist - cell;

		if (dist < 0)
		{
			EventSystem.Handler.Broadcast(new CreatureGridViewOn(GlobalDefines.eCreatureType.MONSTER));
		}
		else
		{
			var grids = new List<LineData>();

			for (int i = 0; i < dist; i++)
				grids.AddRange(GetMonsterLine(i));

		var positions = grids.Select(s => s.LineSlot - 1).ToList();

            EventSystem.Handler.Broadcast(new CreatureTouch(null, false, true) { allRemove = true });
			EventSystem.Handler.Broadcast(new CreatureGridOn(grids, GlobalDefines.eCreatureType.MONSTER));
		}
	}
    
    public void CellIsSummon(SUMMON_TYPE summonType, Creature Caster, int skillDist, bool attack, Table_BuffEffect_Client buff, List<int> ignoreGrid = null)
    {
        // Uses the same gate as CellPcDist, then keeps only free slots.
        int dist = skillDist - Caster.Cell;

        if (dist < 0)
        {
            EventSystem.Handler.Broadcast(new CreatureGridViewOn(GlobalDefines.eCreatureType.CHARACTER));
        }
        else
        {

            var mycreatures = MonoSingleton<BattleManager>.Instance.GetCharacter();

            // 캐릭터 그리드 빈곳 체크 
            List<LineData> grids = new List<LineData>();
            int dividknum = 3;


            // Reads the first 9 player slots, so the spot needs at least 9.
            for (int i = 0; i < dividknum * dividknum; i++)
            {
                LineData currentLine = _myLineData[i];
                int lcell = currentLine.Cell();
                int lrow = currentLine.Row();

                int cellsub = Mathf.Abs(Caster.Cell - lcell);
                int rowsub = Mathf.Abs(Caster.Row - lrow);


                // Range is a square: both column and row distance must be within skillDist. A
                // caster at cell 0, row 1 with skillDist 1 reaches columns 0 to 1 and rows 0 to 2.
                if (cellsub <= skillDist && rowsub <= skillDist)
                {
                    if (currentLine.LineCreature == null || currentLine.LineCreature.IsBuffPossible(buff))
                    {
                        if (currentLine.MoveCreature == null && currentLine.CreateSummon == null)
                        {
                            // Autopilot summons may only go on empty slots, while other types may
                            // share a slot with a creature the buff allows.
                            if (currentLine.LineCreature == null || summonType != SUMMON_TYPE.AUTOPILOT)
                            {
                                // A slot that already holds any summon is never offered.
                                if (currentLine.ListLineSummon.Count == 0)
                                    grids.Add(currentLine);
                            }
                        }
                    }
                }
            }


            var positions = grids.Select(s => s.LineSlot - 1).ToList();

            EventSystem.Handler.Broadcast(new CreatureTouch(null, false, true) { allRemove = true });
            EventSystem.Handler.Broadcast(new CreatureGridOff());
            var msg = new CreatureGridOn(grids, GlobalDefines.eCreatureType.CHARACTER);
            EventSystem.Handler.Broadcast(msg);
        }


    }

    public void CellPcDist(Creature Caster, int skillDist, bool attack,  Table_BuffEffect_Client buff, List<int> ignoreGrid = null)
	{
		int dist = skillDist - Caster.Cell;

		if (dist < 0)
		{
			EventSystem.Handler.Broadcast(new CreatureGridViewOn(GlobalDefines.eCreatureType.CHARACTER));
		}
		else
		{
			
			var mycreatures = MonoSingleton<BattleManager>.Instance.GetCharacter();

			// 캐릭터 그리드 빈곳 체크 
			List<LineData> grids = new List<LineData>();
			int dividknum = 3;

			for (int i = 0; i < dividknum * dividknum; i++)
			{
				LineData currentLine = _myLineData[i];
				int lcell = currentLine.Cell();
				int lrow = currentLine.Row();

				int cellsub = Mathf.Abs(Caster.Cell - lcell);
				int rowsub = Mathf.Abs(Caster.Row - lrow);
				

				if (cellsub <= skillDist && rowsub <= skillDist)
				{
                    // Unlike CellIsSummon, pending moves, summons and existing summons do not
                    // exclude a slot here.
                    if (currentLine.LineCreature == null || currentLine.LineCreature.IsBuffPossible(buff))
                    { //비어있거나, 대상 대미지만 적용
                        grids.Add(currentLine);
                    }
				}
			}


			var positions = grids.Select(s => s.LineSlot - 1).ToList();

			EventSystem.Handler.Broadcast(new CreatureTouch(null, false, true) { allRemove = true });
            EventSystem.Handler.Broadcast(new CreatureGridOff());
            var msg = new CreatureGridOn(grids, GlobalDefines.eCreatureType.CHARACTER);
			EventSystem.Handler.Broadcast(msg);
		}

		
	}

	public void SetTarget(List<Creature> enemys)
	{
		MonoSingleton<BattleManager>.Instance.AllMonsertGridOff();
		MonoSingleton<BattleManager>.Instance.SetCreatureTargetPossible(enemys);
	}

	public void SetGridTarget(List<LineData> enemys)
	{
		// Touch and grid state are cleared before new targets are registered, so only this list
		// stays selectable.
		EventSystem.Handler.Broadcast(new CreatureTouch(null, false, true) { allRemove = true });
		EventSystem.Handler.Broadcast(new CreatureGridOff());

        foreach (LineData c in enemys)
        {
            // Each slot gets its own touch target whose callback is that slot's
            // OnGridSelectTarget.
            EventSystem.Handler.Broadcast(new CreatureTouch(null, true, true, c.OnGridSelectTarget) { targetLine = c });
        }
	}

	public void SetSplashTarget(List<Creature> enemys)
	{
		// The foreach casts each element to Enemy, so a non-Enemy entry throws
		// InvalidCastException.
		foreach (Enemy c in enemys)
		{
			_monsterSpwanPosition[c.LineSpot - 1].gameObject.SetActive(true);
			_monsterSpwanPosition[c.LineSpot - 1].GetComponent<SpriteRenderer>().color = Color.white;
			// Pulses each target's cell between white and blue, with a 0.5-second tween repeating
			// back and forth.
			TweenColor t = TweenColor.Begin(_monsterSpwanPosition[c.LineSpot - 1].gameObject, 0.5f, Color.blue);
			t.style = UITweener.Style.PingPong;
			t.ResetToBeginning();
		}
	}
    public void SetGridViewSplashTarget(List<LineData> enemys)
    {
		// Stores the selection on BattleManager before the hit markers are broadcast.
		MonoSingleton<BattleManager>.Instance.SkillSelectEnmey = enemys;

        EventSystem.Handler.Broadcast(new CreatureTouchHitRangeOn());

		foreach (var c in enemys)
        {
            // The second value is the column times 0.1, so column 2 sends 0.2.
            EventSystem.Handler.Broadcast(new CreatureTouchHit(c.LineSlot - 1, c.Cell() * 0.1f));
        }
    }
}
