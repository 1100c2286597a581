// Stand-in for UnityEngine (the Unity engine): Object, the base of every engine object, with Unity's null semantics, Destroy, Instantiate and the Find calls. Not the real engine.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		static int s_NextInstanceID;

		internal int m_InstanceID = ++s_NextInstanceID;
		internal bool m_Destroyed;
		internal string m_Name = string.Empty;

		public virtual string name {
			get { return m_Name; }
			set { m_Name = value ?? string.Empty; }
		}

		// A destroyed object, or a real null, counts as null (as Unity's native side does).
		internal static bool IsNull(Object o) {
			return (object)o == null || o.m_Destroyed;
		}

		static bool CompareBaseObjects(Object a, Object b) {
			bool aNull = IsNull(a);
			bool bNull = IsNull(b);
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator ==(Object a, Object b) { return CompareBaseObjects(a, b); }
		public static bool operator !=(Object a, Object b) { return !CompareBaseObjects(a, b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public override bool Equals(object other) {
			if (other != null && !(other is Object))
				return false;
			return CompareBaseObjects(this, other as Object);
		}

		public override int GetHashCode() { return m_InstanceID; }

		public override string ToString() {
			return name + " (" + GetType().FullName + ")";
		}

		internal void EnsureAlive() {
			if (m_Destroyed)
				throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
		}

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t) {
			if (IsNull(obj))
				return;
			Engine.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) {
			if (IsNull(obj))
				return;
			Engine.DestroyNow(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			if (IsNull(target))
				return;
			GameObject go = target as GameObject;
			if (go == null && target is Component)
				go = ((Component)target).m_GameObject;
			if ((object)go != null)
				go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// ---- Instantiate ----

		public static Object Instantiate(Object original) {
			return Cloner.Instantiate(original, false, Vector3.zero, Quaternion.identity);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Cloner.Instantiate(original, true, position, rotation);
		}

		// A plain copy of a non-GameObject asset (Material, Texture ...).
		internal Object CloneAsset() {
			// MemberwiseClone is shallow, so reference fields such as lists stay shared with the
			// original, whereas Unity copies an asset's serialized data into the new object.
			Object copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++s_NextInstanceID;
			copy.m_Destroyed = false;
			copy.m_Name = m_Name + "(Clone)";
			return copy;
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// The array's runtime type is type[] so that callers can cast it.
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.LiveGameObjects()) {
				if (!go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					found.Add(go);
				foreach (Component c in go.m_Components)
					if (!c.m_Destroyed && type.IsInstanceOfType(c))
						found.Add(c);
			}
			Type elementType = typeof(Object).IsAssignableFrom(type) ? type : typeof(Object);
			Object[] result = (Object[])Array.CreateInstance(elementType, found.Count);
			for (int i = 0; i < found.Count; i++)
				result[i] = found[i];
			return result;
		}
	}

	public class MissingReferenceException : Exception {
		public MissingReferenceException(string message) : base(message) { }
	}
}
