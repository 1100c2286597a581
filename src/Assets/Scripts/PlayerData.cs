/*
 * Stores the player's scores, coins, gems, settings, per-character upgrades, mission flags and
 * referral state in Unity PlayerPrefs, with most values saved as strings encrypted by TEA under an
 * install-specific key. Most properties follow one pattern: the getter checks HasKey, then
 * decrypts and parses the stored text or returns a fixed default, and the setter encrypts
 * ToString() output, writes it and calls PlayerPrefs.Save at once, with some setters then raising
 * a static event. InitSaves must run before any of these, because it sets the key used by Encrypt
 * and Decrypt and re-encrypts older saves from their previous key through convertSaveData. Several
 * values are keyed by appending currentCharacter, so changing the current character changes which
 * stored set those properties read and write.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PlayerData
{
	/// <summary>
	/// Key passed to TEA by Encrypt and Decrypt; InitSaves sets it to the install id, so every
	/// encrypted read or write depends on InitSaves having run first.
	/// </summary>
	private static string _key = null;
	/// <summary>
	/// Key under which a save made before the current format was encrypted; convertSaveData
	/// decrypts each listed key with it before re-encrypting it with _key.
	/// </summary>
	private static string _oldkey = "OLD_SAVE_KEY_PLACEHOLDER";
	/// <summary>
	/// Names of the PlayerPrefs entries that convertSaveData re-encrypts; per-character keys,
	/// mission names and the review key are appended at conversion time, and any encrypted key
	/// missing from the final list stays under the old key.
	/// </summary>
	private static List<string> _allPrefKeys = new List<string>(new string[]
		{
			"highestScore",
			"pendToPostHighestScore",
			"longestRun",
			"lastRun",
			"mostCoins",
			"totalGames",
			"totalDistance",
			"totalCoins",
			"aCoins",
			"availableCoins",
			"totalGems",
			"aGems",
			"availableGems",
			"highestMultiplier",
			"settingsSensitivity",
			"settingsSoundVolume",
			"settingsMusicVolume",
			"currentRoadTutorialProgress",

			"powerupMagnet",
			"powerupMegaCoin",
			"powerupInvisibility",
			"powerupBoost",
			"powerupCoinValues",
			"utilsResurrect",
			"utilsAhead1000",
			"utilsAhead2500",
			

			// Character data
			"isFirstTimeInCharStore",
			
			// general settings
			"lastPromotionTime",
			"lastBoughtCharTime",
			"firstTimeLoginDate",
			"collectedStamp",
			"nextCollectStampTime",
			"numKillsBySlideFail",
			"numKillsByGap",
			"numOfKillsByCrash",
			"numCharactersUnlocked",
			"nextReviewTime",
			"lastTimeHaveSentAchievement",
			"energy",
			"energyChargeStartTime",
			"lastTimeCheckReferral",
			"referralCode",
			"referredFriends",
			"referralCodeEntered",
			"referralCodeShared",

		});
	
	/// <summary>
	/// Character names for which convertSaveData builds the nine per-character keys (upgrade
	/// levels, equip flags, buyable flag, bare unlock key, use count), giving 90 extra keys for
	/// these ten names; characters not listed here are not converted.
	/// </summary>
	private static string[] _charKeySuffixes = new string[]{"penguin", "lizard", "penguin_xmas", "rabbit", "panda", "hamster", "AstroBoy","Atom2","Atom3","Uran"};
	

#region Highest Score
	/// <summary>
	/// The highest score.
	/// </summary>
	public static int highestScore
	{
		// A missing key means no score has been saved yet, so 0 is returned; int.Parse throws if
		// the decrypted text is not an integer.
		get
		{	
			if(PlayerPrefs.HasKey("highestScore"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("highestScore")));
			else
				return 0;
		}
		// Stored as encrypted decimal text and flushed to disk on every assignment, so frequent
		// writes each cost a disk save.
		set
		{	
			PlayerPrefs.SetString("highestScore", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// Same storage pattern as highestScore; InitSaves resets both to 0 when it converts a save
	/// that has no saveVersion.
	/// </summary>
	public static int pendToPostHighestScore
	{
		get
		{	
			if(PlayerPrefs.HasKey("pendToPostHighestScore"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("pendToPostHighestScore")));
			else
				return 0;
		}
		set
		{	
			PlayerPrefs.SetString("pendToPostHighestScore", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion 
	
#region LongestRun
	public static int longestRun
	{
		get
		{	
			if(PlayerPrefs.HasKey("longestRun"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("longestRun")));
			else
				return 0;
		}
		set
		{	
			PlayerPrefs.SetString("longestRun", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	public static int lastRun {
		get	{	
			if(PlayerPrefs.HasKey("lastRun")) {
				return int.Parse(Decrypt(PlayerPrefs.GetString("lastRun")));
			} else {
				return 0;
			}
		}
		set	{	
			PlayerPrefs.SetString("lastRun", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion
	
#region MostCoins
	public static int mostCoins
	{
		get
		{	
			if(PlayerPrefs.HasKey("mostCoins"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("mostCoins")));
			else
				return 0;
		}
		set
		{	
			PlayerPrefs.SetString("mostCoins", Encrypt(value.ToString()));
			PlayerPrefs.Save();
			
		}
	}
#endregion 
	
#region TotalGames
	public static int totalGames {
		get	{	
			if(PlayerPrefs.HasKey("totalGames"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("totalGames")));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("totalGames", Encrypt(value.ToString()));
			PlayerPrefs.Save();
			
		}
	}
#endregion
	
#region TotalDistance
	public static int totalDistance {
		get	{	
			if(PlayerPrefs.HasKey("totalDistance"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("totalDistance")));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("totalDistance", Encrypt(value.ToString()));
			PlayerPrefs.Save();
			
		}
	}
#endregion
	
	/// <summary>
	/// Raised by the settingsSoundVolume setter after the new value is saved.
	/// </summary>
	public static event System.Action<float> OnSoundVolumeChanged;

#region totalCoins
	public static int totalCoins {
		get {	
			if(PlayerPrefs.HasKey("totalCoins")) {
				return int.Parse(Decrypt(PlayerPrefs.GetString("totalCoins")));
			} else {
				return 0;
			}
		}
		set {	
			PlayerPrefs.SetString("totalCoins", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion

	/// <summary>
	/// Raised by the currency setter with the value actually stored, after the 500,000,000 cap is
	/// applied.
	/// </summary>
	public static event System.Action<int> OnCurrencyChanged;

#region currency
	/// <summary>
	/// The balance lives in three keys written together by the setter: aCoins holds the encrypted
	/// amount, cCoins the MD5 of its plain text, and eeset the MD5 of cCoins.
	/// </summary>
	public static int currency {
		get {
			int value = 0;
			// With no cCoins hash yet, the balance is taken from the older availableCoins key and
			// written back through the setter, which creates aCoins, cCoins and eeset and raises
			// OnCurrencyChanged during this read.
			if(!PlayerPrefs.HasKey("cCoins")) {
				// availableCoins is in _allPrefKeys, so by this point convertSaveData has
				// re-encrypted it with the current key and Decrypt can read it.
				if (PlayerPrefs.HasKey("availableCoins")) {
					value = int.Parse(Decrypt(PlayerPrefs.GetString("availableCoins")));
					// A legacy balance above 500,000,000 is replaced by 500, not clamped:
					// 600,000,000 becomes 500.
					if(value>500000000) value = 500;
					currency = value;
				}
			} else if (PlayerPrefs.HasKey("aCoins")) {
				string tempstr =Decrypt(PlayerPrefs.GetString("aCoins"));
				value = int.Parse(tempstr);
				// Both links of the chain are checked: the decrypted amount against cCoins, then
				// cCoins against eeset; each must match the hash the setter wrote from the same
				// value.
				if( !(GameController.VerifyMd5Hash(tempstr, PlayerPrefs.GetString("cCoins"))) || 
					!(GameController.VerifyMd5Hash(PlayerPrefs.GetString("cCoins"), PlayerPrefs.GetString("eeset")))) {
					value = 0;
					GameObject temp = null;
					temp.name = string.Empty;
				} else {
					
				}
			} else {
				
			}
			return value;
		}
		// Writes the amount and both hashes before Save, so the getter's two checks agree with
		// each other after the write.
		set	{	
			int tempvalue = value;
			// Same rule as the legacy read: amounts over 500,000,000 are stored as 500, and that
			// replaced value is also what gets hashed and passed to listeners.
			if(tempvalue>500000000) tempvalue = 500;
			PlayerPrefs.SetString("aCoins", Encrypt(tempvalue.ToString()));
			// The hash covers the plain decimal text, not the encrypted form, so it matches the
			// string the getter gets back from Decrypt.
			PlayerPrefs.SetString("cCoins", GameController.GetMd5Hash(tempvalue.ToString()));
			// eeset hashes the cCoins hash itself, so changing cCoins without also changing eeset
			// fails the getter's second check.
			PlayerPrefs.SetString("eeset", GameController.GetMd5Hash(PlayerPrefs.GetString("cCoins")));
			PlayerPrefs.Save();
			
			// Listeners are notified only after the data is saved, so a handler that reads
			// currency sees the new amount.
			if(OnCurrencyChanged != null) OnCurrencyChanged.Invoke(tempvalue);
			
		}
	}
#endregion
	
#region gems

	public static event System.Action<int> OnGemChanged;

	public static int totalGems {
		get {	
			if(PlayerPrefs.HasKey("totalGems")) {
				return int.Parse(Decrypt(PlayerPrefs.GetString("totalGems")));
			} else {
				return 0;
			}
		}
		set {	
			PlayerPrefs.SetString("totalGems", Encrypt(value.ToString()));
			PlayerPrefs.Save();
			
		}
	}

	/// <summary>
	/// Works like currency, with aGems for the encrypted amount, cGems for its MD5 and eeset_gem
	/// for the MD5 of cGems, migrating from availableGems when cGems is absent.
	/// </summary>
	public static int gems {
		get {	
			int returnValue = 0;
			if(!PlayerPrefs.HasKey("cGems")) {
				if (PlayerPrefs.HasKey("availableGems")) {
					returnValue = int.Parse(Decrypt(PlayerPrefs.GetString("availableGems")));
					if(returnValue>500000000) returnValue = 500;
					// Writing through the setter during a read creates the hash keys and raises
					// OnGemChanged, so the next read takes the hash-checked branch.
					gems = returnValue;
				}
			} else if (PlayerPrefs.HasKey("aGems")) {
				string tempstr = Decrypt(PlayerPrefs.GetString("aGems"));
				returnValue = int.Parse(tempstr);
				if( !(GameController.VerifyMd5Hash(tempstr, PlayerPrefs.GetString("cGems"))) || 
					!(GameController.VerifyMd5Hash(PlayerPrefs.GetString("cGems"), PlayerPrefs.GetString("eeset_gem")))) {
					returnValue = 0;
					GameObject temp = null;
					temp.name = string.Empty;
				} else {
					
				}
			} else {
				
			}
			return returnValue;
		}
		// Caps at 500,000,000 by replacing larger amounts with 500, then writes all three gem keys
		// and notifies OnGemChanged with the stored value.
		set	{	
			int value2 = value;
			if(value2>500000000) value2 = 500;
			PlayerPrefs.SetString("aGems", Encrypt(value2.ToString()));
			
			PlayerPrefs.SetString("cGems", GameController.GetMd5Hash(value2.ToString()));
			PlayerPrefs.SetString("eeset_gem", GameController.GetMd5Hash(PlayerPrefs.GetString("cGems")));
			PlayerPrefs.Save();
			
			if(OnGemChanged != null) OnGemChanged.Invoke(value2);
		}
	}
#endregion
	
#region HighestMultiplier
	public static int highestMultiplier {
		get {	
			if(PlayerPrefs.HasKey("highestMultiplier")) return int.Parse(Decrypt(PlayerPrefs.GetString("highestMultiplier")));
			else return 0;
		}
		set {	
			PlayerPrefs.SetString("highestMultiplier", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion
	
#region Settings
	/// <summary>
	/// Sensitivity and both volumes default to 1 when unset, and their floats are saved via
	/// ToString and read back with float.Parse.
	/// </summary>
	public static float settingsSensitivity {
		get {	
			if(PlayerPrefs.HasKey("settingsSensitivity"))
				return float.Parse(Decrypt(PlayerPrefs.GetString("settingsSensitivity")));
			else
				return 1;
		}
		set	{	
			PlayerPrefs.SetString("settingsSensitivity", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	
	public static float settingsSoundVolume	{
		get	{	
			if(PlayerPrefs.HasKey("settingsSoundVolume"))
				return float.Parse(Decrypt(PlayerPrefs.GetString("settingsSoundVolume")));
			else
				return 1;
		}
		set	{	
			PlayerPrefs.SetString("settingsSoundVolume", Encrypt(value.ToString()));
			PlayerPrefs.Save();

			// The event fires only for sound volume; music volume changes raise no event.
			if (OnSoundVolumeChanged != null) OnSoundVolumeChanged(value);
		}
	}
	
	public static float settingsMusicVolume {
		get	{	
			if(PlayerPrefs.HasKey("settingsMusicVolume"))
				return float.Parse(Decrypt(PlayerPrefs.GetString("settingsMusicVolume")));
			else
				return 1;
		}
		set	{	
			PlayerPrefs.SetString("settingsMusicVolume", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion
	
#region Tutorial
	/// <summary>
	/// Defaults to -1 rather than 0 when nothing is stored, so 0 is a valid saved progress value
	/// distinct from unset.
	/// </summary>
	public static int currentRoadTutorialProgress {
		get	{	
			if(PlayerPrefs.HasKey("currentRoadTutorialProgress"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("currentRoadTutorialProgress")));
			else
				return -1;
		}
		set	{	
			PlayerPrefs.SetString("currentRoadTutorialProgress", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion
	
#region PowerUp
	/// <summary>
	/// Each powerup level defaults to 1 when unset, while the utils counts below default to 0.
	/// </summary>
	public static int powerupMagnet {
		get	{	
			if(PlayerPrefs.HasKey("powerupMagnet"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("powerupMagnet")));
			else
				return 1;
		}
		set	{	
			PlayerPrefs.SetString("powerupMagnet", Encrypt(value.ToString()));
			PlayerPrefs.Save();
			
		}
	}
	
	public static int powerupMegaCoin {
		get	{	
			if(PlayerPrefs.HasKey("powerupMegaCoin"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("powerupMegaCoin")));
			else
				return 1;
		}
		set	{	
			PlayerPrefs.SetString("powerupMegaCoin", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	
	public static int powerupInvisibility {
		get	{	
			if(PlayerPrefs.HasKey("powerupInvisibility"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("powerupInvisibility")));
			else
				return 1;
		}
		set	{	
			PlayerPrefs.SetString("powerupInvisibility", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	
	public static int powerupBoost {
		get	{	
			if(PlayerPrefs.HasKey("powerupBoost"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("powerupBoost")));
			else
				return 1;
		}
		set	{	
			PlayerPrefs.SetString("powerupBoost", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	
	public static int powerupCoinValues {
		get	{	
			if(PlayerPrefs.HasKey("powerupCoinValues"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("powerupCoinValues")));
			else
				return 1;
		}
		set	{	
			PlayerPrefs.SetString("powerupCoinValues", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion
	
#region Utils

	public static event System.Action<int> OnUtilsResurrectChanged;
	/// <summary>
	/// Each utils setter saves first and then passes the assigned value to its own event.
	/// </summary>
	public static int utilsResurrect {
		get {
			if(PlayerPrefs.HasKey("utilsResurrect"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("utilsResurrect")));
			else
				return 0;
		}
		set {
			PlayerPrefs.SetString("utilsResurrect", Encrypt(value.ToString()));
			PlayerPrefs.Save();

			if (OnUtilsResurrectChanged != null) OnUtilsResurrectChanged.Invoke(value);
		}
	}

	public static event System.Action<int> OnUtilsAhead1000Changed;
	public static int utilsAhead1000 {
		get {
			if(PlayerPrefs.HasKey("utilsAhead1000"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("utilsAhead1000")));
			else
				return 0;
		}
		set {
			PlayerPrefs.SetString("utilsAhead1000", Encrypt(value.ToString()));
			PlayerPrefs.Save();

			if (OnUtilsAhead1000Changed != null) OnUtilsAhead1000Changed.Invoke(value);
		}
	}

	public static event System.Action<int> OnUtilsAhead2500Changed;
	public static int utilsAhead2500 {
		get {
			if(PlayerPrefs.HasKey("utilsAhead2500"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("utilsAhead2500")));
			else
				return 0;
		}
		set {
			PlayerPrefs.SetString("utilsAhead2500", Encrypt(value.ToString()));
			PlayerPrefs.Save();

			if (OnUtilsAhead2500Changed != null) OnUtilsAhead2500Changed.Invoke(value);
		}
	}
#endregion
	
#region PlayerData

	/// <summary>
	/// Key is "utilsHelmet_" plus currentCharacter, so this reads and writes the current
	/// character's helmet level; GetCharacterData reads the same keys for any named character.
	/// </summary>
	public static int utilsHelmet {
		get	{	
			if(PlayerPrefs.HasKey("utilsHelmet_" + currentCharacter))
				return int.Parse(Decrypt(PlayerPrefs.GetString("utilsHelmet_" + currentCharacter)));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("utilsHelmet_" + currentCharacter, Encrypt(value.ToString()));
			PlayerPrefs.Save();
			
		}
	}
	
	public static int utilsBoots {
		get	{	
			if(PlayerPrefs.HasKey("utilsBoots_" + currentCharacter))
				return int.Parse(Decrypt(PlayerPrefs.GetString("utilsBoots_" + currentCharacter)));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("utilsBoots_" + currentCharacter, Encrypt(value.ToString()));
			PlayerPrefs.Save();
			
		}
	}
	
	public static int utilsShield {
		get	{	
			if(PlayerPrefs.HasKey("utilsShield_" + currentCharacter))
				return int.Parse(Decrypt(PlayerPrefs.GetString("utilsShield_" + currentCharacter)));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("utilsShield_" + currentCharacter, Encrypt(value.ToString()));
			PlayerPrefs.Save();
			
		}
	}
	
	/// <summary>
	/// Equip flags default to true, so an upgrade counts as equipped until false is explicitly
	/// saved for that character.
	/// </summary>
	public static bool isUtilsHelmetEquipied {
		get	{	
			if(PlayerPrefs.HasKey("isUtilsHelmetEquipied_" + currentCharacter))
				return bool.Parse(Decrypt(PlayerPrefs.GetString("isUtilsHelmetEquipied_" + currentCharacter)));
			else
				return true;
		}
		set	{	
			PlayerPrefs.SetString("isUtilsHelmetEquipied_" + currentCharacter, Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	
	public static bool isUtilsBootsEquipied {
		get	{	
			if(PlayerPrefs.HasKey("isUtilsBootsEquipied_" + currentCharacter))
				return bool.Parse(Decrypt(PlayerPrefs.GetString("isUtilsBootsEquipied_" + currentCharacter)));
			else
				return true;
		}
		set	{	
			PlayerPrefs.SetString("isUtilsBootsEquipied_" + currentCharacter, Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	
	public static bool isUtilsShieldEquipied {
		get	{	
			if(PlayerPrefs.HasKey("isUtilsShieldEquipied_" + currentCharacter))
				return bool.Parse(Decrypt(PlayerPrefs.GetString("isUtilsShieldEquipied_" + currentCharacter)));
			else
				return true;
		}
		set	{	
			PlayerPrefs.SetString("isUtilsShieldEquipied_" + currentCharacter, Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion
	
#region CharacterStore
	public static bool isFirstTimeInCharStore {
		get	{	
			if(PlayerPrefs.HasKey("isFirstTimeInCharStore"))
				return bool.Parse(Decrypt(PlayerPrefs.GetString("isFirstTimeInCharStore")));
			else
				return true;
		}
		set	{	
			PlayerPrefs.SetString("isFirstTimeInCharStore", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion
	
#region Missions
	/// <summary>
	/// Each mission's flag is stored under the enum member's name as the key, and unset missions
	/// read as not achieved.
	/// </summary>
	public static bool getMission(MissionsController.MissionList mission) {
		string missionName = mission.ToString();
		
		if(PlayerPrefs.HasKey(missionName))
			return bool.Parse(Decrypt(PlayerPrefs.GetString(missionName)));
		else
			return false;
	}
	
	public static void setMission(MissionsController.MissionList mission, bool value) {
		PlayerPrefs.SetString(mission.ToString(), Encrypt(value.ToString()));
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Casting the loop index to the enum relies on MissionList values being 0 through Length-1 in
	/// order; a value outside that range would be looked up by its number text instead.
	/// </summary>
	public static int getAchievedMissionCount() {
		System.Array v = System.Enum.GetValues(typeof(MissionsController.MissionList));
		
		int achievedCount = 0;
		// Counts every enum value, including NONE if it falls in that range, so a stored flag
		// under that name would be counted too.
		for (int i=0; i<v.Length; ++i)
        {
			if (getMission((MissionsController.MissionList)i))
                achievedCount++;
		}
		
		return achievedCount;
	}
	
	/// <summary>
	/// Returns the first value, in numeric order, whose flag is not true; for example, with values
	/// 0 and 1 achieved and 2 not, it returns value 2.
	/// </summary>
	public static MissionsController.MissionList getNextMission() {
		System.Array v = System.Enum.GetValues(typeof(MissionsController.MissionList));
		for (int i=0; i<v.Length; ++i)
        {
			if (!getMission((MissionsController.MissionList)i))
                return (MissionsController.MissionList)i;
		}
		// Reached only when every value in the checked range reads as achieved.
		return MissionsController.MissionList.NONE;
	}

	/// <summary>
	/// Time-like values here are kept as encrypted strings in whatever format callers pass, and
	/// read back as string.Empty when unset.
	/// </summary>
	public static string lastPromotionTime {
		get	{	
			if(PlayerPrefs.HasKey("lastPromotionTime"))
				return Decrypt(PlayerPrefs.GetString("lastPromotionTime"));
			else
				return string.Empty;
		}
		set	{	
			PlayerPrefs.SetString("lastPromotionTime", Encrypt(value));
			PlayerPrefs.Save();
		}
	}
	
	public static string lastBoughtCharTime {
		get	{	
			if(PlayerPrefs.HasKey("lastBoughtCharTime"))
				return Decrypt(PlayerPrefs.GetString("lastBoughtCharTime"));
			else
				return string.Empty;
		}
		set	{	
			PlayerPrefs.SetString("lastBoughtCharTime", Encrypt(value));
			PlayerPrefs.Save();
		}
	}
	
	public static string firstTimeLoginDate {
		get	{	
			if(PlayerPrefs.HasKey("firstTimeLoginDate"))
				return Decrypt(PlayerPrefs.GetString("firstTimeLoginDate"));
			else
				return string.Empty;
		}
		set	{	
			PlayerPrefs.SetString("firstTimeLoginDate", Encrypt(value));
			PlayerPrefs.Save();
		}
	}
	
	/// <summary>
	/// Stored under "collectedStamp", not the property name; convertSaveData uses that key name
	/// too.
	/// </summary>
	public static int numCollectedStamp {
		get	{	
			if(PlayerPrefs.HasKey("collectedStamp"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("collectedStamp")));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("collectedStamp", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	
	public static string nextCollectStampTime {
		get	{	
			if(PlayerPrefs.HasKey("nextCollectStampTime"))
				return Decrypt(PlayerPrefs.GetString("nextCollectStampTime"));
			else
				return string.Empty;
		}
		set	{	
			PlayerPrefs.SetString("nextCollectStampTime", Encrypt(value));
			PlayerPrefs.Save();
		}
	}
	
	public static int numKillsBySlideFail {
		get	{	
			if(PlayerPrefs.HasKey("numKillsBySlideFail"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("numKillsBySlideFail")));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("numKillsBySlideFail", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	
	public static int numKillsByGap {
		get	{	
			if(PlayerPrefs.HasKey("numKillsByGap"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("numKillsByGap")));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("numKillsByGap", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	
	public static int numOfKillsByCrash {
		get	{	
			if(PlayerPrefs.HasKey("numOfKillsByCrash"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("numOfKillsByCrash")));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("numOfKillsByCrash", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion
	
#region CharacterData
	
	/// <summary>
	/// Stored as plain text, not encrypted, and not in _allPrefKeys, so conversion leaves it
	/// untouched.
	/// </summary>
	public static string currentCharacter {
		get {
			// When no character has been chosen, the owned character from the scene settings is
			// used, and that fallback is not saved.
			if(PlayerPrefs.HasKey("currentCharacter"))
				return PlayerPrefs.GetString("currentCharacter");
			else
				return GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().ownedChar;
		}
		set {
			PlayerPrefs.SetString("currentCharacter", value);
			PlayerPrefs.Save();
		}
	}
	
	public static int numCharactersUnlocked	{
		get {
			if(PlayerPrefs.HasKey("numCharactersUnlocked"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("numCharactersUnlocked")));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("numCharactersUnlocked", Encrypt(value.ToString()));
			PlayerPrefs.Save();
			
		}
	}
	
	/// <summary>
	/// Reads the "isCharacterBuyable_" key, which setCharacterUnlocked writes with the same value
	/// as the unlock flag.
	/// </summary>
	public static bool isCharacterBuyable(string character) {
		string charKey = character;
		if(PlayerPrefs.HasKey("isCharacterBuyable_" + charKey))
			return bool.Parse(Decrypt(PlayerPrefs.GetString("isCharacterBuyable_" + charKey)));
		else
			return false;
	}
	
	/// <summary>
	/// The unlock flag is stored under the bare character name as its key.
	/// </summary>
	public static bool getCharacterUnlocked(string character) {
		string charKey = character;
		if(PlayerPrefs.HasKey(charKey))
			return bool.Parse(Decrypt(PlayerPrefs.GetString(charKey)));
		else
			return false;
	}
	
	/// <summary>
	/// Keeps numCharactersUnlocked in step with the flags: unlocking an already unlocked character
	/// leaves the count unchanged, while unlocking a locked one adds 1.
	/// </summary>
	public static void setCharacterUnlocked(string character, bool value) {
		// The count is adjusted before the writes below, because getCharacterUnlocked must still
		// see the previous state to detect a change.
		if(value && !getCharacterUnlocked(character))	numCharactersUnlocked++;
		else if(!value && getCharacterUnlocked(character))	numCharactersUnlocked--;
		
		// Both keys get the same value, so isCharacterBuyable and getCharacterUnlocked agree after
		// this call.
		PlayerPrefs.SetString("isCharacterBuyable_" + character.ToString(), Encrypt(value.ToString()));
		PlayerPrefs.SetString(character.ToString(), Encrypt(value.ToString()));
		PlayerPrefs.Save();
	}
	
	public static int numCharacterUsed {
		get	{	
			if(PlayerPrefs.HasKey("numCharacterUsedInGame_" + currentCharacter))
				return int.Parse(Decrypt(PlayerPrefs.GetString("numCharacterUsedInGame_" + currentCharacter)));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("numCharacterUsedInGame_" + currentCharacter, Encrypt(value.ToString()));
			PlayerPrefs.Save();
			
		}
	}
	
	/// <summary>
	/// Reads upgrade levels for the named character without touching currentCharacter, defaulting
	/// each missing level to 0.
	/// </summary>
	public static CharactarData GetCharacterData(string playerCharacter) {
        CharactarData charactarData = new CharactarData();
		charactarData.helmetLv = PlayerPrefs.HasKey("utilsHelmet_" + playerCharacter) ? 
			int.Parse(Decrypt(PlayerPrefs.GetString("utilsHelmet_" + playerCharacter))) : 0;
		charactarData.bootsLv = PlayerPrefs.HasKey("utilsBoots_" + playerCharacter) ? 
			int.Parse(Decrypt(PlayerPrefs.GetString("utilsBoots_" + playerCharacter))) : 0;
		charactarData.shieldLv = PlayerPrefs.HasKey("utilsShield_" + playerCharacter) ? 
			int.Parse(Decrypt(PlayerPrefs.GetString("utilsShield_" + playerCharacter))) : 0;
        return charactarData;
	}
	
	/// <summary>
	/// Same key as numCharacterUsed, but for a named character instead of the current one.
	/// </summary>
	public static int GetNumCharacterUsed(string playerCharacter) {
		if(PlayerPrefs.HasKey("numCharacterUsedInGame_" + playerCharacter))
			return int.Parse(Decrypt(PlayerPrefs.GetString("numCharacterUsedInGame_" + playerCharacter)));
		else
			return 0;
	}
#endregion
	
	
	
#region Share
	public static string nextReviewTime {
		get	{	
			if(PlayerPrefs.HasKey("nextReviewTime"))
				return Decrypt(PlayerPrefs.GetString("nextReviewTime"));
			else
				return string.Empty;
		}
		set	{	
			PlayerPrefs.SetString("nextReviewTime", Encrypt(value));
			PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// Keyed by the current app config version, so after a version change this reads false until it
	/// is set again.
	/// </summary>
	public static bool isReviewed {
		get	{	
			if(PlayerPrefs.HasKey("isReviewed_" + AppConfigController.GetCurrentAppConfig().version.ToString()))
				return bool.Parse(Decrypt(PlayerPrefs.GetString("isReviewed_" + AppConfigController.GetCurrentAppConfig().version.ToString())));
			else
				return false;
		}
		set	{	
			PlayerPrefs.SetString("isReviewed_" + AppConfigController.GetCurrentAppConfig().version.ToString(), Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion
	
#region Referral
	public static string lastTimeCheckReferral {
		get	{	
			if(PlayerPrefs.HasKey("lastTimeCheckReferral"))
				return Decrypt(PlayerPrefs.GetString("lastTimeCheckReferral"));
			else
				return string.Empty;
		}
		set	{	
			PlayerPrefs.SetString("lastTimeCheckReferral", Encrypt(value));
			PlayerPrefs.Save();
		}
	}
	public static string referralCode {
		get	{	
			if(PlayerPrefs.HasKey("referralCode"))
				return Decrypt(PlayerPrefs.GetString("referralCode"));
			else
				return string.Empty;
		}
		set	{	
			PlayerPrefs.SetString("referralCode", Encrypt(value));
			PlayerPrefs.Save();
		}
	}
	public static int referredFriends {
		get	{	
			if(PlayerPrefs.HasKey("referredFriends"))
				return int.Parse(Decrypt(PlayerPrefs.GetString("referredFriends")));
			else
				return 0;
		}
		set	{	
			PlayerPrefs.SetString("referredFriends", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	public static bool referralCodeEntered {
		get	{	
			if(PlayerPrefs.HasKey("referralCodeEntered"))
				return bool.Parse(Decrypt(PlayerPrefs.GetString("referralCodeEntered")));
			else
				return false;
		}
		set	{	
			PlayerPrefs.SetString("referralCodeEntered", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
	public static bool referralCodeShared {
		get	{	
			if(PlayerPrefs.HasKey("referralCodeShared"))
				return bool.Parse(Decrypt(PlayerPrefs.GetString("referralCodeShared")));
			else
				return false;
		}
		set	{	
			PlayerPrefs.SetString("referralCodeShared", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion 
	
	/// <summary>
	/// A new TEA instance per call; the result depends on _key, which InitSaves sets.
	/// </summary>
	private static string Encrypt(string data)
	{
		TEA tea = new TEA ();
		return tea.Encrypt (data, _key);
	}

	/// <summary>
	/// Must use the same key that encrypted the stored text; data still under the old key is
	/// converted by convertSaveData, not here.
	/// </summary>
	private static string Decrypt(string data)
	{
		TEA tea = new TEA ();
		return tea.Decrypt (data, _key);
	}
	
#region Achievements
	public static bool lastTimeHaveSentAchievement {
		get	{	
			if(PlayerPrefs.HasKey("lastTimeHaveSentAchievement"))
				return bool.Parse(Decrypt(PlayerPrefs.GetString("lastTimeHaveSentAchievement")));
			else
				return false;
		}
		set	{	
			PlayerPrefs.SetString("lastTimeHaveSentAchievement", Encrypt(value.ToString()));
			PlayerPrefs.Save();
		}
	}
#endregion 

#region Game economy
	#region Energy
	public static event System.Action<int> OnEnergyChanged;
	public static int energy {
		get {
			// An unset energy value reads as EnergyController.MaxEnergy, so a new player starts
			// full.
			return PlayerPrefs.HasKey("energy") ? int.Parse(Decrypt(PlayerPrefs.GetString("energy"))) : EnergyController.MaxEnergy;
		}
		set {
			PlayerPrefs.SetString("energy", Encrypt(value.ToString()));
			PlayerPrefs.Save();

			if (OnEnergyChanged != null) OnEnergyChanged.Invoke(value);
		}
		}
		
	public static string energyChargeStartTime {
		get	{	
			return PlayerPrefs.HasKey("energyChargeStartTime") ? Decrypt(PlayerPrefs.GetString("energyChargeStartTime")) : string.Empty;
		}
		set	{	
			PlayerPrefs.SetString("energyChargeStartTime", Encrypt(value));
			PlayerPrefs.Save();
		}
	}
	#endregion
#endregion

	/// <summary>
	/// Must be called before any other member that encrypts or decrypts, since it sets _key and
	/// converts older saves.
	/// </summary>
	public static void InitSaves()
	{
		// The install id from Muneris becomes the encryption key for all values written from now
		// on.
		_key = Muneris.Muneris.GetDeviceId().InstallId;

		// A save with no saveVersion is treated as the oldest format: entries are converted from
		// the fixed old key and the version is marked 2.
		if (!PlayerPrefs.HasKey ("saveVersion")) 
		{ 
			_oldkey = "OLD_SAVE_KEY_PLACEHOLDER";
			PlayerPrefs.SetString("saveVersion", "2");
			convertSaveData();

			// The score values are reset after conversion, so pre-version saves lose their stored
			// high score; these setters use the new key and save.
			pendToPostHighestScore = 0;
			highestScore = 0;
			
			PlayerPrefs.Save();
		}
		else if (PlayerPrefs.GetString("saveVersion") == "1")
		{
			// save file 1
			_oldkey = SystemInfo.deviceUniqueIdentifier;
			// Version 1 saves were encrypted with the device unique identifier; any other stored
			// version, including 2, skips conversion.
			PlayerPrefs.SetString("saveVersion", "2");
			convertSaveData();
		}
	}

	/// <summary>
	/// Re-encrypts every present listed key: each value is decrypted with _oldkey and encrypted
	/// again with _key, so InitSaves must set both keys before calling this.
	/// </summary>
	private static void convertSaveData()
	{
		TEA tea = new TEA ();

		// Appends the per-character key names; keys for characters outside _charKeySuffixes are
		// not converted.
		for (int i = 0; i < _charKeySuffixes.Length; ++i)
		{
			_allPrefKeys.Add("utilsHelmet_" + _charKeySuffixes[i]);
			_allPrefKeys.Add("utilsBoots_" + _charKeySuffixes[i]);
			_allPrefKeys.Add("utilsShield_" + _charKeySuffixes[i]);
			_allPrefKeys.Add("isUtilsHelmetEquipied_" + _charKeySuffixes[i]);
			_allPrefKeys.Add("isUtilsBootsEquipied_" + _charKeySuffixes[i]);
			_allPrefKeys.Add("isUtilsShieldEquipied_" + _charKeySuffixes[i]);
			_allPrefKeys.Add("isCharacterBuyable_" + _charKeySuffixes[i]);
			_allPrefKeys.Add(_charKeySuffixes[i]);
			_allPrefKeys.Add("numCharacterUsedInGame_" + _charKeySuffixes[i]);
		}

		// Mission flags use the enum member names as keys, so each name is added for conversion.
		System.Array missionTypes = System.Enum.GetValues(typeof(MissionsController.MissionList));
		var e = missionTypes.GetEnumerator();
		e.Reset();
		while (e.MoveNext())
		{
			_allPrefKeys.Add(e.Current.ToString());
		}

		// Only the review flag for the current app version is converted; flags for other versions
		// stay under the old key.
		_allPrefKeys.Add("isReviewed_" + AppConfigController.GetCurrentAppConfig ().version.ToString ());

		// Missing keys are skipped, so a fresh install with no stored data converts nothing.
		for (int i = 0; i < _allPrefKeys.Count; i++)
		{
			if (PlayerPrefs.HasKey(_allPrefKeys[i]))
			{
				// The local TEA instance decrypts with _oldkey, while Encrypt uses _key; both
				// steps must run in this order for each value.
				PlayerPrefs.SetString(_allPrefKeys[i], Encrypt(tea.Decrypt(PlayerPrefs.GetString(_allPrefKeys[i]), _oldkey)));
			}
		}

		// One save after the loop writes all re-encrypted values together.
		PlayerPrefs.Save ();
	}
}
