using System.IO;
using UnityEngine;
using Xunit;

// Issue #2: the game starts at its main menu, and its saves last, are checked and are converted.
public class StartTests
{
	[Fact]
	public void StartsAtTheMainMenu()
	{
		Play p = new Play();
		string shown = p.Run("wait 2", "show");
		p.NoErrors();
		Assert.Contains("state: startMenu", shown);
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
		Play second = new Play(first.Data);
		Assert.Contains("purse: coins 50000 gems 0", second.Run("show"));
		string saves = File.ReadAllText(Path.Combine(first.Data, "PlayerPrefs.txt"));
		Assert.DoesNotContain("50000", saves);
	}

	[Fact]
	public void TamperedCoinsFailAsWritten()
	{
		Play p = new Play();
		p.Run("menu GameController Add Coins");
		PlayerPrefs.SetString("cCoins", "0123456789abcdef0123456789abcdef");
		Assert.Throws<System.NullReferenceException>(() => PlayerData.currency);
	}

	[Fact]
	public void VersionOneSavesAreConverted()
	{
		string data = Play.NewData();
		Engine.Reset(data);
		PlayerPrefs.SetString("saveVersion", "1");
		PlayerPrefs.SetString("highestScore", new TEA().Encrypt("1234", SystemInfo.deviceUniqueIdentifier));
		PlayerPrefs.Save();
		new Play(data);
		Assert.Equal("2", PlayerPrefs.GetString("saveVersion"));
		Assert.Equal(1234, PlayerData.highestScore);
	}
}
