/*
 * Battle overlay panel that shows pop-ups for passive buffs and special actions, a stage-wave
 * progress bar with a moving squad marker, the battle speed button, quest notifications and a back
 * button that slides in and out. Start registers for EventSystem messages and three battle
 * packets, applies the saved speed and builds one wave marker per populated mob group. OnEvent and
 * the packet handlers then drive the UI from those messages, sharing gameSpeedIndex, _curWave, the
 * buff list and the quest queue. OnDestroy unregisters from both event sources.
 */
using UnityEngine;
using System.Collections;
using LO_ClientNetwork;
using System;
using System.Collections.Generic;
using GlobalDefines;

/// <summary>
/// Implements EventSystem.Listener so that OnEvent receives each message type registered in Start.
/// </summary>
public class Panel_BuffEffect : Panel_Base, EventSystem.Listener
{
	[SerializeField]
	UIButton _btnBattleBack;
	[SerializeField]
	TweenPosition _tweenBack;
	[SerializeField]
	UILabel _lblPressSpeedUP;
	[SerializeField]
	UITableCreature _tableLeftPassive;
	[SerializeField]
	UITableCreature _tableRightPassive;
	[SerializeField]
	UITable _tableStageWave;
	[SerializeField]
	GameObject _goStageWave;
	[SerializeField]
	Transform _transPlayerTarget;
	[SerializeField]
	Transform _transEnemyTarget;

	/// <summary>
	/// Index into both Common.GameSpeedArray and Common.strGameSpeedArray. Start seeds it from
	/// GameOption.BattleSpeed.
	/// </summary>
	int gameSpeedIndex = 0;
	bool _waveMovePause;

	/// <summary>
	/// Markers in bar order: the start point first, then one per non-empty WaveMobGroup1 to 9, then
	/// the boss group.
	/// </summary>
	List<UIStageWave> _listMobWave = new List<UIStageWave>();

	/// <summary>
	/// Parented to _goStageWave rather than to the wave table, and moved only by LeanTween.
	/// </summary>
	UIStageWave _mySquadWavePos;
	UIStageWave _curWave;
	/// <summary>
	/// Non-null while a quest notification is on screen. coQuestNoti's chain keys off this field.
	/// </summary>
	Panel_QuestNoti _questNoti;
	/// <summary>
	/// Passive-buff pop-ups currently shown. HandlerPacketApplyBuff checks it so each skill has at
	/// most one pop-up at a time.
	/// </summary>
	List<UIBuffEffectPassvie> _listPassvieBuff = new List<UIBuffEffectPassvie>();
	Queue<ClientQuestInfo> _ingQuest = new Queue<ClientQuestInfo>();

