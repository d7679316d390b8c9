using UnityEngine;

/// <summary>
/// Yes or No with a price: the icon and count of the GetItemData given as the popup's object, under
/// the question; Yes carries the price back to the caller.
/// </summary>
public class PricePopControl : NormalPopControl
{
	public Transform m_PriceIconTr;

	Item_IconObj m_PriceIcon;

	public override void initPopUp(PopupData _popupData)
	{
		GetItemData price = _popupData.popupObj as GetItemData;
		m_PriceIcon = UIManager.instance.MakeItemIconObj(m_PriceIconTr, Vector3.zero);
		m_PriceIcon.set_IconData(price.itemIconType, price.itemID);
		m_PriceIcon.set_HaveNum(price.itemCount);
		base.initPopUp(_popupData);
	}

	public override void Release()
	{
		if (m_PriceIcon != null)
			m_PriceIcon.Release();
		base.Release();
	}
}
