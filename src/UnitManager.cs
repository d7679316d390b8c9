/*
 * Keeps the battle's units in three lists: heroes, touchable monsters, and monsters created with
 * the no-touch flag. Most queries and mass actions use only the first two. Units are built through
 * the make_ methods, which create a ComponentController and add it to a list chosen by team or
 * flag. After that, the per-frame Update_Hero, Update_Monster, Update_Aura and updateAni methods
 * walk those lists. Target searches, skill routing, aura spreading and network packet handling all
 * read the same lists through the lazily created singleton. init_UnitManager must run before units
 * are parented, since it destroys every tracked unit and builds the parent objects.
 */
using System.Collections.Generic;
using UnityEngine;
using ICSharpCode.SharpZipLib.GZip;
using LostPolygon.SwiftShadows;
using UnityEngine.UI;

public class UnitManager
{
	/// <summary>
	/// Touchable monster units; every monster-side search, aura, skill and network lookup reads
	/// this list and never the no-touch list.
	/// </summary>
	List<ComponentController> m_MonUnitList;
	List<ComponentController> m_HeroUnitList;
	/// <summary>
	/// Monsters made with the no-touch flag; they are updated and released but no target search or
	/// aura pass visits them.
	/// </summary>
	List<ComponentController> m_NoTouchMonList;
	public List<ComponentController> monUnitList { get { return m_MonUnitList; } }
	public List<ComponentController> heroUnitList { get { return m_HeroUnitList; } }
	public List<ComponentController> noTouchMonList { get { return m_NoTouchMonList; } }
	/// <summary>
	/// Cleared by release_Unit; nothing else in this class reads or writes it beyond the property.
	/// </summary>
	private ComponentController challengeTowerArriveModeTarget;
	public ComponentController ChallengeTowerArriveModeTarget { get { return challengeTowerArriveModeTarget; } set{challengeTowerArriveModeTarget = value;}}

	static UnitManager unitManager = null;

	/// <summary>
	/// Created on first access; the private constructor means this is the only way to obtain the
	/// manager.
	/// </summary>
	public static UnitManager instance
	{
		get
		{
			if( unitManager == null)
			{
				unitManager = new UnitManager();
			}
			return unitManager;
		}
	}

	private UnitManager()
	{
		m_MonUnitList = new List<ComponentController>();
		m_HeroUnitList = new List<ComponentController>();
		m_NoTouchMonList = new List<ComponentController>();
	}

	/// <summary>
	/// Hero units get their data reset before being destroyed, which the monster and no-touch
	/// release paths do not do; all three lists end empty.
	/// </summary>
	public void release_Unit()
	{
		release_MonsterUnit();
		release_NoTouchUnit();

		for (int i = 0; i < m_HeroUnitList.Count; i++) 
		{
			if( m_HeroUnitList[i] != null && m_HeroUnitList[i].get_UnitData() != null )
			{
					m_HeroUnitList[i].get_UnitData().reset_UnitData(true, false, null, null);
			}
			m_HeroUnitList[i].destroy_Unit();
		}
		m_HeroUnitList.Clear();
		challengeTowerArriveModeTarget = null;
	}

	public void release_MonsterUnit()
	{
		for (int i = 0; i < m_MonUnitList.Count; i++) 
		{
			m_MonUnitList[i].destroy_Unit();
		}
		m_MonUnitList.Clear();
	}
	public void release_NoTouchUnit()
	{
		for (int i = 0; i < m_NoTouchMonList.Count; i++) 
		{
			m_NoTouchMonList[i].destroy_Unit();
		}
		m_NoTouchMonList.Clear();
	}
	/// <summary>
	/// Parent containers for spawned units, created by init_UnitManager and handed out through the
	/// parent properties below.
	/// </summary>
	GameObject heroObj = null;
	GameObject monsterObj = null;
	GameObject noTouchMonObj = null;
	/// <summary>
	/// Releasing first matters because a re-init would otherwise leave units from the old battle in
	/// the lists, pointing at parent objects that are replaced here.
	/// </summary>
	public void init_UnitManager()
	{
		release_Unit();

		heroObj = UIManager.instance.m_pGameUI.addInGameObj(TextData.HERO);
		monsterObj = UIManager.instance.m_pGameUI.addInGameObj(TextData.MONSTER);
		noTouchMonObj = UIManager.instance.m_pGameUI.addInGameObj("NoTouch"+TextData.MONSTER);
	}

	/// <summary>
	/// A read while heroObj is null runs init_UnitManager, which destroys every tracked unit before
	/// the parents are rebuilt, so the first read should come before any unit is made.
	/// </summary>
	public Transform heroParent
	{
		get
		{
			if( heroObj == null )
			{
				init_UnitManager();
			}
			return heroObj.transform;
		}
	}
	public Transform monsterParent
	{
		get
		{
			if( monsterObj == null )
			{
				init_UnitManager();
			}
			return monsterObj.transform;
		}
	}
	public Transform noTouchMonParent
	{
		get
		{
			if( noTouchMonObj == null )
			{
				init_UnitManager();
			}
			return noTouchMonObj.transform;
		}
	}

	/// <summary>
	/// Overload for networked raid heroes: netUnitKey is set before makePlayUnit so get_NetHero can
	/// later find the unit by its raid index.
	/// </summary>
	ComponentController makeUnit( TeamType _team, UnitData data, Vector3 startPos, Vector3 targetPos, int _nStartPosIndex, int _realRaidIndex  )
	{
		ComponentController newUnitController = new ComponentController();
		newUnitController.netUnitKey = _realRaidIndex;
		newUnitController.makePlayUnit( _team, data, startPos, targetPos, _nStartPosIndex, null);

		return newUnitController;
	}
	/// <summary>
	/// Overload for local units: the no-touch and no-move flags are set before makePlayUnit runs.
	/// </summary>
	ComponentController makeUnit( TeamType _team, UnitData data, Vector3 startPos, Vector3 targetPos,
	                             int _nStartPosIndex, bool _bNoTouch, bool _noMove, ChallengeTowerWaveData _waveData )
	{
		ComponentController newUnitController = new ComponentController();
		newUnitController.bNoTouch = _bNoTouch;
		newUnitController.NoMove 	= _noMove;
		newUnitController.makePlayUnit( _team, data, startPos, targetPos, _nStartPosIndex, null);

		return newUnitController;
	}

