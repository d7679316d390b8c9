/*
 * Lists this player's past ranking battles. On the first BringIn it subscribes the close button
 * and requests the history from the server. The reply is stored in RankBattle15Manager, and one
 * row is instantiated per entry with the scroll length sized to fit.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankBattle15_BattleHistory : UIBase {

	Object m_pListObj;
	
	public tk2dUIItem m_closeBtn;
	public tk2dUIScrollableArea m_scroll;
	public Transform m_ListTrans;
	
	Vector3 listStartPos;
	/// <summary>
	/// Vertical spacing per row, used both for row placement and for the scroll content length.
	/// </summary>
	float listAddY = 120;
	
	public override void BringIn() {
		base.BringIn();
		
		if(m_bInit == false) {
			m_closeBtn.OnClick += TouchCloseBtn;
			// Requested only once; later BringIn calls reuse the rows already built.
			NetManager.instance.GetRankBattle15His(reciveRankHis);
		}
		m_bInit = true;
	}
	
	void TouchCloseBtn() {
		UIManager.instance.release_UI();
	}
	
	
	
	void reciveRankHis(Dictionary< string, object> _pData) {
		RankBattle15Manager.instance.setRankBattle15His(_pData);
		
		int i =0;
		for(int j=0; j<RankBattle15Manager.instance.RankHisList.Count; j++)
		{
			makeListItem(i++, RankBattle15Manager.instance.RankHisList[j]); 
		}
		
		m_scroll.ContentLength = listAddY*RankBattle15Manager.instance.RankHisList.Count;
	}
	
	
	void makeListItem(int _nIndex, RankBattle15HisData _pData)
	{
		if(m_pListObj == null) { 
			m_pListObj = Resources.Load("UI_RH/ListItem/RankBattle15History_Obj");
		}
		
		GameObject _itemObj = Instantiate(m_pListObj) as GameObject;
		
		_itemObj.transform.parent = m_ListTrans;
		// Rows stack down from y = 185; index 2 gives 185 - 120*2 = -55.
		listStartPos.y = 185-(listAddY*_nIndex);
		_itemObj.transform.localPosition = listStartPos;
		
		_itemObj.GetComponent<RankBattle15History_Obj>().set_Battle15HisData(_pData);
	}
	
}
