/*
 * Sets up one room of the town battle view from a TownBattleData, filling in its title, icon and
 * battle points. If the team level is below the table's limit the room is shown locked; otherwise
 * its backdrop is chosen by town type. It then hands the enemy units and the player's heroes for
 * that town to TownBattleUnitCon. That controller runs the battle and reports the room state and
 * load status.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownBattleRoomObj : MonoBehaviour 
{
	public TownBattleUnitCon					m_TownBattleUnitCon;

	public Transform							m_CenterTr;

	public GameObject							m_TitleTextImg;
	public tk2dSprite							m_RoomBackImg;
	public GameObject							m_LockObj;
	public TextMesh								m_LockLevelText;

	public TextMesh								m_EnemyBattlePointText;
	public TextMesh								m_MyBattlePointText;

	private TownBattleData						m_TownBattleData;

	public TextLabel							CenterTitleText;
	public tk2dSprite							MakeIconImg;
	//----------------------------------------------
	public TownBattleData townBattleData{ get{ return m_TownBattleData; } }
	public bool bLoadCom { get { return m_TownBattleUnitCon.bLoadCom; } }
	
	
	//----------------------------------------------
	public void set_TownBattleRoom(TownBattleData _townBattleData)
	{
		m_TownBattleData = _townBattleData;

		CenterTitleText.text = TextData.FormatText(TextData.TownText[17], _townBattleData.townIndex);
		MakeIconImg.SetSprite(TownManager.get_TownTitleImgIconName(_townBattleData.townType));

		// The limit row is looked up with the town index cast to TownType and the team level from
		// townBattleUserData.
		TownLimitTableData a_limitTableData = TableDataManager.instance.get_TownLimitTableData((TownType)townBattleData.townIndex,
		                                            TownManager.instance.townBattleUserData.userTeamLevel);

		m_EnemyBattlePointText.text = townBattleData.enemyBattlePoint.ToString();
		m_MyBattlePointText.text = TownManager.instance.get_TownBattlePointForIndex(townBattleData.townIndex).ToString();

		// A required level above the team level locks the room and shows that level; otherwise
		// Mercenary and Empty get a plain backdrop and the mine types also show the title image;
		// other types change neither.
		if(a_limitTableData.userLevel > TownManager.instance.townBattleUserData.userTeamLevel)
		{
			set_LockRoom(a_limitTableData.userLevel);
		}
		else
		{
			switch(townBattleData.townType)
			{
				case TownType.Mercenary:
				case TownType.Empty:
					set_EmptyRoom();
					break;
				case TownType.GoldMine:
				case TownType.ExpMine:
				case TownType.EquipEnchantMine:
					set_Room(townBattleData.townType);
					break;
			}
		}
		//-------------------------------------------------

		TownData a_UserTownData = TownManager.instance.get_UserTownData(townBattleData.townIndex);
		List<UnitData> a_CenterMonTownData = new List<UnitData>();

		// Hero ids of 0 are skipped, e.g. heroList {12, 0, 7} gives two units.
		for(int i = 0 ; i < a_UserTownData.heroList.Count ; i++)
		{
			if(a_UserTownData.heroList[i] != 0)
			{
				a_CenterMonTownData.Add(UserMain.instance.get_UnitData(a_UserTownData.heroList[i]));
			}
		}
		
		m_TownBattleUnitCon.set_TownUnit(townBattleData.monList, a_CenterMonTownData, m_CenterTr);
	}


	public void Release()
	{
		m_TownBattleUnitCon.Release();
	}


	public void set_BattleData(float _startDelay)
	{
		// Uses the stored room data, so set_TownBattleRoom must have run first.
		m_TownBattleUnitCon.set_BattleData(_startDelay, townBattleData.townResult, townBattleData);
	}

	public TownBattleRoomState get_TownBattleRoomState()
	{
		return m_TownBattleUnitCon.state;
	}

	public void set_NoneBattle()
	{
		m_TownBattleUnitCon.set_NoneBattle();
	}


	//---------------------------------------------
	void set_LockRoom(int _limitLevel)
	{
		// The lock view swaps the backdrop and hides the title image.
		m_RoomBackImg.SetSprite(TownManager.get_TownLockImg());
		m_TitleTextImg.SetActive(false);
		m_LockObj.SetActive(true);
		m_LockLevelText.text = _limitLevel.ToString();
	}

	void set_EmptyRoom()
	{
		m_RoomBackImg.SetSprite(TownManager.get_TownRoomBackImgName(townBattleData.townType));
		m_TitleTextImg.SetActive(false);
		m_LockObj.SetActive(false);
	}

	void set_Room(TownType _type)
	{
		m_RoomBackImg.SetSprite(TownManager.get_TownRoomBackImgName(townBattleData.townType));
		m_TitleTextImg.SetActive(true);
		m_LockObj.SetActive(false);
	}
}
