// Stand-in for the Unity player: loads a scene, runs frames at 30 per second of game time and carries out the
// player's commands (the same interpreter drives the tests in process).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class GamePlayer
{
	public const float FrameTime = 1f / 30f;
	private readonly TextWriter _out;
	private readonly string[] _popUps = new string[2];

	public bool Quit { get; private set; }

	public GamePlayer(TextWriter output)
	{
		_out = output;
	}

	public void Start(string scene, int seed, string dataFolder)
	{
		// The phone's runtime wrote a plain space before AM/PM; ICU's narrow no-break space would not survive the
		// ASCII save encryption of the dates the game keeps (DateTime.Now.ToString(), read back with DateTime.Parse).
		CultureInfo culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
		culture.DateTimeFormat.LongTimePattern = culture.DateTimeFormat.LongTimePattern.Replace('\u202F', ' ');
		culture.DateTimeFormat.ShortTimePattern = culture.DateTimeFormat.ShortTimePattern.Replace('\u202F', ' ');
		CultureInfo.CurrentCulture = culture;
		Engine.Reset(dataFolder);
		ClearStaticEvents();
		Muneris.Muneris.ResetStandIn();
		EtceteraAndroid.ResetStandIn();
		PlayGameServices.ResetStandIn();
		GameCircle.ResetStandIn();
		Engine.Seed(seed);
		Engine.Output = Print;
		Engine.SceneLoader = LoadScene;
		Application.LoadLevel(scene);
		Step(1);
	}

	// A start is a new process for the game: its static events keep no handlers of an earlier scene's objects.
	static void ClearStaticEvents()
	{
		foreach (Type t in typeof(GameController).Assembly.GetTypes().Concat(typeof(Engine).Assembly.GetTypes()))
			if (!t.ContainsGenericParameters)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					if (typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsInitOnly)
						f.SetValue(null, null);
	}

	void Print(string line)
	{
		_out.WriteLine(line);
		_out.Flush();
	}

	void LoadScene(string scene)
	{
		// A scene here is a type in the game's assembly with that name and a public static Load
		// method, and the first such type found is used, unlike Unity, which loads a scene built
		// into the player.
		Type t = typeof(GameController).Assembly.GetTypes().FirstOrDefault(x => x.Name == scene && x.GetMethod("Load", BindingFlags.Public | BindingFlags.Static) != null);
		if (t == null) {
			Print("error: no scene " + scene);
			Quit = true;
			return;
		}
		t.GetMethod("Load", BindingFlags.Public | BindingFlags.Static).Invoke(null, null);
	}

	public void Step(int frames)
	{
		// Each frame advances game time by the fixed FrameTime of 1/30 s, unlike the Unity player,
		// whose frame time follows the real frame rate; a command of "wait 1" therefore runs 30
		// frames.
		for (int i = 0; i < frames && !Quit; i++) {
			Engine.Step(FrameTime);
			WatchPopUps();
			if (Engine.QuitRequested) Quit = true;
		}
	}

	// Prints each message or rating popup as it opens (or shows a new text), as a person would see it.
	void WatchPopUps()
	{
		MenuController mc = MenuController.GetInstance();
		if (mc == null) return;
		WatchPopUp(0, mc._isPopUp, mc.ui_POPUP_label);
		WatchPopUp(1, mc._isRatePopUp, mc.ui_RATEPOPUP_label);
	}

	void WatchPopUp(int i, bool shown, UILabel label)
	{
		string text = shown ? label.text : null;
		if (text != null && text != _popUps[i]) Print("popup: " + text);
		_popUps[i] = text;
	}

	// Runs one command line; returns its own printed answer lines (show) through the output as well.
	public void Run(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || Quit) return;
		try {
			switch (w[0]) {
			case "wait": Step((int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) / FrameTime)); break;
			case "click": Click(string.Join(" ", w.Skip(1))); break;
			case "press": Send(w[1], "OnPress", true); Send(w[1], "OnPress", false); break;
			case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); Step(1); break;
			case "swipe": Engine.Swipe(w[1]); Step(3); break;
			case "submit": Submit(w[1], w.Length > 2 ? string.Join(" ", w.Skip(2)) : ""); break;
			case "alert": EtceteraAndroid.PressAlertButton(string.Join(" ", w.Skip(1))); Step(1); break;
			case "gui": Engine.PressGuiButton(string.Join(" ", w.Skip(1))); Step(1); break;
			case "pause": Engine.SetPause(w[1] == "on"); Step(1); break;
			case "focus": Engine.SetFocus(w[1] == "on"); Step(1); break;
			case "menu": Menu(w[1], string.Join(" ", w.Skip(2))); break;
			case "send": SendCheat(w[1], w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); break;
			case "scroll": Scroll(w[1], float.Parse(w[2], CultureInfo.InvariantCulture)); break;
			case "show": Show(); break;
			case "quit": Quit = true; break;
			default: Print("unknown command: " + w[0]); break;
			}
		} catch (Exception e) {
			Print("error: " + w[0] + ": " + (e.InnerException ?? e).Message);
		}
	}

	// As NGUI's camera, a tap hits the front-most: an object of the top overlay view before those beneath it.
	GameObject Find(string name, bool report = true)
	{
		GameObject[] found = Engine.AllGameObjects().Where(g => g.activeInHierarchy && (g.name == name || PathOf(g.transform).EndsWith("/" + name))).ToArray();
		GameObject go = found.FirstOrDefault(InTopView) ?? found.FirstOrDefault();
		if (go == null && report) Print("no active object " + name);
		return go;
	}

	static bool InTopView(GameObject go)
	{
		UIViewType top = MenuController.GetInstance() == null ? UIViewType.None : MenuController.GetInstance().GetTopView();
		for (Transform n = go.transform; n != null; n = n.parent) {
			UIViewComponent view = n.GetComponent<UIViewComponent>();
			if (view != null) return view.belongsView.Contains(top);
		}
		return false;
	}

	void Send(string name, string method, object arg)
	{
		GameObject go = Find(name);
		if (go == null) return;
		if (arg == null) go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(method, arg, SendMessageOptions.DontRequireReceiver);
		Step(1);
	}

	// A tap on the object NAME or, when none is named so, on the one whose label reads NAME.
	void Click(string name)
	{
		GameObject go = Find(name, false)
			?? Engine.AllGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.GetComponents<UILabel>().Any(l => l.text == name));
		if (go == null) { Print("no active object " + name); return; }
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		Step(1);
	}

	void Submit(string name, string text)
	{
		GameObject go = Find(name);
		if (go == null) return;
		UILabel label = go.GetComponent<UILabel>() ?? go.GetComponentInChildren<UILabel>();
		label.text = text;
		for (Transform n = go.transform; n != null; n = n.parent) {
			if (n.GetComponents<MonoBehaviour>().Any(c => c.GetType().GetMethod("OnSubmit", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) != null)) {
				n.gameObject.SendMessage("OnSubmit", SendMessageOptions.DontRequireReceiver);
				break;
			}
		}
		Step(1);
	}

	void Scroll(string name, float value)
	{
		GameObject go = Find(name);
		if (go == null) return;
		go.GetComponent<UIScrollBar>().scrollValue = value;
		Step(1);
	}

	void Menu(string name, string item)
	{
		GameObject go = Engine.AllGameObjects().FirstOrDefault(g => g.name == name);
		if (go == null) { Print("no object " + name); return; }
		foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>()) {
			foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)) {
				ContextMenu cm = m.GetCustomAttribute<ContextMenu>();
				if (cm != null && cm.menuItem == item) {
					m.Invoke(c, null);
					Step(1);
					return;
				}
			}
		}
		Print("no menu " + item + " on " + name);
	}

	void SendCheat(string name, string method, string arg)
	{
		GameObject go = Engine.AllGameObjects().FirstOrDefault(g => g.name == name);
		if (go == null) { Print("no object " + name); return; }
		foreach (MonoBehaviour c in go.GetComponents<MonoBehaviour>()) {
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
			if (m == null) continue;
			object[] args = arg == null ? null : new object[] { Convert(arg, m.GetParameters()[0].ParameterType) };
			m.Invoke(c, args);
			Step(1);
			return;
		}
		Print("no method " + method + " on " + name);
	}

	static object Convert(string arg, Type t)
	{
		if (t.IsEnum) return Enum.Parse(t, arg, true);
		if (typeof(Component).IsAssignableFrom(t)) return Engine.AllGameObjects().First(g => g.name == arg).GetComponent(t);
		return System.Convert.ChangeType(arg, t, CultureInfo.InvariantCulture);
	}

	static string PathOf(Transform t)
	{
		string p = t.name;
		for (Transform n = t.parent; n != null; n = n.parent) p = n.name + "/" + p;
		return p;
	}

	void Show()
	{
		GameController gc = GameController.GetInstance();
		MenuController mc = MenuController.GetInstance();
		if (gc != null) {
			Print("state: " + gc.currentGameState);
			Print("view: " + mc.currentView + ", top view: " + mc.GetTopView());
			Print("views on: " + string.Join(" ", Engine.AllGameObjects().Where(g => g.activeInHierarchy && g.GetComponent<UIViewComponent>() != null).Select(g => g.name)));
			Print(string.Format(CultureInfo.InvariantCulture, "score: {0} coins: {1} gems: {2} distance: {3} stamina: {4}",
				gc.currentScore, gc.currentCoins, Field(gc, "_currentGems"), Field(gc, "_currentDistanceRun"), gc._CurrentStamina));
			Print("purse: coins " + PlayerData.currency + " gems " + PlayerData.gems);
			Print("multiplier: " + gc.AchievedMissionsCount);
		}
		foreach (string l in Engine.GuiLabels)
			Print("gui: " + l);
		foreach (GameObject go in Engine.AllGameObjects().Where(g => g.activeInHierarchy)) {
			foreach (UILabel l in go.GetComponents<UILabel>())
				if (l.enabled) Print("label " + PathOf(go.transform) + ": " + l.text);
			foreach (UISprite s in go.GetComponents<UISprite>())
				if (s.enabled) Print("sprite " + PathOf(go.transform) + ": " + s.spriteName);
			foreach (UISlider s in go.GetComponents<UISlider>())
				Print("slider " + PathOf(go.transform) + ": " + s.sliderValue.ToString(CultureInfo.InvariantCulture));
			foreach (AudioSource a in go.GetComponents<AudioSource>())
				if (a.enabled && a.isPlaying) Print(string.Format(CultureInfo.InvariantCulture, "audio {0}: {1} volume {2:0.##} pitch {3:0.###}", PathOf(go.transform), a.clip.name, a.volume, a.pitch));
			foreach (Animation a in go.GetComponents<Animation>())
				foreach (AnimationState st in a)
					if (st.enabled) Print("animation " + PathOf(go.transform) + ": " + st.name);
		}
	}

	static object Field(object o, string name)
	{
		return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public).GetValue(o);
	}
}
