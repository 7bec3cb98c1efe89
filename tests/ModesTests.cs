using System;
using System.Globalization;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

// The game modes beside the main story, from the lobby's world button: daily training, the event dungeon, exploration.
public class ModesTests
{
	/// <summary>
	/// The same line format as MenusTests' Label, written with interpolation.
	/// </summary>
	static string Label(string name, string text) => $"{name} [UILabel] \"{text}\"";

	// seed.json with the daily training's research done (and its Advanced level's, when asked), and its metal when given.
	static string DailySeed(int tickets, bool advanced = false, int? metal = null) => HostProcess.Seed(a =>
	{
		a["Currency"]["TrainingTicket"] = tickets;
		// Metal is overwritten only when given. Otherwise the seed's value stays.
		if (metal != null) a["Currency"]["Metal"] = metal;
		((JArray)a["Research"]).Add(JObject.Parse("{EffectValue: '', EndTime: 1735690200, ResearchKeyString: 'Research_DailyStage', ResultType: 2, StartTime: 1735689600, Status: 1, UID: 2}"));
		if (advanced) ((JArray)a["Research"]).Add(JObject.Parse("{EffectValue: '', EndTime: 1735690200, ResearchKeyString: 'Research_DailyAdvanced', ResultType: 4, StartTime: 1735689600, Status: 1, UID: 3}"));
	});

	static HostProcess ToModes(string seed)
	{
		var game = new HostProcess("Scene_Title", seed);
		game.ToLobby();
		// The lobby's top bar must be up before its world button is sent.
		game.WaitFor("_lblNutrient [UILabel]");
		game.Send("Panel_Lobby", "OnBtnWorld");
		game.WaitFor("Panel_GameModeMenu(Clone)");
		return game;
	}

	static void Play(string seed, Action<HostProcess> play)
	{
		try
		{
			using (var game = ToModes(seed))
			{
				play(game);
				Assert.DoesNotContain("Exception", game.Output);
			}
		}
		finally
		{
			// Only temp seeds are deleted. The shared seed.json is passed by name and kept.
			if (seed.StartsWith(Path.GetTempPath())) File.Delete(seed);
		}
	}

	// The menu counts the tickets; the day's training shows its stage, its cost in tickets, and opens its squad choice.
	[Fact]
	public void DailyTrainingShowsItsTicketCostAndOpensItsSquadChoice() => Play(DailySeed(3), game =>
	{
		game.WaitFor(Label("_lblDayCount", HostProcess.Message("754", 3)));
		game.Send("Panel_GameModeMenu(Clone)", "OnBtnDayMode");
		string daily = game.WaitFor(Label("_lblDailyName", "Metal Drill"));
		Assert.Contains(Label("_lblTicket", "1"), daily);
		Assert.Contains(Label("_lblCurTicket", "3"), daily);
		game.Send("Panel_DailyTraining(Clone)", "OnBtnStart");
		game.WaitFor(Label("_lblStageNumber", "D-1"));
	});

	// The training's Hard level (its own stage, 2 tickets) fought to its clear with less metal than a sortie of squad 1 costs
	// elsewhere (80): none is charged, as the squad choice shows none; the level's 2 tickets are spent, its reward
	// (300 metal) shows and is on the account.
	[Fact]
	public void DailyTrainingClearSpendsItsLevelsTicketsAndNoSortie() => Play(DailySeed(3, true, 10), game =>
	{
		game.Send("Panel_GameModeMenu(Clone)", "OnBtnDayMode");
		// Metal is read before the fight, so the reward is checked relative to it, not to the
		// seed's value.
		int metal = HostProcess.Number(game.WaitFor(Label("_lblCurTicket", "3")), "_lblMetal");
		// Tab 2 is the Hard level, whose cost is 2 tickets.
		game.Send("Panel_DailyTraining(Clone)", "OnBtnClickTab", "Panel_DailyTraining(Clone)/_Tabs[2]");
		game.WaitFor(Label("_lblTicket", "2"));
		game.Send("Panel_DailyTraining(Clone)", "OnBtnStart");
		game.WaitFor(Label("_lblStageNumber", "D-3"));
		game.Send("Panel_SquadSelect(Clone)/_grid/UISquadSelectSlot(Clone)", "OnSelectPC");
		game.Send("Panel_SquadSelect(Clone)", "OnBtnBattleEnter");
		game.WaitFor("Panel_StageBattle [", 30);
		Assert.Contains(Label("_lblCount", "x 300"), BattleTests.Fight(game, "Panel_DailyBattleResult(Clone)"));
		game.Send("Panel_DailyBattleResult(Clone)", "OnBtnEscape");
		// 3 tickets less the level's 2 leaves 1.
		game.WaitFor(Label("_lblDayCount", HostProcess.Message("754", 1)), 30);
		// With the seed's 10 metal, this expects "310", grouped invariantly so any machine's
		// culture gives the same text.
		game.WaitFor(Label("_lblMetal", (metal + 300).ToString("N0", CultureInfo.InvariantCulture)));
	});

