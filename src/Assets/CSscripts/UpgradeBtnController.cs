/*
 * Runs one upgrade button for a helmet, boots or shield item. initUpgradeBtn reads the item level
 * and equip flag from PlayerData and looks up the next-level UpgradeMapping for the current
 * character. It then fills the icon, level, price and currency, and upgradeItem passes that
 * mapping to PurchaseController. From Awake to OnDestroy the button listens for character upgrades
 * and refreshes when the upgraded type matches its own. Equip changes are written to PlayerData
 * and broadcast through the static OnUtilEquiped event.
 */
using UnityEngine;



public class UpgradeBtnController : MonoBehaviour{
    public enum UtilityType {
        Helmet = 0,
        Boots,
        Shield,
    }

    /// <summary>
    /// Whether the info panel is open; showInfoDesc flips it.
    /// </summary>
    private bool _openedInfoDesc = false;

    /// <summary>
    /// Raised by equip with the item type and its new state, including the call that initUpgradeBtn
    /// makes.
    /// </summary>
    public static event System.Action<UtilityType, bool> OnUtilEquiped;

    public UtilityType utilityType;
    public UILabel uiLabel_ItemName,
                   uiLabel_ItemLv,
                   uiLabel_ItemOnOff,
                   uiLabel_ItemPrice,
                   uiLabel_InfoDesc,
                   uiLabel_infoTitle;
    
    public UISlicedSprite uis_ItemOnOff, 
                          uis_itemIcon,
                          uis_upgradeIcon,
                          uis_coinsIcon,
                          uis_InfoIcon;
    public bool itemIconNameNoPrefix = false; 
    /// <summary>
    /// Indexed by item level: the last entry marks the maximum level, and entry 0 is used without a
    /// character prefix.
    /// </summary>
    public string[] itemIconName;
    
    public UISlicedSprite infoDescBox;
    public BoxCollider infoCancelBox;

	private string itemOnBtnName = "UI_button_h_on";
    private string itemOffBtnName = "UI_button_h_off";

    private string infoDescOn = "UI_button_n_on";
    private string infoDescOff = "UI_button_n_off";

    public string spriteName_coin = "UI_icon_l";
    public Vector3 spriteScale_coin = new Vector3(51, 42, 1);
    
    public string spriteName_gem = "UI_icon_l4";
    public Vector3 spriteScale_gem = new Vector3(40, 42, 1);

    private UILocalizeWithFont _UILocalizeWithFont_itemOnOff;
    private UILocalizeWithFont _UILocalizeWithFont_infoDesc;

    /// <summary>
    /// Mapping for the next level, set by initUpgradeBtn; setDescription reads it whenever the item
    /// is below the maximum level.
    /// </summary>
    private UpgradeMapping currentMapping;

    private void Awake(){
        addListeners();
    }

    private void OnDestroy(){
        removeListeners();
    }

    private void addListeners(){
        PurchaseController.OnCharUpgraded += HandlePurchaseControllerOnCharUpgraded;
    }

    private void removeListeners(){
        PurchaseController.OnCharUpgraded -= HandlePurchaseControllerOnCharUpgraded;
    }

    /// <summary>
    /// Only the button whose type matches the upgraded item refreshes; the other buttons stay as
    /// they are.
    /// </summary>
    void HandlePurchaseControllerOnCharUpgraded (UtilityType obj){
        if (obj == utilityType){
            initUpgradeBtn();
            updateEquipItem();
        }
    }

    private void initLocalize(){
    }

    public void initUpgradeBtn(){
        // Rewrites the stored equip flag with its current value (false at level 0), so the sprite,
        // label and OnUtilEquiped listeners match PlayerData.
        equip(isEquipped());

        Debug.LogWarning(PlayerData.currentCharacter);
        // Looks up level current + 1, the level whose price the button shows.
        currentMapping = UpgradeMapping.Find(GameCharSceneSetting.GetGameCharSceneSetting().PricingMaps[PlayerData.currentCharacter].upgradeMappings, utilityType, getCurrentItemLv() + 1);

        setDescription();
        enableInfoDesc(false);
    }

