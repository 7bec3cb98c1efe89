using System;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Threading;
using Xunit;

// Stage battles: the world map's stage, the squad's sortie (its cost), the battle server's rounds to a clear, and the result on the account.
public class BattleTests
{
	// Lobby -> world (chapter 1, the next stage to clear selected: 1-3) -> the squad select with squad 1 chosen; returns the world's screen.
	static string ToSquadSelect(HostProcess game, string stage = "1-3")
	{
		game.ToLobby();
		game.WaitFor("Panel_Lobby [Panel_Lobby");
		game.Send("Panel_Lobby", "OnBtnWorld");
		game.WaitFor("Panel_GameModeMenu(Clone)");
		game.Send("Panel_GameModeMenu(Clone)", "OnBtnMainStroyMode");
		string world = game.WaitFor($"_lblStageIndex [UILabel] \"Stage.{stage}\"", 30);
		game.Send("Panel_World(Clone)", "OnBtnEnter");
		game.WaitFor("UISquadSelectSlot(Clone)");
		game.Send("Panel_SquadSelect(Clone)/_grid/UISquadSelectSlot(Clone)", "OnSelectPC");
		return world;
	}

	// The player's rounds: play the chosen skills, tap through a wave's result, go on to the next wave, until the stage's result shows;
	// between: what the player does before going on (the squad shift's choice).
	internal static string Fight(HostProcess game, string result, Action between = null)
	{
		for (int round = 0; round < 30; round++)
		{
			string tree = game.Tree();
			if (tree.Contains(result)) return tree;
			game.Send("Panel_StageBattle", "SetPlay");
			for (int i = 0; i < 8; i++) { Thread.Sleep(100); game.Wait(0.5f); }
			game.Wait(9);
			game.Touch();
			between?.Invoke();
			game.Send("Panel_StageBattleSquad", "OnBtnStageNext");
			Thread.Sleep(500);
		}
		return game.WaitFor(result);
	}

