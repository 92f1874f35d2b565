// Stand-in for Unity IAP (UnityEngine.Purchasing.InitializationFailureReason): why a store did not initialise.
namespace UnityEngine.Purchasing
{
	public enum InitializationFailureReason
	{
		NoProductsAvailable,
	}
}
