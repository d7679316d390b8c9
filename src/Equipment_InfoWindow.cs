/*
 * Shows the selected unit's equipment in a pop-up window and drives its evolution flow. The main
 * window lists the equipment's name and non-empty options. A sub window holds a breadcrumb path of
 * up to five icons that starts at the next-grade equipment; the last icon decides whether the
 * lower panel shows a combine recipe or a list of drop stages. Selecting a material in the recipe
 * pushes it onto the path, and selecting an earlier path icon truncates the path back to it.
 * Combining sends a server request, applies the returned counts, and plays an effect. While that
 * effect runs, m_bShowEffect blocks every button and the back key until the success pop-up
 * appears.
 */
using UnityEngine;
using System.Collections.Generic;

public class Equipment_InfoWindow : UIBase
{
    /// <summary>
    /// Breadcrumb layout: path icon n sits at x = START_X + n * TERM_X, so slot 0 is at -146 and
    /// slot 4 at 194.
    /// </summary>
    const float START_X = -146f;
    const float TERM_X = 85f;

    /// <summary>
    /// Navigation row layout: row n sits at y = START_Y - n * TERM_Y, and the scroll content length
    /// is TERM_Y times the row count.
    /// </summary>
    const float START_Y = 46f;
    const float TERM_Y = 60f;

    public GameObject m_Window;
    public GameObject m_SubBackEffectObj;

    private EquipmentData m_EquipData;
    /// <summary>
    /// Null when the current equipment's table has nextTableID 0; check_Lv and the sub window read
    /// it without a null check, so they are only reached when a next grade exists.
    /// </summary>
    private EquipmentTableData m_NextEquipData;

	/// <summary>
	/// The icon at the end of the breadcrumb path, or the one just selected in it; check_Type and
	/// Combine branch on whether it carries equipment or material data.
	/// </summary>
	private Equipment_IconObj m_CurrentEquipData;

    /// <summary>
    /// m_bToggle tracks the evolution sub window and m_bForgeToggle tracks the forge window;
    /// opening either one clears the other, so at most one is open.
    /// </summary>
    private bool m_bToggle = false;
    private bool m_bForgeToggle = false;

    public GameObject m_MainWindow;

    public tk2dUIItem m_Btn_MainSubMenu;
    public tk2dUIItem m_Btn_ForgeBtn;
    /// <summary>
    /// Slot 0 holds the main window's icon and is kept across rebuilds; later slots hold the large
    /// combine-target icon, which clear_SubList destroys.
    /// </summary>
    public List<Equipment_IconObj> m_aEquipIcon;
    public Transform m_EquipIconTr;

    public TextLabel m_EquipNameText;
    public TextLabel[] m_aOptionName;
    public TextMesh[] m_aOptionValue;

    public TextMesh m_AlertText;

    public GameObject m_SubWindow;
    public GameObject m_Sub_Combine;
    public GameObject m_Sub_Navigation;

    /// <summary>
    /// The breadcrumb path in order; m_nListIndex matches its count after each push or truncation.
    /// </summary>
    public List<Equipment_IconObj> m_aListItem = new List<Equipment_IconObj>();
    public List<Equipment_IconObj> m_aCombineListItem = new List<Equipment_IconObj>();

    public List<Navigation_Obj> m_aNavigationListItem = new List<Navigation_Obj>();

    public Transform m_List;
    public Transform m_CombineList;
    public Transform m_NavigationList;

    public tk2dSlicedSprite m_OptionBox;
    public TextMesh m_NextEquipName;
    public TextLabel m_NextEquipOption;

    public GameObject m_Equipment_Prefab;
    public GameObject m_Navigation_Prefab;

    public GameObject m_Focus;

    /// <summary>
    /// Three recipe slots: 0 at left, 1 at bottom centre, 2 at right; set_CombineWindow chooses
    /// slots by the number of materials.
    /// </summary>
    private Vector3[] Com_Position = new Vector3[]
    {
		new Vector3(-91.5f, -35, -10), new Vector3(0, -58, -10), new Vector3(91, -35, -10)
    };
    public Transform m_ComEquipIconTr;
    public GameObject[] m_aComEquipBack;
    public TextMesh[] m_aUnderItem;
    public tk2dUIItem m_Btn_Combine;
    public tk2dSprite m_Sp_Combine;
    public TextMesh m_ComPrice;

    public GameObject m_forgeObj;
    public Forge_InfoWindow m_pForgeWindow;

    private System.Action m_OutEvent;

    /// <summary>
    /// Set when the server reply carries extra items, so the reward pop-up opens only after the
    /// success pop-up is confirmed.
    /// </summary>
    bool m_bRewardPop = false;

    /// <summary>
    /// Closed sub windows sit at this scale so that opening them animates a grow to full size.
    /// </summary>
    Vector3 m_subInfoCloseScale = new Vector3(0.8f, 0.7f, 1f);

    Vector3 WindowCenPos = new Vector3(0, 0, -100);
    Vector3 WindowLeftPos = new Vector3(-244, 0, -100);
    Vector3 WindowRightPos = new Vector3(244, 0, 0);
    Vector3 SubMenuBtnPos = new Vector3(-80, -250, -20);


    public tk2dUIScrollableArea m_NaviScroll;

    public tk2dUIItem m_Btn_Back;

