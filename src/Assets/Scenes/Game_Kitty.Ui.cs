// The scene Game_Kitty: the NGUI screens. A view per UIViewType, each a UIViewComponent with an
// opening and a closing tween; buttons are named after the GuiEventType they send or the method they call.
using UnityEngine;
using System.Collections.Generic;
using E = GuiEvents.GuiEventType;

public static partial class Game_Kitty
{
	static GameObject _uiRoot;
	static GameObject _videoScreen;
	static MenuController _menu;
	/// <summary>
	/// Maps each UIViewType to its view object; View stores by indexer, so a second view of the
	/// same type replaces the entry while both objects stay under the root, and Ui clears it first
	/// so a new load starts empty.
	/// </summary>
	static readonly Dictionary<UIViewType, GameObject> _views = new Dictionary<UIViewType, GameObject>();

	/// <summary>
	/// Builds every screen under "UI Root". The video screen comes first because each button reads
	/// _videoScreen, and the IAP back button takes its children. It also writes into _gc, so Load
	/// must create the GameController first.
	/// </summary>
	static void Ui()
	{
		_views.Clear();
		_uiRoot = Object(null, "UI Root");
		_menu = _uiRoot.AddComponent<MenuController>();

		_videoScreen = Object(_uiRoot, "VideoScreen");
		// Both video buttons send ToPreviousState. ShowVideoButton becomes child 0 and
		// NoVideoButton child 1, the order the IAP back button's GetChild calls depend on.
		Button(_videoScreen, E.ToPreviousState, "ShowVideoButton");
		_gc.guiEventVideoSet = Button(_videoScreen, E.ToPreviousState, "NoVideoButton");
		_menu.ui_VIDEO = _videoScreen;

		GameObject popup = Object(_uiRoot, "PopUp");
		_menu.ui_POPUP = popup;
		_menu.ui_POPUP_label = Label(popup, "PopUpLabel", "");
		// The close button's thisButtonObj is the popup itself, so a click deactivates the whole
		// popup rather than just the button.
		_gc.UIPopUpbtn = Object(popup, "PopUpClose").AddComponent<PopUpBtn>();
		_gc.UIPopUpbtn.thisButtonObj = popup;

		GameObject ratePopup = Object(_uiRoot, "RatePopUp");
		_menu.ui_RATEPOPUP = ratePopup;
		_menu.ui_RATEPOPUP_label = Label(ratePopup, "RatePopUpLabel", "");
		// One button per RateBtnType value, named after it: OpenMarket, RemindLater and
		// DontAskAgain. A new enum value gets a button here with no other change.
		foreach (RatePopUpBtn.RateBtnType t in System.Enum.GetValues(typeof(RatePopUpBtn.RateBtnType))) {
			RatePopUpBtn b = Object(ratePopup, t.ToString()).AddComponent<RatePopUpBtn>();
			b.rateBtnType = t;
			b.thisButtonObj = ratePopup;
		}

		// Each listed event becomes a child button named after it, e.g. E.Store gives "Store"
		// under "TitleView".
		GameObject title = View(UIViewType.Title, E.TapToStart, E.Store, E.Options, E.CharacterStore, E.Mission, E.LeaderBoard, E.Ranking, E.FBRanking,
			E.DailyBonus, E.Privacy, E.LikeFacebook, E.Referral, E.IAP, E.Poke, E.AddEnergy);
		title.AddComponent<VersionNum>().uiLabel_VersionNum = Label(title, "VersionNum", "");
		Object(title, "Update").AddComponent<UpdateBtn>();
		View(UIViewType.Splash);
		View(UIViewType.Update, E.RemoveView);
		View(UIViewType.AddEnergy, E.RemoveView);
		GameObject iap = View(UIViewType.IAP);
		// Built by hand rather than through Button, since BackButtonVideo also needs the view it
		// closes, both video buttons and the menu controller.
		BackButtonVideo back = Object(iap, "IAPPop").AddComponent<BackButtonVideo>();
		back.gameObject.AddComponent<AudioSource>();
		back.guiEventType = E.IAPPop;
		back.thisUIItem = iap;
		// Child 0 is ShowVideoButton and child 1 is NoVideoButton. Swapping their creation order
		// swaps these two fields.
		back.thisUIItemButton1 = _videoScreen.transform.GetChild(0).gameObject;
		back.thisUIItemButton2 = _videoScreen.transform.GetChild(1).gameObject;
		back._menuController = _menu;
		_gc.backButtonVideo = back;
		View(UIViewType.NotEnoughCoins, E.RemoveView, E.IAPPopup);
		View(UIViewType.NotEnoughGems, E.RemoveView, E.IAPPopup);
		View(UIViewType.MissionClear);
		View(UIViewType.Referral, E.RemoveView);
		View(UIViewType.Referral_friend, E.RemoveView);
		View(UIViewType.Referral_success, E.RemoveView);
		View(UIViewType.Opening);
		GameObject playing = View(UIViewType.Playing, E.Pause);
		Playing(playing);
		View(UIViewType.ResumeCountDown);
		View(UIViewType.PauseMenu, E.Resume, E.MainMenu, E.Restart);
		View(UIViewType.Options, E.MainMenu, E.Stats);
		View(UIViewType.Missions, E.MainMenu);
		View(UIViewType.Store, E.MainMenu, E.IAP);
		View(UIViewType.MissionReport, E.Restart, E.MainMenu, E.GameOver);
		GameObject gameOver = View(UIViewType.GameOver, E.Restart, E.BackMenuFromGameOver, E.PostScoreFB, E.IAP);
		_gc.gameoverDeathReason = Label(gameOver, "DeathReason", "");
		_gc.gameOverDeathPic = Sprite(gameOver, "DeathPic", "");
		View(UIViewType.Stats, E.Options);
		View(UIViewType.CharacterStore, E.BackMenuFromCharacterStore, E.CharStoreToStart, E.IAP);
		View(UIViewType.Leaderboard, E.MainMenu);
		View(UIViewType.FacebookList, E.MainMenu);
		View(UIViewType.DailyBonus, E.MainMenu);
		View(UIViewType.AskForContinue, E.Continue, E.MissionReport);
	}

