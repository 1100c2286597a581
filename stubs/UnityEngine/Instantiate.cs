// Stand-in for UnityEngine (the Unity engine): Instantiate - the deep copy of a GameObject tree, its components' fields copied and references into the tree pointed at the copy. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050
namespace UnityEngine {
	internal static class Cloner {
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

		sealed class ReferenceComparer : IEqualityComparer<object> {
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();
			public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
		}

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation) {
			if (Object.IsNull(original))
				throw new ArgumentException("The thing you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component component = original as Component;
			if ((object)go == null && (object)component == null) {
				return original.CloneAsset();
			}
			GameObject sourceRoot = (object)go != null ? go : component.m_GameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(sourceRoot, map, pairs);
			clone.m_Name = sourceRoot.m_Name + "(Clone)";

			// At the root of the scene, where the original is in the world (or where asked).
			Transform src = sourceRoot.m_Transform;
			Transform dst = clone.m_Transform;
			dst.m_LocalPosition = place ? position : src.position;
			dst.m_LocalRotation = place ? rotation : src.rotation;
			dst.m_LocalScale = src.m_LocalScale;

			foreach (KeyValuePair<Component, Component> pair in pairs)
				CopyFields(pair.Key, pair.Value, map);

			Register(clone.m_Transform);
			if (clone.m_ActiveSelf) {
				Dictionary<GameObject, bool> before = new Dictionary<GameObject, bool>();
				Engine.ApplyActivation(clone, before);
			}
			if ((object)component != null)
				return (Object)map[component];
			return clone;
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs) {
			GameObject copy = new GameObject(true);
			copy.m_Name = source.m_Name;
			copy.m_ActiveSelf = source.m_ActiveSelf;
			copy.tag = source.tag;
			map[source] = copy;
			foreach (Component c in source.m_Components) {
				if (c.m_Destroyed)
					continue;
				Component cc;
				if (c is Transform) {
					Transform t = (Transform)c;
					Transform tc = new Transform();
					tc.m_LocalPosition = t.m_LocalPosition;
					tc.m_LocalRotation = t.m_LocalRotation;
					tc.m_LocalScale = t.m_LocalScale;
					copy.m_Transform = tc;
					cc = tc;
				} else {
					cc = (Component)Activator.CreateInstance(c.GetType(), true);
					Behaviour b = c as Behaviour;
					if ((object)b != null)
						((Behaviour)cc).m_Enabled = b.m_Enabled;
					pairs.Add(new KeyValuePair<Component, Component>(c, cc));
				}
				cc.m_GameObject = copy;
				copy.m_Components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in source.m_Transform.m_Children) {
				if (child.m_Destroyed)
					continue;
				GameObject childCopy = CloneTree(child.m_GameObject, map, pairs);
				childCopy.m_Transform.m_Parent = copy.m_Transform;
				copy.m_Transform.m_Children.Add(childCopy.m_Transform);
			}
			return copy;
		}

		static void Register(Transform t) {
			Engine.Register(t.m_GameObject);
			foreach (Component c in t.m_GameObject.m_Components)
				if (!(c is Transform))
					Engine.RegisterComponent(c);
			foreach (Transform child in t.m_Children)
				Register(child);
		}

		// The fields a scene file would keep: public ones of the game's classes, every field
		// of the engine's own components (their state), never [NonSerialized] ones, delegates or the engine's bookkeeping.
		static void CopyFields(object source, object target, Dictionary<object, object> map) {
			for (Type t = source.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool engineType = t.Assembly == s_EngineAssembly;
				foreach (FieldInfo f in t.GetFields(Fields)) {
					if (!Kept(f, engineType))
						continue;
					object value = f.GetValue(source);
					object copy;
					if (CopyValue(value, map, 0, out copy))
						f.SetValue(target, copy);
				}
			}
		}

		/// <summary>
		/// Only public fields of the game's own types are kept here, so a private field marked
		/// [SerializeField] is not copied to the clone, unlike Unity, which copies it.
		/// </summary>
		static bool Kept(FieldInfo f, bool engineType) {
			if (f.IsStatic || f.IsLiteral || f.IsNotSerialized || f.IsInitOnly)
				return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType))
				return false;
			if (engineType)
				return true;
			return f.IsPublic;
		}

		// Objects are remapped into the copy; arrays, lists and [Serializable] classes are copied; anything else is shared.
		static bool CopyValue(object value, Dictionary<object, object> map, int depth, out object copy) {
			copy = value;
			if (value == null)
				return true;
			Object obj = value as Object;
			if ((object)obj != null) {
				object mapped;
				if (map.TryGetValue(obj, out mapped))
					copy = mapped;
				return true;
			}
			if (value is Delegate)
				return false;
			Type type = value.GetType();
			if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType || depth > 10)
				return true;
			if (type.IsArray && type.GetArrayRank() == 1) {
				Array src = (Array)value;
				Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) {
					object element;
					CopyValue(src.GetValue(i), map, depth + 1, out element);
					dst.SetValue(element, i);
				}
				copy = dst;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
				IList src = (IList)value;
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in src) {
					object element;
					CopyValue(item, map, depth + 1, out element);
					dst.Add(element);
				}
				copy = dst;
				return true;
			}
			if (type.IsSerializable && type.IsClass && !IsSystemType(type) && type.GetConstructor(Type.EmptyTypes) != null) {
				object dst = Activator.CreateInstance(type);
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType) {
					bool engineType = t.Assembly == s_EngineAssembly;
					foreach (FieldInfo f in t.GetFields(Fields)) {
						if (!Kept(f, engineType))
							continue;
						object fieldCopy;
						if (CopyValue(f.GetValue(value), map, depth + 1, out fieldCopy))
							f.SetValue(dst, fieldCopy);
					}
				}
				copy = dst;
				return true;
			}
			// A reference of any other type, such as a Dictionary or a class not marked
			// [Serializable], is shared by the original and the clone in this stub, whereas Unity
			// does not copy such a field, so the clone keeps the value its own initializer gave
			// it.
			return true;
		}

		static bool IsSystemType(Type type) {
			string ns = type.Namespace ?? string.Empty;
			return ns == "System" || ns.StartsWith("System.");
		}
	}
}
