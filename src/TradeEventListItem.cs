/*
 * Fills a list row for a trade event: required items on the left with owned against needed counts,
 * reward items on the right, and a trade button. Icons are built once, needs first and then
 * rewards, so needs sit at the front of m_ItemList; updateListItem depends on that order. Trading
 * asks for confirmation before calling the server, and the reset label comes from InitKind.
 */
using UnityEngine;

public class TradeEventListItem : EventListItem {

	public TradeEventData		 m_TradeEventData;

	private Vector3 			 tradeItemPos;
	/// <summary>
	/// Three fixed x slots per side, so each list must hold at most three items.
	/// </summary>
	private int[]				 m_needXPos = new int[3]{102, 27, -48};
	private int[]				 m_rewardXPos = new int[3]{232, 307, 382};
	public TextReSize			 TxtInitKind;
	
	public override void set_MissionData(GSEventData _data, voidDel _del )
	{
		base.set_MissionData(_data, _del );
		
		m_TradeEventData = (TradeEventData)_data;

		if(m_ItemList.Count == 0)
		{
			for( int i = 0; i < m_TradeEventData.needItemList.Count; ++i )
			{
				make_ItemIconObj( m_TradeEventData.needItemList[i] , i );
			}
			
			for( int i = 0; i < m_TradeEventData.rewardItemList.Count; ++i )
			{
				make_ItemIconObj( m_TradeEventData.rewardItemList[i], i );
			}
		}

		updateListItem();

		m_ComSta = m_TradeEventData.getEventState();
		set_GetRewardBtn();

		if (TxtInitKind != null) {
			switch (m_TradeEventData.InitKind) {
			// Event_Period and One_Year share one label; other kinds leave the text unchanged.
			case TradeEventInitKind.Event_Period:
			case TradeEventInitKind.One_Year:
				TxtInitKind.text = TextData.TranscendenceUIText[14];
				break;
			case TradeEventInitKind.One_Day:
			case TradeEventInitKind.One_Week:
			case TradeEventInitKind.One_Month:
				// The label index is 10 plus the enum's value.
				TxtInitKind.text = TextData.TranscendenceUIText[10 + (int)m_TradeEventData.InitKind];
				break;
			}
		}
	}
	
	private void updateListItem()
	{
		
		for( int i = 0; i < m_TradeEventData.needItemList.Count; ++i  )
		{
			// Need icons occupy indexes 0 to needCount-1, with their own quantity hidden and the
			// name text reused for counts.
			m_ItemList[i].transform.localPosition = get_TradeEventPosition(i, true);
			m_ItemList[i].hide_HaveNum(true);
			m_ItemList[i].m_GachaName.gameObject.SetActive(true);
			m_ItemList[i].m_GachaName.textMesh.fontSize = 20;
			
			EventRewardData eventData = m_TradeEventData.needItemList[i];
			
			MoneyType itemType = (MoneyType)eventData.ItTp;
			int itemID = eventData.ItIdx;
			long itemCount = 0;
			// Owned count is read from the store matching the money type; other types fall back to
			// playerPoint.
			switch(itemType)
			{
			case MoneyType.PmtMtr:
				itemCount = UserMain.instance.get_UpgradeUnitMatCount(itemID);
				break;
			case MoneyType.UpMtr:
				itemCount =  UserMain.instance.get_EquipmentMatCount(itemID);
				break;
			case MoneyType.SoStn:
				itemCount = UserMain.instance.get_UnitPiece(itemID);
				break;
			case MoneyType.EtcIt:
				itemCount =  UserMain.instance.get_EtcItemCount(itemID);
				break;
			default:
				itemCount = UserMain.instance.playerPoint(itemType);
				break;
			}
			
		
			
			
			// Shows owned against required, for example 3 and 5.
			m_ItemList[i].m_GachaName.text = string.Format(TextData.StatInfoText[9], itemCount, eventData.ItNum);
		
		}
		
		// Reward icons follow the needs; with 2 needs, icon 2 takes reward slot 0 at x = 232.
		for(int i = m_TradeEventData.needItemList.Count; i < m_ItemList.Count; ++i)
		{
			m_ItemList[i].transform.localPosition = get_TradeEventPosition(i - m_TradeEventData.needItemList.Count, false);
		}
		
	}
	
	private Vector3 get_TradeEventPosition(int _index, bool bNeedItem)
	{
		tradeItemPos.x = bNeedItem ? m_needXPos[_index] : m_rewardXPos[_index];
		
		return tradeItemPos;
	}
	
	
	public override void TouchCmdBtn ()
	{
		if(m_ComSta == KEventComSta.Complete)
		{
			// Trading is offered only when the state is Complete, and always behind a confirmation
			// popup.
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[115], checkTradePopResult));
		}
	}

	void checkTradePopResult( PopResult res, object param)
	{
		if(res == PopResult.Yes)
		{
			NetManager.instance.SendBuyTradeEventItem( m_TradeEventData.nIDX , RewardReceive);
		}
	}

	public override void RewardReceive(System.Collections.Generic.Dictionary<string, object> data)
	{
		base.RewardReceive(data);
		
		set_GetRewardBtn();
		
		m_EventBtnAlarmDel();
	}

	public override void Refresh ()
	{
		// Reuses the stored event object rather than refetching, so only owned counts, state and
		// labels are recomputed.
		if(m_TradeEventData != null)
		{
			set_MissionData(m_TradeEventData , m_EventBtnAlarmDel);
		}
	}

	public override void Release ()
	{
		for(int i = 0; i < m_ItemList.Count; ++i)
		{
			m_ItemList[i].Release();
		}
	}
}
