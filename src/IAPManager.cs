/*
 * Sells coin packs and the remove-ads product through Unity IAP. Start registers each coin pack as
 * consumable and remove_ads as non-consumable, then starts the store, and OnInitialized hands back
 * the controller and extensions that BuyProductID and RestorePurchases need. Every purchase, new
 * or restored, arrives in ProcessPurchase, which credits coins or marks the player paid and shows
 * the shop's success popup; a missing product or a failed purchase shows the failure popup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The store: coin packs and the remove-ads product, bought and restored through Unity's store.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set in Awake, so other scripts can reach the store through it only after this object has
    /// woken.
    /// </summary>
    public static IAPManager Instance;

    public static string RemoveAdsProductId = "remove_ads";

    /// <summary>
    /// Each coin pack's product id and the coins it gives.
    /// </summary>
    private static Dictionary<string, int> coinsProductDictionary = new Dictionary<string, int>
    {
        { "coins_300", 300 }, { "coins_800", 800 }, { "coins_2000", 2000 }
    };

    /// <summary>
    /// Both stay null until OnInitialized runs, which is why BuyProductID and RestorePurchases
    /// check for null first.
    /// </summary>
    private IStoreController storeController;
    private IExtensionProvider storeExtensionProvider;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string productId in coinsProductDictionary.Keys)
        {
            builder.AddProduct(productId, ProductType.Consumable);
        }
        builder.AddProduct(RemoveAdsProductId, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        // Before the store has initialized, or for an id outside the catalogue, product is null
        // and the failure popup shows instead.
        Product product = storeController == null ? null : storeController.products.WithID(productId);
        if (product == null)
        {
            Debug.Log("BuyProductID: no product " + productId);
            CanvasControl.Instance.gameShopping.ShowBuyFailed();
            return;
        }
        storeController.InitiatePurchase(product);
    }

    /// <summary>
    /// Purchases the store restores come back through ProcessPurchase.
    /// </summary>
    public void RestorePurchases()
    {
        if (storeExtensionProvider != null)
        {
            storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions(result =>
            {
                Debug.Log("RestorePurchases: " + result);
            });
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        storeExtensionProvider = extensions;
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        string productId = e.purchasedProduct.definition.id;
        if (coinsProductDictionary.ContainsKey(productId))
        {
            // The coin count comes from the table: coins_800 adds 800 coins, refreshes the coin
            // text and shows "800" in the popup.
            GameHelper.player.ChangeCoins(coinsProductDictionary[productId]);
            CanvasControl.Instance.UpdateCoinsText();
            CanvasControl.Instance.gameShopping.ShowBuySuccessfully(coinsProductDictionary[productId].ToString());
        }
        else if (productId == RemoveAdsProductId)
        {
            // Player saves the flag at once, the banner is taken down, and DelayShowInterstitial
            // skips interstitials for a paid player from then on.
            GameHelper.player.SetIsPaid(true);
            IronSourceControl.Instance.DestroyBanner();
            CanvasControl.Instance.gameShopping.ShowBuySuccessfully();
        }
        // Complete is returned for every id, so one in neither table is finished with nothing
        // granted.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("OnPurchaseFailed: " + product.definition.id + ", " + reason);
        CanvasControl.Instance.gameShopping.ShowBuyFailed();
    }
}
