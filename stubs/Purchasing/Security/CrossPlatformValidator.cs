// Stand-in for Unity IAP (UnityEngine.Purchasing.Security.CrossPlatformValidator): checks a receipt's store signature.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace UnityEngine.Purchasing.Security
{
	/// <summary>
	/// A Google Play receipt passes only when its signature verifies (RSA, SHA-1) against the Google
	/// key given; any other store, a missing key or bad data throws IAPSecurityException. The tangles
	/// hold no key here, so every receipt is refused.
	/// </summary>
	public class CrossPlatformValidator
	{
		readonly byte[] m_googlePublicKey;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId)
		{
			m_googlePublicKey = googlePublicKey;
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt)
		{
			try
			{
				using (JsonDocument receipt = JsonDocument.Parse(unityIAPReceipt))
				{
					if (receipt.RootElement.GetProperty("Store").GetString() != "GooglePlay")
					{
						throw new IAPSecurityException("no key for this store");
					}
					if (m_googlePublicKey == null || m_googlePublicKey.Length == 0)
					{
						throw new IAPSecurityException("no Google Play public key");
					}
					using (JsonDocument payload = JsonDocument.Parse(receipt.RootElement.GetProperty("Payload").GetString()))
					{
						string json = payload.RootElement.GetProperty("json").GetString();
						byte[] signature = Convert.FromBase64String(payload.RootElement.GetProperty("signature").GetString());
						using (RSA rsa = RSA.Create())
						{
							rsa.ImportSubjectPublicKeyInfo(m_googlePublicKey, out _);
							if (!rsa.VerifyData(Encoding.UTF8.GetBytes(json), signature, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1))
							{
								throw new IAPSecurityException("bad signature");
							}
						}
						using (JsonDocument purchase = JsonDocument.Parse(json))
						{
							return new IPurchaseReceipt[]
							{
								new GooglePlayReceipt(purchase.RootElement.GetProperty("productId").GetString(),
									purchase.RootElement.GetProperty("orderId").GetString()),
							};
						}
					}
				}
			}
			catch (IAPSecurityException)
			{
				throw;
			}
			catch (Exception e)
			{
				throw new IAPSecurityException("unreadable receipt: " + e.Message);
			}
		}
	}
}
