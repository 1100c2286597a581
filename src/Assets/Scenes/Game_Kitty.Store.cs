// The scene Game_Kitty, the store: the store's items and power-ups, the character store and its gear, the coin
// packs and their price tags, energy and the daily bonus.
using UnityEngine;
using E = GuiEvents.GuiEventType;

public static partial class Game_Kitty
{
	/// <summary>
	/// The order must match UpgradeBtnController.UtilityType, because CharacterStore casts each
	/// index to that enum: Helmet is 0, Boots 1, Shield 2.
	/// </summary>
	static readonly string[] _gear = { "Helmet", "Boots", "Shield" };

	static partial void StoreScene()
	{
		// Only the first entry of the scene setting's list is configured. The object is looked up
		// by name, so it has to exist in the scene.
		GameCharSceneInfo info = GameObject.Find("GameCharSceneSetting").GetComponent<GameCharSceneSetting>().GameCharSceneInfoList[0];
		// The first three existing mappings are kept and a Resurrect mapping costing 2 gems is
		// appended. This needs at least three mappings, and it drops any past the third.
		info.utilMappings = new UtilMapping[] { info.utilMappings[0], info.utilMappings[1], info.utilMappings[2], new UtilMapping(StoreUtil.UtilityType.Resurrect, CurrencyType.Gem, 2) };

		GameObject store = _views[UIViewType.Store];
		// One store item per UtilityType value, named after it, so each enum value needs no
		// separate code here.
		foreach (StoreUtil.UtilityType t in System.Enum.GetValues(typeof(StoreUtil.UtilityType)))
			StoreItem(store, t.ToString()).utilityType = t;
		foreach (PowerupsController.PowerupType t in new[] { PowerupsController.PowerupType.Magnet, PowerupsController.PowerupType.Invisible,
			PowerupsController.PowerupType.Boost, PowerupsController.PowerupType.MegaCoin, PowerupsController.PowerupType.CoinValue }) {
			StoreUtil item = StoreItem(store, t.ToString());
			item.isPowerup = true;
			item.powerupType = t;
		}

		CharacterStore(info);

		GameObject iap = _views[UIViewType.IAP];
		iap.AddComponent<IAPViewController>();
		LocalizedPriceTagController tags = iap.AddComponent<LocalizedPriceTagController>();
		tags.priceTags = new System.Collections.Generic.List<LocalizedPriceTag>();
		// Pack i gets IAPType value i - 1: Pack3 gets value 2. The price tags list ends up as the
		// five pack prices in order, followed by the best-value price.
		for (int i = 1; i <= 5; i++)
			tags.priceTags.Add(Label(Pack(iap, "Pack" + i, (IAPBtn.IAPType)(i - 1)).gameObject, "Price", "").gameObject.AddComponent<LocalizedPriceTag>());
		tags.priceTags.Add(Label(iap, "BestValuePrice", "").gameObject.AddComponent<LocalizedPriceTag>());
		Pack(iap, "Free", IAPBtn.IAPType.Free);
		Pack(store, "FreeCoinsFromStore", IAPBtn.IAPType.FreeCoinsFromStore);
		Pack(_views[UIViewType.CharacterStore], "FreeCoinsFromCharStore", IAPBtn.IAPType.FreeCoinsFromCharStore);
		GameObject title = _views[UIViewType.Title];
		Pack(title, "FreeCoinsFromTitle", IAPBtn.IAPType.FreeCoinsFromTitle);
		IAPBtn continueIAP = Pack(_views[UIViewType.AskForContinue], "ContinueIAP", IAPBtn.IAPType.Pack1);
		// The continue screen reuses the Pack1 purchase. The button is handed to the
		// GameController again each time the state becomes askForContinue.
		GameController.OnGameStateChanged += (from, to) => { if (to == GameController.gameState.askForContinue) _gc.setContinueIAPBtn(continueIAP); };

		// Found by name: Services creates this object, so Services must have run before
		// StoreScene.
		GameObject energyObject = GameObject.Find("EnergyController");
		EnergyController energy = energyObject.GetComponent<EnergyController>();
		energy.uiLabel_Energy = Label(title, "Energy", "");
		energy.uiLabel_NextEnergyTime = Label(title, "NextEnergyTime", "");
		// The AddEnergy view gets a button named "buyEnergy" that sends that message to the energy
		// controller's object.
		Message(_views[UIViewType.AddEnergy], "buyEnergy", energyObject);

		DailyBonusController daily = Object(null, "DailyBonusController").AddComponent<DailyBonusController>();
		daily.uiLabel_Reward = Label(_views[UIViewType.DailyBonus], "Reward", "");
		daily.uiLabel_NextTime = Label(_views[UIViewType.DailyBonus], "NextBonusTime", "");
	}

	// A store item button: its price, its count or level, and the coin or gem icon.
	static StoreUtil StoreItem(GameObject store, string name)
	{
		StoreUtil item = Object(store, name).AddComponent<StoreUtil>();
		item.uiLabel_Price = Label(item.gameObject, "Price", "");
		item.uiLabel_Count = Label(item.gameObject, "Count", "");
		item.uis_CurrencyIcon = Sprite(item.gameObject, "Currency", "");
		return item;
	}

	/// <summary>
	/// Every purchase button gets its own AudioSource next to the IAPBtn.
	/// </summary>
	static IAPBtn Pack(GameObject parent, string name, IAPBtn.IAPType type)
	{
		GameObject b = Object(parent, name);
		b.AddComponent<AudioSource>();
		IAPBtn btn = b.AddComponent<IAPBtn>();
		btn.iapType = type;
		return btn;
	}

