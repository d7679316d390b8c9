/*
 * Trigger on a unit that destroys opposing skills entering it. init binds the unit and records its
 * team. While that unit lives, any skill from the other side is broken and released, except
 * rotating lasers.
 */
using UnityEngine;

public class BreakerControl : MonoBehaviour
{
	public Rigidbody m_Rig;

	RaycastHit[] m_Hit;
	BaseSkillControl m_Skill;

	ComponentController m_pCon;
	bool m_bHeroTeam;
	TeamType m_TeamType;

	public bool bHeroTeam { get { return m_bHeroTeam; } }
	public TeamType teamType { get { return m_TeamType; } }

	public bool isLive {
		get {
			if(m_pCon == null) return false;
			return m_pCon.check_UnitLive();
		}
	}

	public void init(ComponentController _pCon)
	{
		m_pCon = _pCon;
		if (m_pCon != null) {
			m_TeamType = m_pCon.get_TeamType ();
			m_bHeroTeam = teamType == TeamType.Hero;
		}
	}

	void OnTriggerEnter(Collider col)
	{
		if (m_pCon == null || !m_pCon.check_UnitLive()) return;

		m_Skill = col.gameObject.GetComponent<BaseSkillControl> ();

		if (m_Skill != null) {
			// The skill's hero flag is compared with this unit's, so only skills of the opposite
			// side are affected.
			if(m_Skill.bHeroSkill != m_bHeroTeam){
				if(col.gameObject.GetComponent<RotateLaserSkillControl>()!=null){
					return;
				}
				m_Skill.BreakSkill();
				m_Skill.Release ();
			}
		}
	}
}
