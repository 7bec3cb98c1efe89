using System.IO;
using System.Threading;
using Xunit;

// The title as a player goes through it, against the stand-in game server started by the host.
public class TitleTests
{
	// Settings -> Logout returns to the title, and the player signs in to the lobby again (the new DataManager reads the tables).
	[Fact]
	public void TitleRunsToTheLobbyWithTheAccountsNameAndResourcesAndAgainAfterLogout()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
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
	// The name sent goes through the tutorial battle and its end cutscene to the lobby.
	[Fact]
	public void NewPlayerIsAskedANameAndTheLobbyShowsIt()
	{
		using (var game = new HostProcess("Scene_Title", "seed-new.json"))
		{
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
			game.WaitFor("Scene_StageBattle", 30);

			// The tutorial's guide talks as the first round opens; the player plays each round as it opens, taps a cleared
			// wave's result away and goes on to the next wave with the same squad, until the stage is cleared.
			game.WaitFor("Panel_TutorialDialogNovel(Clone)", 60);
			game.Send("Panel_TutorialDialogNovel(Clone)", "OnBtnPressed");
			game.Send("Panel_TutorialDialogNovel(Clone)", "OnBtnPressed");
			string tree;
			for (int round = 1, i = 0; i < 300 && !(tree = game.Tree()).Contains("Panel_MissionComplete(Clone)"); i++, Thread.Sleep(500))
				if (tree.Contains("Panel_BattleResult ["))
					game.Touch();
				else if (tree.Contains("Panel_StageBattleSquad ["))
					game.Send("Panel_StageBattleSquad", "OnBtnStageNext");
				else if (tree.Contains($"_lblRound [UILabel] \"{round:00}\""))
				{
					Thread.Sleep(1000);
					game.Send("Panel_StageBattle", "SetPlay");
					round++;
				}
			game.Send("Panel_MissionComplete(Clone)", "OnBtnEscape");

			// The stage's end cutscene, then the lobby: the name sent, the account's metal (1,000 - 80 for the sortie + 100 for the clear).
			game.WaitFor("Panel_DialogNovel(Clone)", 30);
			for (int i = 0; i < 20 && !game.Output.Contains("[scene] Scene_Lobby"); i++)
			{
				game.Send("Panel_DialogNovel(Clone)", "OnBtnPressed");
				game.Wait(1);
			}
			game.WaitFor("Scene_Lobby [", 30);
			game.Send("Scene_Lobby/_cameraAnimator", "EventLobbyShow");
			Assert.Contains("_lblUserName [UILabel] \"Rookie\"", game.WaitFor("_lblMetal [UILabel] \"1,020\""));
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
}
