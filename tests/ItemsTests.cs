using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

// What the androids, items, character book, shop and disassembly jobs share: the way to the lobby (the day's attendance paid), the screen's labels, seeds.
static class ItemsPlayer
{
	public static void ToLobby(HostProcess game)
	{
		game.ToLobby();
		game.WaitFor("Panel_AttendanceResult(Clone)");
		game.WaitFor("_lblNutrient [UILabel]");
	}

	// The lobby's PC warehouse, filters on, the first android (the highest grade) picked.
	public static void PickInWarehouse(HostProcess game)
	{
		game.Send("Panel_Lobby", "OnBtnDirectLinkPc");
		game.WaitFor("Panel_PcWarehouse(Clone)");
		game.Filters("Panel_PcWarehouse(Clone)");
		game.Send("Panel_PcWarehouse(Clone)/_reUseGrid/UIPcWarehouse(Clone)", "OnSelectPC");
	}

	public static void ToDetails(HostProcess game)
	{
		PickInWarehouse(game);
		game.Send("Panel_PcWarehouse(Clone)", "OnBtnDetailGo");
		game.WaitFor("_lblType [UILabel] \"TROOPER SUPPORTER\"", 30);
	}
}

public class AndroidsTests
{
	// The warehouse locks the picked android and its details unlock it; a skin it owns, once chosen there, is kept.
	[Fact]
	public void WarehouseLocksAnAndroidAndItsDetailsKeepAChosenSkin()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			ItemsPlayer.ToLobby(game);
			ItemsPlayer.PickInWarehouse(game);
			game.Send("Panel_PcWarehouse(Clone)", "OnBtnLock");
			Assert.Contains("\n        _goLock\n", game.WaitFor("\n    _goLock\n"));
			game.Send("Panel_PcWarehouse(Clone)", "OnBtnDetailGo");
			game.WaitFor("_lblType [UILabel] \"TROOPER SUPPORTER\"", 30);
			game.Send("Panel_CharacterDetails(Clone)", "OnBtnUnLock");
			game.Wait(1);
			Assert.DoesNotContain("\n      _goLock\n", game.Tree());

