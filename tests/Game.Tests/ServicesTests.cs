/*
 * Exercises the game's tie-ins with an app-event and messaging library, the referral code screen,
 * a Facebook friend ranking and Google Play games. The library's Deliver hooks push callbacks into
 * a live Play, and a LocalWeb server stands in as the network the referral screen tests.
 * KnownDevice seeds the install id before the game starts so the referral code is fixed.
 * WaitForConnection polls a private flag by reflection until the screen has reached the local web.
 * Reported app events are read back from AppEvents.Reported to check when and how often each one
 * is sent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Muneris events and callbacks, referral codes, the Facebook ranking and Google Play.
public class ServicesTests
{
	/// <summary>
	/// ReferralCodeRule asserts that this id yields OwnCode.
	/// </summary>
	const string InstallId = "0123456789abcdef0123456789abcdef";
	const string OwnCode = "0A1234";
	/// <summary>
	/// The popup line a rejected code prints.
	/// </summary>
	const string Invalid = "popup: The referral code is invalid.";

	// A game whose Muneris install id is InstallId, so its referral code is OwnCode.
	static Play KnownDevice()
	{
		string data = Play.NewData();
		Directory.CreateDirectory(data);
		// Written into a fresh data directory before the Play that reads it is made.
		File.WriteAllText(Path.Combine(data, "muneris_install_id.txt"), InstallId);
		return new Play(data);
	}

	// Runs the game until the referral screen's connection test has got through the local web.
	static void WaitForConnection(Play p)
	{
		// The field is private and is read by reflection on each pass. The loop gives up after 20
		// seconds of wall time, not game time, and the assertion then fails.
		FieldInfo connected = typeof(ReferralController).GetField("IsThereConnection", BindingFlags.NonPublic | BindingFlags.Instance);
		Stopwatch wall = Stopwatch.StartNew();
		while (!(bool)connected.GetValue(ReferralController.GetInstance()) && wall.Elapsed.TotalSeconds < 20)
			p.Run("wait 0.5");
		Assert.True((bool)connected.GetValue(ReferralController.GetInstance()));
	}

	[Fact]
	public void RunGameOverPromoAndOffersReportAppEvents()
	{
		Play first = new Play();
		// The saved data holds three games, and the second Play opens it, so the run below is the
		// fourth.
		PlayerData.totalGames = 3;
		first.Run("quit");
		Play p = new Play(first.Data);
		// With promos on at frequency 2, the store visits and menu returns below bring exactly one
		// promo1 event.
		MunerisController.GetInstance().showPromo = true;
		MunerisController.GetInstance().promoFrequency = 2;
		p.Run("wait 1", "click Store", "wait 1", "click MainMenu", "wait 1", "click Store", "wait 1", "click MainMenu", "wait 1",
			"click FreeCoinsFromTitle", "menu GameController Add Coins");
		// A coin upgrade is bought directly between the menu steps and the run, and it is reported
		// as UpgradeAnItem.
		PurchaseController.GetInstance().tryBuyUpgrade(new UpgradeMapping(UpgradeBtnController.UtilityType.Boots, 1, CurrencyType.Coin, 100));
		p.Run("click TapToStart", "wait 14", "click MissionReport", "wait 1", "click GameOver", "wait 1", "click BackMenuFromGameOver", "wait 1");
		List<string> events = Muneris.AppEvent.AppEvents.Reported;
		Assert.Single(events, "promo1");
		Assert.Single(events, "Offers");
		Assert.Single(events, "UpgradeAnItem");
		Assert.Single(events, "RunOneRace");
		Assert.Equal(2, events.Count(e => e == "Feature"));
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void TakeoverStopsTheGameUntilDismissedOrFailed(bool fails)
	{
		Play p = new Play();
		p.Run("wait 1", "click TapToStart", "wait 2");
		// The takeover arrives 2 s into a run. While it shows, time stands still, audio pauses,
		// the score holds and Pause leaves the state at playing. Whether dismissed or failed, time
		// resumes and Pause works again.
		Muneris.Muneris.DeliverTakeoverLoaded("Ads");
		int score = GameController.GetInstance().currentScore;
		string shown = p.Run("wait 1", "click Pause", "show");
		Assert.True(MunerisController.GetInstance().isShowingAD);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		Assert.Contains("state: playing", shown);
		Assert.Equal(score, GameController.GetInstance().currentScore);
		if (fails)
			Muneris.Muneris.DeliverTakeoverFailed("Ads");
		else
			Muneris.Muneris.DeliverTakeoverDismissed("Ads");
		Assert.False(MunerisController.GetInstance().isShowingAD);
		Assert.Equal(1f, Time.timeScale);
		Assert.Contains("state: pauseMenu", p.Run("click Pause", "show"));
	}

	[Fact]
	public void TextMessageShowsAsPopup()
	{
		Play p = new Play();
		p.Run("wait 1");
		// The message prints as a popup within 0.1 s and appears on the popup label.
		Muneris.Muneris.DeliverTextMessage("Double coins this weekend!");
		Assert.Contains("popup: Double coins this weekend!", p.Run("wait 0.1"));
		Assert.Contains("label UI Root/PopUp/PopUpLabel: Double coins this weekend!", p.Run("show"));
	}

	[Fact]
	public void LogCallbackLogsEventsAndOpensTheStoreForANewVersion()
	{
		Play p = new Play();
		StringWriter log = new StringWriter();
		TextWriter stderr = Console.Error;
		// stderr is swapped only around the calls and restored in finally, because the log lines
		// are read from it.
		Console.SetError(log);
		try {
			p.Run("wait 1", "click TapToStart");
			Muneris.Muneris.DeliverNewAppVersion("market://details?id=kitty");
		} finally {
			Console.SetError(stderr);
		}
		Assert.Contains("method:[-][00FF00]OnEvent", log.ToString());
		Assert.Contains("\"(event name)\":\"RunOneRace\"", log.ToString());
		Assert.Contains("method:[-][FF0000]OnNewVersionAvailable", log.ToString());
		// A new-version notice opens its store url as the last line of output.
		Assert.EndsWith("url: market://details?id=kitty" + Environment.NewLine, p.Output);
	}

	[Fact]
	public void ReferralCodeIsShownCheckedOnlineAndRewarded()
	{
		// The web starts out not answering, so the first submit reports no connection. Once it
		// answers, the own code in lowercase and a code holding G are refused, and 1F2345 pays 5
		// gems.
		using (LocalWeb web = new LocalWeb(false)) {
			Play p = KnownDevice();
			Assert.Contains("label UI Root/ReferralView/ReferralCode: " + OwnCode, p.Run("wait 1", "click Referral", "wait 1", "show"));
			Assert.Contains("popup: Please ensure you are connected to the Internet", p.Run("submit ReferralInput 1F2345"));
			web.Answers = true;
			WaitForConnection(p);
			Assert.Contains(Invalid, p.Run("submit ReferralInput " + OwnCode.ToLower()));
			Assert.Contains(Invalid, p.Run("click PopUpClose", "submit ReferralInput 1F2G45"));
			string shown = p.Run("click PopUpClose", "submit ReferralInput 1F2345", "wait 1", "show");
			Assert.Contains("top view: Referral_success", shown);
			Assert.Contains("purse: coins 0 gems 5", shown);
			Assert.True(PlayerData.referralCodeEntered);
			p.NoErrors();
		}
	}

	[Fact]
	public void SharedCodeBringsFriendsDaily()
	{
		using (LocalWeb web = new LocalWeb(true)) {
			Play p = new Play();
			// Sharing opens a feed dialog. The editor menu then adds friends, for up to 20 tries,
			// until one counts.
			Assert.Contains("facebook dialog: feed", p.Run("wait 1", "click Referral", "click shareFB"));
			Assert.True(PlayerData.referralCodeShared);
			WaitForConnection(p);
			for (int i = 0; i < 20 && PlayerData.referredFriends == 0; i++)
				p.Run("menu ReferralView Emulate add friend", "wait 0.1");
			string shown = p.Run("wait 1", "show");
			int friends = PlayerData.referredFriends;
			Assert.Contains("top view: Referral_friend", shown);
			Assert.Contains("label UI Root/Referral_friendView/Notif/NewFriends: " + friends, shown);
			Assert.Contains("label UI Root/ReferralView/FriendCount: " + friends, shown);
			Assert.Contains("sprite UI Root/ReferralView/RewardPanel/RewardStatus1: referral_tick", shown);
			Assert.True(PlayerData.gems >= 1);
			// The daily check is stamped with today's date.
			Assert.Equal(DateTime.Now.Date, DateTime.Parse(PlayerData.lastTimeCheckReferral).Date);
			p.NoErrors();
		}
	}

	[Fact]
	public void FacebookRankingListsFriendsUntilTheMainMenu()
	{
		Play p = new Play();
		string shown = p.Run("wait 1", "click FBRanking", "wait 1", "show");
		Assert.Contains("state: facebookList", shown);
		Assert.Contains("sprite UI Root/FacebookListView/FacebookLogin: btn_facebook_login", shown);
		Muneris.Muneris.DeliverFacebookScore("42", "Ann", 1200);
		shown = p.Run("send FacebookRankingController OnFacebookLogin", "show");
		Assert.Contains("label UI Root/FacebookListView/FriendList/FacebookFriendRow(Clone)/UserName: Ann", shown);
		Assert.Contains("label UI Root/FacebookListView/FriendList/FacebookFriendRow(Clone)/Score: 1200", shown);
		Assert.Contains("label UI Root/FacebookListView/FriendList/FacebookFriendRow(Clone)/Rank: 1", shown);
		Assert.Contains("sprite UI Root/FacebookListView/FriendList/FacebookFriendRow(Clone)/BackGround: UI_icon_v", shown);
		Assert.Contains("label UI Root/FacebookListView/Loading: Loading...", shown);
		p.Run("click MainMenu", "wait 1");
		// Returning to the main menu destroys every friend row.
		Assert.DoesNotContain(Engine.AllGameObjects(), g => g.name == "FacebookFriendRow(Clone)");
		p.NoErrors();
	}

	[Fact]
	public void GooglePlaySignsInUnlocksAndSubmits()
	{
		Play p = new Play();
		GameCharSceneSetting setting = GameCharSceneSetting.GetGameCharSceneSetting();
		// Maps the mission to an achievement key and turns the services on. With the mission done,
		// the achievements list shows that key.
		setting.missionAchievementMaps[MissionsController.MissionList.Distance500] =
			new MissionAchievement { missionKey = MissionsController.MissionList.Distance500, missionGoogleKey = "ach_distance500" };
		setting.getGameCharSceneInfo().canGooglePlayServices = true;
		PlayerData.setMission(MissionsController.MissionList.Distance500, true);
		Assert.Contains("leaderboard: score (AllTime): no score", p.Run("wait 1", "click GoogleGameLogin", "click GoogleGameLeaderBoard"));
		Assert.Contains("achievements: ach_distance500", p.Run("click GoogleGameAchievement"));
		// After a run, the leaderboards hold the local player's best score and last distance.
		p.Run("click TapToStart", "wait 14", "click MissionReport", "wait 1", "click MainMenu", "wait 1");
		string shown = p.Run("click Ranking", "click GoogleGameLogin");
		Assert.Contains("leaderboard: score (AllTime): local player " + PlayerData.highestScore, shown);
		Assert.Contains("leaderboard: distance: local player " + PlayerData.lastRun, shown);
	}

	[Theory]
	[InlineData("1F2345", true)]
	[InlineData("fbffff", true)]
	[InlineData("1E2345", false)]
	[InlineData("1F234", false)]
	[InlineData("1F23456", false)]
	[InlineData("0a1234", false)]
	[InlineData("1F23G5", false)]
	[InlineData("1G2345", false)]
	public void ReferralCodeRule(string code, bool valid)
	{
		Play p = KnownDevice();
		p.Run("wait 1", "click Referral", "wait 1");
		// Calls the private check directly. Rows: 1F2345 and fbffff pass; five or seven characters
		// fail, as do the own code in lowercase, a G inside, and a 1E or 1G start.
		MethodInfo verify = typeof(ReferralController).GetMethod("verifyReferralCode", BindingFlags.NonPublic | BindingFlags.Instance);
		Assert.Equal(OwnCode, PlayerData.referralCode);
		Assert.Equal(valid, verify.Invoke(ReferralController.GetInstance(), new object[] { code }));
	}

	[Theory]
	[InlineData(0, 0, 0, 0, false)]
	[InlineData(20, 100, 20, 0, false)]
	[InlineData(3, 100, 20, 0, true)]
	[InlineData(0, 100, 20, 6, true)]
	public void DailyFriendCheckRule(int friends, int daysSinceCheck, int friendsAfter, int gems, bool lastReward)
	{
		// Rows, all after a 100-day gap: 0 friends rise to 20 and pay 6 gems, 3 rise to 20 with no
		// gems, and 20 stays put. With no gap, nothing is added. The last reward and the
		// Referral_friend view follow only a rise.
		using (LocalWeb web = new LocalWeb(true)) {
			Play p = new Play();
			PlayerData.referralCodeShared = true;
			PlayerData.referredFriends = friends;
			PlayerData.lastTimeCheckReferral = DateTime.Now.AddDays(-daysSinceCheck).ToString();
			p.Run("wait 1", "click Referral");
			WaitForConnection(p);
			p.Run("wait 1");
			Assert.Equal(friendsAfter, PlayerData.referredFriends);
			Assert.Equal(gems, PlayerData.gems);
			Assert.Equal(lastReward, PlayerData.getCharacterUnlocked("Puppy_Cos_3"));
			Assert.Equal(friendsAfter > friends, MenuController.GetInstance().ContainsView(UIViewType.Referral_friend));
		}
	}

	[Fact]
	public void ReportQueueHoldsUntilATransitionOutsideARun()
	{
		Play p = new Play();
		MunerisController m = MunerisController.GetInstance();
		p.Run("wait 1");
		// Reports made on the title are held until the move to the store, then sent in order.
		m.Report("first");
		m.Report("second");
		Assert.Empty(Muneris.AppEvent.AppEvents.Reported);
		p.Run("click Store", "wait 1");
		Assert.Equal(new[] { "first", "second" }, Muneris.AppEvent.AppEvents.Reported);
		m.Report("third");
		// During a run the queue holds. Pausing sends it, and an app pause sends the next report
		// at once.
		p.Run("click MainMenu", "wait 1", "click TapToStart", "wait 3");
		Assert.DoesNotContain("third", Muneris.AppEvent.AppEvents.Reported);
		p.Run("click Pause", "wait 1");
		Assert.Equal("third", Muneris.AppEvent.AppEvents.Reported.Last());
		m.Report("fourth");
		p.Run("pause on");
		Assert.Equal("fourth", Muneris.AppEvent.AppEvents.Reported.Last());
	}
}
