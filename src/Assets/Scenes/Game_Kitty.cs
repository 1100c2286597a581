// The scene Game_Kitty as project code: the objects, components and inspector values the game's classes expect.
// Prefabs and art are blank placeholders: empty GameObjects named after what they stand for.
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

public static partial class Game_Kitty
{
	static GameObject _prefabs;
	static GameController _gc;

	// Called by the player (Application.LoadLevel) while the engine holds Awake back until the whole scene is set.
	public static void Load()
	{
		Object(null, "InitController").AddComponent<InitController>();
		Object(null, "GlobalSettings").AddComponent<GlobalSettings>();
		_prefabs = Object(null, "Prefabs");
		// Deactivated before any prefab is parented under it, so every child of Prefabs stays
		// inactive and gets no Awake or Update.
		_prefabs.SetActive(false);

		Localization localization = Object(null, "Localization").AddComponent<Localization>();
		localization.startingLanguage = "English";
		GameCharSceneSetting setting = Object(null, "GameCharSceneSetting").AddComponent<GameCharSceneSetting>();
		setting.localization = localization;
		setting.GameCharSceneInfoList.Add(SceneInfo());
		// The prices were filled in the editor with the setting's own "Add Default Values" menu.
		typeof(GameCharSceneSetting).GetMethod("addDefaultValues", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(setting, null);
		DevicesLanguageChecking languageChecking = Object(null, "DevicesLanguageChecking").AddComponent<DevicesLanguageChecking>();
		languageChecking.localization = localization;

		GameObject camera = Object(null, "Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();

		GameObject gcObject = Object(null, "GameController");
		_gc = gcObject.AddComponent<GameController>();
		gcObject.AddComponent<AudioSource>();
		_gc.gameController = _gc;
		_gc.checkEnergy = true;
		_gc.checkStamina = true;
		_gc.hasResumeCountdown = true;
		// Read side by side with comboBonusRequirement. Index 2 pairs requirement 40 with bonus
		// 250, so both arrays keep four entries.
		_gc.comboGetBonusScore = new int[] { 0, 100, 250, 500 };
		_gc.comboBonusRequirement = new int[] { 0, 20, 40, 80 };
		_gc.floor = Object(gcObject, "Floor");
		_gc.ui_GAME_Camera = Object(gcObject, "UI Camera").AddComponent<Camera>();

		// All parts finish before any Awake runs, so components can find objects from any part in
		// their Awake.
		Road();
		Characters();
		Ui();
		Services();
		RunScene();
		ScreensScene();
		StoreScene();
		MissionsScene();
		SocialScene();
		DetailsScene();
	}

	// Each further part of the scene, in its own file (Game_Kitty.<Part>.cs).
	static partial void RunScene();
	static partial void ScreensScene();
	static partial void StoreScene();
	static partial void MissionsScene();
	static partial void SocialScene();
	static partial void DetailsScene();

	// The one GameCharSceneInfo, keyed by the AppConfig's bundle id.
	static GameCharSceneInfo SceneInfo()
	{
		GameCharSceneInfo info = new GameCharSceneInfo();
		// The info takes the bundle id of whichever app config is current when the scene is built.
		info.bundleID = AppConfigController.GetCurrentAppConfig().bundleID;
		info.gameSeries = GameSeries.AstroBoy_Run;
		info.gameControlType = GameControlType.Swipe;
		info.ownedChar = "AstroBoy";
		info.scoreLeaderboardID = "score";
		info.distanceLeaderboardID = "distance";
		info.canContinue = true;
		info.language = new TextAsset[] { Language("English"), Language("Japanese") };
		info.charPricing = new List<CharPricingInfo> {
			Pricing("AstroBoy", CurrencyType.Coin, 0, null),
			Pricing("Atom2", CurrencyType.Coin, 20000, null),
			Pricing("Atom3", CurrencyType.Gem, 30, null),
			Pricing("Uran", CurrencyType.IAP, 0, "Puppy_6")
		};
		MissionsInfo(info);
		return info;
	}

	static CharPricingInfo Pricing(string character, CurrencyType currency, int price, string productId)
	{
		CharPricingInfo p = new CharPricingInfo();
		p.charType = character;
		p.currencyType = currency;
		p.price = price;
		// An empty array, never null, for every character.
		p.upgradeMappings = new UpgradeMapping[0];
		// Only IAP characters get a product id. iapIndex is that id with a prefix, e.g. "Puppy_6"
		// gives "character.Puppy_6".
		if (productId != null) {
			p.productId = productId;
			p.iapIndex = "character." + productId;
		}
		return p;
	}

	// A language file (key = value lines) shipped beside the code in Assets/Languages.
	static TextAsset Language(string name)
	{
		// If no resource has this name, the stream is null and the StreamReader constructor
		// throws.
		using (Stream s = typeof(Game_Kitty).Assembly.GetManifestResourceStream("Languages." + name + ".txt"))
		using (StreamReader r = new StreamReader(s)) {
			TextAsset t = new TextAsset(r.ReadToEnd());
			// The asset is named after the language, e.g. "English", the same string as
			// startingLanguage.
			t.name = name;
			return t;
		}
	}

	static GameObject Object(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		// A null parent leaves the object at the scene root.
		if (parent != null)
			go.transform.parent = parent.transform;
		return go;
	}

	// A blank prefab: kept under the inactive holder, so it never wakes; Instantiate makes live copies.
	static GameObject Prefab(string name)
	{
		return Object(_prefabs, name);
	}
}
