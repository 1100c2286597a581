/*
 * Runs in-app purchases through the Muneris virtual store and spends in-game coins and gems on
 * characters, utilities, power-ups, upgrades and energy. A single persistent instance registers
 * with Muneris once GameController raises OnGameInit. Purchase requests pass through an
 * internet-check coroutine to MunerisController, and the store's callbacks come back here.
 * Purchased and restored bundles are credited by interpretIAPSucceed, which turns product ids into
 * money, gems or character unlocks. Results reach the UI only through the static events, which may
 * have no subscribers. The takeover callbacks also freeze time and audio while an ad is on screen.
 */
using UnityEngine;
using Muneris;
using Muneris.Takeover;
using Muneris.VirtualStore;
using System.Collections;
using System.Collections.Generic;
using System;

public class PurchaseController : MonoBehaviour, IMunerisCallback, ITakeoverCallback, IProductMessageCallback, IPurchaseStatusCallback, IVirtualStoreCallback
{

    /// <summary>
    /// Cache of store prices keyed by package name, filled by OnProductPackagesQuery. Because it is
    /// static it outlives scenes, and it keeps the first price seen for each name.
    /// </summary>
    public static Dictionary<string, string> localizedPrice = new Dictionary<string, string>();
    /// <summary>
    /// Amounts per pack, set on the component and read by index through getPackage.
    /// </summary>
    public int[] purchaseAmount;
    public static event System.Action OnPurchaseLoading;
    public static event System.Action<ProductPackage> OnPurchaseFinished;
    public static event System.Action OnPurchaseFailed;
    public static event System.Action OnPurchaseCancelled;
    public static event System.Action<int, string, string> OnMoneyReceived;
    public static event System.Action<int, string> OnGemReceived;
    /// <summary>
    /// Unlike its neighbours this is a plain delegate field, not an event, so outside code can
    /// assign or invoke it directly. It fires with the character name after any unlock path
    /// succeeds.
    /// </summary>
    public static System.Action<string> OnFinishPurchaseChar;
    public static event System.Action OnPurchasedCharNotEnoughCoins;
    public static event System.Action OnReadyPurchaseChar;
    public static event System.Action OnPurchasedCharNotEnoughGems;
    public static event System.Action OnPurchaseStoreNotEnoughCoins;
    public static event System.Action OnPurchasePowerUpNotEnoughCoins;
    public static event System.Action OnPurchaseUpgradeNotEnoughCoins;
    public static event System.Action OnPurchaseStoreNotEnoughGems;
    public static event System.Action OnPurchasePowerUpNotEnoughGems;
    public static event System.Action OnPurchaseUpgradeNotEnoughGems;
    public static event System.Action<StoreUtil.UtilityType> OnUtilUpgraded;
    public static event System.Action<PowerupsController.PowerupType> OnPowerupUpgraded;
    public static event System.Action<UpgradeBtnController.UtilityType> OnCharUpgraded;

    /// <summary>
    /// The single live instance, set in Awake. The static methods dereference it, so Awake must
    /// have run before they are called.
    /// </summary>
    static PurchaseController _Instance;

    /// <summary>
    /// Source of the last ProductMessage, written by interpretIAPSucceed(ProductMessage) before its
    /// bundles are credited.
    /// </summary>
    string source;
    private void Awake()
    {
        // Keeps one controller across scene loads. A second copy, such as one in a reloaded scene,
        // destroys itself before touching _Instance or adding listeners.
        if (FindObjectsOfType(typeof(PurchaseController)).Length > 1)
        {
            Debug.LogWarning("More than 1 PurchaseController?");
            DestroyImmediate(gameObject);
            return;
        }
        _Instance = this;
        DontDestroyOnLoad(gameObject);
        addListeners();
    }

    void OnDestroy()
    {
        // This also runs on a destroyed duplicate. Removing a handler that was never added leaves
        // the event unchanged.
        removeListeners();
    }

    void addListeners()
    {
        GameController.OnGameInit += onGameInit;
    }

    void removeListeners()
    {
        GameController.OnGameInit -= onGameInit;
    }

