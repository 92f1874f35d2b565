// Stand-in for Unity IAP (UnityEngine.Purchasing.StandardPurchasingModule): the built-in stores module.
namespace UnityEngine.Purchasing
{
	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}
}