	// Skills level from their use in battle (10 experience a use; Table_SkillLevelExp asks 20 at level 1): after the day's
	// training, back in the lobby, Constantia's details show her first skill at level 2 with the next level's requirement.
	[Fact]
	public void SkillsUsedInBattleLevelUpInTheAndroidsDetails() => Play(DailySeed(3), game =>
	{
		game.Send("Panel_GameModeMenu(Clone)", "OnBtnDayMode");
		game.WaitFor(Label("_lblCurTicket", "3"));
		game.Send("Panel_DailyTraining(Clone)", "OnBtnStart");
		game.WaitFor("UISquadSelectSlot(Clone)");
		game.Send("Panel_SquadSelect(Clone)/_grid/UISquadSelectSlot(Clone)", "OnSelectPC");
		game.Send("Panel_SquadSelect(Clone)", "OnBtnBattleEnter");
		game.WaitFor("Panel_StageBattle [", 30);
		BattleTests.Fight(game, "Panel_DailyBattleResult(Clone)");
		game.Send("Panel_DailyBattleResult(Clone)", "OnBtnEscape");
		// One ticket spent leaves 2.
		game.WaitFor(Label("_lblDayCount", HostProcess.Message("754", 2)), 30);
		game.Send("Panel_DailyTraining(Clone)", "OnBack");
		game.Send("Panel_GameModeMenu(Clone)", "OnBack");
		game.LobbyShows();
		game.WaitFor("Panel_Lobby [Panel_Lobby");
		ItemsPlayer.ToDetails(game);
		// "0" picks the first skill.
		game.Send("Panel_CharacterDetails(Clone)", "OnBtnSkill", "0");
		// Two uses at 10 each meet level 1's 20. Level 2 starts from 0 towards 40.
		Assert.Contains(Label("_lblSkillExp", "0/40"), game.WaitFor(Label("_lblSkillName", "Lv. 2 Suppressing Fire")));
	});

	// The event dungeon lists the event's chapter; it opens on the world map with its stage, whose squad choice follows.
	[Fact]
	public void EventDungeonOpensItsStageOnTheWorldMap() => Play("seed.json", game =>
	{
		game.Send("Panel_GameModeMenu(Clone)", "OnBtnEventMode");
		game.WaitFor(Label("_lblDesc", "Machines attack at night. Hold them back."));
		game.Send("UIEventDungeon(Clone)", "OnBtnEventSelect");
		game.WaitFor("Scene_World [", 30);
		Assert.Contains(Label("_lblMapName", "Night Raid"), game.WaitFor(Label("_lblStageIndex", "Stage.E-1")));
		game.Send("Panel_World(Clone)", "OnBtnEnter");
		game.WaitFor(Label("_lblStageName", "Night Raid"));
	});

	/// <summary>
	/// The second chapter's exploration entry is used both to send the squad and to collect its
	/// return.
	/// </summary>
	const string BrokenRoad = "Panel_Chapter(Clone)/_goChapters[1]/Exploration/UIExplorationInfo(Clone)";

	static void ToExploration(HostProcess game)
	{
		game.Send("Panel_GameModeMenu(Clone)", "OnBtnMainStroyMode");
		game.WaitFor("Scene_World [", 30);
		game.WaitFor("Panel_Chapter(Clone)");
		game.Send("Panel_World(Clone)", "OnBtnResourceView");
	}

