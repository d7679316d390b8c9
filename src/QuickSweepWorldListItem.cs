/*
 * Builds one world section of the quick-sweep list. set_ListItem labels the section, loads the
 * stage row prefab, and creates one stage row for each stage index of the world. Release and
 * Refresh pass through to every row created this way.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuickSweepWorldListItem : MonoBehaviour
{
	private float		GAP_Y = 72.0f;
		
	public TextReSize	m_WorldText;
	public Transform	m_StartTr;
	private WorldTableData 		m_WorldTable;
	private List<QuickSweepStageListItem> m_SweepStageList = new List<QuickSweepStageListItem>();
	private Object		m_ListObj;
	
	private WorldTableData worldTable { get { return m_WorldTable; } }
	
	public void set_ListItem(WorldTableData _worldTable)
	{
		m_WorldTable 			= _worldTable;
		m_WorldText.text 		= worldTable.worldName;
		
		// Load Item Obj
		if(m_ListObj == null)
		{
			// The prefab is loaded on the first call only and reused on later calls.
			m_ListObj = Resources.Load("UI_RH/ListItem/QuickSweepStageListItem");
		}
		
		// Make Stage List Item
		List<int> stageIDXList = TableDataManager.instance.get_WorldStageList(worldTable.dungeonType, worldTable.worldNum);
		
		StageTableData stageTable;
		for(int i = 0; i < stageIDXList.Count; i++)
		{
			stageTable = TableDataManager.instance.get_StageTableData(stageIDXList[i]);
			make_StageListItem(stageTable, i);
		}
	}
	
	// 파괴.

	public void Release()
	{
		for(int i = 0; i < m_SweepStageList.Count; i++)
		{
			m_SweepStageList[i].Release();
		}
	}
	
	public void Refresh()
	{
		for(int i = 0; i < m_SweepStageList.Count; i++)
		{
			m_SweepStageList[i].refresh_Count();
		}
	}
	
	// World 리스트와 스테이지 리스트 생성
	private void make_StageListItem(StageTableData _stageTable, int _index)
	{
		GameObject tNewObj = Instantiate(m_ListObj) as GameObject;

		tNewObj.transform.parent = m_StartTr;
		tNewObj.transform.localScale = Vector3.one;
		// Rows stack downward 72 units apart under m_StartTr, so index 3 sits at y -216.
		tNewObj.transform.localPosition = new Vector3(0, -GAP_Y * _index, 0);
		
		QuickSweepStageListItem tListObj = tNewObj.GetComponent<QuickSweepStageListItem>();
		tListObj.set_ListItem( _stageTable );
		
		// Rows are kept in this list so that Release and Refresh can reach them.
		m_SweepStageList.Add(tListObj);
	}
}
