// Stand-in for UnityEngine (the Unity engine): Component and Behaviour, the parts a GameObject is made of. Not the real engine.
using System;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject m_GameObject;
		internal bool m_EngineAwoken;

		// What an engine component (AudioSource ...) does when its object first wakes.
		internal virtual void OnEngineAwake() { }

		public GameObject gameObject {
			get { EnsureAlive(); return m_GameObject; }
		}

		public Transform transform {
			get { EnsureAlive(); return m_GameObject.m_Transform; }
		}

		public override string name {
			get { return (object)m_GameObject != null ? m_GameObject.name : m_Name; }
			set { if ((object)m_GameObject != null) m_GameObject.name = value; else m_Name = value; }
		}

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObject.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }

		// The old shortcuts.
		public AudioSource audio { get { return gameObject.audio; } }
		public Animation animation { get { return gameObject.animation; } }
		public Renderer renderer { get { return gameObject.renderer; } }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component {
		internal bool m_Enabled = true;

		public bool enabled {
			get { return m_Enabled; }
			set {
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}
}
