// Stand-in for Unity IAP: the store settings a ConfigurationBuilder hands out through Configure<T>.
namespace UnityEngine.Purchasing
{
	public class StoreConfiguration : IGooglePlayConfiguration
	{
		/// <summary>The Google Play key given (kept only; receipts are checked by CrossPlatformValidator).</summary>
		public string publicKey;

		public void SetPublicKey(string key)
		{
			publicKey = key;
		}
	}
}
