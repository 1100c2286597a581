// Stand-in for UnityEngine (the Unity engine): calling script methods by name (Awake, Update ..., SendMessage), as the engine does by reflection. Not the real engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	internal static class Messages {
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		// Every method of that name on the type or its bases (nearest first), public or private.
		static MethodInfo[] Methods(Type type, string name) {
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Cache.TryGetValue(type, out byName)) {
				byName = new Dictionary<string, MethodInfo[]>();
				s_Cache[type] = byName;
			}
			MethodInfo[] found;
			if (!byName.TryGetValue(name, out found)) {
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(Flags))
						if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
							list.Add(m);
				found = list.ToArray();
				byName[name] = found;
			}
			return found;
		}

		// The method to call with argCount arguments (0 or 1); a method without parameters also takes a call with one.
		internal static MethodInfo FindMethod(Type type, string name, int argCount) {
			MethodInfo[] methods = Methods(type, name);
			foreach (MethodInfo m in methods)
				if (m.GetParameters().Length == argCount)
					return m;
			foreach (MethodInfo m in methods)
				return m;
			return null;
		}

		internal static bool HasMethod(Type type, string name) {
			return Methods(type, name).Length > 0;
		}

		// Calls name() on a behaviour; an exception is logged, as the engine does, and does not stop the frame.
		internal static object Call(MonoBehaviour target, string name) {
			MethodInfo m = FindMethod(target.GetType(), name, 0);
			if (m == null || m.GetParameters().Length != 0)
				return null;
			return Invoke(target, m, null);
		}

		internal static object Call(MonoBehaviour target, string name, object arg) {
			MethodInfo m = FindMethod(target.GetType(), name, 1);
			if (m == null)
				return null;
			return Invoke(target, m, m.GetParameters().Length == 1 ? new object[] { arg } : null);
		}

		static object Invoke(MonoBehaviour target, MethodInfo m, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
			} catch (ArgumentException e) {
				Debug.LogError("Failed to call function " + m.Name + " of class " + target.GetType().Name + ": " + e.Message);
			}
			return null;
		}

		// SendMessage to one object: every behaviour that has the method, enabled or not, on an active object.
		internal static bool Send(GameObject go, string name, object value, bool activeOnly) {
			if (go.m_Destroyed || (activeOnly && !go.activeInHierarchy))
				return false;
			bool received = false;
			foreach (Component c in go.m_Components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if ((object)mb == null || mb.m_Destroyed)
					continue;
				MethodInfo m = FindMethod(mb.GetType(), name, value != null ? 1 : 0);
				if (m == null)
					continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1) {
					if (value == null && ps[0].ParameterType.IsValueType)
						args = new object[] { Activator.CreateInstance(ps[0].ParameterType) };
					else
						args = new object[] { value };
				}
				Invoke(mb, m, args);
			}
			return received;
		}

		internal static void ClearCache() {
			s_Cache.Clear();
		}
	}
}
