using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Singleton that sets up Unity Purchasing for four consumable coin packs and credits coins when
/// the store reports a purchase.
/// </summary>
public class IAPManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so the store connection outlives this component. Start only initializes while this
    /// is still null.
    /// </summary>
    static IStoreController m_StoreController;
    static IExtensionProvider m_StoreExtensionProvider;

    public static IAPManager instance { get; set; }

    public static string PRODUCT_COIN_1 = "coin1";
    public static string PRODUCT_COIN_2 = "coin2";
    public static string PRODUCT_COIN_3 = "coin3";
    public static string PRODUCT_COIN_4 = "coin4";

    public Text[] shopPriceText;
    public Text bankText;
    
    private void Awake()
    {
        // The first instance is kept; a later duplicate destroys its own GameObject.
        if (instance == null)
        {
           instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
        }
        DontDestroyOnLoad(this);
    }

    void Start()
    {
        // Found by hierarchy path, so renaming or moving this object in the scene breaks the
        // lookup.
        bankText = GameObject.Find("Canvas/Bank Info/Coin Text").GetComponent<Text>();

        // If we haven't set up the Unity Purchasing reference
        if (m_StoreController == null)
        {
            // Begin to configure our connection to Purchasing
            InitializePurchasing();
        }
    }

    public void FindTextComponents()
    {
        // Index i holds the price label for coin(i+1). SetupPriceText relies on this same order.
        shopPriceText = new Text[4];

        shopPriceText[0] = GameObject.Find("Canvas/ShopUI/Panel/Content/Item 1/1/Coin 1").GetComponent<Text>();
        shopPriceText[1] = GameObject.Find("Canvas/ShopUI/Panel/Content/Item 2/2/Coin 2").GetComponent<Text>();
        shopPriceText[2] = GameObject.Find("Canvas/ShopUI/Panel/Content/Item 3/3/Coin 3").GetComponent<Text>();
        shopPriceText[3] = GameObject.Find("Canvas/ShopUI/Panel/Content/Item 4/4/Coin 4").GetComponent<Text>();
    }

    /// <summary>
    /// Call only after FindTextComponents has filled shopPriceText and OnInitialized has set
    /// m_StoreController.
    /// </summary>
    public void SetupPriceText()
    {
        shopPriceText[0].text = m_StoreController.products.WithID(PRODUCT_COIN_1).metadata.localizedPriceString;
        shopPriceText[1].text = m_StoreController.products.WithID(PRODUCT_COIN_2).metadata.localizedPriceString;
        shopPriceText[2].text = m_StoreController.products.WithID(PRODUCT_COIN_3).metadata.localizedPriceString;
        shopPriceText[3].text = m_StoreController.products.WithID(PRODUCT_COIN_4).metadata.localizedPriceString;
    }

    public void InitializePurchasing() 
    {
        // If we have already connected to Purchasing ...
        if (IsInitialized())
        {
            // ... we are done here.
            return;
        }

        // Create a builder, first passing in a suite of Unity provided stores.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Add a product to sell / restore by way of its identifier, associating the general identifier
        // with its store-specific identifiers.
        builder.AddProduct(PRODUCT_COIN_1, ProductType.Consumable);
        // These ids must match the products set up in the store and the ids compared in
        // ProcessPurchase.
        builder.AddProduct(PRODUCT_COIN_2, ProductType.Consumable);
        builder.AddProduct(PRODUCT_COIN_3, ProductType.Consumable);
        builder.AddProduct(PRODUCT_COIN_4, ProductType.Consumable);

        // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
        // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyCoin1()
    {
        BuyProductID(PRODUCT_COIN_1);
    }

    public void BuyCoin2()
    {
        BuyProductID(PRODUCT_COIN_2);
    }

    public void BuyCoin3()
    {
        BuyProductID(PRODUCT_COIN_3);
    }

    public void BuyCoin4()
    {
        BuyProductID(PRODUCT_COIN_4);
    }

    /// <summary>
    /// An unknown id, or a product that is not available, only logs here. No purchase callback
    /// follows.
    /// </summary>
    void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                // ... report the product look-up failure situation  
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        // Otherwise ...
        else
        {
            // ... report the fact Purchasing has not succeeded initializing yet.
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    /// <summary>
    /// Callback from UnityPurchasing.Initialize. Once both references are set, IsInitialized
    /// returns true and purchases can start.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        // Purchasing has succeeded initializing. Collect our Purchasing references.
        Debug.Log("OnInitialized: PASS");

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        // Purchasing set-up has not succeeded.
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// Packs credit coin1 5000, coin2 15000, coin3 40000 and coin4 70000 coins.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Looked up again on each purchase rather than reusing the reference taken in Start.
        bankText = GameObject.Find("Canvas/Bank Info/Coin Text").GetComponent<Text>();

        // A consumable product has been purchased by this user.
        if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_COIN_1, StringComparison.Ordinal))
        {
            TitleManager.instance.sound.PlayOneShot(TitleManager.instance.audioClips[0]);
            // The game is saved before the label updates, so the credit persists even if the label
            // lookup fails. For example, 1200 coins plus coin1 gives 6200.
            GameManager.instance.coins = GameManager.instance.coins + 5000;
            GameManager.instance.SaveGame();
            bankText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_COIN_2, StringComparison.Ordinal))
        {
            TitleManager.instance.sound.PlayOneShot(TitleManager.instance.audioClips[0]);
            GameManager.instance.coins = GameManager.instance.coins + 15000;
            GameManager.instance.SaveGame();
            bankText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_COIN_3, StringComparison.Ordinal))
        {
            TitleManager.instance.sound.PlayOneShot(TitleManager.instance.audioClips[0]);
            GameManager.instance.coins = GameManager.instance.coins + 40000;
            GameManager.instance.SaveGame();
            bankText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, PRODUCT_COIN_4, StringComparison.Ordinal))
        {
            TitleManager.instance.sound.PlayOneShot(TitleManager.instance.audioClips[0]);
            GameManager.instance.coins = GameManager.instance.coins + 70000;
            GameManager.instance.SaveGame();
            bankText.text = GameManager.instance.FormatNumber(GameManager.instance.coins, " ");
        }
        // Or ... an unknown product has been purchased by this user.
        else 
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }
}
