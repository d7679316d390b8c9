using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Colosseum of blood party set.
/// </summary>
public class ColosseumOfBloodPartySet : UIBase
{
	/// <summary>
	/// The partys the pos list.
	/// </summary>
	[Header("[Party Info]")]
	public List<tk2dUIItem>	PartyPosList = new List<tk2dUIItem>();
	/// <summary>
	/// The partys the pos cursor.
	/// </summary>
	public Transform		PartyPosCursor;
	
	/// <summary>
	/// The TEXT party count.
	/// </summary>
	public TextReSize 		TxtPartyCount;
	
	/// <summary>
	/// The text party help.
	/// </summary>
	public TextLabel	 	TxtHelp;
		
	/// <summary>
	/// The party dic.
	/// </summary>
	Dictionary<int, Unit_IconObj> partyList = new Dictionary<int, Unit_IconObj>();	
	
	/// <summary>
	/// The TEX party power.
	/// </summary>
	public tk2dTextMesh 	TxtPartyPower;
	
	/// <summary>
	/// The CMB icon.
	/// </summary>
	public tk2dSprite[]		CombieIcon;
	
	/// <summary>
	/// The index of the select party position.
	/// </summary>
	int						selectPartyPosIndex;
	
	/// <summary>
	/// The party change end event.
	/// </summary>
	Delegate_Void	partyChangeEndDel;
	
	/// <summary>
	/// The unit scroll.
	/// </summary>
	[Header("[Unit Info]")]
	public tk2dUIScrollableArea	UnitScroll;
	
	/// <summary>
	/// The unit list tr.
	/// </summary>
	public Transform 		UnitListTr;
		
	/// <summary>
	/// The unit list.
	/// </summary>
	List<Unit_IconObj> unitList = new List<Unit_IconObj>();
	
	/// <summary>
	/// The START x.
	/// </summary>
	float START_X = -230f;
	
	/// <summary>
	/// The START y.
	/// </summary>
	float START_Y = 170f;
	
	/// <summary>
	/// The TERM.
	/// </summary>
	float TERM = 115f;
	
	/// <summary>
	/// The sort button.
	/// </summary>
	[Header("[Sort Btns]")]
	public	List<tk2dUIItem>	BtnSort = new List<tk2dUIItem>();
	
	/// <summary>
	/// The BT n_ sort bg.
	/// </summary>
	public	List<tk2dSlicedSprite>	BtnSortBg = new List<tk2dSlicedSprite>();
	
	/// <summary>
	/// The BT n_ sort text.
	/// </summary>
	public	List<TextReSize>	BtnSortTxt = new List<TextReSize>();
	
	/// <summary>
	/// The current type.
	/// </summary>
	JobType currentType;	
	
	/// <summary>
	/// The backup pos set.
	/// </summary>
	Vector3 paritUnitListPos = new Vector3();
		
	/// <summary>
	/// The reset button.
	/// </summary>
	[Header("[Btns]")]
	public tk2dUIItem		BtnReset;
	
	/// <summary>
	/// The TXT btn reset.
	/// </summary>
	public TextReSize 		TxtBtnReset;
	
	/// <summary>
	/// The ok button.
	/// </summary>
	public tk2dUIItem		BtnOk;
	
	/// <summary>
	/// The TXT btn ok.
	/// </summary>
	public TextReSize 		TxtBtnOk;
	
	/// <summary>
	/// Backup set pos.
	/// </summary>
	Vector3					m_typeBtnPos 	= new Vector3();

