/*
 * Shows the tap gauge, attack and heal counts and the special-skill button for TapManager. Update
 * raises the displayed gauge one point per frame when the real value is higher and jumps straight
 * to it when lower. The button fires the special skill only in battle while it is on, or during
 * the tutorial step that waits for button 4.
 */
using UnityEngine;

public class TapInfoUI : MonoBehaviour
{
	private TapManager m_tapMain;
	
	public tk2dUIItem m_UseSpSkillBtn;
	public tk2dSprite m_spSkilIcon;
	
	
	public tk2dTextMesh m_tapAtkCnt;
	public tk2dTextMesh m_tapHealCnt;
	
	public tk2dUIProgressBar m_tapGauge;
	public tk2dTextMesh m_tapGaugeText;
	
	private int m_nNowTapGauge;
	
	void Start()
	{
		m_UseSpSkillBtn.OnClick += TouchRunSkill;
		// Registers the button under tutorial index 4, the same index TouchRunSkill checks.
		TutoManager.instance.BtnAdd(4, m_UseSpSkillBtn.gameObject);
		m_tapMain = TapManager.instance;
		ReTapInfoUI();
	}
	
	void Update()
	{
		if(m_nNowTapGauge < m_tapMain.nowTapGauge)
		{
			m_nNowTapGauge++;
			updateGauge();
		}
		else if (m_nNowTapGauge != m_tapMain.nowTapGauge)
		{
			m_nNowTapGauge = m_tapMain.nowTapGauge;
			updateGauge();
		}
	}
	
	private void updateGauge()
	{
		m_tapAtkCnt.text = m_tapMain.getAtkCnt.ToString();
		m_tapHealCnt.text = m_tapMain.getHealCnt.ToString();
		// For example, 30 of 120 gives 0.25, and the bar sprite is hidden at zero.
		m_tapGauge.Value = (float)m_nNowTapGauge/(float)m_tapMain.maxTapGauge;
		m_tapGauge.slicedSpriteBar.gameObject.SetActive(m_tapGauge.Value > 0f);
		m_tapGaugeText.text = TextData.FormatText(TextData.StatInfoText[11], m_nNowTapGauge, m_tapMain.maxTapGauge);
		m_spSkilIcon.color = (m_tapMain.isSpSkillOn == true) ? Color.white : Color.gray;
	}
	
	private void ReTapInfoUI()
	{
		m_spSkilIcon.SetSprite(TextData.getSpriteName(TextData.TapSkill, GameData.battleTapSkillIDX - 1));
	}
	
	private void TouchRunSkill()
	{
		bool bTouch = (BattleManager.instance.isBattleState() && m_tapMain.isSpSkillOn);
		if(bTouch == false 
		&& TutoManager.instance.IsPlay
		&& TutoManager.instance.TutoNowData.kind == TutoKind.TOUCH_BTN
		&& TutoManager.instance.TutoNowData.TouchIndex == 4)
		{
			bTouch = true;
		}
		if(bTouch)
		{
			TapManager.instance.set_SpSkill();
		}
	}
}