    void onGameInit()
    {
        // Registration with Muneris waits for game init, so store and takeover callbacks cannot
        // reach this object before then.
        Muneris.Muneris.AddCallback(this);
        if (MunerisController.GetInstance().enabled == true)
        {
        }
    }

    public static PurchaseController GetInstance()
    {
        return _Instance;
    }

    //return datacorrespond to the item that need to be updated price
    public int getPackage(int packNum)
    {
        // packNum indexes purchaseAmount directly, so an index outside 0..Length-1 throws
        // IndexOutOfRangeException.
        return purchaseAmount[packNum];
    }

    // check internet connection before purchasing
    public IEnumerator InternetConnectionCheck(string _productIndex)
    {
        // Any test download that finishes without an error counts as being online. On success the
        // loading event fires before the purchase request, so the UI can show progress first.
        WWW googleCheck = new WWW("http://www.google.com");
        yield return googleCheck;
        if (googleCheck.error == null)
        {
            Debug.Log("Connected to the net");
            if (OnPurchaseLoading != null)
                OnPurchaseLoading();
            MunerisController.GetInstance().RequestPurchase(_productIndex);
        }
        else
        {
            // When offline, the player is told only if a menu exists. No purchase is requested and
            // no failure event fires.
            if (MenuController.GetInstance() != null)
			{
				Localization l = Localization.instance;
				MenuController.ShowPopUP(l.Get("No network connection"));
			}
        }
    }

    //this is to call for purchasing item
    public static void PurchaseInAppProduct(string productIndex)
    {
        // Runs the check as a coroutine on the singleton, so the purchase request happens at least
        // a frame later, after the test download returns.
        _Instance.StartCoroutine(_Instance.InternetConnectionCheck(productIndex));
    }