    public bool upgradeItem(){
        if (currentMapping != null){
            // With no mapping found, nothing is bought and false is returned.
            return PurchaseController.GetInstance().tryBuyUpgrade(currentMapping);
        }
        return false;
    }

    private int getRequiredCoinsForUpgrade(){
        if (getCurrentItemLv() == 0) return 1000;
        else if (getCurrentItemLv() == 1) return 3000;
        else if (getCurrentItemLv() == 2) return 6000;
        else if (getCurrentItemLv() == 3) return 12000;
        else if (getCurrentItemLv() == 4) return 18000;

        return 0;
    }

    /// <summary>
    /// Level 0 means the item is not owned.
    /// </summary>
    private int getCurrentItemLv(){
        int a = 0;
        if (utilityType == UtilityType.Boots)
            a = PlayerData.utilsBoots;
        else if (utilityType == UtilityType.Shield)
            a = PlayerData.utilsShield;
        else if (utilityType == UtilityType.Helmet)
            a = PlayerData.utilsHelmet;

        return a;
    }

    private void setDescription(){
        string s = string.Empty;
        switch (utilityType)
        {
            case UtilityType.Boots:
                s = "Boots";
                // d2 pads to two digits, so level 3 shows "Lv 03".
                uiLabel_ItemLv.text = "Lv " + PlayerData.utilsBoots.ToString("d2");
                break;

            case UtilityType.Helmet:
                s = "Helmet";
                uiLabel_ItemLv.text = "Lv " + PlayerData.utilsHelmet.ToString("d2");
                break;

            case UtilityType.Shield:
                s = "Shield";
                uiLabel_ItemLv.text = "Lv " + PlayerData.utilsShield.ToString("d2");
                break;
        }

        if (getCurrentItemLv() == 0){
            uiLabel_ItemName.enabled = false;
            uis_itemIcon.enabled = true;
            
            uis_itemIcon.spriteName = itemIconName[0];
        }
        else{
            uiLabel_ItemName.enabled = false;
            uis_itemIcon.enabled = true;
            
            Debug.Log("Check name " + itemIconName[getCurrentItemLv()]);
            // Example: on character "tabby" at level 2 the sprite is "Tabby_" plus
            // itemIconName[2]; with itemIconNameNoPrefix set, the prefix is left off.
            uis_itemIcon.spriteName = ((itemIconNameNoPrefix) ? string.Empty : getItemIconName()) + itemIconName[getCurrentItemLv()];
            Debug.Log(uis_itemIcon.spriteName);
        }

        // Example: with six icon names, level 5 shows "Max Lv" and hides the upgrade and currency
        // icons.
        if (getCurrentItemLv() >= itemIconName.Length-1){
            uiLabel_ItemPrice.text = "Max Lv";

            uis_upgradeIcon.enabled = false;
            uis_coinsIcon.enabled = false;
        }
        else{
            // "#,##0" groups thousands, so 12000 shows as "12,000".
            uiLabel_ItemPrice.text = currentMapping.cost.ToString("#,##0");
            uis_upgradeIcon.enabled = true;
            uis_coinsIcon.enabled = true;
            // Any currency other than Coin uses the gem sprite and scale.
            uis_coinsIcon.spriteName = (currentMapping.currency == CurrencyType.Coin) ? spriteName_coin : spriteName_gem;
            uis_coinsIcon.transform.localScale = (currentMapping.currency == CurrencyType.Coin) ? spriteScale_coin : spriteScale_gem;
        }
    }

