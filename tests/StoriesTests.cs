using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// The lodging (Scene_Lodging) and its PC stories, the dialog novel that plays them, gifts, and the lobby's own character.
public class StoriesTests
{
	// The account of seed.json with Constantia's (PC 1) favor points set, in a file of its own.
	static string SeedWithFavor(uint favor) => HostProcess.Seed(account => account["PCs"].First(p => (int)p["PCId"] == 1)["FavorPoint"] = favor);

	static void ToLobby(HostProcess game)
	{
		game.ToLobby();
		// Matching the panel with its component waits for the lobby panel itself, not only the
		// scene load.
		game.WaitFor("Panel_Lobby [Panel_Lobby");
	}

	// The lobby's base button; the lodging's characters stand once their models are loaded.
	static string ToLodging(HostProcess game)
	{
		game.Send("Panel_Lobby", "OnBtnBase");
		// Models load slowly, so the wait is 30 seconds.
		return game.WaitFor("Model_Goltarion [", 30);
	}

	/// <summary>
	/// Regex.Escape makes brackets and dots in the part count literally.
	/// </summary>
	static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

	// Constantia has a story under way (101): touching her plays it (her 2D model enters); the first choice leads to its own branch, the
	// history keeps the lines, and the end tells the server the story was read and returns to the lodging, which offers the story's
	// stage (its reward), and where she no longer replays it.
	[Fact]
	public void TouchedCharacterTellsHerStoryWhichBranchesOnTheChoiceAndReturnsToTheLodging()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			ToLobby(game);
			ToLodging(game);
			game.Send("Model_Constantia", "OnClick");
			Assert.Contains("2D_Constantia [Actor", game.WaitFor("\"Commander, do you have a moment?\"", 30));
			game.Send("Panel_DialogNovel(Clone)", "OnBtnPressed");
			Assert.Contains("\"Not now.\"", game.WaitFor("UINovelChoice(Clone)"));
			game.Send("UINovelChoice(Clone)", "OnBtnChoiceSelect");
			string branch = game.WaitFor("_lblTalk [UILabel] \"I see. Another time, then.\"");
			// The search starts at the history table, so the first line is found in the history
			// and not in the current label. If no history is shown, IndexOf gives -1 and Substring
			// throws.
			Assert.Contains("Commander, do you have a moment?", branch.Substring(branch.IndexOf("_tableHistory")));
			// This line belongs to the other branch, so it must not appear.
			Assert.DoesNotContain("Thank you for listening", branch);

