// Stand-in for Unity IAP (UnityEngine.Purchasing.ProductMetadata): what the store tells about a product.
namespace UnityEngine.Purchasing
{
	public class ProductMetadata
	{
		/// <summary>"-": no store here knows a price.</summary>
		public string localizedPriceString
		{
			get { return "-"; }
		}
	}
}
