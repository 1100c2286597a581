using UnityEngine;

// The store's item button: a utility (Ahead 1000, Ahead 2500, Resurrect) bought by the piece, or the next
// level of a power-up. A click finds the item's price in the GameCharSceneInfo and buys it through
// PurchaseController; the labels show the price and the count or level.
public class StoreUtil : MonoBehaviour {
	
	public enum UtilityType
	{
		Ahead1000,
		Ahead2500,
		Resurrect
	}
	
	public const int MaxPowerupLevel = 5;
	
	// a power-up level instead of a utility
	public bool isPowerup = false;
	public UtilityType utilityType;
	public PowerupsController.PowerupType powerupType;
	// the currency to pay in when the item is sold for coins and for gems
	public CurrencyType currencyType = CurrencyType.Coin;
	
	public UILabel uiLabel_Price;
	public UILabel uiLabel_Count;
	public UISprite uis_CurrencyIcon;
	public string spriteName_coin = "UI_icon_l";
	public string spriteName_gem = "UI_icon_l4";
	
	void Awake()
	{
		PurchaseController.OnUtilUpgraded += onUtilUpgraded;
		PurchaseController.OnPowerupUpgraded += onPowerupUpgraded;
	}
	
	void OnDestroy()
	{
		PurchaseController.OnUtilUpgraded -= onUtilUpgraded;
		PurchaseController.OnPowerupUpgraded -= onPowerupUpgraded;
	}
	
	void OnEnable()
	{
		if (GameCharSceneSetting.GetGameCharSceneSetting() != null
			&& GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo() != null)
		{
			updateLabels();
		}
	}
	
	void onUtilUpgraded(UtilityType type)
	{
		if (!isPowerup && type == utilityType)
			updateLabels();
	}
	
	void onPowerupUpgraded(PowerupsController.PowerupType type)
	{
		if (isPowerup && type == powerupType)
			updateLabels();
	}
	
	void OnClick()
	{
		MenuController menu = MenuController.GetInstance();
		if (menu != null && (menu._isPopUp || menu._isRatePopUp || menu.GetTopView() != UIViewType.None))
			return;
		
		if (isPowerup)
		{
			PowerupMapping map = getNextPowerupMapping();
			if (map == null)
			{
				Debug.Log("StoreUtil: " + powerupType + " is at its top level");
				return;
			}
			PurchaseController.GetInstance().tryBuyPowerup(map);
		}
		else
		{
			UtilMapping map = getUtilMapping();
			if (map == null)
			{
				Debug.LogWarning("StoreUtil: no price for " + utilityType);
				return;
			}
			PurchaseController.GetInstance().tryBuyUtil(map);
		}
	}
	
	// The utility's price: the one in the chosen currency, else the first one listed.
	UtilMapping getUtilMapping()
	{
		UtilMapping found = null;
		foreach (UtilMapping m in GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().utilMappings)
		{
			if (m.type != utilityType)
				continue;
			if (m.currency == currencyType)
				return m;
			if (found == null)
				found = m;
		}
		return found;
	}
	
	int getPowerupLevel()
	{
		switch (powerupType)
		{
			case PowerupsController.PowerupType.Boost: return PlayerData.powerupBoost;
			case PowerupsController.PowerupType.CoinValue: return PlayerData.powerupCoinValues;
			case PowerupsController.PowerupType.Invisible: return PlayerData.powerupInvisibility;
			case PowerupsController.PowerupType.Magnet: return PlayerData.powerupMagnet;
			case PowerupsController.PowerupType.MegaCoin: return PlayerData.powerupMegaCoin;
		}
		return 0;
	}
	
	int getUtilCount()
	{
		switch (utilityType)
		{
			case UtilityType.Ahead1000: return PlayerData.utilsAhead1000;
			case UtilityType.Ahead2500: return PlayerData.utilsAhead2500;
			case UtilityType.Resurrect: return PlayerData.utilsResurrect;
		}
		return 0;
	}
	
	// The price of the level after the current one, or null at the top level.
	PowerupMapping getNextPowerupMapping()
	{
		int nextLevel = getPowerupLevel() + 1;
		if (nextLevel > MaxPowerupLevel)
			return null;
		
		foreach (PowerupMapping m in GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().powerupMappings)
		{
			if (m.type == powerupType && m.level == nextLevel)
				return m;
		}
		return null;
	}
	
	void updateLabels()
	{
		CurrencyType currency = CurrencyType.Coin;
		int cost = -1;
		
		if (isPowerup)
		{
			PowerupMapping map = getNextPowerupMapping();
			if (map != null)
			{
				currency = map.currency;
				cost = map.cost;
			}
			if (uiLabel_Count != null)
				uiLabel_Count.text = "Lv " + getPowerupLevel().ToString("d2");
		}
		else
		{
			UtilMapping map = getUtilMapping();
			if (map != null)
			{
				currency = map.currency;
				cost = map.cost;
			}
			if (uiLabel_Count != null)
				uiLabel_Count.text = getUtilCount().ToString();
		}
		
		if (uiLabel_Price != null)
			uiLabel_Price.text = cost >= 0 ? cost.ToString("#,##0") : "Max Lv";
		
		if (uis_CurrencyIcon != null)
		{
			uis_CurrencyIcon.enabled = cost >= 0;
			uis_CurrencyIcon.spriteName = currency == CurrencyType.Coin ? spriteName_coin : spriteName_gem;
		}
	}
}
