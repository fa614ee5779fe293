// Stand-in for Unity IAP (UnityEngine.Purchasing, UnityEngine.Purchasing.Security): a store that answers at once, prices
// from a catalog the host sets, leaves every purchase unpaid unless a test asks it to deliver, and a validator that,
// holding no store keys, refuses every receipt.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class StandardPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();
		public static StandardPurchasingModule Instance() => instance;
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> ids = new List<string>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type) { if (!ids.Contains(id)) ids.Add(id); return this; }
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public string storeSpecificId => id;
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; } = new ProductDefinition();
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get; internal set; }
		public string receipt { get; internal set; }
	}

	public class ProductCollection
	{
		public Product[] all { get; internal set; }
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public interface IStoreExtension { }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public static class UnityPurchasing
	{
		// Product id -> localized price string, set by the host; a product missing here cannot be bought.
		public static Dictionary<string, string> catalog = new Dictionary<string, string>();
		// Test-only switch (the host never sets it): true makes InitiatePurchase deliver with a receipt.
		public static bool deliverPurchases;
		static int transactions;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store { listener = listener, products = new ProductCollection() };
			store.products.all = builder.ids.Select(id =>
			{
				var p = new Product();
				p.definition.id = id;
				string price = null;
				p.availableToPurchase = catalog != null && catalog.TryGetValue(id, out price);
				p.metadata.localizedPriceString = price ?? "";
				return p;
			}).ToArray();
			// The listener is told of success at once, inside this call, even when no product is
			// in the catalog; Unity IAP answers asynchronously.
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			internal IStoreListener listener;
			public ProductCollection products { get; internal set; }
			public T GetExtension<T>() where T : IStoreExtension => this is T x ? x : default;
			/// <summary>
			/// The callback reports success at once and no purchase is ever restored or sent to
			/// ProcessPurchase.
			/// </summary>
			public void RestoreTransactions(Action<bool> callback) => callback?.Invoke(true);

			public void InitiatePurchase(Product product)
			{
				if (product == null || !product.availableToPurchase) listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
				else if (!deliverPurchases) listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				else
				{
					product.receipt = "{\"Store\":\"fake\",\"TransactionID\":\"fake-" + ++transactions + "\",\"ProductId\":\"" + product.definition.id + "\"}";
					// The Pending or Complete answer is ignored, so a pending purchase is never
					// offered again on a later start as Unity IAP does.
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				}
			}
		}
	}
}

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
		string productID { get; }
		DateTime purchaseDate { get; }
		string transactionID { get; }
	}

	public class IAPSecurityException : Exception
	{
		public IAPSecurityException(string message) : base(message) { }
	}

	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		// No store keys are held, so no receipt can be proven genuine.
		public IPurchaseReceipt[] Validate(string unityIAPReceipt) =>
			throw new IAPSecurityException("Receipt refused: no store keys to validate it with");
	}
}
