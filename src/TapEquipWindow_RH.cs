/*
 * Lists tap special skill slots, one per entry in the tap limit skill table, and tracks which slot
 * is selected. set_TapEquipWindow builds the rows and finds the starting selection,
 * updateSlotListItem redraws them, and a row tap comes back through TapChangeDel, which moves the
 * highlight and reports the skill to the caller's delegate.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapEquipWindow_RH : MonoBehaviour
{
	public tk2dSlicedSprite	m_titleBack;
	public tk2dSlicedSprite	m_tapChangeBack;
	public TextReSize		m_TapTitleText;
	public tk2dUIItem		m_TapChangeBtn;
	
	public	tk2dUIScrollableArea m_scrollList;
	public	Transform			m_TapObjTrs;
	
	/// <summary>
	/// This is a row index in m_TapSlotObjList, not a table key.
	/// </summary>
	int						m_nSelectSlotIndex;
	
	UnityEngine.Object		m_TapSlotObj;
	
	List<TapSlotObj_RH>		m_TapSlotObjList = new List<TapSlotObj_RH>();
	
	Delegate_Int			m_SelectSlotDel;

	public void Start()
	{
		m_TapChangeBtn.OnClick += TapSetBtnUI;
	}
	
	public void set_TapEquipWindow(bool _bElitStg, int _selectTapIdx,  Delegate_Int _selectSlotDel)
	{

		m_TapTitleText.text = TextData.StageUIText[59];

		m_SelectSlotDel = _selectSlotDel;
		
		m_titleBack.SetSprite( TextData.getSpriteName( TextData.CommonBG,  _bElitStg ? 38 : 41 ));
		m_tapChangeBack.SetSprite( _bElitStg ? TextData.CommonButton_eOn : TextData.CommonButton_nOn );
		
		// The slot prefab is loaded only once and kept for later calls.
		if(m_TapSlotObj == null)
		{
			m_TapSlotObj = Resources.Load("UI_RH/TapUI/TapSlotObj_RH");
		}
		
		int i = 0;
		Vector3 _tvec3 =  new Vector3(0, 75.0f, 0);
		
		foreach( KeyValuePair<int, TapSpSkillTableData> kvp in TableDataManager.instance.Dic_TapLimitSkTableData)
		{
			GameObject _obj = Instantiate( m_TapSlotObj ) as GameObject;
			_obj.transform.parent = m_TapObjTrs;
			_obj.transform.localPosition = _tvec3;
			
			TapSlotObj_RH scp = _obj.GetComponent<TapSlotObj_RH>();
			scp.set_TapSlotObj( i, kvp.Value, TapChangeDel );

			// If no key matches _selectTapIdx, the selection stays at its previous value, which is
			// 0 at first.
			if( kvp.Key == _selectTapIdx )
			{
				m_nSelectSlotIndex = i;
			}

			// Rows are 75 units apart, starting at y 75 and then 0, -75 and so on.
			_tvec3.y -= 75.0f;

			// Each row's button is registered with the tutorial under id 31 plus its position in
			// the list.
			TutoManager.instance.BtnAdd(31 + m_TapSlotObjList.Count, scp.m_SlotBtn.gameObject );
			
			m_TapSlotObjList.Add(scp);
			i++;
		}
		
		// For example, 4 rows give a scroll length of 300.
		m_scrollList.ContentLength = i * 75.0f;
	}

	public void updateSlotListItem()
	{
		for(int i = 0; i< m_TapSlotObjList.Count; i++)
		{
			m_TapSlotObjList[i].update_TapSlotObj();
			m_TapSlotObjList[i].set_Select( i == m_nSelectSlotIndex );
		}
	}
	
	void TapSetBtnUI()
	{
		UIManager.instance.Dismiss_AllUI();
		UIManager.instance.addUIMenu( UI_InfoType.TapMainUI , null );
	}
	
	/// <summary>
	/// _index is the row index given in set_TapSlotObj. The highlight is redrawn only when the
	/// selection changes, but the row's tapSkIDX is sent to the delegate on every tap.
	/// </summary>
	void TapChangeDel(int _index)
	{
		if( m_nSelectSlotIndex != _index )
		{
			m_nSelectSlotIndex = _index;
			for(int i = 0; i< m_TapSlotObjList.Count; i++)
			{
				m_TapSlotObjList[i].set_Select( i == _index );
			}
		}
		
		m_SelectSlotDel(m_TapSlotObjList[_index].tapSkIDX );
	}
}
