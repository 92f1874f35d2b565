// Stand-in for Unity IAP (UnityEngine.Purchasing.IExtensionProvider): gives the store-specific features.
namespace UnityEngine.Purchasing
{
	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}
}
