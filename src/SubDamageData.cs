/*
 * Read-only bundle of defence reduction, avoidance and critical values carried by DamageData.
 * Every value is fixed in the constructor, since no property has a setter.
 */
using UnityEngine;

public class SubDamageData
{
	float 	m_fReduceAdDefence;
	float  	m_fReduceApDefence;

	float	m_fReduceAdDefencePer;
	float  	m_fReduceApDefencePer;
	
	float 	m_fAdAvoidPer;
	float 	m_fApAvoidPer;
	
	float	m_fCriPer;
	
	public float reduceAdDefence { get{ return m_fReduceAdDefence; } }
	public float reduceApDefence { get{ return m_fReduceApDefence; } }
	public float reduceAdDefencePer { get{ return m_fReduceAdDefencePer; } }
	public float reduceApDefencePer { get{ return m_fReduceApDefencePer; } }
	
	public float adAvoidPer { get{ return m_fAdAvoidPer; } }
	public float apAvoidPer { get{ return m_fApAvoidPer; } }
	
	public float criPer { get{ return m_fCriPer; } }
	
	
	
	public SubDamageData( float _fReduceAdDefence, float _fReduceApDefence, float _fAdAvoidPer, float _fApAvoidPer, float _fCriPer )
	{
		m_fReduceAdDefence 		= _fReduceAdDefence;
		m_fReduceApDefence 		= _fReduceApDefence;
		m_fAdAvoidPer 			= _fAdAvoidPer;
		m_fApAvoidPer 			= _fApAvoidPer;
		m_fCriPer 				= _fCriPer;

		// The percentage forms are derived once here from the flat reductions through
		// UtilMain.get_ReducePerData; avoidance and crit are stored as given.
		m_fReduceAdDefencePer	= UtilMain.get_ReducePerData( reduceAdDefence );
		m_fReduceApDefencePer	= UtilMain.get_ReducePerData( reduceApDefence );
	}
}