    /// <summary>
    /// Number of icons in the breadcrumb path, from 0 to 5; make_ListItem stops adding at 5.
    /// </summary>
    private int m_nListIndex = 0;
    private int Com_Pos_Cnt = 0;

    public tk2dUIItem m_Btn_Out;
    public tk2dUIItem m_Btn_SubOut;
    public tk2dUIItem m_Btn_ForgeOut;
    public tk2dUIItem m_Mask;

    public override void BringIn()
    {
        base.BringIn();
        UIManager.instance.BringIn_PreUI();


        // Button handlers are attached only on the first bring-in, so reopening the window does
        // not stack duplicate handlers.
        if (false == m_bInit)
        {
            m_Btn_MainSubMenu.OnClick += set_SubWindow;
            m_Btn_ForgeBtn.OnClick += setForgeWindow;
            m_Btn_Combine.OnClick += Combine;
            m_Btn_Back.OnClick += BackBtn;
            m_Btn_Out.OnClick += OutEvent;
            m_Btn_SubOut.OnClick += set_SubWindow;
            m_Btn_ForgeOut.OnClick += setForgeWindow;
            m_Mask.OnClick += OutEvent;

            m_bInit = true;

            m_MainWindow.SetActive(true);
            m_SubWindow.SetActive(true);
            m_Sub_Combine.SetActive(false);
            m_Sub_Navigation.SetActive(false);

            // Both side panels start hidden and shrunk at the centre, ready for the slide-out
            // animation in setForgeWindow and set_SubWindow.
            setHideSubInfoWindow(m_forgeObj);
            setHideSubInfoWindow(m_SubWindow);

            set_EquipData();
            set_MainWindow();

            TutoManager.instance.BtnAdd((int)Define.TUTO_BTN.EQUIP_CHANGE_SUB_WINDOW, m_Btn_MainSubMenu.gameObject);
            TutoManager.instance.BtnAdd((int)Define.TUTO_BTN.EQUIP_COMBINE, m_Btn_Combine.gameObject);
            TutoManager.instance.BtnAdd((int)Define.TUTO_BTN.FORGE, m_Btn_ForgeBtn.gameObject);
        }
        else
        {
            // On later bring-ins the main icon already exists, so only its reinforce marker is
            // refreshed before the text is rebuilt.
            m_aEquipIcon[0].set_ReinforceIcon(true);
            set_MainWindow();
        }

        AnimateScale.Do(m_Window, EZAnimation.ANIM_MODE.FromTo, DefineClass.g0_1Vector, Vector3.one, EZAnimation.spring, 0.3f, 0f, null, null);
    }

    public override bool Check_BackKeyEvent()
    {
        // The back key is refused while the combine effect is playing.
        return !m_bShowEffect;
    }

    public override void refreshValue()
    {
        base.refreshValue();

        // A different equipment was selected, so every icon is destroyed, the path is reset, and
        // an open sub window snaps shut before the new data is shown.
        if (m_EquipData != GameData.SelectedEquip)
        {
            releaseEuipCombieAsset();
            m_nListIndex = 0;
            if (m_bToggle)
            {
                m_bToggle = false;
                setHideSubInfoWindow(m_SubWindow);
                // Position is set directly rather than animated, because the sub window has just
                // been hidden without a slide.
                m_MainWindow.transform.localPosition = WindowCenPos;
            }
            set_EquipData();
            set_MainWindow();
        }
        else
        {
            // Same equipment, so the main icon is kept and only its marker and the texts are
            // refreshed.
            m_aEquipIcon[0].set_ReinforceIcon(true);
            set_MainWindow();
        }
    }

    public override void backPopUp()
    {
        base.backPopUp();
        releaseEuipCombieAsset();
        m_pForgeWindow.Release();
    }

    /// <summary>
    /// Releases and destroys all three icon lists, including the main icon in slot 0, so the next
    /// set_MainWindow rebuilds that icon.
    /// </summary>
    private void releaseEuipCombieAsset()
    {
        for (int i = 0; i < m_aEquipIcon.Count; i++)
        {
            m_aEquipIcon[i].Release();
            GameObject.Destroy(m_aEquipIcon[i].gameObject);
        }

        for (int i = 0; i < m_aListItem.Count; i++)
        {
            m_aListItem[i].Release();
            GameObject.Destroy(m_aListItem[i].gameObject);
        }

        for (int i = 0; i < m_aCombineListItem.Count; i++)
        {
            m_aCombineListItem[i].Release();
            GameObject.Destroy(m_aCombineListItem[i].gameObject);
        }

        m_aEquipIcon.Clear();
        m_aListItem.Clear();
        m_aCombineListItem.Clear();
    }
    /// <summary>
    /// Saves the selected equipment's table ID followed by the material IDs on the path. Path item
    /// 0 is skipped because Load_UI rebuilds it from nextTableID; items from index 1 on are read as
    /// material data.
    /// </summary>
    public override void Save_UI()
    {
        List<int> indexList = new List<int>();
        indexList.Add(GameData.SelectedEquip.tableID);

        for (int i = 1; i < m_aListItem.Count; i++)
        {
            indexList.Add(m_aListItem[i].EquipMatData.tableID);
        }
        m_SaveFormData = new UISaveForm(m_uiInfoType, -1, SortType.Max, null, indexList, m_NavigationList.localPosition, null);
        GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
    }