	/// <summary>
	/// Passes -1 as the guild list index for monsters that do not come from a guild list.
	/// </summary>
	public ComponentController make_MonUnit(UnitData data, Vector3 startPos, Vector3 targetPos, int _nStartPosIndex, bool _bNoTouch, bool _noMove, ChallengeTowerWaveData _waveData)
	{
		return make_MonUnit(data, startPos, targetPos, _nStartPosIndex, -1, _bNoTouch, _noMove, _waveData );
	}
	public ComponentController make_MonUnit(UnitData data, Vector3 startPos, Vector3 targetPos, int _nStartPosIndex, int _guildListIndex, bool _bNoTouch, bool _noMove, ChallengeTowerWaveData _waveData)
	{
		ComponentController unit = makeUnit( TeamType.Monster, data, startPos, targetPos, _nStartPosIndex, _bNoTouch, _noMove, _waveData);
		unit.guildUnitListIndex = _guildListIndex;
		// The no-touch flag alone decides the list, so these monsters are left out of every search
		// that reads monUnitList.
		if( _bNoTouch )
		{
			noTouchMonList.Add(unit);
		}
		else
		{
			monUnitList.Add(unit);
		}
		//특수 몹 착찍
		if( Main.instance.mainState == MainState.Game ||Main.instance.mainState == MainState.CTBossBattle)
		{
			// Only a skill level array of exactly 7 entries whose last entry is above 0 counts;
			// such a unit gets 1000 added to its skill cooldown and the enemy-skill effect, and
			// only in the Game or CTBossBattle states.
			if( data.skillLevelArr != null && data.skillLevelArr.Length == 7 && data.skillLevelArr[6] > 0 )
			{
				unit.add_SkillCoolTime(1000f);
				EffectManager.instance.make_EnemySkillOn( unit );
			}
		}
		return unit;
	}

	public ComponentController make_RealRaidHeroUnit( UnitData data, Vector3 startPos, Vector3 targetPos, int startPosIndex, int _realRaidIndex, bool _bAI )
	{
		// AI-driven raid heroes get TeamType.Max but still go into heroUnitList, so team-based
		// searches on Hero still reach them.
		TeamType team = _bAI == true ? TeamType.Max : TeamType.Hero;
		ComponentController unit = makeUnit( team, data, startPos, targetPos, startPosIndex, _realRaidIndex );
		heroUnitList.Add(unit);
		return unit;
	}

	public ComponentController make_HeroUnit(UnitData data, Vector3 startPos, Vector3 targetPos, int startPosIndex, bool _bNoTouch, bool _noMove)
	{
		ComponentController unit = makeUnit( TeamType.Hero, data, startPos, targetPos, startPosIndex, _bNoTouch, _noMove, null);
		heroUnitList.Add(unit);
		return unit;
	}

	/// <summary>
	/// Builds a PVP copy unit from a packet; the owner is looked up among monster units by net id,
	/// and if none is found nothing is made.
	/// </summary>
	public void make_pvpCopyUnit( int _nOwnerNetID, int _nUnitNetID, Vector3 _SummonPos, int _nTableID, int _nUnitLv, int _transcendLevel, byte _nAttPer, int _nSec)
	{
		ComponentController owner = instance.get_NetHero( TeamType.Monster, _nOwnerNetID);
		if( owner != null )
		{
			ComponentController makeUnit = new ComponentController();
			// Evolution, upgrade and skill levels come from the owner, while table id, level,
			// transcend level and the byte attack percent come from the packet.
			UnitData data = new UnitData( _nTableID, owner.get_UnitData().evolutionNum, _nUnitLv, _transcendLevel, _nAttPer*1f, owner.get_UnitData().upgradeNum, owner.get_UnitData().skillLevelArr );
			makeUnit.makeCopyUnit(owner, false, data, _SummonPos, Vector3.zero, _nSec );
			makeUnit.netUnitKey = _nUnitNetID;
			monUnitList.Add(makeUnit);

		}
	}

	public void make_CopyUnit( ComponentController _pOwner, TeamType _team, UnitData _pData, Vector3 _startPos, Vector3 _targetPos, float _nRunTime )
	{
		// In a PVP battle against a networked enemy, copies owned by the monster side are not
		// built here; ReceivePVPData creates those through make_pvpCopyUnit.
		if( BattleManager.instance.isPvpBattle() && ThreeBattleManager.instance.aiEnemy == false)
		{
			if( _pOwner.get_TeamType() == TeamType.Monster)
				return;
		}
		

		ComponentController unit = new ComponentController();
		unit.makeCopyUnit( _pOwner, (_team == TeamType.Hero), _pData, _startPos, _targetPos, _nRunTime );
		// In ThreeBattle the copy takes the next summon key for its owner's team, so packets can
		// address it through get_NetHero.
		if( BattleManager.instance.battleState == BattleState.ThreeBattle )
		{
			unit.netUnitKey = ThreeBattleManager.instance.getNetSummonUnitKey(_pOwner.get_TeamType());
		}
		// Only TeamType.Hero goes to the hero list; Monster, Max and any other team go to
		// monUnitList.
		if( _team == TeamType.Hero)
		{
			heroUnitList.Add( unit );
		}
		else
		{
			monUnitList.Add( unit);
		}
	}
	/// <summary>
	/// Unlike make_CopyUnit, the list is picked from the owner's team, not from a team argument.
	/// </summary>
	public ComponentController make_SummonUnit( ComponentController _pOwner, UnitData _pData, Vector3 _startPos, Vector3 _targetPos, float _summonTime  )
	{
		ComponentController unit = new ComponentController();
		unit.makeSummonUnit( _pOwner, _pData, _startPos, _targetPos, _summonTime);
		if( _pOwner.get_TeamType() == TeamType.Hero )
		{
			heroUnitList.Add( unit);
		}
		else
		{
			monUnitList.Add( unit);
		}
		return unit;
	}

	/// <summary>
	/// Finds the live, targetable unit of the given job with the highest value of the given stat.
	/// Because the start value is 0, a unit whose stat is 0 or below never wins. Example: stats 0,
	/// 120 and 80 give the 120 unit. If none qualifies, it falls back to the nearest targetable
	/// unit of any job.
	/// </summary>
	public ComponentController get_TargetbyJobHighAttack(TeamType _teamType, JobType _jobType, StatType _stat , Vector3 _pos  )
	{
		float nowAttack = 0;
		List<ComponentController> searchList = _teamType == TeamType.Hero ? heroUnitList : monUnitList;
		ComponentController target = null;
		for (int i = 0; i < searchList.Count ; i++) 
		{
			if( searchList[i].check_UnitLive() == true )
			{
				if( searchList[i].get_UnitTable().jobType == _jobType )
				{
					if( true == searchList[i].tagetCheckOn() )
					{
						float a = searchList[i].get_UnitData( _stat );
						if( a > nowAttack )
						{
							target = searchList[i];
							nowAttack = a;
						}
					}
				}
			}
		}
		if( target == null )
		{
			return get_NearTargetUnit( _teamType, _pos );
		}
		return target;
	}

