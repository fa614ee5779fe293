/*
 * Connects Unity IAP to scene events: each ProductWrapper maps a product id to a UnityEvent, every
 * id is registered as a consumable, and a purchase whose receipt validates invokes the matching
 * event. The store controller and extensions are static, so a later Purchaser skips initializing
 * and only refreshes prices. refreshPrice runs when initialization finishes, or at once when
 * assigned afterward.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

/// <summary>
/// Serializable so that ids and their events can be filled in through the Inspector.
/// </summary>
[System.Serializable]
public class ProductWrapper
{
    public string productId;
    public UnityEvent productEvent;
}

public class Purchaser : MonoBehaviour, IStoreListener
{
    private static string kProductNameAppleSubscription =  "com.unity3d.subscription.new";
    private static string kProductNameGooglePlaySubscription =  "com.unity3d.subscription.original";

    
    /// <summary>
    /// Shared by every Purchaser and null until OnInitialized stores it.
    /// </summary>
    public static IStoreController m_StoreController;          
    private static IExtensionProvider m_StoreExtensionProvider; 
    private static System.Action<bool> bp;

    
    
    
    
    public ProductWrapper[] productWrappers;
    /// <summary>
    /// Built in Start from productWrappers; a duplicate productId makes Dictionary.Add throw.
    /// </summary>
    System.Collections.Generic.Dictionary<string, UnityEvent> products = new System.Collections.Generic.Dictionary<string, UnityEvent>();

    System.Action<IStoreController> _refreshPrice;
    /// <summary>
    /// Assigning a callback after the store is ready calls it at once, so a late listener still
    /// receives the prices.
    /// </summary>
    public System.Action<IStoreController> refreshPrice { get => _refreshPrice; set {
            _refreshPrice = value;
            if (IsInitialized())
            {
                refreshPrice(m_StoreController);
            }
        } }

    void Start()
    {
        foreach (var item in productWrappers)
        {
            products.Add(item.productId, item.productEvent);
        }

        // Prices are refreshed here only if the store was already set up; otherwise OnInitialized
        // does it.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
        else
        {
            if (refreshPrice != null)
            {
                refreshPrice(m_StoreController);
            }
        }
        
    }

    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        
        
        foreach (var item in products)
        {
            builder.AddProduct(item.Key, ProductType.Consumable);
        }

        
        // Initialization is asynchronous and reports back through OnInitialized or
        // OnInitializeFailed on this object.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()

    {
        
        // Both values are set together in OnInitialized.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }


    /// <summary>
    /// Starts a purchase only when the store is ready and the id exists and is available; the
    /// result arrives later through ProcessPurchase or OnPurchaseFailed, and every other case just
    /// logs.
    /// </summary>
    public void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
        }
    }

    
    
    public void RestorePurchases()
    {
        
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        
        // Restoring works only on iPhone and macOS players; restored transactions are delivered
        // through ProcessPurchase, and this callback only reports whether the restore ran.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            
            
            
            
            apple.RestoreTransactions((result) => {
                
                
                
                
                
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        
        Debug.Log("OnInitialized: PASS");

        
        
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;

        if (refreshPrice != null)
        {
            refreshPrice(m_StoreController);
        }
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    /// <summary>
    /// Checks the receipt locally with the Google Play and Apple tangle data and the app
    /// identifier; an IAPSecurityException marks it invalid and the reward is skipped.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        
        
        
        bool validPurchase = true; 
        
        var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
        
        try
        {
            
            var result = validator.Validate(args.purchasedProduct.receipt);
            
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
        
        // The event runs only for a known id with a valid receipt.
        if (products.ContainsKey(args.purchasedProduct.definition.id) && validPurchase)
        {
            products[args.purchasedProduct.definition.id].Invoke();
        }
        
        else if (validPurchase)
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));

        }
        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. not valid receipt: '{0}'", args.purchasedProduct.definition.id));

        }
        // Every path returns Complete, so the store treats the transaction as finished, even when
        // it was invalid or unknown.
        return PurchaseProcessingResult.Complete;
    }

    // Was called when to purchase fails. 
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }



}
