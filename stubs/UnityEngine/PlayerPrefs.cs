// Stand-in for UnityEngine (the Unity engine): PlayerPrefs, a key-value store kept in a file (PlayerPrefs.txt) in the data folder, written on every change and on Save. Not the real engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class PlayerPrefs {
		static Dictionary<string, string> s_Entries;

		static string FilePath {
			get { return Path.Combine(Engine.DataFolder, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, string> Entries {
			get {
				if (s_Entries == null)
					Load();
				return s_Entries;
			}
		}

		public static bool HasKey(string key) {
			return Entries.ContainsKey(key);
		}

		public static string GetString(string key) { return GetString(key, ""); }

		public static string GetString(string key, string defaultValue) {
			string value;
			return Entries.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value) {
			if (key == null)
				throw new ArgumentNullException("key");
			Entries[key] = value ?? "";
			Save();
		}

		public static void DeleteAll() {
			Entries.Clear();
			Save();
		}

		// Writes the store to its file: a line "key<TAB>value" each, tabs, newlines and backslashes escaped.
		public static void Save() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> pair in Entries)
				sb.Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value)).Append('\n');
			string path = FilePath;
			string temp = path + ".tmp";
			File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
			File.Move(temp, path, true);
		}

		// Forgets the cache; the next call reads the data folder's file.
		internal static void Reload() {
			s_Entries = null;
		}

		static void Load() {
			s_Entries = new Dictionary<string, string>();
			string path = FilePath;
			if (!File.Exists(path))
				return;
			foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n')) {
				int tab = line.IndexOf('\t');
				if (tab < 0)
					continue;
				s_Entries[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
			}
		}

		static string Escape(string s) {
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length) {
					char n = s[++i];
					sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
				} else {
					sb.Append(c);
				}
			}
			return sb.ToString();
		}
	}
}
