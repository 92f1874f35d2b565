// Stand-in for Unity IAP (UnityEngine.Purchasing.Product): a product the store sells.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		public Product(ProductDefinition definition)
		{
			this.definition = definition;
			metadata = new ProductMetadata();
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		public bool availableToPurchase { get { return true; } }
		/// <summary>The receipt of the last paid purchase; null before.</summary>
		public string receipt { get; internal set; }
		public bool hasReceipt { get { return receipt != null; } }
	}
}
