/*
 * Each class decides whether one skill may fire by answering isAvailableSkill from table settings
 * and live battle state. The first four classes derive from SkillTypeControl and take AttackData;
 * the rest derive from SpSkillTypeControl. Every constructor reads coolTime into skillDelay and,
 * except TombStoneSkillTypeCont, reads mainRefValue as its threshold. Most checks first require
 * SkillDelayTime to be zero or below; where Update is overridden here, it subtracts Time.deltaTime
 * from that value or adds it to an idle timer. Several checks remember the last value they saw and
 * react only to a change from it.
 */
using UnityEngine;

/// <summary>
/// 액션스킬의 패시브 스킬 그룹
/// </summary>


//타겟의 체력이 일정수치 이하 일때
//작동가능구분 : 가로

public class TargetHPLowSkillTypeCont : SkillTypeControl
{
	/// <summary>
	/// Percentage threshold from mainRefValue: the target qualifies when its HP is at or below this
	/// share of its max HP.
	/// </summary>
	private int m_nHpPer;

	private float m_nHP;

	private float m_nMaxHp;

	public TargetHPLowSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData)
		: base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		m_nHpPer = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
		reset_Skill();
	}

	public override void initRound_Skill()
	{
		SkillDelayTime = 0f;
	}

	public override bool isAvailableSkill()
	{
		// HP and max HP are read fresh from the current target on each call. For example, 30 of
		// 200 HP is 15%, which passes a threshold of 20.
		if (!(SkillDelayTime > 0f) && m_pCon.get_TargetUnit() != null)
		{
			m_nHP = m_pCon.get_TargetUnit().get_UnitData(StatType.Hp);
			m_nMaxHp = m_pCon.get_TargetUnit().get_UnitData(StatType.MaxHp);
			return m_nHP / m_nMaxHp * 100f <= (float)m_nHpPer;
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		// The value keeps falling below zero while idle, which is harmless because the check only
		// asks that it not be above zero.
		SkillDelayTime -= Time.deltaTime;
	}
}


//나를 지속적으로 타겟팅한 유닛의 숫자가 커질때
//(스킬액션중에는 스킬이 누락됨)
//작동가능구분 : 가로

public class TargetMeSkillTypeCont : SkillTypeControl
{
	private TeamType m_targetTeam;
	/// <summary>
	/// Minimum number of opposing units that must be targeting this unit at once.
	/// </summary>
	private int m_nTagetMeCnt;

	public TargetMeSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData)
		: base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		m_nTagetMeCnt = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
		// A Hero watches Monsters; any other team type watches Heroes.
		m_targetTeam = ((m_pCon.get_TeamType() == TeamType.Hero) ? TeamType.Monster : TeamType.Hero);
	}

	public override void initRound_Skill()
	{
		reset_Skill(true);
		SkillDelayTime = 0f;
	}

	public override bool isAvailableSkill()
	{
		// With a table value of 3, the skill passes once three or more opposing units target this
		// unit.
		if (!(SkillDelayTime > 0f) && m_nTagetMeCnt <= UnitManager.instance.get_TargetMeUnitNum(m_pCon, m_targetTeam))
		{
			return true;
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		SkillDelayTime -= Time.deltaTime;
	}
}

//죽음유닛이 나왔을때
//작동가능구분 : 가로

public class TombStoneSkillTypeCont : SkillTypeControl
{
	/// <summary>
	/// m_nHeroTeamCnt and m_nMonsterTeamCnt remember the last team sizes seen. They start at zero,
	/// so the first check only records the current sizes.
	/// </summary>
	private int m_nHeroTeamCnt;

	private int m_nMonsterTeamCnt;

	private int m_nTmpCnt;

