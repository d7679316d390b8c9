/*
 * Shows the plunder log from TownManager.townDefenceDataList in a scroll list filtered by three
 * tabs: all, attacks or defences. List items are pooled: a rebuild reuses existing items in order,
 * creates more only when needed and hides the surplus.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_TownDefenceList : PopupControl {

	public tk2dUIScrollableArea m_DefenceListScrollArea;
	public Transform m_ContainTr;
	public tk2dUIItem m_BackBtn;
	
	public tk2dUIItem[] BtnLst;
	public tk2dSlicedSprite[] BtnImgLst;
	
	Object m_pListObj;
	
	float m_fItemHei = 120;
	float m_fHeiGap = 10f;
	
	List<TownDefenceListItem> LogObjList = new List<TownDefenceListItem>();
		
	float itemHei
	{
		get { return m_fItemHei; }
	}
	
	float heiGap
	{
		get { return m_fHeiGap; }
	}
	
	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		
		if (m_bInit == false)
		{
			m_BackBtn.OnClick += BackBtnUI;
			// Every tab click routes through Touch_TotalAtkDefBtn, which tells tabs apart by
			// comparing the item against BtnLst entries.
			for (int i = 0; i < BtnLst.Length; i++)
				BtnLst[i].OnClickUIItem += Touch_TotalAtkDefBtn;
			
			make_List(KindAtkDef.Total);
			m_bInit = true;
		}
	}
	
	void make_List(KindAtkDef _kind)
	{
		int cnt = 0;
		for( int i = 0 ; i < TownManager.instance.townDefenceDataList.Count ; i++ )
		{
			// cnt counts only matching entries, so filtered rows pack from index 0 without gaps.
			if (_kind == KindAtkDef.Total || _kind == TownManager.instance.townDefenceDataList[i].AtkFlag)
				make_ListItem(cnt++, TownManager.instance.townDefenceDataList[i]);
		}
		
		if( cnt < LogObjList.Count )
		{
			for( int i = cnt ; i < LogObjList.Count; i++ )
				LogObjList[i].gameObject.SetActive(false);
		}
		
		// 4 rows give 4 × 130 + 10 = 530; the scroll resets so a shorter filtered list is not left
		// scrolled past its end.
		m_DefenceListScrollArea.ContentLength = cnt * (itemHei + heiGap) + heiGap;
		m_DefenceListScrollArea.Value = 0;
		
		// BtnImgLst 0, 1 and 2 are the Total, Atk and Def tabs; only the active tab gets the On
		// sprite.
		BtnImgLst[0].SetSprite(_kind == KindAtkDef.Total? "CommonButton_nOn" : "CommonButton_nOff");
		BtnImgLst[1].SetSprite(_kind == KindAtkDef.Atk? "CommonButton_nOn" : "CommonButton_nOff");
		BtnImgLst[2].SetSprite(_kind == KindAtkDef.Def? "CommonButton_nOn" : "CommonButton_nOff");
	}
	
	void make_ListItem(int _index, TownDefenceData _data)
	{
		if( m_pListObj == null )
			m_pListObj = Resources.Load("UI_RH/ListItem/TownDefenceListItem" );
		
		TownDefenceListItem listItem = null;
		if (_index >= LogObjList.Count)
		{
			GameObject obj = Instantiate(m_pListObj) as GameObject;
			obj.transform.parent = m_ContainTr;
			// Position is set only at creation; a reused item already sits at the slot for its
			// index.
			obj.transform.localPosition = get_ListPos(_index);
			listItem = obj.GetComponent<TownDefenceListItem>();
			LogObjList.Add(listItem);
		}
		else
		{
			listItem = LogObjList[_index];
			listItem.gameObject.SetActive(true);
		}
		listItem.set_TownDefenceItem(_data);
	}
	
	Vector3 get_ListPos(int _index)
	{
		// Same spacing as the rows shifted down 70: index 0 centres at -135, index 1 at -265.
		return new Vector3(0, -(_index*(itemHei+heiGap) + (itemHei+heiGap)/2) - 70, 0);
	}
	
	public override void Release()
	{
		base.Release();
		
		for (int i = 0; i < LogObjList.Count; i++)
			LogObjList[i].Release();
	}
	
	void BackBtnUI()
	{
		Release();
	}
	
	void Touch_TotalAtkDefBtn(tk2dUIItem _item)
	{
		if (_item == BtnLst[0])
			make_List(KindAtkDef.Total);
		else if (_item == BtnLst[1])
			make_List(KindAtkDef.Atk);
		else if (_item == BtnLst[2])
			make_List(KindAtkDef.Def);
	}
}
