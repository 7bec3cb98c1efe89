using System;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

// The lobby's friends (list, requests, search and invites) and quests (lists by type, rewards), as a player drives them from the title.
public class SocialTests
{
	static HostProcess ToLobby(string seed = "seed.json")
	{
		var game = new HostProcess("Scene_Title", seed);
		try
		{
			game.ToLobby();
			// Nutrient 4,200 is the seed's value, and the wait also marks the lobby as loaded.
			game.WaitFor("_lblNutrient [UILabel] \"4,200\"");
			return game;
		}
		catch (Exception)
		{
			game.Dispose();
			throw;
		}
	}

	// A tab button hands itself to its panel (OnBtnClickTab(GameObject)).
	static void Tab(HostProcess game, string panel, int tab) => game.Send(panel, "OnBtnClickTab", panel + "/_Tabs[" + tab + "]");

	/// <summary>
	/// Matches any _lblName line, friend and recommendation rows alike.
	/// </summary>
	static string Row(string name) => "_lblName [UILabel] \"" + name + "\"";

	// Bob's request is accepted: he leaves the requests and joins Alice in the friend list; then Alice is removed.
	[Fact]
	public void AcceptedRequestJoinsTheFriendListAndARemovedFriendLeavesIt()
	{
		using (var game = ToLobby())
		{
			game.Send("Panel_Lobby", "OnBtnFriend");
			// The count is shown as friends over the 50 limit.
			Assert.Contains("\"1 / 50\"", game.WaitFor(Row("Alice")));
			Tab(game, "Panel_Friend(Clone)", 2);
			game.WaitFor("UIFriendListReq(Clone)");
			game.Send("UIFriendListReq(Clone)", "OnBtnAccept");
			// A fixed wait, since only an absence is checked next.
			game.Wait(2);
			Assert.DoesNotContain("UIFriendListReq(Clone)", game.Tree());

			Tab(game, "Panel_Friend(Clone)", 0);
			string list = game.WaitFor("\"2 / 50\"");
			Assert.Contains(Row("Alice"), list);
			Assert.Contains(Row("Bob"), list);

			// Sent to the first friend row, the one the confirmation names.
			game.Send("UIFriendList(Clone)", "OnBtnDelete");
			game.WaitFor(HostProcess.Message("389", "Alice"));
			game.Send("Panel_MessageBox(Clone)", "Click_Yes");
			game.Wait(2);
			list = game.Tree();
			Assert.DoesNotContain(Row("Alice"), list);
			Assert.Contains(Row("Bob"), list);
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// Chat with a friend is switched off in this build: its button tells the player so (225) and no chat room opens.
	[Fact]
	public void FriendChatButtonSaysItIsNotAvailable()
	{
		using (var game = ToLobby())
		{
			game.Send("Panel_Lobby", "OnBtnFriend");
			game.WaitFor(Row("Alice"));
			game.Send("UIFriendList(Clone)", "OnBtnChat");
			game.WaitFor(HostProcess.Message("225"));
			// Gives a chat room time to appear before its absence is checked.
			game.Wait(1);
			Assert.DoesNotContain("Panel_FriendChat", game.Tree());
		}
	}

	// A search by nickname shows that player alone; an invited player leaves the recommendations and is not recommended again.
	[Fact]
	public void SearchShowsThePlayerAndAnInvitedPlayerIsNotRecommendedAgain()
	{
		using (var game = ToLobby())
		{
			game.Send("Panel_Lobby", "OnBtnFriend");
			game.WaitFor(Row("Alice"));
			Tab(game, "Panel_Friend(Clone)", 1);
			game.WaitFor(Row("Carol"));
			Assert.Contains(Row("Taken"), game.Tree());

			game.Type("Panel_Friend(Clone)/_inputSearch", "Carol");
			game.Send("Panel_Friend(Clone)", "OnBtnSearch");
			game.Wait(2);
			string found = game.Tree();
			Assert.Contains(Row("Carol"), found);
			// The search leaves only the searched player, not the other recommendation.
			Assert.DoesNotContain(Row("Taken"), found);

			game.Send("UIFriendListAdd(Clone)", "OnBtnAddRequest");
			game.WaitFor(HostProcess.Message("380"));
			game.Send("Panel_MessageBox(Clone)", "Click_Yes");
			game.Wait(2);
			Assert.DoesNotContain("UIFriendListAdd(Clone)", game.Tree());

			game.Send("Panel_Friend(Clone)", "OnBtnRecommendFriendRefresh");
			// After a refresh the other player is still recommended, but the invited one is not.
			Assert.DoesNotContain(Row("Carol"), game.WaitFor(Row("Taken")));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// Yourself is not searched for (821, nothing sent); an unknown name clears the list; the UID search's field takes digits only.
	[Fact]
	public void SearchRefusesYourselfFindsNoOneForAnUnknownNameAndTakesDigitsForAUid()
	{
		using (var game = ToLobby())
		{
			game.Send("Panel_Lobby", "OnBtnFriend");
			game.WaitFor(Row("Alice"));
			Tab(game, "Panel_Friend(Clone)", 1);
			game.WaitFor(Row("Carol"));

			game.Type("Panel_Friend(Clone)/_inputSearch", "Commander");
			game.Send("Panel_Friend(Clone)", "OnBtnSearch");
			game.WaitFor(HostProcess.Message("821"));
			game.Send("Panel_MessageBox(Clone)", "Click_OK");
			Assert.Contains(Row("Carol"), game.Tree());

			game.Type("Panel_Friend(Clone)/_inputSearch", "Nobody");
			game.Send("Panel_Friend(Clone)", "OnBtnSearch");
			game.Wait(2);
			Assert.DoesNotContain("UIFriendListAdd(Clone)", game.Tree());

			game.Send("Panel_Friend(Clone)", "OnBtnUidSearch");
			// Only the digits 2004 reach the field, finding the same player as the name search.
			game.Type("Panel_Friend(Clone)/_inputSearch", "uid 2004");
			game.Send("Panel_Friend(Clone)", "OnBtnSearch");
			game.WaitFor(Row("Carol"));
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// With 50 friends a request can't be accepted (402) and stays; a denied one is gone, also from the server's list.
	[Fact]
	public void FullFriendListRefusesAnAcceptAndADeniedRequestIsGone()
	{
		string seed = HostProcess.Seed(account =>
		{
			var alice = (JObject)account["Friends"][0];
			// 49 copies, each with its own WID (3001 to 3049) and nickname, plus the seed's friend
			// make exactly 50.
			for (int i = 1; i < 50; i++)
			{
				var friend = (JObject)alice.DeepClone();
				friend["WID"] = 3000 + i;
				friend["NickName"] = "Friend" + i;
				((JArray)account["Friends"]).Add(friend);
			}
		});
		try
		{
			using (var game = ToLobby(seed))
			{
				game.Wait(2);
				game.Send("Panel_Lobby", "OnBtnFriend");
				game.WaitFor("\"50 / 50\"");
				Tab(game, "Panel_Friend(Clone)", 2);
				game.WaitFor("UIFriendListReq(Clone)");
				game.Send("UIFriendListReq(Clone)", "OnBtnAccept");
				game.WaitFor(HostProcess.Message("402"));
				game.Send("Panel_MessageBox(Clone)", "Click_OK");
				Assert.Contains(Row("Bob"), game.Tree());

				game.Send("UIFriendListReq(Clone)", "OnBtnDeny");
				game.Wait(2);
				// The refresh reloads the requests, so the denied one's absence shows it is gone
				// from the server's list too.
				game.Send("Panel_Friend(Clone)", "OnBtnConfirmRefresh");
				game.Wait(2);
				Assert.DoesNotContain(Row("Bob"), game.Tree());
			}
		}
		finally
		{
			File.Delete(seed);
		}
	}

	// Each tab lists its type's quests, and shows "reward all" where one is completed; a completed quest's reward adds the
	// nutrient its row shows, once (the quest then leaves the list and "reward all" finds nothing more), and "reward all" in the
	// research tab gives its item.
	[Fact]
	public void QuestTabsListTheirQuestsAndACompletedQuestsRewardIsAddedOnce()
	{
		using (var game = ToLobby())
		{
			game.Send("Panel_Lobby", "OnBtnMission");
			string daily = game.WaitFor("\"Daily Making\"");
			Assert.Contains("_goRewardGetAll", daily);
			Assert.Contains("\"Daily Sortie\"", daily);
			Assert.Contains("_lblQuestState [UILabel] \"0 / 2\"", daily);
			Assert.Contains("_lblRewardCount [UILabel] \"x 200\"", daily);

			game.Send("UIQuest(Clone)", "OnBtnComplete");
			string reward = game.WaitFor("Panel_QuestCompleteReward(Clone)");
			Assert.Contains("_lblNutrient [UILabel] \"200\"", reward);
			// 4,400 is 4,200 plus the quest's 200.
			Assert.Contains("_lblNutrient [UILabel] \"4,400\"", reward);
			Assert.Contains("_lblQuestState [UILabel] \"1 / 2\"", reward);
			Assert.DoesNotContain("\"Daily Making\"", reward);
			game.Send("Panel_QuestCompleteReward(Clone)", "OnBack");

			// With no completed daily quest left, receiving all opens nothing and nutrient stays
			// 4,400.
			game.Send("Panel_Quest(Clone)", "OnBtnAllRewardGet");
			game.Wait(2);
			string after = game.Tree();
			Assert.DoesNotContain("Panel_QuestCompleteReward(Clone)", after);
			Assert.Contains("_lblNutrient [UILabel] \"4,400\"", after);

			Tab(game, "Panel_Quest(Clone)", 1);
			Assert.DoesNotContain("\"Daily Sortie\"", game.WaitFor("\"Weekly Sortie\""));
			// Tab 4 is the research quests.
			Tab(game, "Panel_Quest(Clone)", 4);
			Assert.Contains("_goRewardGetAll", game.WaitFor("\"Field Data\""));
			game.Send("Panel_Quest(Clone)", "OnBtnAllRewardGet");
			Assert.Contains("_lblRewardCount [UILabel] \"x 1\"", game.WaitFor("UIQuestCompleteReward(Clone)"));
			Assert.DoesNotContain("\"Field Data\"", game.Tree());
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// A full android inventory refuses a reward (149) before anything is asked of the server.
	[Fact]
	public void FullAndroidInventoryRefusesAQuestReward()
	{
		// The slot limit equals the android count, so the inventory is exactly full.
		string seed = HostProcess.Seed(account => account["MaxHavePCSlot"] = account["PCs"].Count());
		try
		{
			using (var game = ToLobby(seed))
			{
				game.Send("Panel_Lobby", "OnBtnMission");
				game.WaitFor("\"Daily Making\"");
				game.Send("UIQuest(Clone)", "OnBtnComplete");
				game.WaitFor(HostProcess.Message("149"));
				game.Wait(1);
				string tree = game.Tree();
				Assert.DoesNotContain("Panel_QuestCompleteReward(Clone)", tree);
				Assert.Contains("\"Daily Making\"", tree);
				// Nutrient unchanged at 4,200 shows nothing was given.
				Assert.Contains("_lblNutrient [UILabel] \"4,200\"", tree);
			}
		}
		finally
		{
			File.Delete(seed);
		}
	}
}
