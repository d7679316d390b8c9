/*
 * Shows the player's own guild member panel: level, party power, kill counts, two counters
 * refreshed about once per second, and a grid of owned units from which one is picked for guild
 * dispatch. BringIn builds the icon grid and fills the texts once, and the job-type tabs re-filter
 * that grid through set_TypeBtn and sort_UnitList. Clicking an icon only changes m_nCurrentUnitIDX
 * and the preview icon. The OK button confirms with a popup and sends the dispatch. On refusal or
 * a server error, set_StartUnit restores the selection from the stored guild user data.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildMyInfoWindow : UIBase
{     
	public TextReSize m_TeamLvText;
	public TextMesh m_PartyPower;
	public TextLabel m_TodayKillCount;
	public TextMesh m_TotalKillCount;
	public Transform m_UnitIconTr;
	public TextLabel m_UnitNoneText;
	public TextLabel m_GetBlkCoText;
	public TextMesh m_GetBlkCoCnt;
	public TextLabel m_DefenceTimeText;
	public TextMesh m_DefenceTimeCnt;
	
	public tk2dUIItem[] m_aTypeBtn;
	public tk2dSlicedSprite[] m_aTypeBtnSprite;
	public tk2dSprite[] m_aTypeBtnText;
	 
	public tk2dUIScrollableArea m_Scroll;
	public Transform m_UnitListTr;
	
	public tk2dUIItem m_OKBtn;
	public tk2dUIItem m_CloseBtn;
	public tk2dUIItem m_GuildOutBtn;
		
	private GuildUserData m_UserData;
	
	private JobType m_CurrentType;
	private List<Unit_IconObj> m_UnitList = new List<Unit_IconObj>();
	private Unit_IconObj m_UnitIcon;
	private int m_nCurrentUnitIDX;
	/// <summary>
	/// True when the stored dispatched unit's table ID is nonzero; an ID of 0 is treated as no unit
	/// dispatched.
	/// </summary>
	private bool bUnitSelectFlag;
	
	/// <summary>
	/// Grid layout: columns start at x = -226 and rows at y = 105, and both are spaced by TERM
	/// (113).
	/// </summary>
	private float START_X = -226f;
	private float START_Y = 105f;
	private float TERM = 113;
	private Vector3 m_typeBtnPos;
	/// <summary>
	/// Collects frame time so Update refreshes the counters about once per second; set_Data sets it
	/// to 1 so the next Update refreshes at once.
	/// </summary>
	private float fRunTime; 
	
	void Start()
	{		
		for(int i=0; i<m_aTypeBtn.Length; i++)
		{
			m_aTypeBtn[i].OnClickUIItem += click_TypeBtn;
		}
		
		m_OKBtn.OnClick += OKBtn;		
		m_CloseBtn.OnClick += close_Window;		
		m_GuildOutBtn.OnClick += GuildOut;
	}
	
	void Update()
	{
		fRunTime += Time.deltaTime;
		
		if(fRunTime >= 1.0f) {
			fRunTime = 0f;
			
			m_GetBlkCoCnt.text = m_UserData.get_BlkCoCount(true).ToString();
			m_DefenceTimeCnt.text = string.Format(TextData.StatInfoText[7], m_UserData.get_DefenceTime(), TextData.TimeText[9]);
		}
	}
	
	public override void backPopUp()
	{
        // Icon resources are released before the base class handles closing the popup.
        Release();

		base.backPopUp ();	
	}
	
	/// <summary>
	/// Calls Release on the preview icon and on every grid icon, but leaves their GameObjects and
	/// the m_UnitList entries in place.
	/// </summary>
	private void Release()
	{
		// ºÎ´ë ÁÖÀÎ À¯´Ö Á¤º¸
		if(m_UnitIcon != null) {
			m_UnitIcon.Release();
		}

		// Ç¥½Ã À¯´Ö Á¤º¸
		for(int i=0; i<m_UnitList.Count; i++) {			
			m_UnitList[i].Release();
		}
	}	
	
	public override void BringIn ()
	{
		base.BringIn();

		// Runs the setup only on the first BringIn; later calls keep the existing icons and texts.
		if(!m_bInit) {
			m_bInit = true;
			
			transform.localPosition = new Vector3(0f, 0f, -1200f);
			
			// Must run before set_Data, because set_StartUnit inside set_Data marks the matching
			// icon in m_UnitList.
			set_UnitList();
			
			m_UserData = GameData.GuildUserData;
			set_Data();
			
			// JobType.Max stands for "all types", so the grid opens unfiltered, and set_TypeBtn
			// lays it out again.
			m_CurrentType = JobType.Max;
			set_TypeBtn();	
		}
	}
	
	private void set_Data()
	{
		m_TeamLvText.text = string.Format(TextData.StatInfoText[8], 
			TextData.GuildUIText[20], 
			string.Format(TextData.StatInfoText[9],
				string.Format(TextData.StatInfoText[16], UserMain.instance.playerLv),
				string.Format(TextData.GuildUIText[18], UserMain.instance.VIPLv)
			)
		);

		m_PartyPower.text = string.Format(TextData.StatInfoText[8], TextData.GuildUIText[21], m_UserData.guildUnitData.unitData.power);
		m_TodayKillCount.text = string.Format(TextData.StatInfoText[8], TextData.GuildUIText[22], 
			string.Format(TextData.StatInfoText[7], m_UserData.todayKillCnt, TextData.GuildUIText[24])
		);
		m_TotalKillCount.text = string.Format(TextData.StatInfoText[8], TextData.GuildUIText[23], 
			string.Format(TextData.StatInfoText[7], m_UserData.totalKillCnt, TextData.GuildUIText[24])
		);
		
		set_StartUnit();
		
		fRunTime = 1.0f;
		m_UnitNoneText.text = TextData.GuildUIText[15];
		m_GetBlkCoText.text = string.Format(TextData.StatInfoText[8], TextData.GuildUIText[12], string.Empty);
		m_DefenceTimeText.text = string.Format(TextData.StatInfoText[8], TextData.GuildUIText[27], string.Empty);
        // The leave button stays visible unless the player is the leader and the guild has more
        // than one member. For example, a leader with 3 members does not see it.
        bool actFg = true;

        if (GuildManager.instance.myGuildData.get_MyGuildUserData().bLeader)
        {
            if (GuildManager.instance.myGuildData.guildUserList.Count > 1)
            {
                actFg = false;
            }
        }

        m_GuildOutBtn.gameObject.SetActive(actFg);
	}
	
	private void set_StartUnit()
	{
		// Resets the selection to the unit already dispatched on the server. This is used at setup
		// and again after a refused or failed dispatch.
		m_nCurrentUnitIDX = m_UserData.guildUnitData.unitData.unitTableID;
		bUnitSelectFlag = m_nCurrentUnitIDX == 0 ? false : true;
		m_UnitNoneText.gameObject.SetActive(!bUnitSelectFlag);
		
		if(bUnitSelectFlag) {
			// ³ª°¡±â
			if(m_UnitIcon != null) {
				m_UnitIcon.Release();
				Destroy(m_UnitIcon.gameObject);
				m_UnitIcon = null;
			}
			
			// Checks the icon whose table ID matches the dispatched unit and unchecks all others.
			for(int i=0; i<m_UnitList.Count; i++) {
				if(m_UnitList[i].m_Data.unitTableID == m_UserData.guildUnitData.unitData.unitTableID) {
					m_UnitList[i].set_CheckSelect(true);
				} else {
					m_UnitList[i].set_CheckSelect(false);
				}
			}
			
			make_SelectedUnitIcon(m_UserData.guildUnitData.unitData);
		}
	}
	
	private void make_SelectedUnitIcon(UnitData _data)
	{
		// Creates the preview icon at the front Z position. Callers must remove any previous
		// preview first.
		m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, DefineClass.gUIZFrontPos);
		m_UnitIcon.set_UnitData(_data);
	}
	
	private void click_TypeBtn(tk2dUIItem _typeBtn)
	{
		// Tabs 0 to 3 map to Tanker, Dealer, Supporter and Max (all). A button that matches none
		// of them also yields Max.
		JobType tt = JobType.Max;
		
		if(_typeBtn == m_aTypeBtn[0]) {
			tt = JobType.Tanker;
		} else if(_typeBtn == m_aTypeBtn[1]) {
			tt = JobType.Dealer;
		} else if(_typeBtn == m_aTypeBtn[2]) {
			tt = JobType.Supporter;
		} else if(_typeBtn == m_aTypeBtn[3]) {
			tt = JobType.Max;
		}
		
		// Clicking the tab that is already active does nothing, so the grid is not re-sorted
		// needlessly.
		if(tt == m_CurrentType)	return;
		
		m_CurrentType = tt;	
		set_TypeBtn();
	}
	
	private void set_TypeBtn()
	{
		bool bSelect = false;
		for(int i=0; i<m_aTypeBtn.Length; i++) {
			// The highlight compares the tab index with the JobType integer value, so the tab
			// order must match the enum order.
			bSelect = i == (int)m_CurrentType ? true : false;
			m_aTypeBtnSprite[i].SetSprite(bSelect ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
		}
		
		sort_UnitList();
	}
    
    private void set_UnitList()
	{   
        foreach(var p in UserMain.instance.get_UnitDataDic)
        {
            // Skips null entries and units whose upgradeNum is 0; only the remaining units get
            // icons.
            if(p.Value == null) continue;
            
            if(p.Value.upgradeNum == 0) continue;
            
            make_UnitIcon(p.Value);
        }
		
		sort_UnitList();
	}
	
	private void make_UnitIcon(UnitData _data)
	{		
		Unit_IconObj obj = UIManager.instance.MakeUnitIconObj(m_UnitListTr, Vector3.zero);
		// set_SelectUnit is passed as the icon's click callback.
		obj.set_UnitData(_data, set_SelectUnit);
		
		m_UnitList.Add(obj);
	}
	
	/// <summary>
	/// Changes the selection only locally; the server is told only after OK and the confirmation
	/// popup.
	/// </summary>
	public void set_SelectUnit(Unit_IconObj _obj)
	{
		if(m_UnitIcon != null) {
			m_UnitIcon.Release();
			Destroy(m_UnitIcon.gameObject);
			m_UnitIcon = null;
		}
		
		
		make_SelectedUnitIcon(_obj.m_Data);
		// The preview's collider is turned off so that clicking it does not fire icon input.
		m_UnitIcon.collider.enabled = false;
		
		// OKBtn compares this ID with the stored unitTableID to decide whether a dispatch is
		// needed.
		m_nCurrentUnitIDX = _obj.tableID;						
		m_UnitNoneText.gameObject.SetActive(false);
		
		for(int i=0; i<m_UnitList.Count; i++) {
			m_UnitList[i].set_CheckSelect(false);
		}
		
		_obj.set_CheckSelect(true);
	}
	
	private void sort_UnitList()
	{
		// First parks every icon at x = -500 and hides it, so icons filtered out by the current
		// tab stay hidden.
		for(int i=m_UnitList.Count-1; i>=0; i--) {
			m_UnitList[i].transform.localPosition = new Vector3(-500f, 0f, 0f);	
			m_UnitList[i].gameObject.SetActive(false);
		}
		
		// Sorts by power, then places the matching icons in rows of five. For example, 7 matching
		// icons fill row 0 with five and row 1 with two. The loop ends with line = 1, so
		// ContentLength = 2 × 96.05 + 15 = 207.1.
		m_UnitList.Sort(new UnitIconCompare(SortType.Power));
		
		int cnt = 0;
		int line = 0;
		for(int i = 0; i < m_UnitList.Count; i++) {
			if(m_UnitList[i].m_Data.unitTableData.jobType == m_CurrentType || m_CurrentType == JobType.Max) {
				if(cnt >= 5) {
					cnt = 0;	
					line++;
				}
				
				m_UnitList[i].transform.localPosition = get_Position(cnt++, line);
				m_UnitList[i].gameObject.SetActive(true);
			}
		}
		
		m_Scroll.ContentLength = (line + 1) * (TERM * 0.85f) + 15;
	}
	
	private Vector3 get_Position(int _wid, int _line)
	{
		// For example, column 2 and row 1 give x = -226 + 226 = 0 and y = 105 - 113 = -8.
		float fX = START_X + _wid * TERM;
		float fY = START_Y - _line * TERM;
		
		return new Vector3(fX, fY, 0f);
	}
		
	private void OKBtn()
	{					
		// During guild battle time, a notice is shown and its callback closes the window without
		// sending anything.
		if(GuildManager.instance.check_GuildBattleTime())
		{			
			PopupData Pd = new PopupData(PopupType.Notice, string.Empty, 
				TextData.GuildUIText[78], 
				TimeErrorPopResult
			);
			
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, Pd);
			return;			
		}
		
		// Asks for confirmation only when the selection differs from the dispatched unit;
		// otherwise the window simply closes.
		if(m_nCurrentUnitIDX != m_UserData.guildUnitData.unitData.unitTableID) {
			PopupData Pd = new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[76], DispatchPopResult);
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, Pd);
		} else {
			close_Window();
		}						
	}

	private void TimeErrorPopResult(PopResult _result, object _param)
	{
		close_Window();		
	}
	
	private void DispatchPopResult(PopResult _result, object _param)
	{
		// Yes sends the dispatch; any other result reverts the grid and preview to the stored
		// unit.
		if(_result == PopResult.Yes) {
			NetManager.instance.SendGuildDispatch(m_nCurrentUnitIDX, DispatchReceive);
		} else {
			set_StartUnit();
		}		
	}
	
	private void DispatchReceive(Dictionary<string, object> data)
	{
		int Result = JsonDecode.toInt(JsonKey.Status, data);
		
		// Status 0 counts as success. The dispatch time is updated and the preview icon's data
		// becomes the dispatched unit, so the preview must still match the selection. The party
		// power text is then refreshed, and the window stays open.
		if(Result == 0) {
			GuildManager.instance.myGuildData.get_MyGuildUserData().update_DispatchTime(TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.DspTm, data)));			
			
			m_UserData.guildUnitData.unitData = m_UnitIcon.m_Data;
			
			m_PartyPower.text = string.Format(TextData.StatInfoText[8], TextData.GuildUIText[21], m_UserData.guildUnitData.unitData.power);
		} else {
			PopUpManager.instance.addTimePopDialog(NetManager.instance.ErrText.getResultCodeMsg(Result));
			set_StartUnit();
		}
	}
	
	public void close_Window()
	{		
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}

    private void GuildOut()
    {
        PopupData Pd = new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[81], GuildOutPopResult);
        PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, Pd);
    }

    private void GuildOutPopResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            NetManager.instance.SendGuildOut(UserMain.instance.UserID, GuildOutReceive);
        }
    }

    private void GuildOutReceive(Dictionary<string, object> data)
    {
        // Clears the guild index on the user and on the guild data and notifies the socket layer.
        // release_UI runs here and once more inside close_Window before BringIn_UI.
        PopUpManager.instance.addTimePopDialog(TextData.PopUpText[82]);

        UserMain.instance.GuildIdx = 0;
        if (GuildManager.instance.myGuildData != null)
        {
            GuildManager.instance.myGuildData.guildIndex = 0;
            GuildManager.instance.myGuildData.Level = 0;
        }

        NetSockets.instance.SendGuildOut();
        
        UIManager.instance.release_UI();
        
        close_Window();        
    }
}