			game.Send("Panel_CharacterDetails(Clone)", "OnBtnRigthSkin");
			game.WaitFor("_lblSkinName [UILabel] \"Summer Uniform\"");
			game.Send("Panel_CharacterDetails(Clone)", "OnBack");
			game.WaitFor("Scene_Lobby [", 30);
			game.WaitFor("Panel_PcWarehouse(Clone)");
			game.Filters("Panel_PcWarehouse(Clone)");
			Assert.DoesNotContain("\n        _goLock\n", game.Tree());
			game.Send("Panel_PcWarehouse(Clone)/_reUseGrid/UIPcWarehouse(Clone)", "OnSelectPC");
			game.Send("Panel_PcWarehouse(Clone)", "OnBtnDetailGo");
			game.WaitFor("_lblSkinName [UILabel] \"Summer Uniform\"", 30);
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// The lists show their own sort, not the account's order (here reversed): the warehouse the highest grade first, turned
	// around by its sort-order button; the equipment list the used item first, its rank button the highest grade first, again the lowest.
	[Fact]
	public void ListsShowTheirSortWhateverTheAccountsOrder()
	{
		string seed = HostProcess.Seed(a =>
		{
			a["PCs"] = new JArray(a["PCs"].Reverse());
			a["Items"] = new JArray(a["Items"].Reverse());
		});
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				ItemsPlayer.ToLobby(game);
				ItemsPlayer.PickInWarehouse(game);
				Assert.Equal(new[] { "Johanna", "Constantia S2", "Gripon", "Goltarion", "Gripon" }, Names(game, "UIPcWarehouse"));
				game.Send("Panel_PcWarehouse(Clone)", "OnBtnSortOrder");
				game.Wait(1);
				Assert.Equal(new[] { "Gripon", "Goltarion", "Gripon", "Johanna", "Constantia S2" }, Names(game, "UIPcWarehouse"));

				game.Send("Panel_PcWarehouse(Clone)", "OnBack");
				game.Send("Panel_Lobby", "OnBtnDirectLinkEquip");
				game.WaitFor("_lblItemCount [UILabel] \"3 / 100\"");
				Assert.Equal(new[] { "Attack Chip T1", "Armor Chip T1", "Scope T1" }, Names(game, "UIInvenItem"));
				game.Send("Panel_ItemInventory(Clone)", "OnBtnSortRank");
				Assert.Equal(new[] { "Armor Chip T1", "Attack Chip T1", "Scope T1" }, Names(game, "UIInvenItem"));
				game.Send("Panel_ItemInventory(Clone)", "OnBtnSortRank");
				Assert.Equal(new[] { "Scope T1", "Attack Chip T1", "Armor Chip T1" }, Names(game, "UIInvenItem"));
				Assert.DoesNotContain("Exception", game.Output);
			}
		}
		finally
		{
			File.Delete(seed);
		}
	}

	// The names on a list's cells, in the list's order.
	static string[] Names(HostProcess game, string cell) => Regex.Matches(game.Tree(), cell + @"\(Clone\) \[" + cell + @"\]\n(?:.*\n)*?\s*_lblName \[UILabel\] ""([^""]*)""")
		.Select(m => m.Groups[1].Value).ToArray();

	// A skin the android doesn't own shows greyed, with the item that unlocks it.
	[Fact]
	public void DetailsNameTheItemThatUnlocksASkinNotOwned()
	{
		string seed = HostProcess.Seed(a => a["PCs"][0]["HaveSkinList"] = new JArray());
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				ItemsPlayer.ToLobby(game);
				ItemsPlayer.ToDetails(game);
				game.Send("Panel_CharacterDetails(Clone)", "OnBtnRigthSkin");
				Assert.Contains("_lblSkinName [UILabel] \"Summer Uniform\"", game.WaitFor(HostProcess.Message("540", "Summer Uniform Box")));
				Assert.DoesNotContain("Exception", game.Output);
			}
		}
		finally
		{
			File.Delete(seed);
		}
	}

	// Equipment slots open with the android's level: at 20 its first chip slot takes the chip off and back on, and its first
	// core slot links another android (the warehouse closes, the slot shows the link value).
	[Fact]
	public void DetailsTakeAChipOffAndPutItBackOnAndLinkACore()
	{
		string seed = HostProcess.Seed(a => a["PCs"][0]["Level"] = 20);
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				ItemsPlayer.ToLobby(game);
				ItemsPlayer.ToDetails(game);
				const string slot = "Panel_CharacterDetails(Clone)/_itemWrapperTable/UICharacterEquipChipNormal(Clone)", cell = "Panel_ItemInventory(Clone)/_gridItemList/UIInvenItem(Clone)";
				game.Send(slot, "OnbtnEquipSelect");
				Assert.Contains("_goUsed", game.WaitFor("_lblName [UILabel] \"Attack Chip T1\""));
				game.Send(cell, "OnSelectItem");
				game.WaitFor("_goBtnItemUnEquip");
				game.Send("Panel_ItemInventory(Clone)", "OnBtnUnequip");
				game.Wait(2);
				game.Send(slot, "OnbtnEquipSelect");
				Assert.DoesNotContain("_goUsed", game.WaitFor("_lblName [UILabel] \"Attack Chip T1\""));
				game.Send(cell, "OnSelectItem");
				game.Wait(2);
				Assert.DoesNotContain("Panel_ItemInventory(Clone)", game.Tree());
				game.Send(slot, "OnbtnEquipSelect");
				Assert.Contains("_goUsed", game.WaitFor("_lblName [UILabel] \"Attack Chip T1\""));

				game.Send("Panel_CharacterDetails(Clone)", "OnBtnCoreLink", "0");
				game.WaitFor("Panel_PcWarehouse(Clone)");
				game.Filters("Panel_PcWarehouse(Clone)");
				game.Send("Panel_PcWarehouse(Clone)/_reUseGrid/UIPcWarehouse(Clone)", "OnSelectPC");
				game.Send("Panel_MessageBox(Clone)", "Click_Yes");
				Assert.DoesNotContain("Panel_PcWarehouse(Clone)", game.WaitFor("_lblCoreValue [UILabel] \"" + HostProcess.Message("790", "").TrimEnd('%')));
				Assert.DoesNotContain("Exception", game.Output);
			}
		}
		finally
		{
			File.Delete(seed);
		}
	}

	// The profile's change button lists the other androids; the one chosen becomes the master the lobby shows.
	[Fact]
	public void ProfileMakesAnotherAndroidTheMaster()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			ItemsPlayer.ToLobby(game);
			Assert.Contains("2D_Constantia [Actor", game.Tree());
			game.Send("Panel_Lobby", "OnBtnMy");
			game.Send("Panel_Profile(Clone)", "OnBtnChange");
			game.WaitFor("Panel_AideInventory(Clone)");
			game.Filters("Panel_AideInventory(Clone)");
			game.Send("Panel_AideInventory(Clone)/_reUseGrid/UIInvenSquad(Clone)", "OnSelectPC");
			game.WaitFor("Panel_AideSelect(Clone)");
			game.Send("Panel_AideSelect(Clone)", "OnBtnAideOk");
			game.WaitFor("2D_Johanna [Actor");
			game.Wait(1);
			Assert.DoesNotContain("2D_Constantia [Actor", game.Tree());
		}
	}
}