	public TombStoneSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData)
		: base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
	}

	public override void initRound_Skill()
	{
		reset_Skill(true);
		SkillDelayTime = 0f;
	}

	public override bool isAvailableSkill()
	{
		if (!(SkillDelayTime > 0f))
		{
			ComponentController componentController = null;
			// A rise in team size only updates the remembered count. A drop counts as a death, and
			// the remembered count is lowered even when no tombstone unit comes back, so the same
			// drop is not reported twice.
			m_nTmpCnt = BattleManager.instance.get_TeamUnitNum(TeamType.Hero);
			if (m_nHeroTeamCnt < m_nTmpCnt)
			{
				m_nHeroTeamCnt = m_nTmpCnt;
			}
			else if (m_nHeroTeamCnt > m_nTmpCnt)
			{
				m_nHeroTeamCnt = m_nTmpCnt;
				componentController = UnitManager.instance.get_TombStoneUnit(TeamType.Hero);
				if (componentController != null)
				{
					m_pCon.resetTargetUnit();
					m_pCon.set_LookAtTarget(componentController.get_Pos());
					// Returning here skips the Monster check for this call; a Monster drop is
					// still seen on a later call, because its count has not been updated yet.
					return true;
				}
			}
			m_nTmpCnt = BattleManager.instance.get_TeamUnitNum(TeamType.Monster);
			if (m_nMonsterTeamCnt < m_nTmpCnt)
			{
				m_nMonsterTeamCnt = m_nTmpCnt;
			}
			else if (m_nMonsterTeamCnt > m_nTmpCnt)
			{
				m_nMonsterTeamCnt = m_nTmpCnt;
				componentController = UnitManager.instance.get_TombStoneUnit(TeamType.Monster);
				if (componentController != null)
				{
					m_pCon.resetTargetUnit();
					m_pCon.set_LookAtTarget(componentController.get_Pos());
					return true;
				}
			}
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		SkillDelayTime -= Time.deltaTime;
	}
}

//총데미지가 일정 수치를 지나갈때
//작동가능구분 : 가로

public class TotalDmgSkillTypeCont : SkillTypeControl
{
	/// <summary>
	/// Damage already used up by earlier triggers; it is cleared each round.
	/// </summary>
	private int m_nUseDamage;
	private int m_nUnitDamage;
	private int m_nRunDamage;

	public TotalDmgSkillTypeCont(int nSkillID, ComponentController _pCon, AttackData _pAtkData)
		: base(nSkillID, _pCon, _pAtkData)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		// Step size is mainRefValue percent of this unit's max HP, truncated. For example, MaxHp
		// 1000 with a value of 25 gives 250.
		m_nRunDamage = (int)(m_pCon.get_UnitData(StatType.MaxHp) * 0.01f * (float)TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue);
	}

	public override void initRound_Skill()
	{
		base.initRound_Skill();
		m_nUseDamage = 0;
	}

	public override void Update()
	{
		base.Update();
		SkillDelayTime -= Time.deltaTime;
	}

	public override bool isAvailableSkill()
	{
		if (SkillDelayTime <= 0f)
		{
			m_nUnitDamage = (int)m_pCon.get_UnitData(StatType.TotalDmg);
			// A positive step is required, or the loop below could never end. The loop moves the
			// used amount forward by whole steps, so crossing several steps at once still fires
			// only once. For example, with a step of 250, used 0 and TotalDmg 620, used becomes
			// 500, and the next trigger needs 750.
			if (m_nRunDamage > 0 && m_nUseDamage + m_nRunDamage <= m_nUnitDamage)
			{
				do
				{
					m_nUseDamage += m_nRunDamage;
				}
				while (m_nUseDamage + m_nRunDamage <= m_nUnitDamage);
				return true;
			}
		}
		return false;
	}
}

/// <summary>
/// 액션스킬의 스페셜 스킬 그룹
/// </summary>
//체력이 일정 체력 아래일때 애니메이션 액션을 실행함과 동시에 무조건 발동함
//작동가능구분 : 세로

public class HPLowSpCont : SpSkillTypeControl
{
	private int m_nHpPer;

	private float m_nHP;

	private float m_nMaxHp;