			game.Send("Panel_DialogNovel(Clone)", "OnBtnPressed");
			game.WaitFor(HostProcess.Message("306", 1, "A Quiet Morning"), 30);
			game.Send("Panel_Lodgin(Clone)", "OnBtnPopUpStory");
			game.WaitFor("_lblStage [UILabel] \"" + HostProcess.Message("307", 1, "A Quiet Morning"));
			game.Send("Panel_Lodgin(Clone)", "OnBtnLateStartStage");
			game.WaitFor("Model_Goltarion [", 30);
			game.Send("Model_Constantia", "OnClick");
			// Three seconds give a replay time to start before the scene loads are counted.
			game.Wait(3);
			// Exactly one dialog scene was loaded, so the second touch did not replay the story.
			Assert.Equal(1, Count(game.Output, "[scene] Scene_DialogNovel"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// Full favor refuses a flower; a touch gives Johanna (on the favor list) a point; a flower adds the 2 its description promises
	// and is taken from the stack.
	// The flower also ends Constantia's story (its end trigger): she leaves the lodging, the others stay, and back in the lodging the
	// story shows complete, once (no second title when the first hides), and its closing dialog plays and returns there.
	[Fact]
	public void GiftsRaiseFavorTakeTheItemAndCompleteTheStory()
	{
		string seed = SeedWithFavor(10000);
		// Seed writes a file of its own; the finally block removes it even when an assertion
		// fails.
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				ToLobby(game);
				ToLodging(game);
				// At full favor the favor list is shown; after the touch it is gone.
				game.WaitFor("UILogdingfavorSelect(Clone)");
				game.Send("Model_Johanna", "OnClick");
				Assert.DoesNotContain("UILogdingfavorSelect(Clone)", game.WaitFor("_lblFavorPoint [UILabel] \"+1\""));

				game.Send("Panel_Lodgin(Clone)", "OnBtnGift");
				// The stack holds five flowers before the gift; it is checked again at four after
				// the gift.
				game.WaitFor("_lblAmount [UILabel] \"X 5\"");
				game.Send("UICharacterGift(Clone)/_btnGift", "OnTooltip", "true");
				game.WaitFor("Raises affection by 2.");
				game.Send("Panel_ItemTooltip(Clone)", "OnBack");
				game.Send("UICharacterGift(Clone)", "OnBtnSelect");
				game.WaitFor("Highlighter");
				game.Send("Model_Constantia", "OnClick");
				// Message 538 is Constantia's refusal at full favor.
				game.WaitFor(HostProcess.Message("538"));
				game.Send("Model_Johanna", "OnClick");
				game.WaitFor(HostProcess.Message("536", "Johanna", "Flower Bouquet"));
				game.Send("Panel_Lodgin(Clone)", "OnBtnSendGiftOk");
				game.WaitFor(HostProcess.Message("537", "Johanna", "Flower Bouquet"));
				game.WaitFor("_lblFavorPoint [UILabel] \"+2\"");
				game.WaitFor(HostProcess.Message("738", 3));
				game.Send("Panel_MessageBox(Clone)", "Click_OK");
				string lodging = game.Tree();
				// Polls up to 50 times, 100 ms apart (about 5 s), until 4 models stand, because
				// Constantia leaves the lodging.
				for (int i = 0; i < 50 && Count(lodging, "Model_") != 4; i++)
				{
					System.Threading.Thread.Sleep(100);
					lodging = game.Tree();
				}
				Assert.Equal(4, Count(lodging, "Model_"));
				game.Send("Panel_Lodgin(Clone)", "OnBtnGift");
				game.WaitFor("_lblAmount [UILabel] \"X 4\"");

				game.Send("Panel_CharacterGift(Clone)", "OnBack");
				game.Wait(1);
				game.Send("Panel_Lodgin(Clone)", "OnBack");
				game.LobbyShows();
				game.WaitFor("Panel_Lobby [Panel_Lobby");
				Assert.Contains(HostProcess.Message("314", 1, "A Quiet Morning"), ToLodging(game));
				game.Send("Panel_Lodgin(Clone)", "OnBtnPopUpStory");
				game.Wait(1);
				// No second story title appears once the first hides.
				Assert.DoesNotContain("_goStoryTitle[2]", game.Tree());
				game.Send("Panel_Lodgin(Clone)", "OnBtnComplete");
				game.WaitFor("\"Flowers, for me? Thank you, Commander.\"", 30);
				game.Send("Panel_DialogNovel(Clone)", "OnBtnPressed");
				game.WaitFor(HostProcess.Message("306", 1, "A Quiet Morning"), 30);
				Assert.DoesNotContain("Exception", game.Output);
			}
		}
		finally
		{
			File.Delete(seed);
		}
	}

	// The archive object beside the room captain opens the archives; their history lists the story stages the account has cleared
	// (1-1, 1-2), the first one selected, and locks the one it has not (1-3), which a touch refuses.
	[Fact]
	public void ArchivesHistoryShowsTheClearedStoryStages()
	{
		using (var game = new HostProcess("Scene_Title", "seed.json"))
		{
			ToLobby(game);
			ToLodging(game);
			game.Click("RoomArchives");
			game.WaitFor("Panel_RoomArchives(Clone) [Panel_RoomArchives]");
			game.Send("Panel_RoomArchives(Clone)", "OnBtnHistory");
			string history = game.WaitFor("_lblStageName [UILabel] \"Wake-up Call\"");
			// "select" must be on the line after the stage name; \r?\n accepts either line ending.
			Assert.Matches("_mainStage\\[0\\] \\[.*\\] \"Wake-up Call\"\r?\n\\s+select", history);
			Assert.Matches("_mainStage\\[1\\] \\[.*\\] \"Broken Road\"\r?\n\\s+select", history);
			Assert.Matches("_mainStage\\[2\\] \\[.*\\] \"The Watchtower\"\r?\n\\s+Lock", history);
			game.Send("Panel_LastStory(Clone)/_mainStage[2]", "OnClick");
			game.WaitFor(HostProcess.Message("32", "The Watchtower"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// The lobby's character answers a touch with a line of the band its favor is in (70..99: the third).
	[Fact]
	public void LobbyCharacterAnswersATouchWithALineOfItsFavor()
	{
		string seed = SeedWithFavor(7500);
		try
		{
			using (var game = new HostProcess("Scene_Title", seed))
			{
				ToLobby(game);
				game.WaitFor("2D_Constantia [");
				game.Send("2D_Constantia", "OnClick");
				game.WaitFor("UITextbaloon(Clone) [UILabel] \"I am ready whenever you are.\"");
				Assert.DoesNotContain("Exception", game.Output);
			}
		}
		finally
		{
			File.Delete(seed);
		}
	}
}
