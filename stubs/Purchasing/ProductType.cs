// Stand-in for Unity IAP (UnityEngine.Purchasing.ProductType): how a product can be bought.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
	}
}
