/*
 * Keeps one index into the scene's pricing list and redraws the store from it. browse moves the
 * index with wrap-around, and showCharacter turns on the matching model and sets the name, price,
 * icon and buttons. GameController's state changes switch the store on and off, and opening it
 * starts the index on the current character. A purchase that PurchaseController reports as
 * finished chooses the bought character if it is still on display.
 */
using UnityEngine;
using System.Collections.Generic;

// The character store over GameCharSceneInfo.charPricing: browse the characters, buy a locked one through
// PurchaseController, choose an owned one as PlayerData.currentCharacter, upgrade the chosen one's gear
// (its UpgradeBtnControllers). The first visit shows a hint (PlayerData.isFirstTimeInCharStore).
public class CharacterShopController : MonoBehaviour {
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only while it still points at this object.
	/// </summary>
	private static CharacterShopController _Instance;
	
	// the display model of each character, named after its charType (one shows at a time)
	public GameObject[] characterModels;
	// the idle animations playCharacterRandomIdle picks from
	public string[] idleAnimations = new string[] { "standby_0" };
	
	public UpgradeBtnController[] upgradeBtns;
	public GameObject upgradePanel;
	public GameObject tutorialHint;
	
	public UILabel uiLabel_CharName;
	public UILabel uiLabel_Price;
	public UISprite uis_CurrencyIcon;
	public string spriteName_coin = "UI_icon_l";
	public string spriteName_gem = "UI_icon_l4";
	public GameObject buyBtn;
	public GameObject chooseBtn;
	public GameObject chosenMark;
	
	[HideInInspector]
	public bool inTutorial;
	
	private bool _isShopEnabled;
	/// <summary>
	/// Index of the character on display; out of range, getCurrentPlayerCharacters falls back to
	/// PlayerData.currentCharacter.
	/// </summary>
	private int _shownIndex;
	/// <summary>
	/// The idle played last, so a random pick that repeats it moves to the next one; -1 means none
	/// yet.
	/// </summary>
	private int _lastIdleIndex = -1;
	
	static public CharacterShopController GetInstance()
	{
		return _Instance;
	}
	
	void Awake()
	{
		_Instance = this;
		GameController.OnGameStateChanged += onGameStateChanged;
		PurchaseController.OnFinishPurchaseChar += onFinishPurchaseChar;
	}
	
	void OnDestroy()
	{
		GameController.OnGameStateChanged -= onGameStateChanged;
		PurchaseController.OnFinishPurchaseChar -= onFinishPurchaseChar;
		if (_Instance == this) _Instance = null;
	}
	
	void onGameStateChanged(GameController.gameState lastState, GameController.gameState thisState)
	{
		if (thisState == GameController.gameState.characterStore)
		{
			enableShop(true);
		}
		else if (lastState == GameController.gameState.characterStore && _isShopEnabled)
		{
			enableShop(false);
		}
	}
	
	List<CharPricingInfo> getCharacters()
	{
		return GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().charPricing;
	}
	
	public void enableShop(bool b)
	{
		_isShopEnabled = b;
		
		if (b)
		{
			// A current character missing from the list gives index 0, the first one.
			_shownIndex = indexOfCharacter(PlayerData.currentCharacter);
			
			inTutorial = PlayerData.isFirstTimeInCharStore;
			if (tutorialHint != null)
				tutorialHint.SetActive(inTutorial);
			
			// The upgrade buttons are refreshed each time the store opens and each time a
			// character is chosen.
			initUpgradeBtns();
			showCharacter();
		}
		else
		{
			inTutorial = false;
			if (tutorialHint != null)
				tutorialHint.SetActive(false);
			
			foreach (GameObject model in characterModels)
			{
				if (model != null) model.SetActive(false);
			}
		}
	}
	
	// The character shown in the store.
	public string getCurrentPlayerCharacters()
	{
		List<CharPricingInfo> chars = getCharacters();
		if (_shownIndex < 0 || _shownIndex >= chars.Count)
			return PlayerData.currentCharacter;
		return chars[_shownIndex].charType;
	}
	
	public void playCharacterRandomIdle()
	{
		GameObject model = getShownModel();
		if (model == null || model.animation == null || idleAnimations.Length == 0)
			return;
		
		// Random.Range with ints excludes the top. With 3 idles and 2 played last, a pick of 2
		// becomes (2 + 1) % 3 = 0. A single idle always repeats.
		int i = Random.Range(0, idleAnimations.Length);
		if (idleAnimations.Length > 1 && i == _lastIdleIndex)
			i = (i + 1) % idleAnimations.Length;
		_lastIdleIndex = i;
		
		model.animation.CrossFade(idleAnimations[i]);
	}
	
	#region Buttons
	
	public void nextCharacter()
	{
		browse(1);
	}
	
	public void previousCharacter()
	{
		browse(-1);
	}
	
