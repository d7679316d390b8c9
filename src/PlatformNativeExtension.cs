using System.Collections.Generic;

/// <summary>
/// The market's native side: store prices and the Play Games authorisation. The store's products
/// are the cash store table's rows, each at its price column in won.
/// </summary>
public class PlatformNativeExtension
{
	private static PlatformNativeExtension m_pInstance = null;
	public static PlatformNativeExtension Instance
	{
		get
		{
			if (m_pInstance == null)
			{
				m_pInstance = new PlatformNativeExtension();
			}
			return m_pInstance;
		}
	}

	/// <summary>
	/// [price text, currency, price in micro units] from the store, or null for a product it
	/// does not sell.
	/// </summary>
	public List<object> getProductPrice(string _productID)
	{
		foreach (CashStoreData t in TableDataManager.instance.Dic_CashStoreTable.Values)
		{
			if (t.productID == _productID && t.price > 0)
				return new List<object> { string.Format("\u20a9{0:#,0}", t.price), "KRW", (long)t.price * 1000000 };
		}
		return null;
	}

	public bool isAuthorized()
	{
		return GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
	}
}
