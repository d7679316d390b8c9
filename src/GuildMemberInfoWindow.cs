/*
 * Shows one guild member's details from GameData.GuildUserData: level and VIP, time since last
 * login, kill counts, party power and a unit icon. All setup runs once, on the first BringIn. For
 * a guild leader, the expel button asks for confirmation and sends the guild-out request for that
 * member. The reply shows a timed message and closes the window, bringing the previous UI back in.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMemberInfoWindow : UIBase
{
	private GuildUserData m_UserData;
	private GuildUnitIconObj m_GuildUnitIcon;
	public Transform m_GuildUnitIconTr;

	public TextLabel m_TeamLvText;							// 팀 레벨, VIP 정보
	public TextLabel m_LastLoginTimeText;					// 마지막 로그인
	public TextLabel m_TodayKillCount;						// 오늘 길드를 통해 처지한 몹스터 수
	public TextLabel m_TotalKillCount;						// 총

	public TextReSize m_PartyPowerText;						// 파티 위력(텍스트)
	public TextMesh m_PartyPower;							// 파티 위력(숫자)
	public GameObject m_PartyPowerIcon;						// 파티 위력(아이콘)

	public tk2dUIItem m_ExpelBtn;							// 추방 버튼
	public tk2dUIItem m_OutBtn;								// UI 닫기 버튼

	void Start()
	{
		m_ExpelBtn.OnClick += Expel;
		m_OutBtn.OnClick += OutBtn;
	}

	public override void BringIn()
	{
		base.BringIn();

		if(!m_bInit)
		{
			m_bInit = true;

			transform.localPosition = new Vector3(0, 0, -1200);
			// The member is read only here, so the window keeps showing whichever member GameData
			// held at its first BringIn.
			m_UserData = GameData.GuildUserData;

			// 팀 레벨, VIP 정보
			m_TeamLvText.text = string.Format(TextData.StatInfoText[8], TextData.GuildUIText[20],
				(string.Format(TextData.StatInfoText[9], 
				(string.Format( TextData.StatInfoText[16], m_UserData.userLv)),
				(string.Format(TextData.GuildUIText[18], m_UserData.userVIPLv)))));

			// 마지막 로그인
			m_LastLoginTimeText.text = string.Format(TextData.StatInfoText[8],TextData.GuildUIText[35], LastLoginTimeText());
			// 오늘 길드를 통해 처지한 몹스터 수
			m_TodayKillCount.text = string.Format(TextData.StatInfoText[8],TextData.GuildUIText[22], string.Format(TextData.StatInfoText[7], m_UserData.todayKillCnt, TextData.GuildUIText[24]));
			// 총
			m_TotalKillCount.text = string.Format(TextData.StatInfoText[8],TextData.GuildUIText[23], string.Format(TextData.StatInfoText[7], m_UserData.totalKillCnt, TextData.GuildUIText[24]));

			// 파티 위력(텍스트)
			m_PartyPowerText.text = TextData.GuildUIText[21];
			
			// 파티 위력(숫자)
			m_PartyPower.text = m_UserData.guildUnitData.unitData.power.ToString();
			// The icon moves 7 units left for each digit after the first, so a 5-digit power
			// places it at x = -24 + 4*-7 = -52.
			m_PartyPowerIcon.transform.localPosition = new Vector3(-24 + (m_PartyPower.text.Length - 1) * -7, 2, 0);

			GameObject pObj = Instantiate(Resources.Load("UI_RH/ListItem/GuildUnitIconObj")) as GameObject;
			m_GuildUnitIcon = pObj.GetComponent<GuildUnitIconObj>();

			m_GuildUnitIcon.transform.parent = m_GuildUnitIconTr;
			m_GuildUnitIcon.transform.localScale = Vector3.one;
			m_GuildUnitIcon.transform.localPosition = Vector3.zero;
			
			m_GuildUnitIcon.set_UnitData(m_UserData, GameData.GuildMemberRanking);
			// The icon's component is disabled once its data is set; Release still reaches it
			// through m_GuildUnitIcon.
			m_GuildUnitIcon.enabled = false;

			// The expel button is shown only when the player leads the guild.
			m_ExpelBtn.gameObject.SetActive(GuildManager.instance.myGuildData.isLeader);
		}
	}

	private string LastLoginTimeText()
	{
		// Only the largest nonzero unit is shown: 1 day 5 hours gives days, and 3 hours 20 minutes
		// gives hours. Under one minute, or a login time later than Now (which makes every part
		// negative), falls through to GlovalText[48].
		System.TimeSpan ts = TimeManager.instance.Now - m_UserData.lastLoginTime;
		if (ts.Days >= 1) return string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[7], ts.Days, TextData.TimeText[8]), TextData.TimeText[12]);
		if (ts.Hours >= 1) return string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[7], ts.Hours, TextData.TimeText[9]), TextData.TimeText[12]);
		if (ts.Minutes >= 1) return string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[7], ts.Minutes, TextData.TimeText[10]), TextData.TimeText[12]);
		return TextData.GlovalText[48];
	}

	void Expel()
	{
		PopupData data = new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[79], new PopupResultDelegate(ExpelPopResult));
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, data);
	}

	void ExpelPopResult(PopResult _result, object _param)
	{
		if (_result == PopResult.Yes)
		{
			// Only a Yes result sends the request, and its reply handler ExpelReceive closes the
			// window.
			NetManager.instance.SendGuildOut(m_UserData.userID, ExpelReceive);
		}
	}
	
	void ExpelReceive(Dictionary<string, object> data)
	{
		PopUpManager.instance.addTimePopDialog(TextData.PopUpText[80]);
		OutBtn();
	}

	public override void backPopUp()
	{
		Release();
		base.backPopUp();
	}

	void OutBtn()
	{
		// Releases this UI first and then brings the previous one back in.
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}

	void Release()
	{
		if(m_GuildUnitIcon != null)
		{
			m_GuildUnitIcon.Release();	
		}
	}
}
