// Stand-in for Unity IAP's store: sells the products it was initialised with; payment is declined unless Stubs.ServiceSettings.storePays.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Stubs;

namespace UnityEngine.Purchasing
{
	public class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		readonly IStoreListener m_listener;

		public StoreController(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
		{
			m_listener = listener;
			products = new ProductCollection(definitions.Select(d => new Product(d)));
		}

		public ProductCollection products { get; private set; }

		/// <summary>
		/// Answers at once. Paid (ServiceSettings.storePays): the product gets a unified receipt,
		/// with nothing signed in it since there is no store key, and goes to ProcessPurchase.
		/// Otherwise OnPurchaseFailed(PaymentDeclined).
		/// </summary>
		public void InitiatePurchase(Product product)
		{
			if (!ServiceSettings.storePays)
			{
				m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "Store", "GooglePlay" },
				{ "TransactionID", Guid.NewGuid().ToString("N") },
				{ "Payload", string.Empty },
			});
			m_listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>()
		{
			return (T)(object)this;
		}

		/// <summary>No App Store here: restoring fails.</summary>
		public void RestoreTransactions(Action<bool> callback)
		{
			callback(false);
		}
	}
}