	/// <summary>
	/// Bring in.
	/// </summary>
	public override void BringIn()
	{
		// Runs on every open; the one-time wiring below is guarded by m_bInit, while party and
		// unit lists are rebuilt each time.
		base.BringIn();
		
		this.gameObject.SetActive(true);
		
		if(!m_bInit)
		{
			BtnReset.OnClick += OnClick_Reset;
			BtnOk.OnClick += OnClick_Ok;
			for(int i = 0; i < BtnSort.Count; i++)
				BtnSort[i].OnClickUIItem += OnClick_Sort;
			// These four labels are set again a few lines down with the same values; both blocks
			// assume BtnSortTxt has at least four entries.
			BtnSortTxt[0].text = TextData.JobTypeText[0];
			BtnSortTxt[1].text = TextData.JobTypeText[1];
			BtnSortTxt[2].text = TextData.JobTypeText[2];
			BtnSortTxt[3].text = TextData.NewStageUIText[5];
			
			for(int i = 0 ; i < PartyPosList.Count; i++)
				PartyPosList[i].OnClickUIItem += OnClick_PartyPos;
			
			TxtHelp.text = TextData.CounterAttackUIText[19];
			
			for(int i = 0; i < 3; i++)
				BtnSortTxt[i].text = TextData.JobTypeText[i];
			BtnSortTxt[3].text = TextData.NewStageUIText[5];
			
			TxtBtnReset.text = TextData.GlovalText[24];
			TxtBtnOk.text = TextData.ReImageText[5];
			
			m_bInit = true;
			// JobType.Max acts as the "show all" filter, so the list opens unfiltered on first
			// entry.
			currentType	= JobType.Max;
						
		}
		
		// Party icons must exist before SetUnitList, because MakeUnitIcon marks each unit as
		// selected by looking it up in partyList.
		LoadPartyInfo();
		SetPartyData();
		SetPartyPosCursor();

		//유닛 정보들을 가져옵니다
		SetUnitList();
		
		SetSortBtn();
	}
	
	void Release()
	{
		// Releases unit icons but leaves their objects in place; party icons are released and
		// destroyed in ReleasePartyList.
		for(int i = unitList.Count - 1; i >= 0; --i)
			unitList[i].Release();
		unitList.Clear();
		ReleasePartyList();
	}
		
	void ReleasePartyList()
	{
		// Walks keys 14 down to 0, matching the 15 slots SavePartyInfo writes; an icon stored
		// under any other key would be missed here but still cleared from the dictionary.
		for(int i = 14 ; i >= 0; --i)
		{
			if(partyList.ContainsKey(i))
			{
				partyList[i].Release();
				DestroyObject(partyList[i].gameObject);
			}
		}	
		
		partyList.Clear();
	}
	
	void SetUnitList()
	{
		Dictionary<int, UnitData>.Enumerator unitDataEnum = UserMain.instance.get_UnitDataDic.GetEnumerator();		
		
		while(unitDataEnum.MoveNext())
		{
			if(unitDataEnum.Current.Value == null)
				continue;
			// Units with upgradeNum 0 are skipped and never offered for the party.
			if(unitDataEnum.Current.Value.upgradeNum == 0)
				continue;
			
			MakeUnitIcon(unitDataEnum.Current.Value);	
		}
		
		SortUnitList();
	}
	
	bool CheckExistParty(int _unitTableId)
	{
		Dictionary<int, Unit_IconObj>.Enumerator unitDataEnum = partyList.GetEnumerator();		
		while(unitDataEnum.MoveNext())
		{
			// A unit counts as placed if any slot holds the same unitTableID, whatever slot that
			// is.
			if(unitDataEnum.Current.Value.m_Data.unitTableID == _unitTableId) return true;
		}
		return false;
	}
		
	/// <summary>
	/// Makes the unit icon.
	/// </summary>
	/// <param name='_data'>
	/// _data.
	/// </param>
	void MakeUnitIcon(UnitData _data)
	{
		Unit_IconObj iconObj = UIManager.instance.MakeUnitIconObj(UnitListTr, Vector3.zero);
		
		iconObj.set_UnitData(_data, SetInOutPartyUnit);
		
		// Pre-checks the icon so units already in the saved party show as selected.
		iconObj.set_CheckSelect(CheckExistParty(iconObj.m_Data.unitTableID));
		
		unitList.Add(iconObj);
	}
	
