// Stand-in for Unity IAP (UnityEngine.Purchasing.Security.GooglePlayReceipt): a verified Google Play purchase.
namespace UnityEngine.Purchasing.Security
{
	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public GooglePlayReceipt(string productID, string orderID)
		{
			this.productID = productID;
			this.orderID = orderID;
		}

		public string productID { get; private set; }
		public string orderID { get; private set; }
	}
}