    /// <summary>
    /// Restores state saved by Save_UI. It first re-selects the unit's equipment whose tableID
    /// matches the first saved ID, and keeps the current selection if none matches.
    /// </summary>
    public override void Load_UI()
    {
        for (int i = 0; i < GameData.SelectedUnit.equipmentArr.Length; i++)
        {
            if (m_SaveFormData.IndexList[0] == GameData.SelectedUnit.equipmentArr[i].tableID)
            {
                GameData.SelectedEquip = GameData.SelectedUnit.equipmentArr[i];
                break;
            }
        }
        set_EquipData();
        set_MainWindow();

        // Both toggles are cleared first so that the set_SubWindow call below flips m_bToggle to
        // true and opens the sub window with a fresh root icon.
        m_bToggle = false;
        m_bForgeToggle = false;

        setHideSubInfoWindow(m_forgeObj);
        set_SubWindow();

        // Re-pushes each saved material onto the path in order. make_ListItem still caps the path
        // at five items.
        for (int i = 1; i < m_SaveFormData.IndexList.Count; i++)
        {
            make_ListItem(TableDataManager.instance.get_EquipmentMatTableData(m_SaveFormData.IndexList[i]));
        }
        m_NavigationList.localPosition = m_SaveFormData.ScrollPos;
    }

    private void set_EquipData()
    {
        m_EquipData = GameData.SelectedEquip;
        m_NextEquipData = null;
        if (0 != m_EquipData.table.nextTableID)
        {
            m_NextEquipData = TableDataManager.instance.get_EquipmentTableData(m_EquipData.table.nextTableID);
        }
    }

    /// <summary>
    /// True when the unit's level is at least the next grade's needLevel; m_NextEquipData must be
    /// non-null.
    /// </summary>
    private bool check_Lv()
    {
        return (m_NextEquipData.needLevel > GameData.SelectedUnit.level) ? false : true;
    }

    private void set_MainWindow()
    {
        make_MainEquipIcon();

        // The upgrade suffix is empty when equipUpgradeNum is 0; otherwise it is formatted and
        // appended to the name.
        string strNum = ((int)m_EquipData.equipUpgradeNum).Equals(0) ? string.Empty : string.Format(TextData.StatInfoText[(int)StatInfo.UPPER_VALUE], m_EquipData.equipUpgradeNum);
        m_EquipNameText.text = string.Format(TextData.StatInfoText[(int)StatInfo.UPPER], m_EquipData.table.name, strNum);

        int Opt_Ref_Num = 0;
        // All option slots are cleared first, because the loop below fills only as many slots as
        // there are non-empty options.
        for (int i = 0; i < m_aOptionName.Length; i++)
        {
            m_aOptionName[i].text = string.Empty;
            m_aOptionValue[i].text = string.Empty;
        }
        // Options with type NONE or value 0 are skipped and the rest are packed to the front; for
        // options [ATK 10, NONE, HP 50], slots 0 and 1 receive ATK and HP.
        for (int i = 0, Max = m_EquipData.get_OptionLength(); i < Max; i++)
        {
            if (StatType.NONE != m_EquipData.get_OptionStatType(i) && 0f != m_EquipData.get_OptionNum(i))
            {
                m_aOptionName[Opt_Ref_Num].text = TextData.StatTypeText[(int)m_EquipData.get_OptionStatType(i)];
                // A non-zero refinement bonus is shown in green after the base value; a zero bonus
                // adds nothing.
                string refStr = (0f == m_EquipData.get_RefOptionNum(i)) ? string.Empty : TextData.Green(string.Format(TextData.StatInfoText[(int)StatInfo.PLUS_VALUE], m_EquipData.get_RefOptionNum(i)));
                

                m_aOptionValue[Opt_Ref_Num].text = string.Format(TextData.StatInfoText[(int)StatInfo.NORMAL_VALUE], 
                    m_EquipData.get_OptionNum(i), refStr);

                Opt_Ref_Num++;
            }
        }

        // Evolution is offered only when a next grade exists and the grade is below
        // MAX_EQUIP_UPGRADE_NUM.
        if (0 != m_EquipData.table.nextTableID && (int)m_EquipData.table.grade < DefineClass.MAX_EQUIP_UPGRADE_NUM)
        {
            m_Btn_MainSubMenu.gameObject.SetActive(true);
        }
        else
        {
            m_Btn_MainSubMenu.gameObject.SetActive(false);
        }

        m_Btn_ForgeBtn.gameObject.SetActive(m_EquipData.table.grade != EquipmentGrade.Normal);

        // The forge button is shown only above Normal grade. When it is shown, the sub-menu button
        // moves to x -80 to share the row; otherwise it is centred at 0.
        SubMenuBtnPos.x = (m_EquipData.table.grade != EquipmentGrade.Normal) ? -80 : 0;
        m_Btn_MainSubMenu.transform.localPosition = SubMenuBtnPos;
    }

