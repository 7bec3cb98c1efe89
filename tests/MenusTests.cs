using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;

// The lobby's menus as a player drives them from the title: mail, attendance, coupons, notices and events, profile, settings.
public class MenusTests
{
	static string Label(string name, string text) => name + " [UILabel] \"" + text + "\"";

	// Title to lobby; the day's attendance (the monthly one, then the event one) and the notices come up on the way in.
	// attendance gets the two attendance screens, the first after its attendance tab is pressed (the month and the day's result
	// shown again).
	static HostProcess ToLobby(string prefs = null, Action<string> attendance = null, string seed = "seed.json")
	{
		var game = new HostProcess("Scene_Title", seed, prefs);
		try
		{
			game.ToLobby();
			string first = game.WaitFor("Panel_AttendanceResult(Clone)");
			game.Send("Panel_AttendanceResult(Clone)", "OnBack");
			if (attendance != null)
			{
				first += game.Send("Panel_Attendance(Clone)", "OnBtnAtt");
				game.Send("Panel_AttendanceResult(Clone)", "OnBack");
			}
			game.Send("Panel_Attendance(Clone)", "OnBack");
			string second = game.WaitFor(Label("_lblAmount", "X 100"));
			game.Send("Panel_AttendanceResult(Clone)", "OnBack");
			game.Send("Panel_Attendance(Clone)", "OnBack");
			game.WaitFor("Panel_Notice(Clone)");
			game.Send("Panel_Notice(Clone)", "OnBack");
			attendance?.Invoke(first + second);
			return game;
		}
		catch (Exception)
		{
			game.Dispose();
			throw;
		}
	}