	public HPLowSpCont(int nSkillID, ComponentController _pCon)
		: base(nSkillID, _pCon)
	{
		m_bTimeCheck = true;
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		m_nHpPer = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
		// Max HP is captured only here, so a later change to MaxHp is not seen by this check.
		m_nMaxHp = m_pCon.get_UnitData(StatType.MaxHp);
		// Starting at max HP means the first evaluation happens only after HP moves away from
		// full.
		m_nHP = m_nMaxHp;
		reset_Skill();
	}

	public override void initRound_Skill()
	{
		m_nHP = m_nMaxHp;
		SkillDelayTime = 0f;
	}

	public override bool isAvailableSkill()
	{
		// The threshold test runs once per HP change, not on every poll. A change that happens
		// during cooldown is still caught afterwards, because m_nHP is not updated until then. For
		// example, max 500 with threshold 40 and HP 190 gives 38%, which passes.
		if (!(SkillDelayTime > 0f) && m_nHP != m_pCon.get_UnitData(StatType.Hp))
		{
			m_nHP = m_pCon.get_UnitData(StatType.Hp);
			return m_nHP / m_nMaxHp * 100f <= (float)m_nHpPer;
		}
		return false;
	}
}

//일반공격 할때 애니메이션 액션을 실행시 확률을 걸어 발동 가능함
//작동가능구분 : 가로

public class NAtkChanceSpCont : SpSkillTypeControl
{
	private int m_nAtkPer;

	public NAtkChanceSpCont(int nSkillID, ComponentController _pCon)
		: base(nSkillID, _pCon)
	{
		m_nAtkPer = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		SkillDelayTime = 0f;
		Debug.Log("NAtkChanceSpCont Make m_nAtkPer=" + m_nAtkPer);
	}

	public override void initRound_Skill()
	{
		base.initRound_Skill();
	}

	public override bool isAvailableSkill()
	{
		// No cooldown is checked here. The integer Random.Range excludes 100, so rolls run from 0
		// to 99, and a value of 30 passes on 31 of the 100 outcomes.
		return Random.Range(0, 100) <= m_nAtkPer;
	}
}

//공격시 타겟이 일정수치 이하의 체력일때
//작동가능구분 : 가로

public class NAtkTargetHPLowSpCont : SpSkillTypeControl
{
	private int m_nHpPer;

	private float m_nHP;

	private float m_nMaxHp;

	public NAtkTargetHPLowSpCont(int nSkillID, ComponentController _pCon)
		: base(nSkillID, _pCon)
	{
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		m_nHpPer = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
		reset_Skill();
	}

	public override void initRound_Skill()
	{
		SkillDelayTime = 0f;
	}

	public override bool isAvailableSkill()
	{
		// Same ratio test as TargetHPLowSkillTypeCont, applied to whichever unit is the current
		// target.
		if (!(SkillDelayTime > 0f) && m_pCon.get_TargetUnit() != null)
		{
			m_nHP = m_pCon.get_TargetUnit().get_UnitData(StatType.Hp);
			m_nMaxHp = m_pCon.get_TargetUnit().get_UnitData(StatType.MaxHp);
			return m_nHP / m_nMaxHp * 100f <= (float)m_nHpPer;
		}
		return false;
	}
}

//일정시간동안 타겟팅이 없을때
//공격명령이 내려졌을때 초기화됨 -- 즉 공격당하지 않을때 발동
//작동가능구분 : 가로

public class NSecNoTagetMeSpCont : SpSkillTypeControl
{
	/// <summary>
	/// Required seconds without being targeted, taken from mainRefValue; m_nNoTargetTime is the
	/// running idle timer that Update advances.
	/// </summary>
	private float m_nRunTargetTime;

	private float m_nNoTargetTime;

	private TeamType m_targetTeam;

	public NSecNoTagetMeSpCont(int nSkillID, ComponentController _pCon)
		: base(nSkillID, _pCon)
	{
		m_bTimeCheck = true;
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		m_nRunTargetTime = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
		m_targetTeam = ((m_pCon.get_TeamType() == TeamType.Hero) ? TeamType.Monster : TeamType.Hero);
		reset_Skill();
		Debug.Log("NSecNoTagetMeSpCont Make " + m_nSkillID + " , " + m_nRunTargetTime);
	}

