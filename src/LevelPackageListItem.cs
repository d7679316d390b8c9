/*
 * Shows one reward entry. set_ItemData builds an item icon under m_ItemIconTr and writes the count
 * into the text mesh, and Release passes cleanup on to that icon.
 */
using UnityEngine;

public class LevelPackageListItem : MonoBehaviour
{
	public Transform	m_ItemIconTr;		// item 그릴 위치.
	public TextMesh	m_ItemCountText;	// item 수량
	public GameObject LineDecoObj;
	private Item_IconObj m_ItemIcon;
	private GetItemData	m_ItemData;

	public void set_ItemData(GetItemData _itemData, bool _hideDecoCount = false )
	{
		m_ItemData = _itemData;

		// item icon 생성
		m_ItemIcon = UIManager.instance.MakeItemIconObj(m_ItemIconTr, Vector3.zero);
		m_ItemIcon.set_IconData( new ItemIconData(m_ItemData.itemIconType, m_ItemData.itemID, (int)m_ItemData.itemCount) );

		// Only FixedGatchaTicket icons show the count on the icon itself; other types hide it
		// there, because the separate count text set below shows it.
		if(m_ItemData.itemIconType == MoneyType.FixedGatchaTicket)
		{
			m_ItemIcon.set_HaveNum( m_ItemData.itemCount );
		}
		else
		{
			m_ItemIcon.hide_HaveNum(true);
		}

		m_ItemCountText.text = m_ItemData.itemCount.ToString();

		// 복귀보상등에서 사용하면 뷰만 달라진다.
		if( _hideDecoCount )
		{
			m_ItemIcon.set_HaveNum( m_ItemData.itemCount );
			LineDecoObj.SetActive(false);
			m_ItemCountText.gameObject.SetActive(false);
		}
	}

	public void Release()
	{
		if(m_ItemIcon != null)
		{
			m_ItemIcon.Release();
		}
	}
}
