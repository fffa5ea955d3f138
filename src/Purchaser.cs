using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class Purchaser : MonoBehaviour, IStoreListener
{
	public static Purchaser instance;

    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	public IPurchaserListener m_PurchaserListener;

	public bool gameSceneSuccess = false;
	public bool gameSceneFail = false;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}

		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		if (m_StoreController == null) { 
			InitializePurchasing(); 
		}	
	}

    public void InitializePurchasing() 
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct("com.gecko.unblockme.removeads", ProductType.NonConsumable);
		builder.AddProduct("com.gecko.unblockme.10hints", ProductType.Consumable);
		builder.AddProduct("com.gecko.unblockme.25hints", ProductType.Consumable);
		builder.AddProduct("com.gecko.unblockme.125hints", ProductType.Consumable);
		builder.AddProduct("com.gecko.unblockme.60hints", ProductType.Consumable);
		builder.AddProduct("com.gecko.unblockme.30hints", ProductType.Consumable);
		builder.AddProduct("com.gecko.unblockme.72hints", ProductType.Consumable);
		builder.AddProduct("com.gecko.unblockme.156hints", ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }


    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void BuyRemoveAds()
	{
        BuyProductID("com.gecko.unblockme.removeads");
    }

	public void Buy30Hints()
	{
		BuyProductID("com.gecko.unblockme.10hints");
	}

	public void Buy70Hints()
	{
		BuyProductID("com.gecko.unblockme.25hints");
	}

	public void Buy120Hints()
	{
		BuyProductID("com.gecko.unblockme.125hints");
	}

	public void Buy60Hints()
	{
		BuyProductID("com.gecko.unblockme.60hints");
	}

	public void Buy30SaleHints()
	{
		BuyProductID("com.gecko.unblockme.30hints");
	}

	public void Buy72SaleHints()
	{
		BuyProductID("com.gecko.unblockme.72hints");
	}

	public void Buy156SaleHints()
	{
		BuyProductID("com.gecko.unblockme.156hints");
	}

    void BuyProductID(string productID)
    {
        if (IsInitialized())
        {
			if (m_PurchaserListener != null) {
				m_PurchaserListener.StartPurchasing();
			}

            Product product = m_StoreController.products.WithID(productID);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asynchronously: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				if (m_PurchaserListener != null) {
					m_PurchaserListener.EndPurchasing();
				}
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized");
        }
    }

    // Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
    // Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

			if (m_PurchaserListener != null) {
				m_PurchaserListener.StartPurchasing();
			}

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    //  
    // --- IStoreListener
    //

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
         Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
		if (string.Equals(args.purchasedProduct.definition.id, "com.gecko.unblockme.removeads", StringComparison.Ordinal))
        {
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            PlayerPrefs.SetInt("remove_ads", 1);
            BaseService._instance.isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "false"));
            StoreScene._instance.resultPanel.gameObject.SetActive(true);
            StoreScene._instance.resultSuccess.gameObject.SetActive(true);
            PlayerPrefs.SetString("IS_PURCHASED", "true");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.gecko.unblockme.10hints", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            
            int hints = PlayerPrefs.GetInt("hints", 0);
            PlayerPrefs.SetInt("hints", hints + 10);
            BaseService._instance.isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "false"));

            StoreScene._instance.resultPanel.gameObject.SetActive(true);
            StoreScene._instance.resultSuccess.gameObject.SetActive(true);
            PlayerPrefs.SetString("IS_PURCHASED", "true");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.gecko.unblockme.25hints", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            
            int hints = PlayerPrefs.GetInt("hints", 0);
            PlayerPrefs.SetInt("hints", hints + 25);
            BaseService._instance.isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "false"));

            StoreScene._instance.resultPanel.gameObject.SetActive(true);
            StoreScene._instance.resultSuccess.gameObject.SetActive(true);
            PlayerPrefs.SetString("IS_PURCHASED", "true");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.gecko.unblockme.125hints", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            
            int hints = PlayerPrefs.GetInt("hints", 0);
            PlayerPrefs.SetInt("hints", hints + 130);
            BaseService._instance.isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "false"));

            StoreScene._instance.resultPanel.gameObject.SetActive(true);
            StoreScene._instance.resultSuccess.gameObject.SetActive(true);
            PlayerPrefs.SetString("IS_PURCHASED", "true");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.gecko.unblockme.60hints", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            
            int hints = PlayerPrefs.GetInt("hints", 0);
            PlayerPrefs.SetInt("hints", hints + 60);
            BaseService._instance.isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "false"));

            StoreScene._instance.resultPanel.gameObject.SetActive(true);
            StoreScene._instance.resultSuccess.gameObject.SetActive(true);
            PlayerPrefs.SetString("IS_PURCHASED", "true");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.gecko.unblockme.30hints", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            
            int hints = PlayerPrefs.GetInt("hints", 0);
            PlayerPrefs.SetInt("hints", hints + 30);
            BaseService._instance.isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "false"));

            GameplayScene.instance.successBuyPanel.gameObject.SetActive(true);
            PlayerPrefs.SetString("IS_PURCHASED", "true");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.gecko.unblockme.72hints", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            
            int hints = PlayerPrefs.GetInt("hints", 0);
            PlayerPrefs.SetInt("hints", hints + 72);
            BaseService._instance.isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "false"));
            
            GameplayScene.instance.successBuyPanel.gameObject.SetActive(true);
            PlayerPrefs.SetString("IS_PURCHASED", "true");
        }
        else if (String.Equals(args.purchasedProduct.definition.id, "com.gecko.unblockme.156hints", StringComparison.Ordinal))
        {
            Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            
            int hints = PlayerPrefs.GetInt("hints", 0);
            PlayerPrefs.SetInt("hints", hints + 156);
            BaseService._instance.isHaveAds = bool.Parse(PlayerPrefsController.GetStringData("IS_HAVE_ADS", "false"));
            
            GameplayScene.instance.successBuyPanel.gameObject.SetActive(true);
            PlayerPrefs.SetString("IS_PURCHASED", "true");
        }
        // Or ... an unknown product has been purchased by this user.
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

		if (m_PurchaserListener != null) {
			m_PurchaserListener.EndPurchasing();
		}

        // Return a flag indicating whether this product has completely been received, or if the application needs 
        // to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when 
        // that save is delayed. 
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
        // this reason with the user to guide their troubleshooting actions.
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}' PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		if (m_PurchaserListener != null) {
			m_PurchaserListener.EndPurchasing();
		}
    }
}
