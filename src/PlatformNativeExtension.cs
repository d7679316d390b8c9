using System.Collections.Generic;

/// <summary>
/// The market's native side: store prices and the Play Games authorisation. The store has no
/// product data here, so a price is null and the callers fall back to the cash table.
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
	/// [price text, currency, price in micro units] from the store, or null.
	/// </summary>
	public List<object> getProductPrice(string _productID)
	{
		return null;
	}

	public bool isAuthorized()
	{
		return GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated();
	}
}