	// A button named after the method it sends to the target.
	static GameObject Message(GameObject parent, string method, GameObject target)
	{
		return Message(parent, method, method, target);
	}

	/// <summary>
	/// Unlike the other overload, the button's name and the method it sends may differ. Gear uses
	/// this for names like "upgradeHelmet" that send "upgradeItem".
	/// </summary>
	static GameObject Message(GameObject parent, string name, string method, GameObject target)
	{
		UIButtonMessage b = Object(parent, name).AddComponent<UIButtonMessage>();
		b.target = target;
		b.functionName = method;
		return b.gameObject;
	}

	// The character store: the display models (one shows at a time), browse/buy/choose buttons, and the chosen
	// character's Helmet, Boots and Shield buttons.
	static void CharacterStore(GameCharSceneInfo info)
	{
		GameObject view = _views[UIViewType.CharacterStore];
		// The first pricing entry paid by IAP gets the price text "$1.99". Find returns null when
		// no entry uses IAP, and the assignment then throws.
		info.charPricing.Find(p => p.currencyType == CurrencyType.IAP).iapPricing = "$1.99";
		Button(view, E.Poke, null);
		GameObject shopObject = Object(null, "CharacterShop");
		CharacterShopController shop = shopObject.AddComponent<CharacterShopController>();
		// One inactive model per pricing entry, named after its character type and in the same
		// order, so index i of the models matches pricing entry i.
		shop.characterModels = new GameObject[info.charPricing.Count];
		for (int i = 0; i < shop.characterModels.Length; i++) {
			GameObject model = Object(shopObject, info.charPricing[i].charType);
			model.AddComponent<Animation>();
			model.SetActive(false);
			shop.characterModels[i] = model;
		}
		shop.idleAnimations = new string[] { "standby_0", "standby_1", "standby_2" };
		shop.uiLabel_CharName = Label(view, "CharName", "");
		shop.uiLabel_Price = Label(view, "CharPrice", "");
		shop.uis_CurrencyIcon = Sprite(view, "CharCurrency", "");
		Message(view, "previousCharacter", shopObject);
		Message(view, "nextCharacter", shopObject);
		shop.buyBtn = Message(view, "buyCharacter", shopObject);
		shop.chooseBtn = Message(view, "chooseCharacter", shopObject);
		shop.chosenMark = Sprite(view, "Chosen", "UI_chosen").gameObject;
		shop.tutorialHint = Object(view, "CharStoreHint");
		Label(shop.tutorialHint, "CharStoreHintLabel", "Tap a character to see it; buy it, then choose it.");
		Message(shop.tutorialHint, "closeTutorial", shopObject);

		shop.upgradePanel = Object(view, "Upgrades");
		// The array index is the gear's UtilityType value, taken from the order of _gear.
		shop.upgradeBtns = new UpgradeBtnController[_gear.Length];
		for (int i = 0; i < _gear.Length; i++)
			shop.upgradeBtns[i] = Gear(shop.upgradePanel, _gear[i], (UpgradeBtnController.UtilityType)i);
	}

	// One gear button: upgrade (level, price, coin or gem icon), equip on/off, and the info box typed out.
	static UpgradeBtnController Gear(GameObject panel, string name, UpgradeBtnController.UtilityType type)
	{
		GameObject g = Object(panel, name);
		UpgradeBtnController u = g.AddComponent<UpgradeBtnController>();
		u.utilityType = type;
		// Six icon names, one per level: for Boots they are "Boots_0" to "Boots_5".
		u.itemIconName = new string[6];
		for (int lv = 0; lv < 6; lv++)
			u.itemIconName[lv] = name + "_" + lv;
		u.uiLabel_ItemName = Label(g, "ItemName", name);
		u.uiLabel_ItemLv = Label(g, "ItemLv", "");
		u.uis_itemIcon = Object(g, "ItemIcon").AddComponent<UISlicedSprite>();
		// The upgrade and equip buttons send their message to the gear's own object, where this
		// UpgradeBtnController sits.
		GameObject upgrade = Message(g, "upgrade" + name, "upgradeItem", g);
		u.uiLabel_ItemPrice = Label(upgrade, "ItemPrice", "");
		u.uis_upgradeIcon = upgrade.AddComponent<UISlicedSprite>();
		u.uis_upgradeIcon.spriteName = "UI_icon_upgrade";
		u.uis_coinsIcon = Object(upgrade, "CurrencyIcon").AddComponent<UISlicedSprite>();
		GameObject equip = Message(g, "equip" + name, "equipItem", g);
		u.uis_ItemOnOff = equip.AddComponent<UISlicedSprite>();
		u.uiLabel_ItemOnOff = Label(equip, "OnOff", "");
		u.uis_InfoIcon = Message(g, "info" + name, "showInfoDesc", g).AddComponent<UISlicedSprite>();
		// The info box sends the same showInfoDesc as the info icon, so a tap on either one
		// reaches that method. Its BoxCollider is what the controller keeps as infoCancelBox.
		GameObject box = Message(g, "infoBox" + name, "showInfoDesc", g);
		u.infoDescBox = box.AddComponent<UISlicedSprite>();
		u.infoCancelBox = box.AddComponent<BoxCollider>();
		u.uiLabel_infoTitle = Label(box, "InfoTitle", name);
		u.uiLabel_InfoDesc = Label(box, "InfoDesc", "");
		return u;
	}
}
