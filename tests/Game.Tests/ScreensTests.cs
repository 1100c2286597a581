/*
 * Checks the menu layer: which views each game state shows, how overlays stack, the popup, where
 * the back button routes, quitting, the rating prompt, outside links and a few scene details.
 * Everything is read from Play's printed output. Each show prints a state line, a view and
 * top-view line and a views-on line, and the expected blocks end in newlines so that one view name
 * cannot match the start of a longer one. Run splits a semicolon list into Play commands so that a
 * sequence reads as one string.
 */
using System;
using UnityEngine;
using Xunit;

// The screens follow the game's states, overlays stack, popups, the back button, quit, rating and links.
public class ScreensTests
{
	/// <summary>
	/// Eleven seconds without input ends the run at the first barrier, and the next steps open the
	/// report screen.
	/// </summary>
	const string DieAndReport = "click TapToStart;wait 11;click MissionReport;wait 1";

	static string Invariant(float f)
	{
		// Formats the figure as the slider lines print it, so the expected string matches exactly.
		return f.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	static string Run(Play p, string commands)
	{
		return p.Run(commands.Split(';'));
	}

	[Fact]
	public void ViewsFollowStates()
	{
		Play p = new Play();
		Assert.Contains("views on: TitleView\n", Run(p, "wait 2;show"));
		// At 0.1 s after the click both views are on; a second later only StoreView remains.
		string store = Run(p, "click Store;wait 0.1;show;wait 1;show");
		Assert.Contains("views on: TitleView StoreView\n", store);
		Assert.Contains("state: store\nview: Store, top view: None\nviews on: StoreView\n", store);
		// Pairs of commands and the block expected after them. They run in order on one Play, so
		// each pair starts where the previous one ended.
		string[] steps = {
			"click MainMenu;wait 1", "state: startMenu\nview: Title, top view: None\nviews on: TitleView\n",
			"click Options;wait 1;click Stats;wait 1", "state: stats\nview: Stats, top view: None\nviews on: StatsView\n",
			"click Options;wait 1;click MainMenu;wait 1;click CharacterStore;wait 1", "state: characterStore\nview: CharacterStore, top view: None\nviews on: CharacterStoreView\n",
			"click BackMenuFromCharacterStore;wait 1;click LeaderBoard;wait 1", "state: leaderboard\nview: Leaderboard, top view: None\nviews on: LeaderboardView\n",
			"click MainMenu;wait 1;click DailyBonus;wait 1", "state: dailyBonus\nview: DailyBonus, top view: None\nviews on: DailyBonusView\n",
			"click MainMenu;wait 1;click IAP;wait 1", "state: IAP\nview: IAP, top view: None\nviews on: IAPView\n",
			"click IAPPop;wait 1;click Mission;wait 1", "state: missions\nview: Missions, top view: None\nviews on: MissionsView\n",
			"click MainMenu;wait 1;click TapToStart;wait 0.5", "state: opening\nview: Opening, top view: None\nviews on: OpeningView\n",
			"wait 1", "state: playing\nview: Playing, top view: None\nviews on: PlayingView\n",
			"wait 10", "state: askForContinue\nview: AskForContinue, top view: None\nviews on: AskForContinueView\n",
			"click MissionReport;wait 1", "state: missionReport\nview: MissionReport, top view: None\nviews on: MissionReportView\n",
			"click Restart;wait 1", "state: gameOver\nview: GameOver, top view: None\nviews on: GameOverView\n"
		};
		AppConfig config = AppConfigController.GetCurrentAppConfig();
		try {
			// The platform is restored in finally so that a failing assertion does not leave it
			// changed.
			config.platform = Platform.AmazonMarket;
			for (int i = 0; i < steps.Length; i += 2)
				Assert.Contains(steps[i + 1], Run(p, steps[i] + ";show"));
		} finally {
			config.platform = Platform.Android;
		}
		p.NoErrors();
	}

	[Fact]
	public void ViewStack()
	{
		Play p = new Play();
		p.Run("wait 2");
		MenuController m = MenuController.GetInstance();
		Assert.Equal(UIViewType.None, m.GetTopView());
		// Popping an empty stack must not fail.
		m.PopView();
		m.AddView(UIViewType.AddEnergy);
		m.AddView(UIViewType.NotEnoughGems);
		m.AddView(UIViewType.Referral);
		Assert.Equal(UIViewType.Referral, m.GetTopView());
		// Removing an overlay from the middle keeps the top one.
		m.RemoveView(UIViewType.NotEnoughGems);
		Assert.False(m.ContainsView(UIViewType.NotEnoughGems));
		Assert.Equal(UIViewType.Referral, m.GetTopView());
		// The overlays stack over TitleView in the order they were added.
		Assert.Contains("top view: Referral\nviews on: TitleView AddEnergyView ReferralView\n", p.Run("wait 1", "show"));
		m.PopView();
		Assert.Equal(UIViewType.AddEnergy, m.GetTopView());
		m.PopView();
		Assert.Equal(UIViewType.None, m.GetTopView());
		// With the stack empty, the current view is still Title.
		Assert.Equal(UIViewType.Title, m.currentView);
		Assert.Contains("views on: TitleView\n", p.Run("wait 1", "show"));
	}

	[Fact]
	public void PopUpBlocksButtonsUntilClosed()
	{
		Play p = new Play();
		// The points callback raises a popup. While it is up, clicking Store leaves the state at
		// startMenu.
		string shown = Run(p, "wait 2;send GameController d_OnVenderPointsReceived 100;click Store;show");
		Assert.Contains("popup: 100 Coins received!\n", shown);
		Assert.Contains("state: startMenu\n", shown);
		Assert.Contains("label UI Root/PopUp/PopUpLabel: 100 Coins received!", shown);
		shown = Run(p, "click PopUpClose;click Store;show");
		Assert.DoesNotContain("PopUpLabel", shown);
		Assert.Contains("state: store\n", shown);
		p.NoErrors();
	}

	[Theory]
	[InlineData("click Options;wait 1;click Stats;wait 1", "state: options\nview: Options, top view: None")]
	[InlineData("click Store;wait 1", "state: startMenu\nview: Title, top view: None")]
	[InlineData("click CharacterStore;wait 1;click closeTutorial", "state: startMenu\nview: Title, top view: None")]
	[InlineData("click CharacterStore;wait 1", "state: characterStore\nview: CharacterStore, top view: None")]
	[InlineData("click IAP;wait 1", "state: startMenu\nview: Title, top view: None")]
	[InlineData("click TapToStart;wait 3", "state: pauseMenu\nview: PauseMenu, top view: None")]
	[InlineData("click TapToStart;wait 3;key Escape;wait 1", "state: resumeCountDown\nview: ResumeCountDown, top view: None")]
	[InlineData("click TapToStart;wait 3;key Escape;wait 1;click Resume", "state: pauseMenu\nview: PauseMenu, top view: None")]
	[InlineData("click TapToStart;wait 11", "state: askForContinue\nview: AskForContinue, top view: None")]
	[InlineData(DieAndReport, "state: gameOver\nview: GameOver, top view: None")]
	[InlineData("click AddEnergy;wait 1", "state: startMenu\nview: Title, top view: AddEnergy")]
	[InlineData("click Store;wait 1;send GameController d_OnVenderPointsReceived 100", "state: store\nview: Store, top view: None")]
	public void BackButtonRoutesByState(string before, string after)
	{
		Play p = new Play();
		// The row's steps set up a screen, then Escape must route to the expected state with no
		// popup or alert left. During a run, Escape pauses and a second Escape starts the
		// countdown; after Resume from the pause menu, Escape goes back to the pause menu.
		Run(p, "wait 2;" + before);
		string shown = Run(p, "key Escape;show");
		Assert.Contains(after + "\n", shown);
		Assert.DoesNotContain("PopUpLabel", shown);
		Assert.DoesNotContain("alert:", p.Output);
		p.NoErrors();
	}

	[Fact]
	public void BackClosesTheVideoScreenFirst()
	{
		Play p = new Play();
		Run(p, "wait 2;click Store;wait 1;click IAP;wait 1");
		// The video screen is opened over the IAP screen reached from the store. One Escape hides
		// it and lands back in the store without reporting Offers.
		GameController.GetInstance().backButtonVideo.ShowVideoScreen();
		Assert.StartsWith("state: store\n", Run(p, "key Escape;show"));
		Assert.False(MenuController.GetInstance().ui_VIDEO.activeSelf);
		Assert.DoesNotContain("event: Offers", p.Output);
	}

	[Fact]
	public void QuitAsksAndQuitsOnConfirm()
	{
		Play p = new Play();
		// On the title screen, Escape prints only the quit alert.
		string asked = Run(p, "wait 2;key Escape");
		Assert.Equal("alert: Quit | Leaving so soon? Your first days bring extra rewards! | [Yes] [No]\n", asked);
		Assert.StartsWith("state: startMenu\n", Run(p, "alert No;wait 1;show"));
		Assert.False(p.Player.Quit);
		// Three days after the first login, the alert carries the QuitDesc2 text.
		PlayerData.firstTimeLoginDate = DateTime.Now.AddDays(-3).ToString();
		Assert.StartsWith("alert: Quit | " + Localization.instance.Get("QuitDesc2") + " | [Yes] [No]\n", Run(p, "key Escape"));
		// Yes quits and prints nothing but the quit line.
		Assert.Equal("quit\n", Run(p, "alert Yes"));
		Assert.True(p.Player.Quit);
	}

	[Theory]
	[InlineData("OpenMarket", true, "url: market://details?id=com.example.gamekitty\npopup: Thank you for your support!\n")]
	[InlineData("RemindLater", false, "")]
	[InlineData("DontAskAgain", true, "")]
	public void RatingAfterFiveGames(string button, bool reviewed, string printed)
	{
		Play p = new Play();
		// Four earlier games make this run the fifth, which brings the rate popup over the report.
		PlayerData.totalGames = 4;
		string report = Run(p, "wait 2;" + DieAndReport + ";click MainMenu;show");
		Assert.Contains("popup: Enjoying the game? Please rate it!\n", report);
		Assert.Contains("state: missionReport\n", report);
		Assert.Equal(printed, Run(p, "click " + button));
		Assert.Equal(reviewed, PlayerData.isReviewed);
		// Remind later pushes the next ask 8 hours on, and the minute of slack covers the test's
		// own time.
		if (button == "RemindLater")
			Assert.InRange(DateTime.Parse(PlayerData.nextReviewTime), DateTime.Now.AddHours(8).AddMinutes(-1), DateTime.Now.AddHours(8));
		p.NoErrors();
	}

	[Theory]
	[InlineData(4, false, null, false)]
	[InlineData(5, false, null, true)]
	[InlineData(5, true, null, false)]
	[InlineData(9, false, 1, false)]
	[InlineData(9, false, -1, true)]
	public void RatingSchedule(int games, bool reviewed, int? nextReviewInHours, bool asks)
	{
		Play p = new Play();
		PlayerData.totalGames = games;
		PlayerData.isReviewed = reviewed;
		if (nextReviewInHours.HasValue)
			PlayerData.nextReviewTime = DateTime.Now.AddHours(nextReviewInHours.Value).ToString();
		// Rows: the prompt asks at 5 games when not reviewed, but not at 4 games and not once
		// reviewed. At 9 games it asks only when the next review time has already passed.
		GameController.askForRanking();
		Assert.Equal(asks, MenuController.GetInstance()._isRatePopUp);
	}

	[Fact]
	public void OverlaysOpenSwapAndClose()
	{
		Play p = new Play();
		Assert.Contains("top view: AddEnergy\nviews on: TitleView AddEnergyView\n", Run(p, "wait 2;click AddEnergy;wait 1;show"));
		// With no gems, buyEnergy stacks NotEnoughGems over AddEnergy. Its IAP link replaces it,
		// and closing IAP returns to AddEnergy.
		Assert.Contains("top view: NotEnoughGems\nviews on: TitleView AddEnergyView NotEnoughGemsView\n", Run(p, "click buyEnergy;wait 1;show"));
		Assert.Contains("top view: IAP\nviews on: TitleView AddEnergyView IAPView\n", Run(p, "click IAPPopup;wait 1;show"));
		Assert.Contains("top view: AddEnergy\nviews on: TitleView AddEnergyView\n", Run(p, "click IAPPop;wait 1;show"));
		Assert.Contains("top view: None\nviews on: TitleView\n", Run(p, "click RemoveView;wait 1;show"));
		Assert.Contains("top view: Referral\n", Run(p, "click Referral;wait 1;show"));
		Assert.Contains("top view: None\n", Run(p, "click ReferralView/RemoveView;wait 1;show"));
		// Closing IAP returns to whichever state it was opened from.
		Assert.Contains("state: startMenu\n", Run(p, "click IAP;wait 1;click IAPPop;wait 1;show"));
		Assert.Contains("state: store\n", Run(p, "click Store;wait 1;click IAP;wait 1;click IAPPop;wait 1;show"));
		Assert.Contains("state: characterStore\n", Run(p, "click MainMenu;wait 1;click CharacterStore;wait 1;click IAP;wait 1;click IAPPop;wait 1;show"));
		Assert.Contains("state: gameOver\n", Run(p, "click BackMenuFromCharacterStore;wait 1;" + DieAndReport + ";click Restart;wait 1;click IAP;wait 1;click IAPPop;wait 1;show"));
		p.NoErrors();
	}

	[Fact]
	public void PropertiesFollowTheRun()
	{
		Play p = new Play();
		Assert.Contains("sprite UI Root/TitleView/CharacterIcon: AstroBoy\n", Run(p, "wait 2;show"));
		string shown = Run(p, "click TapToStart;wait 7;show");
		GameController gc = GameController.GetInstance();
		// At 7 s the runner holds some coins but fewer than the 20 of a star segment, so StarBar
		// equals coins over 20, and StaminaBar equals stamina over 60.
		Assert.InRange(gc.currentCoins, 1, 19);
		Assert.Contains("slider UI Root/PlayingView/StaminaBar: " + Invariant(gc._CurrentStamina / 60f) + "\n", shown);
		Assert.Contains("slider UI Root/PlayingView/StarBar: " + Invariant(gc.currentCoins / 20f) + "\n", shown);
	}

	[Fact]
	public void LinksOpenTheirPages()
	{
		Play p = new Play();
		Assert.Equal("url: https://www.example.com/privacy\nurl: https://www.example.com/facebook\nurl: market://details?id=com.example.gamekitty\n",
			Run(p, "wait 2;click Privacy;click LikeFacebook;click Update"));
	}

	[Fact]
	public void PokePlaysAnIdle()
	{
		Play p = new Play();
		// Taken before the clicks. Poking on the title plays one of two standby clips, while the
		// store's first model plays an idle only after Poke.
		Animation cage = GameObject.Find("CageModel").GetComponent<Animation>();
		Run(p, "wait 2;click Poke");
		Assert.True(cage.IsPlaying("standby_1") || cage.IsPlaying("standby_2"));
		Run(p, "click CharacterStore;wait 1");
		Animation shown = CharacterShopController.GetInstance().characterModels[0].GetComponent<Animation>();
		Assert.False(PlaysIdle(shown));
		Run(p, "click Poke");
		Assert.True(PlaysIdle(shown));
		p.NoErrors();
	}

	static bool PlaysIdle(Animation a)
	{
		return a.IsPlaying("standby_0") || a.IsPlaying("idle_1") || a.IsPlaying("idle_2");
	}

	[Fact]
	public void ScrollBarDragsTheStatsCamera()
	{
		Play p = new Play();
		Run(p, "wait 2;click Options;wait 1;click Stats;wait 1");
		Transform camera = GameObject.Find("StatsCamera").transform;
		// Both values fit a camera y of -100 times the scroll value: 0.5 gives -50 and 0.2 gives
		// -20, checked to 3 decimal places.
		Run(p, "scroll StatsScrollBar 0.5");
		Assert.Equal(-50f, camera.localPosition.y, 3);
		Run(p, "scroll StatsScrollBar 0.2");
		Assert.Equal(-20f, camera.localPosition.y, 3);
	}

	[Fact]
	public void EditorMenusSwitchViewsAndCountdown()
	{
		Play p = new Play();
		Assert.Contains("views on: \n", Run(p, "wait 2;menu TitleView Disable All;show"));
		Assert.Contains("views on: TitleView\n", Run(p, "menu TitleView Enable All;show"));
		// With pause mode 1, Resume goes straight to playing. Mode 2 goes through a countdown that
		// ends within 0.5 s.
		Run(p, "click TapToStart;wait 3;key Escape;send GameController d_setPauseMode 1");
		Assert.StartsWith("state: playing\n", Run(p, "click Resume;show"));
		Run(p, "key Escape;send GameController d_setPauseMode 2");
		Assert.StartsWith("state: resumeCountDown\n", Run(p, "click Resume;show"));
		Assert.StartsWith("state: playing\n", Run(p, "wait 0.5;show"));
		p.NoErrors();
	}
}
