/*
 * Shows the entry screen for a selected opponent: floor, nickname with level, and battle point
 * text, plus one icon for each monster in their party. On its first BringIn it hooks up the start
 * and exit buttons and builds the icons. Later BringIns only hide the bottom buttons again. Going
 * back releases the icons, start opens the party setup menu, and exit releases the current UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ElbaEnterInfo : UIBase
{
	public TextMesh m_FloorText;
	public TextMesh m_NickNameText;
	public TextMesh m_BattlePointText;

	public Transform[] m_aMonPartyTr;

	public tk2dUIItem m_StartBtn;
	public tk2dUIItem m_OutBtn;

	List<ElbaUnitIconObj> m_aEnemyList = new List<ElbaUnitIconObj>();

	public override void BringIn ()
	{
		base.BringIn ();
		
		UIManager.instance.hide_BotBtn(true);
		
		// The guard stops click handlers from being added twice and icons from being built again
		// on later BringIns.
		if( m_bInit == false )
		{
			m_bInit = true;
			
			m_StartBtn.OnClick += StartBtnUI;
			m_OutBtn.OnClick += OutBtnUI;

			set_EnemyList();
		}
	}

	public override void backPopUp ()
	{
		base.backPopUp ();

		Release();
	}

	void Release()
	{
		for( int i =0; i < m_aEnemyList.Count; i++ )
		{
			m_aEnemyList[i].Release();
		}
	}


	void set_EnemyList()
	{
		// Fails with a cast exception if the selected data is not ElbaMonsterData.
		ElbaMonsterData tempData = (ElbaMonsterData)ElbaManager.instance.selectElbaData;

		m_FloorText.text = string.Format(TextData.ElbaText[0], tempData.floorNum);

		m_NickNameText.text = string.Format( TextData.StatInfoText[0], string.Format( TextData.StatInfoText[16], tempData.userLevel ), tempData.userNick );

		m_BattlePointText.text = string.Format( TextData.StatInfoText[0], TextData.RankBattleUIText[7], tempData.battlePoint );

		// Loads the icon prefab once and shares it across every monster.
		Object tempObj = Resources.Load("UI_RH/ListItem/ElbaUnitIconObj");

		for( int i = 0; i < tempData.monsterDataList.Count; i++ )
		{
			make_MonIcon( tempData.monsterDataList[i], i, tempObj );
		}
	}
	
	void make_MonIcon(UnitData _data, int _index, Object _tempObj)
	{		
		GameObject tempObj = Instantiate( _tempObj ) as GameObject;
		
		Transform tempTr = tempObj.transform;

		// The same index picks both the slot transform and the manager's unit data, so the monster
		// count must not be larger than m_aMonPartyTr.
		tempTr.parent = m_aMonPartyTr[_index];
		
		tempTr.localScale = Vector3.one;
		
		tempTr.localPosition = DefineClass.gUIZFrontPos;
		
		ElbaUnitIconObj elbaObj = tempObj.GetComponent<ElbaUnitIconObj>();

		elbaObj.set_ElbaClickUnitIcon(_data, ElbaManager.instance.get_MonElbaUnitData(_index), null);

		m_aEnemyList.Add( elbaObj );
	}

	void StartBtnUI()
	{
		UIManager.instance.addUIMenu( UI_InfoType.ElbaEnterSetPartyUI, null );
	}

	void OutBtnUI()
	{
		UIManager.instance.release_UI();

		UIManager.instance.BringIn_UI();
	}
}
