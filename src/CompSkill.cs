/*
 * Builds and drives a battle unit's skills as components owned by a ComponentController.
 * SkillComponent turns the unit table's skill IDs into one control object per skill, and
 * SpSkillComponent does the same for the unit data's spSkillIdx entries. DotComponent applies
 * damage-over-time entries grouped by DotType. Both skill components keep an ID list and a control
 * list in lockstep, so the position of an ID in m_skillIDList is the position of its control in
 * m_skillContList, and every lookup goes through IndexOf. init fills those lists, so it must run
 * before Update, InitRound or any run_ call.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

///////////////////////////////////////
/// class SkillComponent
///////////////////////////////////////
public class SkillComponent : ComponentBase
{
    /// <summary>
    /// Table ID of the unit. run_Skill subtracts (m_nUnitTableID &lt;&lt; 4) from a skill ID to get
    /// the offset that is compared against Sub_Add reference values.
    /// </summary>
    private int m_nUnitTableID;
    private UnitAttackData m_pUnitAtkData;
    /// <summary>
    /// These Idx fields hold skill IDs, not list positions, and 0 means no skill of that kind has
    /// been registered. addSkillTypeControl sets them.
    /// </summary>
    private int m_nMainSkillIdx = 0;
    private int m_nFirstSkillIdx = 0;
    private int m_nFirstBuffSkillIdx = 0;
    private int m_nDeathSkillIdx = 0;
    /// <summary>
    /// ID of the skill most recently started by run_Skill. reset_Skill sets it back to 0, and
    /// runSkillAttackData reads it.
    /// </summary>
    private int m_nRunSkillID = 0;
    private TeamType m_TeamType;
    
    /// <summary>
    /// Parallel to m_skillContList. Each case in addSkillTypeControl that adds to one list also
    /// adds to the other, so IndexOf on this list gives the index of the matching control. A case
    /// that added to only one list would shift every later lookup.
    /// </summary>
    protected List<int> m_skillIDList = new List<int>();
    protected List<SkillTypeControl> m_skillContList = new List<SkillTypeControl>();
	
	//------------------------------------------------------------------------
	// 메인 스킬인데 함께 쓰는(동시 사용) 합체 스킬. 메인 스킬에 먼저 포함됨.
	//------------------------------------------------------------------------
	private List<int> m_nMainTogetherIdx = new List<int>();

	//------------------------------------------------------------------------
	// 단독 발동으로 보조 스킬 사용
	//------------------------------------------------------------------------
	private Dictionary<int, int> m_nSubTogetherIdx = new Dictionary<int, int>();
	/// <summary>
	/// Maps a Sub_Add skill ID to its mainRefValue. run_Skill fires the key skill when the running
	/// skill's offset from (m_nUnitTableID &lt;&lt; 4) equals the value.
	/// </summary>
	public Dictionary<int, int> subTogetherIdx { get { return m_nSubTogetherIdx; } }
	//----------------------------------------------------------------------

    protected float attackAniSpeed = 1f;
    /// <summary>
    /// Raid boss controls are collected here as well as in m_skillContList, and both lists refer to
    /// the same objects.
    /// </summary>
    private List<RaidBossSkillTypeCont> m_raidBossMainSkillList = new List<RaidBossSkillTypeCont>();

	public SkillComponent(ComponentController _con) : base(_con)
    {
    }

    /// <summary>
    /// Reads the unit's table, chooses which skill IDs to register, then adds extra cooldown in two
    /// cases. m_pUnitAtkData is set here and is used by every control creation, so the assignment
    /// must come before any addSkillTypeControl call.
    /// </summary>
    public override void init()
    {
        comType = ComponentType.SkillComponent;
        m_pUnitAtkData = controller.get_UnitAtkData();
        m_TeamType = controller.get_TeamType();

        // 스킬 추가
        UnitTableData _pUnitTable = controller.get_UnitTable();
        int[] _aSkilList = _pUnitTable.aSkill;  // 유닛 스킬
        int haveSkillNum = controller.get_UnitData().haveSkillNum;   //실제 보유 스킬
        m_nUnitTableID = _pUnitTable.tableID;

		// Only the together collections are cleared here. The ID and control lists are emptied by
		// destroy.
		m_nMainTogetherIdx.Clear();
		m_nSubTogetherIdx.Clear();

		// CTBoss units ignore aSkill and instead probe eight consecutive IDs starting at (tableID
		// << 4) + 1. For tableID 10 that is 161 through 168, and only IDs that exist in the skill
		// table are added.
		if (controller.get_UnitTable().monGroupType == MonGroupType.CTBoss)
		{
			int Length = 8;
			int FirstBossSkillID = (m_nUnitTableID << 4) + 1;
			SkillTableData table = null;

			for (int i = 0; i < Length; i++)
			{
				table = TableDataManager.instance.get_SkillTableData(FirstBossSkillID + i);
				if (table != null)
				{
					addSkillTypeControl(table);
				}
			}
		}
		else
		{
			// For other units, entries of zero or less and IDs missing from the table are skipped.
			// Entries at index haveSkillNum or later are kept only when their mainType is Sub_Add.
			// For example, with haveSkillNum 2, a Main skill at index 3 is dropped while a Sub_Add
			// at index 3 is registered.
			for (int i = 0; i < _aSkilList.Length; i++)
			{
				if (_aSkilList[i] > 0)
				{
					SkillTableData pSkillData = TableDataManager.instance.get_SkillTableData(_aSkilList[i]);
					if (pSkillData == null)
						continue;

					if (i >= haveSkillNum)
					{
						// 보유 스킬 보다 인덱스가 더 클(뒤에있을) 경우
						// 보조스킬만 호출 (pSkillData.mainRefValue)
						if (pSkillData.mainType != SkillMainType.Sub_Add)
							continue;
					}

					// 스킬 타입별 클래스 추가
					addSkillTypeControl(pSkillData);
				}
			}
		}

		// Units with table ID 203 start with 1000 added to their skill cooldown through the
		// controller.
		if (controller.get_UnitTable().tableID == 203)
		{
			controller.add_SkillCoolTime(1000.0f);
		}

		// Hero and HeroAI units get the same 1000 cooldown addition in a challenge tower concept
		// whose mode is AVOID or ARRIVE. This happens only while the battle is still in its
		// initChallengeTowerBattle state.
		ChallengeTowerConceptData TowerConceptData = ChallengeTowerManager.instance.GetSelectConceptData();
		if(null != TowerConceptData)
		{
			if(controller.get_TeamType() == TeamType.Hero || controller.get_TeamType() == TeamType.HeroAI)
			{
				if(BattleState.initChallengeTowerBattle == BattleManager.instance.battleState)
				{
					if(ChallengeTowerMode.AVOID == TowerConceptData.Mode || ChallengeTowerMode.ARRIVE == TowerConceptData.Mode)
					{
						controller.add_SkillCoolTime(1000.0f);
					}
				}
			}
		}
    }

    public override void InitRound()
    {
        // Lets every control reset its per-round state, visiting them in registration order.
        for (int i = 0; i < m_skillContList.Count; i++)
        {
            m_skillContList[i].initRound_Skill();
        }
    }

    // 스킬 타입별 클래스 추가
    private void addSkillTypeControl(SkillTableData _pData)
    {
        // Dispatches on mainType. Most types append the ID and a new control to the two parallel
        // lists. AddType and Main_SkillUp instead modify the control of the already registered
        // main skill, and NAtkChance registers nothing. Copy units that are not tower units get no
        // controls at all.
        if (_pData == null)
            return;

		if (UNIT_OWNER.CopyUnit == controller.unitOwnerType )
		{
			//복사 유닛이고 타워 유닛이 아니면 return 해줘서 클래스 추가 안해준다.
			if( controller.isTowerUnit == false )
			{
				return;
			}
		}

		switch (_pData.mainType)
        {
            case SkillMainType.Main:
                // A later Main entry overwrites m_nMainSkillIdx, so the main skill is the last
                // Main registered. Earlier ones stay in both lists.
                m_nMainSkillIdx = _pData.idx;
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new MainSkillTypeControl(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

            case SkillMainType.AddType:
                // AddType, Main_SkillUp and Main_Together only take effect after a Main skill has
                // been registered, so the order of aSkill matters. An AddType listed before its
                // Main is dropped without any error.
                if (m_nMainSkillIdx > 0)
                {
                    // The unit's level for this skill is passed as the rate of the added effect.
                    int nRate = controller.get_UnitData().getSkillLv(_pData.idx);
                    // m_skillIdList, m_skillControlList : indexOf 같은 index임
                    m_skillContList[m_skillIDList.IndexOf(m_nMainSkillIdx)].addSkillID(_pData.idx, nRate);
                }
                break;

            case SkillMainType.NAtkChance:
                break;

			case SkillMainType.NAtkPer:
				m_skillIDList.Add(_pData.idx);
				m_skillContList.Add(new NAtkPerSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
				break;

			case SkillMainType.HpLow:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new HPLowSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

			case SkillMainType.DeathTeam:
				m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new DeathTeamSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

			case SkillMainType.DeathEnemy:
				m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new DeathEnemySkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

            case SkillMainType.FirstSkill:
                // Only player-owned units register a first skill or a round-start buff. Other
                // owners reach the break with nothing stored.
                if (UNIT_OWNER.Player == controller.unitOwnerType)
                {
                    m_nFirstSkillIdx = _pData.idx;
                    if (SkillMainType.RoundStartBuff != _pData.mainType)           // 라운드 시작 스킬은 FirstSkill에 포함된다.
                    {
                        m_skillIDList.Add(_pData.idx);
                        m_skillContList.Add(new FirstSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                    }
                }                
                break;

            case SkillMainType.RoundStartBuff:
                if (UNIT_OWNER.Player == controller.unitOwnerType)
                {
                    // Round-start buffs get no control. run_FirstSkill builds a command for this
                    // ID directly.
                    m_nFirstBuffSkillIdx = _pData.idx;
                }
                break;

            case SkillMainType.Death:
                // As with Main, the last Death skill registered becomes the one that
                // run_DeathSkill and isAvailable_DeathSkill use.
                m_nDeathSkillIdx = _pData.idx;
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new DeathSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

            case SkillMainType.TombStone:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new TombStoneSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

            case SkillMainType.TargetMe:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new TargetMeSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

			case SkillMainType.Main_Together:
					if (0 < m_nMainSkillIdx)
				{
					// Main_Together IDs are recorded in m_nMainTogetherIdx and also registered as
					// normal controls, so run_Skill can look up and fire them right after the main
					// skill.
					m_nMainTogetherIdx.Add(_pData.idx);
					m_skillIDList.Add(_pData.idx);
					m_skillContList.Add(new MainTogetherTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
				}
				break;				
			case SkillMainType.Sub_Add:
				{
					// Dictionary.Add throws ArgumentException if the same Sub_Add ID is registered
					// twice.
					m_nSubTogetherIdx.Add(_pData.idx , _pData.mainRefValue);
					m_skillIDList.Add(_pData.idx);
					m_skillContList.Add(new MainTogetherTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
				}
				break;
			case SkillMainType.Main_SkillUp:
                if (0 < m_nMainSkillIdx)
                {
                    int nRate = controller.get_UnitData().getSkillLv(_pData.idx);
                    // m_skillIdList, m_skillControlList : indexOf 같은 index임
                    m_skillContList[m_skillIDList.IndexOf(m_nMainSkillIdx)].upgradeSkillMainSkill(_pData.idx, nRate);
                }
                break;

            case SkillMainType.TargetHpLow:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new TargetHPLowSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

            case SkillMainType.RaidBossAtkPer:
                m_skillIDList.Add(_pData.idx);
                // Both raid boss types use the same control class and are both added to
                // m_raidBossMainSkillList.
                RaidBossSkillTypeCont cont = new RaidBossSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx));
                m_skillContList.Add(cont);
                m_raidBossMainSkillList.Add(cont);
                break;

            case SkillMainType.RaidBossSkillPer:
                m_skillIDList.Add(_pData.idx);
                RaidBossSkillTypeCont cont2 = new RaidBossSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx));
                m_skillContList.Add(cont2);
                m_raidBossMainSkillList.Add(cont2);
                break;

            case SkillMainType.RaidBossReadySkill:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new RaidBossAddSkTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;
            case SkillMainType.TargetNoControl:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new TargetNoControlSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

            case SkillMainType.CoolTime:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new CoolTimeSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

            case SkillMainType.TotalDmg:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new TotalDmgSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;

            case SkillMainType.TeamHPLow:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new TeamHPLowSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;
            case SkillMainType.HpPerOrCoolTime:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new HpLowOrCoolTimeSkillTypeCont(_pData.idx, controller, m_pUnitAtkData.getSkillData(_pData.idx)));
                break;
            }
    }

    public override void destroy()
    {
        // Clears only the ID and control lists. The stored skill indices and together collections
        // keep their values until init runs again.
        m_skillIDList.Clear();
        m_skillContList.Clear();
    }

    public override void Update()
    {
        // Controls tick only while the battle manager reports a battle state.
        if (BattleManager.instance.isBattleState())
        {
            for (int i = 0; i < m_skillContList.Count; i++)
            {
                m_skillContList[i].Update();
            }
        }
    }

    public void run_Skill(int nSkillID)
    {
        run_Skill(nSkillID, false);
    }

    /// <summary>
    /// Precondition: nSkillID must be in m_skillIDList. Otherwise IndexOf returns -1 and indexing
    /// the control list throws.
    /// </summary>
    public void run_Skill(int nSkillID, bool _bGuildBattleChange)
    {
        m_nRunSkillID = nSkillID;
		controller.realRaidSkillIndex = m_nRunSkillID;
		// One attack ID, taken from the current clock ticks cast to int, goes to the started
		// control and to every together or sub skill fired below, which ties them to the same run.
		int _attackID = (int)DateTime.Now.Ticks;
        m_skillContList[m_skillIDList.IndexOf(m_nRunSkillID)].run_Skill(_bGuildBattleChange, _attackID);

        // The attack data's fields are read directly, so every ID that is run needs attack data in
        // m_pUnitAtkData.
        AttackData pData = m_pUnitAtkData.getSkillData(m_nRunSkillID);
		if ( pData.m_pSpaData != null )
		{
			// An SPA component is attached when the battle is not PvP, when ThreeBattleManager
			// uses an AI enemy, or when the unit is a hero.
			if ( !BattleManager.instance.isPvpBattle() || ThreeBattleManager.instance.aiEnemy || controller.get_TeamType() == TeamType.Hero)
			{
				controller.add_ComponentInGame(new SPAComponent( pData.m_pSpaData, controller, controller.get_AniSpeed( pData.m_aniState), m_nRunSkillID));
			}
		}
        setLookSkillTaget(TableDataManager.instance.get_SkillTableData(nSkillID));

		{
			//============================================================================
			// 합체 스킬에 의한 사용 스킬 강제 호출. 메인 스킬 이후의 호출 스킬이다.
			//============================================================================
			if (0 < m_nMainTogetherIdx.Count && m_nRunSkillID == m_nMainSkillIdx)
			{
				// This loop runs only when the started skill is the main skill. Each together ID
				// overwrites the main control's useFxSkillID, so after the loop it holds the last
				// together ID.
				for (int i = 0; i < m_nMainTogetherIdx.Count; i++)
				{
					//-------------------------------------------------------------------------------
					// FxSkillID는 보여지기만 하고 실제 계산은 이루어지지 않는 표현용 UI용 필드이다.
					//-------------------------------------------------------------------------------
					m_skillContList[m_skillIDList.IndexOf(m_nRunSkillID)].useFxSkillID = m_nMainTogetherIdx[i];
					m_skillContList[m_skillIDList.IndexOf(m_nMainTogetherIdx[i])].run_Skill(false, _attackID);
				}
			}

			//============================================================================
			// 합체 스킬에 의한 사용 스택 강제 보조가 사용(보이기만 보조스킬이 사용될 경우)
			//============================================================================
			if (0 < m_nSubTogetherIdx.Count)
			{
				// Offset of the running skill from the unit's (tableID << 4) base. With tableID 10
				// and running skill 163 the offset is 163 - 160 = 3, and every Sub_Add whose
				// mainRefValue is 3 is fired with the same attack ID.
				int nSubRunSkillLvCheck = m_nRunSkillID - (m_nUnitTableID << 4);

				var Enumerator = m_nSubTogetherIdx.GetEnumerator();
				while (Enumerator.MoveNext())
				{
					int nValue = Enumerator.Current.Value;
					if (nSubRunSkillLvCheck == nValue)
					{
						//-------------------------------------------------------------------------------
						// FxSkillID는 보여지기만 하고 실제 계산은 이루어지지 않는 표현용 UI용 필드이다.
						//-------------------------------------------------------------------------------
						m_skillContList[m_skillIDList.IndexOf(m_nRunSkillID)].useFxSkillID = Enumerator.Current.Key;
						m_skillContList[m_skillIDList.IndexOf(Enumerator.Current.Key)].run_Skill(false, _attackID);
					}
				}
			}
		}

		//-------------------------------------------------------------------------
        // 액티브 스킬 사용 사운드추가
        SoundManager.instance.playUnitFxSound(controller.get_UnitTable().mainSkillAddSnd(pData.skillID));

    }

    /// <summary>
    /// Removes the SPA component and resets the running control only when a skill is in progress.
    /// In every case m_nRunSkillID ends at 0.
    /// </summary>
    public void reset_Skill(bool isCancel)
    {
        if (m_nRunSkillID > 0)
        {
            controller.remove_ComponentInGame(ComponentType.SPAComponent);
            if (m_skillIDList.Contains(m_nRunSkillID))
            {
                m_skillContList[m_skillIDList.IndexOf(m_nRunSkillID)].reset_Skill(isCancel);
            }
                
        }
        m_nRunSkillID = 0;
    }

    public AttackData runSkillAttackData()
    {
        return get_SkillAttackData(m_nRunSkillID);
    }

    public AttackData get_SkillAttackData(int _nSkillID)
    {
        // Unknown IDs return null rather than throwing, because Contains guards the IndexOf.
        if (m_skillIDList.Contains(_nSkillID))
        {
            return m_skillContList[m_skillIDList.IndexOf(_nSkillID)].get_SkillAttackData();
        }
        return null;
    }

    /// <summary>
    /// Only the main skill's control receives the extra cooldown. Without a registered main skill
    /// the call does nothing.
    /// </summary>
    public void add_skillCoolTime(float _nAddTime)
    {
        if (m_skillIDList.Contains(m_nMainSkillIdx))
            m_skillContList[m_skillIDList.IndexOf(m_nMainSkillIdx)].addSkillCoolTime(_nAddTime);

    }

    /// <summary>
    /// Both cooldown queries report 0 when no main skill is registered.
    /// </summary>
    public override float get_SkillCoolTime(bool bMax)
    {
        if (!m_skillIDList.Contains(m_nMainSkillIdx))
            return 0.0f;

        return m_skillContList[m_skillIDList.IndexOf(m_nMainSkillIdx)].get_SkillCoolTime(bMax);
    }

    public override float get_SkillCoolGaugeValue()
    {
        if (m_skillIDList.Contains(m_nMainSkillIdx))
            return m_skillContList[m_skillIDList.IndexOf(m_nMainSkillIdx)].coolTimeGaugeValue;

        return 0.0f;
    }

    ///////////////////////////////////////////
    /// 스킬 조건 체크
    /// 응용 : 핫, 스킬
    ///////////////////////////////////////////

    // 사용 가능한 스킬이 있음
    // 스킬id return
    public int run_AvailableSkillID(bool _bStateCheckSkill)
    {
        // Walks the controls in registration order, runs the first available one and returns its
        // ID, or returns 0 when none is available. With _bStateCheckSkill true, only the seven
        // condition-triggered types in the switch below are considered. A Hero unit's main skill
        // is considered only in auto battle, or in a real-time raid with HeroAI.
        for (int i = 0; i < m_skillContList.Count; i++)
        {
            // 핫 스킬 사용
            // HeroAI일 경우
            // 영웅 스킬 사용(남은 스킬 포인트) 이를 허용하려면 아래 사용 조건 적용
            if (m_skillContList[i].skillID == m_nMainSkillIdx && m_TeamType == TeamType.Hero)
            {
                if (BattleState.RealRaidBattle == BattleManager.instance.battleState &&
                    RaidAIType.HeroAI == controller.get_RaidAIType())
                {
                    // 실시간 레이드 모드이고 AI일때에는 핫스킬이 사용된다.( 실시간 레이드에서 핫스킬은 서버의 요청에 의해 사용된다. )
                }
                else
                {
                    // Within this branch the STYX_BOOM main skill is skipped even in auto battle.
                    if (m_skillContList[i].skillID == DefineClass.STYX_BOOM_MAINSKILL_ID)
                    {
                        // Auto전투가 아니면 보스(Collabo Stage, Raid) 폭탄 터지는 스킬은 플레이어가 제어한다. 그외의 전투는 언제든 사용 가능
                        // 메인스킬은 사용되지 않고 쿨타임 스킬만 사용가능이다.
                        continue;
                    }
                    if (BattleManager.instance.bAuto == false)
                    {
                        // Auto전투가 아니면 플레이어가 제어하므로 메인 핫스킬은 pass로 넘어간다.
                        continue;
                    }
                }
            }


			// 스킬 검색이 유닛이 직접 쓰는 스킬인가?
            if (_bStateCheckSkill)
            {
                switch (m_skillContList[i].skillMainType)
                {
                    case SkillMainType.HpLow:
                    case SkillMainType.DeathTeam:
                    case SkillMainType.DeathEnemy:
                    case SkillMainType.TeamHPLow:
                    case SkillMainType.TargetNoControl:
                    case SkillMainType.CoolTime:
                    case SkillMainType.TotalDmg:
                        {
                            if (m_skillContList[i].isAvailableSkill())
                            {
                                run_Skill(m_skillContList[i].skillID);
                                return m_skillContList[i].skillID;
                            }
                        }
                        break;

                }
            }
            else if (m_skillContList[i].isAvailableSkill())
            {
                run_Skill(m_skillContList[i].skillID);
                return m_skillContList[i].skillID;
            }

        }

        return 0;
    }

    // 라운드 시작 스킬
    // 피격, 라운드 시작
    // 피격, 라운드 시잘, 스킬 공격
    public bool run_FirstSkill()
    {
        // 라운드 시작
        if (m_nFirstBuffSkillIdx > 0)
        {
            // 라운드 시작 버프 스킬을 먼저 사용한다.
            List<UnitSkillData> addskills = new List<UnitSkillData>();
            // The round-start buff, if any, is sent to SkillManager first at its own skill level,
            // using the normal attack data. The first skill then runs only if its control reports
            // that it is available. The return value is true only when the first skill ran,
            // whether or not a buff was sent.
            addskills.Add(new UnitSkillData(m_nFirstBuffSkillIdx, controller.get_UnitData().getSkillLv(m_nFirstBuffSkillIdx)));

            UnitSkillCmdData _BuffSkillData = new UnitSkillCmdData(controller, addskills, m_pUnitAtkData.getNorAtkData, false, false, 0);
            _BuffSkillData.m_bHeroSkill = controller.get_TeamType() == TeamType.Hero;

            SkillManager.instance.runRoundStartBuffSkill(_BuffSkillData);
        }
        // 피격
        if (m_skillIDList.Contains(m_nFirstSkillIdx))
        {
            if (m_skillContList[m_skillIDList.IndexOf(m_nFirstSkillIdx)].isAvailableSkill())
            {
                run_Skill(m_nFirstSkillIdx);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true only when the death skill was available and has been started.
    /// </summary>
    public bool run_DeathSkill()
    {
        // 전투 죽은뒤 사용 스킬 (deathSkillcont)
        if (isAvailable_DeathSkill())
        {
            run_Skill(m_nDeathSkillIdx);
            return true;
        }

        return false;
    }

    // 전투참여 정지(시뮬레이션)
    public void remove_DeathSkill()
    {
        // With the index at 0, isAvailable_DeathSkill returns false unless 0 is itself a
        // registered ID.
        m_nDeathSkillIdx = 0;
    }

    // 시뮬레이션
    public bool isAvailable_DeathSkill()
    {
        // Comparing with bAvailable is the same as requiring isAvailableSkill to be true. Contains
        // runs first, so a missing death skill yields false instead of an exception.
        bool bAvailable = true;

        // Death, DeathTeam, DeathEnemy 모두 사용한다.
        return m_skillIDList.Contains(m_nDeathSkillIdx) &&
            (m_skillContList[m_skillIDList.IndexOf(m_nDeathSkillIdx)].isAvailableSkill() == bAvailable);
    }

    // 자신 핫 스킬
    // 핫스킬, 피격
    public bool run_MainSkill(bool _bGuildBattleChange)
    {
        // 메인 핫스킬 (m_nMainSkillIdx)
        if (m_skillContList[m_skillIDList.IndexOf(m_nMainSkillIdx)].isAvailableSkill())
        {
            // Precondition: a main skill must be registered. With none, IndexOf gives -1 and the
            // list indexer throws.
            run_Skill(m_nMainSkillIdx, _bGuildBattleChange);
            return true;
        }
        return false;
    }

    // UIBattle Skill의 스킬 실행(숀-부메) 입력 - round가 끝나면 알아서 정상 복귀 - 1회 발동
    public bool run_UIBattleSkill(int nSkillID)
    {
        // 메인 핫스킬 (m_nMainSkillIdx)
        if (m_skillIDList.Contains(nSkillID))
        {
            // Any registered ID is run, not only the main skill, and availability is not checked.
            run_Skill(nSkillID);
            return true;
        }
        return false;
    }   

    /// <summary>
    /// No turning happens when there is no table data, when the unit is angry, or when a control
    /// target exists and the skill targets the enemy team. For the nine target conditions listed,
    /// UnitManager picks the unit that matches the condition, searching from this unit's position
    /// on the team the skill is sent to, and that unit becomes the target. Other conditions leave
    /// the current target unchanged.
    /// </summary>
    private void setLookSkillTaget(SkillTableData _pData)
    {
        // 스킬 사용시 타겟 바라보기
        if (_pData != null && !controller.isAngry())
        {
            // 컨트롤 유닛인데 타겟 우선 공격 스킬일 경우
            if (null != controller.get_ControlTargetUnit)
            {
                if (SkillTarget.EnemyTeam == _pData.target)
                {
                    return;
                }
            }

            switch(_pData.targetCondi)
            {
                case SkillTargetCondi.HpLow:
                case SkillTargetCondi.HpHigh:
                case SkillTargetCondi.ADLow:
                case SkillTargetCondi.ADHigh:
                case SkillTargetCondi.APLow:
                case SkillTargetCondi.ApHigh:
                case SkillTargetCondi.Random:
                case SkillTargetCondi.NowHpLow:
                case SkillTargetCondi.LongRange:
                    TeamType _team = UnitManager.instance.get_SkillSendTeamType(controller.get_TeamType() == TeamType.Hero, _pData.target);
                    ComponentController _target = UnitManager.instance.get_SkillTypeCondiUnit(_team, _pData.targetCondi, controller.get_Pos(), null);
                    if (_target != null)
                    {
                        controller.set_Target(_target, false);
                        controller.set_LookAtTarget(_target.get_Pos());   // 스킬 에서는 보여지지 않으나 업데이트에러 방지
                    }
                    break;
            }            
        }
    }

    public enum SkillState
    {
        Wait = 0,
        RunSkill = 1,
    }

}





///////////////////////////////////////
/// class SpSkillComponent
///////////////////////////////////////
public class SpSkillComponent : ComponentBase
{
    private UnitTableData m_UnitDataTable;
    private int m_nRunSkillID = 0;
    private TeamType m_TeamType;
    /// <summary>
    /// Attack data of the charge-magic skill found in init. run_Skill uses it to launch a link
    /// skill instead of a plain special skill.
    /// </summary>
    private AttackData chargeDmgAttackData;

    /// <summary>
    /// Countdown in seconds to the next availability check. It starts at 0, so the first battle
    /// frame checks, and it is then reset to MaxCheckTime.
    /// </summary>
    private float m_nCheckTime = 0f;
    private int m_nCheckIndex = 0;
    private float MaxCheckTime = 0.5f;
    protected List<int> m_skillIDList = new List<int>();
    protected List<SpSkillTypeControl> m_skillContList = new List<SpSkillTypeControl>();

    /// <summary>
    /// These three lists hold skill IDs, not control positions. Round-start buff and death IDs have
    /// no control and are run by building a command directly.
    /// </summary>
    private List<int> m_nFirstBuffSkillIdx = new List<int>();
    private List<int> m_nDeathSkillIdx = new List<int>();
    private List<int> m_nNorAtkSkillIdx = new List<int>();

    public SpSkillComponent(ComponentController _con) : base(_con)
    {
    }

    /// <summary>
    /// Only player-owned units get special skills. Each spSkillIdx entry of 50000 or more is
    /// registered by its type, and then the unit table's aSkill is scanned for charge-magic skills.
    /// </summary>
    public override void init()
    {
        comType = ComponentType.SpSkillComponent;
        m_TeamType = controller.get_TeamType();

        m_nFirstBuffSkillIdx.Clear();
        m_nDeathSkillIdx.Clear();
        m_nNorAtkSkillIdx.Clear();

        if (UNIT_OWNER.Player == controller.unitOwnerType)
        {
            // 스킬 세팅
            int nlength = controller.get_UnitData().spSkillIdx.Length;
            for (int i = 0; i < nlength; i++)
            {
                int nSkillID = (int)(controller.get_UnitData().spSkillIdx[i]);
                if (nSkillID >= 50000)    // 스킬 ID는 5만 이상
                {
                    addSpSkillTypeControl(nSkillID, TableDataManager.instance.get_SkillTableData(nSkillID));
                }
            }

            // 몬스터 기본스킬도 추가 일단 사망스킬만
            if (null != controller.get_UnitTable())
            {
                // 덤의 보유 스킬까지. 합체, 연계스킬 제외
                int[] _aSkilList = controller.get_UnitTable().aSkill;  // 유닛 스킬
                int haveSkillNum = controller.get_UnitData().haveSkillNum;   //실제 보유 스킬
                for (int i = 0; i < _aSkilList.Length; i++)
                {
                    if (_aSkilList[i] > 0)
                    {
                        SkillTableData pSkillData = TableDataManager.instance.get_SkillTableData(_aSkilList[i]);
                        if (pSkillData == null)
                            continue;

                        // Indices 0 through haveSkillNum inclusive are checked. A charge-magic
                        // skill is queued with the death skills, and its attack data replaces any
                        // found earlier, so the last match wins.
                        if (i <= haveSkillNum)
                        {
                            // 차지공격 스킬
                            if (SkillCommandType.ChargeMagicDmg == pSkillData.cmdType)
                            {
                                m_nDeathSkillIdx.Add(_aSkilList[i]);
                                chargeDmgAttackData = controller.get_SkillAttackData(_aSkilList[i]);
                            }
                        }
                    }
                }
            }
        }
    }

    public override void InitRound()
    {
        for (int i = 0; i < m_skillContList.Count; i++)
        {
            m_skillContList[i].initRound_Skill();
        }
    }

    // 스킬 타입별 클래스 추가
    private void addSpSkillTypeControl(int _nIdx, SkillTableData _pData)
    {
        if (_pData == null)
            return;

        // RoundStartBuff and Death only record the ID. The two normal-attack types are also listed
        // in m_nNorAtkSkillIdx for run_NorAtkAddSkill. Types not listed in the switch are dropped.
        switch (_pData.mainType)
        {
            case SkillMainType.NAtkChance:
                m_nNorAtkSkillIdx.Add(_nIdx);
                m_skillIDList.Add(_nIdx);
                m_skillContList.Add(new NAtkChanceSpCont(_pData.idx, controller));
                break;
            case SkillMainType.HpLow:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new HPLowSpCont(_pData.idx, controller));
                break;
            case SkillMainType.RoundStartBuff:  // RandomAppear 무한 시전 가능해서 체인지 베리어로 바꿈
                m_nFirstBuffSkillIdx.Add(_nIdx);
                break;
            case SkillMainType.NAtkTargetHpLow:
                m_nNorAtkSkillIdx.Add(_nIdx);
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new NAtkTargetHPLowSpCont(_pData.idx, controller));
                break;
            case SkillMainType.TargetMe:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new TargetMeSpCont(_pData.idx, controller));
                break;
            case SkillMainType.Death:
                m_nDeathSkillIdx.Add(_nIdx);
                break;
            case SkillMainType.DeathEnemy:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new DeathEnemySpCont(_pData.idx, controller));
                break;
            case SkillMainType.NSecNotDmg:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new NSecNotDmgSpCont(_pData.idx, controller));
                break;
            case SkillMainType.NSecNoTagetMe:
                m_skillIDList.Add(_pData.idx);
                m_skillContList.Add(new NSecNoTagetMeSpCont(_pData.idx, controller));
                break;
        }
    }

    public override void destroy()
    {
        m_skillIDList.Clear();
        m_skillContList.Clear();
    }

    public override void Update()
    {
        if (BattleManager.instance.isBattleState())
        {
            // Every frame updates each control. Time-checked controls are tested for availability
            // only on frames where the countdown has reached zero, which is roughly every 0.5
            // seconds of battle time.
            m_nCheckTime -= Time.deltaTime;
            for (int i = 0; i < m_skillContList.Count; i++)
            {
                m_skillContList[i].Update();
                // 체크 스킬 발동
                if (m_nCheckTime <= 0f)
                {
                    if (m_skillContList[i].timeCheckSkill && m_skillContList[i].isAvailableSkill())
                    {
                        // A DeathEnemy control whose table cooldown is 0 fires runCount times in
                        // one check, so with runCount 3 the skill runs three times in the same
                        // frame. With a nonzero cooldown it fires once.
                        if (m_skillContList[i].skillMainType == SkillMainType.DeathEnemy)        // 멀티 히트 
                        {
                            if (TableDataManager.instance.get_SkillTableData(m_skillContList[i].skillID).coolTime == 0f)
                            {
                                for (int j = 0; j < m_skillContList[i].runCount; j++)
                                    run_Skill(m_skillContList[i].skillID, null);
                            }
                            else
                            {
                                run_Skill(m_skillContList[i].skillID, null);
                            }
                        }
                        else
                        {
                            run_Skill(m_skillContList[i].skillID, null);
                        }
                        
                    }
                }
            }
            // The timer is reset after the loop, so every control sees the same expired timer
            // during that frame.
            if (m_nCheckTime <= 0f)
            {
                // 시뮬레이션
                m_nCheckTime = MaxCheckTime;
            }
        }
    }

    /// <summary>
    /// Builds a one-skill command at level 1 and targets _target, or the controller's current
    /// target when _target is null. A charge-magic skill with stored attack data is launched as a
    /// link skill at that data's spawn position, and everything else goes to runSpSkill. If the ID
    /// has a control, that control is then told the skill ran.
    /// </summary>
    private void run_Skill(int nSkillID, ComponentController _target)
    {
        m_nRunSkillID = nSkillID;
		controller.realSpSkillIndex = m_nRunSkillID;
        List<UnitSkillData> addskills = new List<UnitSkillData>();
        addskills.Add(new UnitSkillData(m_nRunSkillID, 1));
        AttackData _chargeData = null;
        if (SkillCommandType.ChargeMagicDmg == addskills[0].cmdType && chargeDmgAttackData != null)
            _chargeData = chargeDmgAttackData;
        UnitSkillCmdData data = new UnitSkillCmdData(controller, addskills, _chargeData, false, false, 0);
        data.m_bHeroSkill = controller.get_TeamType() == TeamType.Hero;
        data.m_target = _target;
        if (data.m_target == null)
            data.m_target = controller.get_TargetUnit();
        if (null != _chargeData)
            SkillManager.instance.makeLinkSkill(_chargeData.attackEffectName, _chargeData.atk_spwanPos.position, data, Quaternion.identity);
        else
            SkillManager.instance.runSpSkill(data);

        // 차지 마법은 skillcont를 갖고 있지 않다.
        if (m_skillIDList.Contains(m_nRunSkillID))
        {
            
            m_skillContList[m_skillIDList.IndexOf(m_nRunSkillID)].run_Skill();
        }
            
    }

    // 부활 스킬
    public void run_RevivalSpSkill()
    {
        // Of the round-start buff IDs, only those whose table cmdType is Blood_Shild are run. IDs
        // missing from the table are skipped.
        if (m_nFirstBuffSkillIdx.Count > 0)
        {
            for (int i = 0; i < m_nFirstBuffSkillIdx.Count; i++)
            {
                var table = TableDataManager.instance.get_SkillTableData(m_nFirstBuffSkillIdx[i]);
                if (null == table)
                {
                    continue;
                }

                SkillCommandType skillType = table.cmdType;

                if (SkillCommandType.Blood_Shild != skillType)
                {
                    continue;
                }

                run_Skill(m_nFirstBuffSkillIdx[i], null);
            }
        }
    }
    // 쉴드 체인지(라스트 찬스)
    public bool check_LastChance()
    {
        // Reports whether a LAST_CHANCESKILL control exists and is available, without running it.
        for (int i = 0; i < m_skillContList.Count; i++)
        {
            if (DefineClass.LAST_CHANCESKILL == m_skillContList[i].skillID)
            {
                if (m_skillContList[i].isAvailableSkill())
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runs the first LAST_CHANCESKILL control directly, with no availability check and no command
    /// sent through SkillManager. It returns false when no such control is registered.
    /// </summary>
    public bool run_LastSkill()
    {
        for (int i = 0; i < m_skillContList.Count; i++)
        {
            if (DefineClass.LAST_CHANCESKILL == m_skillContList[i].skillID)
            {
                m_skillContList[i].run_Skill();
                return true;
            }
        }
        return false;
    }

    // 정령 첫 스킬
    public void run_FirstSkill()
    {
        // 라운드 시작
        if (m_nFirstBuffSkillIdx.Count > 0)
        {
            // Every round-start buff ID is run here regardless of cmdType, unlike
            // run_RevivalSpSkill.
            for (int i = 0; i < m_nFirstBuffSkillIdx.Count; i++)
            {
                run_Skill(m_nFirstBuffSkillIdx[i], null);
            }
        }
    }

    // 정령 사망 스킬
    public void run_DeathSkill( ComponentController _killer)
    {
        // 전투 죽은뒤 사용 스킬 (deathSkillcont)
        for (int i = 0; i < m_nDeathSkillIdx.Count; i++)
        {
            // A death skill with mainRefValue 1 targets the killer and runs only if the killer
            // exists and is still alive. Other death skills, including charge skills queued in
            // init, run on the current target. The table entry is read directly, so every queued
            // ID must exist in the skill table.
            if (TableDataManager.instance.get_SkillTableData(m_nDeathSkillIdx[i]).mainRefValue == 1)
            {
                if (_killer != null && _killer.check_UnitLive())
                {
                    controller.set_Target(_killer, true);
                    run_Skill(m_nDeathSkillIdx[i], _killer);
                }
            }
            else
            {
                run_Skill(m_nDeathSkillIdx[i], null);
            }
        }
    }

    //// 정령 기본공격 스킬(연속공격)
    public void run_NorAtkAddSkill(ComponentController _target)
    {
        // Runs every available normal-attack skill, not just the first. Each listed ID must have a
        // control, because an IndexOf of -1 would make the indexer throw.
        m_nCheckIndex = 0;
        for (int i = 0; i < m_nNorAtkSkillIdx.Count; i++)
        {
            m_nCheckIndex = m_skillIDList.IndexOf(m_nNorAtkSkillIdx[i]);
            if (m_skillContList[m_nCheckIndex].isAvailableSkill())
            {
                run_Skill(m_skillContList[m_nCheckIndex].skillID, _target);
            }
        }
    }

}
///////////////////////////////////////
/// class DotComponent
///////////////////////////////////////
public class DotComponent : ComponentBase
{
    /// <summary>
    /// One effect object per DotType slot, indexed by the enum's int value. DotType.Max sets the
    /// array size.
    /// </summary>
    protected GameObject[] m_EffectObj = new GameObject[(int)DotType.Max];
    /// <summary>
    /// Active DoT entries for each type. A type key is removed once its list is empty.
    /// </summary>
    private Dictionary<DotType, List<DotData>> dotDic = new Dictionary<DotType, List<DotData>>();

    /// <summary>
    /// The component starts in the Run state with its first DoT already applied. Later DoTs are
    /// added to the same component through add_Dot.
    /// </summary>
    public DotComponent(ComponentController _con, DotType _type, DamageData _pDmgData, float endTime) : base(_con)
    {
        comType = ComponentType.DotComponent;
        add_Dot(_type, _pDmgData, endTime);
        m_State = CompState.Run;
    }

    public override void InitRound()
    {
        // Removes itself from the controller, drops every type together with its effect, and marks
        // itself ended, so DoTs do not carry over into a new round.
        controller.remove_ComponentInGame(ComponentType.DotComponent);
        for (DotType i = DotType.PoisonDamage; i < DotType.Max; i++)
        {
            if (dotDic.ContainsKey(i))
            {
                destroy(i);
            }
        }
        m_State = CompState.End;
    }

    public override void init()
    { }

    public bool isExistDotType(DotType _type)
    {
        if (dotDic.ContainsKey(_type))
            return true;
        
        return false;
    }

    /// <summary>
    /// Pause toggles only while the component has not ended, which relies on End coming after Pause
    /// and Run in CompState.
    /// </summary>
    public override void pauseUnit(bool isPause)
    {
        if (m_State < CompState.End)
            m_State = (isPause ? CompState.Pause : CompState.Run);
    }

    public override void Update()
    {
        if (m_State == CompState.Run)
        {
            for (DotType i = DotType.PoisonDamage; i < DotType.Max; i++)
            {
                if (dotDic.ContainsKey(i))
                {
                    // Iterating backward lets RemoveAt drop finished entries without skipping the
                    // next one. An entry is finished when DotData.Update returns false.
                    for (int j = dotDic[i].Count - 1; j >= 0; j--)
                    {
                        if (!dotDic[i][j].Update())
                            dotDic[i].RemoveAt(j);
                    }
                    if (dotDic[i].Count == 0)
                        destroy(i);
                }
            }
            // Once every type has expired, the component removes itself from the controller and
            // stops.
            if (dotDic.Count == 0)
            {
                controller.remove_ComponentInGame(ComponentType.DotComponent);
                m_State = CompState.End;
            }
        }
    }

    public void destroy(DotType _type)
    {
        // The array slot is not cleared, but Unity's == reports a destroyed object as null, so a
        // later add_Dot of the same type creates a new effect.
        dotDic.Remove(_type);
        if (m_EffectObj[(int)_type] != null)
        {
            GameObject.Destroy(m_EffectObj[(int)_type]);
        }
    }

    public override void destroy()
    {
        for (DotType i = DotType.PoisonDamage; i < DotType.Max; i++)
        {
            if (m_EffectObj[(int)i] != null)
            {
                GameObject.Destroy(m_EffectObj[(int)i]);
            }
        }
        dotDic.Clear();
    }

    /// <summary>
    /// The first DoT of a type creates its head effect. While that effect exists, a new Damage or
    /// Bleeding DoT is ignored entirely. A new Burn replaces any running Burn entries, so burns
    /// refresh instead of stacking, while other types add another entry. Each accepted DoT deals
    /// one hit at once through set_Damage, then adds a DotData whose callback deals the later hits.
    /// </summary>
    public virtual void add_Dot(DotType _type, DamageData _pDmgData, float endTime)
    {
        if (m_EffectObj[(int)_type] == null)
        {
            m_EffectObj[(int)_type] = EffectManager.instance.make_DotDamage(_type, controller, UnitEffPos.Head);
        }
        else
        {
            // 새로운 도트가 추가될수 있으니 그 외의 것은 duration만 적용
            if (_type == DotType.Damage || _type == DotType.Bleeding)
                return;
        }
        
        if(_type == DotType.Burn && dotDic.ContainsKey(_type))
        {
            dotDic[_type].Clear();
        }

        controller.set_Damage(new DamageData(_pDmgData,_pDmgData.skillTableID), true);

        if (!dotDic.ContainsKey(_type))
        {
            dotDic.Add(_type, new List<DotData>());
        }
        dotDic[_type].Add(new DotData(new OnDotUpdateEvent(dotUpdateEvent), _pDmgData, endTime));
    }

    /// <summary>
    /// Ticks reported by DotData cause damage only while the battle manager reports a battle state.
    /// Ticks outside it are dropped.
    /// </summary>
    private void dotUpdateEvent(DamageData _pData)
    {
        if (BattleManager.instance.isBattleState())
        {
            controller.set_Damage(new DamageData(_pData, _pData.skillTableID), true);
        }
    }
}
