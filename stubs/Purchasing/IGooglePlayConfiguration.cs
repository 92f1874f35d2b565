// Stand-in for Unity IAP (UnityEngine.Purchasing.IGooglePlayConfiguration): Google Play settings.
namespace UnityEngine.Purchasing
{
	public interface IGooglePlayConfiguration : IStoreConfiguration
	{
		void SetPublicKey(string key);
	}
}
