// Stand-in for UnityEngine (the Unity engine): Camera with a simple projection between the world and the 800x480 screen, and RenderSettings. Not the real engine.
using System;

namespace UnityEngine {
	public sealed class Camera : Behaviour {
		float m_FieldOfView = 60f;
		Color m_BackgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);

		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

		// The enabled camera on an active object tagged "MainCamera" (or, with none tagged, the first enabled one).
		public static Camera main {
			get {
				Camera first = null;
				foreach (GameObject go in Engine.LiveGameObjects()) {
					if (!go.activeInHierarchy)
						continue;
					foreach (Component c in go.m_Components) {
						Camera cam = c as Camera;
						if ((object)cam == null || cam.m_Destroyed || !cam.m_Enabled)
							continue;
						if (go.tag == "MainCamera")
							return cam;
						if ((object)first == null)
							first = cam;
					}
				}
				return first;
			}
		}

		public static Camera mainCamera { get { return main; } }

		float Aspect { get { return (float)Screen.width / Screen.height; } }

		// Half the view's height at that depth (a perspective camera).
		float HalfHeight(float depth) {
			return depth * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		// Pixels from the bottom-left corner; z is the depth in front of the camera.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Transform t = transform;
			Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
			float halfH = HalfHeight(local.z);
			float halfW = halfH * Aspect;
			if (halfH == 0f)
				return new Vector3(Screen.width / 2f, Screen.height / 2f, local.z);
			float sx = (local.x / halfW * 0.5f + 0.5f) * Screen.width;
			float sy = (local.y / halfH * 0.5f + 0.5f) * Screen.height;
			return new Vector3(sx, sy, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position) {
			Transform t = transform;
			float depth = position.z;
			float halfH = HalfHeight(depth);
			float halfW = halfH * Aspect;
			float lx = (position.x / Screen.width - 0.5f) * 2f * halfW;
			float ly = (position.y / Screen.height - 0.5f) * 2f * halfH;
			return t.position + t.rotation * new Vector3(lx, ly, depth);
		}
	}

	public static class RenderSettings {
		public static Color fogColor { get; set; }

		internal static void Reset() {
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
		}

		static RenderSettings() {
			Reset();
		}
	}
}
