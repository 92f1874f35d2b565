// Stand-in for Unity IAP (UnityEngine.Purchasing.UnityPurchasing): initialises a store that sells the builder's products.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Initialize answers at once: OnInitialized with the builder's products, or OnInitializeFailed
	/// when it has none. Prices are what the host/test put in localizedPrices (a product without one
	/// shows "-"); cleared on EngineHost.onReset.
	/// </summary>
	public static class UnityPurchasing
	{
		/// <summary>Host/test: product id -> the price text the store shows.</summary>
		public static readonly Dictionary<string, string> localizedPrices = new Dictionary<string, string>();

		static UnityPurchasing()
		{
			EngineHost.onReset += () => localizedPrices.Clear();
		}

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			StoreController store = new StoreController(listener, builder.products);
			listener.OnInitialized(store, store);
		}
	}
}
