// Stand-in for UnityEngine (the Unity engine): Transform, an object's place in the hierarchy and in space. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Transform : Component, IEnumerable {
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		// ---- hierarchy ----

		// Setting the parent keeps the world position, rotation and (as far as it can) scale.
		public Transform parent {
			get { return m_Parent; }
			set { SetParent(value); }
		}

		void SetParent(Transform newParent) {
			EnsureAlive();
			if (Object.IsNull(newParent))
				newParent = null;
			if (ReferenceEquals(newParent, m_Parent))
				return;
			for (Transform t = newParent; (object)t != null; t = t.m_Parent)
				if (ReferenceEquals(t, this))
					throw new InvalidOperationException("A transform cannot be its own ancestor");
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			Dictionary<GameObject, bool> before = Engine.CaptureActive(m_GameObject);
			if ((object)m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = newParent;
			if ((object)newParent != null)
				newParent.m_Children.Add(this);
			position = worldPos;
			rotation = worldRot;
			Vector3 ps = (object)m_Parent != null ? m_Parent.lossyScale : Vector3.one;
			m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			Engine.ApplyActivation(m_GameObject, before);
		}

		/// <summary>
		/// Internal in this stub, whereas Unity exposes root as a public property.
		/// </summary>
		internal Transform root {
			get {
				Transform t = this;
				while ((object)t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index) {
			return m_Children[index];
		}

		// A child by name, or a path of names "a/b", inactive children included.
		public Transform Find(string name) {
			if (name == null)
				return null;
			Transform current = this;
			foreach (string part in name.Split('/')) {
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in current.m_Children)
					if (!child.m_Destroyed && child.m_GameObject.m_Name == part) {
						next = child;
						break;
					}
				if ((object)next == null)
					return null;
				current = next;
			}
			return current;
		}

		public Transform FindChild(string name) { return Find(name); }

		// foreach (Transform child in transform)
		public IEnumerator GetEnumerator() {
			return m_Children.ToArray().GetEnumerator();
		}

		// ---- space ----

		public Vector3 localPosition {
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Vector3 localScale {
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 position {
			get {
				if ((object)m_Parent == null)
					return m_LocalPosition;
				return m_Parent.TransformPoint(m_LocalPosition);
			}
			set {
				if ((object)m_Parent == null)
					m_LocalPosition = value;
				else
					m_LocalPosition = m_Parent.InverseTransformPoint(value);
			}
		}

		public Quaternion rotation {
			get {
				if ((object)m_Parent == null)
					return m_LocalRotation;
				return m_Parent.rotation * m_LocalRotation;
			}
			set {
				if ((object)m_Parent == null)
					m_LocalRotation = value;
				else
					m_LocalRotation = Quaternion.Inverse(m_Parent.rotation) * value;
			}
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Internal in this stub, whereas Unity exposes lossyScale as a public property.
		/// </summary>
		internal Vector3 lossyScale {
			get {
				if ((object)m_Parent == null)
					return m_LocalScale;
				return Vector3.Scale(m_Parent.lossyScale, m_LocalScale);
			}
		}

		/// <summary>
		/// TransformPoint and InverseTransformPoint are internal in this stub, whereas Unity makes
		/// both public.
		/// </summary>
		internal Vector3 TransformPoint(Vector3 p) {
			return rotation * Vector3.Scale(lossyScale, p) + position;
		}

		internal Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		// Moves along the transform's own axes.
		public void Translate(Vector3 translation) {
			position = position + rotation * translation;
		}

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}
}
