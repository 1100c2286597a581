// Stand-in for UnityEngine (the Unity engine): GUI and GUILayout, the immediate-mode GUI - labels are recorded, buttons are answered by the player (Engine.PressGuiButton). Not the real engine.
using System.Collections.Generic;

namespace UnityEngine {
	public static class GUI {
		internal static readonly List<string> s_PendingPresses = new List<string>();
		internal static List<string> s_LastLabels = new List<string>();
		static List<string> s_Labels = new List<string>();

		public static void Label(Rect position, string text) {
			s_Labels.Add(text ?? string.Empty);
		}

		public static bool Button(Rect position, string text) {
			return DrawButton(text);
		}

		internal static bool DrawButton(string text) {
			text = text ?? string.Empty;
			int i = s_PendingPresses.IndexOf(text);
			if (i < 0)
				return false;
			s_PendingPresses.RemoveAt(i);
			return true;
		}

		internal static void BeginPass() {
			s_Labels = new List<string>();
		}

		internal static void EndPass() {
			s_LastLabels = s_Labels;
		}

		internal static void Clear() {
			s_PendingPresses.Clear();
			s_Labels = new List<string>();
			s_LastLabels = new List<string>();
		}
	}

	public static class GUILayout {
		public static void BeginVertical() { }

		public static void EndVertical() { }

		public static bool Button(string text) {
			return GUI.DrawButton(text);
		}
	}
}