	// A squad sent to explore a cleared stage comes back when its time is up; its return pays the account what the squad choice
	// showed: the stage's resources with the field survey's 20% (240 metal, 180 nutrient) and its ticket reward's 2 modules.
	[Fact]
	public void ExplorationSendsASquadAndItsReturnPaysTheAccount() => Play(HostProcess.Seed(a =>
	{
		// With WorkSeconds at 3, the squad returns within the 15-second wait for _goComplete,
		// though the stage shows 00:30:00.
		a["WorkSeconds"] = 3;
		((JArray)a["Research"]).Add(JObject.Parse("{EffectValue: '0.2', EndTime: 1735690200, ResearchKeyString: 'Research_ResourceSearchUp', ResultType: 12, StartTime: 1735689600, Status: 1, UID: 2}"));
	}), game =>
	{
		ToExploration(game);
		// Metal is read before sending, and the result is compared relative to it.
		int metal = HostProcess.Number(game.WaitFor(Label("_lblExplorationTime", "00:30:00")), "_lblMetal");
		game.Send(BrokenRoad, "OnBtnExpeditionEnter");
		string choice = game.WaitFor(Label("_lblStageName", "Broken Road"));
		// The research's EffectValue 0.2 shows as 20%.
		Assert.Contains(Label("_lblAddResource", "20%"), choice);
		Assert.Contains(Label("_lblGetMetal", "240"), choice);
		Assert.Contains(Label("_lblGetNutrient", "180"), choice);
		game.Send("Panel_ResourceResearch(Clone)/_grid/UISquadSelectSlot(Clone)", "OnSelectPC");
		game.Send("Panel_ResourceResearch(Clone)", "OnBtnExpeditionEnter");
		game.WaitFor(Label("_lblExpSquadIndex", "01"));
		Assert.DoesNotContain("Panel_ResourceResearch(Clone)", game.Tree());
		game.WaitFor("_goComplete", 15);
		game.Send(BrokenRoad, "OnBtnExpeditionFinish");
		string result = game.WaitFor("Panel_ExplorationResult(Clone)");
		Assert.Contains(Label("_lblNutrient", "180"), result);
		// The ticket reward's 2 modules.
		Assert.Contains(Label("_lblRewardAmount[0]", "x 2"), result);
		Assert.Equal(metal + 240, HostProcess.Number(result, "_lblMetal"));
	});

	// With no training ticket left the training is refused with the client's message, before any squad choice;
	// its higher levels wait for their research, which the lock's message leads to.
	[Fact]
	public void DailyTrainingWithoutTicketsIsRefused() => Play(DailySeed(0), game =>
	{
		game.Send("Panel_GameModeMenu(Clone)", "OnBtnDayMode");
		game.WaitFor(Label("_lblCurTicket", "0"));
		game.Send("Panel_DailyTraining(Clone)", "OnBtnStart");
		game.WaitFor(Label("labelMessage", HostProcess.Message("820")));
		// The refusal comes before any squad choice opens.
		Assert.DoesNotContain("Panel_SquadSelect(Clone)", game.Tree());
		game.Send("Panel_MessageBox(Clone)", "Click_OK");
		game.Send("Panel_DailyTraining(Clone)", "OnBtnIntermediateDailyLock");
		game.WaitFor(Label("labelMessage", HostProcess.Message("558", "Intermediate Training")));
		game.Send("Panel_MessageBox(Clone)", "Click_OK");
		game.WaitFor(Label("_lblResearchName", "Intermediate Training"));
	});

	// The daily training waits for its research; exploration wants a cleared stage and a chosen squad.
	[Fact]
	public void ModesRefuseWhatThePlayerLacks() => Play("seed.json", game =>
	{
		game.Send("Panel_GameModeMenu(Clone)", "OnBtnDailyLock");
		game.WaitFor(Label("labelMessage", HostProcess.Message("753", "Daily Training")));
		// Cancel stays on the menu instead of following the message.
		game.Send("Panel_MessageBox(Clone)", "Click_Cancel");
		ToExploration(game);
		// The third chapter's stage is not cleared, so its exploration is refused.
		game.Send("Panel_Chapter(Clone)/_goChapters[2]/Exploration/UIExplorationInfo(Clone)", "OnBtnExpeditionEnter");
		game.WaitFor(Label("labelMessage", HostProcess.Message("110", "The Watchtower")));
		Assert.DoesNotContain("Panel_ResourceResearch(Clone)", game.Tree());
		game.Send("Panel_MessageBox(Clone)", "Click_OK");
		game.Send(BrokenRoad, "OnBtnExpeditionEnter");
		game.WaitFor("Panel_ResourceResearch(Clone)");
		// Sent with no squad picked.
		game.Send("Panel_ResourceResearch(Clone)", "OnBtnExpeditionEnter");
		game.WaitFor(Label("labelMessage", HostProcess.Message("119")));
		Assert.DoesNotContain(Label("_lblExpSquadIndex", "01"), game.Tree());
	});
}
