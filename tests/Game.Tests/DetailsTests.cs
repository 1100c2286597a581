/*
 * Drives the game through Play's command interpreter and asserts on the lines that commands such
 * as "show" print. Tests also read and set static game state directly: GameController's state,
 * PlayerData, GlobalSettings and singletons such as MultipleChoiceController. Tests that use a
 * Play change those settings after the Play is constructed. RunUntil and ShowsWithin poll in
 * half-second steps of game time until a state or a printed line appears. Log captures standard
 * error for the editor menu tools, which print their counts there.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Language and fonts, atlas and font tools, music and the cage, continue by question, the utilities,
// the TestPool scene and the small behaviours.
public class DetailsTests
{
	/// <summary>
	/// Polls at most 120 times, which gives up to 60 seconds of game time. The final Assert.Equal
	/// makes a timeout fail and report the state that was actually reached.
	/// </summary>
	static void RunUntil(Play p, GameController.gameState state)
	{
		for (int i = 0; i < 120 && GameController.GetCurrentGameState() != state; i++)
			p.Run("wait 0.5");
		Assert.Equal(state, GameController.GetCurrentGameState());
	}

	/// <summary>
	/// If no object has this name, GameObject.Find gives null and the GetComponent call throws, so
	/// the test fails here.
	/// </summary>
	static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	/// <summary>
	/// Console.Error is swapped for a StringWriter only while the commands run. The finally block
	/// restores it even when a command throws. The result holds what went to standard error, not
	/// Play's own output.
	/// </summary>
	static string Log(Play p, params string[] commands)
	{
		TextWriter error = Console.Error;
		StringWriter log = new StringWriter();
		Console.SetError(log);
		try {
			p.Run(commands);
		} finally {
			Console.SetError(error);
		}
		return log.ToString();
	}

	[Fact]
	public void LanguageFollowsTheDeviceAndSwitchesWithItsFonts()
	{
		// The ja-JP UI culture is the device language, so the title starts in Japanese.
		Play p = new Play(culture: "ja-JP");
		Assert.Contains("label UI Root/TitleView/TapToStartLabel: タップしてスタート\n", p.Run("wait 1", "show"));
		// Keeps a reference to the first replaced 64-size font. The later assertions then show
		// that language switches change the replacement on this same object.
		UIFont kitty = Find<DynamicFontChanger>("Localization").replacefonts_64[0];
		Assert.Equal("Chinese_64", kitty.replacement.name);
		Assert.Contains("label UI Root/TitleView/TapToStartLabel: Tap to start\n", p.Run("send DevicesLanguageChecking updateLanguage English", "show"));
		Assert.Equal("Arial_64Kitty_64_Dynamic", kitty.replacement.name);
		Assert.Equal("English", Localization.instance.currentLanguage);
		Assert.Equal("Chinese_64", LocalizedFontSettings.Fonts["Japanese"].name);

		p.Run("send DevicesLanguageChecking updateLanguage Japanese");
		Assert.Equal("Chinese_64", kitty.replacement.name);
	}

	[Theory]
	[InlineData("en-US", null, "English")]
	[InlineData("ja-JP", null, "Japanese")]
	[InlineData("fr-FR", null, "English")]
	[InlineData("zh-CN", null, "English")]
	[InlineData("ru-RU", "Japanese", "Japanese")]
	public void DeviceLanguageFallsBackToEnglish(string culture, string debugLanguage, string language)
	{
		// Loads the scene by hand instead of through Play, so the debug fields can be set between
		// BeginLoad and EndLoad. For example, ru-RU with debugLanguage Japanese ends in Japanese.
		// fr-FR and zh-CN without a debug language fall back to English.
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		Engine.Reset(Play.NewData());
		Engine.BeginLoad();
		Game_Kitty.Load();
		DevicesLanguageChecking checking = (DevicesLanguageChecking)UnityEngine.Object.FindObjectOfType(typeof(DevicesLanguageChecking));
		checking._isDebug = debugLanguage != null;
		checking.debugLanguage = debugLanguage;
		Engine.EndLoad();
		Assert.Equal(language, Localization.instance.currentLanguage);
		Assert.Equal(language == "Japanese" ? "Chinese_64" : "Arial_64Kitty_64_Dynamic", DynamicFontChanger.Instance.replacefonts_64[0].replacement.name);
	}

	[Fact]
	public void AtlasAndFontToolsMoveAndCountTheirUse()
	{
		Play p = new Play();
		p.Run("click TapToStart", "wait 2");
		// Count, change, count again. The first count reports every sprite on UI_Atlas and all of
		// them using the target atlas. The second count finds the same number on UI_Atlas_HD.
		string log = Log(p, "menu ChangeUIAtlas Checking using Atlas in Scene", "menu ChangeUIAtlas Change Atlas", "menu ChangeUIAtlas Checking using Atlas in Scene");
		int sprites = ((UISprite[])UnityEngine.Object.FindObjectsOfType(typeof(UISprite))).Length;
		Assert.Contains("UI_Atlas Total:" + sprites + "\n", log);
		Assert.Contains("Using Target Atlas:" + sprites + "\nNot using Target Atlas:0\n", log);
		Assert.Contains("UI_Atlas_HD Total:" + sprites + "\n", log);

		RunUntil(p, GameController.gameState.askForContinue);
		p.Run("wait 0.1");
		// At the ask-for-continue screen exactly one label uses Kitty_128 and the rest use
		// Kitty_64. For example, with 20 labels the first count prints "Kitty_64 Total:19" and
		// "Kitty_128 Total:1". After Change Font it prints "Kitty_128 Total:20".
		int labels = ((UILabel[])UnityEngine.Object.FindObjectsOfType(typeof(UILabel))).Length;
		log = Log(p, "menu ChangeUIAtlas Checking using Font in Scene", "menu ChangeUIAtlas Change Font", "menu ChangeUIAtlas Checking using Font in Scene");
		Assert.Contains("Kitty_64 Total:" + (labels - 1) + "\n", log);
		Assert.Contains("Kitty_128 Total:1\n", log);
		Assert.Contains("Total Font:" + labels + "\nUsing Target Font:" + (labels - 1) + "\nNot using Target Font:1\n", log);
		Assert.Contains("Kitty_128 Total:" + labels + "\n", log);
		p.NoErrors();
	}

	/// <summary>
	/// Checks the printed output every half second, up to seconds/0.5 times. For example, 5 seconds
	/// gives 10 polls. A last "show" then asserts, so a failure reports the current output.
	/// </summary>
	static void ShowsWithin(Play p, float seconds, string line)
	{
		for (float t = 0; t < seconds; t += 0.5f)
			if (p.Run("wait 0.5", "show").Contains(line))
				return;
		Assert.Contains(line, p.Run("show"));
	}

	[Fact]
	public void MusicFollowsTheGameAndTheSettings()
	{
		Play p = new Play();
		Assert.Contains("audio GameController: bgm_title volume 1 pitch 1\n", p.Run("wait 1", "show"));
		// These settings are changed after Play is built and before the run starts. The city music
		// therefore plays at volume 0.5. With only 3 cells per theme, the space theme arrives
		// within the 15 s poll, at a pitch above 1.
		PlayerData.settingsMusicVolume = 0.5f;
		GlobalSettings.GetInstance().numCellsToSwitchTheme = 3;
		p.Run("click TapToStart");
		ShowsWithin(p, 5, "audio GameController: bgm_city volume 0.5 pitch 1\n");
		ShowsWithin(p, 15, "audio GameController: bgm_space volume 0.5 ");
		Assert.True(GameController.GetInstance().audio.pitch > 1f);
		GlobalSettings.GetInstance().numCellsToSwitchTheme = 60;
		RunUntil(p, GameController.gameState.askForContinue);
		// The question countdown lasts 10 s, as AQuestionDecidesTheContinue shows. After 12 s it
		// has run out and the game is at the mission report, where MainMenu can be clicked.
		p.Run("wait 12", "click MainMenu");
		ShowsWithin(p, 10, "audio GameController: bgm_title volume 0.5 ");
		// No wait follows this setting, so the Cage audio must report the new sound volume at the
		// very next "show".
		PlayerData.settingsSoundVolume = 0.25f;
		Assert.Contains("audio Cage: opening_idle volume 0.25 ", p.Run("show"));
		p.NoErrors();
	}

	[Fact]
	public void CageIdlesPokesAndStartsTheRun()
	{
		Play p = new Play();
		string shown = p.Run("wait 1", "show");
		Assert.Contains("animation Cage/CageModel: standby_0\n", shown);
		Assert.Contains("audio Cage: opening_idle volume 1", shown);
		// A poke plays standby_1 or standby_2, so the pattern accepts either.
		Assert.Matches("animation Cage/CageModel: standby_[12]\n", p.Run("click Poke", "show"));
		Assert.Contains("animation Cage/CageModel: active_0\n", p.Run("click TapToStart", "show"));
		RunUntil(p, GameController.gameState.askForContinue);
		p.Run("wait 12");
		// Set before returning to the menu. With this character, the cage model plays no
		// animation, but the idle sound still plays.
		PlayerData.currentCharacter = "Uran";
		shown = p.Run("click MainMenu", "wait 1", "show");
		Assert.DoesNotContain("animation Cage/CageModel", shown);
		Assert.Contains("audio Cage: opening_idle volume 1", shown);
		p.NoErrors();
	}

	[Fact]
	public void AQuestionDecidesTheContinue()
	{
		Play p = new Play();
		p.Run("wait 1", "click TapToStart");
		RunUntil(p, GameController.gameState.askForContinue);
		string shown = p.Run("wait 0.1", "show");
		QuestionContinueController page = Find<QuestionContinueController>("QuestionPage");
		Assert.Contains("label UI Root/AskForContinueView/QuestionPage/Question: " + page.currentQA.question + "\n", shown);
		Assert.Contains("label UI Root/AskForContinueView/QuestionPage/CountDown: 10\n", shown);
		foreach (MultipleChoiceController.Choice c in page.currentQA.choices)
			Assert.Contains("label UI Root/AskForContinueView/QuestionPage/Answers/QuestionBtn(Clone): " + c.text + "\n", shown);
		// The right answer is found by asking MultipleChoiceController, so the test does not
		// depend on which question the seed picks.
		string right = page.currentQA.choices.First(c => MultipleChoiceController.GetInstance().isAnswerCorrect(page.currentQA.ID, c.ID)).text;
		p.Run("click " + right);
		Assert.Equal(GameController.gameState.playing, GameController.GetCurrentGameState());

		RunUntil(p, GameController.gameState.askForContinue);
		p.Run("wait 0.1");
		string wrong = page.currentQA.choices.First(c => !MultipleChoiceController.GetInstance().isAnswerCorrect(page.currentQA.ID, c.ID)).text;
		p.Run("click " + wrong);
		Assert.Equal(GameController.gameState.missionReport, GameController.GetCurrentGameState());

		// With no answer given, the game is still asking after 9 s and has moved to the mission
		// report by 10.5 s. This brackets the 10-second countdown.
		p.Run("wait 1", "click MainMenu", "click TapToStart");
		RunUntil(p, GameController.gameState.askForContinue);
		p.Run("wait 9");
		Assert.Equal(GameController.gameState.askForContinue, GameController.GetCurrentGameState());
		p.Run("wait 1.5");
		Assert.Equal(GameController.gameState.missionReport, GameController.GetCurrentGameState());
		p.NoErrors();
	}

	[Fact]
	public void CountdownCountsWholeSecondsUntilStoppedOrDone()
	{
		Play p = new Play();
		MultipleChoiceController mc = MultipleChoiceController.GetInstance();
		// Three seconds make the updates easy to trace. The first value, 3, is reported as soon as
		// StartCoroutine runs. After 2.1 s the list is 3, 2, 1. One more second adds 0 and fires
		// completion with the question id.
		mc.countDownSeconds = 3;
		List<int> seconds = new List<int>();
		List<string> completed = new List<string>();
		Action<int> updated = seconds.Add;
		Action<string> done = completed.Add;
		MultipleChoiceController.OnCountDownUpdated += updated;
		MultipleChoiceController.OnCountDownCompleted += done;
		// The events are static, so the handlers are removed in finally. Otherwise they would stay
		// subscribed after this test even if an assertion fails.
		try {
			mc.StartCoroutine(mc.startCountDown("q01"));
			Assert.Equal(new[] { 3 }, seconds);
			p.Run("wait 2.1");
			Assert.Equal(new[] { 3, 2, 1 }, seconds);
			Assert.Empty(completed);
			p.Run("wait 1");
			Assert.Equal(new[] { 3, 2, 1, 0 }, seconds);
			Assert.Equal(new[] { "q01" }, completed);

			// Stopping after 1.1 s leaves only 3 and 2. Waiting 3 s more shows that no further
			// ticks arrive.
			seconds.Clear();
			mc.StartCoroutine(mc.startCountDown("q02"));
			p.Run("wait 1.1");
			mc.stopCountDown();
			p.Run("wait 3");
			Assert.Equal(new[] { 3, 2 }, seconds);

			// q04 starts 1.5 s into q03. After 5.5 s in all, q03's 3 seconds would have elapsed,
			// yet only q04 completes. So starting a countdown replaces the one that is running.
			mc.StartCoroutine(mc.startCountDown("q03"));
			p.Run("wait 1.5");
			mc.StartCoroutine(mc.startCountDown("q04"));
			p.Run("wait 4");
			Assert.Equal(new[] { "q01", "q04" }, completed);
		} finally {
			MultipleChoiceController.OnCountDownUpdated -= updated;
			MultipleChoiceController.OnCountDownCompleted -= done;
		}
		// For q01 the correct choice is "b". A question id it does not know gives false.
		Assert.True(mc.isAnswerCorrect("q01", "b"));
		Assert.False(mc.isAnswerCorrect("q01", "a"));
		Assert.False(mc.isAnswerCorrect("q99", "b"));
	}

	[Fact]
	public void UtilitiesDoTheirWork()
	{
		// Gives the utilities a fresh data folder without loading a scene.
		Engine.Reset(Play.NewData());
		TEA tea = new TEA();
		string cipher = tea.Encrypt("coins 1234", "device-1");
		// "coins 1234" is 10 bytes, which pads to two 8-byte blocks and so 32 hex digits.
		// TeaPadsToWholeBlocksAndNeedsItsKey shows the same block rule.
		Assert.Matches("^[0-9a-f]{32}$", cipher);
		Assert.Equal("coins 1234", tea.Decrypt(cipher, "device-1"));
		// The MD5 digest of the empty string, as hyphen-separated uppercase byte pairs in the form
		// BitConverter.ToString produces.
		Assert.Equal("D4-1D-8C-D9-8F-00-B2-04-E9-80-09-98-EC-F8-42-7E", new clsMd5().Encrypt(""));

		// The int 1 and the string "1" count as equal. Arrays of different length compare unequal.
		Assert.True(ArrayHelper.AreEqual(new object[] { 1, "a" }, new object[] { "1", "a" }));
		Assert.False(ArrayHelper.AreEqual(new object[] { 1, "a" }, new object[] { 1, "b" }));
		Assert.False(ArrayHelper.AreEqual(new object[] { 1 }, new object[] { 1, 1 }));
		// Growing the array pads it with zeros, and shrinking it cuts elements off the end.
		// RemoveElement takes an index: index 1 removes the value 2.
		Assert.Equal(new[] { 1, 2, 3, 0, 0 }, ArrayHelper.ReDimPreserve(new[] { 1, 2, 3 }, 5));
		Assert.Equal(new[] { 1, 2 }, ArrayHelper.ReDimPreserve(new[] { 1, 2, 3 }, 2));
		Assert.Equal(new[] { 1, 3, 4 }, ArrayHelper.RemoveElement(new[] { 1, 2, 3, 4 }, 1));

		EventSave save = new EventSave();
		save.event_id = 7;
		save.shownCount = 2;
		ESXMLSerializer.Serialize("event.xml", save);
		EventSave loaded = ESXMLSerializer.Deserialize<EventSave>("event.xml");
		Assert.Equal(7, loaded.event_id);
		Assert.Equal(2, loaded.shownCount);
		// A file that does not exist gives null rather than an exception.
		Assert.Null(ESXMLSerializer.Deserialize<EventSave>("missing.xml"));
		Assert.Equal("kitty", ESXMLSerializer.DeserializeText<EventUserData>("<EventUserData><user_name>kitty</user_name></EventUserData>").user_name);

		Rect r = ScreenHelper.screenRect(0.5f, 0.25f, 0.5f, 0.5f);
		// The fractions scale an 800x480 screen: 0.5 of 800 is 400 and 0.25 of 480 is 120.
		Assert.Equal(new[] { 400f, 120f, 400f, 240f }, new[] { r.x, r.y, r.width, r.height });

		EventData data = new EventData();
		data.eventConfigData.eventBannerDatas["English"] = new EventBannerData();
		data.eventConfigData.eventBannerDatas["English"].linkurl = "http://example.invalid/event";
		Assert.Equal("http://example.invalid/event", data.eventConfigData.eventBannerDatas["English"].linkurl);
	}

	[Theory]
	[InlineData("", "key", 0)]
	[InlineData("7", "key", 16)]
	[InlineData("12345678", "", 16)]
	[InlineData("123456789", "a-b-c", 32)]
	public void TeaPadsToWholeBlocksAndNeedsItsKey(string text, string key, int hexLength)
	{
		TEA tea = new TEA();
		string cipher = tea.Encrypt(text, key);
		Assert.Equal(hexLength, cipher.Length);
		Assert.Equal(text, tea.Decrypt(cipher, key));
		Assert.True(text.Length == 0 || tea.Decrypt(cipher, key + "x") != text);
		Assert.True(text.Length == 0 || tea.Encrypt(text, key + "x") != cipher);
	}

	[Fact]
	public void TestPoolHandsOutAndTakesBack()
	{
		// The TestPool scene's GUI prints the pool's maximum, in-use and free counts. Two GETs
		// move two items into use, and one REL returns one.
		Play p = new Play(scene: "TestPool");
		Assert.Contains("gui: MAX:10\ngui: USE:0\ngui: FRE:10\n", p.Run("show"));
		Assert.Contains("gui: MAX:10\ngui: USE:2\ngui: FRE:8\n", p.Run("gui GET", "gui GET", "show"));
		Vector3[] placed = Engine.AllGameObjects().Where(g => g.name == "PoolItem(Clone)" && g.activeSelf).Select(g => g.transform.position).ToArray();
		Assert.Equal(2, placed.Length);
		// Each item handed out is placed at y 0, with x and z within 5 of the origin but not at
		// the origin itself.
		Assert.All(placed, v => Assert.True(Math.Abs(v.x) <= 5f && v.y == 0f && Math.Abs(v.z) <= 5f && v != Vector3.zero));
		Assert.Contains("gui: MAX:10\ngui: USE:1\ngui: FRE:9\n", p.Run("gui REL", "show"));
	}

	[Fact]
	public void SmallBehavioursDoTheirPart()
	{
		Play p = new Play();
		// Losing focus stops time and pauses audio. Regaining it sets both back.
		p.Run("wait 1", "focus off");
		Assert.Equal(0f, Time.timeScale);
		Assert.True(AudioListener.pause);
		p.Run("focus on");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AudioListener.pause);

		Transform chaser = GameController.GetInstance().chaserController.transform;
		// Turns the chaser 90 degrees about y. After one step, the Shadow child's world rotation
		// is still (90, 0, 0) within 0.01, so the shadow does not follow the chaser's heading.
		chaser.eulerAngles = new Vector3(0f, 90f, 0f);
		p.Run("wait 0.1");
		Assert.True(Vector3.Distance(new Vector3(90f, 0f, 0f), chaser.Find("Shadow").eulerAngles) < 0.01f);

		p.Run("click Options");
		// The options view narrows the main camera to 36 degrees. It moves the model camera to one
		// of five x positions, and returning to the main menu restores 60 degrees.
		Assert.Equal(36f, Camera.main.fieldOfView);
		Assert.Contains(GameObject.Find("ModelCamera").transform.localPosition.x, new[] { 4423f, 4826f, 5190f, 5588f, 5986f });
		p.Run("click MainMenu", "wait 1");
		Assert.Equal(60f, Camera.main.fieldOfView);

		// Disabling the opening effect turns off emission in every child particle system. After 2
		// s the effect object has been destroyed.
		p.Run("click TapToStart", "wait 0.5", "send OpeningEffect(Clone) enable false");
		GameObject effect = GameObject.Find("OpeningEffect(Clone)");
		Assert.All(effect.GetComponentsInChildren<ParticleSystem>(), ps => Assert.False(ps.enableEmission));
		p.Run("wait 2");
		Assert.Null(GameObject.Find("OpeningEffect(Clone)"));

		// After the level load, InitController and Localization are still present but UI Root is
		// gone. In TestPool, submitting text prints a line with the "error:" prefix.
		Application.LoadLevel("TestPool");
		Assert.NotNull(GameObject.Find("InitController"));
		Assert.NotNull(GameObject.Find("Localization"));
		Assert.Null(GameObject.Find("UI Root"));
		Assert.Contains("error: changed text: hello\n", p.Run("wait 0.1", "submit Input hello"));
	}
}
