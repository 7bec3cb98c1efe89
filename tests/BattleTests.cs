using System.IO;
using System.Threading;
using Xunit;

// Stage battles: the world map's stage, the squad's sortie (its cost), the battle server's rounds to a clear, and the result on the account.
public class BattleTests
{
	// Lobby -> world (chapter 1, stage 1-3 selected) -> the squad select with squad 1 chosen; returns the world's screen.
	static string ToSquadSelect(HostProcess game)
	{
		game.ToLobby();
		game.WaitFor("Panel_Lobby [Panel_Lobby");
		game.Send("Panel_Lobby", "OnBtnWorld");
		game.WaitFor("Panel_GameModeMenu(Clone)");
		game.Send("Panel_GameModeMenu(Clone)", "OnBtnMainStroyMode");
		string world = game.WaitFor("_lblStageIndex [UILabel] \"Stage.1-3\"", 30);
		game.Send("Panel_World(Clone)", "OnBtnEnter");
		game.WaitFor("UISquadSelectSlot(Clone)");
		game.Send("Panel_SquadSelect(Clone)/_grid/UISquadSelectSlot(Clone)", "OnSelectPC");
		return world;
	}

	// The player's rounds: play the chosen skills, tap through a wave's result, go on to the next wave, until the stage's result shows.
	internal static string Fight(HostProcess game, string result)
	{
		for (int round = 0; round < 30; round++)
		{
			string tree = game.Tree();
			if (tree.Contains(result)) return tree;
			game.Send("Panel_StageBattle", "SetPlay");
			for (int i = 0; i < 8; i++) { Thread.Sleep(100); game.Wait(0.5f); }
			game.Wait(9);
			game.Touch();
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
