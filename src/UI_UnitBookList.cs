/*
 * Unit collection screen. On the first BringIn it creates one icon per unit table entry whose
 * monGroupType is 0, using the user's own unit data when that unit is owned, and hooks up the job
 * and tribe filter buttons. A filter press highlights the pressed button and casts its list
 * position straight to JobType or TribeType. Set_SortUnitLst then shows the matching icons in a
 * five-column grid and sizes the scroll area. Tapping an icon stores the selection in GameData and
 * opens the navigation window.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_UnitBookList : UIBase {
	
	public GameObject UnitIcon_Prefab;
	public Transform ScrollParent;
	
	private TribeType SelectSpc = TribeType.None;
	/// <summary>
	/// None and Max act as "no filter" in Set_SortUnitLst.
	/// </summary>
	private JobType SelectJob = JobType.Max;
	
	public tk2dUIScrollableArea scroll;
	
	
	private List<Unit_IconObj> UnitLst = new List<Unit_IconObj>();
	
	public List<GameObject> JobBtnLst = new List<GameObject>();
	public List<GameObject> SpcBtnLst = new List<GameObject>();
	
	public override void BringIn()
	{
		base.BringIn();
		
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		UIManager.instance.hide_BotBtn(true);
		
		if(m_bInit == false)
		{
			m_bInit = true;
			
			foreach(KeyValuePair<int,UnitTableData> item in TableDataManager.instance.Dic_UnitTable)
			{
				if(item.Value.monGroupType != 0)
					continue;
				
				GameObject tObj = Instantiate(UnitIcon_Prefab) as GameObject;
				
				Unit_IconObj icon = tObj.GetComponent<Unit_IconObj>();
				UnitLst.Add(icon);
				
				Transform _trans = tObj.transform;
				_trans.parent = ScrollParent;
				
				if(UserMain.instance.get_UnitDataDic.ContainsKey(item.Key))
					icon.set_UnitData(UserMain.instance.get_UnitDataDic[item.Key]);
				else
					icon.set_UnitData(item.Value);
				
				icon.set_ClickDel(set_SelectUnit);
				
			}
			
			Set_SortUnitLst();
			
			
			
			for(int i=0;i<JobBtnLst.Count;i++)
			{
				JobBtnLst[i].GetComponent<tk2dUIItem>().OnClickUIItem += Touch_JobBtnLst;
			}
				
			for(int i=0;i<SpcBtnLst.Count;i++)
			{
				SpcBtnLst[i].GetComponent<tk2dUIItem>().OnClickUIItem += Touch_SpcBtnLst;
			}
			
			
			// The fourth job button and the first tribe button start selected; their list
			// positions become the starting filters.
			SelectJob = (JobType)Set_BtnSelect(JobBtnLst,JobBtnLst[3].GetComponent<tk2dUIItem>());
			SelectSpc = (TribeType)Set_BtnSelect(SpcBtnLst,SpcBtnLst[0].GetComponent<tk2dUIItem>());
		}
		
		
	}
	
	public override void backPopUp()
	{
		base.backPopUp();
		// Leaving the screen releases every icon.
		Release();
	}
	
	private void Release()
	{
		for(int i=0;i<UnitLst.Count;i++)
		{
			UnitLst[i].Release();
		}
			
	}
	
	private void Touch_JobBtnLst(tk2dUIItem _item)
	{
		SelectJob = (JobType)Set_BtnSelect(JobBtnLst,_item);
		Set_SortUnitLst();
	}
	
	private void Touch_SpcBtnLst(tk2dUIItem _item)
	{
		SelectSpc = (TribeType)Set_BtnSelect(SpcBtnLst,_item);
		Set_SortUnitLst();
	}
	
	/// <summary>
	/// Highlights only the button whose object matches the item and returns its position, or 0 if
	/// none matches.
	/// </summary>
	private int Set_BtnSelect(List<GameObject> _gObjLst, tk2dUIItem _item)
	{
		GameObject obj = _item.gameObject;
		int tNum = 0;
		
		for(int i=0;i<_gObjLst.Count;i++)
		{
			bool _sel = obj == _gObjLst[i] ;
			if(_sel)
				tNum = i;
			
			_gObjLst[i].GetComponent<tk2dSlicedSprite>().SetSprite(_sel?"CommonButton_nOn":"CommonButton_nOff");
		}
		return tNum;
	}
	
	private void Set_SortUnitLst()
	{
		int t_index = 0;
		for(int i=0;i<UnitLst.Count;i++)
		{
			// The icons were built from this same table, so the lookup key is expected to be
			// present; the indexer throws otherwise.
			UnitTableData tableData = TableDataManager.instance.Dic_UnitTable[UnitLst[i].tableID];
			
			bool bSet = true;
			
			if(SelectJob != JobType.Max && tableData.jobType != SelectJob )
				bSet = false;
			if(SelectSpc != TribeType.None && tableData.tribeType != SelectSpc)
				bSet = false;
			
			UnitLst[i].gameObject.SetActive(bSet);
			if(bSet)
			{
				// Five columns 130 apart; visible index 7 gives column 2, row 1, so x = -260 + 260
				// = 0 and y = 178 - 130 = 48.
				int hor = t_index%5;
				int ver = t_index/5;
				
				UnitLst[i].transform.localPosition = new Vector3(-260+130*hor, 178 - 130*ver, -1);
				
				t_index++;
			}
			
		}
		// Rows are the ceiling of t_index / 5; 7 visible icons give 2 rows, so 270. With none
		// visible, -1 / 5 truncates to 0, giving 140.
		scroll.ContentLength = ((t_index-1)/5 + 1) * 130 + 10;
		
	}
	
	/// <summary>
	/// A unit counts as owned only when it has nonzero evolutionNum; otherwise only its table ID is
	/// stored, as the unsummoned selection.
	/// </summary>
	public void set_SelectUnit(Unit_IconObj _obj)
	{
		if(_obj == null)
			return;
		
		GameData.SelectedUnsummonedUnit = 0;
		GameData.SelectedUnit = UserMain.instance.get_UnitData(_obj.tableID);
		if(GameData.SelectedUnit == null || GameData.SelectedUnit.evolutionNum == 0)
		{
			GameData.SelectedUnit = null;
			GameData.SelectedUnsummonedUnit = _obj.tableID;
		}
		
		UIManager.instance.addUIMenu(UI_InfoType.SoStone_NaviWindow,null);
		
		
	}

}
