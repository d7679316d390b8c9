/*
 * Drives one dungeon-entry button that sits in the 3D lobby map. setBtn pins it to an anchor
 * object's first child, turns it to the main camera's rotation and sets its title sprite. Update
 * keeps snapping it back to that spot for about one second after each setBtn or updateBtn call.
 * updateBtn takes a lock level, where 0 means unlocked, and uses it to set the lock label,
 * background, title tint and effect object. It then refreshes the alarm icon and the event icon,
 * and each check branches on the map type stored by setBtn.
 */
using UnityEngine;
using System.Collections.Generic;

public class Dungeon_UIBtn : MonoBehaviour {

	public tk2dSprite m_backSprite;
	public tk2dSprite m_titleText;
	public GameObject m_pLockObj;
	public tk2dTextMesh m_lockLvText;

	GameObject m_obj;
	Transform m_Trans;
	Vector3 m_pos;

	GameObject m_pEffObj;

	/// <summary>
	/// EventIcon is null-checked before use, but AlramIcon is used directly in Check_AlramIcon.
	/// </summary>
	public GameObject AlramIcon;
	public GameObject EventIcon;

	/// <summary>
	/// Set by setBtn and read by updateBtn and both icon checks, so setBtn must run before either
	/// of them.
	/// </summary>
	DungeonMapType type;

	/// <summary>
	/// Seconds since the last setBtn or updateBtn; Update corrects the position only while this is
	/// below 1.0.
	/// </summary>
	float m_nCheckTime = 0.0f;

	/// <summary>
	/// _pObj is the map anchor; its first child gives the position and scale. A null anchor is only
	/// logged, leaving m_obj and the position unchanged, but the title sprite is still set below.
	/// </summary>
	public void setBtn(Transform _pObj, GameObject effObj, DungeonMapType _type)
	{
		type = _type;

		m_Trans = transform;

		m_pEffObj = effObj;

		if(_pObj == null)
		{
			UnityEngine.Debug.LogError("_pObj is NULL : " + gameObject.name + " => " + _type);
		}
		else
		{
			Transform pTrans = _pObj.GetChild(0);
			if(pTrans == null)
			{
				UnityEngine.Debug.LogError("SetBtn Error Lobby Object : " + gameObject.name + " => " + _type);
			}
			else
			{
				m_pos = pTrans.position;
				// The child's world (lossy) scale becomes this button's local scale.
				m_Trans.localScale = pTrans.lossyScale;
				m_Trans.position = m_pos;
				// Copying the camera's rotation makes the flat button face the same way as the
				// camera.
				m_Trans.rotation = CameraManager.instance.mainCameraRot;
			}
			
			// The anchor itself, not its child, is what UIObj returns and what touched objects are
			// compared against.
			m_obj = _pObj.gameObject;
		}

		// The title sprite is looked up by the map type's integer value.
		m_titleText.SetSprite(TextData.getSpriteName(TextData.DungeonMain, (int)_type));

		// Restarting the timer lets Update re-pin the button for another second.
		m_nCheckTime = 0.0f;
	}

	/// <summary>
	/// Runs only while m_nCheckTime &lt; 1. If anything has moved the transform away from m_pos, it
	/// restores the position and the camera-facing rotation. m_Trans stays null until setBtn runs.
	/// </summary>
	void Update()
	{
		if(m_nCheckTime < 1.0f)
		{
			m_nCheckTime += Time.deltaTime;

			if(m_Trans != null && m_pos != m_Trans.position)
			{
				m_Trans.position = m_pos;
				m_Trans.rotation = CameraManager.instance.mainCameraRot;
			}
		}
	}

	public GameObject UIObj
	{
		get { return m_obj; }
	}