	// One mail's reward, then the rest of the tab's: the resources and items reach the account and the lobby; the list empties.
	[Fact]
	public void MailRewardsReachTheLobbyAndReceivingAllEmptiesTheList()
	{
		using (var game = ToLobby())
		{
			game.Send("Panel_Lobby", "OnBtnMail");
			string mail = game.WaitFor(Label("_lblMailTitle", "Welcome"));
			Assert.Contains(Label("_lblSystemAmount", "2"), mail);
			Assert.Contains(Label("_lblAmount", "X 5"), mail);

			game.Send("Panel_Mail(Clone)", "OnBtnReward");
			string reward = game.WaitFor(Label("_lblSystemAmount", "1"));
			Assert.Contains(Label("_lblItemName", "Normal Module"), reward);
			Assert.Contains(Label("_lblCan", "375"), reward);
			Assert.Contains(Label("_lblMailTitle", "Maintenance"), reward);
			game.Send("Panel_MailReward(Clone)", "OnBack");

			game.Send("Panel_Mail(Clone)", "OnBtnAllReward");
			string all = game.WaitFor(Label("_lblSystemAmount", "0"));
			Assert.Contains(Label("_lblNutrient", "500"), all);
			Assert.DoesNotContain("UIMailList(Clone)", all);
			Assert.Contains("_goNotHaveMail", all);
			game.Send("Panel_MailReward(Clone)", "OnBack");
			game.Send("Panel_Mail(Clone)", "OnBack");

			string lobby = game.WaitFor(Label("_lblNutrient", "4,700"));
			Assert.DoesNotContain("Panel_Mail(Clone)", lobby);
			Assert.Contains(Label("_lblPower", "3,600"), lobby);
			Assert.Contains(Label("_lblCan", "375"), lobby);
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// A tab of more mails than the list's first page (ten) counts them all.
	[Fact]
	public void MailTabCountsMoreMailsThanItsFirstPage()
	{
		string seed = HostProcess.Seed(account =>
		{
			var mails = (JArray)account["SystemMail"];
			for (int i = 0; i < 10; i++)
			{
				var mail = (JObject)mails[1].DeepClone();
				mail["MailIndex"] = 10 + i;
				mails.Add(mail);
			}
		});
		try
		{
			using (var game = ToLobby(seed: seed))
			{
				game.Send("Panel_Lobby", "OnBtnMail");
				Assert.Contains(Label("_lblSystemAmount", "12"), game.WaitFor(Label("_lblMailTitle", "Welcome")));
			}
		}
		finally
		{
			File.Delete(seed);
		}
	}

	// Receiving all takes only the open tab's mail: the normal tab's letter gives its metal, the system mail stays.
	[Fact]
	public void ReceivingAllTakesOnlyTheOpenTabsMail()
	{
		using (var game = ToLobby())
		{
			game.Send("Panel_Lobby", "OnBtnMail");
			game.WaitFor(Label("_lblMailTitle", "Welcome"));
			game.Send("Panel_Mail(Clone)", "OnClickTab", "Panel_Mail(Clone)/_Tabs[0]");
			game.WaitFor(Label("_lblMailTitle", "From Alice"));
			game.Send("Panel_Mail(Clone)", "OnBtnAllReward");
			string all = game.WaitFor(Label("_lblNormalAmount", "0"));
			Assert.Contains(Label("_lblMetal", "300"), all);
			Assert.Contains(Label("_lblSystemAmount", "2"), all);
			Assert.Contains(Label("_lblMetal", "5,400"), all);
			Assert.Contains(Label("_lblNutrient", "4,200"), all);
		}
	}

	// The day's attendance: each result says the day, the event one its metal; both rewards are in the lobby's resources.
	[Fact]
	public void DailyAttendanceIsShownAndAdded()
	{
		string results = "";
		using (var game = ToLobby(attendance: screens => results = screens))
		{
			Assert.Contains(Label("_lblTitle", HostProcess.Message("577", 1)), results);
			Assert.Contains(Label("_lblDailyMsg", HostProcess.Message("579", 1)), results);
			Assert.Contains(Label("_lblAmount", "X 100"), results);
			string lobby = game.Tree();
			Assert.Contains(Label("_lblMetal", "5,100"), lobby);
			Assert.Contains(Label("_lblCan", "325"), lobby);

			// The lobby's attendance button: the month with day 1 taken, nothing more given.
			game.Send("Panel_Lobby", "OnBtnAttendanceList");
			string month = game.WaitFor(Label("_lblGetDay", "Day 1"));
			Assert.Contains(Label("_lblDay", HostProcess.Message("581", 7)), month);
			Assert.DoesNotContain("Panel_AttendanceResult(Clone)", month);
			Assert.Contains(Label("_lblCan", "325"), month);
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// A coupon code: none typed gets the client's message, a wrong one nothing, the right one its reward once.
	[Fact]
	public void CouponGivesItsRewardOnceAndBadCodesGiveNothing()
	{
		using (var game = ToLobby())
		{
			game.Send("Panel_Lobby", "OnBtnCoupon");
			game.WaitFor("_inputCoupon");
			game.Send("Panel_Coupon(Clone)", "OnBtnSendCoupon");
			game.WaitFor(Label("labelMessage", HostProcess.Message("679")));
			game.Send("Panel_MessageBox(Clone)", "Click_OK");

			game.Type("_inputCoupon", "NOSUCHCODE");
			game.Send("Panel_Coupon(Clone)", "OnBtnSendCoupon");
			game.Wait(2);
			string refused = game.Tree();
			Assert.Contains("Panel_Coupon(Clone)", refused);
			Assert.DoesNotContain("Panel_CouponReward(Clone)", refused);

			game.Type("_inputCoupon", "WELCOME");
			game.Send("Panel_Coupon(Clone)", "OnBtnSendCoupon");
			string reward = game.WaitFor(Label("_lblItemName", "Advanced Module"));
			Assert.DoesNotContain("Panel_Coupon(Clone)", reward);
			Assert.Contains(Label("_lblCan", "425"), reward);
			game.Send("Panel_CouponReward(Clone)", "OnBack");

			game.Send("Panel_Lobby", "OnBtnCoupon");
			game.Type("_inputCoupon", "WELCOME");
			game.Send("Panel_Coupon(Clone)", "OnBtnSendCoupon");
			game.Wait(2);
			Assert.DoesNotContain("Panel_CouponReward(Clone)", game.Tree());
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	// The chat server's system notice runs in the lobby's ticker; the notices open at the lobby and from its button; the event page links to its stage.
	[Fact]
	public void NoticesAndEventsShow()
	{
		using (var game = ToLobby())
		{
			game.WaitFor(Label("_lblNotice", "Maintenance tonight at 04:00."));
			game.Send("Panel_Lobby", "OnBtnNotice");
			string notices = game.WaitFor("UINoticeBox(Clone)");
			Assert.Contains(Label("_lblNoticeName", HostProcess.Message("793")), notices);
			Assert.Contains(Label("_lblNoticeTitle", "Night Raid event"), notices);
			Assert.Contains(Label("_lblNoticeName", HostProcess.Message("794")), notices);
			game.Send("Panel_Notice(Clone)", "OnBack");

			game.Send("Panel_Lobby", "OnBtnEventDungeon");
			string events = game.WaitFor("UIEventBtn(Clone)");
			Assert.Contains(Label("_lblTitle", "Night Raid"), events);
			Assert.Contains("Clear the event stage for rewards.", events);
			game.Send("Panel_Event(Clone)", "OnBtnQuickLink");
			game.WaitFor("Scene_World [", 30);
		}
	}

	// The profile shows the account; its text changed is kept (a longer one gets the client's message); a new master PC stands in the lobby.
	[Fact]
	public void ProfileTextAndMasterPcAreChangedAndKept()
	{
		using (var game = ToLobby())
		{
			game.Send("Panel_Lobby", "OnBtnMy");
			string profile = game.WaitFor(Label("_lblName", "Commander"));
			Assert.Contains(Label("Label", "Stand-in commander."), profile);

			game.Send("Panel_Profile(Clone)", "OnInputSelect");
			game.Type("_inputIntroduction", "A text that is longer than thirty letters.");
			game.Send("Panel_Profile(Clone)", "OnBtnProfileConfirm");
			game.WaitFor(Label("labelMessage", HostProcess.Message("798")));
			game.Send("Panel_MessageBox(Clone)", "Click_OK");
			game.Type("_inputIntroduction", "Back from the front.");
			game.Send("Panel_Profile(Clone)", "OnBtnProfileConfirm");
			game.WaitFor(Label("labelMessage", HostProcess.Message("805")));
			game.Send("Panel_MessageBox(Clone)", "Click_OK");

			// The master: the filters set on, Johanna picked and confirmed.
			game.Send("Panel_Profile(Clone)", "OnBtnChange");
			game.WaitFor("Panel_AideInventory(Clone)");
			game.Filters("Panel_AideInventory(Clone)");
			game.WaitFor(Label("_lblName", "Johanna"));
			game.Send("UIInvenSquad(Clone)", "OnSelectPC");
			game.WaitFor("Panel_AideSelect(Clone)");
			game.Send("Panel_AideSelect(Clone)", "OnBtnAideOk");
			game.WaitFor("2D_Johanna");
			game.Send("Panel_Profile(Clone)", "OnBack");

			game.Send("Panel_Lobby", "OnBtnMy");
			Assert.Contains(Label("Label", "Back from the front."), game.WaitFor("Panel_Profile(Clone)"));
			Assert.DoesNotContain("2D_Constantia", game.Tree());
			Assert.DoesNotContain("Exception", game.Output);
		}
	}

	static JObject Prefs(string file) => JObject.Parse(File.ReadAllText(file));

	// Options changed in the settings are written to PlayerPrefs and read back at the next start
	// (a later change there saves them all again, the earlier ones as they were loaded).
	[Fact]
	public void OptionsChangedAreKeptInPlayerPrefs()
	{
		string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
		try
		{
			using (var game = ToLobby(prefs))
			{
				game.Send("Panel_Lobby", "OnBtnSetting");
				game.WaitFor("Panel_Setting(Clone)");
				game.Send("Panel_Setting(Clone)/_toggleStoryView[0]", "OnClick");
				game.Send("Panel_Setting(Clone)", "OnBtnStoryReview");
				game.Send("Panel_Setting(Clone)/_toggleBgm[0]", "OnClick");
				game.Send("Panel_Setting(Clone)", "OnBtnBgmVolumeToggle");
				game.Wait(1);
				Assert.Equal("True", (string)Prefs(prefs)["OPTION_STORYREVIEW"]);
				Assert.Equal(0f, (float)Prefs(prefs)["OPTION_BGM"]);
			}
			using (var game = ToLobby(prefs))
			{
				game.Send("Panel_Lobby", "OnBtnSetting");
				game.WaitFor("Panel_Setting(Clone)");
				game.Send("Panel_Setting(Clone)/_toggleCutin[0]", "OnClick");
				game.Send("Panel_Setting(Clone)", "OnBtnCutin");
				game.Wait(1);
				var kept = Prefs(prefs);
				Assert.Equal("False", (string)kept["OPTION_CUTINEFFECT"]);
				Assert.Equal("True", (string)kept["OPTION_STORYREVIEW"]);
				Assert.Equal(0f, (float)kept["OPTION_BGM"]);
			}
		}
		finally
		{
			File.Delete(prefs);
		}
	}
}