	public override void initRound_Skill()
	{
		reset_Skill(true);
		SkillDelayTime = 0f;
		m_nNoTargetTime = 0f;
	}

	public override void run_Skill()
	{
		base.run_Skill();
		// Clearing the timer after use means the next trigger needs another full idle period.
		m_nNoTargetTime = 0f;
	}

	public override bool isAvailableSkill()
	{
		if (!(SkillDelayTime > 0f))
		{
			int targetMeUnitNum = UnitManager.instance.get_TargetMeUnitNum(m_pCon, m_targetTeam);
			// Targeting is looked at only after cooldown, so being targeted during cooldown does
			// not reset the timer, which keeps growing meanwhile.
			if (targetMeUnitNum > 0)
			{
				m_nNoTargetTime = 0f;
			}
			else if (m_nNoTargetTime >= m_nRunTargetTime)
			{
				return true;
			}
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		m_nNoTargetTime += Time.deltaTime;
	}
}

//일정시간동안 입은 데미지가 없을때
//작동가능구분 : 가로

public class NSecNotDmgSpCont : SpSkillTypeControl
{
	/// <summary>
	/// Required seconds with no rise in TotalDmg, taken from mainRefValue.
	/// </summary>
	private float m_nRunDmgTime;

	private float m_nNoDmgTime;

	private int m_nUnitDamage;

	public NSecNotDmgSpCont(int nSkillID, ComponentController _pCon)
		: base(nSkillID, _pCon)
	{
		m_bTimeCheck = true;
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		m_nRunDmgTime = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
		reset_Skill();
	}

	public override void initRound_Skill()
	{
		reset_Skill(true);
		SkillDelayTime = 0f;
		m_nNoDmgTime = 0f;
		m_nUnitDamage = 0;
	}

	public override void run_Skill()
	{
		base.run_Skill();
		m_nNoDmgTime = 0f;
	}

	public override bool isAvailableSkill()
	{
		if (!(SkillDelayTime > 0f))
		{
			// Any rise over the remembered TotalDmg restarts the timer. The first reading in a
			// round is compared with zero, so any damage already counted restarts it once.
			int num = (int)m_pCon.get_UnitData(StatType.TotalDmg);
			if (m_nUnitDamage < num)
			{
				m_nUnitDamage = num;
				m_nNoDmgTime = 0f;
			}
			else if (m_nRunDmgTime <= m_nNoDmgTime)
			{
				return true;
			}
		}
		return false;
	}

	public override void Update()
	{
		base.Update();
		// Runs every frame, cooldown or not, so the quiet period can build up during cooldown.
		m_nNoDmgTime += Time.deltaTime;
	}
}

//나를 지속적으로 타겟팅한 유닛의 숫자가 커질때
//(스킬액션중에는 스킬이 누락됨)
//작동가능구분 : 가로

public class TargetMeSpCont : SpSkillTypeControl
{
	private TeamType m_targetTeam;
	private int m_nTagetMeCnt;

	public TargetMeSpCont(int nSkillID, ComponentController _pCon)
		: base(nSkillID, _pCon)
	{
		m_bTimeCheck = true;
		skillDelay = TableDataManager.instance.get_SkillTableData(nSkillID).coolTime;
		m_nTagetMeCnt = TableDataManager.instance.get_SkillTableData(nSkillID).mainRefValue;
		m_targetTeam = ((m_pCon.get_TeamType() == TeamType.Hero) ? TeamType.Monster : TeamType.Hero);
	}


	public override void initRound_Skill()
	{
		reset_Skill(true);
		SkillDelayTime = 0f;
	}

	public override bool isAvailableSkill()
	{
		// Same count test as TargetMeSkillTypeCont.
		if (!(SkillDelayTime > 0f) && m_nTagetMeCnt <= UnitManager.instance.get_TargetMeUnitNum(m_pCon, m_targetTeam))
		{
			return true;
		}
		return false;
	}
}
