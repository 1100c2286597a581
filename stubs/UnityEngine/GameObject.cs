// Stand-in for UnityEngine (the Unity engine): GameObject, its components, activation and messages. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) {
			m_Name = name ?? string.Empty;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			Engine.Register(this);
		}

		// A bare object for Instantiate: no transform yet, not registered.
		internal GameObject(bool bare) { }

		public GameObject gameObject { get { return this; } }

		public Transform transform {
			get { EnsureAlive(); return m_Transform; }
		}

		/// <summary>
		/// Any tag is accepted here, and null or empty becomes "Untagged"; Unity takes only tags
		/// defined in the project's tag list and throws for any other.
		/// </summary>
		public string tag {
			get { return m_Tag; }
			set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		// ---- activation ----

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy {
			get {
				if (m_Destroyed)
					return false;
				for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		// The old property: true when the object is active in the scene.
		public bool active { get { return activeInHierarchy; } }

		public void SetActive(bool value) {
			EnsureAlive();
			if (m_ActiveSelf == value)
				return;
			Dictionary<GameObject, bool> before = Engine.CaptureActive(this);
			m_ActiveSelf = value;
			Engine.ApplyActivation(this, before);
		}

		// The old call: sets the object and every child below it.
		public void SetActiveRecursively(bool state) {
			EnsureAlive();
			Dictionary<GameObject, bool> before = Engine.CaptureActive(this);
			SetSelfRecursive(m_Transform, state);
			Engine.ApplyActivation(this, before);
		}

		static void SetSelfRecursive(Transform t, bool state) {
			t.m_GameObject.m_ActiveSelf = state;
			foreach (Transform child in t.m_Children)
				SetSelfRecursive(child, state);
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType) {
			EnsureAlive();
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
				throw new ArgumentException("AddComponent: " + componentType + " is not a component type");
			if (componentType == typeof(Transform))
				throw new InvalidOperationException("A GameObject has exactly one Transform");
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (needed != null && needed != componentType && GetComponent(needed) == null)
						AddComponent(needed);
			Component c = (Component)Activator.CreateInstance(componentType, true);
			if (c is MonoBehaviour)
				InitSerializedFields(c, 0);
			c.m_GameObject = this;
			m_Components.Add(c);
			Engine.RegisterComponent(c);
			if (activeInHierarchy)
				Engine.ActivateComponent(c);
			return c;
		}

		// As the inspector does for a new script: a public string, array, list or [Serializable] class field is never null.
		static void InitSerializedFields(object o, int depth) {
			if (depth > 7)
				return;
			foreach (System.Reflection.FieldInfo f in o.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance)) {
				if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), true) || f.GetValue(o) != null)
					continue;
				Type t = f.FieldType;
				if (t == typeof(string))
					f.SetValue(o, string.Empty);
				else if (t.IsArray && t.GetArrayRank() == 1)
					f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
					f.SetValue(o, Activator.CreateInstance(t));
				else if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System")) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null) {
					object v = Activator.CreateInstance(t);
					InitSerializedFields(v, depth + 1);
					f.SetValue(o, v);
				}
			}
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			EnsureAlive();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && c is T)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		public T GetComponentInChildren<T>() {
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		// Depth first, on active objects only.
		public Component GetComponentInChildren(Type type) {
			EnsureAlive();
			return FindInChildren(m_Transform, type);
		}

		static Component FindInChildren(Transform t, Type type) {
			GameObject go = t.m_GameObject;
			if (!go.activeInHierarchy)
				return null;
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					return c;
			foreach (Transform child in t.m_Children.ToArray()) {
				Component found = FindInChildren(child, type);
				if (found != null)
					return found;
			}
			return null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) {
			List<T> list = new List<T>();
			CollectInChildren(m_Transform, typeof(T), includeInactive, delegate(Component c) { list.Add((T)(object)c); });
			return list.ToArray();
		}

		internal static void CollectInChildren(Transform t, Type type, bool includeInactive, Action<Component> add) {
			GameObject go = t.m_GameObject;
			if (!includeInactive && !go.activeInHierarchy)
				return;
			foreach (Component c in go.m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c))
					add(c);
			foreach (Transform child in t.m_Children.ToArray())
				CollectInChildren(child, type, includeInactive, add);
		}

		// The old shortcuts.
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) {
			EnsureAlive();
			bool received = Messages.Send(this, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) {
			EnsureAlive();
			bool received = Broadcast(m_Transform, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		static bool Broadcast(Transform t, string methodName, object parameter) {
			if (t.m_GameObject.m_Destroyed || !t.m_GameObject.activeInHierarchy)
				return false;
			bool received = Messages.Send(t.m_GameObject, methodName, parameter, true);
			foreach (Transform child in t.m_Children.ToArray())
				received |= Broadcast(child, methodName, parameter);
			return received;
		}

		// ---- finding ----

		// The first active object with this name; "a/b" walks the hierarchy, "/a/b" starts at a root.
		public static GameObject Find(string name) {
			if (string.IsNullOrEmpty(name))
				return null;
			bool rootOnly = name.StartsWith("/");
			string path = rootOnly ? name.Substring(1) : name;
			int slash = path.IndexOf('/');
			string first = slash < 0 ? path : path.Substring(0, slash);
			string rest = slash < 0 ? null : path.Substring(slash + 1);
			foreach (GameObject go in Engine.LiveGameObjects()) {
				if (go.m_Name != first || !go.activeInHierarchy)
					continue;
				if (rootOnly && (object)go.m_Transform.m_Parent != null)
					continue;
				if (rest == null)
					return go;
				Transform found = go.m_Transform.Find(rest);
				if ((object)found != null && found.m_GameObject.activeInHierarchy)
					return found.m_GameObject;
			}
			return null;
		}
	}

	public enum SendMessageOptions {
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
