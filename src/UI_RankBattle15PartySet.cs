/*
 * Lets the player split owned units over three rank battle rounds of up to five units each.
 * m_aUnitList holds one icon per unit with a nonzero upgradeNum, filtered by job type. Each round
 * has an icon list and a table ID list that mirror each other, and set_PartyData rebuilds the ID
 * lists, slot positions and power totals from the icons after every change. Taps move units in or
 * out through set_InOutPartyUnit and set_OutPartyUnit. Leaving needs every round filled and sends
 * the lists to the server only when they differ from UserMain's stored party, storing them when
 * the reply comes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UI_RankBattle15PartySet : UIBase
{
	/// <summary>
	/// Grid of the unit list: five columns from x -230, rows from y 170 downward, each 115 apart.
	/// </summary>
	private const float StartX = -230.0f;
	private const float StartY = 170.0f;
	private const float Term = 115.0f;

	public TextMesh[] m_BPTitleText = null;
	public TextMesh[] m_BPNumText = null;

	public Transform[]	 m_aRound1PartyTr = null;
	public Transform[]	 m_aRound2PartyTr = null;
	public Transform[]	 m_aRound3PartyTr = null;
	public tk2dUIItem[]			m_aTypeBtn = null;
	public tk2dSlicedSprite[]	m_aSp_TypeBtn = null;
	public tk2dSprite[]			m_aSP_TypeText = null;

	public Transform			m_List = null;
	public tk2dUIScrollableArea	m_Scroll = null;
	
	public tk2dUIItem			m_AutoSetBtn = null;
	public tk2dUIItem			m_ResetBtn = null;
	public tk2dUIItem			m_OutBtn = null;

	/// <summary>
	/// One icon per selectable unit; set_CheckBattle15Select marks the round it is in.
	/// </summary>
	private List<Unit_IconObj> m_aUnitList = new List<Unit_IconObj>();
	private List<Unit_IconObj> m_Round1PartyList = new List<Unit_IconObj>();
	private List<Unit_IconObj> m_Round2PartyList = new List<Unit_IconObj>();
	private List<Unit_IconObj> m_Round3PartyList = new List<Unit_IconObj>();

	/// <summary>
	/// Table IDs per round; load_PartyData and set_AutoPartyUnitTableID fill them before icons
	/// exist, and set_PartyData rebuilds them from the icons.
	/// </summary>
	private List<int> m_Round1PartyUnitTableIDList = new List<int>();
	private List<int> m_Round2PartyUnitTableIDList = new List<int>();
	private List<int> m_Round3PartyUnitTableIDList = new List<int>();

	/// <summary>
	/// Job filter for the list; JobType.Max shows every job.
	/// </summary>
	private JobType				m_CurrentType;
	private Vector3 m_typeBtnPos = new Vector3();
	
	/// <summary>
	/// Scale of icons in round slots; its x also scales the row height in the scroll length.
	/// </summary>
	private Vector3 iconScale = new Vector3(0.8f, 0.8f, 1.0f);
	
	//===================================================================================================================
	// Release
	//===================================================================================================================
	private void Release()
	{
		// 팀원들 릴리즈
		for(int nIdx = 0; nIdx<3; ++nIdx) {
			// Frees both slot icons and list icons; the lists keep their entries.
			List<Unit_IconObj> unitIconList = get_PartyUnitIconList(nIdx);
			for(int iunit=0; iunit<unitIconList.Count; ++iunit) {
				unitIconList[iunit].Release();
			}
		}

		for(int i=0; i<m_aUnitList.Count; ++i) {
			m_aUnitList[i].Release();
		}
	}
	public override void backPopUp ()
	{
		base.backPopUp ();
		Release();
	}
	//===================================================================================================================
	public override void BringIn()
	{
		base.BringIn();
		if(!m_bInit)
		{
			for(int i=0; i<m_BPTitleText.Length; ++i) {
				m_BPTitleText[i].text = TextData.StageUIText[3];
			}

			for( int i = 0; i < m_aTypeBtn.Length; ++i )
			{
				m_aTypeBtn[i].OnClickUIItem += click_TypeBtn;
			}			

			m_ResetBtn.OnClick += TouchResetBtnUI;
			m_AutoSetBtn.OnClick += TouchAutoSetBtnUI;
			m_OutBtn.OnClick += TouchOutBtnUI;

			m_bInit = true;			

			m_CurrentType = JobType.Max;

			// Order matters: list icons must exist before load_PartyData marks which ones are in a
			// round. set_PartyData then moves slot icons into place and shows each round's power.
			set_UnitList();
			set_TypeBtn();

			load_PartyData();
			set_PartyData();
		}
	}
		
	/*===================================================================================================================*/	
	private List<int> get_PartyUnitTableList(int _round)
	{
		// Rounds 0, 1 and 2 map to the three lists; any other value returns null, so callers pass
		// only 0 to 2.
		switch(_round)
		{
		case 0:		return m_Round1PartyUnitTableIDList;
		case 1:		return m_Round2PartyUnitTableIDList;
		case 2:		return m_Round3PartyUnitTableIDList;
		default:	return null;
		}
	}
	
	private List<Unit_IconObj> get_PartyUnitIconList(int _round)
	{
		switch(_round)
		{
		case 0:		return m_Round1PartyList;
		case 1:		return m_Round2PartyList;
		case 2:		return m_Round3PartyList;
		default:	return null;
		}
	}

	private Transform get_RoundPartyTr(int _round, int _index)
	{
		switch(_round)
		{
		// The slot index must lie within that round's transform array.
		case 0:		return m_aRound1PartyTr[_index];
		case 1:		return m_aRound2PartyTr[_index];
		case 2:		return m_aRound3PartyTr[_index];
		default:	return null;
		}
	}

	private void load_PartyData()
	{
		//PartyData
		for(int i=0 ; i<3 ; ++i)
		{
			// Each round's list is cleared and refilled element by element from UserMain's stored
			// Rank15 party.
			get_PartyUnitTableList(i).Clear();
			List<int> Data =  UserMain.instance.get_PartyInfo (DungeonType.Rank15, i);
			for(int j=0;j<Data.Count;++j)
			{
				get_PartyUnitTableList(i).Add(Data[j]);
			}
		}
		make_CurrentPartyIcon ();
	}

	private void make_CurrentPartyIcon()
	{
		//Set Party Icon
		for(int i=0 ; i<3 ; ++i)
		{
			for(int j=0;j<get_PartyUnitTableList(i).Count;++j)
			{
				// Only adds slot icons, so callers empty the round icon lists before rebuilding.
				make_RoundPartyIcon(i, UserMain.instance.get_UnitData(get_PartyUnitTableList(i)[j]) );
			}
		}

		for(int i=0;i<m_aUnitList.Count;++i)
		{
			// A unit in several rounds is marked for the first only; units in none keep their
			// current mark.
			if(m_Round1PartyUnitTableIDList.Contains( m_aUnitList[i].tableID))	{ m_aUnitList[i].set_CheckBattle15Select(true ,0);}
			else if(m_Round2PartyUnitTableIDList.Contains( m_aUnitList[i].tableID))	{ m_aUnitList[i].set_CheckBattle15Select(true ,1);}
			else if(m_Round3PartyUnitTableIDList.Contains( m_aUnitList[i].tableID))	{ m_aUnitList[i].set_CheckBattle15Select(true ,2);}
		}
	}

	private void save_RankBattle15PartyData()
	{
		for(int i=0; i<3; ++i)
		{
			UserMain.instance.set_PartyInfo(DungeonType.Rank15 ,i, get_PartyUnitTableList(i));
		}
	}
	
	/*===================================================================================================================*/	
	private void set_UnitList()
	{
		foreach (KeyValuePair<int, UnitData> iter in UserMain.instance.get_UnitDataDic)
		{
			if(iter.Value != null)
			{ 
				// Units with upgradeNum 0 are left out of the list.
				if(iter.Value.upgradeNum != 0)
				{
					make_UnitIcon (iter.Value );
				}
			}
		}
		sort_UnitList();
	}

	private void make_UnitIcon(UnitData _data)
	{
		// Placed and shown later by sort_UnitList; tapping it calls set_InOutPartyUnit.
		Unit_IconObj iconUnit = UIManager.instance.MakeUnitIconObj(m_List, Vector3.one);
		iconUnit.transform.localScale = Vector3.one;
		iconUnit.set_UnitData(_data, set_InOutPartyUnit);
		m_aUnitList.Add(iconUnit);
	}
	/*===================================================================================================================*/	
	
	/*===================================================================================================================*/	

	public void set_InOutPartyUnit(Unit_IconObj _obj)
	{
		// GameData.PartySelectUnit, not _obj, is what set_OutPartyUnit matches and what the new
		// slot icon shows.
		if(_obj.m_bIsSelect == true) {
			// 파티 팀에서 아웃
			set_OutPartyUnit();
		}
		else {
			// 파티 팀에 들어 간다
			int iCount = 0;
			// Counts unselected list icons, the tapped one included, regardless of the job filter.
			for(int i=0; i<m_aUnitList.Count; ++i) {
				if(m_aUnitList[i].m_bIsSelect == false) {
					++iCount;
				}
			}

			// The last free units go to later rounds. With two free and round 2 empty, the tapped
			// unit goes to round 2. With one free it fills round 3, or else round 2 if that is
			// empty. Example: rounds 1 and 3 filled, round 2 empty, two free units: the tapped one
			// lands in round 2.
			if( (iCount == 2) && ( m_Round2PartyList.Count <= 0) ) {
				// 랜덤 유닛 처리
				_obj.set_CheckBattle15Select(!_obj.m_bIsSelect ,1);
				make_RoundPartyIcon(1, GameData.PartySelectUnit);
			}
			else if( (iCount == 1) && ( m_Round3PartyList.Count <= 0) ) {
				// 랜덤 유닛 처리
				_obj.set_CheckBattle15Select(!_obj.m_bIsSelect ,2);
				make_RoundPartyIcon(2, GameData.PartySelectUnit);
			}
			else if( (iCount == 1) && (m_Round2PartyList.Count <= 0) ) {
				// 랜덤 유닛 처리
				_obj.set_CheckBattle15Select(!_obj.m_bIsSelect ,1);
				make_RoundPartyIcon(1, GameData.PartySelectUnit);
			}
			else {
				// Otherwise rounds fill in order up to five each; when all three hold five, a
				// timed popup shows and nothing moves.
				if(m_Round1PartyList.Count < 5) {
					_obj.set_CheckBattle15Select(!_obj.m_bIsSelect ,0);
					make_RoundPartyIcon(0, GameData.PartySelectUnit);
				}
				else if(m_Round2PartyList.Count < 5){
					_obj.set_CheckBattle15Select(!_obj.m_bIsSelect ,1);
					make_RoundPartyIcon(1, GameData.PartySelectUnit);
				}
				else if(m_Round3PartyList.Count < 5){
					_obj.set_CheckBattle15Select(!_obj.m_bIsSelect ,2);
					make_RoundPartyIcon(2, GameData.PartySelectUnit);
				}
				else {
					PopUpManager.instance.addTimePopDialog( TextData.StageUIText[4] );
				} 
			}
		}
		set_PartyData();
	}

	private void make_RoundPartyIcon(int _round, UnitData _data)
	{
		// Made under this UI at scale 0.8; set_PartyData moves it into its slot, and tapping it
		// calls set_OutPartyUnit.
		Unit_IconObj iconUnit = UIManager.instance.MakeUnitIconObj(this.transform, Vector3.zero);
		iconUnit.transform.localScale = iconScale;
		iconUnit.set_UnitData(_data, set_OutPartyUnit);
		get_PartyUnitIconList(_round).Add(iconUnit);
	}

	private void set_PartyData()
	{
		for(int i=0 ; i<3 ; ++i)
		{
			// From here the ID lists follow the icon lists.
			get_PartyUnitTableList(i).Clear();
		}

		int[] powArr = new int[3];

		for(int i=0; i<3; ++i)
		{
			List<Unit_IconObj> partyList = get_PartyUnitIconList(i);
			for(int j=0 ; j<partyList.Count ; ++j)
			{
				// Icon j goes into slot j of its round, so slots stay packed after a removal.
				partyList[j].transform.parent = get_RoundPartyTr(i, j);
				partyList[j].transform.localPosition = DefineClass.gUIZFrontPos;
				
				get_PartyUnitTableList(i).Add(partyList[j].m_Data.unitTableID);
				
				// Power comes from UserMain by table ID; units with 300 and 450 show 750.
				powArr[i] += UserMain.instance.get_UnitData(partyList[j].m_Data.unitTableID).power;
			}
			m_BPNumText[i].text = powArr[i].ToString();
		}
	}

	private void set_OutPartyUnit()
	{
		for(int i=0;i<3; ++i)
		{
			List<Unit_IconObj> partyList = get_PartyUnitIconList(i);
			for(int j=0 ; j<partyList.Count ; ++j)
			{
				// Every round is searched, but only the first match in each round is removed.
				if(partyList[j].m_Data.unitTableID == GameData.PartySelectUnit.unitTableID)
				{
					for(int k=0; k<m_aUnitList.Count; ++k) {
						if(partyList[j].m_Data.unitTableID == m_aUnitList[k].m_Data.unitTableID) {
							m_aUnitList[k].set_CheckBattle15Select(false, i);
						}
					}
					partyList[j].Release();
					Destroy(partyList[j].gameObject);
					// Removing inside the loop works because the break follows at once.
					partyList.Remove(partyList[j]);

					break;
				}
			}
		}
		
		set_PartyData();
	}

	private void sort_UnitList()
	{
		//Clear
		for(int i=m_aUnitList.Count-1 ; i>=0 ; --i)
		{
			// Every icon is hidden and moved aside first, so filtered-out icons stay hidden.
			m_aUnitList[i].transform.localPosition = new Vector3(-500.0f,0.0f,0.0f);
			m_aUnitList[i].gameObject.SetActive(false);
		}
		
		m_aUnitList.Sort (new UnitIconCompare(SortType.Power));
		
		int wid = 0;
		int line =0;
		//conditions
		for(int i=0;i<m_aUnitList.Count;++i)
		{
			if(m_aUnitList[i].m_Data.unitTableData.jobType == m_CurrentType || m_CurrentType == JobType.Max )
			{
				if(wid>=5) { wid = 0; line++; }
				m_aUnitList[i].transform.localPosition = get_Position(wid++, line);
				m_aUnitList[i].gameObject.SetActive(true);
			}
		}

		// Each started row counts 115 × 0.8 = 92, plus 20: seven shown icons make two rows, 2 × 92
		// + 20 = 204. With none shown it still counts one row.
		m_Scroll.ContentLength = (line + 1) * ( Term  * iconScale.x) + 20;
	}


	private Vector3 get_Position(int _wid, int _line)
	{
		float x = StartX + _wid * Term;
		float y =  StartY - _line * Term;
		return new Vector3(x,y, -10.0f);
	}
	

	private void TouchResetBtnUI()
	{
		// reset_AllIcon empties the ID lists, so make_CurrentPartyIcon adds no icons and all three
		// rounds end empty.
		reset_AllIcon();
		make_CurrentPartyIcon();
		set_PartyData ();
	}
	
	private void reset_AllIcon()
	{
		for(int iRound=0; iRound<3; ++iRound) {
			get_PartyUnitTableList(iRound).Clear();
			List<Unit_IconObj> listUnitIcon = get_PartyUnitIconList(iRound);
			for(int i=listUnitIcon.Count-1 ; i>=0 ; --i) {
				if(listUnitIcon[i] != null) {
					listUnitIcon[i].Release();
					Destroy(listUnitIcon[i].gameObject);
					listUnitIcon.Remove(listUnitIcon[i]);
				}
			}
		}

		for(int i=0; i<m_aUnitList.Count; ++i) {
			if(m_aUnitList[i].m_bIsSelect == true) {
				// Marks are cleared with round 0 whatever round the unit was in.
				m_aUnitList[i].set_CheckBattle15Select(false, 0);
			}
		}
	}
	void click_TypeBtn( tk2dUIItem _typeBtn )
	{
		JobType eType = JobType.Max;
		
		// Buttons 0 to 3 choose Tanker, Dealer, Supporter or no filter; any other item leaves
		// eType at Max.
		if( _typeBtn == m_aTypeBtn[0] ) { eType = JobType.Tanker; }
		else if( _typeBtn == m_aTypeBtn[1] ) { eType = JobType.Dealer; }
		else if( _typeBtn == m_aTypeBtn[2] ) { eType = JobType.Supporter; }
		else if( _typeBtn == m_aTypeBtn[3] ) { eType = JobType.Max; }

		// Tapping the active filter does nothing.
		if( eType == m_CurrentType ) {
			return;
		}
		
		m_CurrentType = eType;

		set_TypeBtn();
	}
	
	void set_TypeBtn()
	{
		bool bSel = false;
		for( int i = 0; i < m_aTypeBtn.Length; ++i )
		{
			// The button whose index equals the current type's int value is drawn on and raised to
			// y 5; the others sit at y 3.
			bSel = (i==(int)m_CurrentType);
			m_aSp_TypeBtn[i].SetSprite( bSel ? TextData.CommonButton_nOn : TextData.CommonButton_nOff );

			m_aSP_TypeText[i].SetSprite(TextData.getSpriteName(TextData.ButtonText_JobTypeOn,i) );
			
			m_typeBtnPos = m_aSp_TypeBtn[i].transform.localPosition;
			m_typeBtnPos.y = (bSel ? 5.0f : 3.0f);

			m_aSp_TypeBtn[i].transform.localPosition = m_typeBtnPos;
		}
		sort_UnitList();
	}
	
	// The device back leaves as the out button does (the party saved, each round filled).
	public override void DeviceBackBtn()
	{
		TouchOutBtnUI();
	}

	public override bool Check_BackKeyEvent()
	{
		return false;
	}

	/*===================================================================================================================*/
	private void TouchOutBtnUI()
	{
		bool bChg = false;
		for(int iRound=0; iRound<3; ++iRound) {
			// An alert blocks leaving while any round is empty.
			if(get_PartyUnitTableList(iRound).Count <= 0) {
				PopUpManager.instance.addAlertPopDialog( TextData.RankBattleUIText[15] );
				return;
			}
		}

		for(int iRound=0 ; iRound<3 ; ++iRound)
		{
			var iTable = get_PartyUnitTableList(iRound);
			var oData = UserMain.instance.get_PartyInfo (DungeonType.Rank15, iRound);
			
			// A round counts as changed if its ID count or order differs from UserMain's party;
			// [3,5] against [5,3] is a change.
			if(iTable.Count != oData.Count){
				bChg = true;
				break;
			}
			else {
				for(int i=0; i<iTable.Count; ++i) {
					if(iTable[i] != oData[i]) {
						bChg = true;
						break;
					}
				}
			}
		}

		// Only a change is sent; the UI stays open until ReceiveRankBattle15PartySetReceive runs.
		if(bChg == true) {
			// 변경이 있을때만 서버로 센드
			NetManager.instance.send_SetParties (3, m_Round1PartyUnitTableIDList, m_Round2PartyUnitTableIDList, m_Round3PartyUnitTableIDList, ReceiveRankBattle15PartySetReceive );
			
		}
		else {
			// An unchanged party closes the UI without sending.
			UIManager.instance.release_UI();
			UIManager.instance.BringIn_UI();
		}
	}
	void ReceiveRankBattle15PartySetReceive( Dictionary<string, object> _data )
	{
		// 서버에서 정보를 받고
		for(int iRound = 0; iRound<3; ++iRound) {
			// After the server reply, both UserMain and RankBattle15Manager's own party data take
			// the current ID lists before the menu is refreshed and the previous UI returns.
			UserMain.instance.set_PartyInfo(DungeonType.Rank15, iRound, get_PartyUnitTableList(iRound));
		}

		// Cleared so the three rounds are set fresh, not added to old entries.
		RankBattle15Manager.instance.myRankData.partyDataList.Clear();
		for(int i=0; i<3; ++i) {
			RankBattle15Manager.instance.myRankData.set_MyPartySet(i, get_PartyUnitTableList(i));
		}
		
		UIManager.instance.release_UI();
		UIManager.instance.refreshMenuControl();
		UIManager.instance.BringIn_UI();
	}

	/*===================================================================================================================*/
	private void TouchAutoSetBtnUI()
	{
		Dictionary<int, int> unitPowerDic = new Dictionary<int, int>();
		// 선택되지 않은 유닛 리스트 작성
		for(int i=0; i<m_aUnitList.Count;++i)
		{
			if(m_aUnitList[i].m_bIsSelect == false) {
				// Only unselected units are candidates, keyed by table ID; Dictionary.Add throws
				// on a repeated ID.
				unitPowerDic.Add(m_aUnitList[i].m_Data.unitTableID, m_aUnitList[i].m_Data.power);
			}
		}

		unitPowerDic = unitPowerDic.OrderByDescending(node => node.Value).ToDictionary (pair => pair.Key, pair => pair.Value);
		List<int> regUnitTableIdList = new List<int>();
		regUnitTableIdList = unitPowerDic.Keys.ToList();

		for(int i=0; i<regUnitTableIdList.Count; ++i) {
			// leftNum counts the candidates after this one, so the last two get
			// set_AutoPartyUnitTableID's late-round handling. The loop stops once every round
			// holds five.
			bool isExit = set_AutoPartyUnitTableID(regUnitTableIdList[i], regUnitTableIdList.Count-(i+1));
			if(isExit == true) {
				break;
			}
		}

		//팀 초기화
		for(int iRound = 0; iRound < 3; ++iRound) {
			// IDs picked above stay in the ID lists. Existing slot icons are destroyed so
			// make_CurrentPartyIcon rebuilds every round, and list marks, from those lists.
			List<Unit_IconObj> uiTeamList = get_PartyUnitIconList(iRound);
			for(int i = uiTeamList.Count - 1; i >= 0; --i) {
				if(uiTeamList[i] != null) {
					uiTeamList[i].Release();
					Destroy(uiTeamList[i].gameObject);
					uiTeamList.Remove(uiTeamList[i]);
				}
			}
			uiTeamList.Clear();
		}

		//Set Auto Data

		make_CurrentPartyIcon();
		set_PartyData();
	}
	
	// 유닛을 1, 2, 3 라운드로 나눈다
	private bool set_AutoPartyUnitTableID(int _unitTableID, int leftNum)
	{
		// Keeps the last two candidates for later rounds: the second-to-last goes to round 2 if it
		// is empty, and the last fills round 3, or round 2 if only that is empty. Otherwise rounds
		// fill in order up to five, and true means all are full. Example: four candidates and an
		// empty party give round 1 two units and rounds 2 and 3 one each.
		if( (leftNum == 1) && (m_Round2PartyUnitTableIDList.Count <= 0) ) {
			m_Round2PartyUnitTableIDList.Add(_unitTableID);
		}
		else if( (leftNum == 0) && (m_Round3PartyUnitTableIDList.Count <= 0) ) {
			m_Round3PartyUnitTableIDList.Add(_unitTableID);
		}
		else if( (leftNum == 0) && (m_Round2PartyUnitTableIDList.Count <= 0) ) {
			m_Round2PartyUnitTableIDList.Add(_unitTableID);
		}
		else {
			if(m_Round1PartyUnitTableIDList.Count < 5) {
				m_Round1PartyUnitTableIDList.Add(_unitTableID);
			}
			else if(m_Round2PartyUnitTableIDList.Count < 5) {
				m_Round2PartyUnitTableIDList.Add(_unitTableID);
			}
			else if(m_Round3PartyUnitTableIDList.Count < 5) {
				m_Round3PartyUnitTableIDList.Add(_unitTableID);
			}
			else {
				// 오버
				return true;
			}
		}
		return false;
	}
	/*===================================================================================================================*/
}
