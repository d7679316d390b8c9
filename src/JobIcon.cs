/*
 * Sets a job sprite from an attack type, either as a hero or monster prefix plus the type number,
 * such as HeroJob_3, or through a TextData format.
 */
using UnityEngine;

public class JobIcon : MonoBehaviour
{
	public tk2dSprite	m_JobIconSp;	
	private static string m_sMonSpName = "MonJob_";
	private static string m_sHeroSpName = "HeroJob_";
	
	public void set_JobIcon(TeamType _team, AttackType _attackType)
	{				
			string sBaseName = (_team == TeamType.Hero)? m_sHeroSpName : m_sMonSpName;
			m_JobIconSp.SetSprite(sBaseName + (int)_attackType);	
	}
	
	public void set_JobIcon(AttackType _attackType)
	{
		m_JobIconSp.SetSprite(TextData.FormatText(TextData.JobTypeIcon, (int)_attackType));
	}
}
