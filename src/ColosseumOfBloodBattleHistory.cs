/*
 * Popup listing the player's blood colosseum battle records. The first BringIn sets the title and
 * the close handler, then requests the records. The reply is stored in ColosseumOfBloodManager,
 * and one row is built per record from a prefab that is loaded once and cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColosseumOfBloodBattleHistory : UIBase {

	private	UnityEngine.Object		m_pListObj;

	public TextReSize TxtTitle;				
	public tk2dUIItem m_closeBtn;
	public tk2dUIScrollableArea m_scroll;
	public Transform	m_ListTrans;
	private	Vector3		listStartPos;
	private	float		listAddY = 120f;

	public override void BringIn()
	{
		base.BringIn();

		if( ! m_bInit )
		{
			TxtTitle.text = TextData.RankBattleUIText[9];

			m_closeBtn.OnClick += TouchCloseBtn;

			// 현재 리스트를 받기
			NetManager.instance.SendBloodsRecords( ReciveBattleHistory );
		}

		m_bInit = true;
	}

	private void TouchCloseBtn()
	{
		UIManager.instance.release_UI();
	}
	
	private void ReciveBattleHistory( Dictionary< string, object > _pData )
	{
		ColosseumOfBloodManager.instance.SetBattleHistory( _pData );

		int nCount = 0;
		for( int i=0; i<ColosseumOfBloodManager.instance.BattleHistoryList.Count; i++ )
		{
			makeListItem( nCount++, ColosseumOfBloodManager.instance.BattleHistoryList[i] );
		}


		m_scroll.ContentLength = listAddY * ColosseumOfBloodManager.instance.BattleHistoryList.Count + 10f;
	}

	private void makeListItem( int _nIndex, ColosseumBattleHistoryData _pData )
	{
		if( null == m_pListObj )
		{
			m_pListObj = UnityEngine.Resources.Load("UI_RH/ListItem/ColosseumBattleHistory_Obj");
		}
		
		GameObject tempObj = Instantiate( m_pListObj ) as GameObject;		
		tempObj.transform.parent = m_ListTrans;
		
		// Rows start at y 133 (665 * 0.2) and step down by 120, so index 2 sits at y -107; the
		// scroll length is 120 per row plus 10.
		listStartPos.y = ( 665 * 0.2f ) - listAddY * _nIndex;		
		tempObj.transform.localPosition	= listStartPos;

		// 데이터 셋팅해주기
		tempObj.GetComponent<ColosseumBattleHistory_Obj>().setData( _pData );
	}

}
