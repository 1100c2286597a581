using UnityEngine;

// Where the game's files are saved, and the Easy Save settings they are saved with.
public class LocalSaveConfig
{
	static public ES2Settings ES2Config = new ES2Settings();

	static public string GetSavePath(string fileName)
	{
		return Application.persistentDataPath + "/" + fileName;
	}
}
