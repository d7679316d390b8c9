using UnityEngine;

/// <summary>
/// Base of the special-skill controls (SpSkillComponent): the cooldown and the trigger rule of a
/// special skill. A time-check control (m_bTimeCheck) is polled by the component, which then runs
/// the skill itself.
/// </summary>
public class SpSkillTypeControl
{
	protected int m_nSkillID;
	protected ComponentController m_pCon;
	protected SkillMainType m_MainType;
	protected bool m_bTimeCheck;

	public float skillDelay;
	public float SkillDelayTime;

	public SpSkillTypeControl(int nSkillID, ComponentController _pCon)
	{
		m_nSkillID = nSkillID;
		m_pCon = _pCon;
		SkillTableData _table = TableDataManager.instance.get_SkillTableData(nSkillID);
		if (_table != null)
			m_MainType = _table.mainType;
	}

	public int skillID { get { return m_nSkillID; } }
	public SkillMainType skillMainType { get { return m_MainType; } }
	public bool timeCheckSkill { get { return m_bTimeCheck; } }

	/// <summary>How many times one check fires the skill (multi-hit controls).</summary>
	public virtual int runCount { get { return 1; } }

	public virtual void initRound_Skill()
	{
		SkillDelayTime = 0f;
	}

	public virtual bool isAvailableSkill()
	{
		return SkillDelayTime <= 0f;
	}

	public virtual void run_Skill()
	{
		SkillDelayTime = skillDelay;
	}

	public virtual void reset_Skill(bool isCancel = false)
	{
		if (isCancel)
			SkillDelayTime = 0f;
	}

	public virtual void Update()
	{
		if (SkillDelayTime > 0f)
			SkillDelayTime -= Time.deltaTime;
	}
}