	// Stage 1-3 (three waves, the monsters on front cells of the lines: 0 and 6, then 0, 3 and 6) is fought round by round to a
	// clear by the squad standing on slots 0, 4 and 8: attacks across lines jump to the target's line when the frontstep clip's
	// event comes (the last wave's log shows Constantia, on slot 4, attacking a Night Chick on 0 or 6). The sortie's cost
	// (80 metal, 64 nutrient, 40 power for the three androids) is paid, the stage's rewards (150/150/80, first clear 20 cash)
	// are added, and back on the world map the stage shows its four missions' stars.
	[Fact]
	public void StageClearedPaysItsRewardsOnTheAccount()
	{
		string seed = HostProcess.Seed(account =>
		{
			var slots = account["Squads"][0]["SquadSlotList"];
			slots[0]["PCId"] = slots[3]["PCId"];
			slots[8]["PCId"] = slots[5]["PCId"];
			slots[3]["PCId"] = slots[5]["PCId"] = 0;
		});
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				string world = ToSquadSelect(game);
				Assert.DoesNotContain("_sprRank[0]", world);
				int metal = HostProcess.Number(world, "_lblMetal"), nutrient = HostProcess.Number(world, "_lblNutrient");
				int power = HostProcess.Number(world, "_lblPower"), cash = HostProcess.Number(world, "_lblCan");
				game.Send("Panel_SquadSelect(Clone)", "OnBtnBattleEnter");
				game.WaitFor("Panel_StageBattle [", 30);

				string clear = Fight(game, "Panel_MissionComplete(Clone)");
				Assert.Contains("_listStar[3]", clear);
				Assert.Contains(HostProcess.Message("634", "Constantia S2", "Night Chick", "Suppressing Fire"), clear);
				game.Send("Panel_MissionComplete(Clone)", "OnBtnEscape");
				game.WaitFor("Panel_World(Clone)", 30);
				string after = game.WaitFor("_lblStageIndex [UILabel] \"Stage.1-3\"");
				Assert.Contains("_sprRank[3]", after);
				Assert.Equal(metal - 80 + 150, HostProcess.Number(after, "_lblMetal"));
				Assert.Equal(nutrient - 64 + 150, HostProcess.Number(after, "_lblNutrient"));
				Assert.Equal(power - 40 + 80, HostProcess.Number(after, "_lblPower"));
				Assert.Equal(cash + 20, HostProcess.Number(after, "_lblCan"));
				Assert.DoesNotContain("Exception", game.Output);
			}
		}
		finally { File.Delete(seed); }
	}

	// Stage 1-2, not yet cleared, has a cutscene at its second wave's start: the battle's dialog scene plays over the battle,
	// the player reads it through, and the battle goes on to its clear.
	[Fact]
	public void MidBattleCutscenePlaysAndTheBattleGoesOn()
	{
		string seed = HostProcess.Seed(a => ((JArray)a["StageClears"]).Last.Remove());
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				ToSquadSelect(game, "1-2");
				game.Send("Panel_SquadSelect(Clone)", "OnBtnBattleEnter");
				game.WaitFor("Panel_StageBattle [", 30);

				Assert.Contains("Scene_BattleDialogNovel [", Fight(game, "Panel_DialogNovel(Clone)"));
				Assert.Contains("Scene_StageBattle [", game.WaitFor("\"Commander, more of them are coming down the road!\""));
				game.Send("Panel_DialogNovel(Clone)", "OnBtnPressed");
				game.WaitFor("\"Hold the line. We push through them.\"");
				game.Send("Panel_DialogNovel(Clone)", "OnBtnPressed");
				Fight(game, "Panel_MissionComplete(Clone)");
				Assert.DoesNotContain("Scene_BattleDialogNovel [", game.Tree());
				Assert.DoesNotContain("Exception", game.Output);
			}
		}
		finally { File.Delete(seed); }
	}

	// Stage 1-3 allows a friend's support: Alice's squad (Goltarion) is chosen beside squad 1, comes in for it when the first
	// wave is cleared (the squad shift's friend line), and fights the stage to its clear.
	[Fact]
	public void FriendSupportSquadIsChosenAndFights()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			ToSquadSelect(game);
			game.Send("Panel_SquadSelect(Clone)/_friendSquad", "OnSelectPC");
			game.WaitFor("_lblSquadPower [UILabel] \"7,500\"");
			game.Send("Panel_SupportSquadSetting(Clone)/_table/UISquadSelectSlot(Clone)", "OnSelectPC");
			game.WaitFor("_lblFriendName [UILabel] \"Alice\"");
			game.Send("Panel_SupportSquadSetting(Clone)", "OnBtnOK");
			game.WaitFor("_lblAttack [UILabel] \"7500\"");
			game.Send("Panel_SquadSelect(Clone)", "OnBtnBattleEnter");
			game.WaitFor("Panel_StageBattle [", 30);

			bool shifted = false;
			Fight(game, "Panel_MissionComplete(Clone)", () =>
			{
				if (shifted || !game.Tree().Contains("_goFriendWrapper\n      UIStageBattleSquad(Clone)")) return;
				game.Send("Panel_StageBattleSquad/_goFriendWrapper/UIStageBattleSquad(Clone)", "OnSelectPC");
				shifted = true;
			});
			Assert.True(shifted);
			string clear = game.Tree();
			Assert.Contains("Creature 0 Goltarion [Character", clear);
			Assert.DoesNotContain("Johanna [Character", clear);
			Assert.Contains("Creature 2 Night Chick", game.Output);
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// A squad of androids at 1 HP is beaten in the first wave: the defeat's result, the sortie's cost paid and no reward, no star.
	[Fact]
	public void DefeatPaysTheSortieAndGivesNoReward()
	{
		string seed = HostProcess.Seed(account => { foreach (var pc in account["PCs"]) if ((int)pc["PCId"] <= 3) pc["HP"] = 1; });
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				string world = ToSquadSelect(game);
				int metal = HostProcess.Number(world, "_lblMetal"), cash = HostProcess.Number(world, "_lblCan");
				game.Send("Panel_SquadSelect(Clone)", "OnBtnBattleEnter");
				game.WaitFor("Panel_StageBattle [", 30);
				Fight(game, "Panel_MissionFail(Clone)");
				game.Send("Panel_MissionFail(Clone)", "OnBtnEscape");
				game.WaitFor("Panel_World(Clone)", 30);
				string after = game.WaitFor("_lblStageIndex [UILabel] \"Stage.1-3\"");
				Assert.DoesNotContain("_sprRank[0]", after);
				Assert.Equal(metal - 80, HostProcess.Number(after, "_lblMetal"));
				Assert.Equal(cash, HostProcess.Number(after, "_lblCan"));
			}
		}
		finally { File.Delete(seed); }
	}

	// A squad whose sortie costs more power (40) than the account holds (10) is refused before any battle: the client's message.
	[Fact]
	public void SortieRefusedWhenItsCostCannotBePaid()
	{
		string seed = HostProcess.Seed(account => account["Currency"]["Power"] = 10);
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				ToSquadSelect(game);
				game.Send("Panel_SquadSelect(Clone)", "OnBtnBattleEnter");
				game.WaitFor(HostProcess.Message("733"));
				game.Wait(2);
				Assert.DoesNotContain("[scene] Scene_StageBattle", game.Output);
			}
		}
		finally { File.Delete(seed); }
	}
}
