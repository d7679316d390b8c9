/*
 * Panel that lists up to three party combinations for the selected unit. Initialize builds three
 * list items once, stacked 126 apart, and Refresh fills them only when GameData.SelectedUnit has
 * changed, packing valid entries to the front. Release releases and clears the items and forgets
 * the unit, so the next Initialize builds them again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_UnitCombieData : UI_UnitMainBase
{
	public Transform m_ListTrans;
	public GameObject m_listObj;
	
	private Vector3 listPos;
	private UnitData m_pUnitData;
	private List<UnitCombieListItem> m_aCombieList = new List<UnitCombieListItem>();
	private float listHei = 126f;
	public override void Initialize(Delegate_Void _refreshDel)
	{
		if(m_aCombieList.Count == 0)
		{
			GameObject newObj = null;
			listPos = Vector3.zero;
			for(int i=0;i<3;i++)
			{
				newObj = Instantiate(m_listObj) as GameObject;
				newObj.transform.parent = m_ListTrans;
				newObj.transform.localPosition = listPos;
				m_aCombieList.Add(newObj.GetComponent<UnitCombieListItem>());
				listPos.y -= listHei;
			}
		}
		Refresh();
	}
	
	
	public override void Refresh()
	{
		// Reference comparison; reselecting the same unit leaves the list as it is.
		if(m_pUnitData != GameData.SelectedUnit)
		{
			m_pUnitData = GameData.SelectedUnit;
			
			int nNum = 0;
			PartyCombieTableData _partyCombie = null;
			
			
			// Slot i is read while item nNum is filled; zero or unknown IDs are skipped, so IDs 0,
			// 5, 7 fill items 0 and 1. Since nNum never exceeds i, hiding item i never hides an
			// item already filled.
			for(int i=0;i<m_aCombieList.Count;i++)
			{
				m_aCombieList[i].gameObject.SetActive(false);
				
				if(m_pUnitData.unitTableData.aPartyCombie[i] > 0)
				{
					_partyCombie = TableDataManager.instance.get_PartyCombieData(m_pUnitData.unitTableData.aPartyCombie[i]);
					if(_partyCombie != null)
					{
						m_aCombieList[nNum].gameObject.SetActive(true);
						m_aCombieList[nNum++].setUnitMainData(_partyCombie,m_pUnitData.unitTableID);
					}
					
				}
				
				
			}
		}
		
		
	}
	
	public override void Release()
	{
		for(int i=0;i<m_aCombieList.Count;i++)
		{
			m_aCombieList[i].Release();
		}
		
		m_aCombieList.Clear();
		m_pUnitData = null;
	}
}
