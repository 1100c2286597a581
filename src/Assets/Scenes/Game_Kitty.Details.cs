// The scene Game_Kitty, details: fonts and atlases, the music and the cage, continue by question and the small
// behaviours beside the game.
using UnityEngine;
using System.Collections.Generic;

public static partial class Game_Kitty
{
	/// <summary>
	/// Steps read each other's results: Fonts fills _fonts before Question sets the countdown font,
	/// and Art runs last so it reaches every widget the other steps made. _views,
	/// _gc.chaserController and _gc.p_openingEffect must already be set.
	/// </summary>
	static partial void DetailsScene()
	{
		Fonts();
		Music();
		Cage();
		Question();
		SmallBehaviours();
		// Art fills only a null font or atlas, so a font set earlier (the countdown's _fonts[1])
		// stays.
		Art();
	}

	// NGUI art: every widget draws with the game's atlas and font; a reference font per size points at the
	// dynamic font in use, which DynamicFontChanger swaps for the Chinese/Japanese one.
	static UIFont[] _fonts;
	static UIAtlas _atlas;

	static void Fonts()
	{
		_atlas = Prefab("UI_Atlas").AddComponent<UIAtlas>();
		// Index layout used below: 0 and 1 are the 64 and 128 reference fonts, 2 and 3 their
		// dynamic fonts, 4 and 5 the Chinese ones.
		UIFont[] fonts = _fonts = new UIFont[6];
		string[] names = { "Kitty_64", "Kitty_128", "Arial_64Kitty_64_Dynamic", "Arial_64Kitty_128_Dynamic", "Chinese_64", "Chinese_128" };
		for (int i = 0; i < fonts.Length; i++)
			fonts[i] = Prefab(names[i]).AddComponent<UIFont>();
		// Reference fonts point at the dynamic ones, so widgets drawn with fonts[0] or fonts[1]
		// follow whatever the changer swaps in.
		fonts[0].replacement = fonts[2];
		fonts[1].replacement = fonts[3];

		Label(_views[UIViewType.Title], "TapToStartLabel", "").gameObject.AddComponent<UILocalizeWithFont>().key = "TapToStart";
		Label(_views[UIViewType.MissionReport], "MissionReportTitle", "").gameObject.AddComponent<UILocalizeWithFont>().key = "MissionReport";

		DynamicFontChanger changer = Localization.instance.gameObject.AddComponent<DynamicFontChanger>();
		changer.replacefonts_64 = new UIFont[] { fonts[0] };
		changer.replacefonts_128 = new UIFont[] { fonts[1] };
		changer.Arial_64Kitty_64_DynamicReplacement = new UIFont[] { fonts[2] };
		changer.Arial_64Kitty_128_DynamicReplacement = new UIFont[] { fonts[3] };
		changer.chineseFontReplacement_64 = fonts[4];
		changer.chineseFontReplacement_128 = fonts[5];
		LocalizedFontSettings settings = changer.gameObject.AddComponent<LocalizedFontSettings>();
		settings.fonts = new List<UILocalizedFont> { LocalizedFont("English", fonts[0]), LocalizedFont("Japanese", fonts[4]) };

		// Maps the standard atlas and 64 font to the HD atlas and 128 font.
		ChangeUIAtlas change = Object(null, "ChangeUIAtlas").AddComponent<ChangeUIAtlas>();
		change.atlasClass.from = _atlas;
		change.atlasClass.to = Prefab("UI_Atlas_HD").AddComponent<UIAtlas>();
		change.fontClass.from = fonts[0];
		change.fontClass.to = fonts[1];
	}

	static UILocalizedFont LocalizedFont(string language, UIFont font)
	{
		UILocalizedFont f = new UILocalizedFont();
		f.language = language;
		f.font = font;
		return f;
	}

