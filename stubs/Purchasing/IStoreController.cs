// Stand-in for Unity IAP (UnityEngine.Purchasing.IStoreController): the initialised store.
namespace UnityEngine.Purchasing
{
	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}
}
