/*
 * Shows a unit's HP bar, with its team-coloured sprite and tribe icon, plus an optional shield bar
 * and a boss marker. set_HpGauge must run first because it sets the max HP that set_GaugeValue
 * divides by. setShildHpBar starts the shield full at a given max or hides it.
 */
using UnityEngine;

public class HpGaugeCon : MonoBehaviour
{
	/// <summary>
	/// The sprite name is this prefix followed by the team's integer value.
	/// </summary>
	static string m_sHpGaugeName = "HpGauge_";

	public TribeIcon m_TribeIcon;
	
	public tk2dUIProgressBar m_HpProgressBar;
	
	public tk2dUIProgressBar m_ShieldProgressBar;
	
	public tk2dClippedSprite m_GaugeClippedSp; //팀 구분 용도
	
	public BuffIconUICon m_BuffIconUICon;

	public GameObject m_pStgBossIconObj; //스테이지 보스 아이콘

	private float m_nMaxHp;

	private float m_nCurrentHp;

	private float m_nMaxShieldHp;

	private float m_nNowShieldHp;

	private bool m_bShieldHp;
	
	public void set_HpGauge(TeamType _team, AttackType _attackType, TribeType _tribeType, int _maxHp)
	{
		if (_tribeType != TribeType.None)
		{
			m_TribeIcon.set_TribeIcon(_tribeType);			
		}
		
		// Only AttackType.Max rescales and shifts the gauge sprite.
		if(_attackType != AttackType.Max){
		}
		else {
			m_GaugeClippedSp.scale = new Vector3(0.77f,0.5f,1);
			m_GaugeClippedSp.transform.localPosition = new Vector3(0.02f,0,0);
		}
		
		m_TribeIcon.gameObject.SetActive(_tribeType!= TribeType.None);
		
		m_GaugeClippedSp.SetSprite(m_sHpGaugeName + ((int)_team));
		
		m_nMaxHp = m_nCurrentHp = _maxHp;

		m_bShieldHp = false;

		set_GaugeValue((int)m_nMaxHp);
	}

	public void set_BuffIconUICon(ComponentController _con)
	{
		m_BuffIconUICon.set_BuffIconUICon(_con);

		// The marker is shown for StgBoss and also for WorldBoss units.
		m_pStgBossIconObj.gameObject.SetActive(_con.get_UnitTable().monGroupType == MonGroupType.StgBoss);

		if (_con.get_UnitTable().monGroupType == MonGroupType.WorldBoss)
		{
			m_pStgBossIconObj.gameObject.SetActive(true);
		}
	}

	public void set_GaugeValue(int _nowHp)
	{
		if (_nowHp < 0)
		{
			_nowHp = 0;
		}

		m_nCurrentHp = _nowHp;

		// Negative HP is clamped to 0 before the ratio is taken, e.g. 250 / 1000 gives 0.25.
		m_HpProgressBar.Value = m_nCurrentHp / m_nMaxHp;

		m_HpProgressBar.gameObject.SetActive(true);
	}

	public void set_ShieldGaugeValue(int _nowShield)
	{
		if (_nowShield < 0)
		{
			_nowShield = 0;
		}

		m_nNowShieldHp = _nowShield;

		m_ShieldProgressBar.Value = m_nNowShieldHp / m_nMaxShieldHp;
	}

	void Update()
	{
	}

	public void setShildHpBar(bool isOn, int _nMaxHp)
	{
		if (isOn)
		{
			startShildHp(_nMaxHp);
		}
		else
		{
			endShieldHpBar();
		}
	}

	void startShildHp(int _nMaxHp)
	{
		m_ShieldProgressBar.gameObject.SetActive(true);

		// The shield starts full, so the bar begins at 1.
		m_nMaxShieldHp = m_nNowShieldHp = _nMaxHp;

		set_ShieldGaugeValue(_nMaxHp);

		m_bShieldHp = true;
	}

	void endShieldHpBar()
	{
		m_bShieldHp = false;
		m_ShieldProgressBar.gameObject.SetActive(false);
	}
}
