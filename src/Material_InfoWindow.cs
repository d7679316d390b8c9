/*
 * Shows one upgrade material for the selected unit, with its stats, its level requirement and its
 * equip buttons, plus a side window that walks the material's crafting tree. The side window keeps
 * a breadcrumb row in m_aListItem. Its last entry becomes m_CurrentMatData and is shown either as
 * a combine recipe, whose ingredient icons append themselves to the row, or as a list of drop
 * stages. Equip and combine requests go through NetManager, and their callbacks write the returned
 * counts and gold into UserMain before redrawing. m_aMatIcon holds the main icon at index zero,
 * followed by combine result icons that clear_SubList removes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Material_InfoWindow : UIBase
{
    /// <summary>
    /// START_X and TERM_X place breadcrumb entries along x. START_Y and TERM_Y place drop stage
    /// rows down the navigation list.
    /// </summary>
    const float START_X = -146;
    const float TERM_X = 85;
    const float START_Y = 46;
    const float TERM_Y = 60;

    public GameObject   m_Window;
    UpgradeUnitMatData  m_MatData;
    UpgradeUnitMatTableData m_CurrentMatData;

    bool                m_bCheckLv;
    bool                m_bToggle;

    public GameObject m_MainWindow;
    public tk2dUIItem       m_Btn_MainSubMenu;
    public tk2dSprite       m_Sp_SubMenuText;
    public tk2dUIItem       m_Btn_MainEquip;
    public tk2dUITweenItem  m_Btn_Tween;
    public tk2dSlicedSprite m_Sp_EquipBtn;
    public tk2dSprite       m_Sp_EquipText;
    public tk2dUIItem       m_Btn_QuickEquip;
    public List<Material_IconObj>  m_aMatIcon;
    public Transform               m_MatIconTr;
    public TextLabel        m_MatNameText;
    public TextMesh[]          m_aOptionName;
    public TextMesh[]          m_aOptionValue;
    public TextMesh            m_AlertText;

    public GameObject         m_SubWindow;
    public GameObject         m_Sub_Combine;
    public GameObject         m_Sub_Navigation;

    public Transform          m_List;
    public Transform          m_CombineList;
    public Transform          m_NavigationList;

    public GameObject         m_Material_Prefab;
    public GameObject         m_Navigation_Prefab;

    public GameObject         m_Focus;

    /// <summary>
    /// Breadcrumb of materials opened in the side window, with index zero being the shown material.
    /// m_nListIndex counts the built entries and is also used for placement.
    /// </summary>
    public List<Material_IconObj>   m_aListItem = new List<Material_IconObj>();
    int                     m_nListIndex;

    public Transform          m_ComMatIconTr;
    public GameObject[]          m_aComMatBack;
    public List<Material_IconObj>   m_aCombineListItem = new List<Material_IconObj>();

    public TextMesh[]          m_aUnderItem;

    public tk2dUIItem       m_Btn_Combine;
    public TextMesh            m_ComPrice;

    public List<Navigation_Obj>     m_aNavigationListItem = new List<Navigation_Obj>();
    public tk2dUIScrollableArea     m_NaviScroll;
    public tk2dUIItem       m_Btn_Back;

    /// <summary>
    /// Slots for up to three combine ingredients: left, middle (set lower) and right. Com_Pos_Cnt
    /// picks the slot for the icon being built, and it also indexes m_aComMatBack and m_aUnderItem.
    /// </summary>
    Vector3[] Com_Position = new Vector3[] { new Vector3(-91.5f, -35, -10), new Vector3(0, -58, -10), new Vector3(91, -35, -10) };
    int Com_Pos_Cnt;

    public tk2dUIItem       m_Btn_Out;
    public tk2dUIItem       m_Btn_SubOut;

    public tk2dUIItem       m_Mask;

    Vector3 m_cmdBtnCenPos = new Vector3(0,-251,-1);
    Vector3 m_cmdBtnLeftPos = new Vector3(-100,-251,-1);

    /// <summary>
    /// Set when the quick equip popup opens, so that QuickEquipPopResult checks the same gold
    /// amount that was shown.
    /// </summary>
    int m_nQuickEquipGold;

    //===========================================================================
    //부모에서 불러옴
    //액션어떻게 할지 정해주기
    //===========================================================================
    public override void BringIn() 
    {
        base.BringIn();
        UIManager.instance.BringIn_PreUI();

        // Handlers are attached only on the first BringIn, so reopening does not subscribe them
        // twice. Later calls only replay the scale animation.
        if (!m_bInit)
        {
            m_Btn_MainSubMenu.OnClick += set_SubWindow;
            m_Btn_QuickEquip.OnClick += QuickEquip;
            m_Btn_Combine.OnClick += Combine;
            m_Btn_Back.OnClick += BackBtn;

            m_Btn_Out.OnClick += OutEvent;
            m_Btn_SubOut.OnClick += set_SubWindow;
            m_Mask.OnClick += OutEvent;

            m_bInit = true; 
           
            m_bToggle = false;
            transform.localPosition = new Vector3(0, 0, -1100);
            m_MainWindow.gameObject.SetActive(true);
            m_SubWindow.gameObject.SetActive(true);
            m_Sub_Combine.gameObject.SetActive(false);
            m_Sub_Navigation.gameObject.SetActive(false);

            set_MatData();
            set_MainWindow();
        }

        //로딩후 펼처짐.
        AnimateScale.Do(m_Window, EZAnimation.ANIM_MODE.FromTo, DefineClass.g0_1Vector, Vector3.one, new EZAnimation.Interpolator(EZAnimation.spring), 0.3f);
    }

    public override void backPopUp()
    {
        // Destroys every icon this window created, including the main icon at m_aMatIcon index
        // zero, so a later set_MainWindow builds it again.
        for ( int i = 0; i < m_aMatIcon.Count; i++ )
        {
            m_aMatIcon[i].Release();
            Destroy(m_aMatIcon[i].gameObject);
        }

        for (int i = 0; i < m_aListItem.Count; i++)
        {
            m_aListItem[i].Release();
            Destroy(m_aListItem[i].gameObject);
        }

        for (int i = 0; i < m_aCombineListItem.Count; i++)
        {
            m_aCombineListItem[i].Release();
            Destroy(m_aCombineListItem[i].gameObject);
        }

        m_aMatIcon.Clear();
        m_aListItem.Clear();
        m_aCombineListItem.Clear();
    }

    public override void refreshValue()
    {
        // backPopUp empties m_aMatIcon, which makes set_MainWindow create a fresh icon and reread
        // the owned counts.
        backPopUp();
        set_MainWindow();
        UIManager.instance.BringIn_PreUI();
    }

	public override void Save_UI()
	{
        // Element zero is the selected slot index, and the rest are table IDs of breadcrumb
        // entries from index one on. Entry zero is left out because Load_UI rebuilds it from the
        // selected material.
        List<int> IDList = new List<int>();
        IDList.Add(GameData.SelectedMatSlotIndex);
        for (int i = 1; i < m_aListItem.Count; i++)
            IDList.Add(m_aListItem[i].MatData.tableID);

        m_SaveFormData = new UISaveForm (m_uiInfoType, -1, SortType.Max, null, IDList, m_NavigationList.localPosition, null);
        GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
	}
	
	public override void Load_UI()
	{
	    // Restores the selected material from the saved slot index before set_MatData reads it.
	    GameData.SelectedMat = GameData.SelectedUnit.upgradeUnitMat[m_SaveFormData.IndexList[0]];
	    GameData.SelectedMatSlotIndex = m_SaveFormData.IndexList[0];

		set_MatData ();
		set_MainWindow ();
		// Forcing the toggle off makes set_SubWindow flip it on, which opens the side window and
		// creates breadcrumb entry zero. The saved IDs are then appended in their saved order.
		m_bToggle = false;
		set_SubWindow ();
		for (int i = 1; i < m_SaveFormData.IndexList.Count; i++)
		    make_ListItem(TableDataManager.instance.get_UpgradeUnitMatTableData(m_SaveFormData.IndexList[i]));
		// Restores the drop stage scroll offset saved from m_NavigationList.
		m_NavigationList.localPosition = m_SaveFormData.ScrollPos;
	}

    //==============================================
    void set_MatData()
    {
        m_MatData = GameData.SelectedMat;
    }

    void setOptionText(int nStatIdx,int nSlotIdx,int _nValue)
    {
        m_aOptionName[nSlotIdx].gameObject.SetActive(true);
        m_aOptionValue[nSlotIdx].gameObject.SetActive(true);
        m_aOptionName[nSlotIdx].text = TextData.StatTypeText[nStatIdx + 17];
        m_aOptionValue[nSlotIdx].text = string.Format(TextData.StatInfoText[4],_nValue);
    }

    void set_MainWindow()
    {
		// The icon is created only when m_aMatIcon is empty. clear_SubList keeps index zero, so
		// changes in the side window do not rebuild it.
		if (m_aMatIcon.Count == 0)
		{
			make_MatIcon (m_MatData.table, m_MatIconTr, 0.95f);
		}

        m_MatNameText.text = m_MatData.table.name + TextData.NewLine + string.Format(TextData.StatInfoText[36],TextData.UnitUIText[13],UserMain.instance.get_UpgradeUnitMatCount(m_MatData.tableID));
        
        for (int i = 0; i < m_aOptionName.Length; i++)
        {
            m_aOptionName[i].gameObject.SetActive(false);
            m_aOptionValue[i].gameObject.SetActive(false);
        }

        // Only positive stats fill slots, packed in STR, CON, INT, DEX order. For example, a
        // material with only CON and DEX fills slots 0 and 1, and the other slots stay hidden.
        int slotIndex = 0;
        if (m_MatData.table.STR > 0) // 힘
        {
            setOptionText(0, slotIndex++,m_MatData.table.STR);
        }
        if (m_MatData.table.CON > 0)// 체력
        {
            setOptionText(1, slotIndex++, m_MatData.table.CON);
        }
        if (m_MatData.table.INT > 0) // 전투력
        {
            setOptionText(2, slotIndex++, m_MatData.table.INT);
        }
        if (m_MatData.table.DEX > 0 ) // 화력
        {
            setOptionText(3, slotIndex++, m_MatData.table.DEX);
        }

        m_bCheckLv = m_MatData.table.limitLevel <= GameData.SelectedUnit.level;
		// Defaults to SET when the shown material differs from the one in the selected slot. Only
		// a matching material takes the slot's stored state.
		UpgradeMatState state = UpgradeMatState.SET; 

		if (m_MatData.tableID == GameData.SelectedUnit.upgradeUnitMat [GameData.SelectedMatSlotIndex].tableID) {
			state = GameData.SelectedUnit.upgradeUnitMat [GameData.SelectedMatSlotIndex].state;
		}
        bool bCheck = false;

        // SET hides both action buttons. HAVE shows equip or the sub menu button depending on
        // ownership, and allows quick equip only when the level is met and bMake is set. None
        // shows the sub menu button with a label chosen by bMake.
        switch ( state )
        {
            case UpgradeMatState.SET:
                m_Btn_MainSubMenu.gameObject.SetActive(false);
                m_Btn_MainEquip.gameObject.SetActive(false);
                break;
            case UpgradeMatState.HAVE:
                //교체인가 탈거인지
                set_EquipButton(check_HaveMat());
                bCheck = check_MatLevel() && m_MatData.table.bMake;
                break;
            case UpgradeMatState.None:
                set_EquipButton(false);
                m_Sp_SubMenuText.SetSprite(TextData.getSpriteName(TextData.ButtonText, m_MatData.table.bMake? 43: 42));
                break;
        }

        m_Btn_QuickEquip.gameObject.SetActive(bCheck);
        // When quick equip is visible, the action buttons move to the left position to make room
        // for it. Otherwise they stay centered.
        m_Btn_MainSubMenu.transform.localPosition = bCheck ? m_cmdBtnLeftPos : m_cmdBtnCenPos;
        m_Btn_MainEquip.transform.localPosition = bCheck ? m_cmdBtnLeftPos : m_cmdBtnCenPos;

        m_AlertText.gameObject.SetActive(!m_bCheckLv);
        if( !m_bCheckLv )
        {
            m_AlertText.text = TextData.UI_Red(string.Format(TextData.StatInfoText[8],TextData.UnitUIText[18],m_MatData.table.limitLevel));
        }
    }

    void make_MatIcon(UpgradeUnitMatTableData _data, Transform _trans, float _size)
    {
        // The icon is added to m_aMatIcon, so backPopUp destroys it, and clear_SubList also
        // destroys it at any index past zero.
        GameObject MatIconObj = Instantiate(m_Material_Prefab) as GameObject;
        Transform MatIconTr = MatIconObj.transform;
        MatIconTr.parent = _trans;
        MatIconTr.localPosition = new Vector3(0, 0, -20);

        Material_IconObj MatIcon = MatIconObj.GetComponent<Material_IconObj>();
        MatIcon.set_MaterialData(_data, 0, _size);
        m_aMatIcon.Add(MatIcon);
    }

    //장착
    void Equip()
    {
        // The request carries the slot index plus one, and updateEquipMatData subtracts one from
        // the returned slot, so slot numbers in requests and replies start at one.
        if( m_bCheckLv )
        { 
            NetManager.instance.Send_EquipMaterial(GameData.SelectedUnit.unitTableID, GameData.SelectedMatSlotIndex + 1, ReciveEquipMaterial);
        }
        else
        {
			PopUpManager.instance.addTimePopDialog(string.Format(TextData.UnitUIText[19],TextData.UnitUIText[15]));
        }
    }

    //즉시 장착 
    void QuickEquip()
    {
        // Quick equip works only for a slot in HAVE state and a unit at or above limitLevel.
        // Otherwise the tap does nothing.
        if ( GameData.SelectedUnit.upgradeUnitMat[GameData.SelectedMatSlotIndex].state != UpgradeMatState.HAVE
          || GameData.SelectedUnit.level < m_MatData.table.limitLevel)
        {
            return;
        }
        
        // Owning at least one copy equips directly. Otherwise the player is asked to pay the gold
        // that calc_QuickEquipNeedGold computes.
        if ( UserMain.instance.get_UpgradeUnitMatCount(m_MatData.tableID) > 0 )
        { 
            NetManager.instance.Send_EquipMaterial(GameData.SelectedUnit.unitTableID, GameData.SelectedMatSlotIndex + 1, ReciveEquipMaterial);
        }
        else
        {
            m_nQuickEquipGold = calc_QuickEquipNeedGold();

            PopupData pop = new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.PopUpText[66],m_nQuickEquipGold), QuickEquipPopResult);
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, pop);
        }
    }

    void QuickEquipPopResult(PopResult _result, object _param)
    {
        if ( _result == PopResult.Yes )
        {
            //합성은가능한가?
            if (UserMain.instance.checkPlayerPoint(MoneyType.Gold, m_nQuickEquipGold))
            {
                NetManager.instance.Send_EquipMaterial(GameData.SelectedUnit.unitTableID, GameData.SelectedMatSlotIndex + 1, ReciveEquipMaterial);
            }
        }
    }

    int calc_QuickEquipNeedGold()
    {
        return calc_MatCombineDepth(m_MatData.table, m_MatData.table.get_UpgradeCost());
    }

    /// <summary>
    /// Walks the recipe recursively. For each nonzero ingredient the player has fewer of than
    /// needed, it adds that ingredient's upgrade cost times the shortfall, then descends into that
    /// ingredient's own recipe with the running total. For example, needing 3 of an ingredient that
    /// costs 100 while owning 1 adds 200. Ingredients already owned in full are not descended into.
    /// </summary>
    int calc_MatCombineDepth(UpgradeUnitMatTableData _data, int _gold)
    {
        int needCount = 0;    // 총필요
        int numIndex  = 0; // 가지고잇는개수
        for (int i = 0; i < _data.aMatID.Length; i++)
        {
            needCount = _data.aMatNum[i];
            numIndex = UserMain.instance.get_UpgradeUnitMatCount(_data.aMatID[i]);
            if (_data.aMatID[i] != 0 && needCount > numIndex )
            {
                UpgradeUnitMatTableData CurrentMatData = TableDataManager.instance.get_UpgradeUnitMatTableData(_data.aMatID[i]);
                _gold += (CurrentMatData.get_UpgradeCost() * (needCount - numIndex));
                _gold = calc_MatCombineDepth(CurrentMatData, _gold);
            }
        }
        return _gold;
    }

    void updateEquipMatData(Dictionary<string, object> _data)
    {
        int currentSlot = System.Convert.ToInt32(_data[JsonKey.PmtMtrSlotIdx]) - 1;

        // Gold is optional in the equip reply and is updated only when present.
        if (_data.ContainsKey(JsonKey.Gold))
        {
            UserMain.instance.updateSeverPoint(MoneyType.Gold, JsonDecode.toLong(JsonKey.Gold, _data));
        }

        List<object> updateData = JsonDecode.toList(JsonKey.PmtMtrLst, _data);

        // Each entry sets the player's count for one material index to the value in the reply.
        for (int i = 0; i < updateData.Count; i++)
        {
            Dictionary<string, object> upgradeMat = (Dictionary<string, object>)updateData[i];

            int currentMatIndex = System.Convert.ToInt32(upgradeMat[JsonKey.PmtMtrIdx]);
            int updateMatCount = System.Convert.ToInt32(upgradeMat[JsonKey.PmtMtrCnt]);
            UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, currentMatIndex, updateMatCount);
        }
        // The slot is marked SET locally, so the next set_MainWindow hides the action buttons for
        // it.
        GameData.SelectedUnit.upgradeUnitMat[currentSlot].state = UpgradeMatState.SET;

        UIManager.instance.BotUiCont.check_UnitAlarm();
        SoundManager.instance.playFxSound(SoundIndex.equip);

    }


    void ReciveEquipMaterial(Dictionary<string, object> _data)
    {
        updateEquipMatData(_data);

        // The popup closes only after the reply has been applied.
        OutEvent();
    }

    void pop_EquipAlert()
    {
        PopUpManager.instance.addTimePopDialog(string.Format(TextData.UnitUIText[20],TextData.UnitUIText[7] + TextData.UnitUIText[6]));
    }

    //버튼 함수
    void set_SubWindow()
    {
        m_bToggle = !m_bToggle;

        // Opening slides the main window left and the sub window right at full scale, and starts a
        // fresh breadcrumb at the shown material. Closing reverses the motion, shrinks the sub
        // window and destroys every breadcrumb and sub list object.
        if( m_bToggle )
        {
            set_EquipButton(true);

            TransAni.position(m_MainWindow).set(new Vector3(-244, 0, -100), 0.2f);
            TransAni.position(m_SubWindow).set(new Vector3(244, 0, 0), 0.2f);
            TransAni.Scale(m_SubWindow).set(Vector3.one, 0.2f);
            m_nListIndex = 0;
            set_ListItem();
        }
        else
        {
            // On close, the buttons go back to what ownership allows, as in the HAVE case of
            // set_MainWindow.
            set_EquipButton(check_HaveMat());

            TransAni.position(m_MainWindow).set(new Vector3(0, 0, -100), 0.2f);
            TransAni.position(m_SubWindow).set(Vector3.zero, 0.2f);
            TransAni.Scale(m_SubWindow).set(new Vector3(0.8f, 0.7f, 1), 0.2f);
            clear_AllList();
        }
    }

    bool check_HaveMat()
    {
        return (UserMain.instance.get_UpgradeUnitMatCount(m_MatData.tableID) > 0);
    }

    bool check_MatLevel()
    {
        return GameData.SelectedUnit.level >= m_MatData.table.limitLevel;
    }

    void set_EquipButton(bool _set)
    {
        m_Btn_MainSubMenu.gameObject.SetActive(!_set);
        m_Btn_MainEquip.gameObject.SetActive(_set);        

        if (_set)
        {
            // Both handlers are removed before one is added, so repeated calls leave only one of
            // the two on the button.
            m_Btn_MainEquip.OnClick -= pop_EquipAlert;
            m_Btn_MainEquip.OnClick -= Equip;

            // Without an owned copy, the button looks disabled but stays clickable, and it shows
            // an alert instead of equipping.
            if ( check_HaveMat() )
            {
                m_Sp_EquipBtn.SetSprite(TextData.CommonButton_02_off);
                m_Sp_EquipText.color = Color.white;
                m_Btn_MainEquip.OnClick += Equip;
            }
            else
            {
                m_Sp_EquipBtn.SetSprite(TextData.CommonButton_Disable);
                m_Sp_EquipText.color = Color.gray;
                m_Btn_MainEquip.OnClick += pop_EquipAlert;
            } 
        }
    }

    void set_ListItem()
    {
        make_ListItem(m_MatData.table);
    }

    /// <summary>
    /// Called for the first entry and as the callback of combine ingredient icons. The new entry
    /// becomes current, and the sub window is redrawn for it. m_CurrentMatData is assigned before
    /// the five entry cap is checked.
    /// </summary>
    void make_ListItem(UpgradeUnitMatTableData _data)
    {
        m_CurrentMatData = _data;

        if (m_nListIndex >= 5) return;

        GameObject MatListObj = Instantiate(m_Material_Prefab) as GameObject;
        Transform MatListTr = MatListObj.transform;
        MatListTr.parent = m_List;
        MatListTr.localScale = Vector3.one;
        // Placed at the current m_nListIndex before the increment: index 0 sits at x -146, index 1
        // at -61 and index 4 at 194.
        MatListTr.localPosition = get_Position();

        Material_IconObj MatListIcon = MatListObj.GetComponent<Material_IconObj>();
        // Tapping a breadcrumb entry calls delete_ListItem with that entry's data and index.
        MatListIcon.set_MaterialData(m_CurrentMatData, m_nListIndex, 0.7f, delete_ListItem);
        m_aListItem.Add(MatListIcon);

        m_nListIndex++;

        check_Type();
    }

    Vector3 get_Position()
    {
        float _posx = START_X + m_nListIndex * TERM_X;
        return new Vector3(_posx, 0, -20);
    }

    /// <summary>
    /// Trims the breadcrumb back to _idx, destroying the later entries from the end, and makes that
    /// entry current. With four entries and _idx 1, entries 3 and 2 are removed and m_nListIndex
    /// becomes 2.
    /// </summary>
    void delete_ListItem(UpgradeUnitMatTableData _matData,int _idx)
    {
        m_CurrentMatData = _matData;

        for (int i = m_aListItem.Count -1 ; i > _idx; i-- )
        {
            m_aListItem[i].Release();
            Destroy(m_aListItem[i].gameObject);
            m_aListItem.Remove(m_aListItem[i]);
        }

        //6) 연관아이템 수정
        m_nListIndex = _idx + 1;

        //7) 앞에 준비 체크
        check_Type();
    }

    void check_Type()
    {
        // At this point m_nListIndex is one past the last entry, so the focus sits 84.5 left of
        // the next free slot. With one entry, x is -146 + 85 - 84.5 = -145.5, roughly over entry
        // zero.
        m_Focus.transform.localPosition  = new Vector3(get_Position().x - 84.5f, -8, -1);

        // Old sub list objects are cleared before the combine or navigation view for the current
        // material is built.
        clear_SubList();

        if ( m_CurrentMatData.bMake )
        {
            set_CombineWindow();
        }
        else
        {
            set_NavigationWindow();
        }
    }

    void set_CombineWindow()
    {
        m_Sub_Combine.SetActive(true);
        m_Sub_Navigation.SetActive(false);
        for (int i = 0; i < m_aComMatBack.Length; i++)
            m_aComMatBack[i].SetActive(false);

        // The recipe result icon goes into m_aMatIcon after the main icon, which is why
        // clear_SubList stops before index zero.
        make_MatIcon(m_CurrentMatData, m_ComMatIconTr, 1.05f);

        m_ComPrice.text = m_CurrentMatData.get_UpgradeCost().ToString();

        //============

        Com_Pos_Cnt = 0;

        // Zero IDs mark unused recipe slots, so only nonzero IDs are collected, each with its
        // required count.
        List<List<int>> mats = new List<List<int>>();

        for (int j = 0; j < m_CurrentMatData.aMatID.Length; j++)
        {
            if (m_CurrentMatData.aMatID[j] != 0)
            {
                List<int> mat = new List<int>();
                mat.Add(m_CurrentMatData.aMatID[j]);
                mat.Add(m_CurrentMatData.aMatNum[j]);
                mats.Add(mat);
            }
        }

        for (int i = 0; i < mats.Count; i++)
        {
            int pos_count = mats.Count;
            // Picks a slot by ingredient count. One ingredient uses the middle slot 1. Two use i *
            // 2, which gives slots 0 and 2. Three use slots 0, 1 and 2 in order.
            switch (pos_count)
            {
                case 1:
                    Com_Pos_Cnt = 1;
                    break;
                case 2:
                    Com_Pos_Cnt = i * mats.Count;
                    break;
                case 3:
                    Com_Pos_Cnt = i;
                    break;
            }
            // Ingredients are read from the mats list, which holds only the non-zero IDs and their
            // counts.
            make_CombineItem(TableDataManager.instance.get_UpgradeUnitMatTableData(mats[i][0]));
            m_aComMatBack[Com_Pos_Cnt].SetActive(true);
            string have = null;
            // The owned count is shown as owned / required, and it turns red when it is below the
            // required count.
            if (UserMain.instance.get_UpgradeUnitMatCount(mats[i][0]) >= mats[i][1])
            {
                int cnt = UserMain.instance.get_UpgradeUnitMatCount(mats[i][0]);
                have = cnt.ToString();
            }
            else
            {
                have = TextData.UI_Red(UserMain.instance.get_UpgradeUnitMatCount(mats[i][0]).ToString());
            }
            m_aUnderItem[Com_Pos_Cnt].text = string.Format("{0} / {1}", have, mats[i][1]);
        }

    }

    void make_CombineItem(UpgradeUnitMatTableData _data)
    {
        GameObject MatObj = Instantiate(m_Material_Prefab) as GameObject;
        Transform MatObj_Tr = MatObj.transform;

        MatObj_Tr.parent = m_CombineList;
        MatObj_Tr.localScale = Vector3.one;
        MatObj_Tr.localPosition = Com_Position[Com_Pos_Cnt];

        Material_IconObj MatObjIcon = MatObj.GetComponent<Material_IconObj>();
        // Ingredient icons pass make_ListItem as their callback, so tapping one pushes that
        // ingredient onto the breadcrumb.
        MatObjIcon.set_MaterialData(_data, m_nListIndex, 0.8f, make_ListItem);
        m_aCombineListItem.Add(MatObjIcon);
    }

    void Combine()
    {
        //재료가없으면
        if (!m_CurrentMatData.check_MakeNoCombine())
        {
            if (UserMain.instance.check_MakeUpgradeUnitMat(m_CurrentMatData.tableID))
            {
                PopUpManager.instance.addTimePopDialog(TextData.UnitUIText[32]);
            }
            else
            {
                PopUpManager.instance.addTimePopDialog(string.Format(TextData.UnitUIText[20],TextData.UnitUIText[16]));
            }

            return;
        }

        //합성은가능한가?
        if ( UserMain.instance.checkPlayerPoint(MoneyType.Gold,m_CurrentMatData.get_UpgradeCost()))
        {
            NetManager.instance.Send_combinePmtMtr(m_CurrentMatData.tableID, recive_CombineResult);
        }
    }

    void recive_CombineResult(Dictionary<string, object> _pData)
    {
        int _PmtMtrIdx = System.Convert.ToInt32(_pData[JsonKey.PmtMtrIdx]);

        //사운드
        SoundManager.instance.playFxSound(SoundIndex.Hero_upgrade);

        // The effect runs before the lists change, so it clones the ingredient icons still in
        // m_aCombineListItem.
        CombineEffect();

        int _nPmtMtrCnt = System.Convert.ToInt32(_pData[JsonKey.PmtMtrCnt]);

        // 재료
        UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, _PmtMtrIdx, _nPmtMtrCnt);

        List<object> updateData = JsonDecode.toList(JsonKey.PmtMtrLst, _pData);
        Dictionary<string, object> upgradeMat = null;
        for(int i = 0 ; i < updateData.Count ; i++)
        {
            upgradeMat = (Dictionary<string, object>)updateData[i];

            int currentMatIndex = JsonDecode.toInt(JsonKey.PmtMtrIdx, upgradeMat);

            // Entries with an index of zero or less are skipped.
            if (currentMatIndex > 0) {
                int updateMatCount = JsonDecode.toInt(JsonKey.PmtMtrCnt, upgradeMat);
                UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, currentMatIndex, updateMatCount);
            }
        }
       
        // 돈
        long _nGold = System.Convert.ToInt64(_pData[JsonKey.Gold]);
        UserMain.instance.updateSeverPoint(MoneyType.Gold, _nGold);  

        GameData.SelectedUnit.check_ActiveAction();
        UIManager.instance.BotUiCont.check_UnitAlarm();

        //재료가 생성후 ML부터 보여줌 
        if (m_nListIndex > 1) { BackBtn(); }
        else { check_Type(); }

        set_MainWindow();
    }

    void CombineEffect()
    {
        //합성재료는
        Vector3 _effPos = new Vector3(0, 53, -9);

        //재료생성 이펙트
        for (int i = 0; i < m_aCombineListItem.Count; i++)
        {
            // Each clone is placed at its ingredient's position with z reduced by 10, animated
            // with _effPos over 1.2 seconds, and destroyed at 1.5 seconds, after the animation has
            // ended.
            GameObject effIcon = (GameObject)Instantiate(m_aCombineListItem[i].gameObject);
            effIcon.transform.parent = m_CombineList;
            effIcon.transform.localScale = new Vector3(0.8f, 0.8f, 1);
            effIcon.transform.localPosition = new Vector3(m_aCombineListItem[i].transform.localPosition.x, m_aCombineListItem[i].transform.localPosition.y,
                m_aCombineListItem[i].transform.localPosition.z - 10);

            AnimatePosition.Do(effIcon, EZAnimation.ANIM_MODE.FromTo, _effPos, new EZAnimation.Interpolator(EZAnimation.spring), 1.2f, 0);

            Destroy(effIcon, 1.5f);
        }

        //합성후 나타나는부분
        PunchScale.Do(m_ComMatIconTr.gameObject, new Vector3(0.2f, 0.2f, 0), 0.5f, 0.5f, StartOneShotEffectDed);
    }

    void StartOneShotEffectDed(EZAnimation _anim)
    {
        EffectManager.instance.addUIOneShotEffect("mix_00", m_ComMatIconTr, new Vector3(0, 0, -50));
        SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
    }

    void set_NavigationWindow()
    {
        m_Sub_Combine.SetActive(false);
        m_Sub_Navigation.SetActive(true);

        for ( int i = 0; i < m_CurrentMatData.dropStageList.Count; i++ )
        {
            make_Navigation(i);
        }

        // Rows are TERM_Y apart starting at START_Y, so row 0 sits at y 46 and row 1 at -14. The
        // scroll length is 60 per row.
        m_NaviScroll.ContentLength = TERM_Y * m_aNavigationListItem.Count;
    }

    void make_Navigation(int _idx)
    {
        GameObject NavigationObj = Instantiate(m_Navigation_Prefab) as GameObject;
        Transform NavigationTr = NavigationObj.transform;
        NavigationTr.parent = m_NavigationList;
        NavigationTr.localScale = Vector3.one;
        NavigationTr.localPosition = get_NaviPos(_idx);

        Navigation_Obj Navi = NavigationObj.GetComponent<Navigation_Obj>();
        Navi.set_StageData(m_CurrentMatData.dropStageList[_idx]);
        Navi.set_Back(_idx);
        m_aNavigationListItem.Add(Navi);
    }

    Vector3 get_NaviPos(int _idx)
    {
        float _posy = START_Y - (TERM_Y * _idx);
        return new Vector3(0, _posy, -10);
    }

    void BackBtn()
    {
        // With more than one entry, steps back by making the second-to-last entry current: with
        // three entries, delete_ListItem(entry 1, 1) leaves two. With one entry, the side window
        // closes.
        if ( m_nListIndex > 1 )
        {
            delete_ListItem(m_aListItem[m_nListIndex - 2].MatData, m_nListIndex - 2);
        }
        else
        {
            set_SubWindow();
        }
    }

    void clear_AllList()
    {
        for ( int i = m_aListItem.Count - 1; i >= 0; i-- )
        {
            m_aListItem[i].Release();
            Destroy(m_aListItem[i].gameObject);
        }
        m_aListItem.Clear();

        clear_SubList();
    }

    void clear_SubList()
    {
        // Stops before index zero to keep the main window icon, so only combine result icons are
        // removed.
        for (int i = m_aMatIcon.Count - 1; i > 0; i--)
        {
            m_aMatIcon[i].Release();
            Destroy(m_aMatIcon[i].gameObject);
            m_aMatIcon.Remove(m_aMatIcon[i]);
        }

        for ( int i = m_aCombineListItem.Count - 1 ; i >= 0 ; i-- )
        {
            m_aCombineListItem[i].Release();
            Destroy(m_aCombineListItem[i].gameObject);
        }
        m_aCombineListItem.Clear();

        for ( int i = m_aNavigationListItem.Count - 1 ; i >= 0; i-- )
        {
            Destroy(m_aNavigationListItem[i].gameObject);
        }
        m_aNavigationListItem.Clear();
    }

	//나가는거------------------------

	void OutEvent()
    {
        // Used by the close button, the mask and a successful equip.
        UIManager.instance.release_UI();
        UIManager.instance.BringIn_UI();
    }
}
