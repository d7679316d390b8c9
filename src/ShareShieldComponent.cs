using UnityEngine;

/// <summary>
/// Spreads a share of a unit's incoming damage across its living teammates for a limited time. The
/// first Update creates the effect, Run counts the time down and then calls set_Destroy, and
/// pausing holds the state the same way the other timed components do. shareDamageData cuts the
/// unit's own damage and passes the split-off part to UnitManager.
/// </summary>
public class ShareShieldComponent : ComponentBase
{
	float m_fEndTime = 0f;
	float m_fSharePer = 0;

	GameObject m_EffectObj;

	public ShareShieldComponent(ComponentController _con, UnitSkillData _pData) : base(_con)
	{
		m_fEndTime = _pData.timeValue;
		init();
		update_Shild(_pData);
	}

	public override void init()
	{
		comType = ComponentType.ShareShieldComponent;
		m_State = CompState.Init;
	}

	public override void InitRound()
	{
		set_Destroy();
	}

	/// <summary>
	/// Both values are replaced, not added, so recasting resets the timer and sets a new
	/// percentage.
	/// </summary>
	public void update_Shild(UnitSkillData _pData)
	{
		m_fEndTime = _pData.timeValue;
		m_fSharePer = _pData.get_SkillValue(1);
	}

	public override void pauseUnit(bool isPause)
	{
		if (isPause)
		{
			m_pauseState = m_State;
			m_State = CompState.Pause;
		}else
		{
			m_State = m_pauseState;
		}
	}		


	public override void Update()
	{
		if (m_State == CompState.Init)
		{
			m_EffectObj = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Share_Damage, controller, UnitEffPos.Bot);
			m_State = CompState.Run;
		}else if (m_State == CompState.Run)
		{
			m_fEndTime -= Time.deltaTime;
			if(m_fEndTime < 0f)
			{
				m_fEndTime = 0f;
				set_Destroy();
			}
		}
	}

	public void set_Destroy()
	{
		controller.remove_ComponentInGame(ComponentType.ShareShieldComponent);
		GameObject.Destroy(m_EffectObj);
		m_State = CompState.End;
	}

	public override void destroy()
	{
		if(m_EffectObj != null)
		{
			GameObject.Destroy(m_EffectObj);
		}
		m_State = CompState.End;
	}

	public DamageData shareDamageData(DamageData _pData)
	{
		int probDmg = 0;
		int probAP = 0;
		// Living units on the team, minus one for this unit. With no teammate, the damage is
		// returned unchanged.
		int teamNum = UnitManager.instance.get_TeamLiveUnitNum(controller.get_TeamType()) - 1;

		if(teamNum > 0)
		{
			if(_pData.AD > 0)
			{
				// Example: AD 100, share 30, two teammates. Thirty is split off, leaving AD at 70,
				// and each teammate gets 15. Integer division drops any remainder.
				probDmg = (int)((float)_pData.AD * m_fSharePer * 0.01f );
				_pData.AD = _pData.AD - probDmg;
			}

			if(_pData.AP > 0)
			{
				probAP = (int)((float)_pData.AP * m_fSharePer * 0.01f );
				_pData.AP = _pData.AP - probAP;
			}

			UnitManager.instance.set_ShareDamage(controller, _pData, (int)(probDmg/teamNum), (int)(probAP/teamNum));
		}

		return _pData;
	}
}