	public ComponentController get_NearTargetbyAttackType(TeamType _teamType, AttackType _attackType , Vector3 _pos  )
	{
		// 9999 caps the search distance, so a unit 9999 or more away is never picked by this loop.
		float nearTarget = 9999f;
		List<ComponentController> searchList = _teamType == TeamType.Hero ? heroUnitList : monUnitList;
		ComponentController target = null;
		for (int i = 0; i < searchList.Count ; i++) 
		{
			if( searchList[i].check_UnitLive() == true )
			{
				// This search and get_NearTargetbyJob do not check tagetCheckOn, but their
				// fallback get_NearTargetUnit does.
				if(  searchList[i].get_UnitTable().attackType == _attackType)
				{
					float a = Vector3.Distance( _pos, searchList[i].get_Pos() );
					if( a < nearTarget )
					{
						target = searchList[i];
						nearTarget = a;
					}
				}
			}
		}
		if( target == null )
		{
			return get_NearTargetUnit( _teamType, _pos );
		}

		return target;
	}

	public ComponentController get_NearTargetbyJob(TeamType _teamType, JobType _jobType, Vector3 _pos  )
	{
		float nearTarget = 9999f;
		List<ComponentController> searchList = _teamType == TeamType.Hero ? heroUnitList : monUnitList;
		ComponentController target = null;
		for (int i = 0; i < searchList.Count ; i++) 
		{
			if( searchList[i].check_UnitLive() == true )
			{
				if( searchList[i].get_UnitTable().jobType == _jobType )
				{
					{
						float a = Vector3.Distance( _pos, searchList[i].get_Pos() );
						if( a < nearTarget )
						{
							target = searchList[i];
							nearTarget = a;
						}
					}
				}
			}
		}
		if( target == null )
		{
			return get_NearTargetUnit( _teamType, _pos );
		}

		return target;
	}
	
	/// <summary>
	/// Nearest live, targetable unit that has no AttachMonComponent; there is no fallback, so null
	/// comes back when every candidate is skipped.
	/// </summary>
	public ComponentController get_NearTargetUnitNotAttachCom(TeamType _teamType, Vector3 _pos )
	{
		float nearTarget = 9999f;
		List<ComponentController> searchList = _teamType == TeamType.Hero ? heroUnitList : monUnitList;
		ComponentController target = null;
		for (int i = 0; i < searchList.Count ; i++) 
		{
			if( true == searchList[i].check_Component(ComponentType.AttachMonComponent) )
				continue;

			if( searchList[i].check_UnitLive() == true )
			{
				if( true == searchList[i].tagetCheckOn() )
				{
					float a = Vector3.Distance( _pos, searchList[i].get_Pos() );
					if( a < nearTarget )
					{
						target = searchList[i];
						nearTarget = a;
					}
				}
			}
		}
		return target;
	}

	/// <summary>
	/// Nearest live, targetable unit on the team, passing over _ignoreCon; null when none is closer
	/// than 9999. Example: units at 5 and 3 with the 3 unit ignored give the 5 unit.
	/// </summary>
	public ComponentController get_NearTargetUnit(TeamType _teamType, Vector3 _pos, ComponentController _ignoreCon )
	{
		float nearTarget = 9999f;
		List<ComponentController> searchList = _teamType == TeamType.Hero ? heroUnitList : monUnitList;
		ComponentController target = null;
		for (int i = 0; i < searchList.Count ; i++) 
		{
			if( searchList[i] == _ignoreCon)
				continue;
			
			if( searchList[i].check_UnitLive() == true )
			{
				if( true == searchList[i].tagetCheckOn() )
				{
					float a = Vector3.Distance( _pos, searchList[i].get_Pos() );
					if( a < nearTarget )
					{
						target = searchList[i];
						nearTarget = a;
					}
				}
			}
		}
		return target;


	}
	public ComponentController get_NearTargetUnit(TeamType _teamType, Vector3 _pos )
	{
		return get_NearTargetUnit(_teamType, _pos, null);
	}


	/// <summary>
	/// Runs in three passes over both lists: reset every live unit's aura data, spread every live
	/// unit's own aura, then hand the gathered auras to each unit's buff handling. The reset must
	/// finish for all units before any aura is spread, or a unit later in the list would wipe auras
	/// already given to it, and the buff pass must come last so it sees every aura.
	/// </summary>
	public void Update_Aura()
	{
		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			if( heroUnitList[i] != null && heroUnitList[i].check_UnitLive() == true)
			{
				heroUnitList[i].reset_AuraDataDic();
			}
		}

		for (int i = 0; i < monUnitList.Count; i++) 
		{
			if( monUnitList[i] != null && monUnitList[i].check_UnitLive() == true )
			{
				monUnitList[i].reset_AuraDataDic();
			}
		}

