/*
 * Shows the equipment dungeon list the same way as the daily list, but for DungeonType.Equip. The
 * first open requests the list from the server, stores the reply on UserMain and fills the items
 * from the world table. Later opens send no request and only reset each item's enter count. Items
 * whose world has no table row are hidden. Update refreshes all items about once per second, with
 * the first refresh on the first frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dungeon_Equipment : UIBase {
	public DungeonListItem[] m_DungeonList;

	public TextReSize		 TxtShareCount;

	private float			m_nRefreshTime;
	private Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

	void Awake ()
	{
		// The share-count label is set once, when the object wakes, and is not touched again by
		// BringIn.
		TxtShareCount.text = TextData.UIInfoText[102];
	}

	public override void Save_UI()
	{
		List<int> indexlist = new List<int>();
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
			NetManager.instance.Send_GetDgnLst(DungeonType.Equip, recive_GetDgnLst);
		}
		else if(m_DungeonList != null)
		{
			// On later opens the items are already filled from the first reply, so only their
			// enter counts are reset; null entries are skipped.
			for (int n = 0; n < m_DungeonList.Length; n++)
				if(m_DungeonList[n] != null)
					m_DungeonList[n].reset_EnterCount();	
		}
		EventManager.instance.set_SysOpEventDicIcon( new Con_Nomal_Idx[]{Con_Nomal_Idx.EQUIP_DGN_REWARD,Con_Nomal_Idx.EQPDGN_ENTERCNT,Con_Nomal_Idx.EQPDGN_ALLOPEN},dic_evtIconObj, this.transform ,new Vector3(19f,-132f,-5f) , tk2dBaseSprite.Anchor.UpperLeft);
	}
	
	private void recive_GetDgnLst(Dictionary<string, object> _pData)
	{
		UserMain.instance.set_DungeonData(_pData);
		
		set_Data();
		UserMain.instance.reset_LobbyDungeonEnterCount(DungeonType.Equip);
		
		UIManager.instance.refreshMenuControl();
	}
	
	public override void backPopUp()
	{
		base.backPopUp();
	}
	
	private void set_Data()
	{
		DungeonType type = DungeonType.Equip;
		for(int n = 0; n < m_DungeonList.Length; n++)
		{
			StageData stage_data = new StageData(type, (n*8) + 1, 0);
			int worldIdx = stage_data.worldIndex;
			WorldTableData world_data = TableDataManager.instance.get_WorldTableData(worldIdx);
			// A missing world row hides the item and skips set_DungeonData, so any items beyond
			// the worlds in the table stay inactive.
			m_DungeonList[n].gameObject.SetActive(!(world_data == null));
			if(world_data != null)
				m_DungeonList[n].set_DungeonData(world_data, DungeonType.Equip, n );
		}
	}
	
	private void Update()
	{
		m_nRefreshTime -= Time.deltaTime;
		if (m_nRefreshTime < 0.0f)
		{
			for (int n = 0; n < m_DungeonList.Length; n++)
				m_DungeonList[n].OnUpdate();
			m_nRefreshTime = 1.0f;
		}
	}
};