    /// <summary>
    /// Builds the main icon once; slot 0 of m_aEquipIcon being filled means it already exists.
    /// </summary>
    private void make_MainEquipIcon()
    {
        if (0 < m_aEquipIcon.Count)
            return;

        GameObject sampleObj = Instantiate(m_Equipment_Prefab) as GameObject;
        Transform tr = sampleObj.transform;
        tr.parent = m_EquipIconTr;
        tr.localScale = Vector3.one;
        tr.localPosition = new Vector3(0, 0, -20);

        Equipment_IconObj data = sampleObj.GetComponent<Equipment_IconObj>();
        data.set_EquipData(this.m_EquipData, 0, 0.95f, null, false, true);
        data.enabled = false;

        m_aEquipIcon.Add(data);
    }
    #region sub 창 

    /// <summary>
    /// Callback of the large combine-target icon: shows or hides a box listing the next grade's
    /// name and its non-empty options.
    /// </summary>
    private void touch_NextEquipIcon(bool _isOn)
    {
        m_OptionBox.gameObject.SetActive(_isOn);

        if (_isOn)
        {
            m_NextEquipName.text = TextData.UI_Orange(m_NextEquipData.name);
            m_NextEquipOption.text = string.Empty;

            for (int i = 0; i < m_NextEquipData.aOption.Length; i++)
            {
                if (StatType.NONE != m_NextEquipData.aOption[i].statType && (0f != m_NextEquipData.aOption[i].statNum))
                {
                    m_NextEquipOption.text += (string.Format(TextData.StatInfoText[(int)StatInfo.UPPER], TextData.StatTypeText[(int)m_NextEquipData.aOption[i].statType], m_NextEquipData.aOption[i].statNum) + "\n");
                }
            }
            // The box is 200 wide, and its height follows the option text height plus 45 for the
            // name and margins.
            m_OptionBox.dimensions = new Vector2(200f, m_NextEquipOption.GetHeightSize() + 45);
        }
    }

    #endregion

    /// <summary>
    /// Toggles the forge panel. It always hides the evolution sub window first, so the two panels
    /// never overlap.
    /// </summary>
    private void setForgeWindow()
    {
        if (m_bShowEffect)
            return;

        setHideSubInfoWindow(m_SubWindow);

        m_bToggle = false;

        m_bForgeToggle = !m_bForgeToggle;

        if (m_bForgeToggle)
        {
            m_forgeObj.SetActive(true);
            // Full scale is applied before InitForge, then the close scale is reapplied so the
            // animation grows the panel from it.
            m_forgeObj.transform.localScale = Vector3.one;
            m_pForgeWindow.InitForge();

            
            m_forgeObj.transform.localScale = m_subInfoCloseScale;
            TransAni.position(m_MainWindow).set(WindowLeftPos, 0.2f);
            TransAni.position(m_forgeObj).set(WindowRightPos, 0.2f);
            TransAni.Scale(m_forgeObj).set(Vector3.one, 0.2f);
        }
        else
        {
            // On close, the main window slides back to centre and the forge panel shrinks back to
            // the middle.
            TransAni.position(m_MainWindow).set(WindowCenPos, 0.2f);
            TransAni.position(m_forgeObj).set(Vector3.zero, 0.2f);
            TransAni.Scale(m_forgeObj).set(m_subInfoCloseScale, 0.2f);
            m_pForgeWindow.close_Forge();
        }
    }

    /// <summary>
    /// 서브 메뉴 숨기기
    /// </summary>
    private void setHideSubInfoWindow(GameObject _obj)
    {
        _obj.transform.localPosition = Vector3.zero;
        _obj.transform.localScale = m_subInfoCloseScale;
        _obj.SetActive(false);
    }
    /// <summary>
    /// Toggles the evolution sub window. When the equipment has no next grade, it shows a notice
    /// and changes nothing.
    /// </summary>
    private void set_SubWindow()
    {
        if (m_bShowEffect)
            return;

        if (0 == m_EquipData.table.nextTableID)
        {
            PopUpManager.instance.addTimePopDialog(string.Format(TextData.UnitUIText[(int)UnitUIInfo.NOT_EVOLUTION_SUB],
                TextData.UnitUIText[(int)UnitUIInfo.EVOLUTION],TextData.UnitUIText[(int)UnitUIInfo.COMBINE]));
            return;
        }

        setHideSubInfoWindow(m_forgeObj);
        m_bForgeToggle = false;

        m_bToggle = !m_bToggle;

        if (m_bToggle)
        {
            m_SubWindow.SetActive(true);
            TransAni.position(m_MainWindow).set(WindowLeftPos, 0.2f);
            TransAni.position(m_SubWindow).set(WindowRightPos, 0.2f);
            TransAni.Scale(m_SubWindow).set(Vector3.one, 0.2f);

            // Below the required level, the combine button is replaced by a red alert naming the
            // needed level; Combine reuses this alert text.
            if (false == check_Lv())
            {
                m_AlertText.gameObject.SetActive(true);
                m_Btn_Combine.gameObject.SetActive(false);
                m_AlertText.text = TextData.UI_Red(string.Format(TextData.StatInfoText[(int)StatInfo.EVOLUTION], 
                    TextData.UnitUIText[(int)UnitUIInfo.LEVEL], m_NextEquipData.needLevel));
                
            }
            else
            {
                m_AlertText.gameObject.SetActive(false);
                m_Btn_Combine.gameObject.SetActive(true);
            }

            // Each opening restarts the path from the next-grade equipment.
            m_nListIndex = 0;
            set_ListItem();
        }
        else
        {
            TransAni.position(m_MainWindow).set(WindowCenPos, 0.2f);
            TransAni.position(m_SubWindow).set(Vector3.zero, 0.2f);
            TransAni.Scale(m_SubWindow).set(m_subInfoCloseScale, 0.2f);

			// Closing destroys the whole path and both lower panels, but keeps the main icon.
			clear_AllList();
        }
    }