public class ItemsTests
{
	// The equipment list shows a chip's tooltip on a long press; the material warehouse uses up two normal modules.
	[Fact]
	public void ItemListsShowATooltipAndUsingAConsumableTakesFromItsStack()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			ItemsPlayer.ToLobby(game);
			game.Send("Panel_Lobby", "OnBtnDirectLinkEquip");
			game.WaitFor("_lblItemCount [UILabel] \"3 / 100\"");
			game.Send("Panel_ItemInventory(Clone)/_gridItemList/UIInvenItem(Clone)/_btnSelect", "OnLongPress");
			game.WaitFor("UIItemTooltip(Clone) [UILabel] \"Attack Chip T1 detail.\"");

			game.Send("Panel_Lobby", "OnBtnDirectLinkMat");
			const string module = "Panel_MaterialWarehouse(Clone)/_reGrid/UIMaterialWarehouse(Clone)";
			game.WaitFor("_lblAmount [UILabel] \"X20\"");
			game.Send(module, "OnBtnSelect");
			game.Send(module, "OnBtnThrow");
			game.WaitFor(HostProcess.Message("784", "Normal Module"));
			game.Send("Panel_MessageBox(Clone)", "OnBtnUp");
			game.Send("Panel_MessageBox(Clone)", "Click_Yes");
			game.WaitFor("_lblAmount [UILabel] \"X18\"");
			Assert.DoesNotContain("Exception", game.Output);
		}
	}
}

public class CharacterBookTests
{
	// The book counts the collected androids; a troop whose members are all collected pays its reward once.
	[Fact]
	public void BookPaysACompleteTroopsRewardOnce()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			ItemsPlayer.ToLobby(game);
			int cans = HostProcess.Number(game.Tree(), "_lblCan");
			game.Send("Panel_Lobby", "OnBtnDirectLinkCharBook");
			game.WaitFor("_lblChrCount [UILabel] \"4 / 4\"");
			game.Send("Panel_CharacterBook(Clone)", "OnBtnClickTab", "_Tabs[2]");
			game.WaitFor("Orca Squad");
			game.Send("UICharacterBookTroops(Clone)", "OnBtnComplete");
			game.WaitFor("_lblRewardCount [UILabel] \"x 50\"");
			Assert.Equal(cans + 50, HostProcess.Number(game.Tree(), "_lblCan"));

			game.Send("Panel_QuestCompleteReward(Clone)", "OnBack");
			game.Wait(1);
			game.Send("UICharacterBookTroops(Clone)", "OnBtnComplete");
			game.Wait(2);
			string tree = game.Tree();
			Assert.DoesNotContain("Panel_QuestCompleteReward(Clone)", tree);
			Assert.Equal(cans + 50, HostProcess.Number(tree, "_lblCan"));
		}
	}
}

public class ShopTests
{
	// The player picks the first product of the shown tab and buys it.
	static void Buy(HostProcess game, string product)
	{
		game.Send("UIShopItem(Clone)", "OnBtnBuy");
		game.WaitFor($"_lblShopName [UILabel] \"{product}\"");
		game.Send("Panel_ShopBuyMsg(Clone)", "OnBtnBuy");
	}

