using System.IO;
using System.Threading;
using Xunit;

// The title as a player goes through it, against the stand-in game server started by the host.
public class TitleTests
{
	// Settings -> Logout returns to the title, and the player signs in to the lobby again (the new DataManager reads the tables).
	// The server's setting is given as a plain address.
	[Fact]
	public void TitleRunsToTheLobbyWithTheAccountsNameAndResourcesAndAgainAfterLogout()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json", gateServerIp: "127.0.0.1"))
		{
			for (int signIn = 0; signIn < 2; signIn++)
			{
				game.ToLobby();
				string lobby = game.WaitFor("_lblNutrient [UILabel] \"4,200\"");
				Assert.Contains("_lblUserName [UILabel] \"Commander\"", lobby);
				game.Send("Panel_Lobby", "OnBtnSetting");
				game.WaitFor("Panel_Setting(Clone)");
				game.Send("Panel_Setting(Clone)", "OnBtnLogout");
			}
			Assert.Contains("[scene] Scene_Loading", game.Output);
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// The nickname is asked in the tutorial's opening cutscene: the name box shows after the "my name is" choice, a tap does not
	// skip it, the client sends no empty name (the stand-in server would take it), and the cutscene goes on once a name is taken.
	// Then every tutorial step, each ended by the player's action that the client checks: the first battle (its clear), the squad
	// edit (Johanna added beside Constantia, picked, made leader, the squad confirmed), the second battle (the squad panel between
	// waves), making an android with the account's tickets, and the way to the world map; the lobby shows the name sent.
	[Fact]
	public void NewPlayerIsAskedANameAndGoesThroughEveryTutorialStep()
	{
		using (var game = new HostProcess("Scene_Title", "seed-new.json"))
		{
			void Guide(string text) => game.WaitFor($"_lblTalk [UILabel] \"{text}\"", 30);
			// The guide's words, then the player's tap that the step waits for.
			void Step(string text, string target, string method)
			{
				Guide(text);
				game.Send(target, method);
			}
			void Lobby()
			{
				game.LobbyShows();
				game.WaitFor("Panel_Lobby [Panel_Lobby");
			}
			// The player plays each round as it opens, taps a cleared wave's result away and goes on to the next wave with the
			// same squad (the guide of the second battle ends there), until the stage is cleared.
			void Battle(string guide, bool squadPanelEndsGuide)
			{
				Guide(guide);
				game.Send("Panel_TutorialDialogNovel(Clone)", "OnBtnPressed");
				game.Send("Panel_TutorialDialogNovel(Clone)", "OnBtnPressed");
				string tree;
				for (int round = 1, i = 0; i < 300 && !(tree = game.Tree()).Contains("Panel_MissionComplete(Clone)"); i++, Thread.Sleep(500))
					if (tree.Contains("Panel_BattleResult ["))
						game.Touch();
					else if (tree.Contains("Panel_StageBattleSquad ["))
					{
						Assert.Equal(!squadPanelEndsGuide, tree.Contains("Panel_TutorialDialogNovel(Clone)"));
						game.Send("Panel_StageBattleSquad", "OnBtnStageNext");
					}
					else if (tree.Contains($"_lblRound [UILabel] \"{round:00}\""))
					{
						Thread.Sleep(1000);
						game.Send("Panel_StageBattle", "SetPlay");
						round++;
					}
				game.Send("Panel_MissionComplete(Clone)", "OnBtnEscape");
			}

			game.SignIn();
			game.WaitFor("Panel_Terms(Clone)", 30);
			game.Send("Panel_Terms(Clone)", "OnBtnTerms");
			game.WaitFor("Panel_DialogNovel(Clone)", 60);
			for (int i = 0; i < 20 && !game.Tree().Contains("UINovelChoice(Clone)"); i++)
			{
				Assert.DoesNotContain("_inputNickName", game.Tree());
				game.Send("Panel_DialogNovel(Clone)", "OnBtnPressed");
				game.Wait(1);
			}
			game.Send("UINovelChoice(Clone)", "OnBtnChoiceSelect");
			game.Send("Panel_DialogNovel(Clone)", "OnBtnPressed");
			game.Wait(2);
			Assert.Contains("_inputNickName", game.Tree());

			game.Send("Panel_DialogNovel(Clone)", "OnBtnNicknameOk");
			game.Wait(2);
			Assert.DoesNotContain("Panel_Wait(Clone)", game.Tree());
			Assert.DoesNotContain("Scene_StageBattle", game.Output);

			game.Type("_inputNickName", "Taken");
			game.Send("Panel_DialogNovel(Clone)", "OnBtnNicknameOk");
			game.WaitFor(HostProcess.Message("758"));
			game.Send("Panel_MessageBox(Clone)", "Click_OK");

			game.Type("_inputNickName", "Rookie");
			game.Send("Panel_DialogNovel(Clone)", "OnBtnNicknameOk");
			Assert.DoesNotContain("_inputNickName", game.WaitFor("Nice to meet you, Commander."));
			game.Send("Panel_DialogNovel(Clone)", "OnBtnPressed");
			Battle("Play each round: pick the skills and press Play.", false);

			// The stage's end cutscene, then the lobby, where the squad button opens the squad edit.
			game.WaitFor("Panel_DialogNovel(Clone)", 30);
			for (int i = 0; i < 20 && !game.Output.Contains("[scene] Scene_Lobby"); i++)
			{
				game.Send("Panel_DialogNovel(Clone)", "OnBtnPressed");
				game.Wait(1);
			}
			Lobby();
			Assert.Contains("_lblUserName [UILabel] \"Rookie\"", game.Tree());
			game.Send("Panel_Lobby", "OnBtnSquad");
			Guide("Johanna is not in the squad yet. Tap the empty place beside Constantia.");
			game.WaitFor("_listAddCharacter[3] [");
			game.Send("_listAddCharacter[3]", "OnClick");
			Guide("Pick Johanna.");
			foreach (string toggle in new[] { "_toggleGrade[1]", "_toggleType[1]", "_toggleRole[0]" })
				game.Send($"Panel_AndroidInventory(Clone)/{toggle}", "OnClick");
			game.Send("Panel_AndroidInventory(Clone)", "ToogleChange");
			game.WaitFor("UIInvenSquad(Clone) [UIInvenSquad]");
			game.Send("Panel_AndroidInventory(Clone)/_reUseGrid/UIInvenSquad(Clone)", "OnSelectPC");
			Guide("Tap Johanna in the squad.");
			game.WaitFor("Model_Johanna [");
			game.Click("Model_Johanna");
			Step("Make her the squad leader.", "Panel_SquadInfo(Clone)", "OnBtnSetLeader");
			game.WaitFor(HostProcess.Message("345", "Johanna"));
			game.Send("Panel_MessageBox(Clone)", "Click_Yes");
			Step("Confirm the squad to go back into battle.", "Panel_SquadInfo(Clone)", "OnBtnConfirm");
			Battle("Between waves you can check your squad.", true);

			// Back in the squad editor, then the lobby: the workshop's steps, with the new account's making and fast tickets.
			game.WaitFor("Panel_SquadInfo(Clone)", 60);
			game.Send("Panel_SquadInfo(Clone)", "OnBtnConfirm");
			Lobby();
			Step("Open the workshop.", "Panel_Lobby", "OnBtnWorkShop");
			Step("Tap an empty slot to make an android.", "UIUnitMake(Clone)", "OnBtnMaking");
			Step("Start making the android.", "Panel_Character_Creator(Clone)", "OnBtnUnitMaking");
			Step("Finish the making at once with a fast-making ticket.", "UIUnitMake(Clone)", "OnBtnInstanceComplate");
			game.WaitFor(HostProcess.Message("172"));
			game.Send("Panel_MessageBox(Clone)", "Click_Yes");
			Step("Welcome your new android.", "Panel_AndroidCreateResult(Clone)", "OnEndTrigger");
			game.Send("Panel_AndroidCreateResult(Clone)/_everyOneAnimator", "CallbackDestroyEvent");
			Step("Go back to the lobby.", "Panel_Workbench(Clone)", "OnBack");

			// The world map's steps; then the tutorial is over and the lobby shows no guide.
			Lobby();
			Step("Open the game modes.", "Panel_Lobby", "OnBtnWorld");
			Step("Choose the main story.", "Panel_GameModeMenu(Clone)", "OnBtnMainStroyMode");
			Step("Look at the stage's resources.", "Panel_World(Clone)", "OnBtnResourceView");
			game.Send("Panel_World(Clone)", "OnBack");
			Lobby();
			game.Wait(2);
			Assert.DoesNotContain("Panel_TutorialDialogNovel(Clone)", game.Tree());
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// A server that wants a newer client: the title shows the client's own message 810.
	[Fact]
	public void BadVersionShowsTheClientsMessage()
	{
		string seed = HostProcess.Seed(a => a["PacketVersion"] = 367);
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				game.SignIn();
				Assert.Contains("Panel_MessageBox(Clone)", game.WaitFor(HostProcess.Message("810"), 30));
				game.Send("Panel_MessageBox(Clone)", "Click_OK");
				game.Wait(2);
				Assert.DoesNotContain("Scene_Loading", game.Output);
			}
		}
		finally
		{
			File.Delete(seed);
		}
	}

	// No server where the setting points (the stand-in listens on IPv4 only): the failed request ends the wait with the client's
	// error message, and no reply is taken for success.
	[Fact]
	public void AnUnreachableServerEndsTheWaitWithTheClientsErrorMessage()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json", gateServerIp: "http://[::1]"))
		{
			game.SignIn();
			string failed = game.WaitFor(HostProcess.Message("39", 0), 30);
			Assert.DoesNotContain("Panel_Wait(Clone)", failed);
			Assert.DoesNotContain("Scene_Loading", game.Output);
		}
	}
}