    string getItemIconName()
    {
        string s = string.Empty;
        // An unlisted character gives an empty prefix, so the icon name is just the level entry.
        switch (CharacterShopController.GetInstance().getCurrentPlayerCharacters())
        {
            case "birman":
                s = "Birman_";
                break;
            case "angora":
                s = "Angora_";
                break;
            case "shorthair":
                s = "ShortHair_";
                break;
            case "tabby":
                s = "Tabby_";
                break;
            case "siamese":
                s = "Siamese_";
                break;
            case "penguin_xmas":
                s = "Penguin_Xmas_";
                break;
            case "AstroBoy":
            case "Atom2":
            case "Atom3":
                s = "atom_";
                break;
            case "Uran":
                s = "uran_";
                break;
        }
        return s;
    }
    
    /// <summary>
    /// Shows the stored equip state without writing PlayerData or raising OnUtilEquiped.
    /// </summary>
    public void updateEquipItem(){
        bool b = false;
        if (utilityType == UtilityType.Boots)
            b = PlayerData.isUtilsBootsEquipied;
        if (utilityType == UtilityType.Helmet)
            b = PlayerData.isUtilsHelmetEquipied;
        if (utilityType == UtilityType.Shield)
            b = PlayerData.isUtilsShieldEquipied;

		uis_ItemOnOff.spriteName = b ? itemOnBtnName : itemOffBtnName;
        initLocalize();
        Localization local = Localization.instance;
        uiLabel_ItemOnOff.text = local.Get(b ? "On" : "Off");
    }

    public void equipItem(){
        // An item at level 0 cannot be equipped.
        if (getCurrentItemLv() == 0) return;

        equip(!isEquipped());
    }

    private void equip(bool b){
        if (utilityType == UtilityType.Boots)
            PlayerData.isUtilsBootsEquipied = b;
        if (utilityType == UtilityType.Helmet)
            PlayerData.isUtilsHelmetEquipied = b;
        if (utilityType == UtilityType.Shield)
            PlayerData.isUtilsShieldEquipied = b;

        uis_ItemOnOff.spriteName = b ? itemOnBtnName : itemOffBtnName;
        initLocalize();
        Localization local = Localization.instance;
        uiLabel_ItemOnOff.text = local.Get(b ? "On" : "Off");


        if (OnUtilEquiped != null)
            OnUtilEquiped(utilityType, b);
    }

    private bool isEquipped(){
        // At level 0 the item reports unequipped whatever flag is stored.
        if (getCurrentItemLv() == 0) return false;

        if (utilityType == UtilityType.Boots)
            return PlayerData.isUtilsBootsEquipied;
        if (utilityType == UtilityType.Helmet)
            return PlayerData.isUtilsHelmetEquipied;
        if (utilityType == UtilityType.Shield)
            return PlayerData.isUtilsShieldEquipied;

        return false;
    }
    
    public void showInfoDesc(){
        enableInfoDesc(!_openedInfoDesc);
    }

    private void enableInfoDesc(bool b){
        _openedInfoDesc = b;
        infoDescBox.enabled = b;
        uiLabel_InfoDesc.enabled = b;
        uiLabel_infoTitle.enabled = b;
        infoCancelBox.enabled = b;
        uis_InfoIcon.spriteName = _openedInfoDesc ? infoDescOn : infoDescOff;

        if (b){
            Localization local = Localization.instance;
            uiLabel_InfoDesc.text = local.Get(getInfoDescMsgKey());
            Debug.Log(local.Get(getInfoDescMsgKey()));
            // Adds a new TypewriterEffect, typing 60 characters per second, each time the panel
            // opens.
            uiLabel_InfoDesc.gameObject.AddComponent<TypewriterEffect>().charsPerSecond = 60;
        }
    }

    /// <summary>
    /// Returns the localization key for this item type's description; it is empty only if the type
    /// matches no case.
    /// </summary>
    private string getInfoDescMsgKey(){
        string s = string.Empty;
        switch(utilityType){
            case UtilityType.Boots:
                s = "shoe_desc";
                break;
            case UtilityType.Helmet:
                s = "hat_desc";
                break;
            case UtilityType.Shield:
                s = "shield_desc";
                break;
        }

        return s;
    }
}
