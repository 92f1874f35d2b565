// Stand-in for Unity IAP (UnityEngine.Purchasing.ProductCollection): the products of an initialised store.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		public ProductCollection(IEnumerable<Product> products)
		{
			all = products.ToArray();
		}

		public Product[] all { get; private set; }

		/// <summary>null for an id the builder was not given.</summary>
		public Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id);
		}
	}
}