	/// <summary>
	/// Sorts the unit list.
	/// </summary>
	void SortUnitList()
	{
		// Every icon is parked off-screen and hidden first, so units filtered out below stay
		// hidden.
		for(int i = unitList.Count-1 ; i >= 0; --i)
		{
			unitList[i].transform.localPosition = new Vector3(-500f,0f,0f);
			unitList[i].gameObject.SetActive(false);
		}
		
		unitList.Sort(new UnitIconCompare(SortType.Power));

		int wid	=	0;
		int line	=	0;

		for(int i = 0 ; i < unitList.Count; i++)
		{
			// Only units of the current job type are laid out, or all of them when currentType is
			// JobType.Max.
			if(unitList[i].m_Data.unitTableData.jobType == currentType || currentType == JobType.Max)
			{
				// Five icons per row; the sixth match starts a new line.
				if(wid >= 5)
				{
					wid			=	0;
					line ++;
				}
				
				unitList[i].transform.localPosition = GetPosition(wid++,line);
				unitList[i].gameObject.SetActive(true);
			}
		}
		
		// Content height grows by TERM per row: 3 rows give 3 * 115 - 80 = 265.
		UnitScroll.ContentLength = (line + 1) * TERM - 80f;
		Vector3 tempVec3		=	UnitScroll.contentContainer.transform.localPosition;
		
		// Scrolls back to the top after every re-layout.
		tempVec3.y				=	0f;
		UnitScroll.contentContainer.transform.localPosition	=	tempVec3;
	}
			
	/// <summary>
	/// Gets the position.
	/// </summary>
	/// <returns>
	/// The position.
	/// </returns>
	/// <param name='_wid'>
	/// _wid.
	/// </param>
	/// <param name='_line'>
	/// _line.
	/// </param>
	Vector3 GetPosition(int _wid, int _line)
	{
		// Returns the shared paritUnitListPos field; the caller copies the Vector3 struct, so
		// reuse is harmless. Example: column 2, row 1 gives x = -230 + 230 = 0, y = 170 - 115 =
		// 55.
		paritUnitListPos.x = START_X + _wid * TERM;
		paritUnitListPos.y = START_Y - _line * TERM;
		
		return paritUnitListPos;
	}
	
	/// <summary>
	/// Loads the party info.
	/// </summary>
	void LoadPartyInfo()
	{
		Dictionary<int, int> partyInfoList = ColosseumOfBloodManager.instance.PartyList;

		// A missing or empty saved party leaves partyList empty; slots holding 0 or less are
		// treated as empty.
		if(partyInfoList != null && partyInfoList.Count > 0)
		{
			for (int i = 0; i < PartyPosList.Count; i++) 
			{
				if(partyInfoList.ContainsKey(i) && partyInfoList[i] > 0)
				{
					UnitData _data = UserMain.instance.get_UnitData(partyInfoList[i]);

					MakePartyIcon(_data, PartyPosList[i].transform, i);
				}
			}
		}
	}
	
	/// <summary>
	/// Sets the party data.
	/// </summary>
	void SetPartyData()
	{
		// Combination bonuses are recomputed from the unit IDs of every placed icon, in dictionary
		// order.
		List<int> idList = new List<int>();
		Dictionary<int, Unit_IconObj>.Enumerator enumIter = partyList.GetEnumerator();		
		while(enumIter.MoveNext())
			idList.Add(enumIter.Current.Value.m_Data.unitTableID);
		
		UserMain.instance.setPartyCombieData(idList);

		bool effection=false;
		for(int i = 0; i < CombieIcon.Length; i++)
		{		
			// Only icons that are becoming visible this call get the punch animation, so
			// re-running SetPartyData does not replay it on icons already shown.
			effection = i < UserMain.instance.partyCombieList.Count && !CombieIcon[i].gameObject.activeSelf;		
			CombieIcon[i].gameObject.SetActive(i < UserMain.instance.partyCombieList.Count);	
			
			if(i < UserMain.instance.partyCombieList.Count)
			{
				CombieIcon[i].SetSprite(TextData.getSpriteName(TextData.CombieIcon,
					(int)TableDataManager.instance.get_PartyCombieData(UserMain.instance.partyCombieList[i]).statType));			
				if(effection)
					PunchScale.Do(CombieIcon[i].gameObject, DefineClass.gJJumOVector, 0.5f, 0f);
			}
		}
		
		int power=0;
		int id=0;
		enumIter = partyList.GetEnumerator();		
		while(enumIter.MoveNext())
		{
			id=enumIter.Current.Value.m_Data.unitTableID;
			// Party power sums each unit's power plus its combination battle point.
			power += UserMain.instance.get_UnitData(id).power + UserMain.instance.get_UnitData(id).get_UnitCombieBattlePoint();
		}
		
		TxtPartyPower.text = power.ToString();
		// 7 is the party size cap, the same limit SetInOutPartyUnit checks.
		TxtPartyCount.text = string.Format(TextData.StatInfoText[11], partyList.Count, 7);		
	}
	
