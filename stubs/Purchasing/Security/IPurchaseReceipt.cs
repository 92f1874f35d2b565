// Stand-in for Unity IAP (UnityEngine.Purchasing.Security.IPurchaseReceipt): a verified purchase.
namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
		string productID { get; }
	}
}
