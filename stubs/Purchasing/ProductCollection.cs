// Stand-in for Unity IAP (UnityEngine.Purchasing.ProductCollection): the products of an initialised store.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public class ProductCollection
	{
		readonly Product[] m_all;

		public ProductCollection(IEnumerable<Product> products)
		{
			m_all = products.ToArray();
		}

		/// <summary>null for an id the builder was not given.</summary>
		public Product WithID(string id)
		{
			return m_all.FirstOrDefault(p => p.definition.id == id);
		}
	}
}
