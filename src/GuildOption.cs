/*
 * Guild settings panel: shows the guild name, intro, notice, join type and minimum join level,
 * lets the player edit them, and sends the changes only when the panel is exited. Initialize loads
 * everything from GuildManager.instance.myGuildData. Text edits open a ChangeGuildInfoWindow child
 * that writes into the label passed by ref. Notice edits also report back through reset_Noti. The
 * leave and sub-leader buttons open child windows that call CloseWindow when they finish.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildOption : MonoBehaviour
{
	public GuildInfo m_RankingIcon;
	public TextReSize m_GuildNameText;
	public TextReSize m_GuildIntroText;
	public TextLabel m_GuildNoticeText;
	
	public tk2dUIItem m_ChangeNameBtn;
	public tk2dUIItem m_ChangeIntroBtn;
	
	public tk2dUIItem m_ChangeNoticeBtn;
	
	public TextMesh m_JoinTypeText;
	public tk2dUIItem m_JoinType_LB;
	public tk2dUIItem m_JoinType_RB;
	
	public TextMesh m_MinLvText;
	public tk2dUIItem m_MinLv_LB;
	public tk2dUIItem m_MinLv_RB;
	
	public tk2dUIItem m_LeaveBtn;
	public tk2dUIItem m_SubLeaderSetBtn;
	public tk2dUIItem m_OutBtn;
	
	public GameObject m_SubMasterOffObj;
	
	public tk2dUIScrollableArea m_Scroll;

	/// <summary>
	/// Holds the two join-type labels, indexed by m_JoinTypeCursor (0 or 1).
	/// </summary>
	private string[] JoinTypeText = new string[2];
	private int m_JoinTypeCursor;
	/// <summary>
	/// Cycles from 20 up to DefineClass.MAX_USERLEVEL and wraps at both ends.
	/// </summary>
	private int m_MinLvCursor;
	
	private GuildData m_GuildData;
	
	/// <summary>
	/// Holds the latest notice string. OutBtn compares and sends this value rather than the label
	/// text.
	/// </summary>
	private string m_sNotiText;
		
	#region Idle
	void Start()
	{
		m_ChangeNameBtn.OnClick += ChangeName;
		m_ChangeIntroBtn.OnClickUIItem += ChangeText;
		m_ChangeNoticeBtn.OnClickUIItem += ChangeText;
		m_JoinType_LB.OnClickUIItem += ChangeJoinTypeBtn;
		m_JoinType_RB.OnClickUIItem += ChangeJoinTypeBtn;
		m_MinLv_LB.OnClickUIItem += ChangeMinLvBtn;
		m_MinLv_RB.OnClickUIItem += ChangeMinLvBtn;		
		m_LeaveBtn.OnClick += Leave;
		m_SubLeaderSetBtn.OnClick += SubLeaderSetUI;
		m_OutBtn.OnClick += OutBtn;
	}
	
	public void Initialize()
	{
		m_GuildData = GuildManager.instance.myGuildData;
		
		
			
		m_RankingIcon.set_Data(m_GuildData);
		m_GuildNameText.text = m_GuildData.name;
		m_GuildIntroText.text = m_GuildData.info;
		m_GuildNoticeText.text = m_GuildData.notice;
		m_sNotiText = m_GuildData.notice;
		
		m_JoinTypeCursor = m_GuildData.joinType;
		JoinTypeText[0] = TextData.GuildUIText[41];
		JoinTypeText[1] = TextData.GuildUIText[42];
		
		m_MinLvCursor = m_GuildData.limitLevel;
		
		ChangeJoinType();
		ChangeMinLv();	
			// The leave and sub-leader buttons appear only when the guild has more than one
			// member.
			m_LeaveBtn.gameObject.SetActive(m_GuildData.guildUserList.Count > 1);
            m_SubLeaderSetBtn.gameObject.SetActive(m_GuildData.guildUserList.Count > 1);
		// If both flags are set, isLeader is checked last and wins, so the object ends up active.
		if(m_GuildData.isSubLeader)
		{
			m_SubMasterOffObj.SetActive(false);
		}
		if(m_GuildData.isLeader)
		{
			m_SubMasterOffObj.SetActive(true);
		}
		reset_NoticeScroll();
	}
	
	private void reset_NoticeScroll()
	{
		// The scroll length follows the rendered height of the notice plus a 20-unit margin.
		m_Scroll.ContentLength = m_GuildNoticeText.renderer.bounds.size.y + 20f;
	}
    
	// ±æµåÀÌ¸§ º¯°æ
	private void ChangeName()
	{
		// Prompts only when checkPlayerPoint accepts 50 GoBell; the same 50 is inserted into the
		// popup text. The name is not part of OutBtn's comparison or request.
		if(UserMain.instance.checkPlayerPoint(MoneyType.GoBell, 50) ) {
			PopupData Pd = new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.PopUpText[83], 50), ChangeNameResult);
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, Pd);
		}
		
	}
	
	private void ChangeNameResult(PopResult _result, object _param)
	{
		if(_result == PopResult.Yes) {
            ChangeText(m_ChangeNameBtn);
		}
	}
	
	/// <summary>
	/// Shared by the name, intro and notice buttons. An unmatched button defaults to Name.
	/// </summary>
	private void ChangeText(tk2dUIItem _btn)
	{
		GuildChangeTextType _type = GuildChangeTextType.Name;
		
		if(_btn == m_ChangeNameBtn) {
			_type = GuildChangeTextType.Name;
		} else if(_btn == m_ChangeIntroBtn) {
			_type = GuildChangeTextType.Intro;
		} else if(_btn == m_ChangeNoticeBtn) {
			_type = GuildChangeTextType.Notice;
		}
		
		string path = "UI_RH/GuildUI/ChangeGuildInfoWindow";
		if(_type == GuildChangeTextType.Notice) {
			path = "UI_RH/GuildUI/ChangeGuildNoticeWindow";
		}
		
		// Loads the editor prefab and parents it under this panel at z = -100. The notice editor
		// uses a separate prefab.
		GameObject _prefab = Instantiate(Resources.Load(path)) as GameObject;

		ChangeGuildInfoWindow win = _prefab.GetComponent< ChangeGuildInfoWindow >();
		
		win.transform.parent = transform;
		win.transform.localPosition = new Vector3 (0f, 0f, -100f);

		switch(_type)
		{
			case GuildChangeTextType.Name:
				// The label field is passed by ref so the child window can write the edited text
				// into it.
				win.Initialize(ref m_GuildNameText, _type);
				break;
			case GuildChangeTextType.Intro:
				win.Initialize(ref m_GuildIntroText, _type);
				break;
			case GuildChangeTextType.Notice:
				win.Initialize(ref m_GuildNoticeText, _type);
				win.set_StringDel(reset_Noti);
				break;
		}
	}
	
	private void reset_Noti(string _noti)
	{
		m_sNotiText = _noti;
		
		reset_NoticeScroll();
	}
	#endregion
	
	#region ±æµå°¡ÀÔ ¹æ½Ä
	/// <summary>
	/// Wraps between the two join types: left from 0 goes to 1, and right from 1 goes to 0.
	/// </summary>
	private void ChangeJoinTypeBtn(tk2dUIItem _btn)
	{
		if(_btn == m_JoinType_LB)
		{
			m_JoinTypeCursor--;
			
			if(m_JoinTypeCursor < 0) {
				m_JoinTypeCursor = 1;
			}
		}
		else if(_btn == m_JoinType_RB)
		{
			m_JoinTypeCursor++;
			
			if(m_JoinTypeCursor > 1) {
				m_JoinTypeCursor = 0;
			}
		}
		
		ChangeJoinType();
	}
	
	private void ChangeJoinType()
	{		
		m_JoinTypeText.text = JoinTypeText[m_JoinTypeCursor];
	}
	#endregion
	
	#region ±æµå°¡ÀÔ ÃÖ¼Ò·¹º§
	private void ChangeMinLvBtn(tk2dUIItem _btn)
	{
		if(_btn == m_MinLv_LB)
		{
			m_MinLvCursor--;
			
			// Left from 20 wraps to MAX_USERLEVEL, and right past the maximum wraps to 20. A
			// stored limit below 20, such as 10, becomes 9 on the first left press and then wraps
			// to the maximum.
			if(m_MinLvCursor < 20) {
				m_MinLvCursor = DefineClass.MAX_USERLEVEL;
			}
		}
		else if(_btn == m_MinLv_RB)
		{
			m_MinLvCursor++;
			
			if(m_MinLvCursor > DefineClass.MAX_USERLEVEL) {
				m_MinLvCursor = 20;
			}
		}			

		ChangeMinLv();
	}
	
	private void ChangeMinLv()
	{
		m_MinLvText.text = m_MinLvCursor.ToString();
	}
	#endregion

	#region ¼³Á¤¹öÆ°
	private void OutBtn()
	{
		// If the intro, notice, join type and minimum level all match the guild data, the panel
		// closes without a request. Otherwise it closes after the server answers.
		if(m_GuildData.info.Equals(m_GuildIntroText.text) && 
			m_GuildData.notice.Equals(m_sNotiText) &&
			m_GuildData.joinType == m_JoinTypeCursor &&
			m_GuildData.limitLevel == m_MinLvCursor)
		{
			CloseWindow();
		} else {
			NetManager.instance.SendSetGuildOption(
				m_GuildIntroText.text,
				m_sNotiText,
				m_JoinTypeCursor,
				m_MinLvCursor,
				OptionSettingReceive
			);
		}
	}

	private void OptionSettingReceive(Dictionary<string, object> data)
	{
		PopUpManager.instance.addTimePopDialog(TextData.GuildUIText[43]);		
		
		// The guild data is updated from the values in the response, not from the locally edited
		// ones.
		string _guildInfo = JsonDecode.toString(JsonKey.GudDec, data);
		string _guildNoti = JsonDecode.toString(JsonKey.GudNoti, data);
		int _joinType = JsonDecode.toInt(JsonKey.NowJoinFlg, data);
		int _minLv = JsonDecode.toInt(JsonKey.MinUserLv, data);
		
		GuildManager.instance.update_MyGuildOption(_guildInfo, _guildNoti, _joinType, _minLv);
		
		CloseWindow();
	}
	
	private void DeactivateResult(PopResult _result, object _param)
	{
		// Yes sends a guild-out request for the current user; any other result does nothing.
		if(_result == PopResult.Yes) {
			NetManager.instance.SendGuildOut(UserMain.instance.UserID, DeactivateReceive);
		}
	}
	
	private void DeactivateReceive(Dictionary<string, object> data)
	{
		PopUpManager.instance.addTimePopDialog(TextData.PopUpText[86]);

		// Clears the guild index on the user and on the guild data, destroys this panel, then
		// releases the current UI and brings the previous one back.
		UserMain.instance.GuildIdx = 0;
		if(GuildManager.instance.myGuildData != null) {
			GuildManager.instance.myGuildData.guildIndex = 0;
			GuildManager.instance.myGuildData.Level = 0;
		}

		Destroy(gameObject);

		UIManager.instance.release_UI();		
		
		UIManager.instance.BringIn_UI();	
	}

    private void SubLeaderSetUI()
    {
        GameObject prefab = Instantiate(Resources.Load("UI_RH/GuildUI/GuildSubLeaderSetWindow")) as GameObject;
        GuildSubLeaderSetWindow win = prefab.GetComponent<GuildSubLeaderSetWindow>();
        win.transform.parent = transform;
        win.transform.localPosition = new Vector3(0f, 0f, -100f);

        // CloseWindow is handed to the child window, so finishing there also closes this panel.
        win.Initialize(CloseWindow);
    }

    private void Leave()
    {
        
        GameObject prefab = Instantiate(Resources.Load("UI_RH/GuildUI/GuildLeaderLeaveWindow")) as GameObject;

        GuildLeaderLeaveWindow win = prefab.GetComponent<GuildLeaderLeaveWindow>();
        
        win.transform.parent = transform;
        win.transform.localPosition = new Vector3(0f, 0f, -100f);

        win.Initialize(CloseWindow);
    }

    /// <summary>
    /// Destroys the panel and brings the previous UI back, without calling release_UI.
    /// </summary>
    private void CloseWindow()
    {
        Destroy(gameObject);

        UIManager.instance.BringIn_UI();  
    }
	#endregion
}
