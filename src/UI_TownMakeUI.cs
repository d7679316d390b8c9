/*
 * Screen for choosing up to five units to send on a town production job. The first BringIn builds
 * one icon per upgraded unit, restores the party stored in partyUnitTableList and computes its
 * power and combos. Clicking a list icon adds or removes that unit through set_InOutPartyUnit.
 * Clicking a party icon removes it, and set_PartyData then re-places every party icon by party
 * size. The start button sends the town, hour and party to the server. Receive_AlbaStart stores
 * the returned job on the selected town and closes the screen.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UI_TownMakeUI : UIBase {
	
	/// <summary>
	/// Grid origin and cell spacing for the unit list, used by get_Position(int, int) and the
	/// scroll length.
	/// </summary>
	private float START_X = -240f;
	private float START_Y = 130f;
	private float TERM = 119f;
	
	private WorldTableData m_WorldData;
	public TextMesh m_StageTitle;
	
	public tk2dUIItem[] m_aTypeBtn;
	public tk2dSlicedSprite[] m_aSp_TypeBtn;
	public tk2dSprite[] m_aSP_TypeText;

	public List<Unit_IconObj> m_aUnitList;
	public GameObject m_UnitIconPrefab;
	public Transform m_List;
	public tk2dUIScrollableArea m_Scroll;
	private JobType m_CurrentType;
	
	public List<Unit_IconObj> m_aPartyList;
	public TextReSize m_PartyPowerTitle;
	public TextMesh m_PartyPower;
	public Transform[] m_aPartyTr;
	/// <summary>
	/// Row is the party size minus 1, column is the icon order after sorting, and the value is the
	/// slot in m_aPartyTr. With 3 members the row is {1, 0, 2}: the first icon goes to slot 1, the
	/// second to slot 0 and the third to slot 2.
	/// </summary>
	int[,] UnitPartyPositionIndex = new int[,] { 
		{ 0, 0, 0, 0, 0 }, 
		{ 1, 0, 0, 0, 0 }, 
		{ 1, 0, 2, 0, 0 }, 
		{ 2, 1, 3, 0, 0 }, 
		{ 2, 1, 3, 0, 4 }
	};
	
	public List<int> m_PartyUnitTableList;
	public List<int> partyUnitTableList { get { return m_PartyUnitTableList; } set { m_PartyUnitTableList = value; } }
	
	public tk2dSprite[] m_aCombieIcon;
	
	public tk2dUIItem m_StageStart;
	public tk2dUIItem m_AutoSet;
	
	public tk2dUIItem m_BtnOut;
	
	public tk2dSprite m_itTypeIcon;
	
	public tk2dSprite m_btnCmdText;
	
	/// <summary>
	/// Stored table IDs of the party in slot order; set_PartyData rebuilds it after every change.
	/// </summary>
	private int m_EnterSweepCount;
	
	public tk2dUIItem m_unitCombieBtn;
	
	public tk2dUIItem m_combieInfoBtn;
	public Transform m_combieInfoTrans;
	PartyCombieInfo m_combieInfoObj;
	
	List<int> m_BattlePointSortUnitList;
	
	public EasyFontTextMesh HourText;
	public TextMesh[] UiText;
	
	public TextLabel m_ResearchTitleText;
	
	TownData m_TownData;
	TownType townType { get { return m_TownData.townType; } }
	TownData townData { get { return m_TownData; } set { m_TownData = value; } }
	
	public tk2dSprite ProductionIconImg;
	
	/// <summary>
	/// Hooks up the buttons. The combie info button shows on press and hides on release.
	/// </summary>
	void Start () {
		for ( int i = 0; i < m_aTypeBtn.Length; i++ ) {
			m_aTypeBtn[i].OnClickUIItem += click_TypeBtn;		
		}
		
		m_StageStart.OnClick += TouchCmdBtn;
		m_AutoSet.OnClick += TouchAutoSetBtn;
		m_unitCombieBtn.OnClick += TouchUnitCombie;
		m_combieInfoBtn.OnDown += TouchDownCombieInfo;
		m_combieInfoBtn.OnUp += TouchUpCombieInfo;
		m_BtnOut.OnClick += TouchBtnOutUI;
		
		reset_CombieBtn();
		
	}
	
	void reset_CombieBtn(){
		// The combie info button is shown only while the party has at least one member.
		m_combieInfoBtn.gameObject.SetActive(m_aPartyList.Count > 0);
	}
	
	public void TapSlotChangeDel( int _nIDX ) {
		GameData.battleTapSkillIDX = _nIDX;
	}
	
	Vector3 m_typeBtnPos;
	
	/// <summary>
	/// The m_bInit guard makes the setup run once per instance. set_UnitList must come before
	/// load_PartyData, because load_PartyData locks and checks icons in m_aUnitList. JobType.Max
	/// starts the list unfiltered.
	/// </summary>
	public override void BringIn () {
		base.BringIn ();
		
		UIManager.instance.hide_TopUI(false);
		UIManager.instance.hide_BotBtn(true);
		if ( m_bInit == false )
		{
			m_bInit = true;
			
			m_TownData = TownManager.instance.selectTownData;
			
			m_CurrentType = JobType.Max;
			
			set_SetData();
		
			set_UnitList();
			set_TypeBtn();
			sort_UnitListBattlePoint();
			load_PartyData();
			set_PartyData();
		}
	}
	
    public override void refreshValue()
    {
		base.refreshValue();
    }
	
	/// <summary>
	/// Releases the combie info popup and every list and party icon, walking backwards through the
	/// lists.
	/// </summary>
	public override void backPopUp()
    {
		base.backPopUp();
		
		if ( m_combieInfoObj != null )m_combieInfoObj.Release();
		
		for ( int i = m_aUnitList.Count - 1; i >= 0; i-- )
		{
			m_aUnitList[i].Release();
		}
		
		for ( int i = m_aPartyList.Count - 1; i >= 0; i-- )
		{
			m_aPartyList[i].Release();
		}
    }
	
	private void set_SetData() {
		HourText.Text			= string.Format(TextData.TownText[18], townData.makeHour);
		UiText[0].text			= TextData.TownText[22];
		UiText[1].text			= TextData.TownText[23];
		m_StageTitle.text		= string.Format(TextData.TownText[24], townData.townIndex);
		
		m_ResearchTitleText.text = TextData.TownText[25];
		
		ProductionIconImg.SetSprite(TownManager.get_IconSpName(townData.townType, townData.makeHour));
		
	}
	
	/// <summary>
	/// x is the base plus the spacing times the index; for Mon with _cnt 2 that is -160 + 85 * 2 =
	/// 10.
	/// </summary>
	private Vector3 get_Position( MoneyType _type, int _cnt ) {
		
		float max, term;
		if(_type == MoneyType.Mon){
			max = -160.0f;
			term = 85.0f;
		} else {
			max = -155.0f;
			term = 95.0f;	
		}

		float xpos = max + ( term * _cnt );
		
		return new Vector3( xpos, 0, -10 );
	}
	
	/// <summary>
	/// Collects the table IDs of upgraded units, ordered by power from high to low, for auto-fill.
	/// With no upgraded units the list stays null and TouchAutoSetBtn returns early.
	/// </summary>
	void sort_UnitListBattlePoint() {
		Dictionary<int, int> unitDic = new Dictionary<int,int>();
		
		foreach ( KeyValuePair<int,UnitData> pair in UserMain.instance.get_UnitDataDic ) {
        	if( pair.Value != null ) {
				if( pair.Value.upgradeNum != 0)
					unitDic.Add( pair.Key, pair.Value.power );
			}
		}
		
		if( unitDic.Count <= 0 ) return;
		
		unitDic = unitDic.OrderByDescending( node => node.Value ).ToDictionary( pair => pair.Key, pair => pair.Value );

		m_BattlePointSortUnitList = unitDic.Keys.ToList();
	}
	
	/// <summary>
	/// Only units with a nonzero upgradeNum get an icon; sort_UnitList then lays them out.
	/// </summary>
	void set_UnitList() {
		foreach ( KeyValuePair<int,UnitData> pair in UserMain.instance.get_UnitDataDic )
        {
            if (pair.Value != null)
            {
				if( pair.Value.upgradeNum != 0)
					make_UnitIcon( pair.Value);
            }
        }
		
		sort_UnitList();
	}
	
	private void make_UnitIcon(UnitData _data) {
		GameObject nObj = Instantiate( m_UnitIconPrefab ) as GameObject;
		Transform myTr = nObj.transform;
		myTr.parent = m_List;
		myTr.localScale = Vector3.one;
		
		Unit_IconObj tObj;
		tObj = nObj.GetComponent<Unit_IconObj>();
		// List icons report clicks to set_InOutPartyUnit, which adds or removes the unit.
		tObj.set_UnitData(_data, set_InOutPartyUnit);
		m_aUnitList.Add( tObj );
	}
	
	void set_TypeBtn() {
		bool bIsOn = false;
		string sh = null;
		string sp = null;
		for ( int i = 0; i < m_aTypeBtn.Length; i++ )
		{
			// A button is highlighted when its index equals the integer value of m_CurrentType;
			// the list is then laid out again for the new filter.
			bIsOn = ( i == (int)m_CurrentType );
			sp = bIsOn ? TextData.CommonButton_nOn : TextData.CommonButton_nOff;
			sh = TextData.getSpriteName( TextData.ButtonText_JobTypeOn, (object)i );
			m_aSp_TypeBtn[i].SetSprite(sp);
			m_aSP_TypeText[i].SetSprite(sh);
			
		}
		
		sort_UnitList();
	}
	
	void click_TypeBtn( tk2dUIItem _typeBtn ) {
		
		JobType selectType = JobType.Max;
		
		// Buttons 0 to 3 map to Tanker, Dealer, Supporter and Max, where Max means every job is
		// shown; choosing the current type again does nothing.
		if ( _typeBtn == m_aTypeBtn[0] ) {
			selectType = JobType.Tanker;
		}
		else if ( _typeBtn == m_aTypeBtn[1] ) {
			selectType = JobType.Dealer;
		}
		else if ( _typeBtn == m_aTypeBtn[2] ) {
			selectType = JobType.Supporter;
		}
		else if ( _typeBtn == m_aTypeBtn[3] ) {
			selectType = JobType.Max;
		}
		
		if ( selectType == m_CurrentType ) return;
		
		m_CurrentType = selectType;
		set_TypeBtn();
		
	}
	
	int get_EliteResetGobell( int _nStgIDX )
	{
		// Looks up the shop reset price for the current elite reset count of the stage.
		return TableDataManager.instance.get_ShopTableData( ShopType.RsElCnt ).get_ResetNum(UserMain.instance.EliteStgResetCnt(_nStgIDX));
	}
	
	void TouchCmdBtn() {
		StageStartUI();
	}
	
	/// <summary>
	/// Fills free slots with the strongest units first. For each ID in power order, the first list
	/// icon with that ID is taken if it is not selected, and placed in slot m_aPartyTr[count]. The
	/// loop stops at five members, and set_PartyData then re-places the icons once at the end.
	/// </summary>
	void TouchAutoSetBtn() {
		if ( m_aPartyList.Count >= 5 ) return;
		if ( m_BattlePointSortUnitList == null ) return;
		
		bool bIsDataInput = false;
		UnitData tData = null;
		for ( int i = 0; i < m_BattlePointSortUnitList.Count; i++ ) {
			for ( int j = 0; j < m_aUnitList.Count; j++ ) {
				if ( m_aUnitList[j].tableID == m_BattlePointSortUnitList[i] ) {
					tData = UserMain.instance.get_UnitData( m_BattlePointSortUnitList[i] );
					if ( tData != null && m_aUnitList[j] != null && m_aUnitList[j].m_bIsSelect == false ) {
						GameData.PartySelectUnit = tData;
						m_aUnitList[j].set_CheckSelect( !m_aUnitList[j].m_bIsSelect );
						make_PartyIcon( GameData.PartySelectUnit, m_aPartyTr[m_aPartyList.Count] );
						bIsDataInput = true;
					}
					break;
				}
			}
			if ( m_aPartyList.Count >= 5 ) break;
		}
		
		if ( bIsDataInput ) set_PartyData();
	}
	
	void StageStartUI() {
		// An empty party only shows a message. A user who owns five or more units but picked fewer
		// is asked to confirm, and only Yes in receiveStartResult starts the job.
		if ( partyUnitTableList.Count <= 0 ) {
			PopUpManager.instance.addTimePopDialog( TextData.StageUIText[8] );
			return; 
		}
		
		if ( UserMain.instance.get_UnitCount() >= 5 && partyUnitTableList.Count < 5 ) {
			PopupData pupData = new PopupData( PopupType.Choise, string.Empty, TextData.StageUIText[44], receiveStartResult );
			PopUpManager.instance.addPopDialog( PopUpUI.NormalPop, pupData );
			return; 
		}
			
		StageStart();
	}
	
	void receiveStartResult( PopResult _res, object _param ) {
		if ( _res == PopResult.Yes ) StageStart();
	}
	
	void StageStart() {
		NetManager.instance.Send_AlbaStart( townData.townType, townData.townIndex, townData.makeHour, m_PartyUnitTableList, Receive_AlbaStart );
	}
	
	private void Receive_AlbaStart( Dictionary<string,object> _data ) {
		// The notification time is updated before parsing. If the reply has no entry for this town
		// index, the method returns and the screen stays open.
		check_AlbaTime();
		
		//  "AlbaLst" : {"1" : {"StTime": "2015-08-20 02:35:36", "AlbaHour": 3, "AlbaKind":1, "MonLst":[110301073, 130301070, 120301076 ]}},

		Dictionary<string,object> albaDic = JsonDecode.toDic( JsonKey.AlbaLst, _data );
		
		if ( !albaDic.ContainsKey( townData.townIndex.ToString() ) ) return;
		Dictionary<string,object> townDic = JsonDecode.toDic( townData.townIndex.ToString(), albaDic );
		
		List<object> unitList		= JsonDecode.toList( JsonKey.MonLst, townDic );
		List<int>unitIdList  = new List<int>();
		// Server unit IDs arrive as generic objects and are converted to int one by one.
		for ( int i = 0; i < unitList.Count; i++ ) unitIdList.Add( System.Convert.ToInt32( unitList[i] ) );
		string startTime			= JsonDecode.toString( JsonKey.StartTime, townDic );
		int makeHour				= JsonDecode.toInt( JsonKey.AlbaHour, townDic );
		TownType townType			= (TownType)JsonDecode.toInt( JsonKey.AlbaKind, townDic );
		
		TownManager.instance.selectTownData.set_MakeTownData( unitIdList, townType, startTime, makeHour, true );
		
		// The screen is closed only after the town data is stored, so the refreshed menus and the
		// alarm see the new job.
		UIManager.instance.release_UI();
		UIManager.instance.refreshMenuControl();
		
		TownManager.instance.set_TownAlarm();
				
		ThirdPartyManager.instance.sendFirstTimeExperience(32);
	}
	
	void load_PartyData() {
		for ( int i = 0; i < m_aUnitList.Count; i++ )
		{
			// Units already working in another town are locked in the list.
			if ( TownManager.instance.check_UseUnit( m_aUnitList[i].tableID ) )
			{
				m_aUnitList[i].set_Lock(true);
			}
		}
		
		// The stored party is restored as icons in slots 0, 1, 2 and so on; set_PartyData later
		// moves them to their final slots.
		for ( int i = 0; i < partyUnitTableList.Count; i++ ) {
			make_PartyIcon( UserMain.instance.get_UnitData( partyUnitTableList[i] ), m_aPartyTr[i] );
		}
		
		for ( int i = 0; i < m_aUnitList.Count; i++ ) {
			if ( partyUnitTableList.Contains( m_aUnitList[i].tableID ) )
				m_aUnitList[i].set_CheckSelect( true );
		}
	}
	
	void set_PartyData () {
		// Icons are sorted by Index, then each one is moved to the slot given by
		// UnitPartyPositionIndex. nPartyList is indexed by slot, so partyUnitTableList ends up in
		// slot order rather than click order.
		m_aPartyList.Sort(new UnitIconCompare(SortType.Index));
		partyUnitTableList.Clear();
		int[] nPartyList = new int[m_aPartyList.Count];
		List<int> tCombieList = new List<int>();
		int nIDX = 0; 
		int tPower	= 0;
		for ( int i = 0; i < m_aPartyList.Count; i++ ) {
			Debug.Log("Lst : " + (m_aPartyList.Count - 1) + " , " + i );
			nIDX = UnitPartyPositionIndex[m_aPartyList.Count - 1, i];
			Transform tr		= m_aPartyList[i].transform;
			tr.parent			= m_aPartyTr[nIDX].transform;
			tr.localScale		= Vector3.one;
			tr.localPosition	= DefineClass.gUIZFrontPos;
			nPartyList[nIDX]	= m_aPartyList[i].m_Data.unitTableID;
			
			tCombieList.Add( m_aPartyList[i].m_Data.unitTableID );
		}
		
		reset_CombieBtn();
		// The combo data must be set before reading partyCombieList below. tCombieList keeps icon
		// order, not slot order.
		UserMain.instance.setPartyCombieData(tCombieList);

		bool showAction = false;
		for( int i = 0; i < m_aCombieIcon.Length; ++i ) {
			// showAction is true only for an icon that was hidden and now becomes visible, so the
			// punch animation plays for new combos only.
			showAction = i < UserMain.instance.partyCombieList.Count && m_aCombieIcon[i].gameObject.activeSelf == false;
			m_aCombieIcon[i].gameObject.SetActive( i < UserMain.instance.partyCombieList.Count );
			if(i < UserMain.instance.partyCombieList.Count){
				m_aCombieIcon[i].SetSprite( TextData.getSpriteName( TextData.CombieIcon, 
					(int)TableDataManager.instance.get_PartyCombieData(UserMain.instance.partyCombieList[i]).statType ) );
				if(showAction)PunchScale.Do(m_aCombieIcon[i].gameObject, DefineClass.gJJumOVector, 0.5f, 0f, null, null);
			}
		}
		
		for ( int i = 0; i < nPartyList.Length; i++ ) {
			partyUnitTableList.Add(nPartyList[i]);
			UnitData tUdata = UserMain.instance.get_UnitData( nPartyList[i] );
			// Party power is the sum of each unit's power plus its combo battle point; for example
			// 100 + 10 and 150 + 20 give 280.
			tPower += tUdata.power + tUdata.get_UnitCombieBattlePoint();
		}
		
		m_PartyPowerTitle.text = TextData.StageUIText[3];
		m_PartyPower.text = tPower.ToString();
	}
	
	/// <summary>
	/// Callback from list icons. A selected icon removes the unit; otherwise the unit in
	/// GameData.PartySelectUnit is added to the next free slot, and a sixth unit is refused with a
	/// message.
	/// </summary>
	public void set_InOutPartyUnit( Unit_IconObj _obj ) {
		if (_obj.m_bIsSelect )
            set_OutPartyUnit(_obj);
		else {
			if ( m_aPartyList.Count < 5 ) {
            	_obj.set_CheckSelect(!_obj.m_bIsSelect);
            	make_PartyIcon(GameData.PartySelectUnit, m_aPartyTr[m_aPartyList.Count] );
			}
			else {
				PopUpManager.instance.addTimePopDialog(TextData.StageUIText[4]);
			}
		}
		
		set_PartyData();
	}

	void set_OutPartyUnit(Unit_IconObj _obj) {
		// Removes the party icon whose unit matches GameData.PartySelectUnit and unchecks the list
		// icons with the same ID. The loop breaks right after Remove because the list has changed.
		for(int i = 0; i < m_aPartyList.Count; ++i) {
			UnitData data = m_aPartyList[i].m_Data;
			if(data.unitTableID == GameData.PartySelectUnit.unitTableID) {
                for(int j = 0; j < m_aUnitList.Count; ++j) {
					if(data.unitTableID == m_aUnitList[j].m_Data.unitTableID) {
						m_aUnitList[j].set_CheckSelect(false);
					}
				}
				m_aPartyList[i].Release ();
				Destroy (m_aPartyList[i].gameObject);
				m_aPartyList.Remove (m_aPartyList[i]);
				break;
			}
		}

		set_PartyData();
	}
	
	void make_PartyIcon( UnitData _data, Transform _tr ) {
		GameObject nObj = Instantiate( m_UnitIconPrefab, Vector3.zero, Quaternion.identity ) as GameObject;
		Unit_IconObj tObj = nObj.GetComponent<Unit_IconObj>();
		tObj.transform.parent = _tr;
		tObj.transform.localScale = Vector3.one;
		// Party icons report clicks to set_OutPartyUnit, so clicking one removes it; its final
		// slot is set by set_PartyData.
		tObj.set_UnitData( _data, set_OutPartyUnit );
		
		m_aPartyList.Add( tObj );
	}
	
	void sort_UnitList() {
		// Every icon is parked at x -500 and hidden, then only icons matching the filter are shown
		// again, in power order.
		for ( int i = m_aUnitList.Count - 1; i >= 0; i-- ) {
			m_aUnitList[i].transform.localPosition = new Vector3( -500.0f, 0.0f, 0.0f );
			m_aUnitList[i].gameObject.SetActive(false);
		}
		
		m_aUnitList.Sort( new UnitIconCompare(SortType.Power) );
		
		int wid = 0;
		int line = 0;

		for ( int i = 0; i < m_aUnitList.Count; i++ ) {
			if ( m_aUnitList[i].m_Data.unitTableData.jobType == m_CurrentType || m_CurrentType == JobType.Max ) {
				// Five icons per row. The content length is (rows) * TERM * 0.8 + 15, so 7 visible
				// icons use 2 rows and give 2 * 95.2 + 15 = 205.4.
				if ( wid >= 5 ) {
					wid = 0;
					line++;
				}
				m_aUnitList[i].transform.localPosition = get_Position( wid++, line );
				m_aUnitList[i].gameObject.SetActive(true);
			}
		}
		
		m_Scroll.ContentLength = ( line + 1 ) * ( TERM * 0.8f ) + (15.0f); 
	}
	
	/// <summary>
	/// Cell (2, 1) gives x = -240 + 2 * 119 = -2 and y = 130 - 119 = 11; z is -10.
	/// </summary>
	Vector3 get_Position( int _wid, int _line ) {
		float xpos = START_X + ( _wid * TERM );
		float ypos = START_Y - ( _line * TERM );
		
		return new Vector3( xpos, ypos, -10 );
	}
	
	void TouchUnitCombie() {
		PopUpManager.instance.addPopDialog(PopUpUI.UnitPartyCombieBookPopup);
	}
	
	void TouchDownCombieInfo() {
		// The info popup is created on first press under m_combieInfoTrans and reused afterwards.
		if( m_combieInfoObj == null ){
			GameObject obj = Instantiate(Resources.Load("UI_RH/UnitUI/PartyCombieInfo")) as GameObject;
			obj.transform.parent = m_combieInfoTrans;
			obj.transform.localPosition = Vector3.zero;
			m_combieInfoObj = obj.GetComponent<PartyCombieInfo>();
		}
		
		m_combieInfoObj.gameObject.SetActive(true);
	}
	
	void TouchUpCombieInfo() {
		m_combieInfoObj.gameObject.SetActive(false);
	}
	
	void TouchBtnOutUI()
    {
		// Closes this screen and brings back the screen shown before it.
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
    }
	
	/// <summary>
	/// Runs only when the town-complete notification is on. It keeps the earliest pending
	/// completion time: a stored time already past, or later than now plus makeHour, is replaced.
	/// For example, a stored time 5 h ahead and a new 3 h job give now + 3 h.
	/// </summary>
	void check_AlbaTime(){
		if(!UserMain.instance.get_NotificationOptionValue(NotificationOption.TownComplete))return;
		System.DateTime calTime = TimeManager.instance.Now.AddHours( townData.makeHour );
		if(UserMain.instance.AlbaComTime < TimeManager.instance.Now){
			UserMain.instance.AlbaComTime = calTime;
		}else if(UserMain.instance.AlbaComTime > calTime){
			UserMain.instance.AlbaComTime = calTime;	
		}
	}

	public override void PartyAdd(PartyCombieTableData _pData){
		// Copies the combo's unit IDs and drops the ones already in the party, then toggles the
		// list icons of the rest through PartyAddRemove.
		List<int> cidxList = _pData.aCombieUnit.ToList();
		
		for(int i = cidxList.Count - 1; i >= 0; --i){
			for(int k = 0; k < m_aPartyList.Count; ++k){
				if(m_aPartyList[k].m_Data.unitTableID == cidxList[i]){
					cidxList.RemoveAt(i);
					break;
				}
			}
		}
		
		for(int i = 0; i < cidxList.Count; ++i){
			for(int k = 0; k < m_aUnitList.Count; ++k){
				if(m_aUnitList[k].m_Data.unitTableID == cidxList[i]){
					m_aUnitList[k].PartyAddRemove();
						
				}
			}
		}
	}
	
	public override void PartyRemove(PartyCombieTableData _pData) {
		// Toggles, through PartyAddRemove, every party icon that belongs to the given combo.
		for ( int i = 0; i < _pData.aCombieUnit.Length; ++i ) {	
			for(int k = 0; k < m_aPartyList.Count; ++k){
				if(m_aPartyList[k].m_Data.unitTableID == _pData.aCombieUnit[i]){
					m_aPartyList[k].PartyAddRemove();
				}
			}
		}
	}
}
