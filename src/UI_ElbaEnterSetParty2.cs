/*
 * Sets up the party for an Elba floor battle. It shows the player's and the rival's icons, a
 * scrollable grid of the player's units that can be filtered by job, up to five player party slots
 * and five rival slots. On the first open, BringIn finds the enemy data for the current floor,
 * builds the unit grid, loads the saved Elba party and lays it out. Tapping a unit runs
 * set_InOutPartyUnit, which ends in set_PartyData; that method re-lays the party and recomputes
 * combo icons and total power. m_PartyUnitTableList is shared state: it is loaded from the saved
 * party, rebuilt in slot order, and saved by StageStart before the battle runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_ElbaEnterSetParty2 : UIBase{

	/// <summary>
	/// These three values drive get_Position: column w and row l map to x = -230 + w*115 and y =
	/// 170 - l*115, so column 2 of row 1 lands at (0, 55).
	/// </summary>
	private float START_X = -230f;				//위치
	private float START_Y = 170f;					//위치
	private float TERM = 115f;					//위치

	public tk2dUIToggleButton m_TribeInfoBtn; //부족 정보 표시
	public GameObject m_UnitIconPrefab;				//프리팹

	//좌측 유저의 정보
	private UserMain m_pUser;						//유저 정보
	public Transform m_UserIconTrans;
	private User_IconObj m_pUserIcon;

	public TextMesh m_UserName;				//유저 이름
	public TextMesh m_UserBpTitle;			//유저 전투력

	public tk2dSprite[] m_aUserCombieIcon;			//유저의 완성조합 묶음 아이콘들

	//우측 상대의 정보
	public Transform m_RivalIconTrans;
	private User_IconObj m_pRivalUserIcon;

	public TextMesh m_RivalName;					//라이벌 유저 이름
	public TextMesh m_RivalBpTitle;			//라이벌 전투력

	public tk2dSprite[] m_aRivalCombieIcon;		//라이벌의 완성조합 묶음 아이콘들

	//스크롤 리스트
	public tk2dUIItem[] m_aTypeBtn;		//직업 분류 탭
	public tk2dSlicedSprite[] m_aSp_TypeBtn;
	public tk2dSprite[] m_aSp_TypeText;

	/// <summary>
	/// Holds one icon per owned unit with a nonzero upgradeNum; a job filter hides and shows these
	/// entries rather than rebuilding them.
	/// </summary>
	public List<ElbaUnitIconObj> m_aUnitList;//유닛 리스트
	public Transform m_List;
	public tk2dUIScrollableArea m_Scroll;
	private JobType m_CurrentType;				//직업 분류

	//파티 리스트(직접 설정, 플레이어 오른쪽)
	public List<ElbaUnitIconObj> m_aPartyList;
	public tk2dTextMesh m_PartyPower;			//조합 완성된 총 전투력
	public Transform[] m_aPartyTr;
	/// <summary>
	/// After set_PartyData this holds the party's unit table IDs in slot order; StageStart hands it
	/// to GameData and stores it as the Elba party.
	/// </summary>
	public List<int> m_PartyUnitTableList;

	private ElbaMonsterData m_pEnemyData;		//상대 정보

	/// <summary>
	/// Releases every grid, party and rival icon and both user icons, then nulls the user icon
	/// references; backPopUp calls it before the base close.
	/// </summary>
	private void Release(){
		for(int i = m_aUnitList.Count-1; i >=0; i--){
			m_aUnitList[i].Release();
		}
		for(int j = m_aPartyList.Count-1; j >= 0; j--){
			m_aPartyList[j].Release();
		}
		for(int k = m_aRivalPartyList.Count-1; k >= 0; k--){
			m_aRivalPartyList[k].Release();
		}
		if(m_pUserIcon != null){
			m_pUserIcon.Release_Asset();
		}
		m_pUserIcon = null;
		if(m_pRivalUserIcon != null){
			m_pRivalUserIcon.Release_Asset();
		}
		m_pRivalUserIcon = null;
	}

	public List<int> partyUnitTableList{get{return m_PartyUnitTableList;} set{m_PartyUnitTableList = value;}}

	/// <summary>
	/// While auto retry is on, a start is attempted every frame; ElbaStartUI skips its confirmation
	/// popup in that mode and stops auto retry if no party unit is alive.
	/// </summary>
	void Update () {
		if(GameData.bAutoRetry)
			ElbaStartUI();
	}
	//라이벌 유저 유닛 조합
	public List<ElbaUnitIconObj> m_aRivalPartyList;
	public tk2dTextMesh m_RivalPartyPower;						//라이벌 유저의 총 전투력
	public Transform[] m_aRivalPartyTr;
	//----------------------------------------------

	private int[,] UnitPartyPositionIndex = new int[5,5]{{0,0,0,0,0},
														{1,0,0,0,0},
														{1,0,2,0,0},
														{2,1,3,0,0},
														{2,1,3,0,4}};

	public tk2dUIItem m_AutoBattle_Start; //자동 전투 시작
	public tk2dUIItem m_Btn_Start;

	private Vector3 paritUnitListPos;

	/// <summary>
	/// The m_bInit guard makes setup and event subscription run once per instance; later opens only
	/// reset the top bar and hide the bottom buttons. Order matters: m_pEnemyData must be found
	/// before set_UserInfo reads it, the grid must exist before load_PartyData marks selected
	/// icons, and load_PartyData must fill m_aPartyList before set_PartyData lays it out.
	/// </summary>
	public override void BringIn()
	{
		base.BringIn();

		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_RedCo);
		UIManager.instance.hide_BotBtn(true);

		m_pUser = UserMain.instance;
		if(m_bInit == false)
		{
			m_UserBpTitle.text = TextData.RankBattleUIText[7];
			m_RivalBpTitle.text = TextData.RankBattleUIText[7];

			// Max is the show-all filter: sort_UnitList shows every unit while m_CurrentType is
			// Max.
			m_CurrentType = JobType.Max;

			// Takes the first Elba entry whose floorNum equals the current floor.
			for(int i = 0; i < ElbaManager.instance.elbaDataList.Count; ++i){
				if(ElbaManager.instance.elbaDataList[i].floorNum == ElbaManager.instance.currentFloor){
					m_pEnemyData = (ElbaMonsterData)ElbaManager.instance.elbaDataList[i];
					break;
				}
			}

			set_UserInfo();
			set_UnitList();
			set_TypeBtn();
			load_PartyData();
			set_PartyData();

			for(int i=0; i<m_aTypeBtn.Length; i++){
				m_aTypeBtn[i].OnClickUIItem += click_TypeBtn;
			}
			m_Btn_Start.OnClick += ElbaStartUI; //전투 시작
			m_AutoBattle_Start.OnClick += AutoBattleStartUI; //자동 전투 시작
			m_TribeInfoBtn.OnToggle += TouchTribeBtnUI;
			set_TribeSetting(GameData.bTribeInfo);

			m_bInit = true;
		}
	}

	/// <summary>
	/// Each user icon is created on the first call; on later calls its asset is released before the
	/// icon is set again. The rival's total power text is also set here, from the enemy's
	/// battlePoint.
	/// </summary>
	private void set_UserInfo()
	{
		m_UserName.text = m_pUser.playerNickName;
		if(m_pUserIcon == null){
			m_pUserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTrans, Vector3.zero);
		}
		else{
			m_pUserIcon.Release_Asset();
		}
		m_pUserIcon.set_UserIcon(m_pUser.RepMonIdx, m_pUser.FrmIdx);

		//라이벌 유저 정보
		m_RivalName.text = m_pEnemyData.userNick;

		m_RivalPartyPower.text = m_pEnemyData.battlePoint.ToString();

		if(m_pRivalUserIcon == null){
			m_pRivalUserIcon = UIManager.instance.MakeUserIconObj(m_RivalIconTrans, Vector3.zero);
		}
		else{
			m_pRivalUserIcon.Release_Asset();
		}
		m_pRivalUserIcon.set_UserIcon(m_pEnemyData.repMonIdx, m_pEnemyData.BdIdx);
	}

	public override void backPopUp()
	{
		Release();

		base.backPopUp();
	}

	/// <summary>
	/// Units that are null or have upgradeNum 0 get no grid icon; the rest are built and then laid
	/// out by sort_UnitList.
	/// </summary>
	private void set_UnitList()
	{
		foreach(var iter in UserMain.instance.get_UnitDataDic)
		{
			if( iter.Value != null )
			{
				if( iter.Value.upgradeNum != 0 ){ make_UnitIcon(iter.Value); }
			}
		}
		sort_UnitList();
	}

	/// <summary>
	/// Grid icons report clicks to set_InOutPartyUnit, which adds the unit to the party or removes
	/// it.
	/// </summary>
	private void make_UnitIcon(UnitData _data)
	{
		GameObject unitObj = Instantiate(m_UnitIconPrefab) as GameObject;
		Transform thisTransform = unitObj.transform;
		thisTransform.parent = m_List;
		thisTransform.localScale = DefineClass.g0_9Vectro;

		ElbaUnitIconObj iconObj = unitObj.GetComponent<ElbaUnitIconObj>();
		iconObj.set_ElbaClickUnitIcon(_data, ElbaManager.instance.get_HeroElbaUnitData( _data.unitTableID ), set_InOutPartyUnit);
		m_aUnitList.Add(iconObj);
	}
	
	private void TouchTribeBtnUI(tk2dUIToggleButton btn)
	{
		GameData.bTribeInfo = btn.IsOn;
		set_TribeSetting(GameData.bTribeInfo);
	}
	
	/// <summary>
	/// Applies one tribe-icon visibility to all three icon lists; an icon whose data chain has a
	/// null shows TribeType.None.
	/// </summary>
	private void set_TribeSetting(bool _bShow)
	{
		m_TribeInfoBtn.IsOn = _bShow;
		for(int i=0; i<m_aUnitList.Count; i++){
			if(m_aUnitList[i] == null) continue;
			TribeType unitTribeType = TribeType.None;
			if(m_aUnitList[i].unitIconObj != null && m_aUnitList[i].unitIconObj.m_Data != null &&
			   m_aUnitList[i].unitIconObj.m_Data.unitTableData != null)
				unitTribeType = m_aUnitList[i].unitIconObj.m_Data.unitTableData.tribeType;

			m_aUnitList[i].unitIconObj.set_TribeIcon(_bShow, unitTribeType);
		}
		for(int i=0; i<m_aRivalPartyList.Count; i++){
			if(m_aRivalPartyList[i] == null) continue;
			TribeType unitTribeType = TribeType.None;
			if(m_aRivalPartyList[i].unitIconObj != null && m_aRivalPartyList[i].unitIconObj.m_Data != null &&
			   m_aRivalPartyList[i].unitIconObj.m_Data.unitTableData != null)
				unitTribeType = m_aRivalPartyList[i].unitIconObj.m_Data.unitTableData.tribeType;
			
			m_aRivalPartyList[i].unitIconObj.set_TribeIcon(_bShow, unitTribeType);
		}
		for(int i=0; i<m_aPartyList.Count; i++){
			if(m_aPartyList[i] == null) continue;
			TribeType unitTribeType = TribeType.None;
			if(m_aPartyList[i].unitIconObj != null && m_aPartyList[i].unitIconObj.m_Data != null &&
			   m_aPartyList[i].unitIconObj.m_Data.unitTableData != null)
				unitTribeType = m_aPartyList[i].unitIconObj.m_Data.unitTableData.tribeType;
			
			m_aPartyList[i].unitIconObj.set_TribeIcon(_bShow, unitTribeType);
		}
	}
	
	/// <summary>
	/// Tab i counts as selected when i equals the numeric value of m_CurrentType, so tab order has
	/// to follow JobType's order. The selected tab is raised to y 5 and the others sit at y 3.
	/// </summary>
	private void set_TypeBtn(){
		bool bSelected = false;
		for (int i = 0 ; i < m_aTypeBtn.Length ; i++){
			bSelected = (i == (int)m_CurrentType);
			m_aSp_TypeBtn[i].SetSprite(bSelected == true ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
			m_aSp_TypeText[i].SetSprite(TextData.getSpriteName(TextData.ButtonText_JobTypeOn, i));
			
			m_typeBtnPos = m_aSp_TypeBtn[i].transform.localPosition;
			m_typeBtnPos.y = (bSelected == true ? 5 : 3);
			m_aSp_TypeBtn[i].transform.localPosition = m_typeBtnPos;
		}
		
		sort_UnitList();
	}

	private Vector3 m_typeBtnPos;

	/// <summary>
	/// Parks every icon off screen at x -500 and hides it, sorts by power, then shows only the
	/// matching icons, five per row. For example, 12 visible icons fill rows 0 to 2, so l = 2 and
	/// ContentLength = 3*92+15 = 291.
	/// </summary>
	private void sort_UnitList()
	{
		for(int i = m_aUnitList.Count -1 ; i >= 0 ; i--)
		{
			m_aUnitList[i].transform.localPosition = new Vector3(-500,0,0);
			m_aUnitList[i].gameObject.SetActive(false);
		}
		
		m_aUnitList.Sort(new ElbaUnitIconCompare(SortType.Power));
		int w = 0;
		int l = 0;
		for(int i = 0 ; i < m_aUnitList.Count ; i++ )
		{
			if( m_aUnitList[i].unitIconObj.m_Data.unitTableData.jobType == m_CurrentType || m_CurrentType == JobType.Max )
			{
				if( w >= 5 ){ w = 0; l++; }
				
				m_aUnitList[i].transform.localPosition = get_Position(w++,l);
				m_aUnitList[i].gameObject.SetActive(true);
			}
		}
		m_Scroll.ContentLength = (l+1)*(TERM*0.8f)+15;
		
	}
	private Vector3 get_Position(int _wid, int _line)
	{
		paritUnitListPos.x = START_X + _wid * TERM;
		paritUnitListPos.y = START_Y - _line * TERM;
		return paritUnitListPos;
	}

	/// <summary>
	/// Walks backwards so RemoveAt doesn't skip entries. It drops saved IDs whose unit is no longer
	/// owned or whose Elba hpPer is 0 or less. It then builds a party icon for each remaining ID in
	/// slot i; set_PartyData reparents these icons later.
	/// </summary>
	private void load_PartyData()
	{
		//套用配置資料
		m_PartyUnitTableList= UserMain.instance.get_PartyInfo(DungeonType.Elba);
		for(int i = m_PartyUnitTableList.Count -1; i >= 0; --i){
			if(UserMain.instance.get_UnitData( m_PartyUnitTableList[i] ) == null){
				m_PartyUnitTableList.RemoveAt(i);
			}else{
				if(ElbaManager.instance.get_HeroElbaUnitData(m_PartyUnitTableList[i]).hpPer <= 0)
					m_PartyUnitTableList.RemoveAt(i);
			}
		}
		
		for(int i=0; i<m_PartyUnitTableList.Count; i++){
			make_PartyIcon(UserMain.instance.get_UnitData(m_PartyUnitTableList[i]), m_aPartyTr[i]);
		}

		for(int i=0; i<m_aUnitList.Count; i++){
			if(m_PartyUnitTableList.Contains(m_aUnitList[i].unitIconObj.tableID))
				m_aUnitList[i].unitIconObj.set_CheckSelect(true);
		}

		//라이벌 유닛 배치
		for(int i=0; i<5; i++){
			if(m_pEnemyData.monsterDataList.Count > i && m_pEnemyData.monsterDataList[i] != null){
				UnitData data = m_pEnemyData.monsterDataList[i];
				ElbaUnitIconObj obj = Create_UnitIcon(data, m_aRivalPartyTr[i], i);
				obj.set_ElbaUnitIcon(data, ElbaManager.instance.get_MonElbaUnitData(i), null);
			}else{
				Create_UnitIcon(null, m_aRivalPartyTr[i], i);
			}
		}
		UserMain.instance.setPartyCombieData(m_pEnemyData.monsterDataList);
		
		bool beOpen = false;
		// beOpen is true only for an icon that is being shown now after being hidden, so the
		// punch-scale animation plays only on newly shown combo icons.
		for(int i=0; i<m_aRivalCombieIcon.Length; i++){
			beOpen = ( i < UserMain.instance.partyCombieList.Count && !m_aRivalCombieIcon[i].gameObject.activeSelf );
			
			m_aRivalCombieIcon[i].gameObject.SetActive( i < UserMain.instance.partyCombieList.Count );
			if(i < UserMain.instance.partyCombieList.Count){
				m_aRivalCombieIcon[i].SetSprite(TextData.getSpriteName(TextData.CombieIcon, (int)(TableDataManager.instance.get_PartyCombieData(UserMain.instance.partyCombieList[i]).statType)));
				if(beOpen){
					PunchScale.Do(m_aRivalCombieIcon[i].gameObject, DefineClass.gJJumOVector);
				}
			}
		}
	}

	/// <summary>
	/// Sorts the party icons by index and moves each into the slot given by UnitPartyPositionIndex.
	/// tmpParty records table IDs by slot, so m_PartyUnitTableList is rebuilt in slot order rather
	/// than list order. Power is the sum, over the party, of each unit's power plus its combo
	/// battle point.
	/// </summary>
	private void set_PartyData()
	{
		m_aPartyList.Sort(new ElbaUnitIconCompare(SortType.Index));
		
		m_PartyUnitTableList.Clear();
		int[] tmpParty = new int[m_aPartyList.Count];
		List<int> partyList = new List<int>();
		int partyPosIdx = 0;
		for(int i = 0; i < m_aPartyList.Count; i++){
			partyPosIdx = UnitPartyPositionIndex[m_aPartyList.Count-1,i];

			Transform tr = m_aPartyList[i].transform;
			tr.parent = m_aPartyTr[partyPosIdx];
			tr.localPosition = DefineClass.gUIZFrontPos;
			
			tmpParty[partyPosIdx] = m_aPartyList[i].unitIconObj.m_Data.unitTableID;
			partyList.Add(m_aPartyList[i].unitIconObj.m_Data.unitTableID);
		}
		UserMain.instance.setPartyCombieData(partyList);
		bool beOpen = false;
		for(int i=0; i<m_aUserCombieIcon.Length; i++){
			beOpen = ( i < UserMain.instance.partyCombieList.Count && !m_aUserCombieIcon[i].gameObject.activeSelf );
			
			m_aUserCombieIcon[i].gameObject.SetActive( i < UserMain.instance.partyCombieList.Count );
			if(i < UserMain.instance.partyCombieList.Count){
				m_aUserCombieIcon[i].SetSprite(TextData.getSpriteName(TextData.CombieIcon, (int)(TableDataManager.instance.get_PartyCombieData(UserMain.instance.partyCombieList[i]).statType)));
				if(beOpen){
					PunchScale.Do(m_aUserCombieIcon[i].gameObject, DefineClass.gJJumOVector);
				}
			}
		}
		
		int power = 0;
		for(int i=0; i<tmpParty.Length; i++){
			m_PartyUnitTableList.Add(tmpParty[i]);
			power += UserMain.instance.get_UnitData(tmpParty[i]).power + UserMain.instance.get_UnitData(tmpParty[i]).get_UnitCombieBattlePoint();
		}
		
		m_PartyPower.text = power.ToString();
	}


	private Unit_IconObj make_PartyIconObj(Transform _parent)
	{
		return UIManager.instance.MakeUnitIconObj(_parent, DefineClass.gUIZFrontPos);
	}

	private void make_PartyIcon(UnitData _data, Transform _tr)
	{
		GameObject unitObj = Instantiate(m_UnitIconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		ElbaUnitIconObj iconObj = unitObj.GetComponent<ElbaUnitIconObj>();
		iconObj.transform.parent = _tr;
		iconObj.transform.localScale = DefineClass.g0_9Vectro;
		iconObj.set_ElbaClickUnitIcon(_data, ElbaManager.instance.get_HeroElbaUnitData(_data.unitTableID), set_OutPartyUnit);
		iconObj.unitIconObj.set_TribeIcon(GameData.bTribeInfo, TableDataManager.instance.get_UnitTable( _data.unitTableID ).tribeType);
		
		m_aPartyList.Add(iconObj);
	}

	/// <summary>
	/// If the tapped unit is not yet selected, it is rejected with a popup when its hpPer is 0 or
	/// less or the party already has five units. Otherwise the grid icon is marked and a party icon
	/// is built from GameData.PartySelectUnit in the next free slot. If the unit is already
	/// selected, it is removed.
	/// </summary>
	public void set_InOutPartyUnit(Unit_IconObj _obj)
	{
		if(_obj.m_bIsSelect == false){
			if(ElbaManager.instance.get_HeroElbaUnitData(_obj.tableID).hpPer <= 0)
			{
				PopUpManager.instance.addTimePopDialog(TextData.ElbaText[2]);
			}
			else
			{
				if( m_aPartyList.Count < 5 )
				{
					_obj.set_CheckSelect(!_obj.m_bIsSelect);
					make_PartyIcon(GameData.PartySelectUnit, m_aPartyTr[m_aPartyList.Count]);
				}
				else
				{
					PopUpManager.instance.addTimePopDialog(TextData.StageUIText[4]);
				}
			}
		}
		else{
			set_OutPartyUnit();
		}
		
		set_PartyData();
	}

	private void set_OutPartyUnit()
	{
		set_OutPartyUnit(null);
	}

	/// <summary>
	/// Matches on GameData.PartySelectUnit's table ID, not on the argument. It unmarks the matching
	/// grid icons, then releases, destroys and removes the first matching party icon. It calls
	/// set_PartyData itself, so a removal through set_InOutPartyUnit lays out the party twice.
	/// </summary>
	private void set_OutPartyUnit(Unit_IconObj _obj)
	{
		for( int i = 0 ; i < m_aPartyList.Count ; i ++ )
		{
			var data = m_aPartyList[i].unitIconObj.m_Data;
			if( data.unitTableID == GameData.PartySelectUnit.unitTableID )
			{
				for(int j = 0; j < m_aUnitList.Count; j++){
					if(data.unitTableID == m_aUnitList[j].unitIconObj.m_Data.unitTableID){
						m_aUnitList[j].unitIconObj.set_CheckSelect(false);						//유닛 보유 리스트에 해당유닛 타일을 선택되지않은 상태로 설정
					}
				}
				m_aPartyList[i].Release();
				Destroy(m_aPartyList[i].gameObject);
				m_aPartyList.Remove(m_aPartyList[i]);												//유저 파티리스트에 유닛을 삭제
				break;
			}
		}
		set_PartyData();
	}

	/// <summary>
	/// Used only for rival slots. Every icon it creates is added to m_aRivalPartyList, including
	/// empty-slot icons that never get set_ElbaUnitIcon.
	/// </summary>
	private ElbaUnitIconObj Create_UnitIcon(UnitData _unit, Transform _parent, int _index)
	{
		GameObject unitObj = Instantiate(m_UnitIconPrefab, Vector3.zero, Quaternion.identity) as GameObject;
		Transform thisTransform = unitObj.transform;
		thisTransform.parent = _parent;
		thisTransform.localScale = DefineClass.g0_9Vectro;
		thisTransform.localPosition = DefineClass.gUIZFrontPos;
		ElbaUnitIconObj iconObj = unitObj.GetComponent<ElbaUnitIconObj>();
		m_aRivalPartyList.Add(iconObj);
		return iconObj;
	}

	/// <summary>
	/// Tabs 0 to 3 map to Tanker, Dealer, Supporter and Max (all); tapping the current filter again
	/// does nothing.
	/// </summary>
	private void click_TypeBtn(tk2dUIItem _typeBtn){
		JobType selectType = JobType.Max;
		if(_typeBtn == m_aTypeBtn[0])		{selectType = JobType.Tanker;}
		else if(_typeBtn == m_aTypeBtn[1])	{selectType = JobType.Dealer;}
		else if(_typeBtn == m_aTypeBtn[2])	{selectType = JobType.Supporter;}
		else if(_typeBtn == m_aTypeBtn[3])	{selectType = JobType.Max;}
		
		if(selectType == m_CurrentType) return;
		
		m_CurrentType = selectType;
		set_TypeBtn();
	}
	
	/// <summary>
	/// Counts party units that are still owned and have hpPer above 0; with none alive it shows a
	/// popup and stops. If the player owns at least five units but fewer than five are alive in the
	/// party, a Yes/No popup asks first. For example, with 8 units owned and 4 alive in the party
	/// the popup appears; Yes starts auto retry and then the stage.
	/// </summary>
	private void AutoBattleStartUI()
	{
		int aliveCount = 0;
		for (int i = 0; i < m_PartyUnitTableList.Count; ++i){
			int index = m_PartyUnitTableList[i];
			UnitData unitData = UserMain.instance.get_UnitData(index);
			if(unitData != null){
				if(ElbaManager.instance.get_HeroElbaUnitData(index).hpPer > 0)
					++aliveCount;
			}
		}
		
		if(aliveCount <= 0){
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[8]);
			return;
		}

		
		if(UserMain.instance.get_UnitCount() >= 5 && aliveCount < 5){
			PopupData popData = new PopupData(PopupType.Choise, string.Empty, TextData.StageUIText[44], receiveAutoBattleStartResult);
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
			return;
		}
		
		UIManager.instance.start_AutoRetry(DungeonType.Elba, ElbaManager.instance.currentFloor);
		StageStart();
	}
	
	private void receiveAutoBattleStartResult(PopResult result, object param)
	{
		if(result == PopResult.Yes)
		{
			UIManager.instance.start_AutoRetry(DungeonType.Elba, ElbaManager.instance.currentFloor);
			StageStart();
		}
	}

	private void set_AutoRetryCancel()
	{
		if(GameData.bAutoRetry)
		{
			UIManager.instance.stop_AutoRetry();
		}
	}
	
	
	/// <summary>
	/// Uses the same alive check as the auto start, but also stops auto retry when none is alive.
	/// The confirmation popup is skipped while auto retry runs, so the per-frame Update calls never
	/// open it.
	/// </summary>
	private void ElbaStartUI()
	{
		int aliveCount = 0;
		for (int i = 0; i < m_PartyUnitTableList.Count; ++i){
			int index = m_PartyUnitTableList[i];
			UnitData unitData = UserMain.instance.get_UnitData(index);
			if(unitData != null){
				if(ElbaManager.instance.get_HeroElbaUnitData(index).hpPer > 0)
					++aliveCount;
			}
		}
		
		if(aliveCount <= 0){
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[8]);
			set_AutoRetryCancel();
			return;
		}
		
		if(UserMain.instance.get_UnitCount() >= 5 && aliveCount < 5 && !GameData.bAutoRetry){
			PopupData popData = new PopupData(PopupType.Choise, string.Empty, TextData.StageUIText[44], receiveStartResult);
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
			return;
		}

		StageStart();
	}

	private void receiveStartResult(PopResult result, object param)
	{
		if(result == PopResult.Yes){
			StageStart();
		}
	}

	/// <summary>
	/// GameData.battlePartyList is given the same list instance as m_PartyUnitTableList, and that
	/// list is also stored as the Elba party.
	/// </summary>
	private void SetPartySave()
	{
		int[] parties = new int[m_PartyUnitTableList.Count];
		for(int i = 0; i < m_PartyUnitTableList.Count; ++i){
			parties[i] = m_PartyUnitTableList[i];
		}
		GameData.battlePartyList = m_PartyUnitTableList;
		UserMain.instance.set_PartyInfo(DungeonType.Elba, 0, m_PartyUnitTableList);
	}
	
	/// <summary>
	/// The party is stored first, then the Elba battle is run.
	/// </summary>
	private void StageStart()
	{
		SetPartySave();
		BattleManager.instance.ElbaBattleRun();
	}
}
