// Stand-in for Unity IAP (UnityEngine.Purchasing.IStoreExtension): a store-specific feature.
namespace UnityEngine.Purchasing
{
	public interface IStoreExtension
	{
	}
}
