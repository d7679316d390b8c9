/*
 * Lists the items gained from a town attack as a single horizontal row of icons inside a scroll
 * area. When the list is empty it shows a no-reward message instead. Release frees every icon it
 * made.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownAttackResultPopControl : PopupControl 
{
	public TextMesh m_TitleText;						
	public TextMesh m_InfoText;
	public tk2dUIScrollableArea m_ScrollArea;
	public Transform m_ItemTr;
	public tk2dUIItem m_OkBtn;					//닫기버튼

	List<Item_IconObj> m_GetItemList = new List<Item_IconObj>();
	float m_fItemWid = 90f;
	float m_fItemGap = 10f;

	public override void Release()
	{
		for(int i=0;i<m_GetItemList.Count;i++)
		{
			if(m_GetItemList[i]!=null)
				m_GetItemList[i].Release();
		}
		base.Release();
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_OkBtn.OnClick +=TouchOkButton;

		m_GetItemList.Clear();
		m_TitleText.text = TextData.TownText[8];
		m_InfoText.text = TextData.TownText[9];

		// With no items, the info text moves down and shows the no-item text, and no icons are
		// built.
		if(TownManager.instance.getItemDataList.Count<=0)
		{
			m_InfoText.transform.localPosition = new Vector3(0,-70,0);
			m_InfoText.text = TextData.GlovalText[47];
		}
		else
		{
			// Each slot is 100 wide: a 90 icon plus a 10 gap. With more than five items the row
			// starts one gap and half an icon in from the scroll area's left edge. With five or
			// fewer it is centred, so 3 items give 100*3/-2+50 = -100 and centres at -100, 0 and
			// 100.
			float startPos = -m_ScrollArea.VisibleAreaLength/2+m_fItemGap+m_fItemWid/2;
			if(TownManager.instance.getItemDataList.Count<=5)
			{
				startPos = (m_fItemWid+m_fItemGap) * TownManager.instance.getItemDataList.Count/-2+(m_fItemWid+m_fItemGap)/2;
			}
			for(int i=0;i<TownManager.instance.getItemDataList.Count;i++)
			{
				GetItemData eachItem = TownManager.instance.getItemDataList[i];
				
				Item_IconObj itemIcon = UIManager.instance.MakeItemIconObj(m_ItemTr,new Vector3(startPos+i*(m_fItemWid+m_fItemGap),0,0));
				itemIcon.set_IconData(eachItem.itemIconType,eachItem.itemID,null);
				itemIcon.set_HaveNum((int)eachItem.itemCount);
				m_GetItemList.Add(itemIcon);
			}
			// Content length is one slot per item plus one trailing gap.
			m_ScrollArea.ContentLength = TownManager.instance.getItemDataList.Count*(m_fItemWid+m_fItemGap)+m_fItemGap;
		}
		
		

		
	}
	
	private Vector3 get_Pos(int _index, int _totalNum)
	{
		float fStartPosX = _totalNum * m_fItemWid / -2.0f + m_fItemWid/2.0f;
		return new Vector3(fStartPosX + _index * m_fItemWid, 0, 0);
	}
}
