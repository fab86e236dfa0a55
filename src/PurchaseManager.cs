/*
 * Connects the game to the purchasing library for one non-consumable ad-removal product. Init
 * registers the product and starts store initialization. The store then calls back into this same
 * object to hand over the controller, report a failed purchase or deliver a purchase to
 * ProcessPurchase. A purchase validates the receipt, notifies listeners, refreshes the
 * subscription state and, for receipts with a payload, forwards price and signature data through
 * CompletedAndroidPurchase. The controller and extensions set in OnInitialized are the shared
 * state that every query and purchase method checks first, and a loading popup covers the screen
 * between starting a purchase and its result.
 */
using System;
using System.Collections.Generic;
using GarnoNo;
using GarnoNo.Popup;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// As the IStoreListener passed to UnityPurchasing.Initialize, this instance receives
/// OnInitialized, OnInitializeFailed, ProcessPurchase and OnPurchaseFailed from the store.
/// </summary>
public class PurchaseManager : MonoSingleton<PurchaseManager>, IStoreListener
{
    [SerializeField]
    private PopupLoading loadingPopupTemplate;
    /// <summary>
    /// The popup currently on screen, or null when none is shown; Show and Hide use it to avoid
    /// stacking popups.
    /// </summary>
    private PopupLoading loadingPopup;

    /// <summary>
    /// Raised with the product id only after the receipt of that purchase has passed validation.
    /// </summary>
    public UnityAction<string> OnPurchaseCompleted;
    public UnityAction OnPurchaseInitialized;
    public UnityAction OnInitializeFailedAction;
    /// <summary>
    /// Before the store is initialized the controller is null, CheckIfItemPurchased returns false,
    /// and so ads count as present.
    /// </summary>
    public bool HasAds => !CheckIfItemPurchased("com.garnono.splahyjump.removeads");

    IStoreController controller;
    IExtensionProvider extensions;

    /// <summary>
    /// Whole days since the subscription's purchase time, truncated by integer division; it is set
    /// only when an auto-renewing receipt is found.
    /// </summary>
    public int TotalSubscriptionTime;
    private bool isSubActive;

    public bool IsSubActive
    {
        get { return isSubActive; }
        private set
        {
            isSubActive = value;
        }
    }

    private const string HasSubscriptionChargedKey = "HasSubscriptionChargedKey";

    /// <summary>
    /// This flag and the two below are stored in PlayerPrefs as 1 or 0 and read with a default of
    /// 0, so they persist across sessions; only CheckIfSubscriptionIsActive writes them, and only
    /// ever to true.
    /// </summary>
    public bool HasSubscriptionCharged
    {
        get { return PlayerPrefs.GetInt(HasSubscriptionChargedKey, 0) == 1; }
        private set { PlayerPrefs.SetInt(HasSubscriptionChargedKey, value ? 1 : 0); }
    }

    private const string Has2WeeksSubscriptionPassedKey = "Has2WeeksSubscriptionPassedKey";

    public bool Has2WeeksSubscriptionPassed
    {
        get { return PlayerPrefs.GetInt(Has2WeeksSubscriptionPassedKey, 0) == 1; }
        private set { PlayerPrefs.SetInt(Has2WeeksSubscriptionPassedKey, value ? 1 : 0); }
    }

    private const string Has4WeeksSubscriptionPassedKey = "Has4WeeksSubscriptionPassedKey";

    public bool Has4WeeksSubscriptionPassed
    {
        get { return PlayerPrefs.GetInt(Has4WeeksSubscriptionPassedKey, 0) == 1; }
        private set { PlayerPrefs.SetInt(Has4WeeksSubscriptionPassedKey, value ? 1 : 0); }
    }


    /// <summary>
    /// The same id is mapped for both Google Play and the Apple store, so one product definition
    /// serves both platforms. Initialization finishes asynchronously through OnInitialized or
    /// OnInitializeFailed.
    /// </summary>
    public override void Init()
    {
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("com.garnono.splahyjump.removeads", ProductType.NonConsumable, new IDs()
        {
            {"com.garnono.splahyjump.removeads", GooglePlay.Name},
            {"com.garnono.splahyjump.removeads", AppleAppStore.Name}
        });
        UnityPurchasing.Initialize(this, builder);
    }

    public void RemoveAds()
    {
        Purchase("com.garnono.splahyjump.removeads");
    }

    public void PurchaseVIP()
    {
    }

