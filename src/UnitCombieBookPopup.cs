/*
 * Shows the party combination book in two tabs, one for two-unit combos and one for three-unit
 * combos. Each tab's list is built the first time it is shown, under its own container. Switching
 * tabs swaps the scroll area's content container and length and restores that tab's remembered
 * scroll position. Release frees both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitCombieBookPopup : PopupControl
{
	public tk2dUIScrollableArea m_scrollList;
	public Transform m_2PartyTr;
	public Transform m_3PartyTr;

	public tk2dSlicedSprite[] m_PartyBack;

	public tk2dUIItem m_OutBtn;
	public tk2dUIItem m_2PartyBtn;
	public tk2dUIItem m_3PartyBtn;

	public GameObject m_listObj;

	/// <summary>
	/// False selects the two-unit tab, which is the one shown first.
	/// </summary>
	bool m_b3PartyMode;

	List<UnitCombieListItem> m_selectList;
	List<UnitCombieListItem> m_2PartyList = new List<UnitCombieListItem>();
	List<UnitCombieListItem> m_3PartyList = new List<UnitCombieListItem>();
	Vector3 listPos;

	float START_Y = 160;
	int ListHei = 155;

	/// <summary>
	/// Scroll value saved for each tab, captured when leaving it.
	/// </summary>
	float m_2PartyListValue;
	float m_3PartyListValue;
	Vector3 listScale = new Vector3(0.9f,0.9f,1);

	public override void initPopUp(PopupData _popupData)
	{
		m_OutBtn.OnClick += TouchOkButton;
		m_2PartyBtn.OnClickUIItem += TouchPartyBtn;
		m_3PartyBtn.OnClickUIItem += TouchPartyBtn;

		setToggleList();
	}

	public override void Release ()
	{
		base.Release ();
		int i=0;
		for(;i<m_3PartyList.Count;i++)
		{
			m_3PartyList[i].Release();
		}
		for(i=0;i<m_2PartyList.Count;i++)
		{
			m_2PartyList[i].Release();
		}
		m_3PartyList.Clear();
		m_2PartyList.Clear();

	}


	private void TouchPartyBtn(tk2dUIItem _item)
	{
		// Taps on the tab that is already active are ignored, so the scroll value is not
		// overwritten.
		if(m_b3PartyMode!=(_item==m_3PartyBtn))
		{
			m_b3PartyMode = (_item==m_3PartyBtn);

			setToggleList();
		}
	}

	private void setToggleList()
	{
		m_PartyBack[0].SetSprite(m_b3PartyMode?TextData.CommonButton_nOff:TextData.CommonButton_nOn);
		m_PartyBack[1].SetSprite(m_b3PartyMode?TextData.CommonButton_nOn:TextData.CommonButton_nOff);

		// This runs after the flag flips, so the value read here belongs to the tab being left.
		if(m_b3PartyMode)
		{
			m_2PartyListValue = m_scrollList.Value;
		}
		else
		{
			m_3PartyListValue = m_scrollList.Value;
		}

		m_3PartyTr.gameObject.SetActive(m_b3PartyMode);
		m_2PartyTr.gameObject.SetActive(!m_b3PartyMode);  

		m_selectList = m_b3PartyMode?m_3PartyList:m_2PartyList;
		// Lists are built only when empty, so a tab with no matching rows tries again on each
		// visit.
		if(m_selectList.Count==0)
			makePartyList();

		m_scrollList.contentContainer = m_b3PartyMode?m_3PartyTr.gameObject:m_2PartyTr.gameObject;
		m_scrollList.ContentLength = ListHei * m_selectList.Count;  

		m_scrollList.Value=(m_b3PartyMode?m_3PartyListValue:m_2PartyListValue);
	}

	private void makePartyList()
	{
		int nCount = 0;
		listPos = Vector3.zero;
		Dictionary<int, PartyCombieTableData>.Enumerator iter = TableDataManager.instance.Dic_PartyCombieTableData.GetEnumerator();

		while (iter.MoveNext())
		{
			// A zero third unit marks a two-unit combo. Rows are kept only for the current mode,
			// and nCount counts only the rows kept.
			if(iter.Current.Value.aCombieUnit[2]==0)
			{
				if(!m_b3PartyMode)
					makeListItem(nCount++,iter.Current.Value);
			}
			else if(m_b3PartyMode)
				makeListItem(nCount++,iter.Current.Value);
		}
	}

	private void makeListItem(int _nNum,PartyCombieTableData _pData)
	{
		// Rows go down 155 each from y 160, so row 0 sits at 160 and row 2 at -150.
		listPos.y = START_Y - ListHei*_nNum;

		GameObject obj = Instantiate(m_listObj) as GameObject;
		obj.transform.parent = m_b3PartyMode?m_3PartyTr:m_2PartyTr;
		obj.transform.localPosition = listPos;
		obj.transform.localScale = listScale;

		UnitCombieListItem listItem = obj.GetComponent<UnitCombieListItem>();
		listItem.setCombieBookData(_pData);

		// setToggleList points m_selectList at the current tab's list before building, so rows
		// land in the right tab.
		m_selectList.Add(listItem);
	}
}
