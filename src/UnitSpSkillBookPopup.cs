/*
 * Lists every skill table entry whose idx is above 50000 as a vertical scroll list. The list is
 * built once and reused until Release empties it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitSpSkillBookPopup : PopupControl
{
	public tk2dUIScrollableArea m_scrollList;
	public Transform m_ListTr;
	public tk2dUIItem m_OutBtn;
	
	public GameObject m_listObj;

	List< UnitSpSkillBookListItem > m_SkillList = new List< UnitSpSkillBookListItem >( );

	public TextMesh m_title;

	Vector3 listPos;
	float START_Y = 160f;
	int	ListHei = 155;

    public override void initPopUp( PopupData _popupData )
    {
        m_OutBtn.OnClick += TouchOkButton;

		m_title.text = TextData.UnitUIText[ 45 ];
		
		setList();
    }

    public override void Release()
	{
        base.Release();

		for( int i = 0; i < m_SkillList.Count; i++ )
			m_SkillList[ i ].Release();
		
		m_SkillList.Clear();
	}

	void setList( )
	{
		if( m_SkillList.Count == 0 )
			makePartyList( );

		// Content length is 155 per row, and the scroll returns to the top each time.
		m_scrollList.ContentLength	 = (ListHei * m_SkillList.Count);
        m_scrollList.Value			 = 0f;
	}

	void makePartyList( )
	{
		int		listIdx		= 0;
		listPos				= Vector3.zero;

		foreach( KeyValuePair< int, SkillTableData> data in TableDataManager.instance.Dic_SkillTable )
		{
			// Only skill IDs above 50000 are listed, in the dictionary's enumeration order.
			if( data.Value.idx > 50000 )
				makeListItem( listIdx++, data.Value );
		}
	}

	void makeListItem( int _nNum, SkillTableData _pData )
	{
		 // Rows go down from y 160 in steps of 155; row 2 lands at -150.
		 listPos.y		= START_Y - ( ListHei * _nNum );
		 
		 GameObject obj		= Instantiate( m_listObj ) as GameObject;
		 obj.transform.parent			= m_ListTr;
		 obj.transform.localPosition	= listPos;
		 obj.transform.localScale       = Vector3.one;
		 
		 UnitSpSkillBookListItem temp	= obj.GetComponent< UnitSpSkillBookListItem >( );
		 
		 temp.setData( _pData );
		 m_SkillList.Add( temp );
	}
}
