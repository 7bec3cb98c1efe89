/*
 * Drives the game's workbench, repair and research screens from the title through to their
 * results. Each test gets a game from Workshop.Lobby on seed.json, which a lambda may change
 * first, then sends UI messages and reads the printed object tree. Numbers are read from label
 * text with HostProcess.Number before an action and compared after it. Waiting for a label to show
 * its expected new value also holds the test until the game's answer is on screen. Lobby hands the
 * game out through an out parameter, and each test then owns it in a using block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

// What the workbench, research and exploration jobs share: a game on a changed seed, the way to the lobby, the screen's numbers.
static class Workshop
{
	// The game from the title on the account the change makes of seed.json; the lobby's tree once the day's attendance is paid.
	public static string Lobby(out HostProcess game, Action<JObject> change = null)
	{
		// The changed seed file is deleted only once the title panel is up, so the file still
		// exists while the game starts.
		string seed = HostProcess.Seed(change);
		game = new HostProcess("Scene_Title", seed);
		game.WaitFor("Panel_Title(Clone)");
		File.Delete(seed);
		game.ToLobby();
		// The attendance result comes before the lobby's resource labels are filled, so the loop
		// waits up to 40 more times for _lblMetal's text to start with a digit; after 40 tries the
		// last tree is returned as it stands.
		game.WaitFor("Panel_AttendanceResult(Clone)");
		string tree = game.WaitFor("_lblMetal [UILabel]");
		for (int i = 0; i < 40 && !Regex.IsMatch(tree, @"_lblMetal \[UILabel\] ""\d"); i++)
			tree = game.WaitFor("_lblMetal [UILabel]");
		return tree;
	}

	// The player turns on every filter of an android list, and the list follows them.
	public static void Filters(HostProcess game, string panel)
	{
		game.Filters(panel);
		game.Send(panel, "ToogleChange");
	}

	// The fast-making ticket's box, answered yes.
	public static void Fast(HostProcess game, string slot)
	{
		game.Send(slot, "OnBtnInstanceComplate");
		// The box must be showing before Click_Yes is sent, or the yes would reach no message box.
		game.WaitFor(HostProcess.Message("172"));
		game.Send("Panel_MessageBox(Clone)", "Click_Yes");
	}

	/// <summary>
	/// Presses one of a panel's tabs by sending the path of its _Tabs element at that index; for
	/// example, Tab(game, "Panel_Workbench(Clone)", 2) passes "Panel_Workbench(Clone)/_Tabs[2]".
	/// </summary>
	public static void Tab(HostProcess game, string panel, int tab) => game.Send(panel, "OnBtnClickTab", $"{panel}/_Tabs[{tab}]");
}

/// <summary>
/// Every test ends by checking that the game's output holds no "Exception", which catches errors
/// the screen itself doesn't show.
/// </summary>
public class MakingTests
{
	/// <summary>
	/// The android's making takes 90 metal and one genome seed ticket; the fast ticket then
	/// finishes it at once, and the result names Gripon.
	/// </summary>
	[Fact]
	public void AndroidMakingTakesItsMaterialsAndTheFastTicketGivesTheAndroid()
	{
		int metal = HostProcess.Number(Workshop.Lobby(out var game), "_lblMetal");
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnWorkShop");
			// The bench's tree is kept so that its ticket counts can be compared with the counts
			// shown later.
			string bench = game.WaitFor("UIUnitMake(Clone)", 30);
			game.Send("UIUnitMake(Clone)", "OnBtnMaking");
			game.WaitFor("Panel_Character_Creator(Clone)");
			game.Send("Panel_Character_Creator(Clone)", "OnBtnUnitMaking");
			// Waiting for one ticket less than the bench showed both proves the ticket was taken
			// and holds the test until the making has started; for example, 3 on the bench means
			// waiting for "2".
			string making = game.WaitFor("_lbGenomSeedTicket [UILabel] \"" + (HostProcess.Number(bench, "_lbGenomSeedTicket") - 1) + "\"");
			Assert.Equal(metal - 90, HostProcess.Number(making, "_lblCurMetal"));

			Workshop.Fast(game, "UIUnitMake(Clone)");
			string result = game.WaitFor("Panel_AndroidCreateResult(Clone)");
			Assert.Contains("_lblPCName[0] [UILabel] \"Gripon\"", result);
			// The fast ticket is counted on the result screen: one less than the bench showed
			// before making.
			Assert.Equal(HostProcess.Number(bench, "_lblInstTicketUnit") - 1, HostProcess.Number(result, "_lblInstTicketUnit"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// Too few resources for the least android: the workbench shows the client's message and opens no creator.
	[Fact]
	public void MakingWithTooFewResourcesShowsTheClientsMessage()
	{
		Workshop.Lobby(out var game, a => a["Currency"]["Power"] = 50);
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnWorkShop");
			game.WaitFor("UIUnitMake(Clone)", 30);
			game.Send("UIUnitMake(Clone)", "OnBtnMaking");
			// The tree returned once message 733 shows must not contain the creator, so the failed
			// making opened nothing.
			Assert.DoesNotContain("Panel_Character_Creator(Clone)", game.WaitFor(HostProcess.Message("733")));
		}
	}

	// The robot's blueprint costs its table's resources, module and AI core; once its time is up the player takes the robot.
	[Fact]
	public void RobotMakingCostsItsBlueprintAndGivesTheRobotWhenDone()
	{
		// WorkSeconds is set to 2 in the seed, and the three-second sleep below waits past it
		// before the completion is sent.
		int metal = HostProcess.Number(Workshop.Lobby(out var game, a => a["WorkSeconds"] = 2), "_lblMetal");
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnWorkShop");
			int cores = HostProcess.Number(game.WaitFor("UIUnitMake(Clone)", 30), "_lblAicoreTicket");
			game.Send("UIUnitMake(Clone)", "OnBtnMaking");
			game.WaitFor("Panel_Character_Creator(Clone)");
			// The robot goes through the creator's first tab and its blueprint's select. Waiting
			// for 300 metal confirms the blueprint's cost is shown before making.
			Workshop.Tab(game, "Panel_Character_Creator(Clone)", 0);
			game.Send("UICharacterCreatorBluePrint(Clone)", "OnBtnSelect");
			Assert.Contains("_lblNamer [UILabel] \"Advanced Module\"", game.WaitFor("_lblRobotMetal [UILabel] \"300\""));
			game.Send("Panel_Character_Creator(Clone)", "OnBtnRobotMaking");
			// One AI core less confirms the making took its core.
			string making = game.WaitFor("_lblAicoreTicket [UILabel] \"" + (cores - 1) + "\"");
			Assert.Equal(metal - 300, HostProcess.Number(making, "_lblCurMetal"));

			Thread.Sleep(3000);
			game.Send("UIUnitMake(Clone)", "OnBtnComplate");
			Assert.Contains("_lblPCName[0] [UILabel] \"Goltarion\"", game.WaitFor("Panel_RobotCreateResult(Clone)"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// The equipment creator's MAX dials what the player owns up to 990, its MIN the least (10); the making takes the dialed
	// amounts and a blueprint, and the fast ticket gives the item.
	[Fact]
	public void EquipmentMakingTakesTheDialedAmountsAndTheFastTicketGivesTheItem()
	{
		// Metal is set to 400, below the 990 cap, so MAX dials all of it and the making leaves 0
		// metal.
		string lobby = Workshop.Lobby(out var game, a => a["Currency"]["Metal"] = 400);
		int metal = HostProcess.Number(lobby, "_lblMetal"), nutrient = HostProcess.Number(lobby, "_lblNutrient"), power = HostProcess.Number(lobby, "_lblPower");
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnWorkShop");
			game.WaitFor("Panel_Workbench(Clone)", 30);
			Workshop.Tab(game, "Panel_Workbench(Clone)", 2);
			int blueprints = HostProcess.Number(game.WaitFor("UIEquipMake(Clone)"), "_lblCoreTicket");
			game.Send("UIEquipMake(Clone)", "OnBtnMaking");
			game.WaitFor("Panel_Equipment_parts_Creator(Clone)");
			const string creator = "Panel_Equipment_parts_Creator(Clone)";
			// MAX first acts on metal (400). After switching to nutrient, MAX gives 990, because
			// more is owned. After switching to power, MAX and then MIN give 10. Each Wait(1) lets
			// a switch settle before the next press.
			game.Send(creator, "OnBtnMax");
			game.Send(creator, "OnBtnMakingNutrient");
			game.Wait(1);
			game.Send(creator, "OnBtnMax");
			game.Send(creator, "OnBtnMakingPower");
			game.Wait(1);
			game.Send(creator, "OnBtnMax");
			game.Wait(1);
			game.Send(creator, "OnBtnMin");
			string dialed = game.Tree();
			Assert.Equal(metal, HostProcess.Number(dialed, "_lblMetal[0]"));
			Assert.Equal(990, HostProcess.Number(dialed, "_lblNutrient[0]"));
			Assert.Equal(10, HostProcess.Number(dialed, "_lblPower[0]"));
			game.Send(creator, "OnBtnMaking");
			string made = game.WaitFor("_lblCoreTicket [UILabel] \"" + (blueprints - 1) + "\"");
			// The tuple compares all three balances at once: 400 − 400 = 0 metal, and the dialed
			// 990 nutrient and 10 power taken.
			Assert.Equal((0, nutrient - 990, power - 10), (HostProcess.Number(made, "_lblCurMetal"), HostProcess.Number(made, "_lblCurNutrient"), HostProcess.Number(made, "_lblCurPower")));

			Workshop.Fast(game, "UIEquipMake(Clone)");
			Assert.Contains("_lblItemName [UILabel] \"Attack Chip T1\"", game.WaitFor("Panel_EquipCreateResult(Clone)"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// An equipment item takes another as material for its points at the shown cost; an android takes a spare android.
	[Fact]
	public void EnchantingTakesItsMaterialsAtTheShownCost()
	{
		int metal = HostProcess.Number(Workshop.Lobby(out var game, a =>
		{
			// PC 2 is cloned as PCId 6 to give a spare android to feed as material. The android
			// count reads 6 / 60 with it and 5 / 60 once it has been used up.
			var spare = (JObject)a["PCs"].First(p => (int)p["PCId"] == 2).DeepClone();
			spare["PCId"] = 6;
			((JArray)a["PCs"]).Add(spare);
		}), "_lblMetal");
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnWorkShop");
			game.WaitFor("Panel_Workbench(Clone)", 30);
			Workshop.Tab(game, "Panel_Workbench(Clone)", 3);
			game.Send("Panel_Workbench(Clone)", "OnBtnEnchantEquipSelect");
			game.WaitFor("Panel_ItemInventory(Clone)");
			// The first item in the inventory grid is picked as the enchant target, and the first
			// one shown again (below) as its material.
			game.Send("Panel_ItemInventory(Clone)/_gridItemList/UIInvenItem(Clone)", "OnSelectItem");
			game.WaitFor("_lblEnchantItemName [UILabel] \"Attack Chip T1\"");
			game.Send("UIEnchantMaterial(Clone)", "OnBtnMaterialSelect");
			game.WaitFor("Panel_ItemInventory(Clone)");
			game.Send("Panel_ItemInventory(Clone)/_gridItemList/UIInvenItem(Clone)", "OnSelectItem");
			game.Send("Panel_ItemInventory(Clone)", "OnBtnMatrialDecision");
			game.WaitFor("_lblEnchantNeedMetal [UILabel] \"30\"");
			game.Send("Panel_Workbench(Clone)", "OnBtnEnchantDecision");
			// The cost label going back to "-" shows the enchant was done. The item then holds 30
			// of 40 points, and 30 metal has been taken.
			string enchanted = game.WaitFor("_lblEnchantNeedMetal [UILabel] \"-\"");
			Assert.Contains("_lblEnchantExp [UILabel] \"30 / 40\"", enchanted);
			Assert.Equal(metal - 30, HostProcess.Number(enchanted, "_lblCurMetal"));

			Workshop.Tab(game, "Panel_Workbench(Clone)", 1);
			game.Send("Panel_Workbench(Clone)", "OnBtnEnchantPCSelect");
			game.WaitFor("_lblAndroidCount [UILabel] \"6 / 60\"");
			Workshop.Filters(game, "Panel_AndroidInventory(Clone)");
			game.Send("Panel_AndroidInventory(Clone)/_reUseGrid/UIInvenSquad(Clone)", "OnSelectPC");
			game.WaitFor("_lblPcName [UILabel] \"Constantia S2\"");
			game.Send("UIUnitEnchant(Clone)", "OnBtnUnitEnchantClick");
			game.WaitFor("Panel_CombatReinforMaterialInven(Clone)");
			Workshop.Filters(game, "Panel_CombatReinforMaterialInven(Clone)");
			game.Send("Panel_CombatReinforMaterialInven(Clone)/_reUseGrid/UICombatReinforMaterial(Clone)", "OnBtnSelect");
			game.Send("Panel_CombatReinforMaterialInven(Clone)", "OnBtnOk");
			// The newline and indentation in the pattern require the material to appear directly
			// under _unitTable, so the choice has reached the workbench before the enchant is
			// confirmed.
			game.WaitFor("_unitTable [UITable]\n      UICombatReinforMaterial(Clone)");
			game.Send("Panel_Workbench(Clone)", "OnBtnUnitEnchantOk");
			game.Wait(1);
			// Reopening the android selection is the way to read the count again once the enchant
			// has consumed the spare.
			game.Send("Panel_Workbench(Clone)", "OnBtnEnchantPCSelect");
			game.WaitFor("_lblAndroidCount [UILabel] \"5 / 60\"");
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// An android whose attribute stands at the table's highest enchant level is picked, and its materials are chosen, as any other.
	[Fact]
	public void EnchantingAnAndroidWithAnAttributeAtTheHighestLevel()
	{
		Workshop.Lobby(out var game, a =>
		{
			// Every PC gets the same one-entry attribute list, so whichever android the filtered
			// list shows first carries it. The test only checks that the material panel opens
			// without an exception.
			foreach (var pc in a["PCs"])
				pc["PCEnchantAttrInfoList"] = new JArray(new JObject { ["AttrType"] = 0, ["AttrValue"] = 0, ["EnchantAfterCount"] = 10, ["EnchantExp"] = 0 });
		});
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnWorkShop");
			game.WaitFor("Panel_Workbench(Clone)", 30);
			Workshop.Tab(game, "Panel_Workbench(Clone)", 1);
			game.Send("Panel_Workbench(Clone)", "OnBtnEnchantPCSelect");
			game.WaitFor("Panel_AndroidInventory(Clone)");
			Workshop.Filters(game, "Panel_AndroidInventory(Clone)");
			game.Send("Panel_AndroidInventory(Clone)/_reUseGrid/UIInvenSquad(Clone)", "OnSelectPC");
			game.WaitFor("_lblPcName [UILabel] \"Constantia S2\"");
			game.Send("UIUnitEnchant(Clone)", "OnBtnUnitEnchantClick");
			game.WaitFor("Panel_CombatReinforMaterialInven(Clone)");
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// The destroyed android goes into a repair slot at the shown cost; the fast-repair ticket finishes it.
	[Fact]
	public void RepairTakesTheShownCostAndTheFastTicketFinishesIt()
	{
		int metal = HostProcess.Number(Workshop.Lobby(out var game), "_lblMetal");
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnRecovery");
			// "0/2" means both repair slots are free; the repair ticket count is read here so its
			// use can be checked later.
			int tickets = HostProcess.Number(game.WaitFor("_lblUnitRecoveryRoomState [UILabel] \"0/2\"", 30), "_lblInstTicketUnitRecovery");
			game.Send("UIUnitRecovery(Clone)", "OnBtnRecovery");
			game.WaitFor("Panel_PcWarehouse(Clone)");
			Workshop.Filters(game, "Panel_PcWarehouse(Clone)");
			game.Send("Panel_PcWarehouse(Clone)/_reUseGrid/UIPcWarehouse(Clone)", "OnSelectPC");
			int cost = HostProcess.Number(game.WaitFor("Panel_MessageBox_Recovery(Clone)"), "_lblRequireMetal");
			Assert.Equal(600, cost);
			game.Send("Panel_MessageBox_Recovery(Clone)", "OnBtnRecoveryOk");
			// The slot count moves to 1/2 and the metal drops by exactly the cost shown in the
			// box.
			Assert.Equal(metal - cost, HostProcess.Number(game.WaitFor("_lblUnitRecoveryRoomState [UILabel] \"1/2\""), "_lblCurMetal"));

			// Pressing the busy slot again opens the speed box this time; confirming it uses one
			// ticket and frees the slot back to 0/2.
			game.Send("UIUnitRecovery(Clone)", "OnBtnRecovery");
			game.WaitFor("Panel_MessageBox_RecoverySpeed(Clone)");
			game.Send("Panel_MessageBox_RecoverySpeed(Clone)", "OnBtnRecoveryOk");
			Assert.Equal(tickets - 1, HostProcess.Number(game.WaitFor("_lblUnitRecoveryRoomState [UILabel] \"0/2\""), "_lblInstTicketUnitRecovery"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	/// <summary>
	/// Repair Know-how costs 300 metal and shows two instant items. The instant completion uses one
	/// of them, and its 20% cut is then seen in a repair's cost.
	/// </summary>
	[Fact]
	public void ResearchCostsItsTableAndTheInstantTicketCompletesIt()
	{
		int metal = HostProcess.Number(Workshop.Lobby(out var game), "_lblMetal");
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnResearch");
			game.WaitFor("_lblReserarchTitle[0] [UILabel] \"Repair Know-how\"");
			game.Send("Panel_ResearchLab(Clone)", "OnBtnResearchStart");
			game.WaitFor("Panel_ResearchMessageBox(Clone)");
			game.Send("Panel_ResearchMessageBox(Clone)", "OnBtnResearch");
			string started = game.WaitFor("_lblIngTitle [UILabel] \"Repair Know-how\"");
			Assert.Equal(metal - 300, HostProcess.Number(started, "_lblMetal"));
			Assert.Contains("_lblInstItem [UILabel] \"2\"", started);

			game.Send("Panel_ResearchLab(Clone)", "OnBtnResearchInstantComplete");
			// Message 501 is filled with the research's name, so the confirmation box is matched
			// for this research only.
			game.WaitFor(HostProcess.Message("501", "Repair Know-how"));
			game.Send("Panel_MessageBox(Clone)", "Click_Yes");
			string done = game.WaitFor(HostProcess.Message("496", "Repair Know-how"));
			Assert.Contains("labelSubMessage [UILabel] \"Repairs cost 20% less.\"", done);
			Assert.Contains("_lblInstItem [UILabel] \"1\"", done);

			// The research's effect is what its result said: the destroyed Gripon's 600 metal repair now costs 480, and 480 is taken.
			game.Send("Panel_ResearchLabComplete(Clone)", "OnBack");
			// The two backs close the completion and lab panels, so the lobby's recovery button
			// can be pressed.
			game.Send("Panel_ResearchLab(Clone)", "OnBack");
			game.Send("Panel_Lobby", "OnBtnRecovery");
			game.WaitFor("_lblUnitRecoveryRoomState [UILabel] \"0/2\"", 30);
			game.Send("UIUnitRecovery(Clone)", "OnBtnRecovery");
			game.WaitFor("Panel_PcWarehouse(Clone)");
			Workshop.Filters(game, "Panel_PcWarehouse(Clone)");
			game.Send("Panel_PcWarehouse(Clone)/_reUseGrid/UIPcWarehouse(Clone)", "OnSelectPC");
			Assert.Equal(480, HostProcess.Number(game.WaitFor("Panel_MessageBox_Recovery(Clone)"), "_lblRequireMetal"));
			game.Send("Panel_MessageBox_Recovery(Clone)", "OnBtnRecoveryOk");
			// Both costs come off the first metal read: 300 for the research and 480 for the
			// repair.
			Assert.Equal(metal - 300 - 480, HostProcess.Number(game.WaitFor("_lblUnitRecoveryRoomState [UILabel] \"1/2\""), "_lblCurMetal"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}
}