		AuraData auraData;
		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			if( heroUnitList[i] != null && heroUnitList[i].check_UnitLive() == true )
			{
				auraData = heroUnitList[i].get_MyAura();
				if( auraData != null )
				{
					set_AuraData(true, auraData, heroUnitList[i].get_Pos(), heroUnitList[i] );
				}
			}
		}

		for (int i = 0; i < monUnitList.Count; i++) 
		{
			if( monUnitList[i] != null && monUnitList[i].check_UnitLive()== true )
			{
				auraData = monUnitList[i].get_MyAura();
				if( auraData != null )
				{
					set_AuraData(false, auraData, monUnitList[i].get_Pos(), monUnitList[i] );
				}
			}
		}


		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			if( heroUnitList[i] != null && heroUnitList[i].check_UnitLive() == true )
			{
				heroUnitList[i].set_AuraDataInBuffCon();
			}
		}
		
		for (int i = 0; i < monUnitList.Count; i++) 
		{
			if( monUnitList[i] != null && monUnitList[i].check_UnitLive()== true )
			{
				monUnitList[i].set_AuraDataInBuffCon();
			}
		}
	}

	/// <summary>
	/// Maps the aura skill's target to a team relative to the caster. MyTeam keeps the caster's
	/// side, EnemyTeam flips it, and All or any other value leaves TeamType.Max, which reaches both
	/// lists. An aura with no skill id (0 or below) does nothing.
	/// </summary>
	void set_AuraData( bool _bHero, AuraData _auraData, Vector3 _pos, ComponentController _owner)
	{
		if( _auraData == null || _auraData.auraSkillID <= 0  )
			return;

		SkillTarget target = TableDataManager.instance.get_SkillTableData(_auraData.auraSkillID).target;
		TeamType team = TeamType.Max;
		switch( target )
		{
		case SkillTarget.MyTeam:
			team = _bHero == true ? TeamType.Hero : TeamType.Monster;
			break;
		case SkillTarget.EnemyTeam:
			team = _bHero == true ? TeamType.Monster : TeamType.Hero;
			break;
		case SkillTarget.All:
			team = TeamType.Max;
			break;
		}

		// Squared so it can be compared with sqrMagnitude without a square root. Example:
		// auraRange 3 gives 9, and a unit 4 away (16) is skipped. An auraRange of 0 skips the
		// distance check, so the aura reaches the whole team.
		float range = Mathf.Pow( _auraData.auraRange, 2 );
		
		if( team == TeamType.Hero || team == TeamType.Max )
		{
			for (int i = 0; i < m_HeroUnitList.Count; i++) 
			{
				if( m_HeroUnitList[i] != null && m_HeroUnitList[i].check_UnitLive() == true)
				{
					if( _auraData.auraRange != 0 )
					{
						if( range < ( _pos - m_HeroUnitList[i].get_Pos() ).sqrMagnitude )
							continue;
					}
					m_HeroUnitList[i].set_AuraData( _auraData, _owner ) ;
				}
			}
		}


		if( team == TeamType.Monster || team == TeamType.Max )
		{
			for (int i = 0; i < m_MonUnitList.Count; i++) {
				if( m_MonUnitList[i] != null && m_MonUnitList[i].check_UnitLive() == true )
				{
					if( _auraData.auraRange != 0 )
					{
						if( range < ( _pos - m_MonUnitList[i].get_Pos() ).sqrMagnitude )
							continue;
					}
					m_MonUnitList[i].set_AuraData( _auraData, _owner ) ;
				}
			}
		}
	}

	/// <summary>
	/// Applies per-second HP change to each live hero and touchable monster; no-touch monsters are
	/// not included.
	/// </summary>
	public void Set_HpPerSec()
	{
		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			if( heroUnitList[i] != null && heroUnitList[i].check_UnitLive() == true )
			{
				heroUnitList[i].set_AddHpPerSec();
			}
		}

		for (int i = 0; i < monUnitList.Count; i++) 
		{
			if( monUnitList[i] != null && monUnitList[i].check_UnitLive() == true )
			{
				monUnitList[i].set_AddHpPerSec();
			}
		}
	}

	/// <summary>
	/// Walks both monster lists from the end so RemoveAt does not skip the next entry. Units that
	/// are not Player-owned are destroyed and dropped once they reach TombStone, while Player-owned
	/// units stay in the list.
	/// </summary>
	public void Update_Monster()
	{
		for (int i = monUnitList.Count-1; i >= 0; i--) 
		{
			if( monUnitList[i].m_bUpdateOn == true )
			{
				monUnitList[i].Update();
				//소환된 몬스터 사망시 삭제 해줌!.
				if( monUnitList[i].unitOwnerType != UNIT_OWNER.Player && monUnitList[i].get_AIState() == AIState.TombStone )
				{
					monUnitList[i].destroy_Unit();
					monUnitList.RemoveAt(i);
				}
			}
		}


		for (int i = noTouchMonList.Count-1; i >= 0; i--) 
		{
			if( noTouchMonList[i].m_bUpdateOn == true )
			{
				noTouchMonList[i].Update();
				//소환된 몬스터 사망시 삭제 해줌!.
				if( noTouchMonList[i].unitOwnerType != UNIT_OWNER.Player && noTouchMonList[i].get_AIState() == AIState.TombStone)
				{
					noTouchMonList[i].destroy_Unit();
					noTouchMonList.RemoveAt(i);
				}
			}
		}

	}

	/// <summary>
	/// Seconds gathered across Update_Hero calls; after 3 seconds one hero gets
	/// Check_DataComponent.
	/// </summary>
	float m_nValidationTime = 0;
	float m_nResetValidationTime = 3f;
	/// <summary>
	/// Walks backward for the same removal reason as Update_Monster. When the timer passes 3
	/// seconds, the first surviving unit met (the highest index) is checked and the timer resets,
	/// so only one hero is validated per period.
	/// </summary>
	public void Update_Hero()
	{
		m_nValidationTime += Time.deltaTime;

		for (int i = heroUnitList.Count-1; i >= 0; i--) 
		{
			if( heroUnitList[i].m_bUpdateOn == true )
			{
				heroUnitList[i].Update();
				//소환된 유닛 사망시
				if( heroUnitList[i].unitOwnerType != UNIT_OWNER.Player && heroUnitList[i].get_AIState() == AIState.TombStone )
				{
					heroUnitList[i].destroy_Unit();
					heroUnitList.RemoveAt(i);	
				}
				else if( m_nValidationTime > m_nResetValidationTime )
				{
					heroUnitList[i].Check_DataComponent();
					m_nValidationTime = 0;
				}
			}
		}
	}

	/// <summary>
	/// Touches every hero and touchable monster with no null or live check, so dead units still get
	/// animation updates.
	/// </summary>
	public void updateAni()
	{
		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			heroUnitList[i].Update_Ani();
		}

		for (int i = 0; i < monUnitList.Count; i++) 
		{
			monUnitList[i].Update_Ani();
		}
	}

	/// <summary>
	/// True only when no Player-owned monster is spawning, alive, or still able to fire a death
	/// skill; an empty list gives true. Summoned and copy monsters are ignored.
	/// </summary>
	public bool check_AllMonDie()
	{
		for (int i = 0; i < monUnitList.Count; i++) 
		{
			if( monUnitList[i] != null && monUnitList[i].unitOwnerType == UNIT_OWNER.Player)
			{
				if( monUnitList[i].get_AIState() == AIState.SPAWN ||
				   monUnitList[i].get_AIState() == AIState.SPAWNCheck )
				{
					return false; 
				}

				if( monUnitList[i].check_UnitLive() == true )
				{
					return false;
				}

				if( monUnitList[i].isAvailable_DeathSkill() == true )
				{
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// Kills live or spawning units of the team; any team other than Hero means monUnitList, and
	/// the no-touch list is never touched here.
	/// </summary>
	public void set_TeamAllDie( TeamType _team )
	{
		List<ComponentController> checkList =_team == TeamType.Hero ? heroUnitList : monUnitList; 
		for (int i = 0; i < checkList.Count; i++) 
		{
			if( checkList[i] != null )
			{
				if( checkList[i].check_UnitLive() == true || checkList[i].get_AIState() == AIState.SPAWN )			
				{
					checkList[i].set_UnitDie();
				}
			}
		}
	}
	public void set_NoTouchMonDie()
	{
		for (int i = 0; i < noTouchMonList.Count; i++) 
		{
			noTouchMonList[i].set_UnitDie();
		}
	}

	/// <summary>
	/// Kills every live or spawning unit that is not Player-owned on both sides, leaving the
	/// summoners themselves alive.
	/// </summary>
	public void set_SummonAllDie()
	{
		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			if( heroUnitList[i] != null )
			{
				if( heroUnitList[i].check_UnitLive() == true || heroUnitList[i].get_AIState() == AIState.SPAWN)			
				{
					//소환사는 죽이지 말고~
					if( heroUnitList[i].unitOwnerType != UNIT_OWNER.Player)
					{
						heroUnitList[i].set_UnitDie();
					}
				}
			}
		}

		for (int i = 0; i < monUnitList.Count; i++) 
		{
			if( monUnitList[i] != null )
			{
				if( monUnitList[i].check_UnitLive() == true || monUnitList[i].get_AIState() == AIState.SPAWN)			
				{
					//소환사는 죽이지 말고~
					if( monUnitList[i].unitOwnerType != UNIT_OWNER.Player)
					{
						monUnitList[i].set_UnitDie();
					}
				}
			}
		}
		
	}

	/// <summary>
	/// Among units that are dead and in the DIE state, returns the one with the highest
	/// monGroupType value; ties keep the earlier entry, and the -1 start lets a group value of 0
	/// qualify.
	/// </summary>
	public ComponentController get_LastMon()
	{
		int index = -1;
		ComponentController lastChar = null;
		for (int i = 0; i < monUnitList.Count; i++) 
		{
			if( monUnitList[i].check_UnitLive() == false && monUnitList[i].get_AIState() == AIState.DIE )
			{
				if( index < (int)monUnitList[i].get_UnitTable().monGroupType)
				{
					index = (int)monUnitList[i].get_UnitTable().monGroupType;
					lastChar = monUnitList[i];
				}
			}
		}
		return	lastChar;
	}

	/// <summary>
	/// Set by checkFirstSkill and left public for other code to read.
	/// </summary>
	public bool m_bTimeTowerBuff;
	public TimeDungeonType m_timeDgnType;

	/// <summary>
	/// Fires round-first skills on active heroes and monsters and reports whether any fired. It
	/// also grants the time-tower shield to monsters, then refreshes the UI debuff display.
	/// </summary>
	public bool checkFirstSkill()
	{
		bool bNextFirstSkill = false;
		for (int i = heroUnitList.Count-1; i >= 0; i--) 
		{
			if( heroUnitList[i].m_bUpdateOn == true )
			{
				if( heroUnitList[i].run_RoundFirstSkill() == true )
				{
					bNextFirstSkill = true;
				}
			}
		}

		// The buff flag first only says the stage is a tribe-buff dungeon played in the Game
		// state; it is narrowed below by the world's time dungeon type.
		m_bTimeTowerBuff = (GameData.SelectStage != null && BattleManager.check_TribeBuffDungeon(GameData.SelectStage.dungeonType) && Main.instance.mainState == MainState.Game);	// 시간의 탑.
		m_timeDgnType = TimeDungeonType.Max;
		if( m_bTimeTowerBuff)
		{
			m_bTimeTowerBuff = false;
			WorldTableData worldData = TableDataManager.instance.get_WorldTableData( GameData.SelectStage.worldIndex );
			if( worldData != null)
			{
				m_timeDgnType = worldData.timeDungeonType; 
				// Only Assassin and Wizard worlds keep the buff; if the world is missing, the type
				// stays Max and the buff is off.
				m_bTimeTowerBuff = (worldData.timeDungeonType==TimeDungeonType.Assassin || worldData.timeDungeonType==TimeDungeonType.Wizard);
			} 
		}
		
		for (int i = monUnitList.Count-1; i >= 0; i--) 
		{
			if( monUnitList[i].m_bUpdateOn == true )
			{
				if( monUnitList[i].run_RoundFirstSkill() == true )
				{
					bNextFirstSkill = true;
				}
			}
			
			// The shield goes to every touchable monster, including ones with updates off, with
			// int.MaxValue as its amount; Assassin worlds use the assassin command and Wizard
			// worlds the mage one.
			if( m_bTimeTowerBuff)
			{
				monUnitList[i].add_Shield( m_timeDgnType==TimeDungeonType.Assassin ? SkillCommandType.TimeTowerAssBuff : SkillCommandType.TimeTowerMageBuff, int.MaxValue, 0);
			}
		}
		
		UIManager.instance.m_pGameUI.set_TimeTowerDebuff();
		return bNextFirstSkill;
	}
	
	/// <summary>
	/// Gives every live unit on the opposite team anger toward the owner for the given time.
	/// </summary>
	public void setEnemyTeamAllAngry( ComponentController _pOwner, float _nTIme )
	{
		List<ComponentController> checkList =_pOwner.get_TeamType() == TeamType.Hero ? monUnitList : heroUnitList; 
		for (int i = 0; i < checkList.Count; i++) 
		{
			if( checkList[i].check_UnitLive() == true  )
			{
				checkList[i].add_Angry( _pOwner, _nTIme );
			}
		}
	}

	/// <summary>
	/// Finds the hero whose character GameObject is obj, skipping tower units and copy units.
	/// </summary>
	public ComponentController get_CompareHeroChar( GameObject obj )
	{
		for (int i = 0; i < m_HeroUnitList.Count; i++) 
		{

			if( m_HeroUnitList[i].get_CharacterController().gameObject == obj && m_HeroUnitList[i].isTowerUnit == false && m_HeroUnitList[i].unitOwnerType != UNIT_OWNER.CopyUnit )
				return m_HeroUnitList[i];
		}
		return null;
	}

	public ComponentController get_CompareMonsterChar( GameObject obj )
	{
		if( obj != null )
		{
			for (int i = 0; i < m_MonUnitList.Count ; i++) 
			{
				if( m_MonUnitList[i].get_CharacterController().gameObject == obj )
					return m_MonUnitList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// First Player-owned, non-tower unit of the team lying in TombStone, or null.
	/// </summary>
	public ComponentController get_TombStoneUnit( TeamType _team )
	{
		List<ComponentController> checkList =_team == TeamType.Hero ? heroUnitList : monUnitList; 

		for (int i = 0; i < checkList.Count; i++) 
		{
			if( checkList[i].get_AIState() == AIState.TombStone && checkList[i].isTowerUnit == false && checkList[i].unitOwnerType == UNIT_OWNER.Player)
			{
				return checkList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Makes opposing live units that targeted unitCont drop their anger target and find a new one.
	/// When the opposing side is the monster list, any control link on unitCont is also broken. The
	/// selected-hero UI is cleared once after the loop.
	/// </summary>
	public void resetAggro(ComponentController unitCont)
	{
		List<ComponentController> checkList =unitCont.get_TeamType() == TeamType.Hero ? monUnitList : heroUnitList; 
		bool bResetStateUI = false;
		for (int i = 0; i < checkList.Count; i++) 
		{
			if( checkList[i].check_UnitLive() == true  )
			{
				if( checkList[i].get_TargetUnit() == unitCont )
				{
					checkList[i].set_AngryTarget(null);
					checkList[i].resetTargetUnit();
					checkList[i].find_Target();
				}

				if( checkList == monUnitList)
				{
					//조종 깨주기!.
					if( checkList[i].get_ControlTargetUnit == unitCont )
					{
						checkList[i].set_ControlAtk(null);
						bResetStateUI = true;
					}
				}
			}
		}
		if( bResetStateUI )
			UIManager.instance.m_pGameUI.set_selectHero(false, null);
	}
	/// <summary>
	/// Counts units of the given team whose target is _pCon, dead units included since there is no
	/// live check.
	/// </summary>
	public int get_TargetMeUnitNum(ComponentController _pCon, TeamType _team )
	{
		List<ComponentController> checkList =_team == TeamType.Hero ? heroUnitList : monUnitList; 
		int num = 0;
		for (int i = 0; i < checkList.Count; i++) 
		{
			if( checkList[i].get_TargetUnit() == _pCon )
			{
				num++;
			}
		}
		return num;
	}
	public List<ComponentController> get_TargetMeUnitList(ComponentController _pCon, TeamType _team )
	{
		List<ComponentController> checkList =_team == TeamType.Hero ? heroUnitList : monUnitList; 
		List<ComponentController> returnList = new List<ComponentController>();
		for (int i = 0; i < checkList.Count; i++) 
		{
			if( checkList[i].get_TargetUnit() == _pCon )
			{
				returnList.Add( checkList[i] );
			}
		}
		return returnList;
	}
	/// <summary>
	/// MyTeam sends a monster skill to monsters and a hero skill to heroes. Any other target,
	/// EnemyTeam or All, sends a hero skill to monsters and a monster skill to heroes.
	/// get_SkillSendTeamType below follows the same table.
	/// </summary>
	public List<ComponentController> get_SkillSendTeamList( bool _bHeroSkill , SkillTarget _targetTeam )
	{
		if( _targetTeam == SkillTarget.MyTeam )
		{
			if( _bHeroSkill == false )
			{
				return instance.monUnitList;
			}
		}
		else
		{
			if( _bHeroSkill == true )
			{
				return instance.monUnitList;
			}
		}
		
		return instance.heroUnitList;
	}

	public TeamType get_SkillSendTeamType( bool _bHeroSkill, SkillTarget _targetTeam )
	{
		if( _targetTeam == SkillTarget.MyTeam )
		{
			if( _bHeroSkill == false )
			{
				return TeamType.Monster;
			}
		}
		else
		{
			if( _bHeroSkill == true )
			{
				return TeamType.Monster;
			}
		}
		
		return TeamType.Hero;
	}

	/// <summary>
	/// Picks one unit of the team by the skill's target condition; an unlisted condition returns
	/// null.
	/// </summary>
	public ComponentController get_SkillTypeCondiUnit( TeamType _team, SkillTargetCondi _condi , Vector3 _myPos , ComponentController _owner = null )
	{
		switch( _condi )
		{
		case SkillTargetCondi.HpHigh:
			return get_StatHighUnit( _team, StatType.MaxHp );
		case SkillTargetCondi.ADHigh:
			return get_StatHighUnit( _team, StatType.AD );
		case SkillTargetCondi.ApHigh:
			return get_StatHighUnit( _team, StatType.AP );
		case SkillTargetCondi.APLow:
			return get_StatLowUnit( _team, StatType.AP );
		case SkillTargetCondi.HpLow:
			return get_StatLowUnit( _team, StatType.MaxHp );
		case SkillTargetCondi.ADLow:
			return get_StatLowUnit( _team, StatType.AD );
		case SkillTargetCondi.NowHpLow:
			return get_StatLowUnit( _team, StatType.HpPer );
		case SkillTargetCondi.NowHpLow_NotMe:
			return get_StatLowUnit( _team, StatType.HpPer , _owner);
		case SkillTargetCondi.Random:
			return get_RandomUnit( _team );
		case SkillTargetCondi.NoControl:
			return get_NoControlUnit( _team );
		case  SkillTargetCondi.LongRange:
			return get_LongRangeUnit( _team, _myPos);
		}

		return null;
	}

	/// <summary>
	/// Walks eligible live units, taking each as the target and stopping with a 30% chance each
	/// time, so earlier units are favoured. Example: with three eligible units the chances are 30%,
	/// 21% and 49%.
	/// </summary>
	ComponentController get_RandomUnit( TeamType _team)
	{
		List<ComponentController> checkList =_team == TeamType.Hero ? heroUnitList : monUnitList; 
		ComponentController target = null;
		for (int i = 0; i < checkList.Count; i++) 
		{
			if( checkList[i].get_AIState() != AIState.SPAWN && checkList[i].get_AIState() != AIState.SPAWNCheck && checkList[i].check_UnitLive() == true)
			{
				target = checkList[i];
				if( UnityEngine.Random.Range( 0, 100) < 30 )
				{
					break;
				}
			}
		}
		return target;
	}
	
	/// <summary>
	/// Highest-stat live Player-owned unit that is not spawning; the -1 start lets a stat of 0 win.
	/// </summary>
	ComponentController get_StatHighUnit( TeamType _team, StatType _stat )
	{
		List<ComponentController> checkList =_team == TeamType.Hero ? heroUnitList : monUnitList; 
		ComponentController target = null;
		float stat = -1f;
		for (int i = 0; i < checkList.Count; i++) 
		{

			if( checkList[i].get_AIState() != AIState.SPAWN && checkList[i].get_AIState() != AIState.SPAWNCheck && checkList[i].check_UnitLive() == true && checkList[i].unitOwnerType == UNIT_OWNER.Player)
			{
				if( checkList[i].get_UnitData( _stat ) > stat )
				{
					target = checkList[i];
					stat = checkList[i].get_UnitData( _stat );
					
				}
			}
		}
		return target;
	}
	/// <summary>
	/// Lowest-stat live Player-owned unit, starting from 2^31 so any real stat is lower. When
	/// _owner is met as the current lowest it is passed over but remembered. It is returned only if
	/// no other unit qualified, so the NotMe condition still yields a target when the owner stands
	/// alone.
	/// </summary>
	ComponentController get_StatLowUnit( TeamType _team, StatType _stat, ComponentController _owner = null)
	{
		List<ComponentController> checkList =_team == TeamType.Hero ? heroUnitList : monUnitList; 
		ComponentController target = null;
		float stat = Mathf.Pow(2, 31);
		float nowStat = 0;
		bool bEqualOwner = false;
		for (int i = 0; i < checkList.Count; i++) 
		{

			if( checkList[i].get_AIState() != AIState.SPAWN && checkList[i].get_AIState() != AIState.SPAWNCheck && checkList[i].check_UnitLive() == true && checkList[i].unitOwnerType == UNIT_OWNER.Player)
			{
				nowStat = checkList[i].get_UnitData( _stat );
				if( nowStat < stat  )
				{
					if( _owner != checkList[i])
					{
						target = checkList[i];
						stat = nowStat;
					}
					else
					{
						bEqualOwner = true;
					}
					
				}
			}
		}
		if( target == null && bEqualOwner )
		{
			target = _owner;
		}
		return target;
	}

	/// <summary>
	/// First Player-owned unit for which check_NoControl is true; unlike the other pickers it does
	/// not check life or spawn state.
	/// </summary>
	ComponentController get_NoControlUnit( TeamType _team )
	{
		List<ComponentController> checkList =_team == TeamType.Hero ? heroUnitList : monUnitList; 
		for (int i = 0; i < checkList.Count; i++) 
		{
			if( checkList[i].check_NoControl() == true && checkList[i].unitOwnerType == UNIT_OWNER.Player)
			{
				return checkList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Farthest live, non-spawning Player-owned unit from _myPos, kept as an index and read back
	/// after the loop.
	/// </summary>
	ComponentController get_LongRangeUnit( TeamType _team, Vector3 _myPos )
	{
		List<ComponentController> checkList =_team == TeamType.Hero ? heroUnitList : monUnitList; 
		float nowLongRange = -1;
		int target = -1;
		
		for (int i = 0; i < checkList.Count; i++) 
		{
			if( checkList[i]!=null && checkList[i].unitOwnerType == UNIT_OWNER.Player )
			{
				if( checkList[i].check_UnitLive() == true && 
				   checkList[i].get_AIState() != AIState.SPAWN && 
				   checkList[i].get_AIState() != AIState.SPAWNCheck )
				{
					float dis = Vector3.Distance(_myPos, checkList[i].get_Pos() ); 
					if( dis > nowLongRange )
					{
						target = i;
						nowLongRange = dis;
					}
				}
			}
		}
		
		if( target != -1 && checkList.Count > target)
		{
			return checkList[target];
		}
		return null;
	}

	public void init_BattleRound( BattleRound _round )
	{
		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			heroUnitList[i].init_Round( _round );
		}
	}

	/// <summary>
	/// With _bMove every live hero gets the control position and flag, but only heroes that can
	/// move now switch to the CONTROLPOS state. Without _bMove only the flag is cleared.
	/// </summary>
	public void set_ControllMove( bool _bMove, Vector3 _targetPos )
	{
		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			if( heroUnitList[i] != null && heroUnitList[i].check_UnitLive() == true )
			{
				if( _bMove )
				{
					if( heroUnitList[i].check_AvailableMove() )
					{
						heroUnitList[i].set_AIState( AIState.CONTROLPOS, _targetPos );
					}
					
					heroUnitList[i].set_ControllPosVec( _targetPos );
					heroUnitList[i].set_ControllPos( true );
				}
				else
				{
					heroUnitList[i].set_ControllPos( false );
				}
			}
		}
	}

	/// <summary>
	/// Moves every hero and touchable monster to the focus layer and remembers _pCon as the pause
	/// owner.
	/// </summary>
	public void pause_Unit( ComponentController _pCon)
	{
		m_pPauseCon = _pCon;
		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			UtilMain.ChangeLayersRecursively( null, heroUnitList[i].get_transform, TextData.FocusLayer);
		}
		for (int i = 0; i < monUnitList.Count; i++) 
		{
			UtilMain.ChangeLayersRecursively( null, monUnitList[i].get_transform, TextData.FocusLayer);
		}
	}

	ComponentController m_pPauseCon = null;
	/// <summary>
	/// A null argument is ignored while a pause is held, so only a caller passing a controller can
	/// lift it. That controller is not compared with the pause owner. Example: after pause_Unit(x),
	/// resume_Unit(null) does nothing and resume_Unit(y) restores all layers.
	/// </summary>
	public void resume_Unit( ComponentController _pCon)
	{
		if( m_pPauseCon != null && _pCon == null )
			return;

		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			UtilMain.ChangeLayersRecursively( heroUnitList[i], heroUnitList[i].get_transform, TextData.DefaultLayer);
		}
		for (int i = 0; i < monUnitList.Count; i++) 
		{
			UtilMain.ChangeLayersRecursively( monUnitList[i], monUnitList[i].get_transform, TextData.DefaultLayer);
		}
		m_pPauseCon = null;
	}

	public int get_TeamLiveUnitNum( TeamType _team )
	{
		int num = 0;
		List<ComponentController> checkList =_team == TeamType.Hero ? heroUnitList : monUnitList; 
		for (int i = 0; i < checkList.Count; i++) 
		{
			if(checkList[i].check_UnitLive() == true )
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Every other live unit on the owner's team takes a new damage record built from the original
	/// attacker, the given AD and AP, and the ReflectDamage type.
	/// </summary>
	public void set_ShareDamage( ComponentController m_pOwner, DamageData _pData, int _nAD, int _nAP )
	{
		List<ComponentController> searchList = m_pOwner.get_TeamType() == TeamType.Hero ? heroUnitList : monUnitList;
		for (int i = 0; i < searchList.Count; i++) {
			if( searchList[i]!= m_pOwner)
			{
				if( searchList[i].check_UnitLive() == true ) 
				{
					searchList[i].set_Damage( new DamageData( _pData.attaker, _nAD, _nAP,false, false, _pData.subDamageData, _pData.effectType , _pData.maxAtkCnt , DamageData.DamageType.ReflectDamage, 0, false));
				}
			}
		}
	}

	public void hideHeroTeam(bool _bHide)
	{
		for (int i = 0; i < heroUnitList.Count; i++) 
		{
			heroUnitList[i].hideUnit(_bHide);
		}
	}

	public void hideMonsterTeam(bool _bHide)
	{
		for (int i = 0; i < monUnitList.Count; i++) 
		{
			monUnitList[i].hideUnit(_bHide);
		}
	}

	/// <summary>
	/// Monster hides monster gauges; any other team value hides hero gauges.
	/// </summary>
	public void hideTeamHpGauge( TeamType _team, bool _bHide )
	{
		if( _team == TeamType.Monster)
		{
			for (int i = 0; i < monUnitList.Count; i++) 
			{
				monUnitList[i].set_HideHpGage(_bHide);
			}
		}
		else
		{
			for (int i = 0; i < heroUnitList.Count; i++) 
			{
				heroUnitList[i].set_HideHpGage(_bHide);
			}
		}
	}

	public void setMonsetSelect(bool bSelectMode)
	{
		for (int i = 0; i < monUnitList.Count; i++) 
		{
			monUnitList[i].setMonsetSelect(bSelectMode);
		}
	}

	/// <summary>
	/// Defaults skin quality to Bone4.
	/// </summary>
	public GameObject make_GUIUnit( string _name, Vector3 _pos, Vector3 _rot, Transform _parents, string _sLayerName, bool _onShadow)
	{
		return make_GUIUnit( _name,  _pos,  _rot, _parents, _sLayerName, _onShadow, SkinQuality.Bone4);
	}
	/// <summary>
	/// Loads a prefab for UI display and returns null if the asset is missing. Skin quality is
	/// applied only outside low mode. Shadow removal, layer change and the disabled NavMeshAgent
	/// keep the instance from acting as a battle unit.
	/// </summary>
	public GameObject make_GUIUnit( string _name, Vector3 _pos, Vector3 _rot, Transform _parents, string _sLayerName, bool _onShadow, SkinQuality _skinQuality)
	{
		UnityEngine.Object guiUnit = AssetManager.instance.getAssetPrefab( _name );
		if( guiUnit == null )
			return null;

		GameObject newUnit = UnityEngine.Object.Instantiate( guiUnit, _pos, Quaternion.Euler(_rot)) as GameObject;
		if( Main.instance.isLowModeOption == false)
		{
			SkinnedMeshRenderer body = newUnit.GetComponentInChildren<SkinnedMeshRenderer>();
			body.quality = _skinQuality;
		}

		newUnit.tag = TextData.HERO;
		
		// Assigning transform.parent keeps the world transform, which changes localScale under a
		// scaled parent, so the prefab's scale is restored afterward. _pos and _rot are applied
		// again as local values.
		Vector3 backupScale = newUnit.transform.localScale;
		newUnit.transform.parent= _parents;
		newUnit.transform.localPosition = _pos;
		newUnit.transform.localRotation = Quaternion.Euler(_rot);
		newUnit.transform.localScale = backupScale;

		// Without a shadow the CharacterController is switched off and the SwiftShadow object is
		// unregistered before being destroyed.
		if( _onShadow == false)
		{
			newUnit.GetComponent<CharacterController>().enabled = false;
			SwiftShadow shadow=newUnit.GetComponentInChildren<SwiftShadow>();
			if( shadow != null)
			{
				shadow.UnregisterShadow();
				UnityEngine.Object.Destroy(shadow.gameObject);
			}
		}

		if( string.IsNullOrEmpty( _sLayerName) == false)
		{
			UtilMain.ChangeLayersRecursively( null, newUnit.transform, _sLayerName );
		}


		NavMeshAgent navMesh = newUnit.GetComponent<NavMeshAgent>();
		navMesh.enabled = false;

		return newUnit;
	}

	public GameObject make_GUIUnit( string _name, Transform _parents, string _sLayerName, bool _onShadow)
	{
		return make_GUIUnit( _name, Vector3.zero, Vector3.zero, _parents, _sLayerName, _onShadow );
	}

	/// <summary>
	/// The room master ignores packets for heroes it runs as HeroAI, and every client ignores
	/// packets for its own index. An index with no matching hero is logged as an error.
	/// </summary>
	public void ReceiveRaidData(int index, RaidPacketData data)
	{
		bool bMaster = RaidManager.instance.RoomMasterIdx == RaidManager.instance.MyUnitIndex;
		ComponentController heroUnit = get_NetHero(TeamType.Hero, index);
		if( bMaster && heroUnit != null && heroUnit.get_RaidAIType() == RaidAIType.HeroAI )
		{
			return;
		}
		
		if (index != RaidManager.instance.MyUnitIndex )
		{
			if (heroUnit != null) {
				heroUnit.ReceiveRaidData (data);
			} else {
				Debug.LogError ("ReceiveRaidData heroUnit is Null [RaidIndex]:"+index );
			}
		}
		
		
	}

	/// <summary>
	/// Linear search returning the first unit whose netUnitKey equals the index; any non-Hero team
	/// searches monUnitList.
	/// </summary>
	public ComponentController get_NetHero( TeamType _team, int _raidIndex )
	{
		List<ComponentController> checkList = _team == TeamType.Hero ? instance.heroUnitList : instance.monUnitList;
		foreach( ComponentController targetCon in checkList )
		{
			if( targetCon.netUnitKey == _raidIndex )
			{
				return targetCon;
			}
		}
		return null;
	}

	/// <summary>
	/// An enemy unit that already exists receives the packet directly. An unknown id below 32
	/// triggers building the three-PVP enemy. An unknown id at or past the monster team's current
	/// summon key with an owner set builds a summon (owner type 2) or a copy (owner type 1).
	/// </summary>
	public void ReceivePVPData(PvpPacketData data)
	{
		ComponentController heroUnit = get_NetHero(TeamType.Monster, data.uniqueID);
		if( heroUnit!=null)
		{
			heroUnit.ReceivePvpData(data);
		}
		else if( data.uniqueID < 32 )
		{
			BattleManager.instance.make_ThreePvpEnemy();
		}
		else if( data.ownerUniqueID > 0 && data.uniqueID >= ThreeBattleManager.instance.NowTeamSummonUnitKey(TeamType.Monster) )
		{
			if( data.ownerType == 2 )
			{
				BattleManager.instance.makePvpSummonUnit(data.ownerUniqueID, data.uniqueID, data.localPosition,  data.summonTableID, data.summonLv, 0);	
			}
			else if( data.ownerType == 1 )
			{
				instance.make_pvpCopyUnit( data.ownerUniqueID, data.uniqueID, data.localPosition, data.summonTableID, data.summonLv, 0, data.copyPer, data.copySec );
			}
		}
	}

	/// <summary>
	/// HP packets are matched against hero units.
	/// </summary>
	public void ReceivePvpHpData(PvpEnemyInfoPacket data)
	{
		ComponentController heroUnit = get_NetHero(TeamType.Hero, data.uniqueID);
		if( heroUnit!=null)
		{
			heroUnit.ReceivePvpHpData(data);
		}
	}

	/// <summary>
	/// The searched list is the side opposite _targetTeam. The first key match ends the search, and
	/// null comes back if that unit is dead.
	/// </summary>
	public ComponentController getPvpTargetUnit( TeamType _targetTeam, int _netUnitKey )
	{
		List<ComponentController> checkList = _targetTeam == TeamType.Monster ? heroUnitList : monUnitList;
		for (int i = 0; i < checkList.Count; i++) 
		{
			if( checkList[i]!=null && checkList[i].netUnitKey == _netUnitKey )
			{
				if(checkList[i].check_UnitLive() == true)
				{
					return checkList[i];
				}
				break;
			}
		}
		return null;

	}

	/// <summary>
	/// Adds the charge damage to every live unit on the team opposite _teamType.
	/// </summary>
	public void add_APChargeDmg( TeamType _teamType, int _addDmg )
	{
		List<ComponentController> checkList = _teamType == TeamType.Hero ?  monUnitList : heroUnitList;
		foreach( ComponentController targetCon in checkList )
		{
			if( targetCon != null && targetCon.check_UnitLive())
			{
				targetCon.add_ApChargeDmg( _addDmg );
			}
		}
	}

}
