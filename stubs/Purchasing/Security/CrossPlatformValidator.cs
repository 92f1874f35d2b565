// Stand-in for Unity IAP (UnityEngine.Purchasing.Security.CrossPlatformValidator): checks a receipt's store signature.
namespace UnityEngine.Purchasing.Security
{
	/// <summary>
	/// The tangles hold no store key here, so no signature can be verified: every receipt is refused.
	/// </summary>
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			throw new IAPSecurityException("no store key to verify the receipt with");
		}
	}
}
