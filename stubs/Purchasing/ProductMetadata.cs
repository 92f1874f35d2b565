// Stand-in for Unity IAP (UnityEngine.Purchasing.ProductMetadata): what the store tells about a product.
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		readonly string m_id;

		public ProductMetadata(string id)
		{
			m_id = id;
		}

		/// <summary>The price the host/test set in UnityPurchasing.localizedPrices, else "-".</summary>
		public string localizedPriceString
		{
			get
			{
				string price;
				return UnityPurchasing.localizedPrices.TryGetValue(m_id, out price) ? price : "-";
			}
		}
	}
}