	void Start()
	{
		Show(true, false, false);
		EventSystem.Handler.RegListner(this, EventSystem.eType.ChangedTimeScale);
		EventSystem.Handler.RegListner(this, EventSystem.eType.ChangedNextTimeScale);
		EventSystem.Handler.RegListner(this, EventSystem.eType.SpotMovePause);
		EventSystem.Handler.RegListner(this, EventSystem.eType.NextSpotWaveUIMove);
		EventSystem.Handler.RegListner(this, EventSystem.eType.SpecialAction);
		EventSystem.Handler.RegListner(this, EventSystem.eType.WaveEnd);
		EventSystem.Handler.RegListner(this, EventSystem.eType.ReadyToGame);
		EventSystem.Handler.RegListner(this, EventSystem.eType.RoundStarted);
		EventSystem.Handler.RegListner(this, EventSystem.eType.GameSpeed);
		EventManager.BattleStartListening(this,PacketID.S2C_APPLY_BUFF,HandlerPacketApplyBuff);
		EventManager.BattleStartListening(this,PacketID.S2C_QUEST_UPDATE_NTF,HandlerPakcetQuestUPdateNtf);
		EventManager.BattleStartListening(this,PacketID.S2C_START_NEW_TURN,HandlerPacketStartNewTurn);
		_lblPressSpeedUP.text = "x" + Time.timeScale;
		gameSpeedIndex = GameOption.BattleSpeed;
		// This applies the array value directly, while changeGameSpeed multiplies it by
		// DefalutTimeScale.
		float timeScale = Common.GameSpeedArray[gameSpeedIndex];
		Time.timeScale = timeScale;
		BattleManager.Instance.GameSpeed = gameSpeedIndex;
		_lblPressSpeedUP.text = Common.strGameSpeedArray[gameSpeedIndex];

		UIStageWave wave = null;
		UIStageWave firstWave = null;
        GameManager SM = SingleTon<GameManager>.Instance;
		Table_MapStage tableMapStage = SM.MapStage;
		// The start-point marker is added even when no map stage is loaded.
		wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
		wave.StartPoint();
		_listMobWave.Add(wave);
		if (firstWave == null)
		{
			firstWave = wave;
		}
		if (tableMapStage != null)
		{
			// Each group with entries adds one marker. For example, if groups 1 and 2 and the boss
			// group are non-empty, the list holds four markers: start, wave, wave, boss.
			if (tableMapStage.WaveMobGroup1.Count > 0)
			{
				wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
				wave.SetStageWaveTexture("TbarIcon_MP_NightChick_RV");
				_listMobWave.Add(wave);
				if (firstWave == null)
				{
					firstWave = wave;
				}
			}
			if (tableMapStage.WaveMobGroup2.Count > 0)
			{
				wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
				wave.SetStageWaveTexture("TbarIcon_MP_NightChick_RV");
				_listMobWave.Add(wave);
				if (firstWave == null)
				{
					firstWave = wave;
				}
			}
			if (tableMapStage.WaveMobGroup3.Count > 0)
			{
				wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
				wave.SetStageWaveTexture("TbarIcon_MP_NightChick_RV");
				_listMobWave.Add(wave);
				if (firstWave == null)
				{
					firstWave = wave;
				}
			}
			if (tableMapStage.WaveMobGroup4.Count > 0)
			{
				wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
				wave.SetStageWaveTexture("TbarIcon_MP_NightChick_RV");
				_listMobWave.Add(wave);
				if (firstWave == null)
				{
					firstWave = wave;
				}
			}
			if (tableMapStage.WaveMobGroup5.Count > 0)
			{
				wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
				wave.SetStageWaveTexture("TbarIcon_MP_NightChick_RV");
				_listMobWave.Add(wave);
				if (firstWave == null)
				{
					firstWave = wave;
				}
			}
			if (tableMapStage.WaveMobGroup6.Count > 0)
			{
				wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
				wave.SetStageWaveTexture("TbarIcon_MP_NightChick_RV");
				_listMobWave.Add(wave);
				if (firstWave == null)
				{
					firstWave = wave;
				}
			}
			if (tableMapStage.WaveMobGroup7.Count > 0)
			{
				wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
				wave.SetStageWaveTexture("TbarIcon_MP_NightChick_RV");
				_listMobWave.Add(wave);
				if (firstWave == null)
				{
					firstWave = wave;
				}
			}
			if (tableMapStage.WaveMobGroup8.Count > 0)
			{
				wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
				wave.SetStageWaveTexture("TbarIcon_MP_NightChick_RV");
				_listMobWave.Add(wave);
				if (firstWave == null)
				{
					firstWave = wave;
				}
			}
			if (tableMapStage.WaveMobGroup9.Count > 0)
			{
				wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
				wave.SetStageWaveTexture("TbarIcon_MP_NightChick_RV");
				_listMobWave.Add(wave);
				if (firstWave == null)
				{
					firstWave = wave;
				}
			}
			if (tableMapStage.BossMobGroup.Count > 0)
			{
				wave = NGUITools.AddChild(_tableStageWave.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
				wave.SetStageWaveTexture("TbarIcon_MP_NightChick_RV");
				_listMobWave.Add(wave);
				if (firstWave == null)
				{
					firstWave = wave;
				}
			}
            // wave now holds the last marker created, so SetOffLine marks the end of the bar. With
            // no populated groups, that is the start point itself.
            if (wave != null)
            {
                wave.SetOffLine();
            }
			// The squad's current target starts at the start-point marker.
			_curWave = firstWave;
			_mySquadWavePos = NGUITools.AddChild(_goStageWave, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIStageWave")).GetComponent<UIStageWave>();
			_mySquadWavePos.MyPoint();
			// The squad marker is snapped into place only after the table finishes its layout.
			// Until then the markers' positions are not yet final.
			_tableStageWave.onReposition = OnTableFinish;
		}
	}

	void OnTableFinish()
	{
		// Places the squad marker over the first marker, and DepthUP draws it above the bar.
		_mySquadWavePos.transform.localPosition = _listMobWave[0].transform.localPosition;
		_mySquadWavePos.DepthUP();
	}

	void OnEnable()
	{
		
	}

	void HandlerPacketApplyBuff(IPacketHandler obj)
	{
		// Buff announcements from this packet are ignored while BattleManager reports IsBattle.
		if (BattleManager.Instance.IsBattle)
		{
			return;
		}
		S2C_APPLY_BUFF packet = obj as S2C_APPLY_BUFF;
		ACTOR_ATTR_TYPE attrtype = (ACTOR_ATTR_TYPE)packet.AttrType;
		Table_BuffEffect tableBuffEffect = SingleTon<DataManager>.Instance.GetTableBuffEffect(packet.BuffTableKeyString);
		// Only buffs with BuffAnnounceType 1 get a pop-up.
		if (tableBuffEffect == null || tableBuffEffect.BuffAnnounceType != 1)
		{
			return;
		}
		Table_Skill skillTable = SingleTon<DataManager>.Instance.GetTableSkill(packet.FromSkillKeyString);

		if (skillTable != null)
		{
			if (_listPassvieBuff.Find(pa => pa.TableSkill == skillTable) == null)
			{
				// Only SkillType 1 spawns a pop-up. Other skill types still fall through to the
				// table repositioning below.
				if (skillTable.SkillType == 1)
				{
					Table_BuffEffect_Client tableBuffEffect_Client = SingleTon<DataManager>.Instance.GetTableBuffEffect(packet.BuffTableKeyString);
					Creature c = BattleManager.Instance.GetCreature(packet.FromAid);
					UIBuffEffectPassvie buff = null;
					// Monster buffs go to the right table and tween toward the enemy target. Every
					// other creature type uses the left table and the player target.
					if (c.CreatureType == eCreatureType.MONSTER)
					{
						buff = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBuffEffectPassvie_enemy", _tableRightPassive.transform).GetComponent<UIBuffEffectPassvie>();
						buff.SetTweenTarget(_transEnemyTarget);
					}
					else
					{
						buff = MonoSingleton<ObjectPoolsUI>.Instance.SpawnUIObject("UIBuffEffectPassvie_player", _tableLeftPassive.transform).GetComponent<UIBuffEffectPassvie>();
						buff.SetTweenTarget(_transPlayerTarget);
					}
					// The completion callback removes the pop-up from the list, so the same skill
					// can announce again later.
					buff.SetBuffEffect(c.GetBattleImg(), skillTable.SkillName, tableBuffEffect_Client.Name, () =>
						{
							_listPassvieBuff.Remove(buff);
						});
					buff.creature = c;
					buff.TableSkill = skillTable;
					_listPassvieBuff.Add(buff);
				}
			}
			// Both tables are re-laid out and their popInEnd flags cleared. PlayPassiveTween then
			// runs on each table's reposition.
			_tableLeftPassive.repositionNow = true;
			_tableRightPassive.repositionNow = true;
			_tableLeftPassive.popInEnd = false;
			_tableRightPassive.popInEnd = false;
			_tableLeftPassive.onReposition = PlayPassiveTween;
			_tableRightPassive.onReposition = PlayPassiveTween;
		}
	}

	void PlayPassiveTween()
	{
		// Tweens start only once both tables report popInEnd. Clearing the flags afterwards stops
		// a later reposition from replaying them.
		if (_tableLeftPassive.popInEnd && _tableRightPassive.popInEnd)
		{
			_tableLeftPassive.popInEnd = false;
			_tableRightPassive.popInEnd = false;
			_listPassvieBuff.ForEach(g => g.PlayTween());
		}
	}

	public void OnBtnSpeedUP()
	{
		gameSpeedIndex += 1;
		// Wraps around. With three speeds, index 2 becomes 3 % 3 = 0.
		gameSpeedIndex %= Common.GameSpeedArray.Length;
		float timeScale = changeGameSpeed(gameSpeedIndex);
		MonoSingleton<BattleManager>.Instance.GameSpeed = gameSpeedIndex;
		// The new index is saved so the next battle's Start picks it up.
		GameOption.BattleSpeed = gameSpeedIndex;
		GameOption.SaveSetting();
	}

	float changeGameSpeed(int speedIndex)
	{
		float timeScale = Common.GameSpeedArray[speedIndex];
		// The effective scale is DefalutTimeScale times the array entry. For example, a default of
		// 0.5 and an entry of 2 give Time.timeScale 1.
		Time.timeScale = MonoSingleton<BattleManager>.Instance.DefalutTimeScale * timeScale;
		_lblPressSpeedUP.text = Common.strGameSpeedArray[speedIndex];
		return timeScale;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Unregisters from both packet and EventSystem dispatch so no handler runs on this
		// destroyed panel.
		EventManager.StopListening(this);
		EventSystem.Handler.RemoveListner(this);
	}

	public void OnEvent(EventSystem.Msg.Base msg)
	{
		switch (msg.Type)
		{
		case EventSystem.eType.SpecialAction:
		{
			EventSystem.Msg.SpecialAction msg_SpecialAction = msg as EventSystem.Msg.SpecialAction;
			Creature c = msg_SpecialAction.targetCreature;
			// Nothing is shown when the message carries neither a skill key nor a description. A
			// skill key takes priority over the description.
			if (string.IsNullOrEmpty(msg_SpecialAction.skillKeyString) && string.IsNullOrEmpty(msg_SpecialAction.Desc))
			{
				return;
			}
			// Special-action pop-ups always go into the left table, whatever side the creature is
			// on.
			UIBuffSpecialAction specialAction = NGUITools.AddChild(_tableLeftPassive.gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefabObejct("UIBuffSpecialAction")).GetComponent<UIBuffSpecialAction>();
			if (!string.IsNullOrEmpty(msg_SpecialAction.skillKeyString))
			{
				Table_Skill skillTable = SingleTon<DataManager>.Instance.GetTableSkill(msg_SpecialAction.skillKeyString);
				specialAction.SetBuffEffect(c.GetBattleImg(), skillTable.SkillName, () =>
					{
					});
			}
			else if (!string.IsNullOrEmpty(msg_SpecialAction.Desc))
			{
				specialAction.SetBuffEffect(c.GetBattleImg(), msg_SpecialAction.Desc, () =>
					{
					});
			}
			specialAction.creature = c;
			_tableLeftPassive.repositionNow = true;
			break;
		}
		case EventSystem.eType.ChangedTimeScale:
		{
			EventSystem.Msg.ChangedTimeScale msg_clTimeScale = msg as EventSystem.Msg.ChangedTimeScale;
			// An index of -1 leaves the label unchanged.
			if (msg_clTimeScale.indexTimeScale == -1)
			{
				return;
			}
			_lblPressSpeedUP.text = Common.strGameSpeedArray[msg_clTimeScale.indexTimeScale];
			break;
		}
		case EventSystem.eType.ChangedNextTimeScale:
		{
			// Clamps instead of wrapping, and leaves gameSpeedIndex and the saved option
			// untouched. For example, at the last index the speed stays at the last entry.
			int nextGameSpeedIndex = gameSpeedIndex + 1;
			nextGameSpeedIndex = Mathf.Min(Common.GameSpeedArray.Length - 1, nextGameSpeedIndex);
			changeGameSpeed(nextGameSpeedIndex);
            break;
		}
		case EventSystem.eType.SpotMovePause:
		{
			EventSystem.Msg.SpotMovePause msg_spotMovePause = msg as EventSystem.Msg.SpotMovePause;
			// While paused, the squad marker's LeanTween movement is frozen. A later false resumes
			// it.
			_waveMovePause = msg_spotMovePause.pause;
			if (_waveMovePause)
			{
				LeanTween.pause(_mySquadWavePos.gameObject);
			}
			else
			{
				LeanTween.resume(_mySquadWavePos.gameObject);
			}
			break;
		}
		case EventSystem.eType.NextSpotWaveUIMove:
		{
			EventSystem.Msg.NextSpotWaveUIMove msg_ws = msg as EventSystem.Msg.NextSpotWaveUIMove;
			// Advances _curWave to the marker after the current one in _listMobWave.
			for (int i = 0; i < _listMobWave.Count; ++i)
			{
				if (_curWave == _listMobWave[i])
				{
					_curWave = _listMobWave[i+1];
					break;
				}
			}
			_mySquadWavePos.PlayerMove();
			// Tweens only the x coordinate to the new marker over msg_ws.moveSpeed, then calls
			// Arrival on completion.
			LeanTween.moveLocalX(_mySquadWavePos.gameObject, _curWave.transform.localPosition.x, msg_ws.moveSpeed).onComplete = () =>
			{
				_mySquadWavePos.Arrival();
			};
			break;
		}
		case EventSystem.eType.WaveEnd:
		{
			if (_curWave != null)
			{
				_curWave.OnFinish();
			}
			// Re-enables the back button and slides it back. This reverses
			// HandlerPacketStartNewTurn, which disables it and plays the tween forward.
			_btnBattleBack.isEnabled = true;
			_tweenBack.PlayReverse();
			break;
		}
		case EventSystem.eType.ReadyToGame:
		{
			_btnBattleBack.isEnabled = true;
			_tweenBack.PlayReverse();
			// After the reverse play, the tween is also reset to its starting state.
			_tweenBack.ResetToBeginning();
			break;
		}
		case EventSystem.eType.RoundStarted:
		{
			_btnBattleBack.isEnabled = true;
			_tweenBack.PlayReverse();
			_tweenBack.ResetToBeginning();
			break;
		}
		case EventSystem.eType.GameSpeed:
		{
			EventSystem.Msg.GameSpeed msg_gamespeed = msg as EventSystem.Msg.GameSpeed;
			// Applies the requested speed without changing gameSpeedIndex, so the speed button
			// keeps cycling from its own index.
			changeGameSpeed(msg_gamespeed.gameSpeedIndex);
			break;
		}
		}
	}

	void HandlerPakcetQuestUPdateNtf(IPacketHandler obj)
	{
		S2C_QUEST_UPDATE_NTF packet = obj as S2C_QUEST_UPDATE_NTF;
		// All-day quests and updates with Status 0 produce no notification.
		if (packet.UpdateQuestInfo.QuestType == (byte)QUEST_TYPE.QUEST_TYPE_ALLDAY)
		{
			return;
		}
		if (packet.UpdateQuestInfo.Status == 0)
		{
			return;
		}
		_ingQuest.Enqueue(new ClientQuestInfo(packet.UpdateQuestInfo));
		// Starts the display chain only when nothing is showing. Otherwise the entry waits in the
		// queue until the current notification closes.
		if (_questNoti == null)
		{
			coQuestNoti();
		}
	}

	void HandlerPacketStartNewTurn(IPacketHandler obj)
	{
		S2C_START_NEW_TURN packet = obj as S2C_START_NEW_TURN;
		// Only turns that are not skill-select turns hide the back button.
		if (packet.IsSkillSelectTurn == 0)
		{
			_btnBattleBack.isEnabled = false;
			_tweenBack.PlayForward();
		}
	}

	/// <summary>
	/// Despite its name, this is a plain method. It shows one queued quest, and the close callback
	/// clears _questNoti and calls it again until the queue is empty.
	/// </summary>
	void coQuestNoti()
	{
		if (_ingQuest.Count > 0)
		{
			_questNoti = NGUITools.AddChildRoot(SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_QuestNoti")).GetComponent<Panel_QuestNoti>();
			_questNoti.SetQuestNoti(_ingQuest.Dequeue(), () =>
				{
					_questNoti = null;
					coQuestNoti();
				});
		}
	}

	public void OnBtnEscape()
	{
		// The back action is blocked while a tutorial is running.
		if (SingleTon<TutorialManager>.Instance.IsTutorial())
		{
			return;
		}	
		KeyListener.GetClass().Call_BackBtnAction();
	}
}
