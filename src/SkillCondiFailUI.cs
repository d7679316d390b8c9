/*
 * Toggles the skill-condition failure sprite, which starts hidden; InGameUnitIconObj shows it when
 * a skill press fails.
 */
using UnityEngine;

public class SkillCondiFailUI : MonoBehaviour
{
	public tk2dSprite m_SkillCondiFailSp;
	private enum State {Run, End}
	private GameObject m_failObj;
	private bool bOn;
	
	void Start()
	{
		m_failObj = m_SkillCondiFailSp.gameObject;
		active_SkillCondi(false);
	}
	
	public void active_SkillCondi(bool _bActive)
	{
		m_failObj.SetActive(_bActive);
	}
}
