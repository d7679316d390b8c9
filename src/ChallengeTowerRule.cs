/*
 * Rules popup with two tabs. The month tab shows localized rule text in a scroll area sized to
 * that text. The week tab shows five mode list items stacked vertically. Labels, button handlers
 * and content are built only on the first BringIn, since m_bInit stays true afterwards. set_Tab
 * shows the panel for m_CurrentTab and restyles every tab button to match.
 */
using UnityEngine;

public class ChallengeTowerRule : UIBase
{
	public TextReSize TxtTitle;
	public tk2dUIItem m_closeBtn;
	[Header ("[Month Reward]")]
	public TextLabel TxtBasicRule;
	public tk2dUIScrollableArea MonthRewardScroll;
	public TextReSize[] TxtMonthColumTitle;
	
	[Header ("[Week Reward]")]
	public Transform WeekRewardTr;
	public tk2dUIScrollableArea WeekRewardScroll;
	public TextReSize[] TxtWeekColumTitle;
	
	[Header ("[Tab Info]")]
	public GameObject[] m_aRuleTab;
	public tk2dUIItem[] m_aBtn_RuleTab;
	public tk2dSlicedSprite[] m_aSp_RuleTab;
	public TextReSize[] m_aSp_RuleTabText;

	private enum RewardTabType
	{
		MonthReward	= 0,
		WeekReward	= 1,
	}
	
	RewardTabType m_CurrentTab;

	int scrollIndex = 0;
	
	Vector3 listPos;


	public override void backPopUp()
	{
		base.backPopUp();
	}

	public override void BringIn()
	{
		base.BringIn();
		
		// Handlers are subscribed only here, so repeated openings do not subscribe them twice or
		// create the week items again.
		if(m_bInit == false)
		{
			m_bInit = true;

			TxtTitle.text = TextData.CounterAttackUIText[24];
			m_aSp_RuleTabText[0].text = TextData.CounterAttackUIText[24];
			m_aSp_RuleTabText[1].text = TextData.ChallengeTowerUIText[1];
			
			m_closeBtn.OnClick += TouchCloseBtn;
			for(int i = 0; i < m_aBtn_RuleTab.Length; i++)
			{
				m_aBtn_RuleTab[i].OnClickUIItem += set_TabButton;
			}
			
			TxtMonthColumTitle[0].text = TextData.RankBattleUIText[3];
			// tab
			for(int i = 0; i < m_aBtn_RuleTab.Length; i++)
			{
				m_aRuleTab[i].SetActive(true);
			}

			SetBasicRuleInfo();
			SetModeInfo();
			
			m_CurrentTab = RewardTabType.MonthReward;
			set_Tab();
		}
	}

	void SetBasicRuleInfo()
	{
		TxtBasicRule.text = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, "ChallengeTowerRule");
		// The scroll length is the rendered text height plus 22 units of padding.
		MonthRewardScroll.ContentLength = TxtBasicRule.GetHeightSize() + 22;
	}

	void SetModeInfo()
	{
		// Exactly five mode items are created, and 445 is the fixed scroll length used for them.
		for(int i = 0; i < 5; i++)
			make_WeekRewardObj(i);

		WeekRewardScroll.ContentLength = 445f;
	}

	void TouchCloseBtn()
	{
		UIManager.instance.release_UI();
	}


	void make_WeekRewardObj(int _index)
	{
		GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/ChallengeTowerModeListItem")) as GameObject;
		ChallengeTowerModeListItem script = obj.GetComponent<ChallengeTowerModeListItem>();
		script.transform.parent = WeekRewardTr;
		script.transform.localPosition = get_Position(_index);
		script.SetData(_index);
	}

	Vector3 get_Position(int _index)
	{
		// Only y is written, so x and z keep their default of zero; indices 0 through 4 give y
		// values of 144, 68, -8, -84 and -160.
		listPos.y = 144f - (_index * 76f);
		
		return listPos;
	}

	
	void set_TabButton(tk2dUIItem _Btn)
	{
		// A button matching neither tab falls back to WeekReward.
		RewardTabType _Tab = RewardTabType.WeekReward;

		if(_Btn == m_aBtn_RuleTab[0])
		{	
			_Tab = RewardTabType.MonthReward;
		}
		else if(_Btn == m_aBtn_RuleTab[1])
		{
			_Tab = RewardTabType.WeekReward;
		}		
		// Clicking the tab that is already open changes nothing.
		if(m_CurrentTab == _Tab)	return;
		
		m_CurrentTab = _Tab;
		set_Tab();
	}

	void set_Tab()
	{
		bool _bActive = false;
		for(int i = 0; i < m_aBtn_RuleTab.Length; i++)
		{
			// Panel and button indices are compared with enum values, so array order must match
			// the RewardTabType order.
			_bActive = (i == (int)m_CurrentTab);

			m_aRuleTab[i].SetActive(_bActive);
			
			m_aSp_RuleTab[i].SetSprite((_bActive == true)? "CommonButton_02_off" : "CommonButton_Disable");
			m_aSp_RuleTab[i].color = (_bActive == true)? Color.white : new Color(0x4F/255f, 0x4F/255f, 0x4F/255f);
			m_aSp_RuleTabText[i].color = (_bActive == true)? Color.black : Color.white;

			// The title depends only on m_CurrentTab, so every pass through the loop writes the
			// same text.
			if(m_CurrentTab == RewardTabType.MonthReward)
			{
				TxtTitle.text = TextData.CounterAttackUIText[24];
			}
			else
			{
				TxtTitle.text = TextData.ChallengeTowerUIText[1];
			}
		}
	}
}
