/*
 * Builds and runs the unit list screen, a scrollable grid of unit cards with job-type filter tabs,
 * sort tabs and a tribe-icon toggle. The first BringIn creates one card per owned unit and one per
 * unowned unit from the unit table. Every change of filter, sort or saved state ends in
 * sort_UnitType, which hides all cards and lays out the matching ones again in fixed groups. The
 * owned-card list is the same object as GameData.m_aUnitList, so other code reading that list sees
 * these cards. Save_UI and Load_UI keep the tab, sort, selection and scroll position across screen
 * changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_UnitList : UIBase
{
    #region Defines
    /// <summary>
    /// Grid geometry in list-local units: the first card sits at (START_X, START_Y), and each
    /// column or row adds TERM_X or TERM_Y. The divider row adds BORDER_SIZE once.
    /// </summary>
    private const float START_Y = 150.0f;

    private const float START_X = -218.0f;
    private const float TERM_X = 242.0f;
    private const float TERM_Y = 142.0f;
    private const float BORDER_SIZE = 60.0f;
    #endregion

    #region Field Inspector
    public tk2dUIItem[] m_aBtn_Type;
    public tk2dSlicedSprite[] m_aSp_Type;
    public tk2dSprite[] m_aSp_TypeText;

    public tk2dUIItem m_unitCombieBtn;

    public tk2dUIItem[] m_aBtn_Sort;
    public tk2dSprite[] m_aSp_Sort;
    public tk2dSprite[] m_aSp_SortText;
    public tk2dSprite[] m_aSp_SortArrow;

    public tk2dUIScrollableArea m_ScrollList;
    public tk2dUIItem m_ScrollTouchArea;
    public Transform m_List;
    public GameObject m_UnitPrefab;

	public tk2dUIItem m_SkinShopUI;	// 有料スキン
	public tk2dUIItem m_UnitBookBtn;

    public tk2dUIToggleButton m_TribeBtn;

    public GameObject m_Border; 

    public GameObject SKinEventObj;
    #endregion


    #region Field
    /// <summary>
    /// Cards for units in UserMain's unit dictionary. From the first BringIn on, this is the same
    /// list object as GameData.m_aUnitList.
    /// </summary>
    private List<Unit_CardObj> m_aUnitList;			
	/// <summary>
	/// Number of cards per grid row. Once col reaches this, layout wraps to column 0 of the next
	/// line.
	/// </summary>
	private int MAX_COL = 3;
    /// <summary>
    /// Cards for unit table entries with tableID below 128 that have no owned card. They are always
    /// laid out below the divider.
    /// </summary>
    public List<Unit_CardObj> m_aUnsummonedList = new List<Unit_CardObj>();
    #endregion

    public List<Unit_CardObj>Get_UnitList { get { return m_aUnitList;} }

    #region 베이스 함수
	/// <summary>
	/// Subscribes the button handlers and builds the cards only on the first call. Later calls
	/// refresh the existing cards, and re-sort them only when GameData.EnterWorldMap was set.
	/// </summary>
	public override void BringIn()
    {
		base.BringIn ();
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
        UIManager.instance.hide_BotBtn(true);	
		
        if (m_bInit == false)
        {		
			m_unitCombieBtn.OnClick += TouchUnitCombieBtn;

			m_SkinShopUI.OnClick += TouchSkinShopBtn;	// 유료스킨상점
			m_UnitBookBtn.OnClick += TouchUnitBookBtn;
            m_TribeBtn.OnToggle += TouchTribeBtn;

            for (int i = 0; i < m_aBtn_Type.Length; ++i)
            {
                m_aBtn_Type[i].OnClickUIItem += set_UnitType;
            }
            for (int i = 0; i < m_aBtn_Sort.Length; ++i)
            {
                m_aBtn_Sort[i].OnClickUIItem += set_UnitGrade;
            }
            
            m_bInit = true;
			// Clearing before aliasing drops any leftover entries in the shared list, because
			// make_Unit appends into it.
			GameData.m_aUnitList.Clear ();
            m_aUnitList = GameData.m_aUnitList;

			// While the tutorial plays, the filter is forced to Max, which sort_UnitType treats as
			// show every job.
			if (TutoManager.instance.IsPlay == true)
            {
                GameData.UnitListJobType = JobType.Max;
			}
		
			// set_UnitList already ends in sort_UnitType, and each of the two button setters after
			// it sorts again, so the grid is laid out three times here.
			set_UnitList();
			set_UnitTypeBtn();
            set_UnitGradeBtn();

            m_TribeBtn.IsOn = GameData.UnitUITribeIconOn;

            if (TutoManager.instance.IsPlay == true)
            {
                // Registers the combine button as tutorial target 57.
                TutoManager.instance.BtnAdd(57, m_unitCombieBtn.gameObject);
            }
		}
		else
		{
            for (int i = 0; i < m_aUnitList.Count; ++i)
			{
                m_aUnitList[i].Refresh();
			}

            if (GameData.EnterWorldMap == true)
            {
                sort_UnitType();
                GameData.EnterWorldMap = false;
            }
		}

        bool bShkinEvent = false;
        // Shows the skin-sale marker if any running SKIN_SALE event matches a unit the user owns,
        // has evolved (evolutionNum above 0) and lacks the skin for.
        if (EventManager.instance.Dic_SysOpConEvData.ContainsKey(ConType.SKIN_SALE)) {
            foreach (var item in EventManager.instance.Dic_SysOpConEvData[ConType.SKIN_SALE]) {
                SysOpConEvtData evData = item.Value;
                if (evData.Chk_EventTime()) {
                    int s_key = item.Key;
                    // The event key packs the unit index above the low 4 bits and the skin index
                    // in them. For example, key 83 (0x53) gives unit 5 and skin 3.
                    int unitIdx = s_key >> 4;
                    int some_skinidx = s_key & 0xf;

                    if (UserMain.instance.get_UnitDataDic.ContainsKey(unitIdx)) {
                        if (UserMain.instance.get_UnitDataDic[unitIdx].evolutionNum > 0) {
                            if (!UserMain.instance.get_UnitDataDic[unitIdx].haveSkinNum(some_skinidx)) {
                                bShkinEvent = true;
                                break;
                            }
                        }
                    }
                }
            }
        }

        SKinEventObj.SetActive(bShkinEvent);
    }

    /// <summary>
    /// Releases every card and empties both lists. Because m_aUnitList aliases
    /// GameData.m_aUnitList, this also empties the shared list. The new-gacha highlight list is
    /// cleared too, so those units are not placed first next time.
    /// </summary>
    public override void backPopUp()
    {
        base.backPopUp();

        for (int i = 0; i < m_aUnitList.Count; ++i)
        {
            m_aUnitList[i].Release();
        }
        for (int i = 0; i < m_aUnsummonedList.Count; ++i)
        {
            m_aUnsummonedList[i].Release();
        }

        m_aUnitList.Clear();
        m_aUnsummonedList.Clear();
        GameData.GetGatchaNewUnit.Clear();
    }

    /// <summary>
    /// Saves one index: the selected unit's table ID, or GameData.SelectedUnsummonedUnit when no
    /// owned unit is selected.
    /// </summary>
    public override void Save_UI()
    {
        List<int> index = new List<int>();

        if (GameData.SelectedUnit != null)
        {
            index.Add(GameData.SelectedUnit.unitTableID);
        }
        else
        {
            index.Add(GameData.SelectedUnsummonedUnit);
        }
        
        m_SaveFormData = new UISaveForm(m_uiInfoType, (int)GameData.UnitListJobType, GameData.UnitListSortType, GameData.UnitListSortFlag,
                                        index, m_List.localPosition, null);

        GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
    }
    /// <summary>
    /// Restores the filter, sort and selection from m_SaveFormData, which Save_UI must have filled.
    /// Load_UI reads IndexList[0] through get_UnitData even when the saved value was the unsummoned
    /// index.
    /// </summary>
    public override void Load_UI()
    {
        GameData.UnitListJobType = (JobType)m_SaveFormData.TabIndex;
        GameData.UnitListSortType = m_SaveFormData.SortType;
        GameData.UnitListSortFlag = m_SaveFormData.SortFlag;

        GameData.SelectedUnit = UserMain.instance.get_UnitData(m_SaveFormData.IndexList[0]);
        // The scroll position is set before the button setters run, but each setter reaches
        // sort_UnitType, which resets m_ScrollList.Value to 0.
        m_List.localPosition = m_SaveFormData.ScrollPos;

        set_UnitTypeBtn();
        set_UnitGradeBtn();
    }
    #endregion

    #region 버튼 함수

    public void TouchUnitCombieBtn()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.UnitCombieBookPopup, null);
    }

    void TouchSkinShopBtn()	// 유료 스킨 상점
    {
        // Dismisses the current menu, then opens the skin shop in its place.
        UIManager.instance.Dismiss_UI ();
        UIManager.instance.addUIMenu (UI_InfoType.UI_SkinShop, null);
    }

	void TouchUnitBookBtn()
	{
        // Dismisses the current menu, then opens the unit book list in its place.
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.UnitBookLst, null);
	}

    /// <summary>
    /// Stores the toggle state in GameData, so the next first BringIn restores it through
    /// m_TribeBtn.IsOn.
    /// </summary>
    void TouchTribeBtn(tk2dUIToggleButton btn)
    {
        GameData.UnitUITribeIconOn = btn.IsOn;
        set_TribeIconOn(btn.IsOn);
    }

    /// <summary>
    /// Applies the tribe icon state to owned and unsummoned cards alike.
    /// </summary>
    void set_TribeIconOn(bool _bOn)
    {
        for(int i = 0; i < m_aUnitList.Count; ++i)
        {
            m_aUnitList[i].set_TribeIcon(_bOn);
        }
        for (int i = 0; i < m_aUnsummonedList.Count; ++i)
        {
            m_aUnsummonedList[i].set_TribeIcon(_bOn);
        }
    }

    /// <summary>
    /// Tabs 0 to 2 select Tanker, Dealer and Supporter. Any other type button leaves Max, which
    /// shows all jobs. Pressing the active tab returns without re-sorting.
    /// </summary>
    void set_UnitType(tk2dUIItem _typeBtn)
    {
        JobType newType = JobType.Max;
        if (_typeBtn == m_aBtn_Type[0])
        {
            newType = JobType.Tanker;
        }
        else if (_typeBtn == m_aBtn_Type[1])
        {
            newType = JobType.Dealer;
        }
        else if (_typeBtn == m_aBtn_Type[2])
        {
            newType = JobType.Supporter;
        }
        if (newType == GameData.UnitListJobType)
        {
            return;
        }
        GameData.UnitListJobType = newType;


        set_UnitTypeBtn();
    }
    /// <summary>
    /// Lights the tab whose array index equals the integer value of the current JobType. This
    /// relies on the tab order matching the enum order.
    /// </summary>
    void set_UnitTypeBtn()
    {
        bool isOn = false;
        for (int i = 0; i < m_aBtn_Type.Length; ++i)
        {
            isOn = (i == (int)GameData.UnitListJobType);
            m_aSp_Type[i].SetSprite(isOn ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
            m_aSp_TypeText[i].color = isOn ? Color.white : Color.gray;
        }

        sort_UnitType();
    }
    /// <summary>
    /// Sort tabs 1 and 2 select Upgrade and Evolution, and any other tab selects Lv. Pressing the
    /// already active tab flips its direction flag. A newly chosen tab keeps whatever direction it
    /// had before.
    /// </summary>
    void set_UnitGrade(tk2dUIItem _gradeBtn)
    {
        int newType = (int)SortType.Lv;
        if (_gradeBtn == m_aBtn_Sort[1])
        {
            newType = (int)SortType.Upgrade;
        }
        else if (_gradeBtn == m_aBtn_Sort[2])
        {
            newType = (int)SortType.Evolution;
        }
        if (newType == (int)GameData.UnitListSortType)
        {
            GameData.UnitListSortFlag[(int)GameData.UnitListSortType] = !GameData.UnitListSortFlag[(int)GameData.UnitListSortType];
        }
        GameData.UnitListSortType = (SortType)newType;

        set_UnitGradeBtn();
    }
    void set_UnitGradeBtn()
    {
        bool isOn = false;
        for (int i = 0; i < m_aSp_Sort.Length; ++i)
        {
            isOn = (i == (int)GameData.UnitListSortType);
            m_aSp_Sort[i].SetSprite(isOn ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
            m_aSp_SortText[i].color = isOn ? Color.white : Color.gray;
            m_aSp_SortArrow[i].color = isOn ? Color.white : Color.gray;
        }
        // Each arrow shows its own tab's stored direction, not just the active one. A true flag
        // selects the identity-like rotation and false the other.
        for (int i = 0; i < m_aSp_SortArrow.Length; ++i)
        {
            m_aSp_SortArrow[i].transform.localRotation = GameData.UnitListSortFlag[i] ? new Quaternion(0, 0, 0, 0) : new Quaternion(0, 0, 180, 0);
        }
        sort_UnitType();
    }

    /// <summary>
    /// Parks every card at x = -500 and deactivates it. Cards that match the filter are then given
    /// positions in four groups, in order: units in GameData.GetGatchaNewUnit (in that list's
    /// order), upgraded owned units, and unupgraded units with enough pieces for evolution step 1.
    /// Below a divider come unupgraded units without enough pieces, followed by unsummoned units.
    /// </summary>
    void sort_UnitType()
    {
        for (int i = 0; i < m_aUnitList.Count; ++i)
        {
            m_aUnitList[i].transform.localPosition = new Vector3(-500.0f, 0, 0);
            m_aUnitList[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < m_aUnsummonedList.Count; ++i)
        {
            m_aUnsummonedList[i].transform.localPosition = new Vector3(-500.0f, 0, 0);
            m_aUnsummonedList[i].gameObject.SetActive(false);
        }

        // Owned cards use the chosen sort key and that key's direction flag. Unsummoned cards are
        // always ordered by Index with the flag fixed to true.
        m_aUnitList.Sort(new UnitListCompare(GameData.UnitListSortType, GameData.UnitListSortFlag[(int)GameData.UnitListSortType]));
        m_aUnsummonedList.Sort(new UnitListCompare(SortType.Index, true));

		int col = 0;
        int line = 0;
        int border = 0;

        // Collects the IDs placed in the new-unit pass, so the upgraded-unit pass can skip them.
        List<int> aNewUnit = new List<int>();
        for (int i = 0; i < GameData.GetGatchaNewUnit.Count; ++i)
        {
            for (int j = 0; j < m_aUnitList.Count; ++j )
            {
                if (m_aUnitList[j].m_TableData.jobType == GameData.UnitListJobType || GameData.UnitListJobType == JobType.Max)
                {
                    if (m_aUnitList[j].m_TableData.tableID == GameData.GetGatchaNewUnit[i])
                    {
                        // The wrap check runs for every filter-matching card, even one that the
                        // following condition does not place.
                        if (col >= MAX_COL)
                        {
                            col = 0;
                            ++line;
                        }
                        m_aUnitList[j].setUnitCardPosLine(get_Position(col++, line, border), line);
                        aNewUnit.Add(GameData.GetGatchaNewUnit[i]);
                    }
                }
            }
        }

		for (int i = 0; i < m_aUnitList.Count;++i )
		{
            if (m_aUnitList[i].m_TableData.jobType == GameData.UnitListJobType || GameData.UnitListJobType == JobType.Max)
			{
				if (col >= MAX_COL)
				{
					col = 0;
					++line;
				}
				// Upgraded units only. Units placed in the new-unit pass are skipped, so they do
				// not appear twice.
				if (m_aUnitList[i].m_Data.upgradeNum != 0 && aNewUnit.Contains(m_aUnitList[i].m_TableData.tableID) == false)
				{
					m_aUnitList[i].setUnitCardPosLine(get_Position(col++, line, border), line);
				}
			}
		}
        for (int i = 0; i < m_aUnitList.Count; ++i)
        {
            if (m_aUnitList[i].m_TableData.jobType == GameData.UnitListJobType || GameData.UnitListJobType == JobType.Max)
            {
                if (col >= MAX_COL)
                {
                    col = 0;
                    ++line;
                }
				// Unupgraded units whose piece count reaches needPieceNum of evolution table entry
				// 1.
				if (m_aUnitList [i].m_Data.upgradeNum == 0 && m_aUnitList [i].m_Data.piece >= TableDataManager.instance.get_UnitEvolutionTableData (m_aUnitList [i].m_Data.upgradeNum + 1).needPieceNum)
                {
					m_aUnitList[i].setUnitCardPosLine(get_Position(col++, line, border), line);
                }
            }
        }
		// The divider is shown if some filter-matching unupgraded unit is short of pieces, or if
		// any unsummoned card exists at all, whatever its job.
		bool isNotUnSummonedUnit = false;
		for (int i = 0; i < m_aUnitList.Count; ++i)
		{
            if (m_aUnitList[i].m_TableData.jobType == GameData.UnitListJobType || GameData.UnitListJobType == JobType.Max)
			{
				if (m_aUnitList [i].m_Data.upgradeNum == 0 && m_aUnitList [i].m_Data.piece < TableDataManager.instance.get_UnitEvolutionTableData (m_aUnitList [i].m_Data.upgradeNum + 1).needPieceNum) {
					isNotUnSummonedUnit = true;
					break;
				}
			}
		}
        if (isNotUnSummonedUnit == true || m_aUnsummonedList.Count != 0)
		{
			// A partly filled row is closed, so the below-divider group starts at column 0 of a
			// fresh line.
			if (col != 0)
			{
				++line;
				col = 0;
			}

			border = 1;

            m_Border.gameObject.SetActive(true);
            m_Border.transform.localPosition = new Vector3(0, get_Position(0, line, border).y + (TERM_Y + border * BORDER_SIZE) / 2, -1.0f);
			for (int i = 0; i < m_aUnitList.Count;++i )
			{
                if (m_aUnitList[i].m_TableData.jobType == GameData.UnitListJobType || GameData.UnitListJobType == JobType.Max)
				{
					if (col >= MAX_COL)
					{
						col = 0;
						++line;
					}
					if (m_aUnitList [i].m_Data.upgradeNum == 0 && m_aUnitList [i].m_Data.piece < TableDataManager.instance.get_UnitEvolutionTableData (m_aUnitList [i].m_Data.upgradeNum + 1).needPieceNum)
					{
						m_aUnitList[i].setUnitCardPosLine(get_Position(col++, line, border), line);
					}
				}
			}
			for (int i = 0; i < m_aUnsummonedList.Count;++i )
			{
                if (m_aUnsummonedList[i].m_TableData.jobType == GameData.UnitListJobType || GameData.UnitListJobType == JobType.Max)
                {
                    if (col >= MAX_COL)
                    {
                        col = 0;
                        ++line;
                    }
					m_aUnsummonedList[i].setUnitCardPosLine(get_Position(col++, line, border), line);
				}
			}
		}
        else
        {
            m_Border.gameObject.SetActive(false);
        }
        m_ScrollList.ContentLength = (line + 1) * TERM_Y + border * BORDER_SIZE + 8;
        m_ScrollList.Value = 0.0f;
    }
    Vector3 get_Position(int _wid, int _line, int _border)
	{
        float x = START_X + _wid * TERM_X;
        float y = START_Y - (_line) * TERM_Y - _border * BORDER_SIZE;
		return new Vector3(x, y, -1.0f);
	}
	
	/// <summary>
	/// Groups owned units into three buckets before creating cards, so creation order is: ready to
	/// evolve, then upgraded, then the rest. Null dictionary values are skipped.
	/// </summary>
	void set_UnitList()
	{
        List<UnitData>[] aHideUnitList = new List<UnitData>[3] { new List<UnitData>(), new List<UnitData>(), new List<UnitData>() };
		foreach(KeyValuePair<int, UnitData> ud in UserMain.instance.get_UnitDataDic)
		{
            if (ud.Value != null)
            {
                if (ud.Value.upgradeNum == 0 && ud.Value.piece >= TableDataManager.instance.get_UnitEvolutionTableData(ud.Value.upgradeNum + 1).needPieceNum)
                {
                    aHideUnitList[0].Add(ud.Value);
                }
                else if (ud.Value.upgradeNum != 0)
                {
                    aHideUnitList[1].Add(ud.Value);
                }
                else
                {
                    aHideUnitList[2].Add(ud.Value);
                }
            }
		}

		for(int i = 0; i < 3; ++i)
		{
		    for(int j = 0; j < aHideUnitList[i].Count; ++j)
            {
                // The second argument is true only for upgraded units.
                make_Unit(aHideUnitList[i][j], aHideUnitList[i][j].upgradeNum > 0);
            }
        }

        // Creates an unsummoned card for each unit table entry with tableID below 128 whose key
        // matches no owned card's unitTableID.
        foreach (var pair in TableDataManager.instance.Dic_UnitTable)
        {
            if (pair.Value.tableID >= 128)
            {
                continue;
            }

            bool isOk = true;
            for (int i = 0; i < m_aUnitList.Count; ++i)
            {
                if (pair.Key == m_aUnitList[i].m_Data.unitTableID)
                {
                    isOk = false;
                    break;
                }
            }
            if (isOk == true)
            {
                make_Unit(pair.Value);
            }
        }
		
		sort_UnitType();
	}
	/// <summary>
	/// Creates a card from the prefab under m_List at 0.8 scale and appends it to the owned list.
	/// During the tutorial, it registers the card as tutorial target 7000 plus the unit's table ID.
	/// </summary>
	void make_Unit(UnitData _data, bool _isHave)
	{
		GameObject unitObj = Instantiate(m_UnitPrefab) as GameObject;
        Unit_CardObj unitData = unitObj.GetComponent<Unit_CardObj>();
        unitData.transform.parent = m_List;
		unitData.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
		unitData.set_UnitData(_data, _isHave);

        m_aUnitList.Add(unitData);

        if (TutoManager.instance.IsPlay == true)
        {
            TutoManager.instance.BtnAdd(7000 + _data.unitTableID, unitData.m_UnitCardObj.gameObject);
        }
	}
    /// <summary>
    /// Same as the owned-card version, but the card is added to m_aUnsummonedList and has no
    /// tutorial registration.
    /// </summary>
    void make_Unit(UnitTableData _data)
    {
        GameObject unitObj = Instantiate(m_UnitPrefab) as GameObject;
        Unit_CardObj unitData = unitObj.GetComponent<Unit_CardObj>();
        unitData.transform.parent = m_List;
		unitData.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
		unitData.set_UnitData(_data);

        m_aUnsummonedList.Add(unitData);
    }

    public void SetUnitScroll(int _unitIndex)
    {
        for (int i = 0; i < m_aUnitList.Count; ++i)
        {
            if (m_aUnitList[i].m_Data.unitTableID == _unitIndex)
            {
                if (m_aUnitList[i].Line >= 2)
                {
                    m_ScrollList.Value = ((float)m_aUnitList[i].Line * 2 - 1) / (m_aUnitList.Count + m_aUnsummonedList.Count);
                }
                else
                {
                    m_ScrollList.Value = 0;
                }
                break;
            }
        }
    }
    #endregion
}