    private void set_ListItem()
    {
        make_ListItem(null);
    }

	/// <summary>
	/// Pushes an icon onto the breadcrumb path and makes it current. A null argument means the
	/// root, built from the next-grade equipment table. This method is also passed as the callback
	/// of each recipe material icon.
	/// </summary>
	private void make_ListItem(EquipmentMatTableData _data)
	{
		// The path holds at most five icons; extra pushes are ignored.
		if (5 <= m_nListIndex)	return;

		GameObject sampleObj = Instantiate(m_Equipment_Prefab) as GameObject;
        Transform tr = sampleObj.transform;
        tr.parent = m_List;
        tr.localScale = Vector3.one;
        tr.localPosition = get_Position();

		Equipment_IconObj data = sampleObj.GetComponent<Equipment_IconObj>();
		if (_data == null)
		{
            // Each path icon gets its index and delete_ListItem, so selecting it later truncates
            // the path back to that index.
            data.set_EquipData(TableDataManager.instance.get_EquipmentTableData(m_EquipData.table.nextTableID),
                m_nListIndex, 0.7f, delete_ListItem);
		}
		else
		{
            data.set_EquipData(_data, m_nListIndex, 0.7f, delete_ListItem);
		}

		m_aListItem.Add(data);

		m_nListIndex++;

		m_CurrentEquipData = data;

		check_Type();
	}

	/// <summary>
	/// Uses the current m_nListIndex, so after a push it returns the slot that the next icon would
	/// take.
	/// </summary>
	private Vector3 get_Position()
	{
		float poisionX = START_X + (m_nListIndex * TERM_X);

		return new Vector3(poisionX, 0f, -20f);
	}

	/// <summary>
	/// Truncates the path to end at _idx and makes that icon current. For example, with 4 icons and
	/// _idx 1, icons 3 and 2 are destroyed and m_nListIndex becomes 2.
	/// </summary>
	private void delete_ListItem(Equipment_IconObj _data, int _idx)
	{
		m_CurrentEquipData = _data;

		// Walks from the end backwards, so removing entries does not shift the indices still to be
		// visited.
		for (int i = m_aListItem.Count - 1; i > _idx; i--)
		{
			m_aListItem[i].Release();
			GameObject.Destroy(m_aListItem[i].gameObject);
			m_aListItem.Remove(m_aListItem[i]);
		}

		m_nListIndex = _idx + 1;
		check_Type();
	}

	private void check_Type()
	{	
		// The focus is placed one TERM_X step before the next free slot, which is the last path
		// icon. With one icon, get_Position gives x -61, and the focus lands at -145.5, next to
		// the icon at -146.
		m_Focus.transform.localPosition = new Vector3(get_Position().x - 84.5f, -8, -1f);

		clear_SubList();

		// A material that cannot be made shows where it drops; equipment, or a material that can
		// be made, shows its recipe.
		if (m_CurrentEquipData.IsMat && !m_CurrentEquipData.EquipMatData.bMake)
		{
			set_NavigationWindow();
		}
		else
		{
			set_CombineWindow();
		}
	}