	/// <summary>
	/// nLockLv is the entry level when it is above the player's level, otherwise 0. Example: a type
	/// with level 17 and a player at level 10 gives 17. The lock object shows with the label
	/// formatted with 17, the background uses the off sprite, the title gets the disabled color and
	/// the effect object is hidden.
	/// </summary>
	public void updateBtn(int nLockLv)
	{
		m_nCheckTime = 0.0f;

		m_pLockObj.SetActive(nLockLv > 0);

		if(nLockLv > 0)
		{
			m_lockLvText.text = string.Format(TextData.StatInfoText[16], nLockLv);
		}

		m_backSprite.SetSprite(nLockLv > 0 ? TextData.DungeonMain_off : TextData.DungeonMain_on);

		// DrawItem keeps whatever title color it already has; every other type is tinted by lock
		// state.
		switch(type)
		{
			case DungeonMapType.DrawItem :
				break;
			default :
				if(nLockLv > 0)
				{
					m_titleText.color = DefineClass.DisableDungeonColor;
				}
				else
				{
					m_titleText.color = Color.white;
				}
				break;
		}

		if(m_pEffObj != null)
		{
			m_pEffObj.SetActive(nLockLv == 0);
		}

		// While the button is locked the alarm check is skipped, so AlramIcon keeps the state from
		// the last unlocked update.
		if(nLockLv <= 0)
			Check_AlramIcon();

		if(EventIcon != null)
		{
			EventIcon.SetActive(get_CheckEventEnable());
		}
	}

