// Stand-in for UnityEngine (the Unity engine): Input - keys and touches of the current frame, fed by the player through Engine. Not the real engine.
using System.Collections.Generic;

namespace UnityEngine {
	public enum TouchPhase {
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	/// <summary>
	/// Only fingerId, position and phase exist in this stub; Unity's Touch also carries members
	/// such as deltaPosition, deltaTime and tapCount.
	/// </summary>
	public struct Touch {
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	/// <summary>
	/// Only a handful of Unity's KeyCode values are declared here, with the same numbers Unity
	/// gives them, so any other key cannot be named at all.
	/// </summary>
	public enum KeyCode {
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109,
		N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276
	}

	public static class Input {
		static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();   // fed, for the next frame
		static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();      // this frame
		static readonly List<Touch> s_AddedTouches = new List<Touch>();        // fed, for the next frame
		static readonly Queue<Touch[]> s_TouchFrames = new Queue<Touch[]>();   // swipes, a frame each
		static Touch[] s_Touches = new Touch[0];                                // this frame

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

		public static Touch[] touches {
			get { return (Touch[])s_Touches.Clone(); }
		}

		public static int touchCount { get { return s_Touches.Length; } }

		// ---- fed by Engine ----

		internal static void Press(KeyCode key) {
			s_Pressed.Add(key);
		}

		internal static void AddTouch(Touch touch) {
			s_AddedTouches.Add(touch);
		}

		internal static void QueueSwipe(Vector2 from, Vector2 to) {
			Vector2 mid = Vector2.Lerp(from, to, 0.5f);
			s_TouchFrames.Enqueue(new Touch[] { MakeTouch(from, TouchPhase.Began) });
			s_TouchFrames.Enqueue(new Touch[] { MakeTouch(mid, TouchPhase.Moved) });
			s_TouchFrames.Enqueue(new Touch[] { MakeTouch(to, TouchPhase.Moved) });
			s_TouchFrames.Enqueue(new Touch[] { MakeTouch(to, TouchPhase.Ended) });
		}

		static Touch MakeTouch(Vector2 position, TouchPhase phase) {
			Touch t = new Touch();
			t.fingerId = 0;
			t.position = position;
			t.phase = phase;
			return t;
		}

		internal static void BeginFrame() {
			s_Down.Clear();
			s_Down.UnionWith(s_Pressed);
			s_Pressed.Clear();
			List<Touch> frame = new List<Touch>();
			if (s_TouchFrames.Count > 0)
				frame.AddRange(s_TouchFrames.Dequeue());
			frame.AddRange(s_AddedTouches);
			s_AddedTouches.Clear();
			s_Touches = frame.ToArray();
		}

		internal static void EndFrame() {
			s_Down.Clear();
			s_Touches = new Touch[0];
		}

		internal static void Clear() {
			s_Pressed.Clear();
			s_Down.Clear();
			s_AddedTouches.Clear();
			s_TouchFrames.Clear();
			s_Touches = new Touch[0];
		}
	}
}
