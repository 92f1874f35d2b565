/// <summary>
/// One shop pack (an entry of Define.SHOP_GOLD_IDS or SHOP_CUBE_IDS): the store's product id and
/// how much gold or how many cubes the pack grants.
/// </summary>
[System.Serializable]
public class ShopProductId
{
	public string productID;
	public int count;

	public ShopProductId()
	{
	}

	public ShopProductId(string productID, int count)
	{
		this.productID = productID;
		this.count = count;
	}
}
