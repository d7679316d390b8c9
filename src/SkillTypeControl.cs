using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the action-skill controls (one per skill of a unit, see SkillComponent): the skill's
/// cooldown and trigger rule (overridden by each *SkillTypeCont), and the running of the skill:
/// from run_Skill the attack data's frames (30 fps) fire the cast effect and each hit through
/// ComponentController.use_Skill with the skill and the skills added to it.
/// </summary>
public class SkillTypeControl
{
	protected const float FrameTime = 0.0333f;

	protected int m_nSkillID;
	protected ComponentController m_pCon;
	protected AttackData m_pAtkData;
	protected SkillMainType m_MainType;
	protected List<UnitSkillData> m_SkillDataList = new List<UnitSkillData>();

	public float skillDelay;
	public float SkillDelayTime;
	public int useFxSkillID;

	bool m_bRun;
	float m_fRunTime;
	float m_fAniSpeed = 1f;
	int m_nAtkCnt;
	bool m_bReadyEffect;
	int m_nRndSeed;

	public SkillTypeControl(int nSkillID, ComponentController _pCon, AttackData _pAtkData)
	{
		m_nSkillID = nSkillID;
		m_pCon = _pCon;
		m_pAtkData = _pAtkData;
		SkillTableData _table = TableDataManager.instance.get_SkillTableData(nSkillID);
		if (_table != null)
			m_MainType = _table.mainType;
		m_SkillDataList.Add(new UnitSkillData(nSkillID, _pCon.get_UnitData().getSkillLv(nSkillID)));
	}

	public int skillID { get { return m_nSkillID; } }
	public SkillMainType skillMainType { get { return m_MainType; } }
	public bool isRun { get { return m_bRun; } }

	/// <summary>The part of the cooldown left: 0 = ready.</summary>
	public float coolTimeGaugeValue
	{
		get { return skillDelay <= 0f ? 0f : Mathf.Clamp01(SkillDelayTime / skillDelay); }
	}

	public AttackData get_SkillAttackData()
	{
		return m_pAtkData;
	}

	/// <summary>An AddType skill rides on this one; the rate is its level.</summary>
	public void addSkillID(int _nSkillID, int _nRate)
	{
		m_SkillDataList.Add(new UnitSkillData(_nSkillID, _nRate));
	}

	/// <summary>A Main_SkillUp skill replaces the main skill's level.</summary>
	public void upgradeSkillMainSkill(int _nSkillID, int _nRate)
	{
		m_SkillDataList[0] = new UnitSkillData(m_nSkillID, Mathf.Max(1, m_pCon.get_UnitData().getSkillLv(m_nSkillID) + _nRate));
	}

	/// <summary>Cooldown time passed by another way (an attack, a hit taken, a new round): taken off the delay.</summary>
	public void addSkillCoolTime(float _fAddTime)
	{
		SkillDelayTime -= _fAddTime;
	}

	public float get_SkillCoolTime(bool bMax)
	{
		return bMax ? skillDelay : Mathf.Max(0f, SkillDelayTime);
	}

	public virtual void initRound_Skill()
	{
	}

	public virtual bool isAvailableSkill()
	{
		return SkillDelayTime <= 0f;
	}

	public virtual void run_Skill(bool _bGuildBattleChange, int _rndSeed = 0)
	{
		SkillDelayTime = skillDelay;
		if (m_pAtkData == null)
			return;
		m_bRun = true;
		m_fRunTime = 0f;
		m_nAtkCnt = 0;
		m_bReadyEffect = false;
		m_nRndSeed = _rndSeed;
		float _speed = m_pCon.get_AniSpeed(m_pAtkData.m_aniState);
		m_fAniSpeed = _speed > 0f ? 1f / _speed : 1f;
	}

	/// <summary>Stops the running skill; a cancel before any hit gives the cooldown back.</summary>
	public virtual void reset_Skill(bool isCancel = false)
	{
		if (isCancel && m_bRun && m_nAtkCnt == 0)
			SkillDelayTime = 0f;
		m_bRun = false;
		m_fRunTime = 0f;
		m_nAtkCnt = 0;
		useFxSkillID = 0;
	}

	int hitCount { get { return m_pAtkData.m_pNNumAtk == null ? 1 : m_pAtkData.m_pNNumAtk.attackFrame.Length; } }

	float hitTime(int _nIdx)
	{
		float _frame = m_pAtkData.m_pNNumAtk == null ? m_pAtkData.attackFrame : m_pAtkData.m_pNNumAtk.attackFrame[_nIdx];
		return _frame * FrameTime * m_fAniSpeed;
	}

	public virtual void Update()
	{
		if (!m_bRun)
			return;
		m_fRunTime += Time.deltaTime;
		if (!m_bReadyEffect && m_pAtkData.readyEffectFrame * FrameTime * m_fAniSpeed <= m_fRunTime)
		{
			m_bReadyEffect = true;
			EffectManager.instance.makeUnitReadyEffect(m_pCon, m_pCon.get_transform, m_pAtkData.readyEffectType, m_pAtkData.readyEffectName, m_pAtkData.readyEffectPos);
		}
		if (m_nAtkCnt < hitCount && hitTime(m_nAtkCnt) <= m_fRunTime)
		{
			m_pCon.use_Skill(m_pAtkData, m_SkillDataList, false, m_nAtkCnt, m_nRndSeed);
			m_nAtkCnt++;
		}
		if (m_nAtkCnt >= hitCount)
			m_bRun = false;
	}
}