    /// <summary>
    /// Shows the loading popup before InitiatePurchase; ProcessPurchase or OnPurchaseFailed then
    /// hides it, so each started purchase must end in one of those callbacks.
    /// </summary>
    public void Purchase(string productId)
    {
        if (IsInitialized())
        {
            var product = controller.products.WithID(productId);
            Debug.Log("Definition Id " + product?.definition.id);
            if (product != null && product.availableToPurchase)
            {
                ShowLoadingPopup();
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                controller.InitiatePurchase(product);
            }
            else
            {
                Debug.Log(
                    "Purchase: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("Purchase FAIL. Not initialized.");
        }
    }

    public string GetItemPriceText(string itemId)
    {
        // Returns "-" until the store is initialized; after that the product is looked up by id
        // and its localized price string is returned.
        return IsInitialized() ? controller.products.WithID(itemId).metadata.localizedPriceString : "-";
    }

    public bool CheckIfItemPurchased(string itemId)
    {
        if (controller == null)
            return false;
        // Scans every product and returns true on the first one that matches the id, has a receipt
        // and passes validation.
        foreach (Product item in controller.products.all)
        {
            var o = new GooglePurchaseData(item.receipt);

            if (item.definition.id == itemId && item.hasReceipt && IsReceiptValid(item.receipt))
                return true;
        }

        return false;
    }

    private bool IsReceiptValid(string receipt)
    {
        // A validator is built per call from the tangle data and the app identifier; Validate
        // throws IAPSecurityException for a bad receipt, which becomes false here, while any other
        // exception still escapes.
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        try
        {
            validator.Validate(receipt);
            return true;
        }
        catch (IAPSecurityException)
        {
            return false;
        }
    }

    /// <summary>
    /// Returns true on the first product of any id that has a valid receipt whose parsed JSON
    /// reports autoRenewing as "true"; as a side effect it updates TotalSubscriptionTime and the
    /// three persisted milestone flags.
    /// </summary>
    bool CheckIfSubscriptionIsActive()
    {
        if (controller == null)
            return false;
        foreach (Product item in controller.products.all)
        {
            var o = new GooglePurchaseData(item.receipt);

            if (item.hasReceipt && IsReceiptValid(item.receipt))
            {
                Debug.Log("autoRenewing: " + o.json.autoRenewing);
                if (o.json.autoRenewing == "true")
                {
                    try
                    {
                        DateTime dt;
                        DateTime.TryParse(o.json.purchaseTime, out dt);
                        var diff = DateTime.UtcNow;
                        // The name says days but this holds seconds; for example 300000 seconds
                        // gives TotalSubscriptionTime 300000 / 86400 = 3.
                        var totalDays = (diff - dt).TotalSeconds;
                        TotalSubscriptionTime = ((int) totalDays) / 86400;
                        // The thresholds are 259200 seconds (3 days), 1209600 (14 days) and
                        // 2419200 (28 days); each passed threshold sets its flag, which nothing
                        // here clears again.
                        if (totalDays > 3 * 24 * 60 * 60)
                        {
                            HasSubscriptionCharged = true;
                            Debug.Log("HasSubscriptionCharged true");
                        }
                        
                        if (totalDays > 14 * 24 * 60 * 60) 
                        {
                            Has2WeeksSubscriptionPassed = true;
                        }
                        if (totalDays > 4*7 * 24 * 60 * 60) 
                        {
                            Has4WeeksSubscriptionPassed = true;
                        }
                    }
                    catch (Exception e)
                    {
                    }

                    return true;
                }
                else
                {
                    Debug.Log(o.json.orderId);
                    Debug.Log(o.json.packageName);
                    Debug.Log(o.json.productId);
                    Debug.Log(o.json.purchaseTime);
                    Debug.Log(o.json.purchaseState);
                    Debug.Log(o.json.purchaseToken);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Only the iPhone player restores, through the Apple extension; the popup is shown first and
    /// the callback hides it whatever the result.
    /// </summary>
    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Debug.Log("RestorePurchases started ...");
            ShowLoadingPopup();
            var apple = extensions.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                if (result)
                {
                    Debug.Log("RestorePurchases continuing: " + result +
                              ". If no further messages, no purchases available to restore.");
                }
                else
                {
                    // Restoration failed.
                }

                HideLoadingPopup();
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " +
                      Application.platform);
        }
    }

    /// <summary>
    /// Storing both references is what makes IsInitialized true. The ads SDK is started here and in
    /// OnInitializeFailed, so ads begin whether or not the store comes up.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        this.controller = controller;
        this.extensions = extensions;
        AdsManager.Instance.InitializeSdk();
        if (OnPurchaseInitialized != null)
            OnPurchaseInitialized();
    }

    /// <summary>
    /// Listeners are told before the ads SDK is started.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        if (OnInitializeFailedAction != null)
            OnInitializeFailedAction();
        Debug.Log("INIT FAILED " + error);
        AdsManager.Instance.InitializeSdk();
    }

    /// <summary>
    /// Receipt validation decides whether content is unlocked, but the result is always Complete,
    /// so the store treats every purchase as consumed either way.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)

    {
        var validPurchase = true; // Presume valid for platforms with no R.V.

        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

        try
        {
            // On Google Play, result has a single product ID.
            // On Apple stores, receipts contain multiple products.
            var result = validator.Validate(e.purchasedProduct.receipt);
            // For informational purposes, we list the receipt(s)            
            Debug.Log("Receipt is valid. Contents:");
            foreach (IPurchaseReceipt productReceipt in result)
            {
                Debug.Log(productReceipt.productID);
                Debug.Log(productReceipt.purchaseDate);
                Debug.Log(productReceipt.transactionID);
            }
        }
        catch (IAPSecurityException)
        {
            Debug.Log("Invalid receipt, not unlocking content");
            validPurchase = false;
        }

        if (validPurchase)
        {
            // Rechecks the subscription across all store products, not only the one just bought.
            IsSubActive = CheckIfSubscriptionIsActive();
            Debug.Log("Starts Here");

            Debug.Log("Id" + e.purchasedProduct.definition.id);
            Debug.Log("Currency " + e.purchasedProduct.metadata.isoCurrencyCode);
            Debug.Log("localizedPrice " + e.purchasedProduct.metadata.localizedPrice);
            Debug.Log("transactionID " + e.purchasedProduct.transactionID);
            Debug.Log("receipt " + e.purchasedProduct.receipt);

            if (OnPurchaseCompleted != null)
                OnPurchaseCompleted(e.purchasedProduct.definition.id);
            string priceString = e.purchasedProduct.metadata.localizedPriceString;
            string currency = e.purchasedProduct.metadata.isoCurrencyCode;

            Dictionary<string, object> dict =
                MiniJson.JsonDecode(e.purchasedProduct.receipt) as Dictionary<string, object>;
            // The receipt's Payload is itself JSON holding json and signature fields; these, with
            // the product id, currency and price, go to CompletedAndroidPurchase. The excluded id
            // skips this step.
            if (dict != null && e.purchasedProduct.definition.id != "com.belvotec.slingdrift.vip")
            {
                string payload = (string) dict["Payload"];
                string paymentType = e.purchasedProduct.definition.id;
                double price = 0d;
                // TryParse on the localized price string leaves price at 0 when the string is not
                // a plain number.
                double.TryParse(priceString, out price);
                Dictionary<string, object> payloadDic =
                    MiniJson.JsonDecode(payload) as Dictionary<string, object>;
                if (payloadDic != null)
                {
                    string json = (string) payloadDic["json"];
                    string signature = (string) payloadDic["signature"];
                    CompletedAndroidPurchase(paymentType, currency, 1, price, json, signature);
                }
            }
        }

        // Runs for valid and invalid receipts alike, so the popup opened by Purchase closes in
        // both cases.
        HideLoadingPopup();
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Passes a quantity of 1 from its caller and null in place of a transaction id to the
    /// transaction-reporting singleton.
    /// </summary>
    static void CompletedAndroidPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice,
        string Receipt, string Signature)
    {
        MonoSingleton<TenjinSDKManager>.Instance.BaseTenjin.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice,
            null, Receipt, Signature);
    }

    static void CompletedIosPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice,
        string TransactionId, string Receipt)
    {
        MonoSingleton<TenjinSDKManager>.Instance.BaseTenjin.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice,
            TransactionId, Receipt);
    }

    


    /// <summary>
    /// Only hides the popup; listeners are not notified of the failure.
    /// </summary>
    public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
    {
        HideLoadingPopup();
    }

    void ShowLoadingPopup()
    {
        // Unity's object check treats a destroyed popup as false, so a new one is made after the
        // old one is gone.
        if (loadingPopup)
            return;

        loadingPopup = Instantiate(loadingPopupTemplate);
        PopupManager.Instance.Show(loadingPopup);
    }

    void HideLoadingPopup()
    {
        if (!loadingPopup)
            return;

        loadingPopup.Close(0f);
        // Clearing the reference lets the next ShowLoadingPopup create a fresh instance.
        loadingPopup = null;
    }

    public bool IsInitialized()
    {
        // Both references are set together only in OnInitialized.
        return controller != null && extensions != null;
    }
}
