/*
 * Builds the challenge tower entry screen. Each BringIn reads the selected concept and wave data
 * from ChallengeTowerManager, places the enemy wave and the hero start slots on a 13-column tile
 * grid, restores the saved party, and fills a job-filtered, power-sorted list of owned units.
 * partyList, keyed by slot index, is the shared state: tapping slots and unit icons adds or
 * removes members, SetPartyData recomputes combinations and total power from it, and SavePartyInfo
 * writes it back. Start checks the party and tickets, sends the combat start request, and on reply
 * hands the party to GameData and switches the main state.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIChallengeTowerEnter : UIBase {

	public TextReSize TxtWaveTitle;
	public tk2dSprite IconMode;

	
	[Header("[Battle Point]")]
	public TextMesh TxtNeedPartyPowerTitle;
	public TextMesh TxtNeedPartyPowerNum;
	public TextMesh TxtPartyPowerTitle;
	public TextMesh TxtPartyPower;
	
	[Header("[Combie]")]
	public TextMesh TxtCombieBuff;
	public tk2dUIItem BtnCombieInfo;
	public CustomGrid CombiIconListGrid;
	public List<tk2dSprite> CombieIconList = new List<tk2dSprite>();
	public Transform CombieInfoTr;
	private PartyCombieInfo combieInfoObj;
	
	[Header("[Sp Skill]")]
	public TextLabel TxtSpSkill;
	public tk2dUIItem BtnTapSet;
	public List<tk2dSprite> SpSkillIconList = new List<tk2dSprite>();
	public List<tk2dUIItem> BtnSpSkill = new List<tk2dUIItem>();
	public Transform ImgSelectSkillCursor;
	
	[Header("[Tip Info]")]
	public tk2dUIScrollableArea TipScroll;
	public TextLabel TxtTipDesc;
	
	[Header("[Party Info]")]
	public List<tk2dUIItem> PartyPosList = new List<tk2dUIItem>();
	/// <summary>
	/// Party icons keyed by slot index; a slot with no key is empty.
	/// </summary>
	private Dictionary<int, Unit_IconObj> partyList = new Dictionary<int, Unit_IconObj>();
	
	[Header("[Mon Pos Tr]")]
	public Transform UnitPosTr;
	public Transform PartyCursor;
	
	[Header("[Sort Btns]")]
	public List<tk2dUIItem> BtnSort = new List<tk2dUIItem>();
	public List<tk2dSlicedSprite> BtnSortBg = new List<tk2dSlicedSprite>();
	public List<TextReSize> BtnSortTxt = new List<TextReSize>();	
	/// <summary>
	/// One icon for each owned unit with a nonzero upgradeNum; the job filter shows or hides them.
	/// </summary>
	private List<Unit_IconObj> unitList = new List<Unit_IconObj>();
	
	[Header("[Unit Info]")]
	public GameObject WaveInfoObj;
	public GameObject UnitListObj;
	public tk2dUIScrollableArea UnitScroll;
	public Transform UnitListTr;
	
	[Header("[Btns]")]
	public tk2dUIItem BtnStart;
	public TextReSize TxtBtnStart;
	public TextMesh TxtNeedTicket;
	public tk2dUIItem BtnOk;
	public TextReSize TxtBtnOk;
	
	private ChallengeTowerConceptData conceptData;
	private List<ChallengeTowerWaveData> waveDataList;
	private List<Item_IconObj> monIconList = new List<Item_IconObj>();
	
	/// <summary>
	/// Sprite name pattern that is filled with the concept's mode number.
	/// </summary>
	private string MODE_STR = "Challenge_{0}";
	private int selectSpSkillIndex 		= 0;
	private int selectPartyPosIndex 	= 0;
	
	/// <summary>
	/// Top-left cell and cell spacing of the unit list grid used by GetPosition.
	/// </summary>
	private float		START_X		= -237f;
	private float		START_Y 	= 181f;
	private float		TERM 		= 119f;
	
	/// <summary>
	/// Job filter for the unit list; JobType.Max shows every job.
	/// </summary>
	private JobType	currentType;
	
	private Vector3 m_typeBtnPos;
	/// <summary>
	/// Scratch vector filled by GetPosition. Returning it gives the caller a copy, because Vector3
	/// is a struct.
	/// </summary>
	private Vector3	paritUnitListPos;
	private bool unitListOn 	= false;

	public override void BringIn(){
		base.BringIn();
		
		UIManager.instance.SetTopUserKind(TopUIType.ChallengeTower);
		
		
		conceptData = ChallengeTowerManager.instance.GetSelectConceptData();
		waveDataList = ChallengeTowerManager.instance.GetSelectWaveData();
		
		WaveInfoObj.SetActive(true);
		UnitListObj.SetActive(true);
		
		// Event hookups and fixed labels are set only on the first BringIn, so later calls do not
		// add the handlers a second time.
		if(!m_bInit) {
			BtnTapSet.OnClick 		+= OnClick_TapSet;
			
			BtnStart.OnClick 		+= OnClick_Start;
			
			BtnCombieInfo.OnDown 	+= TouchDownCombieInfo;
			BtnCombieInfo.OnUp		+= TouchUpCombieInfo;
			
			for(int i=0; i<BtnSpSkill.Count; ++i) {
				BtnSpSkill[i].OnClickUIItem += OnClick_SpSkill;
			}
			
			for(int i=0; i<PartyPosList.Count; i++) {
				PartyPosList[i].OnClickUIItem += OnClick_PartyPos;
			}
			
			for(int i=0; i<BtnSort.Count; i++) {
				BtnSort[i].OnClickUIItem += OnClick_Sort;
			}
			
			BtnSortTxt[0].text = TextData.JobTypeText[0];
			BtnSortTxt[1].text = TextData.JobTypeText[1];
			BtnSortTxt[2].text = TextData.JobTypeText[2];
			BtnSortTxt[3].text = TextData.NewStageUIText[5];
			
			
			BtnOk.OnClick += OnClick_PartySetOk;

			
			TxtBtnOk.text = TextData.ReImageText[5];
			
			TxtNeedPartyPowerTitle.text = TextData.StageUIText[58];
			TxtNeedPartyPowerNum.text = conceptData.NeedPower.ToString();
			TxtPartyPowerTitle.text = TextData.StageUIText[3];
			TxtPartyPower.text = "0";
			
			TxtCombieBuff.text = TextData.ChallengeTowerUIText[13];
			
			TxtSpSkill.text = TextData.StageUIText[59];
			
			TxtBtnStart.text = TextData.ChallengeTowerUIText[14];
			
			TxtNeedTicket.text = conceptData.NeedTicketCnt.ToString();
			
			currentType = JobType.Max;
			
			m_bInit = true;			
		}
		
		
		// Values that depend on the selected concept are refreshed on every BringIn, outside the
		// one-time block.
		IconMode.SetSprite(string.Format(MODE_STR, (int)conceptData.Mode));
		
		TxtNeedPartyPowerNum.text = conceptData.NeedPower.ToString();
		TxtNeedTicket.text = conceptData.NeedTicketCnt.ToString();
		
		
		SetTipNStageNameInfo();
		
		SetSpSkill();
		
		SetMonInfo();

		// LoadPartyInfo must run before SetPartyData and SetUnitList. Both read partyList: the
		// first for combinations and power, the second to mark units already in the party.
		LoadPartyInfo();
		
		SetPartyData();
		
		SetPartyPos();
		
		
		SetUnitList();
		
		// SetSortBtn sorts the list again after SetUnitList has done so, and UnitListView(false)
		// opens the screen on the wave info page.
		SetSortBtn();
		UnitListView(false);
	}
	
	void SetTipNStageNameInfo() {
		TxtWaveTitle.text = conceptData.StgName;
		
		TxtTipDesc.text = conceptData.StgTip;
		
		// The tip scroll length is the text height plus 60.
		TipScroll.ContentLength = (TxtTipDesc.GetHeightSize()+60);

		
	}
	
	/// <summary>
	/// Icon i follows the enumeration order of the tap skill table. The cursor goes to the icon
	/// whose key equals the saved battleTapSkillIDX, and if none matches the previous index is
	/// kept. The table must not have more entries than SpSkillIconList.
	/// </summary>
	void SetSpSkill() {
		var iter = TableDataManager.instance.Dic_TapLimitSkTableData.GetEnumerator();
		int i = 0;
		while(iter.MoveNext()) {
			SpSkillIconList[i].SetSprite(TextData.getSpriteName(TextData.TapSkill, (iter.Current.Value.TapIdx-1)));
			
			if(iter.Current.Key == GameData.battleTapSkillIDX) {
				selectSpSkillIndex = i;
			}
			
			i++;
		}
		
		SelectSpSkill();
	}
	
	void SelectSpSkill() {
		// The cursor takes the icon's parent position and sits slightly in front of it at z =
		// -0.1.
		Vector3 tmpV3 = SpSkillIconList[selectSpSkillIndex].transform.parent.localPosition;
		tmpV3.z = -0.1f;
		ImgSelectSkillCursor.localPosition = tmpV3;
	}
	
	/// <summary>
	/// 웨이브 몬스터 데이타
	/// </summary>
	void SetMonInfo() {
		// Old monster icons are destroyed first, so repeated BringIn calls do not stack them.
		for(int i=0; i<monIconList.Count; ++i) {
			GameObject.Destroy(monIconList[i].gameObject);
		}
		monIconList.Clear();
				
		for(int i=0; i<waveDataList.Count; ++i) {
			
			Item_IconObj monObj = UIManager.instance.MakeItemIconObj(UnitPosTr, Vector3.zero);
			monIconList.Add(monObj);
			monObj.set_IconData(MoneyType.Mon, waveDataList[i].MonIndex);
			monObj.hide_HaveNum(true);
			monObj.collideOn(false);
			
			Transform monTr = monObj.transform;
			
			// A MainSkillCoolTime of exactly 1 adds the job type icon.
			if(waveDataList[i].MainSkillCoolTime == 1) {
				monObj.SetJobTypeIcon();
			}
			
			if(waveDataList[i].ChallengeTowerTeam == ChallengeTowerTeam.BOSS) {
				monObj.set_BossIcon(true);
				monTr.localScale = new Vector3(1.3f, 1.3f, 1.3f);
			}
			else {
				monObj.set_BossIcon(false);
				monTr.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
			
			if(waveDataList[i].ChallengeTowerTeam == ChallengeTowerTeam.HERO) {
				monObj.SetChallengeTowerMyTeam();
			}

			// Position is 1-based. The grid has 13 columns spaced 92 apart, starting at (26.5,
			// -26.5). Position 15 gives index 14, which is column 1 and row 1, so x = 118.5 and y
			// = -118.5.
			int posIndex = waveDataList[i].Position-1;
			monTr.localPosition = new Vector3( (26.5f + posIndex%13*92), (-26.5f - posIndex/13*92), -2.2f);
		}
	}
	
	void SetSortBtn() {
		bool tmpBool = false;
		for(int i=0; i<BtnSort.Count; ++i) {
			// Button i is highlighted when i equals the numeric value of currentType; the other
			// buttons use the disabled sprite and white text.
			tmpBool = (i == (int)currentType);
			BtnSortBg[i].SetSprite(tmpBool? "CommonButton_02_off": "CommonButton_Disable");
			
			BtnSortTxt[i].m_TextMesh.color = tmpBool? new Color(0.32941177f, 0.18039216f, 0.023529412f): Color.white;
		}
		
		SortUnitList();
	}
	
	void SetPartyPosCursor() {
		Vector3 tmpV3 = PartyPosList[selectPartyPosIndex].transform.localPosition;
		tmpV3.z = -7;
		PartyCursor.localPosition = tmpV3;
	}
	
	void SetPartyPos() {
		for(int i=0; i<PartyPosList.Count; ++i) {
			PartyPosList[i].gameObject.SetActive(false);
		}

		int tmpPosIndex = 0;
		// Only the first HeroStartPos.Count slot buttons are shown, each placed on the same
		// 13-column grid as the monsters. The selection then returns to slot 0.
		for(int i=0; i<conceptData.HeroStartPos.Count; ++i) {
			tmpPosIndex = (int)conceptData.HeroStartPos[i] -1;
			
			PartyPosList[i].gameObject.SetActive(true);
			PartyPosList[i].transform.localPosition = new Vector3( (26.5f + tmpPosIndex%13*92), (-26.5f - tmpPosIndex/13*92), -2.2f);
		}

		selectPartyPosIndex = 0;
		SetPartyPosCursor();
	}
	
	/// <summary>
	/// 유닛 리스트 화면
	/// </summary>
	void UnitListView(bool _value) {
		WaveInfoObj.SetActive(!_value);
		UnitListObj.SetActive(_value);
	}
	
	void SetUnitList() {
		// Old icons are released and destroyed before the rebuild. Null entries and units with
		// upgradeNum 0 get no icon.
		for(int i=0; i<unitList.Count; ++i) {
			unitList[i].Release();
			GameObject.Destroy(unitList[i].gameObject);
		}
		unitList.Clear();
		
		var userData = UserMain.instance.get_UnitDataDic.GetEnumerator();
		while(userData.MoveNext())
		{
			if(userData.Current.Value != null){
				if(userData.Current.Value.upgradeNum != 0) {
					MakeUnitIcon(userData.Current.Value);
				}
			}
		}
		
		SortUnitList();
	}
	
	/// <summary>
	/// Linear search of the party by unitTableID, used to pre-check list icons for units that are
	/// already placed.
	/// </summary>
	bool CheckExistParty(int _unitTableId) {
		var iter = partyList.GetEnumerator();
		while(iter.MoveNext()) {
			if(iter.Current.Value.m_Data.unitTableID == _unitTableId) {
				return true;
			}
		}
		return false;
	}
	
	void MakeUnitIcon(UnitData _data) {
		Unit_IconObj IconObj = UIManager.instance.MakeUnitIconObj(UnitListTr, Vector3.zero);
		IconObj.set_UnitData(_data, SetInOutPartyUnit);
		IconObj.set_CheckSelect(CheckExistParty(IconObj.m_Data.unitTableID));
		unitList.Add(IconObj);
	}
	
	
	
	void SortUnitList() {
		// Every icon is first hidden and parked at x = -500, so icons that the filter skips stay
		// hidden.
		for(int i=unitList.Count-1; i >= 0; --i){
			unitList[i].transform.localPosition = new Vector3(-500, 0, 0);
			unitList[i].gameObject.SetActive(false);
		}

		// Icons are sorted by power and laid out five per row. Only icons matching currentType get
		// a cell, or all icons when currentType is Max.
		unitList.Sort(new UnitIconCompare(SortType.Power));
		
		int wid = 0;
		int line = 0;
		for(int i=0; i<unitList.Count; ++i) {
			if(unitList[i].m_Data.unitTableData.jobType == currentType ||
			   currentType == JobType.Max ) {
				if(wid >= 5) { 
					wid = 0;
					++line;
				}
				
				unitList[i].transform.localPosition = GetPosition(wid++, line);
				unitList[i].gameObject.SetActive(true);
			}
		}
			
		// Scroll length is the number of rows times 119, minus 120. Twelve shown units fill rows 0
		// to 2, so the length is 3 * 119 - 120 = 237. The content is then scrolled back to the
		// top.
		UnitScroll.ContentLength = (line+1) * TERM - 120;
		Vector3 localPos = UnitScroll.contentContainer.transform.localPosition;
		localPos.y = 0;
		UnitScroll.contentContainer.transform.localPosition = localPos;
	}
	
	
	Vector3 GetPosition(int _wid, int _line)
	{
		// Cell (2, 1) lands at x = -237 + 238 = 1 and y = 181 - 119 = 62.
		paritUnitListPos.x = START_X+(_wid*TERM);
		paritUnitListPos.y = START_Y-(_line*TERM);
		
		return paritUnitListPos;
	}
	
	
	/// <summary>
	/// Releases and destroys the old slot icons, then rebuilds from
	/// ChallengeTowerManager.PartyList, which maps slot index to unit table ID. A missing key or an
	/// ID of 0 leaves the slot empty.
	/// </summary>
	void LoadPartyInfo() {
		for(int i=2; i >=0; --i) {
			if(partyList.ContainsKey(i)) {
				partyList[i].Release();
				GameObject.Destroy(partyList[i].gameObject);
				partyList.Remove(i);
			}
		}
		
		partyList.Clear();

        Dictionary<int, int> tmpParty =   ChallengeTowerManager.instance.PartyList;
		
		bool bIsExist = (tmpParty == null || tmpParty.Count == 0)? false: true;
		if(bIsExist){
			for(int i=0; i<PartyPosList.Count; ++i) {
				if(tmpParty.ContainsKey(i) && tmpParty[i] > 0)
				{
					UnitData data = UserMain.instance.get_UnitData(tmpParty[i]);
					// The explicit slot index is passed so the icon is stored under i, not under
					// the current cursor slot.
					MakePartyIcon(data, PartyPosList[i].transform, i);
				}
			}				
		}
	}
	
	void SetPartyData() {
		List<int> userIDList = new List<int>();
		var iter = partyList.GetEnumerator();
		while(iter.MoveNext()) {
			userIDList.Add(iter.Current.Value.m_Data.unitTableID);
		}	
	
		// Combination data is recomputed from the table IDs in partyList enumeration order.
		UserMain.instance.setPartyCombieData(userIDList);	// 조합 데이타
		
		bool tmpBool = false;
		for(int i=0; i<CombieIconList.Count; ++i) {
			// True only for an icon that is about to be turned on, so the punch animation plays
			// only when a combination newly appears.
			tmpBool = (i < UserMain.instance.partyCombieList.Count && !CombieIconList[i].gameObject.activeSelf);
			
			CombieIconList[i].gameObject.SetActive( (i < UserMain.instance.partyCombieList.Count));
			
			if(i < UserMain.instance.partyCombieList.Count) {
				CombieIconList[i].SetSprite(TextData.getSpriteName(TextData.CombieIcon, (int)TableDataManager.instance.get_PartyCombieData(UserMain.instance.partyCombieList[i]).statType));
				
				if(tmpBool) {
					PunchScale.Do(CombieIconList[i].gameObject, DefineClass.gJJumOVector, 0.5f, 0.0f);
				}
			}
		}
		
		CombiIconListGrid.Reposition();
		
		int tmpGP = 0;
		var iter2 = partyList.GetEnumerator();
		int tmpTableID = 0;
		while(iter2.MoveNext()) {
			tmpTableID = iter2.Current.Value.m_Data.unitTableID;
			// Total power adds each member's power and its combination battle point, with both
			// looked up by table ID.
			tmpGP += (UserMain.instance.get_UnitData(tmpTableID).power + UserMain.instance.get_UnitData(tmpTableID).get_UnitCombieBattlePoint());
		}
		
		TxtPartyPower.text = tmpGP.ToString();
	}
	
	
	/// <summary>
	/// Always writes three slots, 0 to 2, with 0 for empty ones. The same values go to the manager
	/// dictionary and to the saved party info.
	/// </summary>
	void SavePartyInfo() {
		List<int>	saveTableID = new List<int>();
		Dictionary<int, int>	tmpDic = new Dictionary<int, int>();   
		for(int i=0; i<3; ++i) {
			if(partyList.ContainsKey(i)) {
				saveTableID.Add(partyList[i].m_Data.unitTableID);
				tmpDic.Add(i, partyList[i].m_Data.unitTableID);
			}
			else {
				saveTableID.Add(0);
				tmpDic.Add(i, 0);
			}
		}

        ChallengeTowerManager.instance.PartyList = tmpDic;

		UserMain.instance.set_PartyInfo(DungeonType.ChallengeTower, 0, saveTableID);
	}
	
	/// <summary>
	/// Called from a unit list icon. The unit to add or remove is read from
	/// GameData.PartySelectUnit, not from _obj.
	/// </summary>
	void SetInOutPartyUnit(Unit_IconObj _obj) {
		if(_obj.m_bIsSelect) {
			SetOutPartyUnit();
		}
		else if(partyList.Count >= 7) {
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[4]);
		}
		else {
			_obj.set_CheckSelect(!_obj.m_bIsSelect);
			
			// The cursor slot's current member is removed first, because Dictionary.Add in
			// MakePartyIcon throws on a key that already exists.
			if(partyList.ContainsKey(selectPartyPosIndex)) {
				SetPartyUnitRemove();
			}
			
			MakePartyIcon(GameData.PartySelectUnit, PartyPosList[selectPartyPosIndex].transform);
			
			// Each empty slot from 0 to 2 is selected in turn, so the cursor ends on the
			// highest-numbered empty slot. OnClick_PartyPos also keeps the unit list open.
			for(int i=0; i<3; ++i) {
				if(partyList.ContainsKey(i) == false) {
					OnClick_PartyPos(PartyPosList[i]);
				}
			}
		}
		
		// Combination icons and power are refreshed after every branch, including the one that
		// shows the full-party popup.
		SetPartyData();
	}
	
	Unit_IconObj MakePartyIconObj(Transform _parent) {
		return UIManager.instance.MakeUnitIconObj(_parent, DefineClass.gUIZFrontPos);
	}
	
	/// <summary>
	/// The icon goes under the cursor slot unless _newPosIndex is 0 or more. Its click callback
	/// removes it from the party.
	/// </summary>
	void MakePartyIcon(UnitData _data, Transform _parent, int _newPosIndex = -1) {
		int setIndex = this.selectPartyPosIndex;
		if(_newPosIndex >= 0) {
			setIndex = _newPosIndex;
		}

		Unit_IconObj IconObj = MakePartyIconObj(_parent);
		IconObj.set_UnitData(_data, SetOutPartyUnit);
		
		partyList.Add(setIndex, IconObj);
	}
	
	void SetPartyUnitRemove() {
		// Clears the check mark on the matching list icon, then releases, destroys and unregisters
		// the slot's party icon.
		Unit_IconObj tmpIconObj = partyList[selectPartyPosIndex];
		for(int i=0; i<unitList.Count; ++i) {
			if(tmpIconObj.m_Data.unitTableID == unitList[i].m_Data.unitTableID) {
				unitList[i].set_CheckSelect(false);
			}
		}
		
		partyList[selectPartyPosIndex].Release();
		GameObject.Destroy(partyList[selectPartyPosIndex].gameObject);
		
		partyList.Remove(selectPartyPosIndex);
	}

	void SetOutPartyUnit() {
		var iter2 = partyList.GetEnumerator();
		Unit_IconObj tmpIconObj = null;
		while(iter2.MoveNext()) {
			tmpIconObj = iter2.Current.Value;
			// Finds the party icon that holds GameData.PartySelectUnit. The loop breaks right
			// after Remove, because changing a Dictionary invalidates its enumerator.
			if(tmpIconObj.m_Data.unitTableID == GameData.PartySelectUnit.unitTableID) {
				for(int i=0; i<unitList.Count; ++i) {
					if(tmpIconObj.m_Data.unitTableID == unitList[i].m_Data.unitTableID) {
						unitList[i].set_CheckSelect(false);
					}
				}
				tmpIconObj.Release();
				GameObject.Destroy(tmpIconObj.gameObject);
				partyList.Remove(iter2.Current.Key);
				break;
			}
		}
		
		SetPartyData();
	}
	
	void TouchDownCombieInfo() {
		// The combination info prefab is loaded only once. It is then shown while the button is
		// held and hidden on release.
		if(combieInfoObj == null) {
			GameObject combieObj 	= Instantiate(Resources.Load("UI_RH/UnitUI/PartyCombieInfo")) as GameObject;
			combieObj.transform.parent 		= CombieInfoTr;
			combieObj.transform.localPosition 	= Vector3.zero;
			combieInfoObj = combieObj.GetComponent<PartyCombieInfo>();
		}

		combieInfoObj.gameObject.SetActive(true);
	}
	
	void TouchUpCombieInfo() {
		combieInfoObj.gameObject.SetActive(false);
	}
	
	void OnClick_Sort(tk2dUIItem _item) {
		JobType tmpCurType = JobType.Max;
		if(_item == BtnSort[0]) {
			tmpCurType = JobType.Tanker;
		}
		else if(_item == BtnSort[1]) {
			tmpCurType = JobType.Dealer;
		}
		else if(_item == BtnSort[2]) {
			tmpCurType = JobType.Supporter;
		}
		else if(_item == BtnSort[3]) {
			tmpCurType = JobType.Max;
		}
		
		// Tapping the filter that is already active does nothing.
		if(tmpCurType == currentType) return;
		currentType = tmpCurType;
		
		SetSortBtn();
	}
	
	
	void OnClick_PartySetOk() {
		// At least one member is required before the view returns to wave info and the party is
		// saved.
		if(partyList.Count <= 0) {
			PopUpManager.instance.addAlertPopDialog(TextData.RankBattleUIText[15]);
			return;	
		}
		
		
		UnitListView(false);
		
	
		// 저장한다
		SavePartyInfo();
	}

	void OnClick_PartyPos(tk2dUIItem _item) {
		for(int i=0; i<PartyPosList.Count; ++i) {
			if(PartyPosList[i] == _item) {
				
				// Tapping a different slot moves the cursor. Tapping the selected slot again calls
				// PartyAddRemove on its icon, if it has one. In both cases the unit list is
				// opened.
				if(selectPartyPosIndex != i) {
					selectPartyPosIndex = i;
					SetPartyPosCursor();
				}
				else 
				if(partyList.ContainsKey(i)) {
					partyList[i].PartyAddRemove();
				}
				
				if(!UnitListObj.activeSelf) {
					UnitListView(true);
				}
			}
		}
	}

	void OnClick_SpSkill(tk2dUIItem _item) {
		for(int i=0; i<BtnSpSkill.Count; ++i) {
			if(BtnSpSkill[i] == _item) {
				selectSpSkillIndex = i;
				SelectSpSkill();
			}
		}
	}
	
	void OnClick_TapSet() {
		UIManager.instance.Dismiss_AllUI();
		UIManager.instance.addUIMenu(UI_InfoType.TapMainUI, null);
	}
	
	void OnClick_Start() {		
		
		if(partyList.Count <= 0) {
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[8]);
			return;
		}		 
		
		// Stops if the challenge stone balance is below the concept's ticket count.
		if(!UserMain.instance.checkPlayerPoint(MoneyType.ChallegeStone, conceptData.NeedTicketCnt)) {
			return;
		}
		
		
		// The chosen tap skill is stored as index + 1, in both GameData and PlayerPrefs, and only
		// when it has changed.
		if( (selectSpSkillIndex+1) != GameData.battleTapSkillIDX ) {
			GameData.battleTapSkillIDX = selectSpSkillIndex+1;
			
			PlayerPrefs.SetInt(UserMain.instance.SaveTapSlotName, GameData.battleTapSkillIDX);
		}
		
		
		NetManager.instance.SendChlTwCombatStart(ChallengeTowerManager.instance.StageListIndex(), ReceiveChlTwCombatStart);
	}
	
	void ReceiveChlTwCombatStart(Dictionary<string, object> _data) {
		
		// Runs only after the server accepts the start. GameData receives the party, the stage
		// reset and the dungeon type before the UI is released, and the main state switches last
		// to begin loading.
		ThirdPartyManager.instance.setChallengeTowerBattleStart((int)conceptData.Mode, (int)conceptData.Difficulty);

		
		UIManager.instance.save_UI();
		
		ChallengeTowerManager.instance.SetWaveDataMyTeam();
		
		GameData.battlePartyList = UserMain.instance.get_PartyInfo(DungeonType.ChallengeTower);
		
		GameData.init_SelectStage();
		
		GameData.SelectedDungeonType = DungeonType.ChallengeTower;
		
		UIManager.instance.showLoading(true);
		
		UIManager.instance.hide_BotBtn(true);
		
		UIManager.instance.release_AllUI();
		
		Main.instance.set_State(MainState.LoadChallengeTower);
	}
}
