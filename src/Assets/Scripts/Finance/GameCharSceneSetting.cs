/*
 * Holds per-app configuration for characters, pricing, missions and store catalogs, and exposes it
 * through one persistent instance. Awake indexes the inspector list by bundle ID and copies the
 * current bundle's languages into the localization component. Start then builds the pricing and
 * mission lookups for the current bundle only, and sorts each entry's consumable packages. The
 * lookups read these dictionaries, so calls made before Start see empty maps or a null current
 * entry. An editor context-menu action fills empty catalog arrays with default prices.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCharSceneSetting : MonoBehaviour
{
	/// <summary>
	/// Must be assigned in the inspector, because Awake writes the current bundle's languages into
	/// it.
	/// </summary>
	public Localization localization;

	/// <summary>
	/// The serialized source data, one entry per bundle ID; every dictionary below is rebuilt from
	/// it at runtime.
	/// </summary>
	public List<GameCharSceneInfo> GameCharSceneInfoList;
	public Dictionary<string, GameCharSceneInfo> GameCharSceneMaps = new Dictionary<string, GameCharSceneInfo>();
	/// <summary>
	/// Keyed by charType and filled only from the current bundle's charPricing; when a key repeats,
	/// the first entry is kept.
	/// </summary>
	public Dictionary<string, CharPricingInfo> PricingMaps = new Dictionary<string, CharPricingInfo>();
	/// <summary>
	/// Keyed by missionKey from the current bundle; when a key repeats, the first achievement is
	/// kept.
	/// </summary>
	public Dictionary<MissionsController.MissionList, MissionAchievement> missionAchievementMaps = new Dictionary<MissionsController.MissionList, MissionAchievement>();

	private GameCharSceneInfo currentGameCharSceneInfo;
	static private GameCharSceneSetting _Instance;

	// Use this for initialization
	void Awake()
	{
		// The search also counts this component, so a count above one means another instance
		// already exists. Only this component is destroyed, not its GameObject, and _Instance
		// stays pointing at the first instance.
		if (FindObjectsOfType(typeof(GameCharSceneSetting)).Length > 1)
		{
			DestroyImmediate(this);
			Debug.Log("Double GameCharSceneSetting");
			return;
		}

		_Instance = this;
		DontDestroyOnLoad(gameObject);

		// init must run before updateLocalization, which looks up GameCharSceneMaps by the current
		// bundle ID. If that ID is absent, the lookup throws KeyNotFoundException.
		init();
		updateLocalization();
	}

	/// <summary>
	/// Returns null until an instance has run Awake.
	/// </summary>
	static public GameCharSceneSetting GetGameCharSceneSetting()
	{
		return _Instance;
	}

	void Start()
	{
		// Both steps index GameCharSceneMaps by the current bundle ID, which Awake has already
		// filled, and both throw if the ID is missing.
		initCurrentGameCharSceneInfo();
		initAchievementList();
		foreach (GameCharSceneInfo info in GameCharSceneInfoList)
		{
			// Sorts by the type's enum name, then by quantity ascending. For example, Coin 420000
			// follows Coin 90000, and all Coin packages come before Gem packages because "Coin"
			// compares lower than "Gem".
			System.Array.Sort<ConsumablePackageMapping>(info.consumablePackageMappings, (arg1, arg2) =>
			{
				int comparsion = 0;
				if ((comparsion = arg1.type.ToString().CompareTo(arg2.type.ToString())) == 0)
				{
					return arg1.quantity.CompareTo(arg2.quantity);
				}
				else
				{
					return comparsion;
				}
			});
		}
	}

	private void initCurrentGameCharSceneInfo()
	{
		// Every getter that dereferences currentGameCharSceneInfo depends on this assignment, so
		// those getters fail if they are called before Start.
		currentGameCharSceneInfo = GameCharSceneMaps[AppConfigController.GetCurrentAppConfig().bundleID];
		for (int i = 0; i < currentGameCharSceneInfo.charPricing.Count; i++)
		{
			if (!PricingMaps.ContainsKey(currentGameCharSceneInfo.charPricing[i].charType))
			{
				PricingMaps.Add(currentGameCharSceneInfo.charPricing[i].charType, currentGameCharSceneInfo.charPricing[i]);
			}
			else
			{
				Debug.LogWarning("Repeated char pricing");
			}
		}
	}

	private void init()
	{
		for (int i = 0; i < GameCharSceneInfoList.Count; i++)
		{
			if (!GameCharSceneMaps.ContainsKey(GameCharSceneInfoList[i].bundleID))
			{
				GameCharSceneMaps.Add(GameCharSceneInfoList[i].bundleID, GameCharSceneInfoList[i]);
			}
			else
			{
				Debug.LogWarning("Repeated Bundle ID");
			}
		}
	}

	private void initAchievementList()
	{
		List<MissionAchievement> achievementList = GameCharSceneMaps[AppConfigController.GetCurrentAppConfig().bundleID].missionAchievementList;
		for (int i = 0; i < achievementList.Count; i++)
		{
			if (!missionAchievementMaps.ContainsKey(achievementList[i].missionKey))
			{
				missionAchievementMaps.Add(achievementList[i].missionKey, achievementList[i]);
			}
			else
			{
				Debug.LogWarning("Repeated mission Key");
			}
		}
	}

	private void updateLocalization()
	{
		localization.languages = GameCharSceneMaps[AppConfigController.GetCurrentAppConfig().bundleID].language;
	}

	public GameCharSceneInfo getGameCharSceneInfo()
	{
		return currentGameCharSceneInfo;
	}

	/// <summary>
	/// Unlike the getters below, this one indexes the map directly and throws KeyNotFoundException
	/// for an unknown character.
	/// </summary>
	public CurrencyType getBuyCharCurrencyType(string pp)
	{
		return PricingMaps[pp].currencyType;
	}

	public string getCharIAPPricing(string pp)
	{
		if (!PricingMaps.ContainsKey(pp))
		{
			return null;
		}

		return PricingMaps[pp].iapPricing;
	}

	public string getPurchaseCharIAPIndex(string pp)
	{
		if (!PricingMaps.ContainsKey(pp))
		{
			return null;
		}

		return PricingMaps[pp].iapIndex;
	}

	/// <summary>
	/// Returns 0 for an unknown character, the same value a character priced at 0 returns.
	/// </summary>
	public int getCharPricing(string pp)
	{
		if (!PricingMaps.ContainsKey(pp))
		{
			return 0;
		}

		return PricingMaps[pp].price;
	}

	/// <summary>
	/// Scans the map linearly and returns the first key whose productId matches, or null when
	/// nothing matches.
	/// </summary>
	public string productIdToChar(string itemName)
	{
		foreach (KeyValuePair<string, CharPricingInfo> ppm in PricingMaps)
		{
			if (ppm.Value.productId == itemName)
			{
				return ppm.Key;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the same value as getPurchaseCharIAPIndex.
	/// </summary>
	public string charToPackageId(string charId)
	{
		if (PricingMaps.ContainsKey(charId))
		{
			return PricingMaps[charId].iapIndex;
		}
		else
		{
			return null;
		}
	}

	public string getAchievementGoogleKey(MissionsController.MissionList ml)
	{
		if (!missionAchievementMaps.ContainsKey(ml))
		{
			return null;
		}
		// Returns null both for an unmapped mission and for a mapped one with no Google key.
		return missionAchievementMaps[ml].missionGoogleKey;
	}

	public string getAchievementAmazonKey(MissionsController.MissionList ml)
	{
		// Returns the enum member's name and does not consult missionAchievementMaps, so it
		// returns a key even for missions without an achievement entry.
		return ml.ToString();
	}

	public MissionReward getMissionReward(MissionsController.MissionList ml)
	{
		if (!missionAchievementMaps.ContainsKey(ml))
		{
			return null;
		}
		return missionAchievementMaps[ml].missionReward;
	}

	public GameSeries getGameSeriesType()
	{
		return currentGameCharSceneInfo.gameSeries;
	}

	/// <summary>
	/// Runs from the component's inspector menu in the editor. It replaces only arrays of length
	/// zero, so catalogs that already have entries keep them.
	/// </summary>
	[ContextMenu("Add Default Values")]
	void addDefaultValues()
	{
		foreach (GameCharSceneInfo currInfo in GameCharSceneInfoList)
		{
			if (currInfo.consumablePackageMappings.Length == 0)
			{
				List<ConsumablePackageMapping> tmpCPM = new List<ConsumablePackageMapping>();

				tmpCPM.Add(new ConsumablePackageMapping("1", CurrencyType.Coin, 30000));
				tmpCPM.Add(new ConsumablePackageMapping("2", CurrencyType.Coin, 90000));
				tmpCPM.Add(new ConsumablePackageMapping("3", CurrencyType.Coin, 420000));
				tmpCPM.Add(new ConsumablePackageMapping("4", CurrencyType.Coin, 1120000));
				tmpCPM.Add(new ConsumablePackageMapping("5", CurrencyType.Coin, 2400000));

				currInfo.consumablePackageMappings = tmpCPM.ToArray();
			}

			if (currInfo.powerupMappings.Length == 0)
			{
				List<PowerupMapping> tmpPM = new List<PowerupMapping>();

				// Each powerup type gets five tiers. Tier 1 costs 0 Coin, tiers 2, 3 and 5 cost
				// 4500, 9000 and 18000 Coin, and tier 4 costs 5 Gem instead.
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Boost, 1, CurrencyType.Coin, 0));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.CoinValue, 1, CurrencyType.Coin, 0));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Invisible, 1, CurrencyType.Coin, 0));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Magnet, 1, CurrencyType.Coin, 0));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.MegaCoin, 1, CurrencyType.Coin, 0));
				
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Boost, 2, CurrencyType.Coin, 4500));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.CoinValue, 2, CurrencyType.Coin, 4500));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Invisible, 2, CurrencyType.Coin, 4500));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Magnet, 2, CurrencyType.Coin, 4500));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.MegaCoin, 2, CurrencyType.Coin, 4500));
				
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Boost, 3, CurrencyType.Coin, 9000));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.CoinValue, 3, CurrencyType.Coin, 9000));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Invisible, 3, CurrencyType.Coin, 9000));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Magnet, 3, CurrencyType.Coin, 9000));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.MegaCoin, 3, CurrencyType.Coin, 9000));
				
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Boost, 4, CurrencyType.Gem, 5));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.CoinValue, 4, CurrencyType.Gem, 5));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Invisible, 4, CurrencyType.Gem, 5));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Magnet, 4, CurrencyType.Gem, 5));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.MegaCoin, 4, CurrencyType.Gem, 5));
				
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Boost, 5, CurrencyType.Coin, 18000));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.CoinValue, 5, CurrencyType.Coin, 18000));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Invisible, 5, CurrencyType.Coin, 18000));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.Magnet, 5, CurrencyType.Coin, 18000));
				tmpPM.Add(new PowerupMapping(PowerupsController.PowerupType.MegaCoin, 5, CurrencyType.Coin, 18000));

				currInfo.powerupMappings = tmpPM.ToArray();
			}

			if (currInfo.utilMappings.Length == 0)
			{
				List<UtilMapping> tmpUM = new List<UtilMapping>();

				tmpUM.Add(new UtilMapping(StoreUtil.UtilityType.Ahead1000, CurrencyType.Coin, 2000));
				tmpUM.Add(new UtilMapping(StoreUtil.UtilityType.Ahead2500, CurrencyType.Coin, 20000));
				// Ahead2500 appears twice, once priced in Coin and once in Gem.
				tmpUM.Add(new UtilMapping(StoreUtil.UtilityType.Ahead2500, CurrencyType.Gem, 2));
				
				currInfo.utilMappings = tmpUM.ToArray();
			}

			// Upgrade defaults are stored per character, so each CharPricingInfo with an empty
			// array receives its own 15-entry table: three items across five levels, with level 4
			// priced in Gem.
			foreach (CharPricingInfo currCPI in currInfo.charPricing)
			{
				if (currCPI.upgradeMappings.Length == 0)
				{
					List<UpgradeMapping> tmpUPM = new List<UpgradeMapping>();

					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Boots, 1, CurrencyType.Coin, 3000));
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Helmet, 1, CurrencyType.Coin, 3000));
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Shield, 1, CurrencyType.Coin, 3000));
					
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Boots, 2, CurrencyType.Coin, 6000));
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Helmet, 2, CurrencyType.Coin, 6000));
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Shield, 2, CurrencyType.Coin, 6000));
					
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Boots, 3, CurrencyType.Coin, 12000));
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Helmet, 3, CurrencyType.Coin, 12000));
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Shield, 3, CurrencyType.Coin, 12000));

					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Boots, 4, CurrencyType.Gem, 10));
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Helmet, 4, CurrencyType.Gem, 10));
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Shield, 4, CurrencyType.Gem, 10));

					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Boots, 5, CurrencyType.Coin, 18000));
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Helmet, 5, CurrencyType.Coin, 18000));
					tmpUPM.Add(new UpgradeMapping(UpgradeBtnController.UtilityType.Shield, 5, CurrencyType.Coin, 18000));

					currCPI.upgradeMappings = tmpUPM.ToArray();
				}
			}

			if (currInfo.dailyRewardMappings.Length == 0)
			{
				List<DailyRewardMapping> tmpDRM = new List<DailyRewardMapping>();

				// Daily rewards are identified by name strings only.
				tmpDRM.Add(new DailyRewardMapping("Resurrect"));
				tmpDRM.Add(new DailyRewardMapping("Ahead1000"));
				tmpDRM.Add(new DailyRewardMapping("Ahead2500"));

				currInfo.dailyRewardMappings = tmpDRM.ToArray();
			}
		}
	}
}
