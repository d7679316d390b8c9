/*
 * Shows the daily dungeon list. The first time the screen is brought in, it asks the server for
 * the daily dungeon list. The reply is stored on UserMain, and then each list item is filled from
 * the world table. Save_UI and Load_UI keep the selected dungeon type and detail type in GameData
 * across screen changes. Update refreshes every list item about once per second.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dungeon_Daily : UIBase {
	public DungeonListItem[] m_DungeonList;

	private float			m_nRefreshTime;
	private Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

	public override void Save_UI()
	{
		List<int> indexlist = new List<int>();
		// Index 0 holds the dungeon type and index 1 the detail type, and Load_UI reads them back
		// in that same order.
		indexlist.Add((int)GameData.SelectedDungeonType);
		indexlist.Add(GameData.SelectedDungeonDetailType);
		m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, indexlist, Vector3.zero, null);
		GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
	}
	
	public override void Load_UI()
	{
		GameData.SelectedDungeonType = (DungeonType)m_SaveFormData.IndexList[0];
		GameData.SelectedDungeonDetailType = m_SaveFormData.IndexList[1];
	}
	
	public override void BringIn()
	{
		base.BringIn();
		
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		UIManager.instance.hide_BotBtn(true);
		
		if (m_bInit == false)
		{
			m_bInit = true;
			
			NetManager.instance.Send_GetDgnLst(DungeonType.Daily, recive_GetDgnLst);
		}		
		EventManager.instance.set_SysOpEventDicIcon( new Con_Nomal_Idx[]{Con_Nomal_Idx.WEEK_DGN_REWARD,Con_Nomal_Idx.WKDGN_ENTERCNT,Con_Nomal_Idx.WKDGN_ALLOPEN},dic_evtIconObj, this.transform ,new Vector3(19f,-85f,-20f) , tk2dBaseSprite.Anchor.UpperLeft);
	}
	
	private void recive_GetDgnLst(Dictionary<string, object> _pData)
	{
		UserMain.instance.set_DungeonData(_pData);
		
		set_Data();
		UserMain.instance.reset_LobbyDungeonEnterCount(DungeonType.Daily);
		
		UIManager.instance.refreshMenuControl();
	}
	
	public override void backPopUp()
	{
		base.backPopUp();
	}
	
	private void set_Data()
	{
		DungeonType type = DungeonType.Daily;
		for(int n = 0; n < m_DungeonList.Length; n++)
		{
			// Row n uses stage index n*8 + 1 (n = 2 gives 17), and that stage's worldIndex picks
			// the world row shown in item n.
			StageData stage_data = new StageData(type, (n*8) + 1, 0);
			int worldIdx = stage_data.worldIndex;
			WorldTableData world_data = TableDataManager.instance.get_WorldTableData(worldIdx);
			
				m_DungeonList[n].set_DungeonData(world_data, DungeonType.Daily, n );
		}
	}
	
	private void Update()
	{
		m_nRefreshTime -= Time.deltaTime;
		// The timer starts at 0, so the first frame refreshes the items at once; after that,
		// refreshes come roughly every second.
		if (m_nRefreshTime < 0.0f)
		{
			for (int n = 0; n < m_DungeonList.Length; n++)
				m_DungeonList[n].OnUpdate();
			m_nRefreshTime = 1.0f;
		}
	}
};
