/*
 * Runs in-app purchasing through Unity IAP and applies each completed purchase to the game. Init
 * fills the static PRODUCTS table. InitInApp then registers the store-backed entries and starts
 * UnityPurchasing, and OnInitialized stores the controller and extension provider in static fields
 * that gate buying, price lookup and restore. BuyProduct starts a purchase by product id; the
 * store later calls ProcessPurchase on success or OnPurchaseFailed on failure. ProcessPurchase
 * matches the id back to a PRODUCTS entry and grants coins, ad removal, power or bullets according
 * to its type, and each outcome is shown to the player as a toast.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class InAppManager : Singleton<InAppManager>, IStoreListener
{
    /// <summary>
    /// This field and the extension provider are set only in OnInitialized, and IsInitialized needs
    /// both to be non-null.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;
    /// <summary>
    /// Filled by InitProductInfo and read by InitInApp and ProcessPurchase, so it must be filled
    /// before either runs; a null table makes InitInApp throw into its catch and skip store setup.
    /// </summary>
    public static ProductInfo[] PRODUCTS;

    public void InitInApp()
    {
        try
        {
            // Once OnInitialized has stored the controller and provider, further calls return here
            // without touching the store.
            if (this.IsInitialized())
            {
                return;
            }
            ConfigurationBuilder configurationBuilder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(), new IPurchasingModule[0]);
            ProductInfo[] products = PRODUCTS;
            for (int i = 0; i < products.Length; i++)
            {
                ProductInfo productInfo = products[i];
                // Only these type codes are registered, all as consumables; with the current table
                // that is the five entries of types 5, 6 and 7, while the entries of types 1 to 4
                // stay out of the store catalog.
                if (productInfo.type == 0 || productInfo.type == 5 || productInfo.type == 7 || productInfo.type == 6 || productInfo.type == 8)
                {
                    configurationBuilder.AddProduct(productInfo.productId, ProductType.Consumable);
                }
            }
            // Initialization is asynchronous, and the result arrives later through OnInitialized
            // or OnInitializeFailed on this listener.
            UnityPurchasing.Initialize(this, configurationBuilder);
        }
        catch (Exception exception)
        {
            Debug.LogException(exception);
        }
    }

    private bool IsInitialized()
    {
        // True only after OnInitialized; a failed initialization leaves both fields null, so
        // buying and restoring keep reporting that the store is not initialized.
        return InAppManager.m_StoreController != null && InAppManager.m_StoreExtensionProvider != null;
    }

    public void BuyProduct(ProductInfo productInfo)
    {
        this.BuyProductID(productInfo.productId);
    }

    public static string GetLocalizePrice(string key)
    {
        if (InAppManager.m_StoreController != null)
        {
            // Returns the price text the store localized for the player; before the controller is
            // set, it returns an empty string instead.
            return InAppManager.m_StoreController.products.WithID(key).metadata.localizedPriceString;
        }
        return "";
    }

    private void BuyProductID(string productId)
    {
        if (this.IsInitialized())
        {
            Product product = InAppManager.m_StoreController.products.WithID(productId);
            // Unknown ids and products the store marks as unavailable go to the failure toast
            // below instead of starting a purchase.
            if (product != null && product.availableToPurchase)
            {
                AppUtils.Log(AppUtils.I2Format("Purchasing product asychronously: '{0}'", new object[]
                {
                    product.definition.id
                }));
                // This only starts the purchase; the outcome arrives later in ProcessPurchase or
                // OnPurchaseFailed.
                InAppManager.m_StoreController.InitiatePurchase(product);
                return;
            }
            AppUtils.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            new Toast(I2.Loc.ScriptLocalization.buy_iap_fail, 0f).Show();
            return;
        }
        else
        {
            AppUtils.Log("BuyProductID FAIL. Not initialized.");
            new Toast(I2.Loc.ScriptLocalization.buy_iap_fail, 0f).Show();
        }
    }

    public void RestorePurchases()
    {
        if (!this.IsInitialized())
        {
            AppUtils.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        // A restore is attempted only on iPhone and macOS players, through the Apple extension;
        // other platforms only log.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            AppUtils.Log("RestorePurchases started ...");
            IAppleExtensions extension = InAppManager.m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback reports only whether the restore request ran; any restored purchases
            // are delivered one by one through ProcessPurchase.
            extension.RestoreTransactions(delegate(bool result)
            {
                AppUtils.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
            return;
        }
        AppUtils.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        AppUtils.Log("OnInitialized: PASS");
        // Storing both references makes IsInitialized true and enables buying, restoring and
        // localized prices.
        InAppManager.m_StoreController = controller;
        InAppManager.m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // The failure is only logged and the static fields stay null, so a later InitInApp call
        // builds the configuration and tries again.
        AppUtils.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        ProductInfo[] products = InAppManager.PRODUCTS;
        for (int i = 0; i < products.Length; i++)
        {
            ProductInfo productInfo = products[i];
            // The ordinal comparison needs an exact id match, and the loop stops at the first
            // match, so with duplicate ids only the earliest entry is granted.
            if (string.Equals(args.purchasedProduct.definition.id, productInfo.productId, StringComparison.Ordinal))
            {
                // Example: a purchase of "com.os.shop.combo.2" matches PRODUCTS[7], type 7, so ads
                // are removed, BuyBullet(20) runs and the toast shows 20; a type with no case here
                // grants nothing but the purchase is still completed.
                switch (productInfo.type)
                {
                    case 0:
                        // Type 0 adds the entry's coin count to the player's balance and formats
                        // the same count into the toast.
                        GameManager.me.UpdateCoin(productInfo.coin);
                        new Toast(AppUtils.I2Format(I2.Loc.ScriptLocalization.buy_coin_complete, new object[]
                        {
                            productInfo.coin
                        }), 0f).Show();
                        break;
                    case 5:
                        AppUtils.SetRemoveAds();
                        new Toast(I2.Loc.ScriptLocalization.buy_remove_ads_complete, 0f).Show();
                        break;
                    case 6:
                        AppUtils.SetRemoveAds();
                        GameManager.me.BuyPower(productInfo.power);
                        new Toast(AppUtils.I2Format(I2.Loc.ScriptLocalization.buy_remove_ads_and_power_complete, new object[]
                        {
                            productInfo.power
                        }), 0f).Show();
                        break;
                    case 7:
                        AppUtils.SetRemoveAds();
                        GameManager.me.BuyBullet(productInfo.bullet);
                        new Toast(AppUtils.I2Format(I2.Loc.ScriptLocalization.buy_remove_ads_and_bullet_complete, new object[]
                        {
                            productInfo.bullet
                        }), 0f).Show();
                        break;
                }
                break;
            }
        }
        // Complete is returned for every purchase, matched or not, which tells Unity IAP the
        // transaction is finished and need not be delivered again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id rather than the id used in PRODUCTS, and shows the same
        // generic failure toast as BuyProductID.
        AppUtils.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        new Toast(I2.Loc.ScriptLocalization.buy_iap_fail, 0f).Show();
    }

    public override void Init()
    {
        // This only builds the product table; the store itself is started separately by InitInApp.
        InAppManager.InitProductInfo();
    }

    public static void InitProductInfo()
    {
        // Each call replaces PRODUCTS with a fresh nine-entry table, so the indices set below are
        // its only contents.
        InAppManager.PRODUCTS = new ProductInfo[9];
        // Entries of types 1 to 4, like this one, are neither registered with the store by
        // InitInApp nor handled by a ProcessPurchase case.
        ProductInfo productInfo = new ProductInfo();
        productInfo.productId = "";
        productInfo.price = 0.0;
        productInfo.coin = 50L;
        productInfo.numVideo = 1;
        productInfo.type = 1;
        InAppManager.PRODUCTS[0] = productInfo;
        ProductInfo productInfo2 = new ProductInfo();
        // This is the only type 5 entry, and buying it removes ads without granting any items.
        productInfo2.productId = "com.os.shop.remove.ads";
        productInfo2.price = 2.99;
        productInfo2.coin = 0L;
        productInfo2.type = 5;
        InAppManager.PRODUCTS[1] = productInfo2;
        ProductInfo productInfo3 = new ProductInfo();
        productInfo3.productId = "";
        productInfo3.price = 200.0;
        productInfo3.coin = 0L;
        productInfo3.power = 1;
        productInfo3.numVideo = 2;
        productInfo3.type = 2;
        InAppManager.PRODUCTS[2] = productInfo3;
        ProductInfo productInfo4 = new ProductInfo();
        productInfo4.productId = "";
        productInfo4.price = 300.0;
        productInfo4.coin = 0L;
        productInfo4.bullet = 1;
        productInfo4.numVideo = 3;
        productInfo4.type = 3;
        InAppManager.PRODUCTS[3] = productInfo4;
        ProductInfo productInfo5 = new ProductInfo();
        productInfo5.productId = "";
        productInfo5.price = 300.0;
        productInfo5.coin = 0L;
        productInfo5.numVideo = 3;
        productInfo5.type = 4;
        InAppManager.PRODUCTS[4] = productInfo5;
        ProductInfo productInfo6 = new ProductInfo();
        // Types 6 and 7 each appear twice, differing only in price and in the power or bullet
        // amount granted, 20 or 30.
        productInfo6.productId = "com.os.shop.combo.1";
        productInfo6.price = 4.99;
        productInfo6.coin = 0L;
        productInfo6.power = 20;
        productInfo6.type = 6;
        InAppManager.PRODUCTS[5] = productInfo6;
        ProductInfo productInfo7 = new ProductInfo();
        productInfo7.productId = "com.os.shop.combo.4";
        productInfo7.price = 5.99;
        productInfo7.coin = 0L;
        productInfo7.power = 30;
        productInfo7.type = 6;
        InAppManager.PRODUCTS[6] = productInfo7;
        ProductInfo productInfo8 = new ProductInfo();
        productInfo8.productId = "com.os.shop.combo.2";
        productInfo8.price = 5.99;
        productInfo8.coin = 0L;
        productInfo8.bullet = 20;
        productInfo8.type = 7;
        InAppManager.PRODUCTS[7] = productInfo8;
        ProductInfo productInfo9 = new ProductInfo();
        productInfo9.productId = "com.os.shop.combo.5";
        productInfo9.price = 6.99;
        productInfo9.coin = 0L;
        productInfo9.bullet = 30;
        productInfo9.type = 7;
        InAppManager.PRODUCTS[8] = productInfo9;
    }
}
