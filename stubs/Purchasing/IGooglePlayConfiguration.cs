// Stand-in for Unity IAP (UnityEngine.Purchasing.IGooglePlayConfiguration): Google Play settings.
namespace UnityEngine.Purchasing
{
	public interface IGooglePlayConfiguration
	{
		void SetPublicKey(string key);
	}
}