	/// <summary>
	/// Sets the in out party unit.
	/// </summary>
	/// <param name='_obj'>
	/// _obj.
	/// </param>
	void SetInOutPartyUnit(Unit_IconObj _obj)
	{
		// Tapping a selected unit removes it from the party; tapping an unselected one places it
		// in the slot under the cursor.
		if(_obj.m_bIsSelect)
			SetOutPartyUnit();
		else
		{
			// The cap is 7 units even though 15 slots exist.
			if(partyList.Count < 7)
			{
				_obj.set_CheckSelect(!_obj.m_bIsSelect);
							
				// An occupied target slot is cleared first, so the new unit replaces the old one
				// rather than colliding on the dictionary key.
				if(partyList.ContainsKey(selectPartyPosIndex))
					SetPartyUnitRemove();
				
				// Places GameData.PartySelectUnit, not _obj's data, so that value must already
				// point at the tapped unit.
				MakePartyIcon(GameData.PartySelectUnit, PartyPosList[selectPartyPosIndex].transform);
			}
			else
				PopUpManager.instance.addTimePopDialog(TextData.StageUIText[4]);
		}
		SetPartyData();
	}
	
	void SetPartyUnitRemove()
	{
		// Unchecks the old unit in the list before destroying its party icon.
		Unit_IconObj target = partyList[selectPartyPosIndex];
		for(int i = 0 ; i < unitList.Count; i++)	
		{
			if(target.m_Data.unitTableID == unitList[i].m_Data.unitTableID)
			{
				unitList[i].set_CheckSelect(false);
			}
		}
		
		partyList[selectPartyPosIndex].Release();
		DestroyObject(partyList[selectPartyPosIndex].gameObject);
		partyList.Remove(selectPartyPosIndex);
	}
	
	
	/// <summary>
	/// Sets the out party unit.
	/// </summary>
	void SetOutPartyUnit()
	{
		Dictionary<int, Unit_IconObj>.Enumerator enumIter = partyList.GetEnumerator();		
		Unit_IconObj	target = null;
		while(enumIter.MoveNext())
		{
			target = enumIter.Current.Value;
			// Finds the party slot by GameData.PartySelectUnit's table ID.
			if(target.m_Data.unitTableID == GameData.PartySelectUnit.unitTableID)
			{
				for(int i = 0 ; i < unitList.Count; i++)	
				{
					if(target.m_Data.unitTableID == unitList[i].m_Data.unitTableID)
					{
						unitList[i].set_CheckSelect(false);
					}
				}
				
				target.Release();
				DestroyObject(target.gameObject);
				
				// The loop breaks right after Remove, because the enumerator cannot continue once
				// the dictionary has changed.
				partyList.Remove(enumIter.Current.Key);
				break;
			}
		}
					
		SetPartyData();
	}
	
	/// <summary>
	/// Makes the party icon object.
	/// </summary>
	/// <returns>
	/// The party icon object.
	/// </returns>
	/// <param name='_parent'>
	/// _parent.
	/// </param>
	Unit_IconObj MakePartyIconObj(Transform _parent)
	{
		return UIManager.instance.MakeUnitIconObj(_parent, DefineClass.gUIZFrontPos);
	}
	
	/// <summary>
	/// Makes the party icon.
	/// </summary>
	/// <param name='_data'>
	/// _data.
	/// </param>
	/// <param name='_parent'>
	/// _parent.
	/// </param>
	/// <param name='_newPosIndex'>
	/// The position insight of party;
	/// </param>
	void MakePartyIcon(UnitData _data, Transform _parent, int _newPosIndex = -1)
	{
		// With no explicit index the icon goes to the slot under the cursor; Add throws if that
		// slot is already taken.
		int index = selectPartyPosIndex;
		if(_newPosIndex >= 0)
			index = _newPosIndex;
		
		Unit_IconObj iconObj = MakePartyIconObj(_parent);
		
		iconObj.set_UnitData(_data, SetOutPartyUnit);
		partyList.Add(index,iconObj);
	}
	