	// The shop opens on its boxes: one for 100 tuna cans opens on the equipment it held. A metal crate for 50 cans adds its metal.
	[Fact]
	public void BuyingWithTunaCansTakesThePriceAndAddsTheProduct()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			ItemsPlayer.ToLobby(game);
			string lobby = game.Tree();
			int cans = HostProcess.Number(lobby, "_lblCan"), metal = HostProcess.Number(lobby, "_lblMetal");
			game.Send("Panel_Lobby", "OnBtnShop");
			game.WaitFor("_lblName [UILabel] \"Equipment Box\"");
			Buy(game, "Equipment Box");
			string box = game.WaitFor("UIItemGotcha(Clone)");
			Assert.Contains("_lblName [UILabel] \"Scope T1\"", box);
			Assert.Equal(cans - 100, HostProcess.Number(box, "_lblCan"));

			game.Wait(1);
			game.Send("Panel_Open_shopbox(Clone)", "OnBack");
			game.Send("Panel_Shop(Clone)", "OnBtnClickTab", "_Tabs[3]");
			Buy(game, "Metal Crate");
			string crate = game.WaitFor("_lblResultShopName [UILabel] \"Metal Crate\"");
			Assert.Equal(cans - 150, HostProcess.Number(crate, "_lblCan"));
			Assert.Equal(metal + 1000, HostProcess.Number(crate, "_lblMetal"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// Short of cans, the client says so and sends the player to the can tab; cans cost real money there, and billing,
	// which answers unpaid, grants nothing.
	[Fact]
	public void ShortOfCansTheClientSaysSoAndUnpaidRealMoneyGrantsNothing()
	{
		string seed = HostProcess.Seed(a => a["Currency"]["Cash"] = 10);
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				ItemsPlayer.ToLobby(game);
				int cans = HostProcess.Number(game.Tree(), "_lblCan");
				game.Send("Panel_Lobby", "OnBtnShop");
				game.WaitFor("Panel_Shop(Clone)");
				game.Send("Panel_Shop(Clone)", "OnBtnClickTab", "_Tabs[3]");
				Buy(game, "Metal Crate");
				game.WaitFor(HostProcess.Message("732"));
				game.Send("Panel_MessageBox(Clone)", "Click_Yes");
				game.WaitFor("_lblName [UILabel] \"Tuna Can x60\"");
				game.Wait(1);
				Buy(game, "Tuna Can x60");
				game.Wait(2);
				string tree = game.Tree();
				Assert.DoesNotContain("Panel_Wait(Clone)", tree);
				Assert.Equal(cans, HostProcess.Number(tree, "_lblCan"));
			}
		}
		finally
		{
			File.Delete(seed);
		}
	}
}

public class DisassemblyTests
{
	// The workbench takes an android apart: it leaves the account and its table's materials come in, as the preview said.
	[Fact]
	public void DisassemblingAnAndroidRemovesItAndAddsItsMaterials()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			ItemsPlayer.ToLobby(game);
			game.Send("Panel_Lobby", "OnBtnWorkShop");
			game.WaitFor("Panel_Workbench(Clone)", 30);
			game.Send("Panel_Workbench(Clone)", "OnBtnClickTab", "_Tabs[5]");
			int modules = HostProcess.Number(game.WaitFor("UIDisassemblePC(Clone)"), "_lblNorMal_Module");
			game.Send("UIDisassemblePC(Clone)", "OnBtnDisassembleClick");
			game.Filters("Panel_PcWarehouse(Clone)");
			game.Send("Panel_PcWarehouse(Clone)/_reUseGrid/UIPcWarehouse(Clone)", "OnSelectPC");
			game.Send("Panel_PcWarehouse(Clone)", "OnBtnDecision");
			game.WaitFor("_lblGetMetal [UILabel] \"20\"");
			game.Send("Panel_Workbench(Clone)", "OnBtnDisassemble");
			game.WaitFor(HostProcess.Message("290"));
			game.Send("Panel_MessageBox(Clone)", "Click_Yes");
			string result = game.WaitFor("Panel_DisassembleResult(Clone)");
			Assert.Contains("_lblGetItem[0] [UILabel] \"20\"", result);
			Assert.Equal(modules + 2, HostProcess.Number(result, "_lblNorMal_Module"));

			game.Send("Panel_DisassembleResult(Clone)", "Click_OK");
			game.Send("UIDisassemblePC(Clone)", "OnBtnDisassembleClick");
			game.Filters("Panel_PcWarehouse(Clone)");
			Assert.DoesNotContain("UIPcWarehouse(Clone)", game.WaitFor("Panel_PcWarehouse(Clone)"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}
}
