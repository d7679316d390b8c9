/*
 * Holds a unit's damage-absorbing shields, at most one amount per shield type, and strips incoming
 * damage through them. update_ShildDamage adds a shield or raises its amount and creates its
 * effect object. getDamageData passes each hit through the shield checks in a fixed order, and
 * each check lowers the damage and the remaining amount. A check that empties its shield removes
 * that entry, and the component removes itself from the controller once no shield is left.
 * destroy, which round start, dispel and shield removal all call, clears every shield together
 * with its effects and HP bars.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageShildComponent : ComponentBase
{
	/// <summary>
	/// Remaining absorb amount per shield type; an entry is always added together with the matching
	/// effect entry below.
	/// </summary>
	Dictionary<SkillCommandType, int> m_dicShildDmg = new Dictionary<SkillCommandType, int>();
	/// <summary>
	/// Effect object per shield type; removeShild and destroy rely on its keys matching the amount
	/// dictionary.
	/// </summary>
	Dictionary<SkillCommandType, GameObject> m_dicEffectObj = new Dictionary<SkillCommandType, GameObject>();

	public DamageShildComponent(ComponentController _con, SkillCommandType _type, int _nShield, float _timeValue) : base(_con)
	{
		init();
		update_ShildDamage(_type, _nShield, _timeValue);
	}

	public override void InitRound()
	{
		destroy();
	}

	public override void init()
	{
		comType = ComponentType.DamageShildComponent;
	}

	public override void destroy()
	{
		// The bars are hidden before the dictionaries are cleared, because the key checks need the
		// entries to still be present.
		if(m_dicEffectObj.ContainsKey(SkillCommandType.AllDmg_Shild)) { controller.get_UnitEventHandler().setShildHpBar(false, 0); }
		if(m_dicEffectObj.ContainsKey(SkillCommandType.BossShield)) { BattleManager.instance.setRaidBossShildHpBar(false, 0); }

		var iter = m_dicEffectObj.GetEnumerator();
		while(iter.MoveNext())
		{
			GameObject.Destroy(iter.Current.Value);
		}
		m_dicEffectObj.Clear();
		m_dicShildDmg.Clear();
	}

	public void updateDispell()
	{
		destroy();
	}

	public void updateRemoveShield()
	{
		destroy();
	}

	public override void Update()
	{
	}

	/// <summary>
	/// Drops one shield type, then removes the whole component from the controller when no shield
	/// type is left.
	/// </summary>
	private void removeShild(SkillCommandType _type)
	{
		//상태 이펙트 삭제
		if (m_dicShildDmg.ContainsKey(_type))
		{
			if(m_dicEffectObj[_type] != null)
			{
				GameObject.Destroy(m_dicEffectObj[_type]);
			}

			m_dicEffectObj.Remove(_type);
			m_dicShildDmg.Remove(_type);



		}
		if (m_dicShildDmg.Count == 0)
			controller.remove_ComponentInGame(ComponentType.DamageShildComponent);
	}

	/// <summary>
	/// Absorbs damage, caps the absorbed amount at what is left of the shield, and passes that
	/// amount to set_Heal.
	/// </summary>
	DamageData checkRecoveryShild(DamageData _pData)
	{
		if(m_dicShildDmg.ContainsKey(SkillCommandType.Recovery_Shild))
		{
			int totalDamage = _pData.AD + _pData.AP;
			// Example: AD 30 and AP 20 against a shield of 100 give totalDamage 50 and leave 50 on
			// the shield.
			if(totalDamage > m_dicShildDmg[SkillCommandType.Recovery_Shild])
				totalDamage = m_dicShildDmg[SkillCommandType.Recovery_Shild];

			m_dicShildDmg[SkillCommandType.Recovery_Shild] = m_dicShildDmg[SkillCommandType.Recovery_Shild] - totalDamage;
			// If the shield runs out, all remaining damage is cancelled, even the part that was
			// more than the shield could hold.
			if (m_dicShildDmg[SkillCommandType.Recovery_Shild] <= 0)
			{
				removeShild(SkillCommandType.Recovery_Shild);
				_pData.AD = 0;
				_pData.AP = 0;
			}
			else
			{
				// AD is lowered first and any shortfall spills into AP. In the example, AD becomes
				// -20, so AP goes from 20 to 0 and AD is set to 0.
				_pData.AD -= totalDamage;
				if (_pData.AD < 0)
				{

					_pData.AP -= Mathf.Abs(_pData.AD);
					_pData.AD = 0;
					if (_pData.AP < 0)
						_pData.AP = 0;
				}
			}
			controller.set_StateImgEffect(StateTextType.Shield);
			controller.set_Heal(totalDamage, true, true);
		}

		return _pData;
	}

	/// <summary>
	/// Cancels all of the hit's damage whenever either shield is present, and drains that shield by
	/// at most its remaining amount. Example: a shield of 40 hit for 100 is emptied and removed,
	/// and the damage still becomes 0.
	/// </summary>
	DamageData checkAllDmgShild(DamageData _pData)
	{
		if (m_dicShildDmg.ContainsKey(SkillCommandType.AllDmg_Shild))
		{
			int totalDamage = _pData.AD + _pData.AP;
			if (totalDamage > m_dicShildDmg[SkillCommandType.AllDmg_Shild])
				totalDamage = m_dicShildDmg[SkillCommandType.AllDmg_Shild];
			
			m_dicShildDmg[SkillCommandType.AllDmg_Shild] = m_dicShildDmg[SkillCommandType.AllDmg_Shild] - totalDamage;
			_pData.AD = 0;
			_pData.AP = 0;

			if (m_dicShildDmg[SkillCommandType.AllDmg_Shild] <= 0) 
			{
				controller.get_UnitEventHandler().setShildHpBar(false, 0);
				removeShild(SkillCommandType.AllDmg_Shild);
			}else
			{
				controller.get_UnitEventHandler().upDateShieldHp(m_dicShildDmg[SkillCommandType.AllDmg_Shild]);
			}
			controller.set_StateImgEffect(StateTextType.Shield);
		}
		else if (m_dicShildDmg.ContainsKey(SkillCommandType.BossShield))
		{
			int totalDamage = _pData.AD + _pData.AP;
			if (totalDamage > m_dicShildDmg[SkillCommandType.BossShield])
				totalDamage = m_dicShildDmg[SkillCommandType.BossShield];
			
			m_dicShildDmg[SkillCommandType.BossShield] = m_dicShildDmg[SkillCommandType.BossShield] - totalDamage;
			_pData.AD = 0;
			_pData.AP = 0;

			if (m_dicShildDmg[SkillCommandType.BossShield] <= 0) 
			{
				BattleManager.instance.setRaidBossShildHpBar(false, 0);
				removeShild(SkillCommandType.BossShield);
				// Emptying the boss shield also tells the controller to end its boss-shield state.
				controller.remove_BossShield();
			}else
			{
				BattleManager.instance.upDateRaidBossShieldHp(m_dicShildDmg[SkillCommandType.BossShield]);
			}
			controller.set_StateImgEffect(StateTextType.Shield);
		}

		return _pData;
	}

	/// <summary>
	/// Shields physical damage only. AD drops by the absorbed amount, and AD is zeroed outright
	/// once the shield is used up.
	/// </summary>
	DamageData checkADShild(DamageData _pData)
	{
		if (m_dicShildDmg.ContainsKey(SkillCommandType.AD_Shild))
		{
			int totalDamage = (_pData.AD > m_dicShildDmg[SkillCommandType.AD_Shild]) ? m_dicShildDmg[SkillCommandType.AD_Shild] : _pData.AD;

			m_dicShildDmg[SkillCommandType.AD_Shild] = m_dicShildDmg[SkillCommandType.AD_Shild] - totalDamage;
			if (m_dicShildDmg[SkillCommandType.AD_Shild] <= 0)
			{
				removeShild(SkillCommandType.AD_Shild);
				_pData.AD = 0;
			}
			else
			{
				_pData.AD -= totalDamage;
				if (_pData.AD < 0)
					_pData.AD = 0;
			}
			controller.set_StateImgEffect(StateTextType.Shield);
		}

		return _pData;
	}

	/// <summary>
	/// Same rule as the AD shield, applied to AP only.
	/// </summary>
	DamageData checkAPShild(DamageData _pData)
	{
		if (m_dicShildDmg.ContainsKey(SkillCommandType.AP_Shild))
		{
			int totalDamage = (_pData.AP > m_dicShildDmg[SkillCommandType.AP_Shild]) ? m_dicShildDmg[SkillCommandType.AP_Shild] : _pData.AP;

			m_dicShildDmg[SkillCommandType.AP_Shild] = m_dicShildDmg[SkillCommandType.AP_Shild] - totalDamage;
			if (m_dicShildDmg[SkillCommandType.AP_Shild] <= 0)
			{
				removeShild(SkillCommandType.AP_Shild);
				_pData.AP = 0;
			}
			else
			{
				_pData.AP -= totalDamage;
				if (_pData.AP < 0)
					_pData.AP = 0;
			}
			controller.set_StateImgEffect(StateTextType.Shield);
		}

		return _pData;
	}

	/// <summary>
	/// The order is recovery shield, then the all-damage or boss shield, then the AD shield, then
	/// the AP shield. Each check runs only while damage it can absorb is left, so later shields are
	/// neither drained nor flashed by a hit that has already been absorbed.
	/// </summary>
	public DamageData getDamageData(DamageData _pData)
	{
		#region - 리커버리 쉴드 : Recovery_Shild
		if (_pData.AD + _pData.AP > 0)
			_pData = checkRecoveryShild(_pData);
		#endregion

		#region - ALL 무력화 쉴드 : AllDmg_Shild
		if (_pData.AD + _pData.AP > 0)
			_pData = checkAllDmgShild(_pData);
		#endregion

		#region - AD(물리) 무력화 쉴드 체크 : AD_Shild
		if (_pData.AD > 0)
			_pData = checkADShild(_pData);
		#endregion

		#region - AP(마법) 무력화 쉴드 체크 : AP_Shild
		if (_pData.AP > 0)
			_pData = checkAPShild(_pData);
		#endregion


		return _pData;
	}


	/// <summary>
	/// A new type creates an effect and stores the amount. A repeated type only raises the amount
	/// when the new value is larger; amounts are never added together.
	/// </summary>
	public void update_ShildDamage(SkillCommandType _type, int _nShield, float _timeValue)
	{
		if(!m_dicEffectObj.ContainsKey(_type))
		{
			// On a raid boss, any type other than BossShield uses a raid-boss effect and shows no
			// shield HP bar.
			if (controller.isRaidBoss && _type != SkillCommandType.BossShield)
			{
				if(controller.get_UnitTable().tableID == 1025)
				{
					m_dicEffectObj.Add(_type, EffectManager.instance.make_RaidBossDiabloShield(_type, controller));
				}else
				{
					m_dicEffectObj.Add(_type, EffectManager.instance.make_RaidBossAllShield(controller));
				}
			}
			else
			{
				m_dicEffectObj.Add(_type, EffectManager.instance.make_SkCmdEffect(_type, controller, UnitEffPos.Bot));
				if(_type == SkillCommandType.AllDmg_Shild) controller.get_UnitEventHandler().setShildHpBar(true, _nShield);
				else if(_type == SkillCommandType.BossShield) BattleManager.instance.setRaidBossShildHpBar(true, _nShield);
			}
			m_dicShildDmg.Add(_type, _nShield);
		}
		else if (m_dicShildDmg[_type] < _nShield)
		{
			m_dicShildDmg[_type] = _nShield;

			if(_type == SkillCommandType.AllDmg_Shild)
			{
				controller.get_UnitEventHandler().setShildHpBar(true, _nShield);
			}else if(_type == SkillCommandType.BossShield)
			{
				BattleManager.instance.setRaidBossShildHpBar(true, _nShield);
			}
		}
	}



}
