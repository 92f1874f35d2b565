// Stand-in for Unity IAP (UnityEngine.Purchasing.UnityPurchasing): initialises a store that sells the builder's products.
namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Initialize answers at once: OnInitialized with the builder's products, or OnInitializeFailed
	/// when it has none.
	/// </summary>
	public static class UnityPurchasing
	{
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
