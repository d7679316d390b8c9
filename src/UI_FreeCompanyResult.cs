/*
 * Shows the result after a free-company boss: the boss, the gold earned, and up to three reward
 * lists built from resultItemDic. Pressing OK or the device back button releases the view and then
 * either moves to the next unclaimed boss or switches to AllClear.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class UI_FreeCompanyResult : UIBase
{ 
	public FreeCompanyBossInfoWindow m_BossInfoWindow;
	public Transform[] m_GetItemListTr;
	public tk2dUIItem m_GetItemBtn;
	public TextMesh m_GetGoldNumText;
	
	List<FreeCompanyGetItemListObj> m_GetItemListObj = new List<FreeCompanyGetItemListObj>();
	
	public override void backPopUp()
	{
		base.backPopUp();
	}
	
	public override void DeviceBackBtn()
	{
		base.DeviceBackBtn();
		OkBtnUI();
	}
	
	public override void BringIn()
	{
		base.BringIn();

		if (m_bInit == false)
		{
			m_bInit = true;
			m_GetItemBtn.OnClick += OkBtnUI;
		}

		int getGoldNum = FreeCompanyManager_2.instance.selectFreeCompanyData.getGoldNum;

		int monsterTypeIndex = FreeCompanyManager_2.instance.selectFreeCompanyData.monIndex / 10;
		int monsterGradeIndex = FreeCompanyManager_2.instance.selectFreeCompanyData.monGradeNum;
		
		m_BossInfoWindow.set_Unit(monsterTypeIndex, monsterGradeIndex, false);
		
		int slicingCount = 0;
		List<int> itemlevelKeys = FreeCompanyManager_2.instance.resultItemDic.Keys.ToList();
		
		// Keys are sorted in descending order, so the highest key goes in the first slot. Keys {1,
		// 3, 2, 5} give 5, 3, 2.
		itemlevelKeys.Sort();
		itemlevelKeys.Reverse();
		
		for (int i=0; i<itemlevelKeys.Count; i++)
		{
			List<GetItemData> itemData = FreeCompanyManager_2.instance.resultItemDic[itemlevelKeys[i]];
			GameObject itemListObj = Instantiate(Resources.Load("UI_RH/FreeCompanyUI/FreeCompanyGetItemListObj")) as GameObject;
			FreeCompanyGetItemListObj itemListObjCom = itemListObj.GetComponent<FreeCompanyGetItemListObj>();
			itemListObjCom.set_FreeCompanyGetItemList(itemlevelKeys[i], itemData);
			
			m_GetItemListObj.Add(itemListObjCom);
			
			// Only slots 0 to 2 receive a list.
			if (slicingCount >= 3)
			{
				break;
			}
			
			itemListObjCom.transform.parent = m_GetItemListTr[slicingCount];
			itemListObjCom.transform.localPosition = Vector3.zero;
			
			slicingCount++;
		}
		
		m_GetGoldNumText.text = getGoldNum.ToString();
	}

	void Release()
	{
		// The boss window may already have been destroyed, so it is released only when it still
		// exists.
		if (m_BossInfoWindow != null)
		{
			m_BossInfoWindow.Release();
		}
		
		for (int i=0; i<m_GetItemListObj.Count; i++)
		{
			m_GetItemListObj[i].Release();
		}
	}

	void OkBtnUI()
	{
		Release();
		UIManager.instance.release_UI();
		FreeCompanyManager_2.instance.rewardItemList.Clear();

		bool bClear = true;
		//다음 보스가 있으면 다음 보스로 처리. 없으면 전체 클리어 처리.
		for (int i=1; i<FreeCompanyManager_2.instance.freeCompanyList.Count; i++)
		{
			if (FreeCompanyManager_2.instance.freeCompanyList[i].bGetItem == false)
			{
				FreeCompanyManager_2.instance.selectFreeCompanyData = FreeCompanyManager_2.instance.freeCompanyList[i];
				FreeCompanyManager_2.instance.make_Monster();

				FreeCompanyManager_2.instance.set_FreeCompanyState(FreeCompanyState.FreeCompanyBattle);
				bClear = false;
				break;
			}
		}
		
		if (bClear == true)
		{
			FreeCompanyManager_2.instance.set_FreeCompanyState(FreeCompanyState.AllClear);
		}
	}
}
