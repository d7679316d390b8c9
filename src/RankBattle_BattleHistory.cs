/*
 * Shows the rank battle history. The first BringIn hooks up the close button and requests the
 * history from the server. The callback stores the history in RankBattleManager and adds one row
 * per entry, 120 units apart starting at y 185. The row prefab is loaded once and cached in
 * m_pListObj.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankBattle_BattleHistory : UIBase
{
	private UnityEngine.Object m_pListObj = null ;
	public tk2dUIItem m_closeBtn ;
	public tk2dUIScrollableArea m_scroll ;
	public Transform m_ListTrans ;
	private Vector3 listStartPos = Vector3.zero ;
	private float listAddY = 120.0f ;

	public override void BringIn()
	{
		base.BringIn();
		if(m_bInit == false)
		{
			m_closeBtn.OnClick += TouchCloseBtn ;
			NetManager.instance.GetRankHis(reciveRankHis) ;
		}
		// Set after the request so it is only sent on the first BringIn.
		m_bInit = true ;
	}

	private void TouchCloseBtn()
	{
		UIManager.instance.release_UI() ;
	}

	private void reciveRankHis(Dictionary<string , object> _pData) {
		RankBattleManager.instance.setRankHis(_pData) ;
		int index = 0 ;
		for(int i = 0 ; i < RankBattleManager.instance.RankHisList.Count ; i++)
		{
			makeListItem(index++ , RankBattleManager.instance.RankHisList[i]) ;
		}
		// The content length comes from the stored list's count, which equals the number of rows
		// just made.
		m_scroll.ContentLength = listAddY * RankBattleManager.instance.RankHisList.Count ;
	}

	private void makeListItem(int _nIndex , RankHisData _pData)
	{
		if(m_pListObj == null)
			m_pListObj = Resources.Load("UI_RH/ListItem/RankBattleHistory_Obj") ;
		
		GameObject obj = GameObject.Instantiate(m_pListObj) as GameObject ;
		obj.transform.parent = m_ListTrans ;
		// Index 2 gives y = 185 - 240 = -55.
		listStartPos.y = 185.0f - listAddY*(float)_nIndex ;
		obj.transform.localPosition = listStartPos ;
		RankBattleHistory_Obj script = obj.GetComponent<RankBattleHistory_Obj>() ;
		script.setData(_pData) ;
	}
}
