/*
 * Holds the inputs of one hit: the attacker, AD and AP amounts, a DamageType, attack counts, an
 * effect name and a SubDamageData of modifiers; nothing here computes damage. One constructor
 * takes every value, one copies a record and adds a skill table ID, and one copies it for a
 * bounce, cutting AD and AP by 10% per bounce. Attacker, subDamageData and skillTableID have no
 * setters, so they are fixed once the record is built.
 */
using UnityEngine;

public class DamageData
{
	public enum DamageType 
	{
		Normal,
		TargetHpPer,
		True,
		ReflectDamage,
		TargetMaxHpPer,	// 대상 최대 HP비례 일반 뎀지
	}
	
	ComponentController	m_pAttacker;
	DamageType m_dmgType;
	
	int		m_nAD;
	int		m_nAP;
	bool	m_bBlind;
	
	/// <summary>
	/// Defaults to 1; bounce copies keep this default because the third constructor does not copy
	/// it.
	/// </summary>
	int		m_nMaxAtkCnt		= 1;

	bool 	m_bNormalAttack;
	bool 	m_bNoCharge;
	string m_effType;
	
	SubDamageData	m_SubDamageData;

	int		m_nAtkCnt;

	public bool bNoCharge{
		get { return m_bNoCharge; }
		set { m_bNoCharge = value; }
	}
	
	bool	m_bTrueDamage;
	/// <summary>
	/// Set only by the two copy constructors; the full-argument constructor leaves it at 0.
	/// </summary>
	int		m_nSkillTableID;	// 비율데미지 계산값에 사용하기 위함...
	
	public int AD
	{
		get { return m_nAD; }
		set { m_nAD = value; }
	}
	
	public int AP
	{
		get { return m_nAP; }
		set { m_nAP = value; }
	}
	
	public string effectType
	{
		get { return m_effType; }
		set { m_effType = value; }
	}
	
	public bool bBlind
	{
		get { return m_bBlind; }
		set { m_bBlind = value; }
	}
	
	public bool bNormalAttack
	{
		get { return m_bNormalAttack; }
		set { m_bNormalAttack = value; }
	}
	
	public DamageType damageType
	{
		get { return m_dmgType; }
		set { m_dmgType = value; }
	}
	
	public ComponentController attaker
	{
		get{ return m_pAttacker; }
	}
	
	public int maxAtkCnt
	{
		get{ return m_nMaxAtkCnt; }
		set{ m_nMaxAtkCnt = value; }
	}

	public int atkCnt
	{
		get{ return m_nAtkCnt; }
		set{ m_nAtkCnt = value; }
	}
	
	public SubDamageData subDamageData
	{
		get{ return m_SubDamageData; }
	}
	
	public int skillTableID
	{
		get{ return m_nSkillTableID; }
	}
	
	public DamageData( ComponentController _pAttacker, int _nAD, int _nAP, bool bBlind, bool _bNormalAttack, SubDamageData _SubDamageData, string _effType, int _nMaxAtkCnt, DamageType _damageType, int _nAtkCnt, bool _bNoChargeDmg = false)
	{
		m_dmgType		= _damageType;
		m_pAttacker		= _pAttacker;
		m_bBlind		= bBlind;
		m_bNormalAttack		= _bNormalAttack;
		m_nAD			= _nAD;
		m_nAP			= _nAP;
		m_effType		= _effType;
		m_SubDamageData	= _SubDamageData;
		m_nMaxAtkCnt	= _nMaxAtkCnt;
		m_nAtkCnt		= _nAtkCnt;
		bNoCharge = _bNoChargeDmg;
	}
	
	public DamageData( DamageData _pData, int _skillTableID )
	{
		m_dmgType		= _pData.damageType;
		m_pAttacker		= _pData.attaker;
		m_bBlind		= _pData.bBlind;
		m_bNormalAttack		= _pData.m_bNormalAttack;
		m_nAD			= _pData.AD;
		m_nAP			= _pData.AP;
		m_effType		= _pData.effectType;
		m_SubDamageData	= _pData.subDamageData;
		m_nMaxAtkCnt	= _pData.maxAtkCnt;
		m_nAtkCnt		= _pData.m_nAtkCnt;
		bNoCharge = _pData.bNoCharge;
		m_nSkillTableID	= _skillTableID;
	}
	
	/// <summary>
	/// atkCnt and bNoCharge are not copied here either, so in a bounce copy they stay 0 and false.
	/// </summary>
	public DamageData( DamageData _pData, int _nBoundsCnt, int _skillTableID )
	{
		m_dmgType		= _pData.damageType;
		m_pAttacker		= _pData.attaker;
		m_bBlind		= _pData.bBlind;
		m_bNormalAttack		= _pData.m_bNormalAttack;
		
		// The clamp keeps the multiplier 1 - 0.1 × count between 1.0 and 0.1, so it never goes
		// negative.
		_nBoundsCnt		= Mathf.Clamp( _nBoundsCnt, 0, 9 );
		
		// Only positive amounts are scaled, otherwise m_nAD stays 0; the cast truncates, so one
		// bounce turns AD 55 into 49 (55 × 0.9 = 49.5).
		if( _pData.AD > 0 )
		{
			m_nAD		= (int)( _pData.AD * ( 1f - ( _nBoundsCnt * 0.1f ) ) );
		}
		
		if( _pData.AP > 0 )
		{
			m_nAP		= (int)( _pData.AP * ( 1f - ( _nBoundsCnt * 0.1f ) ) );
		}
		
		m_effType		= _pData.effectType;
		m_SubDamageData	= _pData.subDamageData;
		m_nSkillTableID	= _skillTableID;
	}
}
