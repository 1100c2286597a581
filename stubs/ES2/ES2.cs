// Stand-in for Easy Save 2 (ES2): Save, Load and Exists of a string at a path, as files in the data folder. Not the real ES2.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public class ES2Settings
{
}

public static class ES2
{
	// Writes the text to the file at path (relative paths are under Application.persistentDataPath),
	// through a temporary file so that a failed write never leaves half a save.
	public static void Save(string data, string path, ES2Settings settings)
	{
		string file = FullPath(path);
		string dir = Path.GetDirectoryName(file);
		if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
		string temp = file + ".tmp";
		File.WriteAllText(temp, data ?? "", new UTF8Encoding(false));
		File.Move(temp, file, true);
	}

	// Reads the file at path back; a missing file throws FileNotFoundException.
	public static T Load<T>(string path, ES2Settings settings)
	{
		string file = FullPath(path);
		if (!File.Exists(file)) throw new FileNotFoundException("ES2: no file at " + path, file);
		string text = File.ReadAllText(file, Encoding.UTF8);
		if (typeof(T) == typeof(string)) return (T)(object)text;
		return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
	}

	public static bool Exists(string path, ES2Settings settings)
	{
		return File.Exists(FullPath(path));
	}

	static string FullPath(string path)
	{
		if (string.IsNullOrEmpty(path)) throw new ArgumentException("ES2: empty path");
		if (Path.IsPathRooted(path)) return path;
		return Path.Combine(Application.persistentDataPath, path);
	}
}