    private void set_CombineWindow()
	{
		m_Sub_Combine.SetActive(true);
		m_Sub_Navigation.SetActive(false);

        // All recipe backgrounds start hidden; only the slots used below are switched on.
        for (int i = 0; i < m_aComEquipBack.Length; i++)
        {
            m_aComEquipBack[i].SetActive(false);
        }

		// Adds the large target icon to m_aEquipIcon after slot 0, so the next clear_SubList
		// removes it.
		make_SubEquipIcon();

        Com_Pos_Cnt = 0;

        // An equipment target uses the combine sprite, its upgrade cost, and its aUpgradeMat
        // entries; a material target (else branch) uses the building sprite and its own matID and
        // matCount arrays.
        if (m_CurrentEquipData.EquipTableData != null)
        {
            EquipmentTableData data = m_CurrentEquipData.EquipTableData;

            m_Sp_Combine.SetSprite(TextData.getSpriteName(TextData.ButtonText, (int)ButtonTextureIndex.COMBINE));
            m_ComPrice.text = data.get_UpgradeCost().ToString();

            List<List<int>> matList = new List<List<int>>();

            // Entries with matID 0 are empty recipe slots and are dropped; each kept entry is
            // stored as [material ID, required count].
            for (int i = 0; i < data.aUpgradeMat.Length; i++)
            {
                if (data.aUpgradeMat[i].matID != 0)
                {
                    List<int> sub = new List<int>();
                    sub.Add(data.aUpgradeMat[i].matID);
                    sub.Add(data.aUpgradeMat[i].matCount);
                    matList.Add(sub);
                }
            }

            for (int i = 0; i < matList.Count; i++)
            {
                // Spreads materials over the three slots: one material goes to centre slot 1, two
                // go to slots 0 and 2 (i * 2), three go to slots 0, 1, 2.
                switch (matList.Count)
                {
                    case 1:
                        Com_Pos_Cnt = 1;
                        break;
                    case 2:
                        Com_Pos_Cnt = i * matList.Count;
                        break;
                    case 3:
                        Com_Pos_Cnt = i;
                        break;
                }

                // make_CombineItem reads Com_Pos_Cnt for its position, so the slot must be chosen
                // before this call.
                make_CombineItem(TableDataManager.instance.get_EquipmentMatTableData(matList[i][0]));

                m_aComEquipBack[Com_Pos_Cnt].SetActive(true);

                string strNum = null;
                // The owned count turns red when it is below the required count; the label shows
                // owned against required.
                if (UserMain.instance.get_EquipmentMatCount(matList[i][0]) >= matList[i][1])
                {
                    strNum = UserMain.instance.get_EquipmentMatCount(matList[i][0]).ToString();
                }else
                {
                    strNum = TextData.UI_Red(UserMain.instance.get_EquipmentMatCount(matList[i][0]).ToString());
                }

                m_aUnderItem[Com_Pos_Cnt].text = string.Format(TextData.StatInfoText[(int)StatInfo.COMBINE_NUM],
                    strNum, matList[i][1]);
            }
        }
        else
        {
            m_Sp_Combine.SetSprite(TextData.getSpriteName(TextData.ButtonText, (int)ButtonTextureIndex.BUILDING));
            m_ComPrice.text = m_CurrentEquipData.EquipMatData.get_UpgradeCost().ToString();

            List<List<int>> matList = new List<List<int>>();

            for (int i = 0; i < m_CurrentEquipData.EquipMatData.matID.Length; i++)
            {
                if (m_CurrentEquipData.EquipMatData.matID[i] != 0)
                {
                    List<int> sub = new List<int>();
                    sub.Add(m_CurrentEquipData.EquipMatData.matID[i]);
                    sub.Add(m_CurrentEquipData.EquipMatData.matCount[i]);
                    matList.Add(sub);
                }
            }

            for (int i = 0; i < matList.Count; i++)
            {
                switch (matList.Count)
                {
                    case 1:
                        Com_Pos_Cnt = 1;
                        break;
                    case 2:
                        Com_Pos_Cnt = i * matList.Count;
                        break;
                    case 3:
                        Com_Pos_Cnt = i;
                        break;
                }

                // Same slot mapping and count labels as the equipment branch, built from the
                // material's own recipe.
                EquipmentMatTableData mat = TableDataManager.instance.get_EquipmentMatTableData(matList[i][0]);

                make_CombineItem(mat);

                m_aComEquipBack[Com_Pos_Cnt].SetActive(true);

                string strNum = null;
                if (UserMain.instance.get_EquipmentMatCount(matList[i][0]) >= matList[i][1])
                {
                    strNum = UserMain.instance.get_EquipmentMatCount(matList[i][0]).ToString();
                }
                else
                {
                    strNum = TextData.UI_Red(UserMain.instance.get_EquipmentMatCount(matList[i][0]).ToString());
                }

                m_aUnderItem[Com_Pos_Cnt].text = string.Format(TextData.StatInfoText[(int)StatInfo.COMBINE_NUM],
                    strNum, matList[i][1]);
            }
        }
	}

	/// <summary>
	/// The large icon shows the current equipment table data with touch_NextEquipIcon as its
	/// callback.
	/// </summary>
	void make_SubEquipIcon()
	{
		GameObject sampleObj = Instantiate(m_Equipment_Prefab) as GameObject;
        Transform tr = sampleObj.transform;
        tr.parent = m_ComEquipIconTr;
        tr.localScale = Vector3.one;
        tr.localPosition = new Vector3(0, 0, -20);

		Equipment_IconObj data = sampleObj.GetComponent<Equipment_IconObj>();
        data.set_EquipData(m_CurrentEquipData.EquipTableData, 0, 1.05f, touch_NextEquipIcon, true, false);
		data.enabled = false;

		m_aEquipIcon.Add(data);
	}

	/// <summary>
	/// Places a recipe material at the slot in Com_Pos_Cnt and passes make_ListItem as its
	/// callback.
	/// </summary>
	private void make_CombineItem(EquipmentMatTableData _data)
	{
		GameObject Obj = Instantiate(m_Equipment_Prefab) as GameObject;
		Transform tr = Obj.transform;
		tr.parent = m_CombineList;
		tr.localScale = Vector3.one;
        tr.localPosition = Com_Position[Com_Pos_Cnt];

		Equipment_IconObj data = Obj.GetComponent<Equipment_IconObj>();
        data.set_EquipData(_data, Com_Pos_Cnt, 0.8f, make_ListItem);

		m_aCombineListItem.Add(data);
	}

