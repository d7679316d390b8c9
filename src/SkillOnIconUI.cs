/*
 * Plays the skill-ready text pop. Every call first hides and zero-scales the sprite, so a false
 * call just clears it, while a true call shows it, punches its scale and then animates it back to
 * zero.
 */
using UnityEngine;

public class SkillOnIconUI : MonoBehaviour
{
	public tk2dSprite m_SkillReadTextImg;
	
	private void init()
	{
		m_SkillReadTextImg.gameObject.SetActive(false);
		m_SkillReadTextImg.gameObject.transform.localScale = Vector3.zero;
	}
	
	void Start()
	{
		init();
	}
	
	public void play_SkillOn(bool _bSkillOn)
	{
		init();
		if(_bSkillOn == false)
		{
			return;
		}
		m_SkillReadTextImg.gameObject.SetActive(true);
		m_SkillReadTextImg.gameObject.transform.localScale = Vector3.one;	
		PunchScale.Do(m_SkillReadTextImg.gameObject, Vector3.one, 0.3f, 0f, null, null);
		AnimateScale.Do(m_SkillReadTextImg.gameObject, EZAnimation.ANIM_MODE.FromTo, Vector3.one, Vector3.zero, new EZAnimation.Interpolator(EZAnimation.expOut), 0.5f, 0.8f, null, null);
	}
}
