/*
 * Lets the player pick the hero for the real raid from a grid of owned units, filtered by job
 * type. On the first BringIn it builds one icon per unit with a nonzero upgradeNum, lays them out
 * sorted by power, and shows the unit whose table ID RaidManager holds as the current choice.
 * Tapping a grid icon sets m_nSelectUnitTableID and refreshes the checkmarks, and tapping the
 * selected icon clears the choice. The change button stores the ID in RaidManager and PlayerPrefs,
 * tells the server, then closes the screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class RealRaidHeroChangeUI : UIBase {
	//-------------------------
	// 선택 유닛 아이콘 위치
	public Transform m_SelectUnitIconTr;

	public tk2dUIItem m_OutBtn;
	public tk2dUIItem m_ChangeBtn;

	// 탱커 / 딜러 / 서포터 / 전체 버튼
	public tk2dUIItem[] m_aTypeBtn;
	/// <summary>
	/// The background and label arrays run parallel to m_aTypeBtn: index i in each belongs to the
	/// same button.
	/// </summary>
	public tk2dSlicedSprite[] m_aSp_TypeBtn;
	public tk2dSprite[] m_aSP_TypeText;

	// 스크롤
	public tk2dUIScrollableArea m_Scroll;
	public Transform m_List;

	// 유닛 아이콘
	public GameObject m_UnitIconPrefab;
	//-------------------------
	private float START_X = -240;
	private float START_Y = 165.0f;
	private float TERM = 119.0f;

	/// <summary>
	/// Icon for the current choice, created on demand and released when the choice is cleared.
	/// </summary>
	private Unit_IconObj m_SelectUnitIcon;

	private List<Unit_IconObj> m_aUnitList = new List<Unit_IconObj>();

	// 현재 보고 있는 유닛의 타입
	private JobType m_CurrentType;

	// 선택한 유닛의 TableData 인덱스
	private int m_nSelectUnitTableID;
	//-------------------------
	public override void BringIn()
	{
		base.BringIn();

		if (m_bInit == false)
		{
			m_bInit = true;

			m_OutBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			m_ChangeBtn.OnClick += click_ChangeBtn;
			for (int i = 0; i < m_aTypeBtn.Length; ++i)
			{
				m_aTypeBtn[i].OnClickUIItem += click_TypeBtn;
			}

			// 초기화
			m_CurrentType = JobType.Max;
			// set_UnitList sorts once, and set_TypeBtn highlights the filter and sorts again.
			set_UnitList();
			set_TypeBtn();

			load_RealRaidUnitData();
			set_SelectRealRaidUnitIcon();
		}
	}

	public override void backPopUp()
	{
		base.backPopUp();

		Release();
	}
	//--------------------------
	//--------------------------
	private void Save_RealRaidUnit()
	{
		// Data 저장
		RaidManager.instance.RaidUnitTableID = m_nSelectUnitTableID;
		// Stored under UserMain's SaveRealRaidName key, which RealRaidMainUI reads back into
		// RaidManager when it opens.
		PlayerPrefs.SetInt( UserMain.instance.SaveRealRaidName, m_nSelectUnitTableID);

		NetSockets.instance.SendHeroChange();
	}
	//--------------------------
	//--------------------------
	private void Release()
	{
		if (null != m_SelectUnitIcon)
			m_SelectUnitIcon.Release();

		for (int i = 0; i < m_aUnitList.Count; ++i)
		{
			m_aUnitList[i].Release();
		}
	}
	//--------------------------
	//--------------------------
	private void set_UnitList()
	{
		// 각 미리 만들어진 유닛 데이터
		Dictionary<int, UnitData>.Enumerator pEnumData = UserMain.instance.get_UnitDataDic.GetEnumerator();
		while (pEnumData.MoveNext())
		{
			if (pEnumData.Current.Value != null)
			{
				// Units with upgradeNum 0 get no icon.
				if (pEnumData.Current.Value.upgradeNum != 0)
					make_UnitIcon( pEnumData.Current.Value );
			}
		}
		sort_UnitList();
	}
	//--------------------------
	private void make_UnitIcon(UnitData _data)
	{
		GameObject pObj = Instantiate(m_UnitIconPrefab) as GameObject;
		Transform pTr = pObj.transform;
		pTr.parent = m_List;
		pTr.localScale = Vector3.one;

		Unit_IconObj pUnitObj = pObj.GetComponent<Unit_IconObj>();
		pUnitObj.set_UnitData( _data, Select_UnitDel );
		m_aUnitList.Add( pUnitObj );
	}
	
	private void Select_UnitDel(Unit_IconObj _obj)
	{
		if (null == _obj) return;

		_obj.set_CheckSelect( true );
		// 데이터처리
		m_nSelectUnitTableID = _obj.tableID;
		set_SelectRealRaidUnitIcon();
	}

	private void sort_UnitList()
	{
		// Every icon is first hidden and moved to x -500, so icons that fail the filter stay out
		// of view.
		for (int i = m_aUnitList.Count - 1; i >= 0; --i)
		{
			m_aUnitList[i].transform.localPosition = new Vector3(-500.0f, 0.0f, 0.0f);
			m_aUnitList[i].gameObject.SetActive( false );
		}
		m_aUnitList.Sort( new UnitIconCompare( SortType.Power ) );

		int nWidth = 0;
		int nLine = 0;
		for (int i = 0; i < m_aUnitList.Count; ++i)
		{
			// Five icons fit in a row, so the sixth matching icon wraps to the next line.
			if (m_aUnitList[i].m_Data.unitTableData.jobType == m_CurrentType || m_CurrentType == JobType.Max)
			{
				if (nWidth >= 5)
				{
					nWidth = 0;
					++nLine;
				}

				m_aUnitList[i].transform.localPosition = get_Position(nWidth++, nLine);
				m_aUnitList[i].gameObject.SetActive( true );
			}
		}
		// Each row adds 0.8 * TERM of content, plus a fixed 15; two rows give 2 * 95.2 + 15 =
		// 205.4.
		m_Scroll.ContentLength = ((nLine + 1) * (TERM * 0.8f)) + 15.0f;
	}

	private Vector3 get_Position(int _wid, int _line)
	{
		float fPosX = START_X + (_wid * TERM);
		float fPosY = START_Y - (_line * TERM);
		return new Vector3(fPosX, fPosY, -10.0f);
	}

	private void set_TypeBtn()
	{
		bool bOn = false;
		string spKey = null;
		string highKey = null;
		for (int i = 0; i < m_aTypeBtn.Length; ++i)
		{
			// Button i is highlighted when i equals the numeric value of the current type.
			bOn = (i == (int)m_CurrentType);
			highKey = bOn ? TextData.CommonButton_nOn : TextData.CommonButton_nOff;
			spKey = TextData.getSpriteName( TextData.ButtonText_JobTypeOn, i );

			m_aSp_TypeBtn[i].SetSprite( highKey );
			m_aSP_TypeText[i].SetSprite( spKey );
		}

		sort_UnitList();
	}

	private void click_TypeBtn(tk2dUIItem _typeBtn)
	{
		JobType eType = JobType.Max;

		if( _typeBtn == m_aTypeBtn[0] ) eType = JobType.Tanker;
		else if( _typeBtn == m_aTypeBtn[1] ) eType = JobType.Dealer;
		else if( _typeBtn == m_aTypeBtn[2] ) eType = JobType.Supporter;
		else if( _typeBtn == m_aTypeBtn[3] ) eType = JobType.Max;

		// Tapping the filter that is already active does nothing.
		if( eType == m_CurrentType ) return;

		m_CurrentType = eType;
		set_TypeBtn();
	}

	private void click_ChangeBtn()
	{
		Save_RealRaidUnit();
		UIManager.instance.TouchBackUIBtn();
	}

	//--------------------------------
	// 선택된 유닛 아이콘 처리
	private void make_SelectUnitIcon(UnitData _data, Transform _tr)
	{
		GameObject pObj = Instantiate(m_UnitIconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		Unit_IconObj pUnitIconObj = pObj.GetComponent<Unit_IconObj>();
		pUnitIconObj.transform.parent = _tr;
		pUnitIconObj.transform.localScale = Vector3.one;
		pUnitIconObj.set_UnitData( _data, set_OutPartyUnit );
	}

	private void set_OutPartyUnit()		// 아이콘을 비워줌
	{
		// 데이터처리
		m_nSelectUnitTableID = 0;
		set_SelectRealRaidUnitIcon();
	}

	private void load_RealRaidUnitData()
	{
		m_nSelectUnitTableID = RaidManager.instance.RaidUnitTableID;
	}

	private void set_SelectRealRaidUnitIcon()
	{
		if( 0 == m_nSelectUnitTableID)
		{
			if( null != m_SelectUnitIcon )
			{
				m_SelectUnitIcon.Release();
				Destroy(m_SelectUnitIcon);
				m_SelectUnitIcon = null;
			}
		}
		else
		{
			if( null != m_SelectUnitIcon )
			{
				m_SelectUnitIcon.Release();
				// An existing selected icon is reused and refilled with the new unit's data.
				m_SelectUnitIcon.set_UnitData( UserMain.instance.get_UnitData( m_nSelectUnitTableID) );
			}
			else
			{
				GameObject pUnitIcon = Instantiate(m_UnitIconPrefab) as GameObject;
				pUnitIcon.transform.parent = m_SelectUnitIconTr;
				pUnitIcon.transform.localPosition = Vector3.zero;
				pUnitIcon.transform.localScale = Vector3.one;
				m_SelectUnitIcon = pUnitIcon.GetComponent<Unit_IconObj>();
				m_SelectUnitIcon.set_UnitData( UserMain.instance.get_UnitData( m_nSelectUnitTableID ) );
			}
		}

		for (int i = 0; i < m_aUnitList.Count; ++i)
		{
			if (null == m_aUnitList[i] )
				continue;

			// Every list icon's check state is recomputed, so selecting one unit unchecks the one
			// selected before.
			m_aUnitList[i].set_CheckSelect( m_aUnitList[i].tableID == m_nSelectUnitTableID);
		}
	}
}
