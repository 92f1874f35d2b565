// Stand-in for Unity IAP (UnityEngine.Purchasing.IStoreConfiguration): store-specific settings.
namespace UnityEngine.Purchasing
{
	public interface IStoreConfiguration
	{
	}
}
