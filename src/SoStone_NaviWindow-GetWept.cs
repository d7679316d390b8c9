/*
 * Drives several tk2d UI panels: a party-combination list with up to three unit icons per row, a
 * popup that counts a power value toward its new number, a skin-option box sized to its text, a
 * unit detail window, and an alchemy item swap dialog. The unit window reads its subject from
 * GameData, either an owned unit in SelectedUnit or a bare table ID in SelectedUnsummonedUnit, and
 * set_UnitInfo rebuilds everything from it. The unit model and skill textures load through
 * AssetManager callbacks, and backPopUp releases them. Save_UI and Load_UI round-trip the table ID
 * and scroll position. The alchemy dialog needs SetData before its Change button is pressed,
 * because that button invokes the stored callback.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows one text row per entry in UserMain's party combination list, each with up to three unit
/// icons that are created on demand and reused across enables.
/// </summary>
public class PartyCombieInfo : MonoBehaviour
{
    public tk2dSlicedSprite	m_back;
    public TextMesh[]		m_info;
    public UnityEngine.Transform[] m_iconTrans;
    /// <summary>
    /// Loaded from Resources by the first makeUnitIcon call and kept until Release clears it.
    /// </summary>
    private UnityEngine.Object		m_UnitIconPrefab;
    /// <summary>
    /// Releases every icon created so far and empties its slot, so the next OnEnable builds fresh
    /// icons; the prefab reference is dropped too and gets reloaded on the next use.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < m_pUnitIconObj.Length; i++)
        {
            if (m_pUnitIconObj[i] != null)
            {
                m_pUnitIconObj[i].Release();
            }
            m_pUnitIconObj[i] = null;
        }
        m_UnitIconPrefab=null;
    }
    void OnEnable()
    {
        gameObject.SetActive(UserMain.instance.partyCombieList.Count > 0);
        for (int i = 0; i < m_info.Length ; i++)
        {
            // Rows past the combination count are hidden; the else branch below handles their
            // icons.
            m_info[i].gameObject.SetActive( i< UserMain.instance.partyCombieList.Count);
            if (i < UserMain.instance.partyCombieList.Count)
            {
                pTable = TableDataManager.instance.get_PartyCombieData( UserMain.instance.partyCombieList[i]);
                m_info[i].text = pTable.getInfo();
                nMax = pTable.combieUnitNum;
                listPos = Vector3.zero;
                // Three-icon rows start at x 0, shorter rows start one ListWid in, so a two-icon
                // row places its icons at 120 and 240 instead of 0 and 120.
                listPos.x = (nMax == 3 ? 0 : ListWid);
                for (int j=0;j<3;j++)
                {
                    // Icons are stored flat with three slots per row, so row 2, column 1 maps to
                    // index 7.
                    nArrayIdx = i * 3+j;
                    if(m_pUnitIconObj[nArrayIdx]==null)
                    {
                        // New icons are parented to that row's transform, so the positions set
                        // below are relative to the row.
                        m_pUnitIconObj[nArrayIdx] = makeUnitIcon(m_iconTrans[i]);
                    }
                    // Slots beyond combieUnitNum stay allocated but hidden, so a later enable with
                    // more units can reuse them.
                    m_pUnitIconObj[nArrayIdx].gameObject.SetActive(j< nMax);
                    if(j<nMax)
                    {
                        m_pUnitIconObj[nArrayIdx].transform.localPosition = listPos;
                        // The upgrade level comes from the player's own data for that unit, not
                        // from the combination table.
                        m_pUnitIconObj[nArrayIdx].set_UnitIcon(pTable.aCombieUnit[j],UserMain.instance.get_UnitData(pTable.aCombieUnit[j]).upgradeNum);
                        listPos.x += ListWid;
                    }
                }
            }
            else
            {
                // Unused rows only hide icons that already exist; no icon is created for them.
                for (int j = 0; j < 3; j++)
                {
                    nArrayIdx = i * 3 + j;
                    if (m_pUnitIconObj[nArrayIdx] != null)
                    {
                        m_pUnitIconObj[nArrayIdx].gameObject.SetActive( false);
                    }
                }
            }
        }
        // The value goes into the vertical dimension of the background: 14 plus 50 per
        // combination, so three combinations give 164 against a fixed 446 width.
        float	fWidth = 14 + UserMain.instance.partyCombieList.Count * 50;
        m_back.dimensions = new Vector3(446,fWidth);
    }
    /// <summary>
    /// Setting localScale after reparenting makes the icon match its parent's scale rather than
    /// keep its original world size.
    /// </summary>
    private InGameUnitIcon makeUnitIcon(Transform _parent)
    {
        if (m_UnitIconPrefab == null)
        {
            m_UnitIconPrefab = Resources.Load("UI_RH/InGameUI/InGameUnitIcon");
        }
        GameObject Icon = (GameObject)Instantiate(m_UnitIconPrefab);
        Icon.transform.parent = _parent;
        Icon.transform.localScale = Vector3.one;
        return Icon.GetComponent<InGameUnitIcon>();
    }
    float ListWid = 120f;
    PartyCombieTableData pTable;
    /// <summary>
    /// Twelve slots, four rows of three icons, indexed by nArrayIdx.
    /// </summary>
    InGameUnitIcon[] m_pUnitIconObj = new InGameUnitIcon[3*4];
    int nArrayIdx;
    int nMax;
    Vector3	listPos;
    float startX;
}
/// <summary>
/// Shows a unit's power change; after set_PowerUpUI, Update animates the number from old toward new
/// over one second and hides the popup after three.
/// </summary>
public class PowerUpTimePop : MonoBehaviour
{
    /// <summary>
    /// {0} is the displayed power and {1} the difference; for a decrease the difference is already
    /// negative, so no sign is added.
    /// </summary>
    const string upText = "{0}<color=#00ff00>(+{1})</color>";
    const string downText = "{0}<color=#ff0000>({1})</color>";

    public TextLabel Txt_MonName;
    public TextLabel Txt_Power;
    public tk2dSprite Img_ArrowUpDown;

    bool showFlg;
    float ShowTimer;
    float oldPower;
    float newPower;

	public	void	set_PowerUpUI(int _monIdx, float _oldPower, float _newPower)
	{
        oldPower = _oldPower;
        newPower = _newPower;

        Txt_MonName.text = TableDataManager.instance.get_UnitTable(_monIdx).name;

        // Equal powers count as a decrease, so they get the red text and the flipped arrow.
        bool isUp = _newPower > _oldPower;
        float powerValue = _newPower - _oldPower;
        Txt_Power.text = string.Format(isUp ? upText : downText, _oldPower, powerValue);

        Img_ArrowUpDown.SetSprite(isUp ? "CommonIcon_22" : "CommonIcon_21");
        // The decrease case turns the arrow 180 degrees around z.
        Img_ArrowUpDown.transform.localEulerAngles = isUp ? Vector3.zero : new Vector3(0f, 0f, 180f);

        set_ative(true);
	}

    void Update()
    {
        if (showFlg == false)
            return;

        ShowTimer += Time.deltaTime;
        // Animation progress is capped at 1, so the value stops at the new power while the popup
        // stays up.
        float timer = ShowTimer > 1f ? 1f : ShowTimer;
        // Shown value is old power plus the floored share of the change: old 100, new 150, at 0.5
        // s gives 125. For old 100, new 90, at 0.25 s, -2.5 floors to -3 and shows 97.
        Txt_Power.text = string.Format(newPower > oldPower ? upText : downText, 
            oldPower + Mathf.Floor((newPower - oldPower) * timer), newPower - oldPower);

        // The popup holds the final value from 1 s to 3 s, then deactivates itself.
        if (ShowTimer > 3f)
            set_ative(false);
    }

    /// <summary>
    /// Both showing and hiding reset the timer, so a new set_PowerUpUI call restarts the count from
    /// the old value.
    /// </summary>
    void set_ative(bool _show)
    {
        showFlg = _show;
        ShowTimer = 0f;

        this.gameObject.SetActive(_show);
    }
}
/// <summary>
/// Shows the text for a skin's option and stretches its background to fit the number of text lines.
/// </summary>
public class SkinInfoObj : MonoBehaviour
{
    public tk2dSlicedSprite	m_BackImg;
    public TextLabel		m_InfoText;
    public float			m_fBackImgWid;
    /// <summary>
    /// MIN_HEI is the height for one line, and ADD_HEI is added for each further line.
    /// </summary>
    private float MIN_HEI = 40;
    private float ADD_HEI = 18;
    public void set_InfoText(int value, SkinOptionType _skinOptionType)
    {
        {
            m_BackImg.gameObject.SetActive(_skinOptionType != SkinOptionType.None);
            if (_skinOptionType == SkinOptionType.None)
            {
                return;
            }
            // Option enum values start one above the SkinText index, so option 1 reads entry 0;
            // None has already returned above.
            int idx = (int)_skinOptionType - 1;
            m_InfoText.text = TextData.FormatText(TextData.SkinText[idx], value);
            string[]	txtSplit = m_InfoText.text.Split(TextSize.charNewLine);
            // Three lines give 40 + 2 × 18 = 76 in height, with the width taken from
            // m_fBackImgWid.
            m_BackImg.dimensions = new Vector2(m_fBackImgWid, MIN_HEI + (txtSplit.Length - 1) * ADD_HEI);
        }
    }
}
/// <summary>
/// Unit detail window showing piece counts, name and upgrade badge, a draggable model preview, skin
/// paging, skill icons with a hold tooltip, and a scrolling list of rows naming the shops and
/// stages the unit comes from.
/// </summary>
public class SoStone_NaviWindow : UIBase
{
    public SkinInfoObj		m_SkinInfoObj;

    private UnitTableData		m_UnitTableData	= null;
    private int					m_nUnitPieceNum;
    private int					m_nAnyUnitPieceNum;
    private int					m_nNeedPieceNum;

    public tk2dUIItem			m_TouchBoard;
    public TextLabel			m_UnitName;
    public tk2dSprite			m_UnitPlusNum;
    public tk2dSprite			m_UnitNameBack;
    public tk2dSprite			m_UnitType;
    public TextLabel			haveSoStoneText;
    public TextLabel			haveAnySoStoneText;
    public TextLabel			nextSoStoneText;
    public TextMesh				haveSoStoneCnt;
    public TextMesh				haveAnySoStoneCnt;
    public TextMesh				nextSoStoneCnt;

    private GameObject			m_UnitObj;

    private string				m_UnitAssetName;
    public Transform			m_UnitModelTr;
    public tk2dUIItem			m_TouchArea;
    private const float			rotateSpeed	= 30.0f;
    private	Vector2				touchMovePos;
    /// <summary>
    /// Star count handed to m_InfoUIStarObj for owned units.
    /// </summary>
    private int					m_nEvolNum;
    public InfoUIStarObj		m_InfoUIStarObj;

    private	const	float		START_Y = 0.0f;
    /// <summary>
    /// Navigation rows step down 60 units each from START_Y.
    /// </summary>
    private	const	float		TERM_Y = -60.0f;
    private StageData[]			m_DropStage;
    public GameObject m_Navigation_Prefab;
    public List<Navigation_Obj> m_aList;
    public tk2dUIScrollableArea m_Scroll;
    public Transform m_NaviTr;

    private List<string>		m_SkillAssetName = new List<string>();
    public	tk2dUIItem[]		m_aSkillIcon;
    public tk2dUIItem[]			m_aSkillInfoIcon;
    public	tk2dSpriteFromTexture[]	m_aSkillTexture;
    public tk2dSlicedSprite		m_SkillTitle;
    public GameObject			m_SkillTitleArrow;
    public TextMesh				m_SkillTitleName;
    public	TextLabel			m_SkillTitleSub;
    public tk2dUIItem			m_Btn_Out;
    public GameObject			m_skinBtnObjs;
    public tk2dUIItem			m_Btn_Left;
    public	tk2dUIItem			m_Btn_Right;
    /// <summary>
    /// Filled on the unsummoned path of set_UnitInfo; the arrows, page dots and TouchArrow
    /// wrap-around read it.
    /// </summary>
    private List<UnitSkinTableData> m_skinList;
    public Transform			m_PageTrans;
    public GameObject			m_pPageObj;	
    /// <summary>
    /// Element 0 is m_pPageObj itself, and later elements are clones placed under m_PageTrans.
    /// </summary>
    private List<tk2dSprite>	m_pageSpriteList=new List<tk2dSprite>();
    private int					m_nStartSkinNum;
    /// <summary>
    /// Index of the shown skin; load_UnitAsset adds it to the asset ID to pick the model.
    /// </summary>
    private int					m_nSelectSkinNum;
    private 	Vector3			pagePos;
    private		int				m_nNormalFontSize = 25;
    private		int				m_nSmallFontSize = 20;
    /// <summary>
    /// Set in backPopUp so skill texture callbacks that arrive late are ignored; set_UnitInfo
    /// clears it before loading again.
    /// </summary>
    private		bool			m_bRelease;
	string						skinOn = "skin_3";
	string						skinOff = "skin_4";
    #region =================Move Shop======================================
    [Header("[Shop Move Btn]")]
    public tk2dUIItem BtnGoShop;

    void Awake()
    {
        BtnGoShop.OnClick += OnClick_GoShop;    // - 샵 완성됨에 따른 버튼 활성화 2018.03.15
    }
    #endregion
    /// <summary>
    /// Event handlers are attached only on the first BringIn, guarded by m_bInit, so reopening the
    /// window does not stack duplicate subscriptions.
    /// </summary>
    public override void BringIn()
    {
        base.BringIn();

        UIManager.instance.BringIn_PreUI();

        if (!m_bInit) {
            m_TouchArea.OnDown += touch_UnitDown;
            m_TouchArea.OnRelease += touch_UnitRelease;
            m_TouchBoard.OnClick += Touch_UnitBoard;
            m_Btn_Left.OnClickUIItem += TouchArrow;
            m_Btn_Right.OnClickUIItem += TouchArrow;

            for (int i = 0; i < m_aSkillIcon.Length; i++)
            {
                m_aSkillIcon[i].OnDownUIItem += touch_SkillDown;
                m_aSkillIcon[i].OnRelease += touch_SkillRelease;
                m_aSkillInfoIcon[i].OnClickUIItem += Touch_SkillInfo;
            }
            m_Btn_Out.OnClick	+= OutEvent;

            m_bInit = true;
        }
        haveSoStoneText.text = TextData.UnitUIText[40];
        haveAnySoStoneText.text = TextData.UnitUIText[43];
        // Label 42 is used when no owned unit is selected, otherwise label 41.
        nextSoStoneText.text = TextData.UnitUIText[GameData.SelectedUnit == null ? 42 : 41];
        set_UnitInfo();

    }
    private		bool		m_bPopup;
    /// <summary>
    /// Releases the model, skill textures and stars, then sets m_bRelease so pending skill loads
    /// skip creating sprites.
    /// </summary>
    public override void backPopUp()
    {
        base.backPopUp();

        release_UnitAsset();
        release_SkillAsset();
        m_InfoUIStarObj.Release();
        m_bRelease = true;
    }
    /// <summary>
    /// Saves the unit's table ID as the only index together with the navigation list position,
    /// which Load_UI reads back.
    /// </summary>
    public override void Save_UI()
    {
        List<int> IndexList = new List<int>();
        IndexList.Add(m_UnitTableData.tableID);

        m_SaveFormData = new UISaveForm(m_uiInfoType, -1, SortType.Max, null,
            IndexList, m_NaviTr.localPosition, null);
        GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
    }
    /// <summary>
    /// An owned unit is restored as SelectedUnit; otherwise the ID is restored as the unsummoned
    /// selection and SelectedUnit is cleared, so set_UnitInfo takes the matching branch.
    /// </summary>
    public override void Load_UI()
    {
        if (UserMain.instance.get_UnitData(m_SaveFormData.IndexList[0]) != null)
        {
            GameData.SelectedUnit = UserMain.instance.get_UnitData(m_SaveFormData.IndexList[0]);
        }
        else
        {
            GameData.SelectedUnit = null;
            GameData.SelectedUnsummonedUnit = m_SaveFormData.IndexList[0];
        }
        m_NaviTr.localPosition = m_SaveFormData.ScrollPos;
        set_UnitInfo();
    }
	private void	set_UnitInfo()
	{
        // Rows from the previous unit are destroyed before the list is rebuilt below.
        for (int i = 0; i < m_aList.Count; i++)
            Destroy(m_aList[i].gameObject);
        m_aList.Clear();

        int nUnitUpgradeNum = 0;
        int nUnitLv = 0;
        int nUnitEvl = 0;
        m_nAnyUnitPieceNum = (int)UserMain.instance.playerPoint(MoneyType.AnySoStn);

        // With neither selection set, the window stays with an empty navigation list and the rest
        // of the old display.
        if (GameData.SelectedUnit == null && GameData.SelectedUnsummonedUnit == 0)
            return;

        if (GameData.SelectedUnit != null) {
            m_UnitTableData = GameData.SelectedUnit.unitTableData;
            m_nUnitPieceNum = GameData.SelectedUnit.piece;
            // Pieces needed for the next evolution step, or 0 once the unit is at the maximum
            // evolution.
            m_nNeedPieceNum = GameData.SelectedUnit.evolutionNum < DefineClass.MAX_UNIT_EVOLUTION_NUM ? 
                TableDataManager.instance.get_UnitEvolutionTableData(GameData.SelectedUnit.evolutionNum + 1).needPieceNum
                : 0;
            // An evolution number of 0 is shown as 3 stars.
            m_nEvolNum = GameData.SelectedUnit.evolutionNum == 0 ? 3 : GameData.SelectedUnit.evolutionNum;
            nUnitLv = GameData.SelectedUnit.level;
            nUnitUpgradeNum = GameData.SelectedUnit.upgradeNum;
            m_nSelectSkinNum = GameData.SelectedUnit.useSkinNo;
        }
        else if (GameData.SelectedUnsummonedUnit!=0) {
            m_UnitTableData = TableDataManager.instance.get_UnitTable(GameData.SelectedUnsummonedUnit);
            m_nUnitPieceNum = UserMain.instance.get_UnitPiece(GameData.SelectedUnsummonedUnit);
            // An unowned unit shows the piece requirement of evolution step 1.
            m_nNeedPieceNum = TableDataManager.instance.get_UnitEvolutionTableData(1).needPieceNum;
            m_nEvolNum = 1;

            m_nSelectSkinNum = 0;

            // Teardown starts at 1 because element 0 is the template m_pPageObj, which is reused
            // rather than destroyed.
            for (int i = 1; i < m_pageSpriteList.Count; i++)
                Destroy(m_pageSpriteList[i].gameObject);
            m_pageSpriteList.Clear();

            m_skinList = m_UnitTableData.getSkinList();
            m_pPageObj.SetActive(m_skinList.Count>1);
            if(m_skinList.Count>1)
            {
                // Dots are 24 apart and centred on zero: three skins put them at -24, 0 and 24.
                pagePos.x = (m_skinList.Count-1)*-12;
                m_pPageObj.transform.localPosition = pagePos;
                m_pageSpriteList.Add(m_pPageObj.GetComponent<tk2dSprite>());
                for(int i=1;i<m_skinList.Count;i++)
                {
                    pagePos.x += 24;
                    GameObject obj = GameObject.Instantiate(m_pPageObj) as GameObject;
                    obj.transform.parent	= m_PageTrans;
                    obj.transform.localPosition=pagePos;
                    m_pageSpriteList.Add(obj.GetComponent<tk2dSprite>());
                }
            }
            updatePageSprite();
        }
        m_InfoUIStarObj.gameObject.SetActive(GameData.SelectedUnit != null);
        if (GameData.SelectedUnit != null) {
            m_InfoUIStarObj.set_Start(m_nEvolNum);
        }
        // Skin arrows are shown only when no owned unit is selected and a skin list with entries
        // exists.
        m_skinBtnObjs.SetActive(GameData.SelectedUnit==null && m_skinList != null && m_skinList.Count > 0);

        m_bRelease = false;
        // An owned unit previews its equipped skin, useSkinNo; an unowned one starts at skin 0.
        load_UnitAsset(m_nSelectSkinNum);
        load_SkillAsset();

        haveSoStoneCnt.text = TextData.FormatText(TextData.UnitUIText[1], m_nUnitPieceNum);
        haveAnySoStoneCnt.text = TextData.FormatText(TextData.UnitUIText[1], m_nAnyUnitPieceNum);
        nextSoStoneCnt.text= TextData.FormatText(TextData.UnitUIText[1], m_nNeedPieceNum);

        m_UnitName.text = string.Empty;
        m_UnitName.textMesh.fontSize = m_nNormalFontSize;

        string develText = string.Format(TextData.StatInfoText[16], nUnitLv);
        // The name line combines the level text with the table name through StatInfoText[0].
        m_UnitName.text = string.Format(TextData.StatInfoText[0], develText, m_UnitTableData.name);

        string[] line = m_UnitName.text.Split(TextSize.charNewLine);
        // If the formatted name wraps to more than one line, the font is reduced and the text is
        // set again so it is laid out at the smaller size.
        if (line.Length > 1) {
            m_UnitName.textMesh.fontSize = m_nSmallFontSize;
            m_UnitName.text = string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[16], nUnitLv), m_UnitTableData.name);
        }
        int plusNum	= 0;
		// Badge number by upgrade level: 3, 5, 7 and 10 show +1; 8 and 11 show +2; any other level
		// shows no badge.
		switch (nUnitUpgradeNum) {
		    case 3: case 5: case 7: case 10: plusNum = 1; break;
		    case 8: case 11: plusNum = 2; break;
		}
        m_UnitPlusNum.gameObject.SetActive(plusNum > 0);
        if (plusNum > 0) {
            m_UnitPlusNum.SetSprite(TextData.getSpriteName(TextData.PlusNum, plusNum));
            m_UnitName.transform.localPosition = new Vector3(5.0f, 1.0f, -2.0f);
            // The badge sits half the name width plus 17 to the right of the name's centre.
            m_UnitPlusNum.transform.localPosition = new Vector3(m_UnitName.GetWidthSize() / 2.0f + 17.0f, -3.0f, 1.0f);
        }

        TextData.commonStringBuilder.Length = 0;
        TextData.commonStringBuilder.AppendFormat(TextData.JobTypeIcon, (int)m_UnitTableData.attackType);
        m_UnitType.SetSprite(TextData.commonStringBuilder.ToString());
        // The name background is tinted by upgrade tier; levels 0 and 12 and any value outside the
        // list leave the color unchanged.
        switch (nUnitUpgradeNum)
        {
            case 1: m_UnitNameBack.color = new Color(0.7450981f, 0.7921569f, 1f); break;
            case 2: case 3: m_UnitNameBack.color = new Color(0.1333333f, 0.6313726f, 0f); break;
            case 4: case 5: m_UnitNameBack.color = new Color(0.06666667f, 0.7686275f, 1f); break;
            case 6: case 7: case 8: m_UnitNameBack.color = new Color(0.6509804f, 0.2784314f, 1f); break;
            case 9: case 10: case 11: m_UnitNameBack.color = new Color(1f, 0.8705882f, 0f); break;
            case 12: break;
        }

        // Shop rows come first and drop-stage rows after them, numbered consecutively so each gets
        // the next slot position.
        int navi_idx = 0;
        for (int i = 0; i < m_UnitTableData.sellShopList.Count; i++)
            make_Navigation(m_UnitTableData.sellShopList[i], navi_idx++);

        for (int i = 0; i < m_UnitTableData.dropStageList.Count; i++)
            make_Navigation(m_UnitTableData.dropStageList[i], navi_idx++);

        // With no shop or stage, one row is built through the int overload with data 0.
        if (navi_idx == 0)
            make_Navigation(0, navi_idx++);

        // Scroll length is 80 per row plus 10, so three rows give 250.
        m_Scroll.ContentLength = 80 * m_aList.Count + 10;

        // Info buttons are shown only for skills whose table entry exists and has isSkillView set.
        for (int i = 0; i < m_aSkillInfoIcon.Length; i++)
        {
            SkillTableData skillTable = TableDataManager.instance.get_SkillTableData(m_UnitTableData.aSkill[i]);
			m_aSkillInfoIcon[i].gameObject.SetActive		(skillTable != null && skillTable.isSkillView);
        }
	}
    /// <summary>
    /// The three overloads differ only in the setter they call; each places the row by index and
    /// adds it to m_aList so set_UnitInfo can destroy it later.
    /// </summary>
    private void make_Navigation(ShopType _data, int _idx)
    {
        GameObject obj = Instantiate(m_Navigation_Prefab) as GameObject;

        Transform objTr = obj.transform;
        objTr.parent = m_NaviTr;
        objTr.localScale = Vector3.one;
        objTr.localPosition = get_NaviPos(_idx);

        Navigation_Obj naviObj = obj.GetComponent<Navigation_Obj>();
        naviObj.set_ShopData(_data);
        naviObj.set_Back(_idx);
        m_aList.Add(naviObj);
    }
    private void make_Navigation(StageData _data, int _idx)
    {
        GameObject obj = Instantiate(m_Navigation_Prefab) as GameObject;

        Transform objTr = obj.transform;
        objTr.parent = m_NaviTr;
        objTr.localScale = Vector3.one;
        objTr.localPosition = get_NaviPos(_idx);

        Navigation_Obj naviObj = obj.GetComponent<Navigation_Obj>();
        naviObj.set_StageData(_data);
        naviObj.set_Back(_idx);
        m_aList.Add(naviObj);
    }
    private void make_Navigation(int _data, int _idx)
    {
        GameObject obj = Instantiate(m_Navigation_Prefab) as GameObject;

        Transform objTr = obj.transform;
        objTr.parent = m_NaviTr;
        objTr.localScale = Vector3.one;
        objTr.localPosition = get_NaviPos(_idx);

        Navigation_Obj naviObj = obj.GetComponent<Navigation_Obj>();
        // Configures the row as a SoStone money entry carrying the given value.
        naviObj.set_CustomizeData(MoneyType.SoStn, _data);
        naviObj.set_Back(_idx);
        m_aList.Add(naviObj);
    }
    /// <summary>
    /// Index 2 gives y = 0 + (-60 × 2) = -120, with z fixed at -10.
    /// </summary>
    private Vector3 get_NaviPos(int _idx)
    {
        float yPos = START_Y + TERM_Y * _idx;
        return new Vector3(0.0f, yPos, -10.0f);
    }
    private void OutEvent()
    {
        UIManager.instance.release_UI();
        UIManager.instance.BringIn_UI();
    }

    /// <summary>
    /// The asset name is the numeric sum of assetID and skin index, so asset 1200 with skin 2 loads
    /// "1202". The previous model is released first, and the new one appears only when
    /// unitLoadComDel runs.
    /// </summary>
    private void load_UnitAsset(int nSkinIndex)
    {
        release_UnitAsset();
        m_UnitAssetName = (m_UnitTableData.assetID+ nSkinIndex).ToString();
        AssetManager.instance.LoadUnit(m_UnitAssetName, unitLoadComDel);

        if (m_SkinInfoObj != null && m_UnitTableData!=null)
        {
            List<UnitSkinTableData> skinList = m_UnitTableData.getSkinList();
            // Skin info text is updated only when the index falls inside the unit's skin list.
            if (skinList.Count > nSkinIndex)
            {
				m_SkinInfoObj.set_InfoText(skinList[nSkinIndex].optionValue, skinList[nSkinIndex].optionType);
            }
        }
    }
    private void release_UnitAsset()
    {
        if(m_UnitAssetName!=null)
        {
            Destroy(m_UnitObj);
            AssetManager.instance.ReleaseAsset(m_UnitAssetName);
        }
    }
    /// <summary>
    /// Builds the preview under m_UnitModelTr, turned 180 degrees, on the GUI layer.
    /// </summary>
    private void unitLoadComDel(string _name)
    {
        m_UnitObj = UnitManager.instance.make_GUIUnit(_name, Vector3.zero,DefineClass.Rotate180.eulerAngles, m_UnitModelTr, TextData.GUILayer,false);
    }
    //--------------------------unit tocuh------------------------
    void touch_UnitDown()
    {
        // Starts tracking from the press point and arms the popup, so a tap without a drag opens
        // the 3D model view on release.
        touchMovePos = m_TouchArea.Touch.position;
        tk2dUIManager.Instance.OnInputUpdate += touch_UnitUpdate;
        m_bPopup = true;
    }
    void touch_UnitRelease()
    {
        // Per-frame rotation stops on release; the popup opens only if no frame's turn exceeded
        // the drag threshold.
        tk2dUIManager.Instance.OnInputUpdate -= touch_UnitUpdate;
        if(m_bPopup)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.Unit3DModelPop, new PopupData(string.Empty));
        }
    }
    void touch_UnitUpdate()
    {
        if (m_UnitModelTr != null)
        {
            // The frame's delta is previous minus current position, so dragging right gives a
            // negative turn around the y axis.
            touchMovePos = touchMovePos - m_TouchArea.Touch.position;
            // A 10 pixel move at 0.016 s per frame and speed 30 turns 4.8 degrees; more than 5
            // degrees in one frame counts as a drag and cancels the popup.
            touchMovePos.y = touchMovePos.x * Time.deltaTime * rotateSpeed;
            touchMovePos.x = 0;
            m_UnitModelTr.Rotate(touchMovePos);
            if (Mathf.Abs(touchMovePos.y) > 5.0f)
            {
                m_bPopup = false;
            }

            // Stores the current position so the next frame measures only its own movement.
            touchMovePos = m_TouchArea.Touch.position;
        }
    }
    //-----------------skill-------------
    void load_SkillAsset()
    {
        SkillTableData skilltable;
        for (int i = 0; i < m_UnitTableData.maxSkillNum; i++)
        {
            if (m_UnitTableData.aSkill[i] == 0)
                continue;
            skilltable = TableDataManager.instance.get_SkillTableData(m_UnitTableData.aSkill[i]);

            if (skilltable == null || skilltable.mainType == SkillMainType.Sub_Add)
                continue;

            AssetManager.instance.LoadSkillTex(m_UnitTableData.aSkill[i], skillLoadComDel);
        }
    }
    /// <summary>
    /// Releases each texture that skillLoadComDel recorded as attached.
    /// </summary>
    void release_SkillAsset()
    {
        for (int i = 0; i < m_SkillAssetName.Count; i++)
            AssetManager.instance.ReleaseAsset(m_SkillAssetName[i]);
    }
    /// <summary>
    /// Matches the loaded asset name against each skill slot's texture path and builds the sprite
    /// in the first matching slot, recording the name for release. Nothing happens after release or
    /// before a unit is set.
    /// </summary>
    void skillLoadComDel(string _name)
    {
        if(!m_bRelease && m_UnitTableData!=null)
        {
            for (int i = 0; i < m_UnitTableData.maxSkillNum; i++)
            {
                string assetPath = TextData.TextureAssetPath(MoneyType.SkTex, m_UnitTableData.aSkill[i]);
                if (assetPath.Equals(_name))
                {
                    m_aSkillTexture[i].Create(tk2dSpriteCollectionSize.ForTk2dCamera(), AssetManager.instance.getAssetTexture(_name), tk2dBaseSprite.Anchor.MiddleCenter, transform);
                    m_SkillAssetName.Add(_name);
                
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Stores the tapped slot's skill ID in GameData, then closes all UI and opens the skill info
    /// window, which reads that ID.
    /// </summary>
    void Touch_SkillInfo(tk2dUIItem _itemObj)
    {
        for (int i = 0; i < m_aSkillInfoIcon.Length; i++)
        {
            if (_itemObj == m_aSkillInfoIcon[i])
            {
                GameData.SelectedSkillIDX = m_UnitTableData.aSkill[i];             
                UIManager.instance.Dismiss_AllUI();
                UIManager.instance.addUIMenu(UI_InfoType.Skill_InfoWindow, null);            

                break;
            }
        }
    }
    /// <summary>
    /// Finds the pressed icon's slot, defaulting to 0, and shows a tooltip sized to its text. The
    /// arrow x is -220 + 100 × slot, so slot 2 puts it at -20.
    /// </summary>
    void touch_SkillDown(tk2dUIItem _skill)
    {
        int nIndex = 0;

        for (int i = 0; i < m_aSkillIcon.Length; i++)
        {
            if (_skill == m_aSkillIcon[i])
            {
                nIndex = i;
            }
        }
        SkillTableData skillData = TableDataManager.instance.get_SkillTableData(m_UnitTableData.aSkill[nIndex]);

        m_SkillTitle.gameObject.SetActive(true);
        m_SkillTitleName.text = skillData.skillName;
        m_SkillTitleSub.text = skillData.get_InfoText(1, nIndex, 1);
        // Height is the description height plus 80; the name and description lines below are
        // placed 45 and 15 above that height.
        m_SkillTitle.dimensions = new Vector2(560, m_SkillTitleSub.GetHeightSize() + 80);
        m_SkillTitleArrow.transform.localPosition = new Vector3(-220 + 100 * nIndex, -9, 0);
        m_SkillTitleName.transform.localPosition = new Vector3(-255, m_SkillTitleSub.GetHeightSize() + 45, -1);
        m_SkillTitleSub.transform.localPosition = new Vector3(-255, m_SkillTitleSub.GetHeightSize() + 15, -1);

    }
    void touch_SkillRelease()
    {
        m_SkillTitle.gameObject.SetActive(false);
    }

    /// <summary>
    /// The owned unit's table ID takes precedence over the unsummoned selection; the board data
    /// arrives in reciveBoardData.
    /// </summary>
    void Touch_UnitBoard()
    {
        UnitBoardMain.instance.nTableID = GameData.SelectedUnsummonedUnit;
        if (GameData.SelectedUnit != null)
            UnitBoardMain.instance.nTableID = GameData.SelectedUnit.unitTableID;
        NetManager.instance.Send_UnitBoardList(UnitBoardMain.instance.nTableID,UnitBoardMain.instance.reciveBoardData);
    }
    /// <summary>
    /// The left arrow hides on the first skin and the right arrow on the last; with more than one
    /// dot, only the selected one uses skinOn.
    /// </summary>
    void updatePageSprite()
    {
        m_Btn_Left.gameObject.SetActive(m_nSelectSkinNum > 0);
        m_Btn_Right.gameObject.SetActive(m_pageSpriteList.Count > 1 && m_nSelectSkinNum < m_pageSpriteList.Count - 1);
        if (m_pageSpriteList.Count > 1)
        {
            for (int i = 0; i < m_pageSpriteList.Count; i++)
            {
                m_pageSpriteList[i].SetSprite(i == m_nSelectSkinNum ? skinOn : skinOff);
            }
        }
    }
    /// <summary>
    /// Paging wraps around: with three skins, right from index 2 goes to 0 and left from 0 goes to
    /// 2. The dots are updated before the new model is requested.
    /// </summary>
    void TouchArrow(tk2dUIItem _item)
    {
        m_nSelectSkinNum += m_Btn_Right == _item ? 1 : -1;
        if (m_nSelectSkinNum >= m_skinList.Count)
            m_nSelectSkinNum = 0;
        else if (m_nSelectSkinNum < 0)
            m_nSelectSkinNum = m_skinList.Count - 1;

        updatePageSprite();
        load_UnitAsset(m_nSelectSkinNum);
    }

    #region =================================================== 샵 완성에 따른 버튼 활성화 2018.03.15
    void OnClick_GoShop()
    {
        UIManager.instance.Dismiss_AllUI();
        UIManager.instance.addUIMenu(UI_InfoType.CashShopUI, null);
    }
    #endregion
}
/// <summary>
/// Compares an alchemy item with its replacement by showing both icons and the summed option
/// values; Change runs the supplied callback and then closes the window.
/// </summary>
public class UI_AlchemyChangeWindow : UIBase
{
    Delegate_Void changeDel;

    [Header("[Icon]")]
    public List<TextMesh> TxtTitle;
    public List<Transform> IconTr;

    [Header("[Btns]")]
    public tk2dUIItem BtnChange;
    public tk2dUIItem BtnExit;

    [Header("[option info]")]
    public List<AlchemyChangeInfo> alchemyChangeInfoList = new List<AlchemyChangeInfo>();
    /// <summary>
    /// Filled by GetOptionValueSum on both items, with the old item first and the new one second,
    /// and then shown by SetOptionValueSumResult.
    /// </summary>
    Dictionary<AlchemyOption, List<float>> dicChangeOptionValue = new Dictionary<AlchemyOption, List<float>>();


    void Awake()
    {
        // Title texts come from consecutive PopUp entries starting at 111.
        for (int i = 0; i < TxtTitle.Count; i++)
            TxtTitle[i].text = TextData.PopUpText[111 + i];

        BtnChange.OnClick += OnClick_Change;
        BtnExit.OnClick += OnClick_Exit;
    }

    /// <summary>
    /// Stores the callback that OnClick_Change invokes, so this must be called before the Change
    /// button can be used.
    /// </summary>
    public void SetData(AlchemyData _old, AlchemyData _new, Delegate_Void _changeDel)
    {
        changeDel = _changeDel;

        // icon set
        MakeItemIcon(_old, IconTr[0], true);
        MakeItemIcon(_new, IconTr[1], false);

        //option chage value check
        _old.GetOptionValueSum(ref dicChangeOptionValue, true);
        _new.GetOptionValueSum(ref dicChangeOptionValue, false);

        SetOptionValueSumResult();
    }

    void MakeItemIcon(AlchemyData _alchemyData, Transform _iconTr, bool _isOld)
    {
        Item_IconObj iconObj = UIManager.instance.MakeItemIconObj(_iconTr, Vector3.zero);
        iconObj.transform.localScale = Vector3.one;
        iconObj.transform.localPosition = new Vector3(0, 0, -1);

        int equipSlotNo = -1;

        // 장착해 있을 경우 장비 타입과 슬롯 정보를 가진다.
        if (_isOld)
            equipSlotNo = (int)_alchemyData.UnitEquipType * 10 + _alchemyData.SlotNo;

        iconObj.set_IconData(MoneyType.Alchemy, _alchemyData.Index, null, equipSlotNo);
        iconObj.GlowEffectOn(false);

    }

    /// <summary>
    /// All rows are hidden, then one row is filled per dictionary entry in enumeration order.
    /// </summary>
    void SetOptionValueSumResult()
    {
        for (int i = 0; i < alchemyChangeInfoList.Count; i++)
            alchemyChangeInfoList[i].gameObject.SetActive(false);

        int idx = 0;
        foreach (var item in dicChangeOptionValue)
        {
            alchemyChangeInfoList[idx++].SetData(item.Key, item.Value);
        }
    }    

    /// <summary>
    /// The swap callback runs first, then the window closes through the shared back-button routine.
    /// </summary>
    void OnClick_Change()
    {
        changeDel();

        OnClick_Exit();
    }

    void OnClick_Exit()
    {
        UIManager.instance.TouchBackUIBtn();
    }
}
