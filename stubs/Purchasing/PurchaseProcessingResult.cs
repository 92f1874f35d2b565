// Stand-in for Unity IAP (UnityEngine.Purchasing.PurchaseProcessingResult): whether the game has delivered a purchase.
namespace UnityEngine.Purchasing
{
	public enum PurchaseProcessingResult
	{
		Complete,
	}
}
