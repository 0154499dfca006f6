/*
 * Runs the in-app store through Unity IAP along with the shop window. Start registers twelve
 * consumable products once, and the store controller is kept in static fields, so later instances
 * skip setup. MakePurchase starts a purchase by product id; ProcessPurchase maps each completed id
 * to a GameManager grant plus analytics events, and failures show a message window. OpenShop and
 * CloseShop switch windows and camera depending on whether the shop was opened over another
 * screen.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class ShopController : MonoBehaviour, IStoreListener
{
    public static ShopController main = null;

    public Color BackgroundDefault;
    public Color BackgroundContext;

    public Image BackgroundImage;

    /// <summary>
    /// True when the shop was opened over another screen; CloseShop reads it to decide whether to
    /// restore the menu.
    /// </summary>
    bool context;

    void Awake()
    {
        if(main == null) { main = this; }
    }

    /// <summary>
    /// Without context the shop takes over: other windows hide, the camera goes to position 8 and
    /// the default background is used; with context only the background colour changes.
    /// </summary>
    public void OpenShop(bool context)
    {
        SoundsUI.main.PlayClick();

        this.context = context;

        if (!context)
        {
            Win.HideAll();
            GameManager.main.CameraPositionId = 8;
            BackgroundImage.color = BackgroundDefault;
        } else
        {
            BackgroundImage.color = BackgroundContext;
        }

        Win.WindowShow("window_shop");
        GameManager.main.LogEvent("event_shop_open");
    }

    /// <summary>
    /// Restores the menu and default camera only when the shop was not opened in context.
    /// </summary>
    public void CloseShop()
    {
        SoundsUI.main.PlayClick();

        if (!context)
        {
            Win.HideAll();
            Win.WindowShow("window_menu");
            GameManager.main.CameraPositionId = GameManager.main.CameraDefaultPosition;
        }

        Win.WindowHide("window_shop");
        GameManager.main.LogEvent("event_shop_close");
    }

    /// <summary>
    /// In the editor the reward is granted through a debug path instead of a real rewarded ad.
    /// </summary>
    public void BuyEnergyFromAd()
    {
        SoundsUI.main.PlayClick();

        if (Application.isEditor)
        {
            GameManager.main.DebugAd(RewardFor.RewardEnergy1);
        }
        else
        {
            AdManager.main.PlayRewarded(RewardFor.RewardEnergy1);
        }
    }

    void Start()
    {
        // The store controller is static, so a shop created again later reuses the existing store
        // instead of initializing twice.
        if (storeController == null)
        {
            InitShop();
        }
    }

    void InitShop()
    {
        if (isInit())
            return;

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct("energy_small", ProductType.Consumable);
        builder.AddProduct("energy_mid", ProductType.Consumable);
        builder.AddProduct("energy_full", ProductType.Consumable);
        builder.AddProduct("gem_card_10", ProductType.Consumable);
        builder.AddProduct("gem_card_30", ProductType.Consumable);
        builder.AddProduct("gem_card_100", ProductType.Consumable);
        builder.AddProduct("money_pack_small", ProductType.Consumable);
        builder.AddProduct("money_pack_mid", ProductType.Consumable);
        builder.AddProduct("money_pack_full", ProductType.Consumable);
        builder.AddProduct("pack_small", ProductType.Consumable);
        builder.AddProduct("pack_mid", ProductType.Consumable);
        builder.AddProduct("pack_full", ProductType.Consumable);



        // Setup is asynchronous; OnInitialized or OnInitializeFailed is called back later.
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Purchases need both store objects, which arrive only in OnInitialized.
    /// </summary>
    bool isInit()
    {
        return storeController != null && extensionProvider != null;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
    }

    /// <summary>
    /// Matches the product id and grants through MakedPurchase: money_pack_* amounts go in the
    /// first argument, energy_* in the second, gem_card_* in the third. An unmatched id grants
    /// nothing.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {

        if (string.Equals(e.purchasedProduct.definition.id, "energy_small"))
        {
            GameManager.main.MakedPurchase(0, 50, 0);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_energy_buy");
            GameManager.main.LogEvent("event_shop_energy_buy_small");
            Debug.Log("energy_small byed");
        } else if (string.Equals(e.purchasedProduct.definition.id, "energy_mid"))
        {
            GameManager.main.MakedPurchase(0, 200, 0);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_energy_buy");
            GameManager.main.LogEvent("event_shop_energy_buy_mid");
            Debug.Log("energy_mid byed");
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "energy_full"))
        {
            GameManager.main.MakedPurchase(0, 1000, 0);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_energy_buy");
            GameManager.main.LogEvent("event_shop_energy_buy_full");
            Debug.Log("energy_full byed");
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "money_pack_small"))
        {
            GameManager.main.MakedPurchase(50_000, 0, 0);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_money_buy");
            GameManager.main.LogEvent("event_shop_money_buy_small");
            Debug.Log("money_pack_small buyed");
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "money_pack_mid"))
        {
            GameManager.main.MakedPurchase(200_000, 0, 0);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_money_buy");
            GameManager.main.LogEvent("event_shop_money_buy_mid");
            Debug.Log("money_pack_mid buyed");
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "money_pack_full"))
        {
            GameManager.main.MakedPurchase(1_000_000, 0, 0);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_money_buy");
            GameManager.main.LogEvent("event_shop_money_buy_full");
            Debug.Log("money_pack_full buyed");
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "gem_card_10"))
        {
            GameManager.main.MakedPurchase(0, 0, 10);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_gems_buy");
            GameManager.main.LogEvent("event_shop_gems_buy_small");
            Debug.Log("gems_small buyed");
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "gem_card_30"))
        {
            GameManager.main.MakedPurchase(0, 0, 30);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_gems_buy");
            GameManager.main.LogEvent("event_shop_gems_buy_mid");
            Debug.Log("gems_mid buyed");
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "gem_card_100"))
        {
            GameManager.main.MakedPurchase(0, 0, 100);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_gems_buy");
            GameManager.main.LogEvent("event_shop_gems_buy_full");
            Debug.Log("gems_full buyed");
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "pack_small"))
        {
            // Bundles fill all three slots at once, from 25000/25/5 up to 500000/500/50.
            GameManager.main.MakedPurchase(25_000, 25, 5);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_pack_buy");
            GameManager.main.LogEvent("event_shop_pack_buy_small");
            Debug.Log("pack_small buyed");
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "pack_mid"))
        {
            GameManager.main.MakedPurchase(100_000, 100, 15);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_pack_buy");
            GameManager.main.LogEvent("event_shop_pack_buy_mid");
            Debug.Log("pack_mid buyed");
        }
        else if (string.Equals(e.purchasedProduct.definition.id, "pack_full"))
        {
            GameManager.main.MakedPurchase(500_000, 500, 50);
            GameManager.main.LogEvent("event_shop_buy");
            GameManager.main.LogEvent("event_shop_pack_buy");
            GameManager.main.LogEvent("event_shop_pack_buy_full");
            Debug.Log("pack_full buyed");
        }

        // Every call, matched or not, reports Complete, so Unity IAP treats the transaction as
        // finished and does not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Any store-reported failure shows the same window and logs one event.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        GameManager.main.MessageShow("window_purchase_failed");
        GameManager.main.LogEvent("event_shop_failed");
    }

    /// <summary>
    /// Static, so the store outlives scene loads and individual ShopController instances.
    /// </summary>
    static IStoreController storeController;
    static IExtensionProvider extensionProvider;

    /// <summary>
    /// Called by Unity IAP when setup succeeds; storing both objects is what makes isInit true.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
        extensionProvider = extensions;

        string price_string = controller.products.WithID("pack_small").metadata.localizedPriceString;
    }

    /// <summary>
    /// Starts a purchase only when the store is ready and the product exists and is available;
    /// otherwise the failure window shows, and before setup finishes the call only logs.
    /// </summary>
    public void MakePurchase(string item_name)
    {
        Debug.Log("make_purchase: " + item_name);

        if (isInit())
        {
            Product product = storeController.products.WithID(item_name);
            if (product != null && product.availableToPurchase)
            {
                GameManager.main.LogEvent("event_shop_begin_purchase");
                storeController.InitiatePurchase(product);
            } else
            {
                GameManager.main.MessageShow("window_purchase_failed");
                GameManager.main.LogEvent("event_shop_failed");
            }
        }

    }
}
