/*
 * Drives the game through a Play harness that takes text commands and returns what it shows, then
 * checks static player data and saved preferences. Saves are checked by starting a second Play on
 * the first one's data folder. Conversion is checked by writing old-format encrypted keys before
 * any Play starts. The last test walks every static delegate field in the game's assembly by
 * reflection to compare leftover handlers across a scene reload.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The game starts at its main menu, and its saves last, are checked and are converted.
public class StartTests
{
	[Fact]
	public void StartsAtTheMainMenu()
	{
		Play p = new Play();
		string shown = p.Run("wait 2", "show");
		p.NoErrors();
		Assert.Contains("state: startMenu", shown);
		// The version label must be the app config's version with a "v" in front.
		Assert.Contains("label UI Root/TitleView/VersionNum: v" + AppConfigController.GetCurrentAppConfig().version, shown);
		Assert.Equal("AstroBoy", PlayerData.currentCharacter);
		Assert.True(PlayerData.getCharacterUnlocked("AstroBoy"));
		Assert.Equal("English", Localization.instance.currentLanguage);
	}

	[Fact]
	public void SavesLastAcrossStartsEncrypted()
	{
		Play first = new Play();
		first.Run("menu GameController Add Coins", "quit");
		// Passing first.Data reuses the same saves folder, so the second start reads what the
		// first wrote when it quit.
		Play second = new Play(first.Data);
		Assert.Contains("purse: coins 50000 gems 0", second.Run("show"));
		string saves = File.ReadAllText(Path.Combine(first.Data, "PlayerPrefs.txt"));
		// The purse shows 50000, but the raw saves file must not hold that number as plain text.
		Assert.DoesNotContain("50000", saves);
	}

	[Fact]
	public void TamperedCoinsFailAsWritten()
	{
		Play p = new Play();
		p.Run("menu GameController Add Coins");
		// Replaces the saved coins with a string the game did not write, after which reading the
		// currency must throw.
		PlayerPrefs.SetString("cCoins", "0123456789abcdef0123456789abcdef");
		Assert.Throws<System.NullReferenceException>(() => PlayerData.currency);
	}

	[Fact]
	public void VersionOneSavesAreConverted()
	{
		string data = Play.NewData();
		// Resetting the engine on a fresh folder lets the version 1 keys be written before the
		// game loads them.
		Engine.Reset(data);
		PlayerPrefs.SetString("saveVersion", "1");
		// Each old value is encrypted with TEA, keyed on the device identifier.
		PlayerPrefs.SetString("highestScore", new TEA().Encrypt("1234", SystemInfo.deviceUniqueIdentifier));
		PlayerPrefs.SetString("availableCoins", new TEA().Encrypt("700", SystemInfo.deviceUniqueIdentifier));
		PlayerPrefs.SetString("availableGems", new TEA().Encrypt("9", SystemInfo.deviceUniqueIdentifier));
		PlayerPrefs.SetString("referralCodeShared", new TEA().Encrypt("True", SystemInfo.deviceUniqueIdentifier));
		PlayerPrefs.Save();
		// Starting the game on this folder converts the saves, so the version becomes "2" and
		// every value reads back unchanged.
		new Play(data);
		Assert.Equal("2", PlayerPrefs.GetString("saveVersion"));
		Assert.Equal(1234, PlayerData.highestScore);
		Assert.Equal(700, PlayerData.currency);
		Assert.Equal(9, PlayerData.gems);
		Assert.True(PlayerData.referralCodeShared);
	}

	// The static events' handlers that are static methods or belong to a destroyed object.
	static List<string> Handlers()
	{
		List<string> handlers = new List<string>();
		foreach (System.Type t in typeof(GameController).Assembly.GetTypes())
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (f.GetValue(null) is System.Delegate d)
					foreach (System.Delegate h in d.GetInvocationList())
						if (h.Target == null || h.Target is Object o && o == null)
							handlers.Add(t.Name + "." + f.Name + " -> " + h.Method.Name + (h.Target == null ? "" : " (destroyed)"));
		// Sorting makes the list independent of type and field order, so two snapshots compare
		// with Assert.Equal.
		handlers.Sort();
		return handlers;
	}

	[Fact]
	public void ASceneReloadLeavesNoHandlerBehind()
	{
		Play p = new Play();
		p.Run("wait 2", "click TapToStart", "wait 3", "click Pause", "click MainMenu", "wait 1");
		List<string> before = Handlers();
		// The same round is replayed after a reload, so handlers left behind by the old scene
		// would lengthen the second list.
		Application.LoadLevel("Game_Kitty");
		p.Run("wait 2", "click TapToStart", "wait 3", "click Pause", "click MainMenu", "wait 1");
		Assert.Equal(before, Handlers());
	}
}
