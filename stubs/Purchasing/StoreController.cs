// Stand-in for Unity IAP's store: sells the products it was initialised with; payment is declined unless Stubs.ServiceSettings.storePays.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using Stubs;

namespace UnityEngine.Purchasing
{
	public class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
	{
		// Quotes inside the nested JSON come out as \" as in Unity IAP's receipts.
		static readonly JsonSerializerOptions s_json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		readonly IStoreListener m_listener;

		public StoreController(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
		{
			m_listener = listener;
			products = new ProductCollection(definitions.Select(d => new Product(d)));
		}

		public ProductCollection products { get; private set; }

		/// <summary>
		/// Answers at once. Paid (ServiceSettings.storePays): the product gets a Google Play style
		/// unified receipt, unsigned since there is no store key, and goes to ProcessPurchase.
		/// Otherwise OnPurchaseFailed(PaymentDeclined).
		/// </summary>
		public void InitiatePurchase(Product product)
		{
			if (!ServiceSettings.storePays)
			{
				m_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			string orderId = Guid.NewGuid().ToString("N");
			string purchase = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				{ "orderId", orderId },
				{ "productId", product.definition.id },
				{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() },
			}, s_json);
			string payload = JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "json", purchase },
				{ "signature", string.Empty },
			}, s_json);
			product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
			{
				{ "Store", "GooglePlay" },
				{ "TransactionID", orderId },
				{ "Payload", payload },
			}, s_json);
			m_listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension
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