	// The music plays from the GameController's looping source.
	static void Music()
	{
		_gc.audio.loop = true;
		AudioController audio = _gc.gameObject.AddComponent<AudioController>();
		audio.titleMusic = "bgm_title";
		audio.charShopMusic = "bgm_charShop";
		audio.setPitchContinuously = true;
	}

	// The cage the runner waits in at the main menu: its model's animation and its own sounds.
	static void Cage()
	{
		GameObject cage = Object(null, "Cage");
		cage.AddComponent<AudioSource>();
		CageController c = cage.AddComponent<CageController>();
		c.ani = Object(cage, "CageModel").AddComponent<Animation>();
		c.ani.wrapMode = WrapMode.Loop;
		c.ac_opening_standBy_player = "opening_idle_player";
		c.ac_opening_standBy_alternate = new string[] { "opening_idle_1", "opening_idle_2" };
		c.ani_opening_standBy_alternate = new string[] { "standby_1", "standby_2" };
	}

	// The question page on the continue screen: the question, the countdown and a grid of answer buttons.
	static void Question()
	{
		GameObject view = _views[UIViewType.AskForContinue];
		QuestionContinueController q = Object(view, "QuestionPage").AddComponent<QuestionContinueController>();
		q.gameController = _gc;
		q.uiLabel_question = Label(q.gameObject, "Question", "");
		q.uiLabel_CountDown = Label(q.gameObject, "CountDown", "");
		// An explicit font, so Art leaves this label alone.
		q.uiLabel_CountDown.font = _fonts[1];
		q.uiGrid_Ans = Object(q.gameObject, "Answers").AddComponent<UIGrid>();
		q.go_btn = Prefab("QuestionBtn");
		QuestionBtn btn = q.go_btn.AddComponent<QuestionBtn>();
		btn.questionContinueController = q;
		btn.uiLabel_ans = q.go_btn.AddComponent<UILabel>();
		Object(null, "MultipleChoiceController").AddComponent<MultipleChoiceController>().questionContinueController = q;
	}

	static void SmallBehaviours()
	{
		// GameObject.Find returns null when no active "InitController" exists, and AddComponent
		// then throws.
		GameObject.Find("InitController").AddComponent<DontDestroyOnLoad>();
		Localization.instance.gameObject.AddComponent<DontDestroy>();
		Object(_gc.chaserController.gameObject, "Shadow").AddComponent<LockRotation>().targetRotation = new Vector3(90f, 0f, 0f);

		GameObject effect = _gc.p_openingEffect;
		// Moved out of the Playing view and under _prefabs.
		effect.transform.parent = _prefabs.transform;
		effect.AddComponent<DestroyAfter>().lifeTime = 2f;
		effect.AddComponent<EffectParticle>().particleSystems = new ParticleSystem[] {
			Object(effect, "Sparks").AddComponent<ParticleSystem>(), Object(effect, "Stars").AddComponent<ParticleSystem>() };

		GameObject modelCamera = Object(null, "ModelCamera");
		SetRandomCharacters random = _views[UIViewType.Options].AddComponent<SetRandomCharacters>();
		random.modelCamera = modelCamera.AddComponent<Camera>();
		random.mainCamera = Camera.main;
	}

	// Every label and sprite of the scene and its prefabs without a font or atlas of its own gets the game's.
	static void Art()
	{
		// FindObjectsOfType returns only active objects, so the inactive prefabs are added through
		// GetComponentsInChildren(true). A widget found twice is harmless, because the second pass
		// sees its font or atlas already set.
		List<UIWidget> widgets = new List<UIWidget>((UIWidget[])UnityEngine.Object.FindObjectsOfType(typeof(UIWidget)));
		widgets.AddRange(_prefabs.GetComponentsInChildren<UIWidget>(true));
		foreach (UIWidget w in widgets) {
			if (w is UILabel && ((UILabel)w).font == null)
				((UILabel)w).font = _fonts[0];
			if (w is UISprite && ((UISprite)w).atlas == null)
				((UISprite)w).atlas = _atlas;
		}
	}
}
