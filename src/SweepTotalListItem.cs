/*
 * Totals row of the sweep result, showing summed exp, gold and item icons with event badges.
 * Result_Sweep creates it hidden, calls set_TotalData once and later Release, which frees the
 * icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class SweepTotalListItem : MonoBehaviour 
{
	#region Inspector 인자.
	public TextMesh m_TitleText; // ~전투 결과 텍스트.	
	
	public TextMesh m_AddExpText;
	public TextMesh m_AddGoldText;	
	
	public TextMesh m_NoItemText;
	
	public GameObject m_EventGoldIcon;
	public GameObject m_EventExpIcon;
	public tk2dTextMesh m_EventExpPer;
	public tk2dTextMesh m_EventGoldPer;
	
	// 획득 아이템.
	public GameObject m_GetItemObj;
	public tk2dUIScrollableArea m_GetItemScrollableArea;
	public Transform m_GetItemScrollContent;
	#endregion //Inspector 인자.
	
	#region 참조 객체 변수.	
	List<Item_IconObj> m_GetItemIconObjList = new List<Item_IconObj>();
	public List<Item_IconObj> getItemIconObjList
	{
		get { return m_GetItemIconObjList; }
	}	
	#endregion //참조 객체 변수.
		
	public float onlyItemHei
	{
		get { return 300f; }		
	}	
	
	#region 멤버 변수.	
	float m_fListItemHei;
	public float listItemHei
	{
		get { return m_fListItemHei; }
		set { m_fListItemHei = value; }
	}
	#endregion //멤버변수..

	// 워드 이벤트 표시 좌표값.
	Vector3 EventTextPos = Vector3.zero;
	float EventTextGap = 5;
		
	/// <summary>
	/// Expects gold already removed from the item list, since gold appears only as the number. Its
	/// height is fixed at 300.
	/// </summary>
	public void set_TotalData(int _totalExp, long _totalGold, List<GetItemData> _totalItem)
	{				
		m_TitleText.text = TextData.InventoryText[7];// 총 누적 텍스트.
		
		listItemHei = onlyItemHei;
		
		//exp numbers
		m_AddExpText.text = string.Format(TextData.StatInfoText[4], _totalExp); 
		
		//gold numbers
		m_AddGoldText.text = string.Format(TextData.StatInfoText[4], _totalGold); 

		float getItemWidth = 90f;
		float getItemGap = 5f;

		//item Postion
		float firstPos = -m_GetItemScrollableArea.VisibleAreaLength/2+getItemGap+getItemWidth/2; // item보다 루프문이 앞서는 단점이 잇어요.
		
		// 첫 위치 보정.
		
		if(_totalItem.Count <= 5)
		{
			// Five or fewer icons are centered; with 2 items the first sits at 2*95/-2 + 45 = -50
			// and the second at 45.
			firstPos = _totalItem.Count * (getItemWidth + getItemGap) / -2f + getItemWidth/2;
		}		

		int getItemDataIdx = 0;

		for (int i = 0; i < _totalItem.Count; i++) 
		{			
			GetItemData pGetItemData = _totalItem[i];

			Item_IconObj Item_IconObj = UIManager.instance.MakeItemIconObj(m_GetItemScrollContent, new Vector3( firstPos + getItemDataIdx * (getItemWidth + getItemGap), 0, 0));			
			getItemDataIdx ++;
			
			Item_IconObj.set_IconData(pGetItemData.itemIconType, pGetItemData.itemID);
			Item_IconObj.set_HaveNum(pGetItemData.itemCount);	
			
			m_GetItemIconObjList.Add(Item_IconObj);
		}		
		
		//획득 물품 없음 표시. 
		m_NoItemText.gameObject.SetActive(_totalItem.Count <= 0);
		m_NoItemText.text = TextData.StageUIText[45];			
		
		// 95 per icon plus a 5 margin; 7 items give 670.
		m_GetItemScrollableArea.ContentLength = _totalItem.Count * (getItemWidth + getItemGap) + getItemGap;
		
		// 이벤트 아이템 표시 긴급 처리.			
		m_EventExpIcon.SetActive(GameData.StageEventData.bAddExpEvent);
		int addExp = GameData.StageEventData.AddExpPer;
		m_EventExpPer.gameObject.SetActive(addExp > 0);
		if(addExp > 0)
		{				
			m_EventExpPer.text = TextData.FormatText(TextData.StatInfoText[45], GameData.StageEventData.AddExpPer);
			// The badge sits 5 units right of the rendered exp text. The shared EventTextPos keeps
			// y and z at zero.
			EventTextPos.x = m_AddExpText.renderer.bounds.size.x + EventTextGap;
			m_EventExpPer.transform.localPosition = EventTextPos;
		}		
		
		m_EventGoldIcon.SetActive(GameData.StageEventData.bAddGoldEvent);
		int addGold = GameData.StageEventData.AddGoldPer;
		m_EventGoldPer.gameObject.SetActive(addGold > 0);
		if(addGold > 0)
		{
			m_EventGoldPer.text = TextData.FormatText(TextData.StatInfoText[45], GameData.StageEventData.AddGoldPer);
			EventTextPos.x = m_AddGoldText.renderer.bounds.size.x + EventTextGap;
			m_EventGoldPer.transform.localPosition = EventTextPos;
		}
	}
	
	/// <summary>
	/// Frees each item icon created by set_TotalData.
	/// </summary>
	public void Release()
	{
		for (int i = 0; i < m_GetItemIconObjList.Count; i++) 
		{
			m_GetItemIconObjList[i].Release();
		}
	}
}
