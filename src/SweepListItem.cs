/*
 * One battle's row in the sweep result. set_SweepData fills the title and the exp and gold lines,
 * creates a centered icon per received item, builds the random-choice cards with a final result
 * item, fixes the row height and places the event badges. Result_Sweep reads listItemHei for
 * layout and the two icon lists to reveal them in order, and Release frees both lists.
 */
using UnityEngine;
using System.Collections.Generic;

// 모든 건 prefab으로 처리한다.
public class SweepListItem : MonoBehaviour 
{	
	#region Inspector 인자.
	public TextMesh m_TitleText; // ~전투 결과 텍스트.	
	
	public TextMesh m_RandomChoiceText;
	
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
	
	// 랜덤 물품 오브젝.
	public GameObject m_RandomChoiceObj;
	public Transform m_RandomChoiceTr;
	
	public tk2dSprite m_RandomArrowImg;
	#endregion //Inspector 인자.
	/// <summary>
	/// Item icons in display order; Result_Sweep reveals them during ItemAni.
	/// </summary>
	public List<Item_IconObj> getItemIconObjList
	{
		get { return m_GetItemIconObjList; }
	}
	#region 랜덤 선택지.
	/// <summary>
	/// The colored cards in order, followed by one RandomChoiceListItem showing the result, so the
	/// result item is always the last element.
	/// </summary>
	List<RandomChoiceListItem> m_RandomChoiceItemList = new List<RandomChoiceListItem>();
	public List<RandomChoiceListItem> randomChoiceItemList
	{
		get { return m_RandomChoiceItemList; }
	}
	#endregion//랜덤 선택지.
	
	/// <summary>
	/// Fixed row heights: 300 without random choices and 520 with them.
	/// </summary>
	public float onlyItemHei
	{
		get { return 300f; }		
	}
	public float randomHei
	{
		get { return 520f; }		
	}
	
	#region 멤버 변수.	
	List<Item_IconObj> m_GetItemIconObjList = new List<Item_IconObj>();
	float m_fListItemHei;
	public float listItemHei
	{
		get { return m_fListItemHei; }
		set { m_fListItemHei = value; }
	}
	
	SweepData m_SweepData;
	public SweepData sweepData
	{
		get { return m_SweepData; }
	}
	#endregion //멤버변수..

	// 워드 이벤트 표시 좌표값.
	Vector3 EventTextPos = Vector3.zero;
	float EventTextGap = 5;
	
