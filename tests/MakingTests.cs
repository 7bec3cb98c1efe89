using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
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
		string seed = HostProcess.Seed(change);
		game = new HostProcess("Scene_Title", seed);
		game.WaitFor("Panel_Title(Clone)");
		File.Delete(seed);
		game.ToLobby();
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
		game.WaitFor(HostProcess.Message("172"));
		game.Send("Panel_MessageBox(Clone)", "Click_Yes");
	}

	public static void Tab(HostProcess game, string panel, int tab) => game.Send(panel, "OnBtnClickTab", $"{panel}/_Tabs[{tab}]");
}

public class MakingTests
{
	[Fact]
	public void AndroidMakingTakesItsMaterialsAndTheFastTicketGivesTheAndroid()
	{
		int metal = HostProcess.Number(Workshop.Lobby(out var game), "_lblMetal");
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnWorkShop");
			string bench = game.WaitFor("UIUnitMake(Clone)", 30);
			game.Send("UIUnitMake(Clone)", "OnBtnMaking");
			game.WaitFor("Panel_Character_Creator(Clone)");
			game.Send("Panel_Character_Creator(Clone)", "OnBtnUnitMaking");
			string making = game.WaitFor("_lbGenomSeedTicket [UILabel] \"" + (HostProcess.Number(bench, "_lbGenomSeedTicket") - 1) + "\"");
			Assert.Equal(metal - 90, HostProcess.Number(making, "_lblCurMetal"));

			Workshop.Fast(game, "UIUnitMake(Clone)");
			string result = game.WaitFor("Panel_AndroidCreateResult(Clone)");
			Assert.Contains("_lblPCName[0] [UILabel] \"Gripon\"", result);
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
			Assert.DoesNotContain("Panel_Character_Creator(Clone)", game.WaitFor(HostProcess.Message("733")));
		}
	}

	// The robot's blueprint costs its table's resources, module and AI core; once its time is up the player takes the robot.
	[Fact]
	public void RobotMakingCostsItsBlueprintAndGivesTheRobotWhenDone()
	{
		int metal = HostProcess.Number(Workshop.Lobby(out var game, a => a["WorkSeconds"] = 2), "_lblMetal");
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnWorkShop");
			int cores = HostProcess.Number(game.WaitFor("UIUnitMake(Clone)", 30), "_lblAicoreTicket");
			game.Send("UIUnitMake(Clone)", "OnBtnMaking");
			game.WaitFor("Panel_Character_Creator(Clone)");
			Workshop.Tab(game, "Panel_Character_Creator(Clone)", 0);
			game.Send("UICharacterCreatorBluePrint(Clone)", "OnBtnSelect");
			Assert.Contains("_lblNamer [UILabel] \"Advanced Module\"", game.WaitFor("_lblRobotMetal [UILabel] \"300\""));
			game.Send("Panel_Character_Creator(Clone)", "OnBtnRobotMaking");
			string making = game.WaitFor("_lblAicoreTicket [UILabel] \"" + (cores - 1) + "\"");
			Assert.Equal(metal - 300, HostProcess.Number(making, "_lblCurMetal"));

			Thread.Sleep(3000);
			game.Send("UIUnitMake(Clone)", "OnBtnComplate");
			Assert.Contains("_lblPCName[0] [UILabel] \"Goltarion\"", game.WaitFor("Panel_RobotCreateResult(Clone)"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// The equipment creator's amounts (10 of each by default) and a blueprint go in; the fast ticket gives the item.
	// (The creator's digit wheels read their digit from the prefab's labels, which placeholders lack: a FormatException is logged.)
	[Fact]
	public void EquipmentMakingTakesABlueprintAndTheFastTicketGivesTheItem()
	{
		int metal = HostProcess.Number(Workshop.Lobby(out var game), "_lblMetal");
		using (game)
		{
			game.Send("Panel_Lobby", "OnBtnWorkShop");
			game.WaitFor("Panel_Workbench(Clone)", 30);
			Workshop.Tab(game, "Panel_Workbench(Clone)", 2);
			int blueprints = HostProcess.Number(game.WaitFor("UIEquipMake(Clone)"), "_lblCoreTicket");
			game.Send("UIEquipMake(Clone)", "OnBtnMaking");
			game.WaitFor("Panel_Equipment_parts_Creator(Clone)");
			game.Send("Panel_Equipment_parts_Creator(Clone)", "OnBtnMaking");
			Assert.Equal(metal - 10, HostProcess.Number(game.WaitFor("_lblCoreTicket [UILabel] \"" + (blueprints - 1) + "\""), "_lblCurMetal"));

			Workshop.Fast(game, "UIEquipMake(Clone)");
			Assert.Contains("_lblItemName [UILabel] \"Attack Chip T1\"", game.WaitFor("Panel_EquipCreateResult(Clone)"));
		}
	}

	// An equipment item takes another as material for its points at the shown cost; an android takes a spare android.
	[Fact]
	public void EnchantingTakesItsMaterialsAtTheShownCost()
	{
		int metal = HostProcess.Number(Workshop.Lobby(out var game, a =>
		{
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
			game.Send("Panel_ItemInventory(Clone)/_gridItemList/UIInvenItem(Clone)", "OnSelectItem");
			game.WaitFor("_lblEnchantItemName [UILabel] \"Attack Chip T1\"");
			game.Send("UIEnchantMaterial(Clone)", "OnBtnMaterialSelect");
			game.WaitFor("Panel_ItemInventory(Clone)");
			game.Send("Panel_ItemInventory(Clone)/_gridItemList/UIInvenItem(Clone)", "OnSelectItem");
			game.Send("Panel_ItemInventory(Clone)", "OnBtnMatrialDecision");
			game.WaitFor("_lblEnchantNeedMetal [UILabel] \"30\"");
			game.Send("Panel_Workbench(Clone)", "OnBtnEnchantDecision");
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
			game.WaitFor("_unitTable [UITable]\n      UICombatReinforMaterial(Clone)");
			game.Send("Panel_Workbench(Clone)", "OnBtnUnitEnchantOk");
			game.Wait(1);
			game.Send("Panel_Workbench(Clone)", "OnBtnEnchantPCSelect");
			game.WaitFor("_lblAndroidCount [UILabel] \"5 / 60\"");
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
			int tickets = HostProcess.Number(game.WaitFor("_lblUnitRecoveryRoomState [UILabel] \"0/2\"", 30), "_lblInstTicketUnitRecovery");
			game.Send("UIUnitRecovery(Clone)", "OnBtnRecovery");
			game.WaitFor("Panel_PcWarehouse(Clone)");
			Workshop.Filters(game, "Panel_PcWarehouse(Clone)");
			game.Send("Panel_PcWarehouse(Clone)/_reUseGrid/UIPcWarehouse(Clone)", "OnSelectPC");
			int cost = HostProcess.Number(game.WaitFor("Panel_MessageBox_Recovery(Clone)"), "_lblRequireMetal");
			Assert.Equal(600, cost);
			game.Send("Panel_MessageBox_Recovery(Clone)", "OnBtnRecoveryOk");
			Assert.Equal(metal - cost, HostProcess.Number(game.WaitFor("_lblUnitRecoveryRoomState [UILabel] \"1/2\""), "_lblCurMetal"));

			game.Send("UIUnitRecovery(Clone)", "OnBtnRecovery");
			game.WaitFor("Panel_MessageBox_RecoverySpeed(Clone)");
			game.Send("Panel_MessageBox_RecoverySpeed(Clone)", "OnBtnRecoveryOk");
			Assert.Equal(tickets - 1, HostProcess.Number(game.WaitFor("_lblUnitRecoveryRoomState [UILabel] \"0/2\""), "_lblInstTicketUnitRecovery"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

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
			game.WaitFor(HostProcess.Message("501", "Repair Know-how"));
			game.Send("Panel_MessageBox(Clone)", "Click_Yes");
			string done = game.WaitFor(HostProcess.Message("496", "Repair Know-how"));
			Assert.Contains("labelSubMessage [UILabel] \"Repairs cost 20% less.\"", done);
			Assert.Contains("_lblInstItem [UILabel] \"1\"", done);

			// The research's effect is what its result said: the destroyed Gripon's 600 metal repair now costs 480, and 480 is taken.
			game.Send("Panel_ResearchLabComplete(Clone)", "OnBack");
			game.Send("Panel_ResearchLab(Clone)", "OnBack");
			game.Send("Panel_Lobby", "OnBtnRecovery");
			game.WaitFor("_lblUnitRecoveryRoomState [UILabel] \"0/2\"", 30);
			game.Send("UIUnitRecovery(Clone)", "OnBtnRecovery");
			game.WaitFor("Panel_PcWarehouse(Clone)");
			Workshop.Filters(game, "Panel_PcWarehouse(Clone)");
			game.Send("Panel_PcWarehouse(Clone)/_reUseGrid/UIPcWarehouse(Clone)", "OnSelectPC");
			Assert.Equal(480, HostProcess.Number(game.WaitFor("Panel_MessageBox_Recovery(Clone)"), "_lblRequireMetal"));
			game.Send("Panel_MessageBox_Recovery(Clone)", "OnBtnRecoveryOk");
			Assert.Equal(metal - 300 - 480, HostProcess.Number(game.WaitFor("_lblUnitRecoveryRoomState [UILabel] \"1/2\""), "_lblCurMetal"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}
}

// The server's rules under those jobs, asked as the client asks them.
public class WorkshopServerTests : IDisposable
{
	readonly int port;
	readonly GameServer.WebServer server;
	readonly HttpClient http = new HttpClient();

	public WorkshopServerTests()
	{
		port = FreePorts();
		string seed = HostProcess.Seed(a =>
		{
			a["WorkSeconds"] = 60;
			a["Explorations"] = JArray.Parse("[{EndTime: 1, EnterTime: 0, SquadIndex: 3, StageKeyString: 'Ch01Stage02', Status: 0}]");
		});
		server = GameServer.WebServer.Start($"http://127.0.0.1:{port}/", seed);
		File.Delete(seed);
	}

	// A port free with the next two (the battle and chat stand-ins take them).
	static int FreePorts()
	{
		while (true)
		{
			var l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			try
			{
				foreach (int p in new[] { port + 1, port + 2 })
				{
					var next = new TcpListener(IPAddress.Loopback, p);
					next.Start();
					next.Stop();
				}
				return port;
			}
			catch (SocketException)
			{
			}
		}
	}

	public void Dispose()
	{
		server.Stop();
		http.Dispose();
	}

	JObject Post(string route, object body) => JObject.Parse(http.PostAsync($"http://127.0.0.1:{port}{route}",
		new StringContent(JObject.FromObject(body).ToString(), Encoding.UTF8)).Result.Content.ReadAsStringAsync().Result);

	int Metal() => (int)Post("/currencyinfo", new { })["Metal"];

	static object Android(int metal) => new
	{
		MakingSlot = 0, CreateType = 1, IsSpecialMaking = 0, SpecialModuleItemCount = 10,
		NeedResInfo = new[] { new { CurrencyType = 0, Count = metal }, new { CurrencyType = 1, Count = 90 }, new { CurrencyType = 2, Count = 90 } },
	};

	// Short of resources the making is refused with the code the creator shows as "not enough making materials", and nothing is
	// taken; else it takes its resources and one contract (not the hybrid modules of a normal making). Its android comes once,
	// not before its time, then at once for a fast-making ticket.
	[Fact]
	public void MakingTakesItsMaterialsAndYieldsItsResultOnce()
	{
		int metal = Metal();
		Assert.Equal(2, (int)Post("/pcmaking_create", Android(metal + 1))["ErrorCode"]);
		Assert.Equal(metal, Metal());

		var made = Post("/pcmaking_create", Android(90));
		Assert.Equal(0, (int)made["ErrorCode"]);
		Assert.Equal(metal - 90, Metal());
		Assert.Equal(new[] { "Consumable_BioMaking:2" }, made["RewardInfo"]["ItemRewardList"].Select(i => i["Info"]["ItemKeyString"] + ":" + i["Info"]["StackCount"]));
		Assert.NotEqual(0, (int)Post("/pcmaking_create", Android(90))["ErrorCode"]);

		Assert.NotEqual(0, (int)Post("/pcmaking_result", new { MakingSlot = 0 })["ErrorCode"]);
		var fast = Post("/pcmaking_useitem", new { MakingSlot = 0 });
		Assert.Single(fast["RewardInfo"]["PCRewardList"]);
		Assert.Equal("Consumable_FastMaking", (string)fast["RewardInfo"]["ItemRewardList"].Single()["Info"]["ItemKeyString"]);
		Assert.NotEqual(0, (int)Post("/pcmaking_useitem", new { MakingSlot = 0 })["ErrorCode"]);
		Assert.NotEqual(0, (int)Post("/pcmaking_result", new { MakingSlot = 0 })["ErrorCode"]);
	}

	// The made equipment comes first in the rewards (the result panel shows the first), the used ticket after it.
	[Fact]
	public void EquipmentMakingTakesABlueprintAndGivesTheItemFirst()
	{
		var made = Post("/equipmaking_create", new { MakingSlot = 1, Metal = 10, Nutrient = 10, Power = 10 });
		Assert.Equal("Consumable_EquipMaking", (string)made["RewardInfo"]["ItemRewardList"].Single()["Info"]["ItemKeyString"]);
		var items = Post("/equipmaking_useitem", new { MakingSlot = 1 })["RewardInfo"]["ItemRewardList"];
		Assert.Equal(new[] { "Equip_Chip_ATK_T1", "Consumable_FastMaking" }, items.Select(i => (string)i["Info"]["ItemKeyString"]));
	}

	// Points are the materials' grade values (30 + 20), costing the level-0 ratios (1, 0.5, 0.5) of them; 40 make level 1.
	[Fact]
	public void EnchantingTurnsMaterialPointsIntoLevelsAtTheTablesCost()
	{
		int metal = Metal();
		var enchant = Post("/enchant", new { TargetItem = new { ItemSN = 11 }, NeedItems = new[] { new { ItemSN = 12 }, new { ItemSN = 13 } } });
		Assert.Equal((1, 10u), ((int)enchant["EnchantLevel"], (uint)enchant["EnchantPoint"]));
		Assert.Equal(metal - 50, Metal());
		Assert.NotEqual(0, (int)Post("/enchant", new { TargetItem = new { ItemSN = 11 }, NeedItems = new[] { new { ItemSN = 12 } } })["ErrorCode"]);
	}

	// The destroyed Gripon (0 of 600 HP): 600 x 0.5 metal x 2 (destroyed) x 1 (grade B); one slot each, fast ticket finishes it.
	[Fact]
	public void RepairCostsTheMissingHpAndFinishesWithTheFastTicket()
	{
		int metal = Metal();
		Assert.Equal(0, (int)Post("/pcrestore_add", new { PCID = 5, TargetSlotNo = 0, MaxHP = 600 })["ErrorCode"]);
		Assert.Equal(metal - 600, Metal());
		Assert.NotEqual(0, (int)Post("/pcrestore_add", new { PCID = 5, TargetSlotNo = 1, MaxHP = 600 })["ErrorCode"]);
		Assert.NotEqual(0, (int)Post("/pcrestore_checksuccess", new { SlotNo = 0 })["ErrorCode"]);
		Assert.Equal(600, (int)Post("/pcrestore_useitem", new { TargetSlotNo = 0 })["HP"]);
		Assert.NotEqual(0, (int)Post("/pcrestore_useitem", new { TargetSlotNo = 0 })["ErrorCode"]);
	}

	// A research costs its row, runs alone, and completes early only for a ticket.
	[Fact]
	public void ResearchCostsItsRowAndRunsAlone()
	{
		int metal = Metal();
		ulong uid = (ulong)Post("/research_begin", new { ResearchKeyString = "Research_DisassembleUp" })["NewInfo"]["UID"];
		Assert.Equal(metal - 200, Metal());
		Assert.NotEqual(0, (int)Post("/research_begin", new { ResearchKeyString = "Research_RepairCostDown" })["ErrorCode"]);
		Assert.Equal(1, (int)Post("/research_useitem", new { ResearchUID = uid })["SuccessInfo"]["Status"]);
		Assert.NotEqual(0, (int)Post("/research_begin", new { ResearchKeyString = "Research_DisassembleUp" })["ErrorCode"]);
	}

	// An exploration's reward waits for its return and comes once; a squad explores one stage at a time.
	[Fact]
	public void ExplorationRewardsOnceAfterItsReturn()
	{
		Assert.Equal(0, (int)Post("/exploration_enter", new { StageKeyString = "Ch01Stage03", SquadIndex = 2 })["ErrorCode"]);
		Assert.NotEqual(0, (int)Post("/exploration_enter", new { StageKeyString = "Ch01Stage01", SquadIndex = 2 })["ErrorCode"]);
		Assert.NotEqual(0, (int)Post("/exploration_reward", new { StageKeyString = "Ch01Stage03" })["ErrorCode"]);
		Assert.Equal(1, (int)Post("/exploration_inginfo", new { })["ExplorationList"].Single(e => (string)e["StageKeyString"] == "Ch01Stage02")["Status"]);
		Assert.Equal(0, (int)Post("/exploration_reward", new { StageKeyString = "Ch01Stage02" })["ErrorCode"]);
		Assert.NotEqual(0, (int)Post("/exploration_reward", new { StageKeyString = "Ch01Stage02" })["ErrorCode"]);
	}
}
