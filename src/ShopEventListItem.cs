/*
 * Fills a list row for a shop event. It shows the remaining count, one reward icon without a
 * quantity, and a button enabled only when the shop table reports the shop open. Tapping checks
 * the player level and the shop's open state, then opens the lobby shop or shows a level popup.
 * Refresh fetches the shop event list from the server and refills the row from EventManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopEventListItem : EventListItem {
	
	public ShopEventData		m_ShopEventData;

	public override void set_MissionData(GSEventData _data, voidDel _del )
	{
		base.set_MissionData(_data, _del );
		
		m_ShopEventData = (ShopEventData)_data;
		
		m_EventText.text = TextData.UI_Orange(string.Format(TextData.EventUIText[3], m_ShopEventData.remainCnt));
		
		ShopType shopType = m_ShopEventData.nShopType;
		
		ShopTableData shopData = TableDataManager.instance.get_ShopTableData(shopType);

		// One result drives both whether the button works and which sprite it shows.
		bool bOpen =  shopData.check_ShopOpen();
		
		m_CmdBtn.enabled = bOpen;
		
		m_GetRewardBtnSprite.SetSprite( bOpen ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
		
		// The icon is built once; later refreshes keep the first icon's data.
		if(m_ItemList.Count == 0)
		{
			EventRewardData data = new EventRewardData(m_ShopEventData.ItTp, m_ShopEventData.ItIdx, m_ShopEventData.ItNum);
			
			make_ItemIconObj(data, 0);
			
			m_ItemList[0].hide_HaveNum ( true );
		}
	}
	
	public override void TouchCmdBtn ()
	{
		// Set before the checks, so it changes even when the shop then fails to open.
		GameData.SelectedShopType = m_ShopEventData.nShopType;
		
		// Two gates: the global dungeon shop level first, then the shop's own open check, whose
		// popup shows openTeamLv.
		if(TableDataManager.instance.getDungeonShopOpenLv() <= UserMain.instance.playerLv )
		{
		
			if(!TableDataManager.instance.get_ShopTableData(GameData.SelectedShopType).check_ShopOpen())
			{
				PopUpManager.instance.addTimePopDialog(string.Format(TextData.PopUpText[4] , TableDataManager.instance.get_ShopTableData(GameData.SelectedShopType).openTeamLv),true);
			}
			else
			{
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.LobbyShopUI);
			}
		}
		else 
		{
			PopUpManager.instance.addTimePopDialog(string.Format(TextData.PopUpText[4], TableDataManager.instance.getDungeonShopOpenLv()) ,true);
		}
	}
	
	
	public override void Refresh()
	{
		NetManager.instance.SendGetShopEventList( receiveShopEventDataList );
	}
	
	
	private void receiveShopEventDataList( Dictionary<string, object> _pData )
	{
		EventManager.instance.ShopEventReceive( _pData );
		
		// Refills the row with null in place of an alarm callback.
		set_MissionData(EventManager.instance.get_ShopEventData( m_ShopEventData.nIDX ), null);
	}

	public override void Release ()
	{
		for(int i = 0; i < m_ItemList.Count; ++i)
		{
			m_ItemList[i].Release();
		}
	}
}
