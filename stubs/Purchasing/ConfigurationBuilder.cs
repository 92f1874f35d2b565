// Stand-in for Unity IAP (UnityEngine.Purchasing.ConfigurationBuilder): the products and store settings to initialise with.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>Also the store settings that Configure hands out.</summary>
	public class ConfigurationBuilder : IGooglePlayConfiguration
	{
		public readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public T Configure<T>() where T : IGooglePlayConfiguration
		{
			return (T)(object)this;
		}

		/// <summary>Unused here: no store checks signatures (see CrossPlatformValidator).</summary>
		public void SetPublicKey(string key)
		{
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition(id, type));
			return this;
		}
	}
}
