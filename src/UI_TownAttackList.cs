/*
 * Lists plunder targets from TownManager.townAttackDataList as stacked list items and starts a
 * plunder battle with the chosen one. A refresh, from the button or refreshValue, asks the server
 * for a new list and rebuilds it in the reply while the button hides for three seconds. Choosing a
 * target checks the player's rooms and PdCnt, records the opponent in TownManager, and on the
 * server's reply replaces this UI with the battle UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_TownAttackList : UIBase
{
	public TextMesh m_MyTeamAverageTitleText;
	public TextMesh m_MyTeamAverageNumText;
	
	public tk2dUIScrollableArea m_AttackListScrollArea;
	public Transform m_ContainTr;
	public tk2dUIItem m_RefreshBtn;
	
	Object m_pListObj;
	
	List<TownAttackListItem> m_TownAttackItemList = new List<TownAttackListItem>();
	float m_fItemHei = 140;
	float m_fHeiGap = 10f;
	/// <summary>
	/// Set once a plunder start succeeds so further taps are ignored; cleared on each BringIn.
	/// </summary>
	bool m_bBtnLock;
	
	List<TownAttackListItem> townAttackItemList
	{
		get { return m_TownAttackItemList; }
	}
	
	float itemHei
	{
		get { return m_fItemHei; }
	}
	
	float heiGap
	{
		get { return m_fHeiGap; }
	}
	
	public override void refreshValue()
	{
		base.refreshValue();

		RefreshBtnUI();
	}
	
	public override void BringIn()
	{
		base.BringIn();
		
		m_bBtnLock = false;
		UIManager.instance.hide_BotBtn(false);
		UIManager.instance.hide_TopUI(false);

		m_RefreshBtn.gameObject.SetActive(true);

		// Building the list and subscribing the button happen once; later showings keep the
		// existing items.
		if( m_bInit == false )
		{
			make_List();
			m_bInit = true;
			m_RefreshBtn.OnClick += RefreshBtnUI;
			
			m_MyTeamAverageTitleText.text = TextData.TownText[16];
			m_MyTeamAverageNumText.text = TownManager.instance.get_TownAverageBattlePoint().ToString();
		}
	}
	
	void remove_List()
	{
		if( townAttackItemList.Count <= 0)
			return;
		
		// Every item is released and destroyed before the clear, so a rebuild never stacks new
		// rows over old ones.
		for( int i= townAttackItemList.Count-1; i >=0; i-- )
		{
			townAttackItemList[i].Release();
			Destroy(townAttackItemList[i].gameObject);
		}
		
		townAttackItemList.Clear();
	}
	
	void make_List()
	{
		remove_List();
		for( int i = 0 ; i < TownManager.instance.townAttackDataList.Count ; i++ )
		{
			make_ListItem(i, TownManager.instance.townAttackDataList[i]);
		}
		// Each row takes its height plus a gap, plus one trailing gap: 3 targets give 3 × 150 + 10
		// = 460.
		m_AttackListScrollArea.ContentLength = TownManager.instance.townAttackDataList.Count*(itemHei+heiGap) + heiGap;
	}
	
	void make_ListItem(int _index, TownAttackData _data)
	{
		if( m_pListObj == null )
			m_pListObj = Resources.Load("UI/ListItem/TownAttackListItem" );
		
		GameObject obj = Instantiate(m_pListObj) as GameObject;
		obj.transform.parent = m_ContainTr;
		obj.transform.localPosition = get_ListPos(_index);
		TownAttackListItem listItem = obj.GetComponent<TownAttackListItem>();
		listItem.set_TownAttackItem(_data, TownAttackListDel);
		
		townAttackItemList.Add(listItem);
	}
	
	Vector3 get_ListPos(int _index)
	{
		// Row centres step down by 150 from -75: index 0 sits at -75, index 2 at -375.
		return new Vector3(0, -(_index*(itemHei+heiGap) + (itemHei+heiGap)/2), 0);
	}

	
	public override void backPopUp()
	{
		Release();
		base.backPopUp();
	}
	

	

	void Release()
	{
		for( int i = 0 ; i < townAttackItemList.Count ; i++ )
		{
			townAttackItemList[i].Release();
		}
	}
	
	void TownAttackListDel(TownAttackData _data)
	{
		if( m_bBtnLock == true )
			return;
		
		bool bChk = false;
		for( int i = 0 ; i < _data.townTypeArr.Length ; i++ )
		{
			// Slot i of the target's townTypeArr is paired with the player's own townDataList[i],
			// so townDataList needs at least as many entries; one pair with a real target town and
			// a built own room is enough.
			if( _data.townTypeArr[i] != TownType.Empty && _data.townTypeArr[i] != TownType.TownType_None && TownManager.instance.townDataList[i].bMake == true )
			{
				bChk = true;
				break;
			}
		}

		if( bChk == true )
		{
			if( UserMain.instance.checkPlayerPoint(MoneyType.PdCnt, 1) == true )
			{
				// Opponent data is reset and filled before the request so the battle UI finds it
				// in TownManager.
				TownManager.instance.townBattleUserData.init();
				TownManager.instance.townBattleUserData.set_TownBattleUser(_data.userLevel, _data.userNickName, _data.userOutLineNum, _data.userRepMonIndex);
				NetManager.instance.Send_PlunderStart(_data.userID, Receive_PlunderStart);
			}
		}
		else
		{
			// popup
			PopUpManager.instance.addAlertPopDialog(TextData.TownText[3]);
		}
	}

	void RefreshBtnUI()
	{
		NetManager.instance.Send_PlunderLst(Receive_PlunderLst);
		StartCoroutine(waitForRefresh());
	}

	/// <summary>
	/// Hides the refresh button for 3 s so repeated taps cannot flood requests.
	/// </summary>
	IEnumerator waitForRefresh()
	{
		m_RefreshBtn.gameObject.SetActive(false);
		yield return new WaitForSeconds(3f);
		m_RefreshBtn.gameObject.SetActive(true);
	}

	void Receive_PlunderStart(Dictionary<string, object> _data)
	{
		m_bBtnLock = true;
		TownManager.instance.Receive_PlunderStart(_data);
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.TownBattleUI, null);
	}
	
	void Receive_PlunderLst(Dictionary<string, object> _data)
	{
		TownManager.instance.Receive_PlunderLst(_data);
		make_List();
	}
}