	/// <summary>
	/// Only an equipment target can be combined; for a material target the button does nothing.
	/// </summary>
	private void Combine()
	{
		if (m_bShowEffect)	return;

		if (m_CurrentEquipData.EquipTableData != null)
		{
			// When the next grade cannot be combined here, check_MakeEvolutionEquipment is called;
			// if it returns true, nothing more happens, otherwise a notice is shown.
			if (!m_NextEquipData.check_MakeNoCombine())
			{
				if (UserMain.instance.check_MakeEvolutionEquipment(m_NextEquipData.tableID))
				{
					return;
				}
				PopUpManager.instance.addTimePopDialog(string.Format(TextData.UnitUIText[(int)UnitUIInfo.NOT_EVOLUTION_MAIN],TextData.UnitUIText[(int)UnitUIInfo.EVOLUTION_EQUIP]));
				return;
			}

			if (!check_Lv())
			{
				PopUpManager.instance.addTimePopDialog(m_AlertText.text);
				return;
			}

            // The gold check is skipped during the tutorial. The request sends the unit's table ID
            // and the equipment type value plus one, and the reply goes to
            // receive_EquipmentUpgrade.
            if (TutoManager.instance.IsPlay || UserMain.instance.checkPlayerPoint(MoneyType.Gold, m_CurrentEquipData.EquipTableData.get_UpgradeCost()))
            {
                NetManager.instance.Send_EquipMentUpgrade(GameData.SelectedUnit.unitTableID, (int)m_EquipData.table.equipmentType + 1, receive_EquipmentUpgrade);
            }
		}
	}

    /// <summary>
    /// Applies the upgrade reply: material counts, gold, and extra items. It then starts the
    /// combine effect.
    /// </summary>
    void receive_EquipmentUpgrade(Dictionary<string, object> _pData)
    {
        List<object> list = JsonDecode.toList(JsonKey.UpMtrLst, _pData);
        Dictionary<string, object> dic = null;

        for (int i = 0; i < list.Count; i++)
        {
            dic = (Dictionary<string, object>)list[i];

            int idx = JsonDecode.toInt(JsonKey.UpMtrIdx, dic);

            // Entries with an index of 0 or below are skipped.
            if (0 < idx)
            {
                int cnt = JsonDecode.toInt(JsonKey.UpMtrCnt, dic);
                UserMain.instance.updateSeverPoint(MoneyType.UpMtr, idx, cnt);
            }
        }

        long gold = JsonDecode.toLong(JsonKey.Gold,_pData);
        UserMain.instance.updateSeverPoint(MoneyType.Gold, gold);

        // Upgrade values on the current equipment are reset to 0; the table change is applied
        // later in UpgradeSuccessPopResult.
        m_EquipData.set_UpgradeEquipment(0, 0);

        List<GetItemData> itemList = new List<GetItemData>();
        foreach (KeyValuePair<string, object> kv in JsonDecode.toDic(JsonKey.EtcItLst, _pData))
        {
            int id = System.Convert.ToInt32(kv.Key);
            int cnt = System.Convert.ToInt32(kv.Value);
            // The reply holds new totals, so the gain is computed before the total is stored; for
            // a reply of 7 with 5 owned, the reward shows 2.
            int owned = cnt - UserMain.instance.get_EtcItemCount(id);

            UserMain.instance.updateSeverPoint(MoneyType.EtcIt, id, cnt);
            GetItemData itemData = new GetItemData(MoneyType.EtcIt, id, owned, -1);
            itemList.Add(itemData);
        }

        m_bRewardPop = false;

        // No reward pop-up is queued during the tutorial.
        if ((0 < itemList.Count) && !TutoManager.instance.IsPlay)
        {
            m_bRewardPop = true;

            PopUpManager.instance.rewardItemList = itemList;
        }

        

        CombineEffect();
        UIManager.instance.BotUiCont.check_UnitAlarm();

    }

    /// <summary>
    /// True from the start of the combine effect until its punch animation ends; every button
    /// handler and Check_BackKeyEvent return early while it is set.
    /// </summary>
    bool m_bShowEffect = false;

    void CombineEffect()
    {
        m_bShowEffect = true;

        SoundManager.instance.playFxSound(SoundIndex.Hero_upgrade);

        Vector3 efePos = new Vector3(0, 53f, -9);

        // Each recipe icon is cloned 10 units nearer the camera and animated with efePos over 1.2
        // s. Each clone is destroyed after 1.5 s, leaving the originals in place.
        for (int i = 0; i < m_aCombineListItem.Count; i++)
        {
            GameObject obj = Instantiate(m_aCombineListItem[i].gameObject) as GameObject;
            obj.transform.parent = m_CombineList;
            obj.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
           
            obj.transform.localPosition = new Vector3(m_aCombineListItem[i].transform.localPosition.x,
                m_aCombineListItem[i].transform.localPosition.y,m_aCombineListItem[i].transform.localPosition.z-10);

            AnimatePosition.Do(obj, EZAnimation.ANIM_MODE.FromTo, efePos, EZAnimation.spring, 1.2f, 0f, null, null);

			Destroy(obj, 1.5f);
		}

        
		// The punch on the target icon drives the rest: its start spawns the one-shot effect, and
		// its end clears m_bShowEffect and opens the success pop-up.
		PunchScale.Do(m_ComEquipIconTr.gameObject, new Vector3(0.2f, 0.2f, 0f), 0.5f, 0.5f, StartOneShotEffectDed, EndOneShotEffectDed);
	}

	void StartOneShotEffectDed(EZAnimation _anim)
	{
        EffectManager.instance.addUIOneShotEffect("mix_00", m_ComEquipIconTr, new Vector3(0, 0, -50));
	}

