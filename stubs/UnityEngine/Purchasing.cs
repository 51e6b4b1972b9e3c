// Stand-in of Unity IAP (billing), not the real store: it lists the products with the prices the
// host hands it and answers every purchase unpaid, unless a test's own call has told it to pay.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing {
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, UserCancelled, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider { }

	public class ProductDefinition {
		public string id { get; internal set; }
		public string storeSpecificId { get { return id; } }
	}

	public class ProductMetadata {
		public string localizedPriceString { get; internal set; }
	}

	public class Product {
		public ProductDefinition definition { get; } = new ProductDefinition();
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public bool availableToPurchase { get; internal set; }
	}

	public class ProductCollection {
		internal readonly List<Product> all = new List<Product>();
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs {
		public Product purchasedProduct { get; internal set; }
	}

	public class StandardPurchasingModule {
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder {
		internal readonly List<string> ids = new List<string>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type) { ids.Add(id); return this; }
	}

	public static class UnityPurchasing {
		// The store's price strings by product id, handed in by the host; a product without one is unavailable.
		public static readonly Dictionary<string, string> priceList = new Dictionary<string, string>();
		// Only a test sets this (internal); no command, setting or file can.
		internal static bool paysNext;

		/// <summary>
		/// OnInitialized is called at once, inside this call, and OnInitializeFailed is never
		/// called; Unity IAP answers later, asynchronously.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			Store store = new Store { listener = listener };
			foreach (string id in builder.ids) {
				Product p = new Product { availableToPurchase = priceList.ContainsKey(id) };
				p.definition.id = id;
				p.metadata.localizedPriceString = priceList.TryGetValue(id, out string price) ? price : string.Empty;
				store.products.all.Add(p);
			}
			listener.OnInitialized(store, store);
		}

		internal static void Clear() {
			paysNext = false;
		}

		class Store : IStoreController, IExtensionProvider {
			internal IStoreListener listener;
			public ProductCollection products { get; } = new ProductCollection();

			/// <summary>
			/// This ignores availableToPurchase and the result of ProcessPurchase, so a product
			/// with no price can still be bought once paysNext is set.
			/// </summary>
			public void InitiatePurchase(Product product) {
				if (!paysNext) {
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				paysNext = false;
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
			}
		}
	}
}
