/*
 * Lists plunder targets as rows under m_ContainTr, built from TownManager.townAttackDataList and
 * rebuilt after each refresh reply. Tapping a row first checks that the target has a town type in
 * a slot the player has built, and that the player can pay 1 PdCnt. If both pass, it stores the
 * opponent in townBattleUserData and sends a plunder start. The reply locks the popup and switches
 * to the town battle UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TownAtkLstPopup : PopupControl 
{
	public TextMesh									m_MyTeamAverageNumText;

	public tk2dUIScrollableArea						m_AttackListScrollArea;
	public Transform								m_ContainTr;

	public tk2dUIItem								m_RefreshBtn;



	public tk2dUIItem								m_OutBtn;

	private Object									m_pListObj;
	private List<TownAttackListItem>				m_TownAttackItemList = new List<TownAttackListItem>();
	private float									m_fItemHei = 121f;
	private float									m_fHeiGap = 10f;
	/// <summary>
	/// Set by the plunder start reply so later row taps are ignored; cleared each time the popup
	/// opens.
	/// </summary>
	private bool									m_bBtnLock;

	//========================================================
	List<TownAttackListItem> townAttackItemList{get{ return m_TownAttackItemList; } }
	float itemHei{get{ return m_fItemHei; } }
	float heiGap{get{ return m_fHeiGap; } }


	//========================================================
	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_bBtnLock = false;
		m_RefreshBtn.gameObject.SetActive(true);

		// The list and button handlers are set up only on the first open, so handlers are not
		// added twice.
		if( !m_bInit ) {
			make_List();
			m_bInit = true;
			m_RefreshBtn.OnClick += RefreshBtnUI;
			m_OutBtn.OnClick += TouchOutBtn;			

			m_MyTeamAverageNumText.text = TownManager.instance.get_TownAverageBattlePoint().ToString();
		}
	}

	void remove_List()
	{
		if(townAttackItemList.Count <= 0 )
		{
			return;
		}
		// Each row's icon asset is released before its object is destroyed, walking from the end.
		for(int i = townAttackItemList.Count-1 ; i >= 0 ; i--)
		{
			townAttackItemList[i].Release();
			Destroy(townAttackItemList[i].gameObject);
		}
		townAttackItemList.Clear();
	}



	void make_List()
	{
		remove_List();

		for(int i = 0 ; i < TownManager.instance.townAttackDataList.Count ; i++)
		{
			make_ListItem(i, TownManager.instance.townAttackDataList[i]);
		}
		
		// Covers each row plus its gap and one extra gap, e.g. 3 rows give 3 * 131 + 10 = 403.
		m_AttackListScrollArea.ContentLength = TownManager.instance.townAttackDataList.Count * (itemHei+heiGap) + heiGap;
	}



	void make_ListItem(int _index, TownAttackData _data)
	{
		if(m_pListObj == null)
		{
			// The prefab is loaded once and reused for later rows.
			m_pListObj = Resources.Load("UI_RH/ListItem/TownAttackListItem");
		}

		GameObject a_tempObj = Instantiate(m_pListObj) as GameObject;
		a_tempObj.transform.parent = m_ContainTr;
		a_tempObj.transform.localPosition = get_ListPos(_index);

		TownAttackListItem a_tempList = a_tempObj.GetComponent<TownAttackListItem>();
		a_tempList.set_TownAttackItem(_data, this.TownAttackListDel);
		townAttackItemList.Add(a_tempList);
	}



	Vector3 get_ListPos(int _index)
	{
		// Rows step down 131 units and are placed by their centre: index 0 sits at y -65.5 and
		// index 2 at -327.5.
		return new Vector3(0f , -(_index * (itemHei+heiGap) + (itemHei+heiGap)/2f) , 0f);
	}



	public override void Release()
	{
		base.Release(); 
		// Only releases row assets; the row objects remain until make_List rebuilds.
		for(int i = 0 ; i < townAttackItemList.Count ; i++)
		{
			townAttackItemList[i].Release();
		}
	}



	void TownAttackListDel(TownAttackData _data)
	{
		if(m_bBtnLock)
			return;

		//----------------------------------
		// 마을정보 체크
		bool a_bCheck = false;
		// Slot i of the target is checked against the player's own town i, so townDataList needs
		// at least as many entries as townTypeArr.
		for(int i =0 ; i < _data.townTypeArr.Length ; i++)
		{
			if(_data.townTypeArr[i] != TownType.Empty 
				&&_data.townTypeArr[i] != 0 
				&& TownManager.instance.townDataList[i].bMake)
			{
				a_bCheck = true;
				break;
			}
		}
		if(a_bCheck)
		{
			// Without enough PdCnt no request is sent from here.
			if(UserMain.instance.checkPlayerPoint(MoneyType.PdCnt, 1))
			{
				TownManager.instance.townBattleUserData.init();
				TownManager.instance.townBattleUserData.set_TownBattleUser(_data.userLevel,  
					_data.userNickName, _data.userOutLineNum, _data.userRepMonIndex);
				NetManager.instance.Send_PlunderStart(_data.userID, Receive_PlunderStart);
			}
		}
		else
		{
			PopUpManager.instance.addAlertPopDialog(TextData.TownText[3]);
		}

	}


	void RefreshBtnUI()
	{
		NetManager.instance.Send_PlunderLst(Receive_PlunderLst);
		// Hides the refresh button for 3 seconds so it cannot be tapped again meanwhile.
		StartCoroutine(waitForRefresh());
	}

	void TouchOutBtn()
	{
		Release();
	}


	IEnumerator waitForRefresh()
	{
		m_RefreshBtn.gameObject.SetActive(false);
		yield return new WaitForSeconds(3f);
		m_RefreshBtn.gameObject.SetActive(true);
	}

	//---------------------------------
	// 네트워크!!!!!!!!!!!!!
	void Receive_PlunderStart(Dictionary<string, object> _data)
	{
		m_bBtnLock = true;
		TownManager.instance.Receive_PlunderStart(_data);
		Release();
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.TownBattleUI, null);
	}

	void Receive_PlunderLst(Dictionary<string, object> _data)
	{
		SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
		TownManager.instance.Receive_PlunderLst(_data);
		make_List();
	}


}
