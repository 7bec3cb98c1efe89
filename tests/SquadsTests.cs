using System.Text.RegularExpressions;
using Xunit;

// The squad editor (Scene_Formation2 from the lobby's squad button): squad 1 of seed.json holds Johanna, Constantia and
// Gripon on slots 3-5 of its 3x3 grid; an empty slot's mark opens the android inventory, whose pick joins the squad.
public class SquadsTests
{
	static string Free(int n) => $"_lblpcEmpty [UILabel] \"{HostProcess.Message("305", n)}\"";

	// The lobby's squad button: the editor with that many free places.
	static void ToEditor(HostProcess game, int free)
	{
		game.Send("Panel_Lobby", "OnBtnSquad");
		game.WaitFor(Free(free), 30);
		game.Wait(1);
	}

	// The squad confirmed, back to the lobby, and the editor opened again.
	static void Reopen(HostProcess game, int free)
	{
		game.Send("Panel_SquadInfo(Clone)", "OnBtnConfirm");
		game.LobbyShows();
		ToEditor(game, free);
	}

	// The lobby's squad button, then the first empty slot's mark; only the androids of that grade, class and role are listed,
	// none of them marked as out exploring.
	static void PickForSlot0(HostProcess game, int grade, int type, int role)
	{
		ItemsPlayer.ToLobby(game);
		ToEditor(game, 2);
		game.Send("_listAddCharacter[0]", "OnClick");
		game.WaitFor("Panel_AndroidInventory(Clone)");
		game.Send($"Panel_AndroidInventory(Clone)/_toggleGrade[{grade}]", "OnClick");
		game.Send($"Panel_AndroidInventory(Clone)/_toggleType[{type}]", "OnClick");
		game.Send($"Panel_AndroidInventory(Clone)/_toggleRole[{role}]", "OnClick");
		string list = game.WaitFor("UIInvenSquad(Clone) [UIInvenSquad]");
		Assert.DoesNotContain("_goExpo", Regex.Match(list, @"UIInvenSquad\(Clone\)[\s\S]*?_21SquadHave").Value);
		game.Send("Panel_AndroidInventory(Clone)/_reUseGrid/UIInvenSquad(Clone)", "OnSelectPC");
	}

	// Goltarion (squad 2's only android) joins squad 1 on slot 0: the server keeps it, so after going back to the lobby
	// and reopening the editor squad 1 shows four androids, a higher combat power, and slot 0 no longer offers a place.
	[Fact]
	public void AnAndroidPutOnAnEmptySlotIsThereAfterReopening()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			PickForSlot0(game, 0, 1, 0);
			game.WaitFor(Free(1));
			Reopen(game, 1);
			string squad = game.Tree();
			Assert.Contains("Model_Goltarion", squad);
			Assert.DoesNotContain("_listAddCharacter[0]", squad);
			Assert.True(HostProcess.Number(squad, "_lblSquadAttack") > 3211);
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// Johanna made leader (yes to message 345: her info shows the leader mark), then Gripon taken out of slot 5 (its add
	// mark shows, one more place); after reopening both hold: Johanna, not Constantia (the seed's), is the leader. Her
	// menu's "move" then gives way to the move marks.
	[Fact]
	public void ALeaderSetAndAnAndroidTakenOutHoldAfterReopening()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			ItemsPlayer.ToLobby(game);
			ToEditor(game, 2);
			game.Click("Model_Johanna");
			Assert.DoesNotContain("_goLeader", game.WaitFor("_lblName [UILabel] \"Johanna\""));
			game.Send("Panel_SquadInfo(Clone)", "OnBtnSetLeader");
			game.WaitFor(HostProcess.Message("345", "Johanna"));
			game.Send("Panel_MessageBox(Clone)", "Click_Yes");
			game.WaitFor("_goLeader");
			game.Touch();
			game.Click("Model_Gripon");
			game.Send("UISquadInfoCreatureSelect(Clone)", "OnBtnSquadRemove");
			Assert.DoesNotContain("Model_Gripon", game.WaitFor("_listAddCharacter[5]"));
			game.WaitFor(Free(3));
			Reopen(game, 3);
			Assert.DoesNotContain("Model_Gripon", game.Tree());
			game.Click("Model_Constantia");
			Assert.DoesNotContain("_goLeader", game.WaitFor("_lblName [UILabel] \"Constantia"));
			game.Touch();
			game.Click("Model_Johanna");
			game.WaitFor("_goLeader");
			game.Send("UISquadInfoCreatureSelect(Clone)", "OnBtnMoveSquadPos");
			game.Wait(1);
			Assert.DoesNotContain("UISquadInfoCreatureSelect(Clone)", game.Tree());
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// The same android (table key) twice in one squad is refused with the client's message 102, and nothing changes:
	// the second Gripon (made grade 3 here so that it is the only one listed) may not join the squad of the first.
	[Fact]
	public void TheSameAndroidTwiceInASquadIsRefused()
	{
		string seed = HostProcess.Seed(a => a["PCs"][4]["Grade"] = 3);
		using (var game = new HostProcess("Scene_Title", seed))
		{
			PickForSlot0(game, 1, 2, 1);
			string screen = game.WaitFor(HostProcess.Message("102"));
			Assert.Contains(Free(2), screen);
			Assert.Single(Regex.Matches(screen, "Model_Gripon"));
		}
	}
}