	/// <summary>
	/// The touch delegates are attached to every item icon; Result_Sweep passes null for both.
	/// </summary>
	public void set_SweepData(SweepData _data, ItemIcon_ClickDel _TouchDownDel, ItemIcon_ClickDel _TouchReleaseDel)
	{
		float maxHeight = 110f; // 설명.
		float itemHeight = 147f;
		float randomHeight = 17f;
		
		m_SweepData = _data;

		m_TitleText.text = string.Format(TextData.StageUIText[9], sweepData.battleNum+1);
		m_RandomChoiceText.text = TextData.StageUIText[21]; // 획득 선택지 카드.
				
		// listItemHei accumulates through this method, but its final value is set by the height
		// step near the end.
		listItemHei += maxHeight;
		
		float getItemWidth = 90f;
		float getItemGap = 5f;

		// 첫 위치.
		float firstPos = -m_GetItemScrollableArea.VisibleAreaLength/2+getItemGap+getItemWidth/2; // item보다 루프문이 앞서는 단점이 잇어요.
		
		// 첫 위치 보정.		
		int idx = sweepData.getItemDataList.Count;
		// When the first random choice names the same item (by type and ID) as a received item
		// with count 1 or less, that item gets no icon. One slot is therefore dropped from the
		// centering count.
		if(sweepData.randomChoiceData.Count > 0)
		{
			for (int i = 0; i < sweepData.getItemDataList.Count; i++) 
			{
				if(sweepData.randomChoiceData[0].itemData.itemIconType == sweepData.getItemDataList[i].itemIconType 
					&& sweepData.randomChoiceData[0].itemData.itemID == sweepData.getItemDataList[i].itemID
					&& sweepData.getItemDataList[i].itemCount <= 1)
				{
					idx --;
					break;
				}
			}
		}
		
		// With five or fewer slots the icons are centered. For example, with idx 3 the first icon
		// sits at 3*95/-2 + 45 = -97.5 and the others follow 95 apart. With more slots they start
		// from the visible area's left edge.
		if(idx <= 5)
		{
			firstPos = idx * (getItemWidth + getItemGap) / -2f + getItemWidth/2;
		}		

		int getItemDataIdx = 0;

		bool bFindGold = false;
		// 골드 승천으로 됬을 경우
		if(sweepData.randomChoiceData.Count > 0 && sweepData.randomChoiceData[0].itemData.itemIconType == MoneyType.Gold)
		{
			// The random choice's gold is taken out of addGold so the gold line shows only the
			// normal drop. bFindGold stops the item loop from deducting again.
			sweepData.addGold -= (int)sweepData.randomChoiceData[0].itemData.itemCount;	
			bFindGold = true;
		}
		m_AddExpText.text = string.Format(TextData.StatInfoText[4], sweepData.addExp); // 획득 경험치.
		m_AddGoldText.text = string.Format(TextData.StatInfoText[4], sweepData.addGold); // 획득 코인.		
		for (int i = 0; i < sweepData.getItemDataList.Count; i++) 
		{			
			GetItemData pGetItemData = sweepData.getItemDataList[i];
			
			long num = pGetItemData.itemCount;
			
			// 골드로 승천됬을 경우.
			if(!bFindGold && sweepData.randomChoiceData.Count > 0 

					&& sweepData.randomChoiceData[0].itemData.itemIconType == pGetItemData.itemIconType
					&& sweepData.randomChoiceData[0].itemData.itemID == pGetItemData.itemID
				)
			{
				// Only the first matching item is reduced by the choice's count. A count of 3 with
				// a choice of 1 shows 2; a count of 1 is skipped without using a slot.
				bFindGold = true;
				if(num - sweepData.randomChoiceData[0].itemData.itemCount > 0)
				{
					num -= sweepData.randomChoiceData[0].itemData.itemCount;	
				}
				else
				{
					continue;
				}
			}
			
			// Placement uses getItemDataIdx rather than i, so a skipped item leaves no gap.
			Item_IconObj Item_IconObj = UIManager.instance.MakeItemIconObj(m_GetItemScrollContent, new Vector3( firstPos + getItemDataIdx * (getItemWidth + getItemGap), 0, 0));			
			getItemDataIdx ++;
			
			Item_IconObj.set_IconData(pGetItemData.itemIconType, pGetItemData.itemID);
			Item_IconObj.set_HaveNum((int)num);	
			Item_IconObj.set_TouchDel(_TouchDownDel, _TouchReleaseDel);
			
			m_GetItemIconObjList.Add(Item_IconObj);
		}		

		//획득 물품 없음 표시. 
		if(sweepData.getItemDataList.Count <= 0)
		{
			m_NoItemText.gameObject.SetActive(true);
			m_NoItemText.text = TextData.StageUIText[45];
		}
		else 
		{
			m_NoItemText.gameObject.SetActive(false);
		}
		
		// The content length uses the full list count: 95 per item plus a 5 margin.
		m_GetItemScrollableArea.ContentLength = sweepData.getItemDataList.Count * (getItemWidth + getItemGap) + getItemGap;
		
		listItemHei += itemHeight;
				
		#region 랜덤 선택지.
		if(sweepData.randomChoiceData.Count > 0)
		{		
			float colororRandomWidth 	= 65f;	
			float colorGap 				= 5f;
			float resultWidth			= 150f;
			
			// Centers the cards, one extra card slot and the 150-wide result slot. With 2 cards it
			// gives (3*70 + 150)/-2 + 32.5 = -147.5, putting the cards at -147.5 and -77.5.
			float randomFirstPos = ((sweepData.randomChoiceData.Count+1) * (colororRandomWidth + colorGap) + resultWidth) / -2 + colororRandomWidth/2;
			
			Object tempListItem = Resources.Load ("UI_RH/ResultUI/SweepRandomColorListItem");
			for (int i = 0; i < sweepData.randomChoiceData.Count; i++) 
			{
				RandomChoiceData pRandomChoiceData = sweepData.randomChoiceData[i];
				
				GameObject tempClearListItemObj = Instantiate(tempListItem) as GameObject;					
				tempClearListItemObj.transform.parent = m_RandomChoiceTr;				
				
				tempClearListItemObj.transform.localPosition = new Vector3( randomFirstPos + i*(colororRandomWidth + colorGap), 0, 0);	
				
				SweepRandomColorListItem sweepRandomColorListItem = tempClearListItemObj.GetComponent< SweepRandomColorListItem >();
				sweepRandomColorListItem.set_ColorCardState(pRandomChoiceData.state);
				m_RandomChoiceItemList.Add(sweepRandomColorListItem);				
			}

			// 랜덤 승천 아이템 보여주기.
			float randomMultipleItemPos = randomFirstPos + (sweepData.randomChoiceData.Count-1)*(colororRandomWidth + colorGap) + resultWidth/2 + colororRandomWidth / 2;
			// The arrow follows the last card: -77.5 + 75 + 32.5 = 30 in the two-card case, and
			// the result item lands at 137.5.
			m_RandomArrowImg.transform.localPosition = new Vector3(randomMultipleItemPos, 0f, -2f);
			
			Object tempListItem2 = Resources.Load ("UI_RH/ResultUI/RandomChoiceListItem");
			GameObject tempClearListItemObj2 = Instantiate(tempListItem2) as GameObject;
			RandomChoiceListItem tempRandomChoiceListItem = tempClearListItemObj2.GetComponent< RandomChoiceListItem >();
			// The result item shows the last choice's item and count.
			RandomChoiceData pRandomChoiceData2 = sweepData.randomChoiceData[sweepData.randomChoiceData.Count-1];
			tempRandomChoiceListItem.set_IconData(RandomChoiceState.None, pRandomChoiceData2.itemData.itemIconType, pRandomChoiceData2.itemData.itemID, (int)pRandomChoiceData2.itemData.itemCount, null);
			int multipleNum = 1;
			// Multiplier shown: the full value on Success, half on Stop (integer division, so 5
			// gives 2), and 1 otherwise.
			if(pRandomChoiceData2.state == RandomChoiceState.Success)
			{
				multipleNum = pRandomChoiceData2.multipleNum;				
			}
			else if(pRandomChoiceData2.state == RandomChoiceState.Stop) 
			{
				multipleNum = pRandomChoiceData2.multipleNum / 2;
			}
			tempRandomChoiceListItem.set_MultipleNum(multipleNum);
			tempClearListItemObj2.transform.parent = m_RandomChoiceTr;
			tempClearListItemObj2.transform.localPosition = new Vector3(randomMultipleItemPos + resultWidth/2 + colororRandomWidth/2, 0, 0);	
			
			m_RandomChoiceItemList.Add(tempRandomChoiceListItem);
		
			listItemHei += randomHei;
		}
		else
		{
			m_RandomChoiceObj.gameObject.SetActive(false);
		}	
		#endregion //랜덤 선택지.
		
		listItemHei += randomHeight;
		
		#region 높이 정리.
		// 랜덤만 있는 경우 따로 처리.
		if(sweepData.randomChoiceData.Count > 0)
		{
			// The row height is fixed here, replacing the accumulated sum.
			listItemHei = randomHei;
		}
		else
		{
			listItemHei = onlyItemHei;	
		}
		#endregion//높이 정리. 	

		// Each badge's x sits at the rendered width of its text plus 5. EventTextPos is shared, so
		// y and z stay zero and x is overwritten for the gold badge.
		m_EventExpIcon.SetActive(GameData.StageEventData.bAddExpEvent);
		int addExp = GameData.StageEventData.AddExpPer;
		m_EventExpPer.gameObject.SetActive(addExp > 0);
		if(addExp > 0)
		{				
			m_EventExpPer.text = TextData.FormatText(TextData.StatInfoText[45], GameData.StageEventData.AddExpPer);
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
	
	public void Release()
	{
		for (int i = 0; i < m_GetItemIconObjList.Count; i++) {
			m_GetItemIconObjList[i].Release();
		}		
		for (int i = 0; i < m_RandomChoiceItemList.Count; i++) {
			m_RandomChoiceItemList[i].Release();
		}		
	}
}
