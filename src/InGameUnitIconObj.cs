/*
 * Drives one hero's in-battle portrait: HP gauge, death overlay, skill cooldown gauge and ready
 * marker. set_InGameUnitIcon must bind a ComponentController first, because Update polls it every
 * 0.1 seconds for the cooldown value. set_ReadySkill and set_Die share the ready and dead flags: a
 * dead icon refuses readiness, and update_Hp revives it when HP rises from zero.
 */
using UnityEngine;

public class InGameUnitIconObj : MonoBehaviour
{
    public InGameUnitIcon m_UnitIcon;
    public SkillOnIconUI m_SkillOnIcon;
    public tk2dUIProgressBar m_HpGauge; //3D 인게임 초상화 Hp
    public tk2dSprite m_DieImg;
    public tk2dClippedSprite m_SkillCoolGauge; //스킬 쿨타임 미터기
    public GameObject m_ChargeTextObj;
    public tk2dUIItem m_SkillBtn;	//스킬, 조건 버튼
    public SkillCondiFailUI m_CondiFailUI; //스킬조건 fail UI
    public GameObject m_ReadyImgObj; //스킬 Ready이미즈...
    public JobIcon m_JobIcon;
	public BuffIconUICon m_BuffIconUICon;
	public GameObject m_TribeDebuffObj;
    public tk2dTextMesh m_KillCount; //MT 현재 Kill 총 숫자
    public GameObject m_KillInfoObj; //MT Kill 정보, 알림 UI

    public ComponentController con
    {
        get
        {
            return m_pComponentCon;
        }
    }

    private bool m_bReadySkill = true; //스킬이 준비 되었는가!!
	
	private Vector3 magnitude = new Vector3( 0.3f,0.3f, 0.3f);
    private ComponentController m_pComponentCon;

    private bool m_bDie; //죽었는지 체크	
    private float m_fCurrentHp;
    private float m_fMaxHp;
    private float m_nSkillCoolGauge;
    private Transform m_gaugeTrans;
    private Vector3 m_gaugeScale;
    private float m_nUpdateTime;
    void Start()
    {
        m_SkillBtn.OnClick += skillBtnUI;
        m_gaugeTrans = m_SkillCoolGauge.transform;
        m_gaugeScale = Vector3.one;
        // Only Update writes the cooldown value, and it has not run yet, so the icon begins in the
        // ready state.
        if (m_nSkillCoolGauge <= 0f)
        {
            set_ReadySkill(true);
        }
    }
	
	void Update()
	{
        if (m_bDie == false)
        {
            m_nUpdateTime -= Time.deltaTime;
            if (m_nUpdateTime <= 0f)
            {
                if (m_nSkillCoolGauge != m_pComponentCon.get_SkillCoolTimeGaugeValue())
                {
                    m_nSkillCoolGauge = m_pComponentCon.get_SkillCoolTimeGaugeValue();
                    // The gauge's y scale is the cooldown value itself, so 0.5 gives a half-height
                    // bar.
                    m_gaugeScale.y = m_nSkillCoolGauge;
                    m_gaugeTrans.localScale = m_gaugeScale;
                    // Readiness flips only when the value crosses zero against the current flag,
                    // so the ready effect plays once per transition rather than on every poll.
                    if (m_nSkillCoolGauge <= 0f && m_bReadySkill == false)
                    {
                        set_ReadySkill(true);
                    }
                    else if (m_nSkillCoolGauge > 0f && m_bReadySkill)
                    {
                        set_ReadySkill(false);
                    }
                }
                m_nUpdateTime = 0.1f;
            }
        }		
	}
	
	public void set_InGameUnitIcon(ComponentController _unitCon, bool _isInputOn)
	{		
        m_pComponentCon = _unitCon;
		m_SkillBtn.collider.enabled = _isInputOn;		
		m_BuffIconUICon.set_BuffIconUICon(con);
		m_UnitIcon.set_UnitIcon(con.get_UnitTable().tableID, con.get_UnitData().upgradeNum);
        m_JobIcon.set_JobIcon(TeamType.Hero, con.get_UnitTable().attackType);
        // update_Hp divides by this max to fill the gauge.
        m_fMaxHp = m_fCurrentHp = con.get_UnitData(StatType.MaxHp);
        set_Die(false);
	}
	
	public void showTribeDebuff(bool bShow)
	{
        m_TribeDebuffObj.SetActive(bShow);
	}
	
	public void update_Hp(float _hp)
	{
        // Non-positive HP clamps to zero and marks death, so -15 shows an empty gauge and the die
        // image.
        if (_hp <= 0f)
        {
            _hp = 0f;
            set_Die(true);
        }
        else if (m_fCurrentHp == 0f)
        {
            set_Die(false);
            set_ReadySkill(m_nSkillCoolGauge <= 0f);
        }
        m_fCurrentHp = _hp;        
        m_HpGauge.Value = m_fCurrentHp / m_fMaxHp;		
	}

    public void set_Die(bool _bDie)  //Die hp
    {
        m_bDie = _bDie;
        m_DieImg.gameObject.SetActive(m_bDie);	
        m_KillInfoObj.SetActive(false);
        m_SkillBtn.enabled = !_bDie;
        if (m_bDie)
        {
            set_ReadySkill(false);
            m_ChargeTextObj.gameObject.SetActive(false);		
            m_SkillCoolGauge.gameObject.SetActive(false);
        }
    }
	
	public void skillCoolTimeEvent()  //3d UI 게이지타임업
	{
		if(this.gameObject == null)
			return;

		// The scale resets before the punch so that repeated events start from the normal size.
		gameObject.transform.localScale = Vector3.one;			
		PunchScale.Do(gameObject, magnitude, 0.5f, 0f, null, null);
		
		EffectManager.instance.addUIOneShotEffect("star_ui_Eff", this.transform, new Vector3( 0.0f, 0.0f, -5.0f));
		SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
	}

    public void Release()
    {
        m_UnitIcon.Release();
    }
    
    private void skillBtnUI()  //InGameUnitIconObj(Clone)_2D
    {
        // Short-circuit order matters: the skill is tried only in battle and when ready, and the
        // failure UI shows only if both the skill run and the condition check return false.
        if (BattleManager.instance.isBattleState() && m_bReadySkill && !m_pComponentCon.run_MainSkill(false) && !m_pComponentCon.check_SkillCondi())
        {
            active_Condifail(true);
        }
    }

    public void active_Condifail(bool bActive)
    {
        m_CondiFailUI.active_SkillCondi(bActive);
    }

    public void set_ReadySkill(bool _bReady)
    {
        // A dead unit cannot become ready, but a not-ready request still applies.
        if (_bReady && m_bDie)
        {
            return;
        }
        m_bReadySkill = _bReady;
        m_ReadyImgObj.SetActive(m_bReadySkill);
        m_ChargeTextObj.gameObject.SetActive(!m_bReadySkill);
        m_SkillCoolGauge.gameObject.SetActive(!m_bReadySkill);
        m_SkillOnIcon.play_SkillOn(m_bReadySkill);
    }

    public void set_KillCount(int killCount)
    {
        // Shown here and hidden again by set_Die.
        m_KillInfoObj.SetActive(true);
        m_KillInfoObj.transform.localScale = Vector3.one;
        m_KillCount.text = killCount.ToString();
        PunchScale.Do(m_KillInfoObj, Vector3.one, 1f, 0f, null, null);
    }
}
