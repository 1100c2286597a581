// The scene Game_Kitty, the road: its themes and tiles, coins, bombs, power-ups and the characters.
using UnityEngine;
using System.Collections.Generic;

public static partial class Game_Kitty
{
	static GameObject _ahead1000;
	static GameObject _ahead2500;
	static GameObject _resurrect;

	// The run's part of the screens: the consumable buttons come and go as GameController says, the power-up
	// icons blink near their end, and the star upgrade effects.
	static partial void RunScene()
	{
		// Transform.Find searches only this view's direct children by name. It returns null when
		// no button has that name, so the .gameObject call in Consumable stops the scene build at
		// that point.
		Transform playing = _views[UIViewType.Playing].transform;
		_ahead1000 = Consumable(playing, "boost1000");
		_ahead2500 = Consumable(playing, "boost2500");
		_resurrect = Consumable(playing, "resurrect");
		// The lambdas read the static fields when GameController raises each event, so they switch
		// exactly the buttons stored just above.
		GameController.OnAhead1000Visible += v => _ahead1000.SetActive(v);
		GameController.OnAhead2500Visible += v => _ahead2500.SetActive(v);
		GameController.OnResurrectVisible += v => _resurrect.SetActive(v);

		// The three power-up tweens share one setup. PingPong runs from the tween's own start
		// colour to the reddish colour and back, each leg taking 0.25 s, so one full blink lasts
		// 0.5 s.
		foreach (TweenColor t in new TweenColor[] { _gc.tc_Magnet, _gc.tc_Invis, _gc.tc_Boost }) {
			t.style = UITweener.Style.PingPong;
			t.to = new Color(1f, 0.3f, 0.3f, 1f);
			t.duration = 0.25f;
		}
		// The array has four slots, but the loop fills only 1 to 3, so slot 0 stays null. Index i
		// is the star count: for i = 2 the effect is "effect_starUpgrade2" drawing sprite "star2",
		// and it removes itself after 1 s.
		_gc.go_StarUpgradeEff = new GameObject[4];
		for (int i = 1; i < 4; i++) {
			_gc.go_StarUpgradeEff[i] = Sprite(_prefabs, "effect_starUpgrade" + i, "star" + i).gameObject;
			_gc.go_StarUpgradeEff[i].AddComponent<DestroyAfter>().lifeTime = 1f;
		}
	}

	// A consumable's button (made with the Playing view) gets its icon and waits hidden until the run offers it.
	static GameObject Consumable(Transform view, string name)
	{
		GameObject b = view.Find(name).gameObject;
		Sprite(b, "Icon", "UI_icon_" + name);
		b.SetActive(false);
		return b;
	}

	/// <summary>
	/// Each name t fills two CoinsController fields, coinTile_t and coinTile_t_2, by reflection.
	/// GetField returns null for a name with no public field of that spelling, and SetValue on it
	/// throws.
	/// </summary>
	static readonly string[] _coinTiles = { "Switch", "I", "I_Half", "I_Half_Front", "I_Half_Rear", "I_Half_Both", "I_Half_Wide", "I_Broken", "I_Jump", "I_JumpDuck", "I_Duck", "L", "T" };
	/// <summary>
	/// For each theme, name t becomes the prefab "&lt;theme&gt;_tile_&lt;t&gt;" and is stored in
	/// the RoadTheme field tile_&lt;t&gt;, again looked up by reflection.
	/// </summary>
	static readonly string[] _tiles = { "Opening", "Tunnel", "I", "I_Jump", "I_Duck", "I_JumpDuck", "I_Broken", "I_Switch", "I_Half", "I_Half_Front", "I_Half_Rear", "I_Half_Both", "I_Half_Wide", "L", "T" };