	// The run's heads-up display: power-up icons, the combo label, the flying coins and the consumables.
	static void Playing(GameObject view)
	{
		// Each power-up icon gets a TweenColor, which _gc keeps beside the sprite.
		_gc.puMagnet = Sprite(view, "puMagnet", "pu_magnet");
		_gc.puInvis = Sprite(view, "puInvis", "pu_invis");
		_gc.puBoost = Sprite(view, "puBoost", "pu_boost");
		_gc.tc_Magnet = _gc.puMagnet.gameObject.AddComponent<TweenColor>();
		_gc.tc_Invis = _gc.puInvis.gameObject.AddComponent<TweenColor>();
		_gc.tc_Boost = _gc.puBoost.gameObject.AddComponent<TweenColor>();
		GameObject combo = Object(view, "ComboScoreAdd");
		_gc.uiLabel_ComboSoreAdd = combo.AddComponent<UILabel>();
		_gc.tc_ComboScoreAdd = combo.AddComponent<TweenColor>();
		_gc.tt_ComboScoreAdd = combo.AddComponent<TweenTransform>();
		_gc.ts_ComboScoreAdd = combo.AddComponent<TweenScale>();
		_gc.uibt_ComboScoreAdd = combo.AddComponent<UIButtonTween>();
		_gc.uibt_ComboScoreAdd.tweenTarget = combo;
		_gc.tran_StarUpgrade = Object(view, "StarUpgrade").transform;
		_gc.ps_SliderBarStar = Object(view, "SliderBarStar").AddComponent<ParticleSystem>();
		_gc.ps_SliderBarStarLayout = Object(view, "SliderBarStarLayout").AddComponent<ParticleSystem>();
		_gc.flyOffPos = Object(view, "FlyOffPos").transform;
		// Five coins, FlyOffCoin0 to FlyOffCoin4, are appended to three lists in step, so index i
		// in flyOffCoins, flyOffCoinsTweenColor and flyOffCoinsButtonTween is the same coin.
		for (int i = 0; i < 5; i++) {
			UISprite coin = Sprite(view, "FlyOffCoin" + i, "coin");
			_gc.flyOffCoins.Add(coin);
			_gc.flyOffCoinsTweenColor.Add(coin.gameObject.AddComponent<TweenColor>());
			UIButtonTween bt = coin.gameObject.AddComponent<UIButtonTween>();
			bt.tweenTarget = coin.gameObject;
			_gc.flyOffCoinsButtonTween.Add(bt);
		}
		_gc.missionButton = Object(view, "MissionButton");
		_gc.p_openingEffect = Object(view, "OpeningEffect");
		// Each button's functionName equals its object name, so clicking "resurrect" sends the
		// message resurrect to the GameController object.
		foreach (string m in new string[] { "boost1000", "boost2500", "resurrect" }) {
			UIButtonMessage b = Object(view, m).AddComponent<UIButtonMessage>();
			b.target = _gc.gameObject;
			b.functionName = m;
		}
	}

	/// <summary>
	/// Creates "&lt;type&gt;View", e.g. UIViewType.Pause gives "PauseView", with two scale tweens.
	/// The opening tween grows 0 to 1 in 0.25 s and the closing one shrinks 1 to 0. Both start
	/// disabled so neither runs by itself when the scene wakes.
	/// </summary>
	static GameObject View(UIViewType type, params E[] buttons)
	{
		GameObject view = Object(_uiRoot, type.ToString() + "View");
		UIViewComponent c = view.AddComponent<UIViewComponent>();
		// The view registers under its own type only.
		c.belongsView.Add(type);
		TweenScale on = view.AddComponent<TweenScale>();
		on.from = Vector3.zero;
		on.to = Vector3.one;
		on.duration = 0.25f;
		on.enabled = false;
		TweenScale off = view.AddComponent<TweenScale>();
		off.from = Vector3.one;
		off.to = Vector3.zero;
		off.duration = 0.25f;
		off.enabled = false;
		c.onTweens = new TweenPlayer[] { new TweenPlayer { tween = on } };
		c.offTweens = new TweenPlayer[] { new TweenPlayer { tween = off } };
		foreach (E e in buttons)
			Button(view, e, null);
		_views[type] = view;
		return view;
	}

	/// <summary>
	/// A null name falls back to the event's name. The button keeps whatever _videoScreen holds at
	/// this moment, so any button made before it is set would hold null.
	/// </summary>
	static GuiEventVideoSet Button(GameObject parent, E type, string name)
	{
		GameObject b = Object(parent, name ?? type.ToString());
		b.AddComponent<AudioSource>();
		GuiEventVideoSet v = b.AddComponent<GuiEventVideoSet>();
		v.guiEventType = type;
		v.VideoScreen = _videoScreen;
		return v;
	}

	static UILabel Label(GameObject parent, string name, string text)
	{
		UILabel l = Object(parent, name).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	/// <summary>
	/// Sets only the sprite name; Playing passes real names, while the death picture gets an empty
	/// one.
	/// </summary>
	static UISprite Sprite(GameObject parent, string name, string spriteName)
	{
		UISprite s = Object(parent, name).AddComponent<UISprite>();
		s.spriteName = spriteName;
		return s;
	}
}