	/// <summary>
	/// Raises the sort event.
	/// </summary>
	/// <param name='_item'>
	/// _item.
	/// </param>
	void OnClick_Sort(tk2dUIItem _item)
	{
		JobType type = JobType.Max;
		if(_item == BtnSort[0]) 	type = JobType.Tanker;
		else if(_item == BtnSort[1])type = JobType.Dealer;
		else if(_item == BtnSort[2])type = JobType.Supporter;
		else if(_item == BtnSort[3])type = JobType.Max;
		
		if(type == currentType)
			return;
		
		currentType 	= 	type;
		
		SetSortBtn();
	}
	
	void SetSortBtn()
	{
		bool	isSelect	= false;
		for(int i = 0 ; i < BtnSort.Count; i++)
		{	
			// Relies on button order matching JobType values: Tanker, Dealer, Supporter, then Max
			// for the "all" button at index 3.
			isSelect = (i == (int)currentType);
			BtnSortBg[i].SetSprite(isSelect? "CommonButton_02_off" : "CommonButton_Disable");
			BtnSortTxt[i].m_TextMesh.color = (isSelect?new Color(84/255f,46/255f,6/255f):Color.white);	
		}					
				
		SortUnitList();
	}
			
	void SetPartyPosCursor()
	{
		Vector3 cursorPos = PartyPosList[selectPartyPosIndex].transform.position;
		// Pulls the cursor toward the camera so it draws above the slot.
		cursorPos.z = -10f;		
		PartyPosCursor.transform.position = cursorPos;
		
		PartyPosCursor.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Sets the index of the party.
	/// </summary>
	/// <param name='_item'>
	/// _item.
	/// </param>
	void OnClick_PartyPos(tk2dUIItem _item)
	{
		for(int i = 0; i< PartyPosList.Count; i++)
		{
			if(PartyPosList[i] == _item)
			{
				if(selectPartyPosIndex != i)
				{
					selectPartyPosIndex = i;
					SetPartyPosCursor();
				}
				else
				{
					// Tapping the already-selected slot again lets its icon remove itself from the
					// party.
					if(partyList.ContainsKey(i))
						partyList[i].PartyAddRemove();
				}
			}
		}
	}
		
	/// <summary>
	/// Raises the reset event.
	/// </summary>
	void OnClick_Reset()
	{
		ReleasePartyList();
		SetPartyData();
		
		for(int i = 0; i < unitList.Count; i++)	
			unitList[i].set_CheckSelect(false);
	}
		
	/// <summary>
	/// Saves the party info.
	/// </summary>
	void SavePartyInfo()
	{
		var combieTable = new List<int>();
		var combiePosTable = new Dictionary<int, int>();
		var combieLineTable = new List<List<int>>() {new List<int>(), new List<int>(), new List<int>()};
		
		// Always sends 15 entries with 0 for empty slots; slot i belongs to row i / 5, so slot 7
		// lands in row 1.
		for(int i = 0; i < 15; ++i)
		{
			if(partyList.ContainsKey(i))
			{
				combieTable.Add(partyList[i].m_Data.unitTableID);
				combiePosTable.Add(i, partyList[i].m_Data.unitTableID);
				combieLineTable[i / 5].Add(partyList[i].m_Data.unitTableID);
			}
			else
			{
				combieTable.Add(0);
				combiePosTable.Add(i, 0);
				combieLineTable[i / 5].Add(0);
			}
		}
		
		// Local state is updated before the server confirms.
		ColosseumOfBloodManager.instance.PartyList = combiePosTable;
		UserMain.instance.set_PartyInfo(DungeonType.ColosseumOfBlood,0, combieTable);	

		
		NetManager.instance.send_SetParties(4
                                           ,combieLineTable[0]
                                           ,combieLineTable[1]
                                           ,combieLineTable[2]
                                           ,ReceivePartyInfoOk);
	}
	
	/// <summary>
	/// Raises the send party info ok event.
	/// </summary>
	/// <param name='_data'>
	/// _data.
	/// </param>
	void ReceivePartyInfoOk(Dictionary<string, object> _data)
	{
		// The screen closes only in the success callback, after the server has replied.
		Release();
		
		UIManager.instance.TouchBackUIBtn();
	}	
	
	/// <summary>
	/// Raises the ok event.
	/// </summary>
	void OnClick_Ok()
	{
		// An empty party cannot be saved.
		if(partyList.Count <= 0)
		{
			PopUpManager.instance.addAlertPopDialog(TextData.RankBattleUIText[15]);
			return;
		}
		
		SavePartyInfo();
	}	
}
