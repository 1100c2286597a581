// Stand-in for NGUI: Localization (the language singleton: `key = value` language files, Get, OnLocalize). Not the real NGUI.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInst;

	// The language used when no language was chosen before (PlayerPrefs "Language"); the first language when empty.
	public string startingLanguage;
	// One text asset per language, named after the language; lines `key = value`.
	public TextAsset[] languages;

	string mLanguage;
	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	// The live Localization: the one in the scene, or a new one when the scene has none.
	public static Localization instance
	{
		get
		{
			if (mInst == null)
			{
				Object[] found = Object.FindObjectsOfType(typeof(Localization));
				if (found != null && found.Length > 0) mInst = found[0] as Localization;
				if (mInst == null)
				{
					GameObject go = new GameObject("_Localization");
					DontDestroyOnLoad(go);
					mInst = go.AddComponent<Localization>();
				}
			}
			return mInst;
		}
	}

	// The first Localization awake is the one in use; a later one stays idle while the first lives.
	void Awake()
	{
		if (mInst == null) mInst = this;
	}

	void OnDestroy()
	{
		if (mInst == this) mInst = null;
	}

	void Start()
	{
		if (string.IsNullOrEmpty(mLanguage) && languages != null && languages.Length > 0)
		{
			string lang = startingLanguage;
			if (string.IsNullOrEmpty(lang) && languages[0] != null) lang = languages[0].name;
			if (PlayerPrefs.HasKey("Language")) lang = PlayerPrefs.GetString("Language");
			currentLanguage = lang;
		}
	}

	// The language in use. Setting it loads the language file of that name, remembers the choice
	// (PlayerPrefs "Language") and sends OnLocalize(this) to every active GameObject.
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (mLanguage == value) return;

			if (string.IsNullOrEmpty(value))
			{
				mDictionary.Clear();
				mLanguage = value;
				return;
			}

			TextAsset asset = null;
			if (languages != null)
			{
				for (int i = 0; i < languages.Length; i++)
				{
					if (languages[i] != null && languages[i].name == value)
					{
						asset = languages[i];
						break;
					}
				}
			}

			if (asset == null)
			{
				Debug.LogError("Localization: no language file named " + value);
				return;
			}
			Load(asset);
		}
	}

	void Load(TextAsset asset)
	{
		mDictionary = Parse(asset.text);
		mLanguage = asset.name;
		PlayerPrefs.SetString("Language", mLanguage);

		Object[] all = Object.FindObjectsOfType(typeof(GameObject));
		if (all == null) return;
		for (int i = 0; i < all.Length; i++)
		{
			GameObject go = all[i] as GameObject;
			if (go != null) go.SendMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	// `key = value` lines; blank lines and `//` comments are skipped, a written \n is a line break,
	// a later line overrides an earlier one with the same key.
	static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(text)) return dict;

		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			string trimmed = line.Trim();
			if (trimmed.Length == 0 || trimmed.StartsWith("//")) continue;

			int eq = line.IndexOf('=');
			if (eq < 0) continue;
			string key = line.Substring(0, eq).Trim();
			if (key.Length == 0) continue;
			string val = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
			dict[key] = val;
		}
		return dict;
	}

	// The text of the key in the current language, or the key itself when it has none.
	public string Get(string key)
	{
		if (key == null) return null;
		string val;
		if (mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}
}