	/// <summary>
	/// Collects the normal-condition indices for this map type and returns true at the first one
	/// with event data. Types with no case, such as Guild, leave the list empty and return false.
	/// </summary>
	bool get_CheckEventEnable()
	{
		bool bEventEnable = false;

		List<Con_Nomal_Idx> ListConIdx = new List<Con_Nomal_Idx>();
		switch(type)
		{
			case DungeonMapType.DrawItem :
				ListConIdx.Add(Con_Nomal_Idx.SELDRAWCNT);
				ListConIdx.Add(Con_Nomal_Idx.DRAWITEM_EVT_ICON);
				break;
			case DungeonMapType.Alchemy :
				ListConIdx.Add(Con_Nomal_Idx.ALBA_REWARD_EXP);
				ListConIdx.Add(Con_Nomal_Idx.ALBA_REWARD_GOLD);
				ListConIdx.Add(Con_Nomal_Idx.ALBA_REWARD_REF);
				ListConIdx.Add(Con_Nomal_Idx.PLUNDER_REWARD);
				ListConIdx.Add(Con_Nomal_Idx.ALBA_EVT_ICON);
				break;
			case DungeonMapType.EquipDungeon :
				ListConIdx.Add(Con_Nomal_Idx.EQUIP_DGN_REWARD);
				ListConIdx.Add(Con_Nomal_Idx.EQPDGN_ENTERCNT);
				ListConIdx.Add(Con_Nomal_Idx.EQPDGN_ALLOPEN);
				ListConIdx.Add(Con_Nomal_Idx.EQUIP_EVT_ICON);
				break;
			case DungeonMapType.DayDungeon :
				ListConIdx.Add(Con_Nomal_Idx.WEEK_DGN_REWARD);
				ListConIdx.Add(Con_Nomal_Idx.WKDGN_ENTERCNT);
				ListConIdx.Add(Con_Nomal_Idx.WKDGN_ALLOPEN);
				ListConIdx.Add(Con_Nomal_Idx.WEEK_EVT_ICON);
				break;
			case DungeonMapType.TimeTower :
				ListConIdx.Add(Con_Nomal_Idx.TIMETOWER_DGN_REWARD);	
				ListConIdx.Add(Con_Nomal_Idx.TIMETOWER_ENTERCNT);
				ListConIdx.Add(Con_Nomal_Idx.TIMETOWER_ALLOPEN);
				ListConIdx.Add(Con_Nomal_Idx.TIME_EVT_ICON);
				break;
			case DungeonMapType.NetMode :
				ListConIdx.Add(Con_Nomal_Idx.NETWORK_DGN_REWARD);
				ListConIdx.Add(Con_Nomal_Idx.NETDGN_ENTERCNT);
				ListConIdx.Add(Con_Nomal_Idx.NET_ALLOPEN);
				ListConIdx.Add(Con_Nomal_Idx.NET_EVT_ICON);
				break;
			case DungeonMapType.Guardian :
				ListConIdx.Add(Con_Nomal_Idx.FRECMY_REWARD);
				ListConIdx.Add(Con_Nomal_Idx.FRECMY_GRD);
				ListConIdx.Add(Con_Nomal_Idx.FRECMY_FREERST);
				ListConIdx.Add(Con_Nomal_Idx.FRECMY_EVT_ICON);
				break;
			case DungeonMapType.Elba :
				ListConIdx.Add(Con_Nomal_Idx.ELBA_REWARD);
				ListConIdx.Add(Con_Nomal_Idx.ELBA_RSTCNT);
				ListConIdx.Add(Con_Nomal_Idx.ELBA_EVT_ICON);
				break;
			case DungeonMapType.ServerWorldBoss :
				ListConIdx.Add(Con_Nomal_Idx.WRD_REWARD);
				ListConIdx.Add(Con_Nomal_Idx.WRDBOSS_ICON);
				break;
			case DungeonMapType.RankBattle :
				ListConIdx.Add(Con_Nomal_Idx.RANK_ENTERCNT);
				ListConIdx.Add(Con_Nomal_Idx.RANK_REWARD);
				ListConIdx.Add(Con_Nomal_Idx.RK15_REWARD);
				ListConIdx.Add(Con_Nomal_Idx.RANK_EVT_ICON);
				break;
			case DungeonMapType.Market :
				ListConIdx.Add(Con_Nomal_Idx.SPP_GBL);
				ListConIdx.Add(Con_Nomal_Idx.SPP_BLKCO);
				ListConIdx.Add(Con_Nomal_Idx.SPP_REDCO);
				ListConIdx.Add(Con_Nomal_Idx.SPP_ACTPW);
				ListConIdx.Add(Con_Nomal_Idx.SPP_SOSTN);
				ListConIdx.Add(Con_Nomal_Idx.SP_SALE_GBL);
				ListConIdx.Add(Con_Nomal_Idx.SP_SALE_BLKCO);
				ListConIdx.Add(Con_Nomal_Idx.SP_SALE_REDCO);
				ListConIdx.Add(Con_Nomal_Idx.SP_SALE_ACTPW);
				ListConIdx.Add(Con_Nomal_Idx.SP_SALE_SOSTN);
				ListConIdx.Add(Con_Nomal_Idx.SHOP_EVT_ICON);
				break;
		}

		for(int i = 0; i < ListConIdx.Count; i ++)
		{
			if(EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, ListConIdx[i]) != null)
			{
				bEventEnable = true;
				break;
			}
		}

