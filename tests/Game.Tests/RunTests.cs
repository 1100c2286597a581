/*
 * Drives whole runs of the game through a scripted Play session and checks the run's rules against
 * the text that `show` commands print and against the live controllers. Each test makes a new Play
 * and feeds it command strings such as wait, click, swipe, key and show. Figure reads numbers back
 * from that text, taking the last match of a label. Several tests set PlayerData or controller
 * fields between Run calls, so where an assignment falls against the waits matters: a value set
 * before TapToStart shapes the whole run, while one set later takes effect mid-run. The theories
 * raise controller events directly to check price, coin and stamina arithmetic without playing.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The run. With seed 1 the first run's road is the same each time: the jump at 114, the duck at 162,
// a right turn at 211, a Boost power-up in the right lane at 234, bombs in the left lane at 270 and in the
// middle at 294, then a tunnel to the next theme.
public class RunTests
{
	/// <summary>
	/// This path meets the first three obstacles of the seed-1 road, with a show just before each
	/// answering swipe. Split by Shows, the output therefore holds the jump, duck and turn hints at
	/// indices 1, 2 and 3. The closing swipe right takes the turn at 211, and tests that go on from
	/// Walk start just after it.
	/// </summary>
	static readonly string[] Walk = { "wait 2", "click TapToStart", "wait 8", "show", "swipe up", "wait 3", "show", "swipe down", "wait 2.7", "show", "swipe right" };

	/// <summary>
	/// Read through GetInstance on every access rather than kept in a field, so each test reaches
	/// the controller of the Play it has just made.
	/// </summary>
	static GameController Gc { get { return GameController.GetInstance(); } }

	// A figure of the last `show` (score, coins, distance, stamina) or a slider's value.
	static float Figure(string shown, string name)
	{
		// Taking the last match makes the latest show win when the output holds several: for
		// "coins: 3 ... coins: 12" this returns 12. With no match, Count is 0 and the index -1
		// throws.
		MatchCollection m = Regex.Matches(shown, name + @": ([\d.]+)");
		// Invariant culture keeps the dot as the decimal separator whatever the machine's locale.
		return float.Parse(m[m.Count - 1].Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static string[] Shows(string shown)
	{
		// Splitting on the header each show prints leaves the text before the first show at index
		// 0 and the nth show's block at index n.
		return shown.Split("state: ");
	}

	[Fact]
	public void StartsARunWhenThereIsEnergy()
	{
		Play p = new Play();
		p.Run("wait 2");
		// With no energy, TapToStart must keep the start menu and put the AddEnergy overlay on
		// top.
		PlayerData.energy = 0;
		string refused = p.Run("click TapToStart", "show");
		Assert.Contains("state: startMenu", refused);
		Assert.Contains("top view: AddEnergy", refused);

		PlayerData.energy = 1;
		// RemoveView closes the overlay before starting. The first show, 3 s in, has a distance
		// above zero and below the one taken 2 s later.
		string first = p.Run("click RemoveView", "click TapToStart", "wait 3", "show");
		string second = p.Run("wait 2", "show");
		p.NoErrors();
		Assert.Contains("state: playing", second);
		// Starting the run spent the single unit of energy.
		Assert.Equal(0, PlayerData.energy);
		Assert.True(Figure(second, "distance") > Figure(first, "distance") && Figure(first, "distance") > 0);
		// multiplier 1 (no missions) x (distance + 5 x coins 0), counted at the frame before
		Assert.InRange(Figure(second, "score"), Figure(second, "distance") - 1, Figure(second, "distance"));
	}

	[Fact]
	public void SteersThroughTheTutorialHints()
	{
		Play p = new Play();
		string[] shows = Shows(p.Run(Walk));
		Assert.Contains("TutorialHintLabel: SWIPE UP TO JUMP!", shows[1]);
		Assert.Contains("TutorialHintLabel: SWIPE DOWN TO SLIDE UNDER OBSTACLES!", shows[2]);
		Assert.Contains("TutorialHintLabel: SWIPE RIGHT TO MAKE A TURN!", shows[3]);
		// The arrow moves the runner into the right lane for the Boost at 234. A distance past 215
		// shows the turn was taken.
		string shown = p.Run("wait 0.7", "key RightArrow", "wait 1", "show");
		Assert.Contains("state: playing", shown);
		Assert.True(Figure(shown, "distance") > 215);
		Assert.Contains("sprite UI Root/PlayingView/puBoost: pu_boost", shown);
		p.NoErrors();
	}

	[Fact]
	public void SwipesBegunInTheInvalidRegionAreIgnored()
	{
		Play p = new Play();
		p.Run("wait 2");
		InputController ic = InputController.GetInstance();
		// Bounds checking is turned on, with corners at screen points (300, 300) and (500, 180),
		// 10 units in front of the camera. The assertions hold only if the scripted swipe begins
		// inside that box; the jump is then ignored and the runner dies at the barrier at 114.
		ic.checkInvalidBounds = true;
		ic.TLInvalid = new GameObject("TLInvalid").transform;
		ic.TLInvalid.position = Camera.main.ScreenToWorldPoint(new Vector3(300f, 300f, 10f));
		ic.BRInvalid = new GameObject("BRInvalid").transform;
		ic.BRInvalid.position = Camera.main.ScreenToWorldPoint(new Vector3(500f, 180f, 10f));
		string shown = p.Run("click TapToStart", "wait 8", "swipe up", "wait 3", "show");
		Assert.Contains("state: askForContinue", shown);
		// noJumpObstacle ties the death to the unjumped barrier rather than to some other
		// obstacle.
		Assert.Equal(PlayerController.playerCollisionResult.noJumpObstacle, Gc.playerController.deathReason);
	}

	[Fact]
	public void CoinsRaiseTheStarSegmentUntilAStumble()
	{
		Play p = new Play();
		p.Run("wait 2");
		// A helmet is stocked and equipped before the run starts. The after-show then still
		// expects the run to be playing after the stumble.
		PlayerData.utilsHelmet = 1;
		PlayerData.isUtilsHelmetEquipied = true;
		string before = p.Run("click TapToStart", "wait 8", "swipe up", "wait 2.9", "show");
		// Read between the two Run calls, at the same moment as the before-show figures.
		float pitch = CoinsController.GetInstance().audio.pitch;
		string after = p.Run("wait 0.4", "show");
		// Twenty coins fill the first star segment, which pays the +100 combo.
		Assert.True(Figure(before, "coins") >= 20);
		Assert.Contains("ComboScoreAdd: +100", before);
		Assert.True(Figure(before, "StarBar") > 0f);
		Assert.True(pitch > 1f);
		Assert.Contains("state: playing", after);
		Assert.Equal(0f, Figure(after, "StarBar"));
		Assert.Equal(0, Gc.starSegmentLevel);
		// Over the 0.4 s wait, the drain of 0.3 a second costs only 0.12. A loss above 6 therefore
		// needs the stumble's tenth of 60, giving 6.12 in all.
		Assert.True(Figure(before, "stamina") - Figure(after, "stamina") > 6f);
	}

	[Fact]
	public void PowerupIconShowsBlinksAndGoes()
	{
		Play p = new Play();
		p.Run(Walk);
		string picked = p.Run("wait 0.7", "key RightArrow", "wait 1", "show");
		// At 2.5 s after pickup the boost has covered over 100 distance and the icon is still
		// there. Its tint is read at that moment, and anything but white marks the blink.
		string blinking = p.Run("wait 2.5", "show");
		Color tint = Gc.puBoost.color;
		// Two seconds later the icon is gone and boosting has ended while the run goes on.
		string over = p.Run("wait 2", "show");
		Assert.Contains("sprite UI Root/PlayingView/puBoost: pu_boost", picked);
		Assert.True(Figure(blinking, "distance") - Figure(picked, "distance") > 100);
		Assert.Contains("puBoost", blinking);
		Assert.NotEqual(Color.white, tint);
		Assert.DoesNotContain("puBoost", over);
		Assert.False(Gc.playerController.isBoosting);
		Assert.Contains("state: playing", over);
	}

	[Fact]
	public void BombsKillUnlessJumpedOver()
	{
		Play p = new Play();
		p.Run(Walk);
		// The runner moves into the left lane and jumps the left-lane bombs at 270. Still playing
		// past 275 shows the jump cleared them.
		string jumped = p.Run("wait 2.4", "key LeftArrow", "wait 0.8", "swipe up", "wait 0.5", "show");
		// Moving right puts the runner into the middle lane with the bombs at 294, unjumped. The
		// clicks that follow reach the screen that prints the death reason.
		string hit = p.Run("key RightArrow", "wait 3", "show", "click MissionReport", "wait 1", "click GameOver", "show");
		Assert.Contains("state: playing", jumped);
		Assert.True(Figure(jumped, "distance") > 275);
		Assert.Contains("state: askForContinue", hit);
		Assert.Equal(PlayerController.playerCollisionResult.hitBomb, Gc.playerController.deathReason);
		// The reason is one of several lines, so any of them is accepted.
		Assert.Matches("DeathReason: (Bang! and the bird is gone.|My legs! I can't feel my legs!|Ouch.|Jump or lean to avoid bombs!)", hit);
	}

	// Stamina drains 0.3 a second; a runner who stumbles nowhere (kept invisible here, with no continues) reaches
	// the first drink with at least a fifth of the bar left.
	[Fact]
	public void StaminaDrainsAndEndsTheRun()
	{
		Play p = new Play();
		string first = p.Run("wait 2", "click TapToStart", "wait 3", "show");
		string second = p.Run("wait 2", "show");
		// Two seconds at 0.3 a second drain 0.6; the range 0.55 to 0.65 allows for frame timing.
		Assert.InRange(Figure(first, "stamina") - Figure(second, "stamina"), 0.55f, 0.65f);
		// The bar is stamina over 60, so 0.96 to 0.99 allows between 0.6 and 2.4 stamina lost so
		// far.
		Assert.InRange(Figure(second, "StaminaBar"), 0.96f, 0.99f);
		float left = Gc._CurrentStamina;
		// The loop steps one second at a time while stamina keeps falling and the run goes on,
		// with 200 steps as the bound. A rise in stamina means a drink was taken, and `left` then
		// holds the value just before it.
		for (int i = 0; i < 200 && Gc._CurrentStamina <= left && GameController.GetCurrentGameState() == GameController.gameState.playing; i++) {
			left = Gc._CurrentStamina;
			// Invisibility is renewed every second so obstacles cost nothing and only the drain
			// lowers stamina.
			Gc.playerController.makeInvisible(true);
			p.Run("wait 1");
		}
		Assert.Equal(GameController.gameState.playing, GameController.GetCurrentGameState());
		Assert.True(Gc._CurrentStamina > left);
		// With staminaPerGame at 60, the bound is 12.
		Assert.True(left >= GlobalSettings.GetInstance().staminaPerGame / 5f, "stamina left at the first drink: " + left);
		// At 0.3 a second, 0.15 runs out in half a second, well inside the 3 s wait.
		Gc._CurrentStamina = 0.15f;
		string over = p.Run("wait 3", "show", "click MissionReport", "wait 1", "key Escape", "wait 1", "click GameOver", "show");
		Assert.Contains("state: askForContinue", over);
		Assert.Equal(PlayerController.playerCollisionResult.noStamina, Gc.playerController.deathReason);
		Assert.Contains("DeathReason: Out of breath! Grab the stamina drinks to keep running.", over);
	}

	[Fact]
	public void DeathEndsInTheReportAndSavesStats()
	{
		Play p = new Play();
		// Twelve seconds with no input is past the barrier at 114, so the runner has died and the
		// continue screen is up.
		string asked = p.Run("wait 2", "click TapToStart", "wait 12", "show");
		Assert.Contains("state: askForContinue", asked);
		Assert.Contains("view: AskForContinue", asked);
		string report = p.Run("click MissionReport", "show");
		Assert.Contains("state: missionReport", report);
		// The purse equals the run's coins, so a new Play starts from an empty purse.
		Assert.Contains("purse: coins " + Figure(asked, "coins"), report);
		// Reaching the report saves the stats: one game, with this run's score and distance as the
		// bests.
		Assert.Equal(1, PlayerData.totalGames);
		Assert.Equal(Figure(asked, "score"), PlayerData.highestScore);
		Assert.Equal(Figure(asked, "distance"), PlayerData.longestRun);
		string gameOver = p.Run("click GameOver", "show");
		Assert.Matches("DeathReason: (Face first into the barrier. Swipe up to jump!|That wall was not going to move.|Up and over next time!|Swipe up to jump over the barriers!)", gameOver);
		p.NoErrors();
	}

	[Fact]
	public void ContinueCostsMoreEachTime()
	{
		Play p = new Play();
		p.Run("wait 2");
		// 150 coins pay for the first continue at 100 and leave 50, below the second price of 200.
		PlayerData.currency = 150;
		string resumed = p.Run("click TapToStart", "wait 12", "click Continue", "wait 1", "show");
		Assert.Contains("state: playing", resumed);
		Assert.Contains("purse: coins 50", resumed);
		Assert.Equal(200, Gc.getContinuePrice());
		string refused = p.Run("wait 8", "click Continue", "show");
		Assert.Contains("state: askForContinue", refused);
		Assert.Contains("purse: coins 50", refused);
		// With alwaysContinue set, the same click puts NotEnoughCoins on top instead, still
		// without spending.
		Gc.alwaysContinue = true;
		Assert.Contains("top view: NotEnoughCoins", p.Run("click Continue", "show"));
		Assert.Equal(50, PlayerData.currency);
	}

	[Fact]
	public void ConsumablesShowAtTheStartAndAreUsedUp()
	{
		Play p = new Play();
		p.Run("wait 2");
		PlayerData.utilsAhead1000 = 1;
		PlayerData.utilsAhead2500 = 1;
		PlayerData.utilsResurrect = 1;
		// Each stocked item shows its icon at the start of the run.
		string offered = p.Run("click TapToStart", "wait 2", "show");
		Assert.Contains("boost1000/Icon: UI_icon_boost1000", offered);
		Assert.Contains("boost2500/Icon: UI_icon_boost2500", offered);
		Assert.Contains("resurrect/Icon: UI_icon_resurrect", offered);
		// Clicking uses up the resurrect. Eight seconds later the icons are gone and the runner
		// lives on past 120, beyond the jump at 114 that had no swipe.
		string saved = p.Run("click resurrect", "wait 8", "show");
		Assert.Equal(0, PlayerData.utilsResurrect);
		Assert.DoesNotContain("Icon", saved);
		Assert.Contains("state: playing", saved);
		Assert.True(Figure(saved, "distance") > 120);

		// The second run starts from the main menu and uses only the 2500 item, so the 1000 one
		// stays in stock.
		string boosted = p.Run("wait 10", "click MissionReport", "wait 4", "click MainMenu", "click TapToStart", "wait 2", "click boost2500", "wait 2", "show");
		Assert.Equal(0, PlayerData.utilsAhead2500);
		Assert.Equal(1, PlayerData.utilsAhead1000);
		Assert.DoesNotContain("Icon", boosted);
		Assert.Contains("puBoost: pu_boost", boosted);
		Assert.True(Figure(boosted, "distance") > 100);
	}

	[Fact]
	public void InvisibleRunnerPassesObstaclesItDidNotMeet()
	{
		Play p = new Play();
		p.Run("wait 2", "click TapToStart", "wait 7");
		// The powerup is raised directly 7 s in, with no input afterwards. Getting past 170 means
		// the runner got by both the jump at 114 and the duck at 162.
		Gc.powerupEvent(PowerupsController.PowerupType.Invisible, Vector3.zero, 0f);
		string shown = p.Run("wait 1", "show");
		Assert.Contains("puInvis: pu_invis", shown);
		string past = p.Run("wait 5", "show");
		Assert.Contains("state: playing", past);
		Assert.True(Figure(past, "distance") > 170);
	}

	[Fact]
	public void AheadRunEndsItsDistanceOnWhateverItPicksUp()
	{
		Play p = new Play();
		p.Run("wait 2");
		PlayerData.utilsAhead2500 = 1;
		p.Run("click TapToStart", "wait 2");
		// Distance is taken just before the item is used. The loop then waits in half-second
		// steps, up to 60 s, for the boost to end.
		int start = Gc.playerController.distanceTravelled;
		p.Run("click boost2500");
		for (int i = 0; i < 120 && Gc.playerController.isBoosting; i++)
			p.Run("wait 0.5");
		Assert.False(Gc.playerController.isBoosting);
		// The range allows up to 100 beyond the boosted 2500.
		Assert.InRange(Gc.playerController.distanceTravelled - start, 2500, 2600);
	}

	[Fact]
	public void PausesAndResumes()
	{
		Play p = new Play();
		string paused = p.Run("wait 2", "click TapToStart", "wait 4", "click Pause", "show");
		string still = p.Run("wait 2", "show");
		Assert.Contains("state: pauseMenu", paused);
		// Distance stands still while the game is paused.
		Assert.Equal(Figure(paused, "distance"), Figure(still, "distance"));
		// Resume goes through the countdown and plays a second later. With hasResumeCountdown off,
		// Resume returns straight to playing.
		Assert.Contains("state: resumeCountDown", p.Run("click Resume", "show"));
		Assert.Contains("state: playing", p.Run("wait 1", "show"));
		Gc.hasResumeCountdown = false;
		Assert.Contains("state: playing", p.Run("click Pause", "click Resume", "show"));
		Assert.Contains("state: pauseMenu", p.Run("pause on", "show"));
	}

	[Fact]
	public void ThemeSwitchesInTheTunnel()
	{
		Play p = new Play();
		p.Run(Walk);
		p.Run("wait 0.7", "key RightArrow", "wait 4");
		// Four seconds after the turn, the runner stands in the tunnel interior cell.
		Assert.Equal(RoadCell.cellType.I_Tile_TunnelInterior, Gc.playerController.currentCell.type);
		string inTunnel = p.Run("show", "wait 1", "show");
		// Shows(inTunnel)[1] is the first of the two shows. Equal stamina a second apart means the
		// drain stops in the tunnel.
		Assert.Equal(Figure(Shows(inTunnel)[1], "stamina"), Figure(inTunnel, "stamina"));
		p.Run("wait 4");
		// Index 1 is the second theme. Its music, a darker background and an event line with 500
		// follow it.
		Assert.Equal(1, RoadController.GetInstance().roadThemesIndex);
		Assert.Equal("bgm_space", Gc.GetComponent<AudioSource>().clip.name);
		Assert.True(Camera.main.backgroundColor.b < 0.5f);
		Assert.Contains("event: PPA: 500", p.Output);
	}

	[Fact]
	public void ButtonControlSteersWithTheGamePad()
	{
		Play p = new Play();
		// The control type is set before the scene plays. The swipe and arrow at 7.8 s leave the
		// runner just running, and pressing Up is what clears the barrier at 114.
		GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameControlType = GameControlType.Button;
		p.Run("wait 2", "click TapToStart", "wait 7.8", "swipe up", "key UpArrow");
		Assert.Equal(PlayerController.playerAction.running, Gc.playerController.currentAction);
		string shown = p.Run("press Up", "wait 1", "show");
		Assert.Contains("state: playing", shown);
		Assert.True(Figure(shown, "distance") > 120);
	}

	// The road after the tutorial: a T holds the road until a branch is taken, corners keep five cells apart,
	// an I tile follows every obstacle but the half tiles, and a full road takes no cell.
	[Fact]
	public void RoadFollowsItsCellRules()
	{
		Play first = new Play();
		// The progress is set while the first Play is live, and the second Play opens that same
		// data, so its road starts after the tutorial.
		PlayerData.currentRoadTutorialProgress = RoadTutorialController.LastTutorialIndex;
		Play p = new Play(first.Data);
		p.Run("wait 1");
		RoadController road = RoadController.GetInstance();
		// While a T waits for a branch, createRandomCell adds nothing and no second T may be made.
		// Taking the east branch then clears hasTCell.
		road.createCell(RoadCell.cellType.T_Tile, RoadCell.cellDirection.north_T);
		RoadCell junction = road.lastCreatedCell;
		road.createRandomCell();
		Assert.Same(junction, road.lastCreatedCell);
		Assert.False(road.canCreateCell(RoadCell.cellType.T_Tile));
		road.markBranchVisited(junction, RoadCell.cellDirection.east);
		Assert.False(road.hasTCell);

		// Starting at 5 lets an L come first.
		int sinceCorner = 5;
		RoadCell.cellType last = RoadCell.cellType.I_Tile;
		for (int i = 0; i < 300; i++) {
			road.createRandomCell();
			RoadCell cell = road.lastCreatedCell;
			if (last != RoadCell.cellType.I_Tile && !last.ToString().Contains("Half"))
				Assert.Equal(RoadCell.cellType.I_Tile, cell.type);
			Assert.True(cell.type != RoadCell.cellType.L_Tile || sinceCorner >= 5);
			sinceCorner = cell.type == RoadCell.cellType.L_Tile ? 0 : sinceCorner + 1;
			last = cell.type;
			// Each new cell is the only unvisited one, and releaseCells frees the rest so the pool
			// never fills during the 300 steps.
			foreach (RoadCell c in road.roadCells)
				c.visited = c != cell;
			road.releaseCells(cell);
		}

		// Without any release, 31 more cells fill the pool. After that, createRandomCell leaves
		// lastCreatedCell unchanged and every cell is in use.
		for (int i = 0; i < 31; i++)
			road.createRandomCell();
		RoadCell full = road.lastCreatedCell;
		road.createRandomCell();
		Assert.Same(full, road.lastCreatedCell);
		Assert.True(road.roadCells.TrueForAll(c => c.inUse));
	}

	/// <summary>
	/// Raises n single-coin events directly, with no running needed.
	/// </summary>
	static void Coins(int n)
	{
		for (int i = 0; i < n; i++)
			Gc.coinEvent(CoinController.CoinValue.One, Vector3.zero);
	}

	[Fact]
	public void StarSegmentsTakeTwentyFortyAndEightyCoins()
	{
		Play p = new Play();
		p.Run("wait 1");
		// Nineteen coins leave level 0 and the 20th raises it. Forty more give +250, eighty more
		// reach level 3 with +500, further coins stay at 3, and a stumble resets the level to 0.
		Coins(19);
		Assert.Equal(0, Gc.starSegmentLevel);
		Coins(1);
		Assert.Equal(1, Gc.starSegmentLevel);
		Assert.Equal("+100", Gc.uiLabel_ComboSoreAdd.text);
		Coins(39);
		Assert.Equal(1, Gc.starSegmentLevel);
		Coins(1);
		Assert.Equal("+250", Gc.uiLabel_ComboSoreAdd.text);
		Coins(80);
		Assert.Equal(3, Gc.starSegmentLevel);
		Assert.Equal("+500", Gc.uiLabel_ComboSoreAdd.text);
		Coins(80);
		Assert.Equal(3, Gc.starSegmentLevel);
		Gc.playerEvent(PlayerController.playerEventType.playerStumbled, Gc.playerController);
		Assert.Equal(0, Gc.starSegmentLevel);
	}

	[Theory]
	[InlineData(CurrencyType.Coin, 0, 100)]
	[InlineData(CurrencyType.Coin, 1, 200)]
	[InlineData(CurrencyType.Coin, 3, 400)]
	[InlineData(CurrencyType.Gem, 0, 1)]
	[InlineData(CurrencyType.Gem, 5, 3)]
	public void ContinuePriceGrowsWithEachContinue(CurrencyType currency, int continues, int price)
	{
		Play p = new Play();
		p.Run("wait 1");
		// The coin rows fit 100 times one more than the continues made: 3 continues give 400.
		Gc.continueCurrencyType = currency;
		for (int i = 0; i < continues; i++)
			Gc.continueGame();
		Assert.Equal(price, Gc.getContinuePrice());
		Assert.False(Gc.canContinue());
	}

	// A coin with the magnet on and a mega coin by power-up level.
	[Theory]
	[InlineData(1, 1, 50)]
	[InlineData(2, 1, 75)]
	[InlineData(3, 2, 100)]
	[InlineData(4, 2, 125)]
	[InlineData(5, 3, 150)]
	public void PowerupLevelsRaiseCoins(int level, int magnetCoin, int megaCoin)
	{
		Play p = new Play();
		p.Run("wait 1");
		// Both levels are set together. Worked example for level 3: the magnet coin pays 2 and the
		// mega coin 100, so currentCoins ends at 102.
		GameController.PowerupMagnet = GameController.PowerupMagaCoin = level;
		Gc.playerController.startMagnet();
		Coins(1);
		Assert.Equal(magnetCoin, Gc.currentCoins);
		Gc.powerupEvent(PowerupsController.PowerupType.MegaCoin, Vector3.zero, 0f);
		Assert.Equal(magnetCoin + megaCoin, Gc.currentCoins);
	}

	// A stamina pickup fills up to staminaPerGame (60), a stumble takes a tenth of it down to no less than 0.
	[Theory]
	[InlineData(10f, 20f, 30f, 24f)]
	[InlineData(50f, 20f, 60f, 54f)]
	[InlineData(3f, 0f, 3f, 0f)]
	public void StaminaStaysWithinTheBar(float start, float pickup, float picked, float stumbled)
	{
		Play p = new Play();
		p.Run("wait 1");
		// Worked example for row two: 50 plus 20 is capped at 60, and the stumble takes 6 to leave
		// 54. In row three, 3 minus 6 stops at 0.
		Gc._CurrentStamina = start;
		Gc.powerupEvent(PowerupsController.PowerupType.Stamina, Vector3.zero, pickup);
		Assert.Equal(picked, Gc._CurrentStamina);
		Gc.playerEvent(PlayerController.playerEventType.playerStumbled, Gc.playerController);
		Assert.Equal(stumbled, Gc._CurrentStamina);
	}
}