	public void buyCharacter()
	{
		string character = getCurrentPlayerCharacters();
		// Owned characters and ones without a PricingMaps entry can't be bought.
		if (PlayerData.getCharacterUnlocked(character)
			|| !GameCharSceneSetting.GetGameCharSceneSetting().PricingMaps.ContainsKey(character))
			return;
		
		PurchaseController.GetInstance().purchaseCharacter(character);
	}
	
	public void chooseCharacter()
	{
		string character = getCurrentPlayerCharacters();
		if (!PlayerData.getCharacterUnlocked(character))
			return;
		
		PlayerData.currentCharacter = character;
		initUpgradeBtns();
		showCharacter();
	}
	
	// The first visit's hint is closed.
	public void closeTutorial()
	{
		inTutorial = false;
		// Clearing the saved flag keeps enableShop from showing the hint on later visits.
		PlayerData.isFirstTimeInCharStore = false;
		if (tutorialHint != null)
			tutorialHint.SetActive(false);
	}
	
	#endregion
	
	void browse(int step)
	{
		int count = getCharacters().Count;
		if (count == 0)
			return;
		
		// C# % keeps the sign of the left side, so count is added before the second %. With 4
		// characters, 0 - 1 gives (-1 + 4) % 4 = 3, and 3 + 1 gives 0.
		_shownIndex = ((_shownIndex + step) % count + count) % count;
		showCharacter();
	}
	
	void onFinishPurchaseChar(string character)
	{
		if (!_isShopEnabled)
			return;
		
		// A bought character still on display becomes the chosen one at once; otherwise only the
		// display is redrawn.
		if (character == getCurrentPlayerCharacters())
		{
			chooseCharacter();
		}
		else
		{
			showCharacter();
		}
	}
	
	int indexOfCharacter(string character)
	{
		List<CharPricingInfo> chars = getCharacters();
		for (int i = 0; i < chars.Count; i++)
		{
			if (chars[i].charType == character)
				return i;
		}
		// Returns 0 rather than -1, so an unknown character starts browsing at the first entry.
		return 0;
	}
	
	GameObject getShownModel()
	{
		string character = getCurrentPlayerCharacters();
		foreach (GameObject model in characterModels)
		{
			// Models are matched by GameObject name against the charType; with no match
			// showCharacter hides every model.
			if (model != null && model.name == character)
				return model;
		}
		return null;
	}
	
	void initUpgradeBtns()
	{
		foreach (UpgradeBtnController btn in upgradeBtns)
		{
			btn.initUpgradeBtn();
			btn.updateEquipItem();
		}
	}
	
	// Shows the browsed character: its model, name, price or chosen state; gear only for the chosen one.
	void showCharacter()
	{
		string character = getCurrentPlayerCharacters();
		bool unlocked = PlayerData.getCharacterUnlocked(character);
		bool chosen = character == PlayerData.currentCharacter;
		
		GameObject shown = getShownModel();
		foreach (GameObject model in characterModels)
		{
			if (model != null) model.SetActive(model == shown);
		}
		
		if (uiLabel_CharName != null)
			uiLabel_CharName.text = Localization.instance != null ? Localization.instance.Get(character) : character;
		
		bool priced = GameCharSceneSetting.GetGameCharSceneSetting().PricingMaps.ContainsKey(character);
		
		if (uiLabel_Price != null)
			uiLabel_Price.text = (unlocked || !priced) ? string.Empty : getPriceText(character);
		
		if (uis_CurrencyIcon != null)
		{
			// The Coin default for unpriced characters only picks a sprite. The icon is hidden for
			// owned, unpriced and IAP-priced characters, whose price text stands alone.
			CurrencyType currency = priced ? GameCharSceneSetting.GetGameCharSceneSetting().getBuyCharCurrencyType(character) : CurrencyType.Coin;
			uis_CurrencyIcon.enabled = !unlocked && priced && currency != CurrencyType.IAP;
			uis_CurrencyIcon.spriteName = currency == CurrencyType.Gem ? spriteName_gem : spriteName_coin;
		}
		
		// A locked, priced character shows Buy, an owned unchosen one shows Choose, and the chosen
		// one shows the mark and the gear panel. A locked unpriced one shows no button.
		if (buyBtn != null) buyBtn.SetActive(!unlocked && priced);
		if (chooseBtn != null) chooseBtn.SetActive(unlocked && !chosen);
		if (chosenMark != null) chosenMark.SetActive(chosen);
		if (upgradePanel != null) upgradePanel.SetActive(chosen);
	}
	
	string getPriceText(string character)
	{
		if (GameCharSceneSetting.GetGameCharSceneSetting().getBuyCharCurrencyType(character) == CurrencyType.IAP)
			return PurchaseController.GetInstance().getRequiredIAPForPurchase(character);
		// "#,##0" groups thousands with the current culture's separator, e.g. 12500 becomes
		// "12,500".
		return PurchaseController.GetInstance().getRequiredPriceForPurchase(character).ToString("#,##0");
	}
}
