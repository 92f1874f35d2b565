// Stand-in for Unity IAP's generated GooglePlayTangle (UnityEngine.Purchasing.Security): the obfuscated Google Play key; none here.
namespace UnityEngine.Purchasing.Security
{
	public class GooglePlayTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
