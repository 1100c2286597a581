/*
 * Each test starts a fresh Play, drives the menus with click, wait, menu and send commands, and
 * checks PlayerData, PurchaseController answers and the shown labels. Some tests set PlayerData
 * directly between runs to put the store in a given state first. Network purchases run inside a
 * LocalWeb scope, and VirtualStore.TestPaysNext makes the next one paid. Without that scope, packs
 * report no network. Theories tabulate power-up, gear, continue-pack and energy-recharge cases.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// The store and the economy - items, power-up levels, gear, characters, coin packs, local prices,
// energy, the daily bonus, the editor menus and cheats.
public class StoreTests
{
	[Fact]
	public void BuysItemsOrOpensNotEnough()
	{
		Play p = new Play();
		// Add Coins gives 50000, and Ahead1000 costs 2000, leaving 48000.
		p.Run("wait 2", "menu GameController Add Coins", "click Store", "wait 1", "click Ahead1000");
		Assert.Equal(48000, PlayerData.currency);
		Assert.Equal(1, PlayerData.utilsAhead1000);
		// Resurrect is paid in gems, so with none the NotEnoughGems view opens and nothing is
		// bought.
		string shown = p.Run("click Resurrect", "show");
		Assert.Contains("top view: NotEnoughGems", shown);
		Assert.Contains("label UI Root/StoreView/Ahead1000/Count: 1", shown);
		Assert.Equal(0, PlayerData.utilsResurrect);
		Assert.Equal(0, PlayerData.gems);
		p.NoErrors();
	}

	[Fact]
	public void BuysTheNextPowerupLevel()
	{
		Play p = new Play();
		// Magnet starts at level 1, so level 2 costs 4500 (50000 to 45500) and the next level
		// shows 9,000.
		string shown = p.Run("wait 2", "menu GameController Add Coins", "click Store", "wait 1", "click Magnet", "show");
		Assert.Equal(2, PlayerData.powerupMagnet);
		Assert.Equal(45500, PlayerData.currency);
		Assert.Contains("label UI Root/StoreView/Magnet/Count: Lv 02", shown);
		Assert.Contains("label UI Root/StoreView/Magnet/Price: 9,000", shown);
		p.NoErrors();
	}

	// From a level: the next level's price in coins or gems, or nothing at the top level.
	[Theory]
	[InlineData(1, 45500, 10, 2, "Price: 9,000")]
	[InlineData(3, 50000, 5, 4, "Price: 18,000")]
	[InlineData(4, 32000, 10, 5, "Price: Max Lv")]
	[InlineData(5, 50000, 10, 5, "Price: Max Lv")]
	public void PowerupPricesAndLevels(int level, int coins, int gems, int newLevel, string price)
	{
		// Rows: level 1 to 2 costs 4500 coins; level 3 to 4 costs 5 of the 10 gems and shows
		// 18,000 next; level 4 to 5 costs 18000 coins (50000 to 32000) and shows Max Lv; at level
		// 5 nothing is charged.
		Play p = new Play();
		p.Run("wait 2", "menu GameController Add Coins", "menu GameController Add 10 Gems");
		// Set before the store opens, so the store builds its buttons from this level.
		PlayerData.powerupBoost = level;
		string shown = p.Run("click Store", "wait 1", "click Boost", "show");
		Assert.Equal(newLevel, PlayerData.powerupBoost);
		Assert.Equal(coins, PlayerData.currency);
		Assert.Equal(gems, PlayerData.gems);
		Assert.Contains("label UI Root/StoreView/Boost/" + price, shown);
	}

	[Fact]
	public void LevelsAlreadyHadAreNotSoldAgain()
	{
		Play p = new Play();
		p.Run("wait 2", "menu GameController Add Coins");
		PlayerData.powerupMagnet = 3;
		PlayerData.utilsShield = 2;
		// Both mappings name the level the player already has, so neither the levels nor the coins
		// change.
		PurchaseController.GetInstance().tryBuyPowerup(new PowerupMapping(PowerupsController.PowerupType.Magnet, 3, CurrencyType.Coin, 9000));
		Assert.False(PurchaseController.GetInstance().tryBuyUpgrade(new UpgradeMapping(UpgradeBtnController.UtilityType.Shield, 2, CurrencyType.Coin, 6000)));
		Assert.Equal(3, PlayerData.powerupMagnet);
		Assert.Equal(2, PlayerData.utilsShield);
		Assert.Equal(50000, PlayerData.currency);
	}

	[Fact]
	public void GearUpgradesEquipsExplainsAndLastsIntoTheRun()
	{
		Play p = new Play();
		// Upgrading the helmet costs 3000 (50000 to 47000), reaches level 1 and shows 6,000 for
		// level 2.
		p.Run("wait 2", "menu GameController Add Coins", "click CharacterStore", "wait 1", "click closeTutorial", "click upgradeHelmet");
		string shown = p.Run("click equipHelmet", "click infoHelmet", "wait 2", "show");
		Assert.Equal(47000, PlayerData.currency);
		Assert.Contains("label UI Root/CharacterStoreView/Upgrades/Helmet/ItemLv: Lv 01", shown);
		Assert.Contains("label UI Root/CharacterStoreView/Upgrades/Helmet/upgradeHelmet/ItemPrice: 6,000", shown);
		Assert.Contains("label UI Root/CharacterStoreView/Upgrades/Helmet/equipHelmet/OnOff: On", shown);
		Assert.Contains("InfoDesc: The helmet saves you from a missed duck, once for each of its levels.", shown);
		p.Run("click CharStoreToStart", "wait 3");
		// The equipped helmet's level carries into the run as HealthHelm; boots that were never
		// bought stay at 0.
		Assert.Equal(1f, GameController.GetInstance().HealthHelm);
		Assert.Equal(0f, GameController.GetInstance().HealthBoots);
		p.NoErrors();
	}

	// A gear level's next price in coins or gems from the character's upgradeMappings, or Max Lv.
	[Theory]
	[InlineData(0, "ItemPrice: 3,000", "UI_icon_l")]
	[InlineData(3, "ItemPrice: 10", "UI_icon_l4")]
	[InlineData(5, "ItemPrice: Max Lv", null)]
	public void GearPricesAndLevels(int level, string price, string icon)
	{
		Play p = new Play();
		p.Run("wait 2");
		// Set before the character store opens, so its labels start from this level.
		PlayerData.utilsBoots = level;
		string shown = p.Run("click CharacterStore", "wait 1", "show");
		Assert.Contains("Boots/upgradeBoots/" + price, shown);
		// At the top level the price reads Max Lv and no currency icon is shown.
		if (icon == null)
			Assert.DoesNotContain("Boots/upgradeBoots/CurrencyIcon", shown);
		else
			Assert.Contains("Boots/upgradeBoots/CurrencyIcon: " + icon, shown);
	}

	[Fact]
	public void BuysAndChoosesCharacters()
	{
		Play p = new Play();
		string finished = null;
		// Records the name passed to the static event when a character purchase finishes.
		PurchaseController.OnFinishPurchaseChar += c => finished = c;
		// Atom2 costs 20000 coins (50000 to 30000), the same price getRequiredPriceForPurchase
		// gives below.
		p.Run("wait 2", "menu GameController Add Coins", "click CharacterStore", "wait 1", "click nextCharacter", "click buyCharacter");
		Assert.Equal("Atom2", finished);
		Assert.True(PlayerData.getCharacterUnlocked("Atom2"));
		Assert.Equal(30000, PlayerData.currency);
		Assert.Contains("top view: NotEnoughGems", p.Run("click nextCharacter", "click buyCharacter", "show"));
		Assert.False(PlayerData.getCharacterUnlocked("Atom3"));
		// Two steps back from Atom3 reach AstroBoy, which is then chosen.
		p.Run("click RemoveView", "wait 1", "click previousCharacter", "click previousCharacter", "click chooseCharacter");
		Assert.Equal("AstroBoy", PlayerData.currentCharacter);
		p.Run("click nextCharacter", "click chooseCharacter", "click CharStoreToStart", "wait 2");
		// The chosen character is the one the run's player controller uses.
		Assert.Equal("Atom2", GameController.GetInstance().playerController.playerCharacter);
		p.NoErrors();
	}

	[Fact]
	public void CharacterPriceWhenAlreadyUnlocked()
	{
		Play p = new Play();
		p.Run("wait 2", "menu GameController Add Coins");
		PurchaseController purchase = PurchaseController.GetInstance();
		Assert.Equal(20000, purchase.getRequiredPriceForPurchase("Atom2"));
		Assert.Equal("$1.99", purchase.getRequiredIAPForPurchase("Uran"));
		PlayerData.setCharacterUnlocked("Atom2", true);
		PlayerData.setCharacterUnlocked("Uran", true);
		// Once unlocked, the coin price drops to 0 and the IAP price to null, so the store shows
		// an empty price and hides the buy button.
		Assert.Equal(0, purchase.getRequiredPriceForPurchase("Atom2"));
		Assert.Null(purchase.getRequiredIAPForPurchase("Uran"));
		string shown = p.Run("click CharacterStore", "wait 1", "click closeTutorial", "click nextCharacter", "show");
		Assert.Contains("label UI Root/CharacterStoreView/CharPrice: \n", shown);
		Assert.Contains("no active object buyCharacter", p.Run("click buyCharacter"));
		Assert.Equal(50000, PlayerData.currency);
	}

	[Theory]
	[InlineData("Puppy_6", "Uran")]
	[InlineData("Puppy_7", null)]
	[InlineData("pointsCoins", null)]
	public void ProductIdToCharacter(string productId, string character)
	{
		new Play().Run("wait 2");
		// An unknown product id maps to no character.
		Assert.Equal(character, GameCharSceneSetting.GetGameCharSceneSetting().productIdToChar(productId));
	}

	[Fact]
	public void CoinPackWithoutNetworkSaysSoAndFreeCoinsReportOffers()
	{
		Play p = new Play();
		p.Run("wait 2", "click IAP", "wait 1", "click Pack1");
		// RunUntil keeps running until the output matches; Free then reports an Offers event.
		Assert.Contains("popup: No network connection", p.RunUntil(o => o.Contains("popup:")));
		Assert.Contains("event: Offers", p.Run("click PopUpClose", "click Free"));
		Assert.Equal(0, PlayerData.currency);
	}

	[Fact]
	public void CoinPackThroughTheNetworkFailsUnpaidAndPaysWhenPaid()
	{
		Play p = new Play();
		p.Run("wait 2", "click IAP", "wait 1");
		// Inside the LocalWeb scope the network is reachable, so an unpaid purchase fails rather
		// than reporting no network.
		using (new LocalWeb(true)) {
			p.Run("click Pack1");
			Assert.Contains("popup: Purchase Failed", p.RunUntil(o => o.Contains("popup:")));
			Assert.Equal(0, PlayerData.currency);
			// Marks the next purchase as paid, so Pack1 grants its 30000 coins.
			Muneris.VirtualStore.VirtualStore.TestPaysNext = true;
			p.Run("click PopUpClose", "click Pack1");
			Assert.Contains("popup: Thank you for your purchase!30000 Coins received!", p.RunUntil(o => o.Contains("popup:")));
		}
		Assert.Equal(30000, PlayerData.currency);
	}

	[Fact]
	public void IapCharacterIsUnlockedWhenPaid()
	{
		Play p = new Play();
		p.Run("wait 2", "click CharacterStore", "wait 1", "click closeTutorial", "click previousCharacter");
		using (new LocalWeb(true)) {
			Muneris.VirtualStore.VirtualStore.TestPaysNext = true;
			p.Run("click buyCharacter");
			// Waits for the unlock; the paid character also becomes the current one.
			p.RunUntil(o => PlayerData.getCharacterUnlocked("Uran"));
		}
		Assert.True(PlayerData.getCharacterUnlocked("Uran"));
		Assert.Equal("Uran", PlayerData.currentCharacter);
	}

	// The continue screen's pack, when a run dies with an empty purse: the smallest pack that covers the missing coins.
	[Theory]
	[InlineData(100, "Pack1")]
	[InlineData(50000, "Pack2")]
	[InlineData(3000000, "Pack5")]
	public void ContinuePackCoversTheMissingCoins(int continuePrice, string pack)
	{
		// Rows: with no coins, a continue price of 100 needs Pack1, 50000 needs Pack2 and 3000000
		// needs Pack5.
		Play p = new Play();
		p.Run("wait 2");
		GameController.GetInstance().continuePrice = continuePrice;
		// Waiting after the start lets the run reach the continue prompt.
		Assert.Contains("state: askForContinue", p.Run("click TapToStart", "wait 11", "show"));
		IAPBtn btn = UnityEngine.Engine.AllGameObjects().First(g => g.name == "ContinueIAP").GetComponent<IAPBtn>();
		Assert.Equal(pack, btn.iapType.ToString());
	}

	[Fact]
	public void PriceTagsShowTheCataloguePrices()
	{
		Play p = new Play();
		string shown = p.Run("wait 2", "click IAP", "wait 1", "show");
		// Local prices are keyed by the product's title.
		Assert.Equal("$0.99", PurchaseController.localizedPrice["30000 Coins"]);
		Assert.Contains("label UI Root/IAPView/Pack1/Price: $0.99", shown);
		Assert.Contains("label UI Root/IAPView/Pack5/Price: $39.99", shown);
		Assert.Contains("label UI Root/IAPView/BestValuePrice: $19.99", shown);
	}

	[Fact]
	public void RunsTakeEnergyAndGemsBuyIt()
	{
		Play p = new Play();
		p.Run("wait 2");
		// One energy allows exactly one run, so the next start opens AddEnergy.
		PlayerData.energy = 1;
		p.Run("click TapToStart", "wait 2", "click Pause", "wait 1", "click MainMenu", "wait 1");
		Assert.Equal(0, PlayerData.energy);
		Assert.Contains("top view: AddEnergy", p.Run("click TapToStart", "show"));
		Assert.Contains("top view: NotEnoughGems", p.Run("click buyEnergy", "show"));
		// With 10 gems, buying energy costs one gem, fills it to 5 and closes the view.
		string shown = p.Run("click RemoveView", "menu GameController Add 10 Gems", "click buyEnergy", "wait 1", "show");
		Assert.Contains("top view: None", shown);
		Assert.Contains("label UI Root/TitleView/Energy: 5", shown);
		Assert.Equal(9, PlayerData.gems);
		p.NoErrors();
	}

	// One energy comes back every ten minutes since the charge started, up to five.
	[Theory]
	[InlineData(2, 1250, 4, 1200)]
	[InlineData(3, 599, 3, 0)]
	[InlineData(0, 36000, 5, -1)]
	public void EnergyRechargeTiming(int energy, int secondsAgo, int expected, int startMovedBy)
	{
		// Rows: 2 energy charged 1250 s ago gains two 600 s steps to 4, and the start moves 1200 s
		// later, keeping the 50 s remainder; 599 s is short of one step, so nothing changes; 36000
		// s caps at 5 and clears the start.
		Play p = new Play();
		p.Run("wait 2");
		DateTime start = DateTime.Now.AddSeconds(-secondsAgo);
		PlayerData.energy = energy;
		// Saved in round-trip "o" form, which is parsed back with RoundtripKind for an exact
		// comparison.
		PlayerData.energyChargeStartTime = start.ToString("o");
		p.Run("wait 1.5");
		Assert.Equal(expected, PlayerData.energy);
		if (startMovedBy < 0)
			Assert.Equal("", PlayerData.energyChargeStartTime);
		else
			Assert.Equal(start.AddSeconds(startMovedBy), DateTime.Parse(PlayerData.energyChargeStartTime, null, DateTimeStyles.RoundtripKind));
	}

	[Fact]
	public void DailyBonusOncePerDay()
	{
		Play p = new Play();
		// The first claim of the day gives one Resurrect.
		string shown = p.Run("wait 2", "click DailyBonus", "wait 1", "show");
		Assert.Contains("label UI Root/DailyBonusView/Reward: Resurrect", shown);
		Assert.Equal(1, PlayerData.utilsResurrect);
		Assert.Contains("state: startMenu", p.Run("wait 2", "show"));
		// A second claim the same day shows a countdown and gives nothing.
		shown = p.Run("click DailyBonus", "wait 3", "show");
		Assert.Contains("state: dailyBonus", shown);
		Assert.Contains("label UI Root/DailyBonusView/NextBonusTime: Next bonus in", shown);
		Assert.Equal(1, PlayerData.utilsResurrect);
		Assert.Equal(0, PlayerData.utilsAhead1000);
		p.NoErrors();
	}

	[Fact]
	public void EditorMenusAndCheats()
	{
		Play p = new Play();
		p.Run("wait 2", "menu GameController Add Coins", "menu GameController Add 10 Gems", "menu GameController Add 100 Gems");
		// Send calls a handler by name with its argument: 500 coins and 3 gems added to 50000
		// coins and 110 gems give 50500 and 113.
		Assert.Contains("popup: 500 Coins received!", p.Run("send GameController d_OnVenderPointsReceived 500"));
		Assert.Contains("popup: You've received 3 Gems!", p.Run("click PopUpClose", "send GameController d_OnGemReceived 3"));
		Assert.Equal(50500, PlayerData.currency);
		Assert.Equal(113, PlayerData.gems);
		GameCharSceneInfo info = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo();
		info.utilMappings = new UtilMapping[0];
		// The menu refills the emptied mappings with three default entries.
		p.Run("menu GameCharSceneSetting Add Default Values");
		Assert.Equal(3, info.utilMappings.Length);
		// Buying by product id without a network gives the same popup as a pack.
		p.Run("click PopUpClose", "send PurchaseController c_buy 300.coins");
		Assert.Contains("popup: No network connection", p.RunUntil(o => o.Contains("popup:")));
		// Deleting all saves resets coins and gems to 0.
		p.Run("menu GameController Delete All Saves");
		Assert.Equal(0, PlayerData.currency);
		Assert.Equal(0, PlayerData.gems);
	}
}
