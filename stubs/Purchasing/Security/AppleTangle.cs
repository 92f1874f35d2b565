// Stand-in for Unity IAP's generated AppleTangle (UnityEngine.Purchasing.Security): the obfuscated Apple root certificate; none here.
namespace UnityEngine.Purchasing.Security
{
	public class AppleTangle
	{
		public static byte[] Data()
		{
			return new byte[0];
		}
	}
}