    public void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception)
    {
        if (exception == null)
        {
            foreach (var item in productPackages)
            {
                Debug.Log("Reached Call back Querypackage");
                Debug.Log(" Item :" + item.Name);


                // Packages without AppStoreInfo get no cached price. Any package that has a price
                // clears GameController.switchCheck.
                if (item.AppStoreInfo == null)
                {
                    Debug.Log("Price tag Null is coming ");
                }
                else
                {
                    GameController.switchCheck = false;
                    // The first price wins: a repeated query for the same name leaves the cached
                    // string as it is instead of throwing on Add.
                    if (!localizedPrice.ContainsKey(item.Name))
                    {
                        Debug.Log("Localized price :" + item.AppStoreInfo.LocalPriceWithCurrency);
                        localizedPrice.Add(item.Name, item.AppStoreInfo.LocalPriceWithCurrency);
                    }



                }


            }
        }
        else
            LogController.Log("SVS OnProductPackageQueryFail: " + exception);
    }

    public void OnProductsQuery(List<Product> products, VirtualStoreException exception)
    {
    }

    //this call back is to pass payment reward when there is a messge with event
    public void OnProductMessageReceive(ProductMessage productMessage)
    {
        // Items are credited here, from the product message, and not in OnProductPackagePurchase,
        // which only raises events and logs.
        interpretIAPSucceed(productMessage);
        Debug.Log("After DoingPurchase Call Coming here : public void OnProductMessageReceive");
        LogController.Log("OnProductMessageReceive: " + productMessage.ToString());
    }

    public void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception)
    {
        // Three outcomes: no exception means success, a VirtualStorePurchaseCancelledException
        // means a cancel, and any other exception is a failure that also shows the failed pop-up.
        if (exception == null)
        {
            if (OnPurchaseFinished != null)
                OnPurchaseFinished(productPackage);
            LogController.Log("OnProductPackagePurchase: " + productPackage.ToString());
            FlurryController.LogEvent(("Purcahase Package") + productPackage.PackageId.ToString() + "Success");
        }
        else if (exception is VirtualStorePurchaseCancelledException)
        {
            if (OnPurchaseCancelled != null)
                OnPurchaseCancelled();
            LogController.Log("OnProductPurchaseCancel: " + productPackage.ToString());
        }
        else
        {
            if (OnPurchaseFailed != null)
                OnPurchaseFailed();
            interpretIAPFailed(productPackage);
            LogController.Log(exception.ToString());
            LogController.Log("OnProductPurchaseFail: " + productPackage.ToString());
            FlurryController.LogEvent(("Purcahase Package") + productPackage.PackageId.ToString() + "fail");
            Localization l = Localization.instance;
        }
    }

    //for restore of Iap 
    public void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception)
    {
        if (exception == null)
        {
            // Every bundle of every returned package is credited again through
            // interpretIAPSucceed, with no message or source, so currency products are added once
            // for each restore call.
            foreach (ProductPackage p in productPackages)
            {
                Debug.Log("ConertingDictionary () Method Name : public void OnProductPackageRestore : "
                    + MiniJSON.jsonEncode(p));
                LogController.Log(p.ToString());
                foreach (ProductPackageBundle bundle in p.ProductPackageBundles)
                {
                    interpretIAPSucceed(bundle.Product.ProductId, bundle.Quantity, null, null);
                }
            }
            LogController.Log("OnProductRestoreComplete: ");
            Debug.Log("After DoingPurchase Call Coming here : public void OnProductPackageRestore");
        }
        else
            LogController.Log("OnProductRestoreFail: " + exception);
    }

    public void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception)
    {
        LogController.Log("OnProductPackageDefer");
    }

    /// <summary>
    /// Matches the success branch of OnProductPackagePurchase: listeners are told, but nothing is
    /// credited here.
    /// </summary>
    public void OnProductPurchaseComplete(ProductPackage productPackage)
    {
        if (OnPurchaseFinished != null)
            OnPurchaseFinished(productPackage);
        LogController.Log("OnProductPurchaseComplete: " + productPackage.ToString());
        FlurryController.LogEvent(("Purcahase Package") + productPackage.PackageId.ToString() + "Success");
    }

    public void OnProductPurchaseFail(ProductPackage productPackage, VirtualStoreException e)
    {
        if (OnPurchaseFailed != null)
            OnPurchaseFailed();
        interpretIAPFailed(productPackage);
        LogController.Log(e.ToString());
        LogController.Log("OnProductPurchaseFail: " + productPackage.ToString());
        Localization l = Localization.instance;
    }

    public void OnProductPurchaseCancel(ProductPackage productPackage)
    {
        if (OnPurchaseCancelled != null)
            OnPurchaseCancelled();
        // A cancelled purchase is followed by a video ad request.
        MunerisController.GetInstance().ShowVideoAds();
        LogController.Log("OnProductPurchaseCancel: " + productPackage.ToString());
    }

    public void OnProductRestoreComplete(ArrayList productPackages)
    {
        // Takes an untyped ArrayList. Every element must be a ProductPackage, or the cast in the
        // foreach throws InvalidCastException.
        foreach (ProductPackage p in productPackages)
        {
            Debug.Log("ConertingDictionary () Method Name : public void OnProductRestoreComplete : "
                 + MiniJSON.jsonEncode(p));
            LogController.Log(p.ToString());
            foreach (ProductPackageBundle bundle in p.ProductPackageBundles)
            {
                interpretIAPSucceed(bundle.Product.ProductId, bundle.Quantity, null, null);
            }
        }
        Debug.Log("After DoingPurchase Call Coming here : public void OnProductRestoreComplete");
        LogController.Log("OnProductRestoreComplete: ");
    }

    public void OnProductRestoreFail(VirtualStoreException e)
    {
        LogController.Log("OnProductRestoreFail: " + e);
    }

    public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent)
    {
    }

    /// <summary>
    /// Setting Time.timeScale to 0 and pausing audio stops gameplay under the ad. Each of the other
    /// takeover outcomes below restores both.
    /// </summary>
    public void OnTakeoverLoaded(TakeoverEvent takeoverEvent)
    {
        MunerisController.GetInstance().isShowingAD = true;
        Debug.Log("Add started to show");
        Time.timeScale = 0;
        AudioListener.pause = true;
    }

    public void OnTakeoverDismiss(TakeoverEvent takeoverEvent)
    {
        MunerisController.GetInstance().isShowingAD = false;
        Debug.Log("Add finished");
        Time.timeScale = 1;
        AudioListener.pause = false;
    }

    public void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception)
    {
        MunerisController.GetInstance().isShowingAD = false;
        Time.timeScale = 1;
        AudioListener.pause = false;
        LogController.Log("OnTakeoverFail: \n " + exception.Message + "\n" + exception.Source + "\n" + exception.StackTrace);
    }

    public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent)
    {
        MunerisController.GetInstance().isShowingAD = false;
        Time.timeScale = 1;
        AudioListener.pause = false;
    }

    /// <summary>
    /// Maps one purchased product id to a reward. The four currency ids pay out quantity through
    /// OnMoneyReceived or OnGemReceived, and any other id is looked up as a character to unlock.
    /// msg and source are only passed on to listeners.
    /// </summary>
    void interpretIAPSucceed(string productId, int? quantity, string msg, string source)
    {
        //extensive if statements to parse item purchased in game
        Debug.Log("SVS productId " + productId);

        if (productId == "pointsCoins" || productId == "Money" || productId == "Gem" || productId == "GamePoint")
        {
            // For currency ids quantity must be non-null, because casting a null int? throws
            // InvalidOperationException. Example: productId "Gem" with quantity 50 raises
            // OnGemReceived(50, msg).
            int q = (int)quantity;
            if (productId == "pointsCoins" || productId == "Money")
            {
                Debug.Log("SVSProduct ID :" + productId + "Quantity : " + quantity + "mesg :" + msg);
                if (OnMoneyReceived != null)
                    OnMoneyReceived(q, msg, source);
            }
            else if (productId == "Gem" || productId == "GamePoint")
            {
                if (OnGemReceived != null)
                    OnGemReceived(q, msg);
            }
        }
        else
        {
            Debug.Log(productId);
            // An id that maps to no character is logged and ignored: nothing is unlocked and no
            // event fires.
            string character = GameCharSceneSetting.GetGameCharSceneSetting().productIdToChar(productId);

            if (character == null)
            {
                LogController.Log("unknown productID");
                return;
            }
            LogController.Log("finish purchase character: " + character);
            // The unlock is written to PlayerData before listeners are told, so handlers of
            // OnFinishPurchaseChar already see the character as owned.
            PlayerData.setCharacterUnlocked(character, true);
            if (OnFinishPurchaseChar != null)
                OnFinishPurchaseChar(character);
        }
    }

    void interpretIAPSucceed(ProductMessage p)
    {
        // Stores the message source in the field, and that one value goes with each bundle below.
        // The string overload receives it as its own parameter.
        source = string.Empty;
        source = p.Source;

        foreach (ProductPackageBundle bundle in p.ProductPackageBundles)
        {
            // Each bundle is credited separately, together with the message text and source.
            interpretIAPSucceed(bundle.Product.ProductId, bundle.Quantity, p.GetText(String.Empty),source);
            Debug.Log("Reached private void interpretIAPSucceed(ProductMessage p) : " +
                "bundle.Product.ProductId " + bundle.Product.ProductId 
                + "bundle.Quantity :" + bundle.Quantity + "p.GetText " + p.GetText(String.Empty)
                + "source " + source);
        }
    }

    void interpretIAPSucceed(ProductPackage p)
    {
        foreach (ProductPackageBundle bundle in p.ProductPackageBundles)
        {
            // Credits each bundle of a package with no message text or source.
            interpretIAPSucceed(bundle.Product.ProductId, bundle.Quantity, null,null);
        }
    }

    void interpretIAPFailed(ProductPackage p)
    {
        // The failure pop-up appears only when a menu instance exists. The log line runs either
        // way.
        if (MenuController.GetInstance() != null)
        {
            Localization l = Localization.instance;
            MenuController.ShowPopUP(l.Get("Purchase Failed"));
        }
        Debug.Log("Purchase Failed: " + p.PackageId);
    }

    public static string GetPurchaseFlurryEventSuffix(string productIndex)
    {
        string result = string.Empty;
        // Picks a store tag from the runtime platform, and on Android tells Amazon apart from
        // Google by the app config. Example: on iPhone with productSKUPrefix P and index 3, the
        // result is itunesiap: package "P3.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (AppConfigController.GetCurrentAppConfig().platform == Platform.AmazonAndroid)
            {
                result = "amazoniap: package \"";
            }
            else
            {
                result = "googleiap: package \"";
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            result = "itunesiap: package \"";
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            result = "editoriap: package \"";
        }
        else
        {
            result = "iap: package \"";
        }
        return result + AppConfigController.GetCurrentAppConfig().productSKUPrefix + productIndex;
    }
	

    public void purchaseCharacter(string character)
    {
        // Branches on the character's currency type. Any type other than Coin, IAP or Gem does
        // nothing.
        if (GameCharSceneSetting.GetGameCharSceneSetting().getBuyCharCurrencyType(character)==CurrencyType.Coin)
        {
            int money = PlayerData.currency;
            // An owned character costs 0 here, so buying it again with coins deducts nothing,
            // re-unlocks it and still fires OnFinishPurchaseChar. Example: a price of 300 against
            // 250 coins raises OnPurchasedCharNotEnoughCoins and changes nothing.
            int price = getRequiredPriceForPurchase(character);
            if (price > money)
            {
                Debug.Log("Not enough money");
                if (OnPurchasedCharNotEnoughCoins != null)
                    OnPurchasedCharNotEnoughCoins();
            }
            else
            {
                PlayerData.currency -= price;
                PlayerData.setCharacterUnlocked(character, true);
                if (OnFinishPurchaseChar != null)
                    OnFinishPurchaseChar(character);
            }
        }
        else if (GameCharSceneSetting.GetGameCharSceneSetting().getBuyCharCurrencyType(character) == CurrencyType.IAP)
        {
            // The IAP branch needs a non-empty product index before it announces readiness, but it
            // buys by package id. If that id is empty, OnReadyPurchaseChar has fired yet no
            // purchase starts. The unlock itself comes later through interpretIAPSucceed.
            string productIndex = GameCharSceneSetting.GetGameCharSceneSetting().getPurchaseCharIAPIndex(character);
            if (!string.IsNullOrEmpty(productIndex))
            {
                if (OnReadyPurchaseChar != null)
                    OnReadyPurchaseChar();
                string packageid = GameCharSceneSetting.GetGameCharSceneSetting().charToPackageId(character);
                if (!string.IsNullOrEmpty(packageid))
                {
                    PurchaseController.PurchaseInAppProduct(packageid);                      
                }
            }
        }
        else if(GameCharSceneSetting.GetGameCharSceneSetting().getBuyCharCurrencyType(character) == CurrencyType.Gem)
        {
            int gem = PlayerData.gems;
            int price = getRequiredPriceForPurchase(character);
            // Follows the same rule as coins but uses gems: a price equal to the balance is
            // allowed and leaves 0 gems.
            if (price > gem)
            {
                Debug.Log("Not enough gems");
                if (OnPurchasedCharNotEnoughGems != null)
                    OnPurchasedCharNotEnoughGems();
            }
            else
            {
                PlayerData.gems -= price;
                PlayerData.setCharacterUnlocked(character, true);
                if (OnFinishPurchaseChar != null)
                    OnFinishPurchaseChar(character);
            }
        }
    }

    public int getRequiredPriceForPurchase(string character)
    {
        // Returns 0 for an unlocked character and the configured price otherwise.
        bool unlocked = PlayerData.getCharacterUnlocked(character);
        if (unlocked == true)
        {
            return 0;
        }
        return GameCharSceneSetting.GetGameCharSceneSetting().getCharPricing(character);
    }
    public string getRequiredIAPForPurchase(string character)
    {
        // Returns null for an unlocked character and the configured IAP price string otherwise.
        bool unlocked = PlayerData.getCharacterUnlocked(character);
        if (unlocked == true)
        {
            return null;
        }
        return GameCharSceneSetting.GetGameCharSceneSetting().getCharIAPPricing(character);
    }

    public void tryBuyUtil(UtilMapping map)
    {
        // The balance checked is coins when the currency is Coin and gems for any other currency.
        // Example: a cost of 500 in coins against 400 coins raises OnPurchaseStoreNotEnoughCoins
        // and nothing changes. With 600 coins, 500 are taken and one item is added.
        if (map.cost > (int)(map.currency == CurrencyType.Coin? PlayerData.currency:PlayerData.gems))
        {
            switch (map.currency)
            {
                case CurrencyType.Coin:
                    if (OnPurchaseStoreNotEnoughCoins != null)
                        OnPurchaseStoreNotEnoughCoins();
                break;
                case CurrencyType.Gem:
                    if (OnPurchaseStoreNotEnoughGems != null)
                        OnPurchaseStoreNotEnoughGems();
                    break;
            }
        }
        else
        {
            //purchase successful
            if ((int)map.currency == 0)
            {
                PlayerData.currency -= map.cost;
            }else if(map.currency == CurrencyType.Gem)
            {
                PlayerData.gems -= map.cost;
            }

            // Each successful buy adds one of the utility. A type not listed here adds nothing but
            // is still charged, logged and announced.
            switch(map.type)
            {
                case StoreUtil.UtilityType.Ahead1000:
                    PlayerData.utilsAhead1000++;
                    break;
                case StoreUtil.UtilityType.Ahead2500:
                    PlayerData.utilsAhead2500++;
                    break;
                case StoreUtil.UtilityType.Resurrect:
                    PlayerData.utilsResurrect++;
                    break;
            }

            FlurryController.LogEvent("Utility Upgrade", "Type", map.type.ToString());

            if (OnUtilUpgraded!=null)
            {
                OnUtilUpgraded(map.type);
            }
        }
    }

    public void tryBuyPowerup(PowerupMapping map)
    {
        // The current level is read first. An unsupported type logs an error and returns before
        // any charge.
        int currentPowerupLvl = 0;
        switch (map.type)
        {
            case PowerupsController.PowerupType.Boost:
                currentPowerupLvl = PlayerData.powerupBoost;
            break;
            case PowerupsController.PowerupType.CoinValue:
                currentPowerupLvl = PlayerData.powerupCoinValues;
            break;
            case PowerupsController.PowerupType.Invisible:
                currentPowerupLvl = PlayerData.powerupInvisibility;
            break;
            case PowerupsController.PowerupType.Magnet:
                currentPowerupLvl = PlayerData.powerupMagnet;
            break;
            case PowerupsController.PowerupType.MegaCoin:
                currentPowerupLvl = PlayerData.powerupMegaCoin;
            break;
            default:
            Debug.LogError("unsupported powerup type");
            return;
        }

        // A map whose level the player already has or exceeds is refused without any charge.
        // Example: Magnet at 2 with map.level 3 passes the check.
        if (currentPowerupLvl >= map.level)
        {
            Debug.LogError("currentPowerupLvl >= map.level");
            return;
        }

        if (map.cost > (int)(map.currency == CurrencyType.Coin? PlayerData.currency: PlayerData.gems))
        {
            switch (map.currency)
            {
                case CurrencyType.Coin:
                    if (OnPurchasePowerUpNotEnoughCoins != null)
                        OnPurchasePowerUpNotEnoughCoins();
                    break;
                case CurrencyType.Gem:
                    if (OnPurchasePowerUpNotEnoughGems != null)
                        OnPurchasePowerUpNotEnoughGems();
                    break;
            }
        }
        else
        {
            //purchase successful
            if ((int)map.currency == 0)
            {
                PlayerData.currency -= map.cost;
            }
            else if (map.currency == CurrencyType.Gem)
            {
                PlayerData.gems -= map.cost;
            }


            // The stored level goes up by one for each successful buy, so in the example above
            // Magnet becomes 3.
            switch (map.type)
            {
                case PowerupsController.PowerupType.Boost:
                    PlayerData.powerupBoost++;
                    break;
                case PowerupsController.PowerupType.CoinValue:
                    PlayerData.powerupCoinValues++;
                    break;
                case PowerupsController.PowerupType.Invisible:
                    PlayerData.powerupInvisibility++;
                    break;
                case PowerupsController.PowerupType.Magnet:
                    PlayerData.powerupMagnet++;
                    break;
                case PowerupsController.PowerupType.MegaCoin:
                    PlayerData.powerupMegaCoin++;
                    break;
            }

            if (OnPowerupUpgraded != null)
            {
                OnPowerupUpgraded(map.type);
            }
        }
    }

    /// <summary>
    /// Returns true only when the cost was paid and the level raised. A level already reached, or
    /// too little of either currency, returns false.
    /// </summary>
    public bool tryBuyUpgrade(UpgradeMapping map)
    {
        int currentPowerupLvl = 0;
        bool returnBool = false;
        // A type outside these three keeps level 0, so any map.level above 0 passes the check
        // below.
        switch (map.type)
        {
            case UpgradeBtnController.UtilityType.Boots:
                currentPowerupLvl = PlayerData.utilsBoots;
                break;
            case UpgradeBtnController.UtilityType.Helmet:
                currentPowerupLvl = PlayerData.utilsHelmet;
            break;
            case UpgradeBtnController.UtilityType.Shield:
                currentPowerupLvl = PlayerData.utilsShield;
            break;
        }

        if (currentPowerupLvl >= map.level)
        {
            Debug.LogError("currentPowerupLvl >= map.level");
            return false;
        }


        if (map.cost > (int)(map.currency == CurrencyType.Coin? PlayerData.currency:PlayerData.gems))
        {
            switch (map.currency)
            {
                case CurrencyType.Coin:
                    if (OnPurchaseUpgradeNotEnoughCoins != null)
                        OnPurchaseUpgradeNotEnoughCoins();
                    returnBool = false;
                    break;
                case CurrencyType.Gem:
                    if (OnPurchaseUpgradeNotEnoughGems != null)
                        OnPurchaseUpgradeNotEnoughGems();
                    returnBool = false;
                    break;
            }
        }
        else
        {
            //purchase successful
            returnBool = true;

            if ((int)map.currency == 0)
            {
                PlayerData.currency -= map.cost;
            }
            else if (map.currency == CurrencyType.Gem)
            {
                PlayerData.gems -= map.cost;
            }

            // Reports the action to Muneris after payment and before the level changes.
            MunerisController.GetInstance().PayPerAction("UpgradeAnItem");
            switch (map.type)
            {
                case UpgradeBtnController.UtilityType.Boots:
                    PlayerData.utilsBoots++;
                    // The analytics event name joins the current character with the new level.
                    FlurryController.LogEvent("Upgrade character" + (PlayerData.currentCharacter).ToString() + PlayerData.utilsBoots.ToString());
                    break;
                case UpgradeBtnController.UtilityType.Helmet:
                    PlayerData.utilsHelmet++;
                    FlurryController.LogEvent("Upgrade character" + (PlayerData.currentCharacter).ToString() + PlayerData.utilsHelmet.ToString());
                break;
                case UpgradeBtnController.UtilityType.Shield:
                    PlayerData.utilsShield++;
                    FlurryController.LogEvent("Upgrade character" + (PlayerData.currentCharacter).ToString() + PlayerData.utilsShield.ToString());
                break;
            }

            if (OnCharUpgraded != null)
            {
                OnCharUpgraded(map.type);
            }
        }
        return returnBool;
    }

    public bool tryBuyEnergy()
    {
        // Energy costs one gem and gives five. Example: 3 gems and 10 energy become 2 gems and 15
        // energy. With 0 gems the store's not-enough-gems event fires and false is returned.
        if (PlayerData.gems < 1)
        {
            if (OnPurchaseStoreNotEnoughGems != null)
                OnPurchaseStoreNotEnoughGems();
            return false;
        }
        else
        {
            PlayerData.gems -= 1;
            PlayerData.energy += 5;
            return true;
        }
    }

    /// <summary>
    /// Does the same as PurchaseInAppProduct, but can be reached as an instance method.
    /// </summary>
    public void c_buy(string package)
    {
        PurchaseController.PurchaseInAppProduct(package);
    }
}