		return bEventEnable;
	}

	/// <summary>
	/// Works out per map type whether the alarm icon should show. Types without a case hit default
	/// and return before AlramIcon is touched. The Day, Equip and TimeTower cases call
	/// reset_LobbyDungeonEnterCount before reading their counts.
	/// </summary>
	void Check_AlramIcon()
	{
		bool bEnable = false;

		switch(type)
		{
			case DungeonMapType.DayDungeon :
				UserMain.instance.reset_LobbyDungeonEnterCount(DungeonType.Daily);
				if(UserMain.instance.dailyDungeonCnt > 0)
					bEnable = true;
				break;
			case DungeonMapType.EquipDungeon :
				UserMain.instance.reset_LobbyDungeonEnterCount(DungeonType.Equip);
				if(UserMain.instance.equipmentDungeonCnt > 0)
					bEnable = true;
				break;
			case DungeonMapType.TimeTower :
				UserMain.instance.reset_LobbyDungeonEnterCount(DungeonType.TimeTower);
				if(UserMain.instance.TmTwrCnt > 0)
					bEnable = true;
				break;
			case DungeonMapType.RankBattle :
				List<MissionData> pDayList = MissionManager.instance.get_MissionList(MissionType.Daily);
				for(int i = 0; i < pDayList.Count; i ++)
				{
					// Any daily mission with table code 18 or 5 whose progress is below its goal
					// lights the icon. For example, Count 2 with GlCount 5 sets bEnable.
					if(pDayList[i].table.code == 18 || pDayList[i].table.code == 5)
					{
						if(pDayList[i].Count < pDayList[i].table.GlCount)
						{
							bEnable = true;
						}
					}
				}
				break;
			case DungeonMapType.DrawItem :
				// Only when check_GachaOpen(false) passes. Any one of three cases lights the icon:
				// the gold gacha time has passed and DwTk points are above 0, the GoBell gacha
				// time has passed, or Now is still before MonEv4GageTm.
				if(UserMain.instance.check_GachaOpen(false))
				{
					if(TimeManager.instance.Now >= UserMain.instance.GoldGachaTime && UserMain.instance.playerPoint(MoneyType.DwTk) > 0)
					{
						bEnable = true;
					}
					else if(TimeManager.instance.Now >= UserMain.instance.GoBellGachaTime)
					{
						bEnable = true;
					}
					else if(TimeManager.instance.Now < UserMain.instance.MonEv4GageTm)
					{
						bEnable = true;
					}
				}
				break;
			case DungeonMapType.Guild :
				// Requires player level 21 or higher. The raid part needs raid time, loaded raid
				// data, a nonzero guild index and enter count above 0. Guild battle time alone is
				// also enough.
				if(UserMain.instance.playerLv > 20)
				{
					// 길드보스 입장
					if(GuildManager.instance.check_GuildBossRaidTime())
					{
						if(GuildManager.instance.guildRaidData != null && 
							UserMain.instance.GuildIdx != 0 && GuildManager.instance.guildRaidData.RaidEnterCnt > 0)
						{
							bEnable = true;
						}
					}

					if(GuildManager.instance.check_GuildBattleTime())
						bEnable = true;
				}
				break;
			case DungeonMapType.ServerWorldBoss :
				if(!ServerWorldBossManager.instance.RewardWorldBossDamage)
					bEnable = true;
				break;
			case DungeonMapType.Elba :
				if(ElbaManager.instance.elbaLeftResetCount > 0)
					bEnable = true;
				break;
			case DungeonMapType.Alchemy :
				if(TownManager.instance.check_TownLevel())
					bEnable = true;
				break;
			case DungeonMapType.Guardian :
				if(FreeCompanyManager_2.instance.check_FreeCompanyAlarm())
					bEnable = true;
				break;
			case DungeonMapType.NetMode :
				// The scan stops at the first raid whose Check_Open passes, whether or not free
				// raid count is above 0.
				Dictionary<int, RealRaidTableData>.Enumerator Renum = TableDataManager.instance.get_RealRaidTableDic().GetEnumerator();
				RealRaidTableData pRaidData;
				while(Renum.MoveNext())
				{
					pRaidData = Renum.Current.Value;
					if(pRaidData.Check_Open())
					{
						if(UserMain.instance.get_RealRaidFreeCnt() > 0)
						{
							bEnable = true;
						}
						break;
					}
				}

				// Reached only if no open raid with a free count was found. The real PVP table is
				// then checked against its week and hour bits and the free PVP count.
				if(!bEnable)
				{
					pRaidData = TableDataManager.instance.pRealPVPTableData;
					if(pRaidData != null)
					{
						if(TimeManager.instance.checkDayWeekHourBit(pRaidData.weekValue, pRaidData.hourValue))
						{
							if(UserMain.instance.get_RealPVPFreeCnt() > 0)
							{
								bEnable = true;
							}
						}
					}
				}
				break;
			default :
				return;
		}
		
		AlramIcon.SetActive(bEnable);
	}
}
