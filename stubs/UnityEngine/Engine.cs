// Stand-in for UnityEngine (the Unity engine): Engine, the stand-in's own driver (not Unity API) - the object registry, the frame loop with Unity's lifecycle, input and GUI feeds, scene loading. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine {
	// Components the engine advances each frame (animation, audio).
	internal interface IEngineTick {
		void Tick(float deltaTime);
	}

	public static class Engine {
		// Each popup/alert/URL/quit/logged error line goes here.
		public static Action<string> Output = Console.WriteLine;

		// Set by Application.Quit.
		public static bool QuitRequested { get; set; }

		// Set by the player: Application.LoadLevel(name) builds the scene through it.
		public static Action<string> SceneLoader;

		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Component> s_Ticked = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static bool s_Dirty;
		static bool s_InStep;
		static int s_Loading;
		static string s_PendingLevel;
		static string s_DataFolder;

		internal static void Emit(string line) {
			Action<string> output = Output;
			if (output != null)
				output(line);
		}

		internal static string DataFolder {
			get {
				if (s_DataFolder == null) {
					s_DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn");
					Directory.CreateDirectory(s_DataFolder);
				}
				return s_DataFolder;
			}
		}

		// ---- driver API ----

		// Destroys every object and clears the engine's state; saves live in dataFolder from now on.
		public static void Reset(string dataFolder) {
			s_Loading = 0;
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null)
					DestroyNow(go);
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Ticked.Clear();
			s_PendingDestroy.Clear();
			s_PendingLevel = null;
			s_InStep = false;
			s_Dirty = false;
			Scheduler.Clear();
			Time.ResetClock();
			Input.Clear();
			GUI.Clear();
			AudioListener.pause = false;
			RenderSettings.Reset();
			Random.seed = Environment.TickCount;
			QuitRequested = false;
			Application.s_LoadedLevelName = string.Empty;
			if (dataFolder != null) {
				s_DataFolder = Path.GetFullPath(dataFolder);
				Directory.CreateDirectory(s_DataFolder);
			}
			PlayerPrefs.Reload();
			SystemInfo.s_DeviceId = null;
		}

		// One frame of dt seconds of real time.
		public static void Step(float dt) {
			if (dt < 0f || float.IsNaN(dt))
				dt = 0f;
			s_InStep = true;
			try {
				Time.BeginFrame(dt);
				Input.BeginFrame();

				RunStarts();

				Time.s_FixedAccum += Time.deltaTime;
				int fixedSteps = 0;
				while (Time.s_FixedAccum >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && fixedSteps < 20) {
					Time.s_FixedAccum -= Time.fixedDeltaTime;
					fixedSteps++;
					CallOnAll("FixedUpdate");
					Scheduler.Resume(Coroutine.Phase.FixedUpdate);
				}
				if (fixedSteps == 20)
					Time.s_FixedAccum = 0f;

				CallOnAll("Update");
				Scheduler.Resume(Coroutine.Phase.Update);
				CallOnAll("LateUpdate");

				// Animation and audio advance here, after LateUpdate, whereas Unity evaluates
				// animations between Update and LateUpdate.
				foreach (Component c in s_Ticked.ToArray()) {
					Behaviour b = c as Behaviour;
					if (!c.m_Destroyed && ((object)b == null || b.m_Enabled) && c.m_GameObject.activeInHierarchy)
						((IEngineTick)c).Tick(Time.deltaTime);
				}

				GUI.BeginPass();
				if (GUI.s_PendingPresses.Count > 0) {
					// A press is an event pass of its own; the repaint after it draws what the press changed.
					CallOnAll("OnGUI");
					GUI.BeginPass();
				}
				// Unity calls OnGUI once for each event (layout, repaint and input). Here a frame
				// has a single pass, or two when a button press is queued.
				CallOnAll("OnGUI");
				GUI.EndPass();

				ProcessDestroys();
			} finally {
				s_InStep = false;
				Input.EndFrame();
			}
			if (s_PendingLevel != null) {
				string level = s_PendingLevel;
				s_PendingLevel = null;
				LoadLevelNow(level);
			}
			Compact();
		}

		// Every live GameObject, active or not.
		public static GameObject[] AllGameObjects() {
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in s_Objects)
				if (!go.m_Destroyed)
					list.Add(go);
			return list.ToArray();
		}

		// The key is down (GetKeyDown) in the next frame.
		public static void PressKey(KeyCode key) {
			Input.Press(key);
		}

		// The touch is on the screen in the next frame.
		public static void AddTouch(Touch touch) {
			Input.AddTouch(touch);
		}

		// A finger drawn from one point to another over the next four frames (Began, Moved, Moved, Ended).
		public static void Swipe(Vector2 from, Vector2 to) {
			Input.QueueSwipe(from, to);
		}

		// left/right/up/down: a swipe from the middle of the screen a third of its height long.
		public static void Swipe(string direction) {
			Vector2 from = new Vector2(Screen.width / 2f, Screen.height / 2f);
			float d = Screen.height / 3f;
			Vector2 delta;
			switch ((direction ?? string.Empty).Trim().ToLowerInvariant()) {
				case "left": delta = new Vector2(-d, 0f); break;
				case "right": delta = new Vector2(d, 0f); break;
				case "up": delta = new Vector2(0f, d); break;
				case "down": delta = new Vector2(0f, -d); break;
				default: throw new ArgumentException("swipe direction: left, right, up or down");
			}
			Swipe(from, from + delta);
		}

		// The next GUI.Button / GUILayout.Button drawn with this text answers true.
		public static void PressGuiButton(string text) {
			GUI.s_PendingPresses.Add(text);
		}

		// The labels drawn in the last OnGUI pass.
		public static IList<string> GuiLabels {
			get { return GUI.s_LastLabels.AsReadOnly(); }
		}

		public static void SetLoadedLevel(string name) {
			Application.s_LoadedLevelName = name ?? string.Empty;
		}

		public static void SetPause(bool paused) {
			SendToAll("OnApplicationPause", paused);
		}

		public static void SetFocus(bool focused) {
			SendToAll("OnApplicationFocus", focused);
		}

		public static void Seed(int seed) {
			Random.seed = seed;
		}

		// While loading, objects are made without Awake/OnEnable; EndLoad then wakes every active one,
		// as a scene's objects wake after the whole scene has been read. Application.LoadLevel does this itself.
		public static void BeginLoad() {
			s_Loading++;
		}

		public static void EndLoad() {
			if (s_Loading > 0)
				s_Loading--;
			if (s_Loading > 0)
				return;
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && go.activeInHierarchy)
					ActivateNode(go);
		}

		// ---- registry ----

		internal static void Register(GameObject go) {
			s_Objects.Add(go);
		}

		internal static void RegisterComponent(Component c) {
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb != null)
				s_Behaviours.Add(mb);
			if (c is IEngineTick)
				s_Ticked.Add(c);
		}

		internal static IEnumerable<GameObject> LiveGameObjects() {
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed)
					yield return go;
		}

		static void Compact() {
			if (!s_Dirty)
				return;
			s_Dirty = false;
			s_Objects.RemoveAll(delegate(GameObject go) { return go.m_Destroyed; });
			s_Behaviours.RemoveAll(delegate(MonoBehaviour mb) { return mb.m_Destroyed; });
			s_Ticked.RemoveAll(delegate(Component c) { return c.m_Destroyed; });
		}

		// ---- lifecycle ----

		static void RunStarts() {
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (mb.m_Destroyed || mb.m_Started || !mb.m_EnabledState)
					continue;
				mb.m_Started = true;
				object result = Messages.Call(mb, "Start");
				IEnumerator routine = result as IEnumerator;
				if (routine != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
					Scheduler.Start(mb, routine, null);
			}
		}

		static void CallOnAll(string method) {
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (mb.m_Destroyed || !mb.m_Started || !mb.m_EnabledState)
					continue;
				if (Messages.HasMethod(mb.GetType(), method))
					Messages.Call(mb, method);
			}
		}

		static void SendToAll(string method, object arg) {
			foreach (MonoBehaviour mb in s_Behaviours.ToArray()) {
				if (mb.m_Destroyed || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy)
					continue;
				if (Messages.HasMethod(mb.GetType(), method))
					Messages.Call(mb, method, arg);
			}
		}

		// Awake (once) and OnEnable for a component of an active object.
		internal static void ActivateComponent(Component c) {
			if (s_Loading > 0 || c.m_Destroyed || !c.m_GameObject.activeInHierarchy)
				return;
			MonoBehaviour mb = c as MonoBehaviour;
			if ((object)mb == null) {
				if (!c.m_EngineAwoken) {
					c.m_EngineAwoken = true;
					c.OnEngineAwake();
				}
				return;
			}
			if (!mb.m_Awoken) {
				mb.m_Awoken = true;
				Messages.Call(mb, "Awake");
			}
			if (mb.m_Destroyed || !mb.m_GameObject.activeInHierarchy)
				return;
			if (mb.m_Enabled && !mb.m_EnabledState) {
				mb.m_EnabledState = true;
				Messages.Call(mb, "OnEnable");
			}
		}

		static void ActivateNode(GameObject go) {
			foreach (Component c in go.m_Components.ToArray())
				ActivateComponent(c);
		}

		static void DeactivateNode(GameObject go) {
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed)
					continue;
				Scheduler.StopAll(mb);
				if (mb.m_EnabledState) {
					mb.m_EnabledState = false;
					Messages.Call(mb, "OnDisable");
				}
			}
		}

		internal static void EnabledChanged(Behaviour b) {
			MonoBehaviour mb = b as MonoBehaviour;
			if ((object)mb == null || mb.m_Destroyed || (object)mb.m_GameObject == null)
				return;
			if (mb.m_Enabled) {
				if (!mb.m_EnabledState && mb.m_Awoken && s_Loading == 0 && mb.m_GameObject.activeInHierarchy) {
					mb.m_EnabledState = true;
					Messages.Call(mb, "OnEnable");
				}
			} else if (mb.m_EnabledState) {
				mb.m_EnabledState = false;
				Messages.Call(mb, "OnDisable");
			}
		}

		static void Subtree(Transform t, List<GameObject> into) {
			into.Add(t.m_GameObject);
			foreach (Transform child in t.m_Children)
				Subtree(child, into);
		}

		internal static List<GameObject> Subtree(GameObject root) {
			List<GameObject> list = new List<GameObject>();
			Subtree(root.m_Transform, list);
			return list;
		}

		internal static Dictionary<GameObject, bool> CaptureActive(GameObject root) {
			Dictionary<GameObject, bool> state = new Dictionary<GameObject, bool>(ReferenceComparer.Instance);
			foreach (GameObject go in Subtree(root))
				state[go] = go.activeInHierarchy;
			return state;
		}

		// Runs Awake/OnEnable or OnDisable for each object under root whose activeInHierarchy changed.
		internal static void ApplyActivation(GameObject root, Dictionary<GameObject, bool> before) {
			foreach (GameObject go in Subtree(root)) {
				if (go.m_Destroyed)
					continue;
				bool was;
				if (!before.TryGetValue(go, out was))
					was = false;
				bool now = go.activeInHierarchy;
				if (was == now)
					continue;
				if (now)
					ActivateNode(go);
				else
					DeactivateNode(go);
			}
		}

		// ---- destroying ----

		internal static void ScheduleDestroy(Object obj, float delay) {
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, delay)));
		}

		static void ProcessDestroys() {
			if (s_PendingDestroy.Count == 0)
				return;
			List<Object> due = new List<Object>();
			for (int i = 0; i < s_PendingDestroy.Count; i++) {
				if (s_PendingDestroy[i].Value <= Time.time) {
					due.Add(s_PendingDestroy[i].Key);
					s_PendingDestroy.RemoveAt(i);
					i--;
				}
			}
			foreach (Object obj in due)
				DestroyNow(obj);
		}

		internal static void DestroyNow(Object obj) {
			if ((object)obj == null || obj.m_Destroyed)
				return;
			GameObject go = obj as GameObject;
			if ((object)go != null) {
				DestroyGameObject(go);
				return;
			}
			Component c = obj as Component;
			if ((object)c != null) {
				if (c is Transform) {
					Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
					return;
				}
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb != null) {
					Scheduler.StopAll(mb);
					if (mb.m_EnabledState) {
						mb.m_EnabledState = false;
						Messages.Call(mb, "OnDisable");
					}
					if (mb.m_Awoken)
						Messages.Call(mb, "OnDestroy");
				}
				if ((object)c.m_GameObject != null)
					c.m_GameObject.m_Components.Remove(c);
				c.m_Destroyed = true;
				s_Dirty = true;
				return;
			}
			obj.m_Destroyed = true;
		}

		static void DestroyGameObject(GameObject root) {
			List<GameObject> nodes = Subtree(root);
			foreach (GameObject go in nodes)
				DeactivateNode(go);
			foreach (GameObject go in nodes)
				foreach (Component c in go.m_Components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null && !mb.m_Destroyed && mb.m_Awoken)
						Messages.Call(mb, "OnDestroy");
				}
			Transform parent = root.m_Transform.m_Parent;
			if ((object)parent != null)
				parent.m_Children.Remove(root.m_Transform);
			root.m_Transform.m_Parent = null;
			foreach (GameObject go in nodes) {
				foreach (Component c in go.m_Components) {
					MonoBehaviour mb = c as MonoBehaviour;
					if ((object)mb != null)
						Scheduler.StopAll(mb);
					c.m_Destroyed = true;
				}
				go.m_Destroyed = true;
			}
			s_Dirty = true;
		}

		// ---- levels ----

		internal static void LoadLevel(string name) {
			if (s_InStep)
				s_PendingLevel = name;
			else
				LoadLevelNow(name);
		}

		static void LoadLevelNow(string name) {
			foreach (GameObject go in s_Objects.ToArray())
				if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
					DestroyNow(go);
			Compact();
			SetLoadedLevel(name);
			if (SceneLoader == null) {
				Debug.LogError("Level '" + name + "' couldn't be loaded: no scene loader is set");
				return;
			}
			BeginLoad();
			try {
				SceneLoader(name);
			} catch (Exception e) {
				Debug.LogException(e);
			} finally {
				EndLoad();
			}
		}

		sealed class ReferenceComparer : IEqualityComparer<GameObject> {
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(GameObject a, GameObject b) { return ReferenceEquals(a, b); }
			public int GetHashCode(GameObject o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
