/*
 * Stores an absorbing shield that grows from a share of damage passed to update_ShildDamage, up to
 * a maximum. It drains as getDamageData passes incoming damage through it. The effect object is
 * created hidden and shown only while the stored amount exceeds 1.
 */
using UnityEngine;

public class BloodShieldComponent : ComponentBase
{
	public BloodShieldComponent(ComponentController _con, float _nDmgPer, int _nMaxShield) : base(_con)
	{
		init();
		m_nMaxShildDmg = _nMaxShield;
		// Takes the share as a whole percent, so 25 becomes 0.25.
		m_nDamagePer = _nDmgPer * 0.01f ;
	}

	public override void InitRound()
	{}

	public override void init()
	{ 
		comType = ComponentType.BloodShieldComponent;
		m_pEffectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Blood_Shild ,controller ,UnitEffPos.Bot);
		m_pEffectObj.SetActive(false);
	}

	public override void destroy()
	{
		if(m_pEffectObj != null)
			GameObject.Destroy(m_pEffectObj);
		m_pEffectObj = null;
		m_nShildDmg = 0;
	}

	public override void Update()
	{}

	public void updateRemoveShield()
	{
		m_nShildDmg = 0;
		m_pEffectObj.SetActive(m_nShildDmg >1);
	}

	DamageData checkAllDmgShild(DamageData _pData)
	{
		int nShildDmg = _pData.AD + _pData.AP;

		// When damage reaches the shield amount, AD is taken first, then AP. Trace with shield 30,
		// AD 20, AP 20: the shield drops to 10 and AD becomes 0. The shield then drops to -10 and
		// AP becomes 10. The shield is finally clamped to 0. A shield of 0 lets all damage through
		// unchanged.
		if(nShildDmg >= m_nShildDmg)
		{
			if(m_nShildDmg > 0 && _pData.AD > 0)
			{
				m_nShildDmg -=  _pData.AD;
				_pData.AD = Mathf.Max(m_nShildDmg *-1, 0);
			}
			if(m_nShildDmg > 0 && _pData.AP > 0)
			{
				m_nShildDmg -= _pData.AP;
				_pData.AP = m_nShildDmg *-1;
			}
		}
		else
		{
			// Damage below the shield amount is fully absorbed.
			_pData.AD = 0;
			_pData.AP = 0;
			m_nShildDmg -= nShildDmg;
			controller.set_StateImgEffect(StateTextType.Shield);
		}

		if(m_nShildDmg < 0)
			m_nShildDmg = 0;

		m_pEffectObj.SetActive(m_nShildDmg >1);

		return _pData;
	}

	public DamageData getDamageData(DamageData _pData)
	{
		if(_pData.AD + _pData.AP > 0)
			_pData = checkAllDmgShild(_pData);

		return _pData;
	}

	public void update_ShildDamage(int _nDmg)
	{
		// Adds at least 1. For example, 250 damage at 0.25 adds 62, and the total is capped at the
		// maximum.
		int nDmg = (int)(_nDmg*m_nDamagePer);
		if(nDmg < 1)
			nDmg = 1;
		m_nShildDmg += nDmg;
		if(m_nMaxShildDmg < m_nShildDmg)
			m_nShildDmg = m_nMaxShildDmg;

		m_pEffectObj.SetActive(m_nShildDmg >1);
	}

	int m_nShildDmg;
	int m_nMaxShildDmg;
	float m_nDamagePer;
	GameObject m_pEffectObj;
}