	static void Road()
	{
		GameObject road = Object(null, "RoadController");
		RoadController rc = road.AddComponent<RoadController>();
		rc.gameController = _gc;
		rc.tileTunnelInterior = Prefab("tile_TunnelInterior");
		// The themes' indexes follow their order in the list: City is 0 and Space is 1.
		rc.roadThemes = new List<RoadTheme> { Theme("City", 0, "bgm_city", new Color(0.4f, 0.6f, 0.9f, 1f)), Theme("Space", 1, "bgm_space", new Color(0.05f, 0.05f, 0.2f, 1f)) };

		CoinsController coins = Object(null, "CoinsController").AddComponent<CoinsController>();
		coins.gameController = _gc;
		coins.poolInstanceCount = 6;
		coins.effect_coin = Prefab("effect_coin");
		coins.gameObject.AddComponent<AudioSource>();
		// For t = "I", the fields coinTile_I and coinTile_I_2 receive the prefabs of the same
		// names. The 13 names give 26 coin tiles in all.
		foreach (string t in _coinTiles) {
			typeof(CoinsController).GetField("coinTile_" + t).SetValue(coins, CoinTile("coinTile_" + t));
			typeof(CoinsController).GetField("coinTile_" + t + "_2").SetValue(coins, CoinTile("coinTile_" + t + "_2"));
		}

		BombsController bombs = Object(null, "BombsController").AddComponent<BombsController>();
		bombs.bombPrefab = Prefab("bomb");
		PowerupsController powerups = Object(null, "PowerupsController").AddComponent<PowerupsController>();
		powerups.magnetPrefab = Prefab("pu_magnet");
		powerups.invisiblePrefab = Prefab("pu_invisible");
		powerups.shortInvisiblePrefab = Prefab("pu_shortInvisible");
		powerups.boostPrefab = Prefab("pu_boost");
		powerups.megaCoinPrefab = Prefab("pu_megaCoin");
		powerups.staminaPrefab = Prefab("pu_stamina");

		GameObject tutorial = Object(null, "RoadTutorialController");
		RoadTutorialController rtc = tutorial.AddComponent<RoadTutorialController>();
		rtc.hintRoot = Object(tutorial, "TutorialHint");
		rtc.hintLabel = Object(rtc.hintRoot, "TutorialHintLabel").AddComponent<UILabel>();

		GameObject input = Object(null, "InputController");
		InputController ic = input.AddComponent<InputController>();
		ic.go_gamePad = Object(input, "GamePad");
		// One InputBtn is made per InputBtnType value. It is named after the value and knows its
		// controller, so adding an enum value adds a button.
		foreach (InputBtnType t in System.Enum.GetValues(typeof(InputBtnType))) {
			InputBtn b = Object(ic.go_gamePad, t.ToString()).AddComponent<InputBtn>();
			b.inputController = ic;
			b.inputBtnType = t;
		}

		ChaserController chaser = Object(null, "Chaser").AddComponent<ChaserController>();
		chaser.gameObject.AddComponent<Animation>();
		// SmallBehaviours in DetailsScene reads _gc.chaserController to hang the Shadow under it,
		// so this assignment must run before that.
		_gc.chaserController = chaser;
	}

	static RoadTheme Theme(string name, int index, string bgm, Color background)
	{
		RoadTheme theme = new RoadTheme();
		theme.themeName = name;
		theme.themeIndex = index;
		theme.BGM = bgm;
		theme.backGroundColor = background;
		theme.tileTunnelInterior = Prefab(name + "_tile_TunnelInterior");
		// Only the I_Switch tile gets a CellCollider. Every other tile is stored as its prefab is.
		foreach (string t in _tiles) {
			GameObject tile = Prefab(name + "_tile_" + t);
			if (t == "I_Switch")
				tile.AddComponent<CellCollider>();
			typeof(RoadTheme).GetField("tile_" + t).SetValue(theme, tile);
		}
		// Each theme gets exactly one arch and one decoration, named after the theme.
		theme.arches = new GameObject[] { Prefab(name + "_arch") };
		theme.decos = new GameObject[] { Prefab(name + "_deco") };
		return theme;
	}

	// A coin tile: ONE, TWO and THREE sets of coins, re-armed by its CoinSetController.
	static GameObject CoinTile(string name)
	{
		GameObject tile = Prefab(name);
		tile.AddComponent<CoinSetController>();
		// The values and sets arrays are parallel: set s holds three coins worth values[s].
		CoinController.CoinValue[] values = { CoinController.CoinValue.One, CoinController.CoinValue.Two, CoinController.CoinValue.Three };
		string[] sets = { "ONE", "TWO", "THREE" };
		for (int s = 0; s < 3; s++) {
			GameObject set = Object(tile, sets[s]);
			for (int i = 0; i < 3; i++) {
				GameObject coin = Object(set, "coin");
				// The three coins of a set stand in a line along z at -2, 0 and 2, half a unit up,
				// so each tile carries nine coins.
				coin.transform.localPosition = new Vector3(0f, 0.5f, -2f + 2f * i);
				coin.AddComponent<CoinController>().coinValue = values[s];
			}
		}
		return tile;
	}

	static void Characters()
	{
		string[] names = { "AstroBoy", "Atom2", "Atom3", "Uran" };
		_gc.characters = new GameObject[names.Length];
		for (int i = 0; i < names.Length; i++) {
			GameObject c = Prefab(names[i]);
			c.AddComponent<Animation>();
			c.AddComponent<AudioSource>();
			PlayerController pc = c.AddComponent<PlayerController>();
			pc.playerCharacter = names[i];
			pc.clipStandby = Clip("standby_0");
			pc.clipsRun = new AnimationClip[] { Clip("run_0") };
			pc.clipJump = Clip("jump");
			pc.clipDuck = Clip("duck");
			pc.clipStumble = Clip("stumble");
			pc.clipDeath = Clip("death");
			pc.helmet = Object(c, "helmet");
			pc.shield = Object(c, "shield");
			pc.boots = Object(c, "boots");
			pc.wings = Object(c, "wings");
			// Only Uran gets a skill. The other three keep whatever default PlayerController
			// gives.
			if (names[i] == "Uran")
				pc.skill = PlayerSkill.Magnet;
			_gc.characters[i] = c;
		}
	}

	static AnimationClip Clip(string name)
	{
		// The clip carries only its name and no curves.
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		return clip;
	}
}