	void EndOneShotEffectDed(EZAnimation _anim)
	{
        m_bShowEffect = false;

        PopUpManager.instance.addPopDialog(PopUpUI.UpgradeSuccessPop, new PopupData("UpgradeSuccess", UpgradeSuccessPopResult));

		// During a delay-type tutorial step, a 0.7 s delay is set before the tutorial continues.
		if (TutoManager.instance.IsPlay && TutoManager.instance.TutoNowData != null 
		    && TutoManager.instance.TutoNowData.kind == TutoKind.TUTO_DELAY)
		{
			TutoManager.instance.DelayTimer = 0.7f;
		}
	}

    /// <summary>
    /// Only OK applies the result. It queues the reward pop-up if needed, moves the unit's
    /// equipment to the next table ID, and leaves the window.
    /// </summary>
    void UpgradeSuccessPopResult(PopResult result, object param)
    {
        if (PopResult.OK == result)
        {
            if (m_bRewardPop)
            {
                PopUpManager.instance.addPopDialog(PopUpUI.RewardPopUp, new PopupData(TextData.PopUpText[(int)PopText.GIVE_REWARD]));
            }

            GameData.SelectedUnit.setUpgradeEquipment(m_EquipData.idx, GameData.SelectedEquip.table.nextTableID);

            OutEvent();
            TutoManager.instance.Set_EquiRefTutoStartCheck();
        }
    }

	#region 네비게이션  창

	/// <summary>
	/// One row is made per drop stage. When the material has no stages, a single equipment-dungeon
	/// row is shown instead.
	/// </summary>
	private void set_NavigationWindow()
	{
		m_Sub_Combine.SetActive(false);
		m_Sub_Navigation.SetActive(true);

		for (int i = 0; i < m_CurrentEquipData.EquipMatData.dropStageList.Count; i++)
		{
			make_Navigation(i);
		}

		if (0 >= m_aNavigationListItem.Count)	make_NavigationEquipDungeon();

		// Content length is 60 per row, so three rows make 180.
		m_NaviScroll.ContentLength = TERM_Y * m_aNavigationListItem.Count;
	}

	private void make_NavigationEquipDungeon()
	{
		int idx = 0;

		GameObject Obj = Instantiate(m_Navigation_Prefab) as GameObject;
		Transform tr = Obj.transform;
		tr.parent = m_NavigationList;
		tr.localScale = Vector3.one;
		tr.localPosition = get_NaviPos(idx);

		Navigation_Obj data = Obj.GetComponent<Navigation_Obj>();
		data.set_DungeonData(DungeonType.Equip);
		data.set_Back(idx);

		m_aNavigationListItem.Add(data);
	}

	private void make_Navigation(int _idx)
	{
		GameObject Obj = Instantiate(m_Navigation_Prefab) as GameObject;
		Transform tr = Obj.transform;
		tr.parent = m_NavigationList;
		tr.localScale = Vector3.one;
		tr.localPosition = get_NaviPos(_idx);

		Navigation_Obj data = Obj.GetComponent<Navigation_Obj>();
		data.set_StageData(m_CurrentEquipData.EquipMatData.dropStageList[_idx]);
		data.set_Back(_idx);

		m_aNavigationListItem.Add(data);
	}

	/// <summary>
	/// Row 0 is at y 46 and each later row is 60 lower, so row 2 is at -74.
	/// </summary>
	private Vector3 get_NaviPos(int _idx)
	{
		float y = START_Y - (TERM_Y * _idx);
		return new Vector3(0, y, -10);
	}

    #endregion

	/// <summary>
	/// Steps back one icon on the path. For example, with m_nListIndex 3, it truncates to index 1;
	/// with one icon left, it closes the sub window instead.
	/// </summary>
	private void BackBtn()
	{
		if (m_bShowEffect)	return;

		if (1 < m_nListIndex)
		{
			delete_ListItem(m_aListItem[m_nListIndex - 2], m_nListIndex - 2);
		}
		else
		{
			set_SubWindow();
		}
	}

	/// <summary>
	/// Destroys the whole path, then the lower panels.
	/// </summary>
	private void clear_AllList()
	{
		for (int i = m_aListItem.Count - 1; i >= 0; i--)
		{
			m_aListItem[i].Release();
			GameObject.Destroy(m_aListItem[i].gameObject);
		}
		m_aListItem.Clear();

		clear_SubList();
	}

	private void clear_SubList()
	{
		// Stops above index 0, so the main window's icon survives.
		for (int i = m_aEquipIcon.Count - 1; i > 0; i--)
		{
			m_aEquipIcon[i].Release();
			GameObject.Destroy(m_aEquipIcon[i].gameObject);
			m_aEquipIcon.Remove(m_aEquipIcon[i]);
		}

		for (int i = m_aCombineListItem.Count - 1; i >= 0; i--)
		{
			m_aCombineListItem[i].Release();
			GameObject.Destroy(m_aCombineListItem[i].gameObject);
		}
		m_aCombineListItem.Clear();

		for (int i = m_aNavigationListItem.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(m_aNavigationListItem[i].gameObject);
        }
        m_aNavigationListItem.Clear();
    }

    /// <summary>
    /// Closes this window by releasing the current UI and bringing in the previous one; blocked
    /// while the effect plays.
    /// </summary>
    private void OutEvent()
    {
        if (m_bShowEffect)	return;

		m_SubBackEffectObj.SetActive(false);
        UIManager.instance.release_UI();
        UIManager.instance.BringIn_UI();
    }

}
