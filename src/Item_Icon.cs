/*
 * Builds a clickable tk2d icon for a reward, currency, material, unit or alchemy item from a
 * MoneyType and table ID. It reads grade and name from TableDataManager and owned counts from
 * UserMain, then picks border sprites by grade. The image is either a sprite already in an atlas
 * or a collection that AssetManager loads in the background, with textureCompDel as the completion
 * callback. set_IconData is the entry point and calls set_LoadImg last; Release frees the loaded
 * collection and makes a late callback do nothing. Press, drag and release on the collider drive
 * an info popup, click delegates and an optional hold-to-repeat minus button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

/// <summary>
/// Shared callback shape for click, touch-down, touch-release and minus-button events; the icon
/// passes itself so one handler can serve many icons.
/// </summary>
public delegate void ItemIcon_ClickDel(Item_IconObj _iconObj);

public class Item_IconObj : MonoBehaviour {
    /// <summary>
    /// Assigned only for PmtMtr, UpMtr, SoStn and Equip in set_IconData, so other types keep
    /// whatever name an earlier call left here.
    /// </summary>
    private string itemName = string.Empty;
    /// <summary>
    /// Assigned only by the set_IconData overload taking ItemIconData; evolNum, set_SelectCount's
    /// text and ReinforceMatInitialize read it, so they depend on that overload having been used.
    /// </summary>
    private ItemIconData m_ItemData;

    private MoneyType m_IconType;
    /// <summary>
    /// For Mon this holds the unit table's assetID divided by 10, not the ID the caller passed; for
    /// every other type it is the passed ID.
    /// </summary>
    private int m_nTableID;
    /// <summary>
    /// Updated only when the matching table row is found, so a missing row leaves the grade from
    /// the previous set_IconData call; border sprites, glow and frame effects all key off it.
    /// </summary>
    private int m_nGrade;
    /// <summary>
    /// Owned count shown in m_Have; set_IconData resets it to 0 before looking it up.
    /// </summary>
    private long m_nHave;
    private bool m_bIsUnit;
    /// <summary>
    /// Fired on release if the touch was not cancelled, and repeatedly while held when a minus
    /// delegate is also registered.
    /// </summary>
    private ItemIcon_ClickDel m_ClickDel;
    private ItemIcon_ClickDel m_TouchDownDel;
    private ItemIcon_ClickDel m_TouchReleaseDel;
    
    #region DefaultInfoVar.
    public tk2dSprite       m_Icon;
    public tk2dSlicedSprite m_Border;
    public tk2dSlicedSprite m_BorderBack;
    public tk2dSprite       m_BossMark;
    public tk2dSprite       itemIconSprite;
    public tk2dSprite       EternityStoneIconSprite;
    public GameObject       m_UnitPieceIcon;
    public GameObject       m_EquipPieceIcon;
    public tk2dTextMesh     m_Have;
    public tk2dTextMesh     m_TableIdxText;
    public TextLabel        m_ItemName;
    public tk2dSprite       MonTypeIcon;
    public tk2dSprite       JobTypeIcon;
    public tk2dUIItem       m_Collider;
    public TextLabel        m_GachaName;
    public tk2dSlicedSprite m_GachaNameBack;
    public GameObject       m_GachaNameObj;

    /// <summary>
    /// Handle returned by LoadSpriteCollection and handed back to ReleaseAsset; null means there is
    /// nothing to release.
    /// </summary>
    private string          m_sIconAssetName;
    /// <summary>
    /// Cleared when a load starts and set by Release; textureCompDel checks it so a load finishing
    /// after Release does not show the sprite.
    /// </summary>
    private bool            m_bReleaseAsset;

    /// <summary>
    /// Holds the single glow created by GlowEffectOn, so repeated calls reuse it instead of
    /// stacking effects.
    /// </summary>
    private GameObject      m_GlowEffect;

    public GameObject       ImgReward;

    #endregion

    #region AlchemyInfo
    [Header("[========= Alchemy =========]")]
    public GameObject      AlchemyInfoObj;
    public List<tk2dSprite> ImgOptionIcons = new List<tk2dSprite>();
    public List<TextReSize> TxtOptionValue = new List<TextReSize>();
    public GameObject      IconSelectObj;

    public tk2dSprite       IconAlchemyOptionUpDn;
    /// <summary>
    /// Slot index for alchemy lookups, -1 by default; it is passed to GetAlchemyData and to the
    /// info popup's GetItemData, and -1 makes get_alchemysData build a fallback record.
    /// </summary>
    private int alchemyTypeNSlot;
    /// <summary>
    /// When true, get_alchemysData reads the local user's data whatever UI screen is open.
    /// </summary>
    private bool m_bMyFlag = false;
    #endregion

    private bool isAlchemyPopupInfoView = false;  // 연금 팝업 정보창 여부

    #region FixedTribeGatchaTicket.
    [Header("[========= Fixed Tribe Gatcha Ticket =========]")]
    public tk2dSprite ImgFixedTribe;
    #endregion
    public MoneyType type { get { return m_IconType; } }
    public int tableID {
        get {
            return m_nTableID;
        }
    }
    public int grade {
        get {
            return m_nGrade;
        }
    }
    public long have {
        get {
            return m_nHave;
        }
    }
    public bool isUnit {
        get {
            return m_bIsUnit;
        }
    }

    /// <summary>
    /// Reads m_ItemData, which only the ItemIconData overload of set_IconData assigns.
    /// </summary>
    public int  evolNum {
        get { return m_ItemData.evol; }
    }

    public string ItemName
    {
        get { return itemName; }
    }

    public bool IsAlchemyPopupInfoView
    {
        get { return isAlchemyPopupInfoView; }
        set { isAlchemyPopupInfoView = value; }
    }

    /// <summary>
    /// Starts the reward marker, selection frame and tribe image hidden until a caller turns them
    /// on.
    /// </summary>
    void Awake() {
        ShowRewardImg(false);
        SelectIconView(false);
        isAlchemyPopupInfoView = false;
        if(ImgFixedTribe != null) {
                ImgFixedTribe.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Hooks the collider's press and release to this icon's touch handlers.
	/// </summary>
	void Start() {
        m_Collider.OnDown += Touch_Down;
        m_Collider.OnRelease += Touch_Release;
	}
    
    public void ShowRewardImg(bool _show) {
        if( ImgReward != null ) {
            ImgReward.SetActive(_show);
        }
    }
    
    /// <summary>
    /// Returns the loaded sprite collection to AssetManager and sets m_bReleaseAsset so a pending
    /// load callback is ignored; a second call skips ReleaseAsset because the name was already
    /// cleared.
    /// </summary>
    public void Release() {
        if ( string.IsNullOrEmpty(m_sIconAssetName) == false) {
            AssetManager.instance.ReleaseAsset(m_sIconAssetName);
            m_sIconAssetName = null;
        }

        m_bReleaseAsset = true;
        ShowRewardImg(false);
    }
    public void set_BossIcon(bool _bActive) {
        m_BossMark.gameObject.SetActive(_bActive);
    }
    public void set_IconData(ItemIconData _data) { set_IconData(_data, null, false); }
    public void set_IconData(ItemIconData _data, ItemIcon_ClickDel _del) {
        set_IconData(_data, _del, false);
    }
    /// <summary>
    /// Stores the data and unit flag first because the MoneyType overload reads m_bIsUnit when
    /// choosing Mon borders, and set_SelectCount compares against the m_nHave that overload fills
    /// in.
    /// </summary>
    public void set_IconData(ItemIconData _data, ItemIcon_ClickDel _del, bool _isUnit) {
        m_ItemData = _data;
        m_bIsUnit = _isUnit;
        
        set_IconData(_data.type, _data.tableID, _del); 
        set_SelectCount(_data.count);
        // set_SelectCount(0) calls hide_HaveNum(false), which always shows the label; this resets
        // it so, for example, count 0 with m_nHave 0 leaves the label hidden.
        if ( _data.count == 0 ) {
            m_Have.gameObject.SetActive(m_nHave == 0L ? false : true);
        }
    }
    public void set_IconData(MoneyType _type, int _tableID) { set_IconData(_type, _tableID, null); }
    /// <summary>
    /// Runs in order: resolve table ID and monster group, read grade, choose borders and overlays,
    /// read owned count and name, then load the image. The other overloads do not reset m_bIsUnit,
    /// so it keeps its last value.
    /// </summary>
    public void set_IconData(MoneyType _type, int _tableID, ItemIcon_ClickDel _del, int _alchemyTypeNSlot = -1, bool _myFlag = false) {
        m_IconType = _type;
        alchemyTypeNSlot = _alchemyTypeNSlot;
        m_bMyFlag = _myFlag;
        
        // Hidden on every set; OptionCompareArrow shows it again afterwards.
        IconAlchemyOptionUpDn.gameObject.SetActive(false);

        MonGroupType monType = MonGroupType.Normal;

        if ( m_IconType == MoneyType.Mon ) {
            // Integer division truncates, so assetID 1234 gives 123; the monster group is the raw
            // ID shifted right 7 bits, that is divided by 128, so ID 300 gives group 2.
            m_nTableID = TableDataManager.instance.get_UnitTable(_tableID).assetID / 10;
            int tmpInt = _tableID >> 7;
            monType = (MonGroupType)tmpInt;
        }
        else {
            m_nTableID = _tableID;
        }
        
        m_ClickDel = _del;

        // Rows are kept in locals because the border switch and the name section below reuse them.
        UpgradeUnitMatTableData           tUpgradeUnitMat  = null;
        EquipmentMatTableData             tEquipmentMat    = null;
        EquipmentTableData                tEquipTable      = null;
        
        if ( m_IconType == MoneyType.PmtMtr ) {
            tUpgradeUnitMat = TableDataManager.instance.get_UpgradeUnitMatTableData(m_nTableID);
            if ( tUpgradeUnitMat != null ) {
                m_nGrade = tUpgradeUnitMat.matGrade;
            }
        }
        else if ( m_IconType == MoneyType.UpMtr ) {
            tEquipmentMat    = TableDataManager.instance.get_EquipmentMatTableData(m_nTableID);
            if ( tEquipmentMat != null ) {
                m_nGrade = tEquipmentMat.gradeNum;
            }
        }
        else if ( m_IconType == MoneyType.Equip ) {
            tEquipTable = TableDataManager.instance.get_EquipmentTableData(m_nTableID);
            if ( tEquipTable != null ) {
                m_nGrade = (int)tEquipTable.grade;
            }
        } else if(m_IconType == MoneyType.EtcIt) {
            EtcItemTableData etcItemTableData = TableDataManager.instance.get_EtcItemTableData(m_nTableID);
            if ( etcItemTableData != null ) {
                m_nGrade = etcItemTableData.grade;
            }
        }
        else if (m_IconType == MoneyType.Alchemy) {        // 연금술 레벨
            // get_alchemysData depends on m_nTableID, alchemyTypeNSlot and m_bMyFlag, which are
            // all assigned above, so this lookup has to come after them.
            AlchemyData alchemyTempData = get_alchemysData();
            if(alchemyTempData != null)
                m_nGrade = (int)alchemyTempData.Grade;
        }

        // Reset before the switch so an icon reused for another type does not keep overlays from
        // its previous item.
        m_BossMark.gameObject.SetActive(false);
        m_UnitPieceIcon.SetActive(false);
        m_EquipPieceIcon.SetActive(false);
        
        switch ( m_IconType ) {
        case MoneyType.Mon :
            // Non-unit monsters get the enemy frame and, for WorldBoss or StgBoss groups, the boss
            // mark; unit monsters use the grade 5 item frame.
            if ( m_bIsUnit == false) {
                m_Border.SetSprite(TextData.Hero_thumbnail_Enemy);
                m_BorderBack.SetSprite(TextData.Hero_thumbnail_EnemyBack);
                if ( monType == MonGroupType.WorldBoss || monType == MonGroupType.StgBoss ) {
                    m_BossMark.gameObject.SetActive(true);
                }
            }
            else {
                m_Border.SetSprite(TextData.getSpriteName(TextData.Item, 5));
                m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, 5));
            }
            break;
        case MoneyType.SoStn :
            m_Border.SetSprite(TextData.getSpriteName(TextData.Item_Piece, 5));
            m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, 5));
            m_UnitPieceIcon.SetActive(true);
            break;
        case MoneyType.PmtMtr :
        case MoneyType.Equip :
            // tUpgradeUnitMat is assigned only for PmtMtr, so an Equip icon always takes the plain
            // Item frame here.
            if ( tUpgradeUnitMat != null && tUpgradeUnitMat.eventID == 1 && tUpgradeUnitMat.bMake == false ) {
                m_Border.SetSprite(TextData.getSpriteName(TextData.Item_Piece, m_nGrade));
                m_EquipPieceIcon.SetActive(true);
            }
            else {
                m_Border.SetSprite(TextData.getSpriteName(TextData.Item, m_nGrade));
            }
            m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, m_nGrade));
            break;
        case MoneyType.UpMtr:
            if(tEquipmentMat != null && tEquipmentMat.isPiece == true) {
                m_Border.SetSprite(TextData.getSpriteName(TextData.Item_Piece, m_nGrade));
                m_EquipPieceIcon.SetActive(true);
            }
            else {
                m_Border.SetSprite(TextData.getSpriteName(TextData.Item, m_nGrade));
            }
            m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, m_nGrade));
            break;
        case MoneyType.EtcIt :
            m_Border.SetSprite(TextData.getSpriteName(TextData.Item, m_nGrade));
            m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, m_nGrade));
            break;
        case MoneyType.Alchemy:        // 연금술.
            // Borders for alchemy are set later by set_alchemysIcon; set_LoadImg hides this object
            // again, and set_alchemysIcon reactivates it only for a nonzero grade.
            AlchemyInfoObj.SetActive(true);
            break;
        default :
            m_Border.SetSprite(TextData.getSpriteName(TextData.Item, 5));
            m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, 5));
            break;
        }

        // Types with no count source below (Equip, Mon, Alchemy and others) end with 0, which
        // hides the label.
        m_nHave = 0;
        if ( m_IconType == MoneyType.PmtMtr ) {
            m_nHave = UserMain.instance.get_UpgradeUnitMatCount(m_nTableID);
            if ( tUpgradeUnitMat != null ) {
                itemName = tUpgradeUnitMat.name;
                m_ItemName.text = tUpgradeUnitMat.name;
            }
        }
        else if ( m_IconType == MoneyType.UpMtr ) {
            m_nHave = UserMain.instance.get_EquipmentMatCount(m_nTableID);
            if ( tEquipmentMat != null ) {
                itemName = tEquipmentMat.name;
                m_ItemName.text = tEquipmentMat.name;
            }
        }
        else if ( m_IconType == MoneyType.SoStn ) {
            // Checked first so a unit the user does not own shows a count of 0 instead of a lookup
            // on missing data.
            if ( UserMain.instance.get_UnitDataDic.ContainsKey(m_nTableID) ) {
                m_nHave = UserMain.instance.get_UnitData(m_nTableID).piece;
            }
            itemName = TableDataManager.instance.get_UnitTable(m_nTableID).name;
            m_ItemName.text = TableDataManager.instance.get_UnitTable(m_nTableID).name;
        }
        else if ( m_IconType == MoneyType.Equip ) {
            itemName = TableDataManager.instance.get_EquipmentTableData(m_nTableID).name;
            m_ItemName.text = TableDataManager.instance.get_EquipmentTableData(m_nTableID).name;
        }
        else if ( m_IconType == MoneyType.EtcIt ) {
            m_nHave = UserMain.instance.get_EtcItemCount(m_nTableID);
        }
        else if ( m_IconType == MoneyType.AnySoStn ||
                  m_IconType == MoneyType.HnrCo     || 
                  m_IconType == MoneyType.AlchemyPowder || 
                  m_IconType == MoneyType.TranscendStone) {
            m_nHave = UserMain.instance.playerPoint(m_IconType);
        }

        m_Have.text = m_nHave.ToString();
        // Only an exact zero hides the label, so a negative count would still show.
        m_Have.gameObject.SetActive(m_nHave == 0L ? false : true);

        // Runs last because it reads m_IconType and m_nTableID and, for alchemy, may blank
        // m_Have.text after it was filled above.
        set_LoadImg();
    }

    /// <summary>
    /// true hides the label and false shows it, whatever the count.
    /// </summary>
    public void hide_HaveNum(bool _hide) {
        m_Have.gameObject.SetActive(_hide == false);
    }


    public void collideOn(bool bOn)
    {
        m_Collider.enabled = bOn;
    }

    /// <summary>
    /// Overrides the displayed count; for FixedGatchaTicket _haveNum is ignored and m_nHave is left
    /// unchanged.
    /// </summary>
    public void set_HaveNum(long _haveNum) {
        ImgFixedTribe.gameObject.SetActive(false);
        switch (m_IconType) {
        case MoneyType.FixedGatchaTicket:
            // Decimal digits of the ID are split: for 234, ticketType 23 and subtype 4, tribe
            // digit 2; if that tribe is not None, ticketType drops to 3 and text 47 is built from
            // 3 and 4, while equal type and subtype use text 46.
            int ticketType = m_nTableID / 10;
            int ticketSubType = m_nTableID % 10;
            TribeType tribeType = (TribeType)(ticketType / 10);

            if (tribeType != TribeType.None)
            {
                ImgFixedTribe.gameObject.SetActive(true);
                ImgFixedTribe.SetSprite(TextData.FormatText(TextData.TribeIcon, (int)tribeType));

                ticketType = ticketType % 10;
            }
            if (ticketType == ticketSubType)
                set_FixedGatchaHaveNum(string.Format(TextData.StatInfoText[ 46 ], ticketType));
            else
                set_FixedGatchaHaveNum(string.Format(TextData.StatInfoText[ 47 ], ticketType, ticketSubType));
            break;
        case MoneyType.Alchemy:
            // The count is stored before set_alchemysIcon runs because the fallback AlchemyData in
            // get_alchemysData is built from m_nHave; that refresh can blank the label again.
            m_nHave = _haveNum;
            m_Have.text = m_nHave.ToString();
            m_Have.gameObject.SetActive(m_nHave == 0L ? false : true);
            set_alchemysIcon();
            break;
        default:
            m_nHave = _haveNum;
            m_Have.text = m_nHave.ToString();
            m_Have.gameObject.SetActive(m_nHave == 0L ? false : true);
            if (m_TableIdxText != null)
                m_TableIdxText.gameObject.SetActive(false);
            break;
        }
    }

    /// <summary>
    /// Shows the count object but empties its text, putting the ticket string on m_TableIdxText;
    /// strings of 4 characters or fewer scale to 1.3, longer ones to 0.9.
    /// </summary>
    void set_FixedGatchaHaveNum(string _haveStr)
    {
        hide_HaveNum(false);
        m_Have.text = string.Empty;
        if (m_TableIdxText != null)
        {
            m_TableIdxText.text = _haveStr;
            m_TableIdxText.gameObject.SetActive(true);

            if ( _haveStr.Length <= 4)
                m_TableIdxText.transform.localScale = Vector3.one * 1.3f;
            else
                m_TableIdxText.transform.localScale = Vector3.one * 0.9f;
        }
    }

    /// <summary>
    /// Hides every image holder first, then either sets an atlas sprite directly or records an
    /// assetType to load asynchronously into m_Icon; tScale reaches m_Icon only at the end.
    /// </summary>
    void set_LoadImg() {
        m_sIconAssetName    = null;
        m_bReleaseAsset     = false;
        itemIconSprite.gameObject.SetActive(false);
        m_Icon.gameObject.SetActive(false);
        AlchemyInfoObj.SetActive(false);        

        if (EternityStoneIconSprite != null) EternityStoneIconSprite.gameObject.SetActive(false);

        // Default scale used by PmtMtr and UpMtr, and left unchanged for types that never show
        // m_Icon.
        float tScale        = 1.25f;
        MoneyType   assetType   = MoneyType.None;
        switch ( m_IconType ) {
        case MoneyType.Mon :
        case MoneyType.SoStn :
            tScale      = 0.725f;
            assetType   = m_IconType;
            break;
        case MoneyType.PmtMtr :
            assetType   = m_IconType;
            break;
        case MoneyType.UpMtr :
            // Piece-type upgrade materials load their image from the Equip collection instead.
            assetType   = m_IconType;

            // 강화석 테이블이 pieceType일 경우 equip 아이콘을 사용한다.
            EquipmentMatTableData EquipmentMat = TableDataManager.instance.get_EquipmentMatTableData(m_nTableID);
            if (EquipmentMat != null && EquipmentMat.isPiece == true)
                assetType = MoneyType.Equip;
            break;
        case MoneyType.EtcIt :
        case MoneyType.Equip :
            tScale      = 1.3f;
            assetType   = m_IconType;

            // GoBell icons add MoveScale to this sprite, so it is removed and the scale reset when
            // the icon is reused for an equipment or etc item.
            if ( itemIconSprite.gameObject.GetComponent<MoveScale>() != null ) {
                Destroy(itemIconSprite.gameObject.GetComponent<MoveScale>());
                itemIconSprite.transform.localScale = Vector3.one;
            }
            break;
        case MoneyType.None :
            tScale      = 0.8f;
            itemIconSprite.gameObject.SetActive(true);
            m_Icon.gameObject.SetActive(false);
            // Indexes the sprite table with None's own enum value; the 0.8 scale is applied to
            // this sprite and, at the end, to m_Icon.
            itemIconSprite.SetSprite(TextData.UserPointSpriteName[(int)m_IconType]);
            itemIconSprite.transform.localScale = Vector3.one * tScale;
            break;

        case MoneyType.ChallegeStone:
            // Challenge stone sprites are chosen by fixed name on a separate sprite; m_Icon stays
            // hidden.
            EternityStoneIconSprite.gameObject.SetActive(true);
            EternityStoneIconSprite.SetSprite("Challenge_8"); break;

        case MoneyType.ChallegePortalReset:
            EternityStoneIconSprite.gameObject.SetActive(true);
            EternityStoneIconSprite.SetSprite("Challenge_7"); break;

        case MoneyType.EternityStone: 
            EternityStoneIconSprite.gameObject.SetActive(true); 
            break;
        default :
            itemIconSprite.gameObject.SetActive(true);
            m_Icon.gameObject.SetActive(false);
            // GoBell's pulsing MoveScale is added only when missing so repeated calls do not stack
            // a second component.
            if ( m_IconType == MoneyType.GoBell ) {
                itemIconSprite.SetSprite(TextData.UserPointSpriteName[(int)m_IconType]);
                itemIconSprite.transform.localScale = m_IconType == MoneyType.GageTk ? DefineClass.g0_7Vector : Vector3.one;

                if ( itemIconSprite.gameObject.GetComponent<MoveScale>() == null ) {
                    itemIconSprite.gameObject.AddComponent<MoveScale>().set_Scale(0.9f, 1.1f, 0.5f);
                }
            }
            else if ( (int)m_IconType < (int)MoneyType.Count ) {
                itemIconSprite.SetSprite(TextData.UserPointSpriteName[(int)m_IconType]);
                itemIconSprite.transform.localScale = m_IconType == MoneyType.GageTk ? DefineClass.g0_7Vector : Vector3.one;
            } 
            else if ( m_IconType == MoneyType.Post ) {  //  이벤트 재화
                itemIconSprite.SetSprite(TextData.getSpriteName(TextData.CommonIcon, m_nTableID));
            }
            else if(m_IconType == MoneyType.RsTmTwrCnt) {
                itemIconSprite.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 117));
            }else if(m_IconType == MoneyType.VIP_Point) {
                itemIconSprite.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 137));
            }
            else if (m_IconType == MoneyType.FixedGatchaTicket)
            {
                int ticketType = m_nTableID / 10;
                int ticketSubType = m_nTableID % 10;
                if(ticketType >= 4 || ticketSubType >= 4 )
                    itemIconSprite.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 138));
                else
                    itemIconSprite.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 138));
            }
            else if(m_IconType == MoneyType.AnySoStn) {
                itemIconSprite.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 139));
            }else if(m_IconType == MoneyType.HnrCo) {
                itemIconSprite.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 143));
            }
            else if(m_IconType == MoneyType.AlchemyPowder) {
                itemIconSprite.SetSprite(TextData.UserPointSpriteName[(int)m_IconType]);
            }
            else if(m_IconType == MoneyType.Alchemy) {
                // Alchemy icons draw borders and option rows themselves instead of one sprite.
                set_alchemysIcon();
            }
            else if ( m_IconType == MoneyType.TranscendStone )
            {
                itemIconSprite.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 155));
            }

            // Removes a MoveScale left from an earlier GoBell setup on this reused sprite.
            if (m_IconType != MoneyType.GoBell && itemIconSprite.gameObject.GetComponent<MoveScale>() != null) {
                Destroy(itemIconSprite.gameObject.GetComponent<MoveScale>());
                itemIconSprite.transform.localScale = Vector3.one;
            }
            break;
        }

        if ( assetType != MoneyType.None ) {
            if ( assetType == MoneyType.Mon || assetType == MoneyType.SoStn ) {
                // Unit images are split by ID: 121 or lower loads Unit_1, 122 and above loads
                // Unit_2.
                assetType   = m_nTableID > 121 ? MoneyType.Unit_2 : MoneyType.Unit_1;
            }

            // Loading is asynchronous; textureCompDel shows m_Icon once the collection is ready.
            m_sIconAssetName = AssetManager.instance.LoadSpriteCollection(assetType, textureCompDel);
        }

        m_Icon.transform.localScale = Vector3.one * tScale;

    }

    /// <summary>
    /// Replaces only the border sprite and leaves the rest of the icon as set.
    /// </summary>
    public void SetChallengeTowerMyTeam()
    {
        m_Border.SetSprite("Hero_thumbnail_4");
    }

    #region AlChemy
    /// <summary>
    /// Grade 0 shows a fixed empty-slot sprite and returns, leaving borders and AlchemyInfoObj as
    /// they were. Otherwise each option i fills ImgOptionIcons[i] and TxtOptionValue[i], so both
    /// lists need at least as many entries as the option list.
    /// </summary>
    void set_alchemysIcon() {
        AlchemyData alchemyData = get_alchemysData();
        m_nGrade = (int)alchemyData.Grade;

        if(m_nGrade == 0) {         // 등급이 만들지 않은 슬롯 형상을 만들기 위한 예외처리
            itemIconSprite.SetSprite("CommonIcon_147");
            return;
        }
        
        m_Border.SetSprite(TextData.getSpriteName(TextData.AlchemyBorder, m_nGrade));
        m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, m_nGrade));
        itemIconSprite.gameObject.SetActive(false);
        AlchemyInfoObj.SetActive(true);
        for(int i = 0; i < alchemyData.OptionList.Count; ++i) {
            if((int)alchemyData.OptionList[i].Option == 0) {
                // Option 0 borrows the first user-point sprite at half scale.
                ImgOptionIcons[i].SetSprite(TextData.OriUserPointSpriteName[0]);      // 옵션 타입
                ImgOptionIcons[i].transform.localScale = Vector3.one * 0.5f;
            }
            else {
                ImgOptionIcons[i].SetSprite(TextData.getSpriteName(TextData.AlchemyOptionIcon, (int)alchemyData.OptionList[i].Option));      // 옵션 타입
            }
            if(alchemyData.OptionList[i].Value == 0) {                                      // 옵션 수치
                TxtOptionValue[i].text = TextData.AlchemyNotDataValue;
            }else {
                AlchemyOptionValueTableData alchemyOptionValueTableData = 
                    TableDataManager.instance.GetAlchemyOptionValueTableData(alchemyData.OptionList[i].Option, alchemyData.Grade);
                
                // Threshold sits at 80 percent of the table's range with integer math: min 10 and
                // max 60 give 50*80/100+10 = 50, so values of 50 or more use text 52 and lower
                // ones text 53.
                int min = ((alchemyOptionValueTableData.OptionMaxValue - alchemyOptionValueTableData.OptionMinValue) * 80 / 100) + alchemyOptionValueTableData.OptionMinValue;       // 80%   
                if(alchemyData.OptionList[i].Value >= min) {
                    TxtOptionValue[i].text = string.Format(TextData.StatInfoText[52], alchemyData.OptionList[i].Value);        
                }
                else {
                    TxtOptionValue[i].text = string.Format(TextData.StatInfoText[53], alchemyData.OptionList[i].Value);        
                }
                // The count label is emptied as soon as any option has a value.
                m_Have.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// Picks the source record in priority order: the local user when m_bMyFlag is set, then enemy
    /// or opponent data matching the current UI screen, and otherwise the local user.
    /// </summary>
    AlchemyData get_alchemysData() {
        AlchemyData alchemyData;

        UIBase curUi;
        curUi = UIManager.instance.NowUiBase();

        if(m_bMyFlag) {
            alchemyData = UserMain.instance.GetAlchemyData(m_nTableID, alchemyTypeNSlot);
        }else if(curUi != null && curUi.uiInfoType == UI_InfoType.RankBattle_GameEnter) {
            alchemyData = RankBattleManager.instance.battleEnemyUser.GetAlchemyData(m_nTableID, alchemyTypeNSlot);
        }else if(curUi != null && curUi.uiInfoType == UI_InfoType.RankBattle15_EnemyInfo) {
            alchemyData = RankBattle15Manager.instance.battleEnemyUser.GetAlchemyData(m_nTableID, alchemyTypeNSlot);
        } else if(curUi != null && curUi.uiInfoType == UI_InfoType.RankBattleEnemyInfo) {
            alchemyData = RankBattleManager.instance.UIRankUIUserData.GetAlchemyData(m_nTableID, alchemyTypeNSlot);
        }else if(curUi != null && curUi.uiInfoType == UI_InfoType.ChallengerEnemyInfo) {
            alchemyData = ColosseumOfBloodManager.instance.RankUiUserData.GetAlchemyData(m_nTableID, alchemyTypeNSlot);
        }else {
            alchemyData = UserMain.instance.GetAlchemyData(m_nTableID, alchemyTypeNSlot);
        }

        // Only the default slot -1 gets a fallback record built from the table ID and m_nHave;
        // other slots return whatever the lookup gave.
        if(alchemyTypeNSlot == -1)
        {
            //인장은 알케미 데이터가 없어도 아이템을 표시해주기 위해
            if (alchemyData == null)
                alchemyData = new AlchemyData(m_nTableID, m_nHave);
        }

        return alchemyData;
    }
    #endregion

    /// <summary>
    /// AssetManager's completion callback; it does nothing if Release ran after the load began, and
    /// otherwise shows m_Icon and passes the table ID string along with the collection name.
    /// </summary>
    void textureCompDel(string _name) {
        if ( m_bReleaseAsset == false && m_Icon != null ) {
            m_Icon.gameObject.SetActive(true);
            AssetManager.instance.setAssetSprite(_name, m_Icon, m_nTableID.ToString());
        }
    }

    /// <summary>
    /// Grade 3 or higher creates one glow, the large variant unless _small, and reuses it later;
    /// lower grades destroy any existing glow.
    /// </summary>
    public void GlowEffectOn(bool _small) {
        if ( m_nGrade >= 3 ) {
            if ( m_GlowEffect == null ) {
                m_GlowEffect = EffectManager.instance.addUIOneShotEffect(_small == false ? "UI_glow_02" : "UI_glow_04", transform, new Vector3(0f, 0f, -5f));
            }
        }
        else {
            Destroy(m_GlowEffect);
        }
    }

    /// <summary>
    /// Setting true opens the item info popup at this icon and setting false closes it, but only
    /// when no minus delegate is registered; the flag itself is always stored.
    /// </summary>
    bool bTouch {
        get {
            return m_bTouch;
        }
        set {
            m_bTouch = value;

            if ( m_MinusDel == null ){
                if ( m_bTouch == true ) {
                    UIManager.instance.make_ItemInfo(new GetItemData(m_IconType, m_nTableID, m_nHave, alchemyTypeNSlot), transform);
                }
                else {
                    UIManager.instance.release_ItemInfo();
                }
            } 
        }
    }
    bool m_bTouch       = false;

    float m_DownTime;
    Vector3 touchStartPos;
    #region Btn
    /// <summary>
    /// Sets a 0.3 second hold delay for auto-repeat and subscribes Touch_Move to per-frame input
    /// updates; Touch_Release removes that subscription.
    /// </summary>
    public void Touch_Down() {
        bTouch          = true;

        m_DownTime      = 0.3f;

        touchStartPos   = Input.mousePosition;
        tk2dUIManager.Instance.OnInputUpdate += Touch_Move;

        if ( m_TouchDownDel != null ) {
            m_TouchDownDel(this);
        }
    }

    /// <summary>
    /// Auto-repeat needs both a click and a minus delegate: the first repeat comes after 0.3
    /// seconds and then one every 0.1 seconds.
    /// </summary>
    void Touch_Move() {
        

        if ( bTouch == true ) {
            if ( m_ClickDel != null && m_MinusDel != null ) {
                m_DownTime -= Time.deltaTime;
                if ( m_DownTime <= 0f ) {
                    m_DownTime  = 0.1f;
                    m_ClickDel(this);
                }
            }

            // A vertical movement of 20 or more in mouse position cancels the touch, so the
            // following release does not fire the click.
            float dis   = Mathf.Abs(touchStartPos.y - Input.mousePosition.y);
            if ( dis >= 20f ) {
                bTouch = false;
            }
        }
    }

    public void Touch_Release() {
        tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;

        // Fires the click only if the touch survived without being cancelled by a drag; bTouch is
        // then cleared, which also closes any popup.
        if ( bTouch == true && m_ClickDel != null ) {
            m_ClickDel(this);
        }
        bTouch          = false;

        if ( m_TouchReleaseDel != null ) {
            m_TouchReleaseDel(this);
        }
    }

    

    /// <summary>
    /// Registers observer callbacks for press and release, separate from the click delegate, and
    /// turns on the border's collider.
    /// </summary>
    public void set_TouchDel(ItemIcon_ClickDel _downDel, ItemIcon_ClickDel _releaseDel) {
        m_TouchDownDel      = _downDel;
        m_TouchReleaseDel   = _releaseDel;

        m_Border.gameObject.collider.enabled = true;
    }
    #endregion

    /// <summary>
    /// Does nothing without ItemIconData; otherwise it clears the selected count, hides the
    /// selection overlay and reloads the owned count.
    /// </summary>
    public void ReinforceMatInitialize() {
        if ( m_ItemData == null ) {
            return;
        }
        m_ItemData.CountReset();

        m_ForgeOption.SetActive(false);
        hide_HaveNum(false);

        update_ServerHaveNum();
    }

    /// <summary>
    /// Only these four types are refreshed, and only the label text changes; its visibility is not
    /// updated here.
    /// </summary>
    public void update_ServerHaveNum() {
        switch(m_IconType) {
        case MoneyType.PmtMtr :
            m_nHave = UserMain.instance.get_UpgradeUnitMatCount(m_nTableID);
            m_Have.text = m_nHave.ToString();
            break;
        case MoneyType.UpMtr :
            m_nHave = UserMain.instance.get_EquipmentMatCount(m_nTableID);
            m_Have.text = m_nHave.ToString();
            break;
        case MoneyType.SoStn :
            m_nHave = UserMain.instance.get_UnitPiece(m_nTableID);
            m_Have.text = m_nHave.ToString();
            break;
        case MoneyType.EtcIt :
            m_nHave = UserMain.instance.get_EtcItemCount(m_nTableID);
            m_Have.text = m_nHave.ToString();
            break;
        }
    }

    public GameObject       m_ForgeOption;
    public tk2dUIItem       m_Btn_Minus;
    public EasyFontTextMesh m_SelectCount;
    private ItemIcon_ClickDel m_MinusDel;
    /// <summary>
    /// Only the first delegate is kept; later calls are ignored, which also stops the button
    /// handlers being subscribed twice.
    /// </summary>
    public void set_MinusBtnEvent(ItemIcon_ClickDel _del) {
        if ( m_MinusDel == null ) {
            m_MinusDel              = _del;
            m_Btn_Minus.OnDown      += MinusBtnDownEvent;
            m_Btn_Minus.OnRelease   += MinusBtnEvent;
        }
    }

    /// <summary>
    /// Reuses m_DownTime, so the minus button gets the same 0.3 second delay before repeating.
    /// </summary>
    void MinusBtnDownEvent() {
        m_DownTime              = 0.3f;
        tk2dUIManager.Instance.OnInputUpdate    += Touch_MinusBtnUpdate;
    }
    /// <summary>
    /// Release always fires once more, so a quick tap gives exactly one call and a hold gives the
    /// repeats plus one.
    /// </summary>
    void MinusBtnEvent() {
        tk2dUIManager.Instance.OnInputUpdate    -= Touch_MinusBtnUpdate;

        m_MinusDel(this);
    }
    /// <summary>
    /// After the first repeat the timer restarts at 0.1 seconds, repeating about ten times a second
    /// while held.
    /// </summary>
    void Touch_MinusBtnUpdate() {
        m_DownTime -= Time.deltaTime;
        if ( m_DownTime <= 0f ) {
            m_DownTime  = 0.1f;
            m_MinusDel(this);
        }
    }

    /// <summary>
    /// Count 0 hides the selection overlay and shows the owned count. Counts from 1 to m_nHave show
    /// the overlay with m_ItemData.count over m_nHave, so with 5 owned a count of 3 is shown, while
    /// 6 or a negative count changes nothing.
    /// </summary>
    public void set_SelectCount(int _cnt) {
        if ( _cnt == 0 ) {
            m_ForgeOption.SetActive(false);
            hide_HaveNum(false);
        }
        else if ( _cnt > 0 && _cnt <= m_nHave ) {
            m_ForgeOption.SetActive(true);
            hide_HaveNum(true);
            m_SelectCount.Text = string.Format(TextData.StatInfoText[11], m_ItemData.count, m_nHave);
        }
    }


    /// <summary>
    /// Uses tableID, which for Mon is the assetID-derived value; a tribe of None returns without
    /// changing the icon's current visibility.
    /// </summary>
    public void set_MonTypeIcon() {
        if ( MonTypeIcon == null )
            return ;

        UnitTableData tableData = TableDataManager.instance.get_UnitTable(tableID);
        if ( tableData != null ) {
            TribeType tribeType = tableData.tribeType;
            if ( tribeType == TribeType.None ) {
                return  ;
            }
            
            MonTypeIcon.gameObject.SetActive(true);
            MonTypeIcon.SetSprite(TextData.FormatText(TextData.TribeIcon, (int)tribeType));
            MonTypeIcon.transform.localPosition = new Vector3(25f, 0f, -0.1f);
        }
    }

    /// <summary>
    /// Shows the job icon whenever the unit row exists, with no check for a particular job type.
    /// </summary>
    public void SetJobTypeIcon()
    {
        if (JobTypeIcon == null)
            return;

        UnitTableData tableData = TableDataManager.instance.get_UnitTable(tableID);
        if (tableData != null)
        {
            JobType jobType = tableData.jobType;
            JobTypeIcon.gameObject.SetActive(true);
            JobTypeIcon.SetSprite(TextData.FormatText(TextData.JobTypeIcon, (int)jobType));
        }
    }

    /// <summary>
    /// Fills the name by type, leaving it empty for other types. The label wraps at width 84, two
    /// or more lines raise the background to height 40, and three or more are cut to two lines
    /// ending in TextData.OverName.
    /// </summary>
    public void set_GachaName(bool _isTop) {
        m_GachaName.gameObject.SetActive(true);
        m_GachaNameBack.gameObject.SetActive(true);
        m_GachaName.textMesh.fontSize = 17;

        StringBuilder tStr  = new StringBuilder(256);

        switch ( m_IconType ) {
        case MoneyType.PmtMtr :
            tStr.Append(TableDataManager.instance.get_UpgradeUnitMatTableData(m_nTableID).name);
            break;
        case MoneyType.UpMtr :
            tStr.Append(TableDataManager.instance.get_EquipmentMatTableData(m_nTableID).name);
            break;
        case MoneyType.Mon :
        case MoneyType.SoStn :
            tStr.Append(TableDataManager.instance.get_UnitTable(m_nTableID).name);
            break;
        case MoneyType.EtcIt :
            tStr.Append(TableDataManager.instance.get_EtcItemTableData(m_nTableID).name);
            break;
        case MoneyType.AnySoStn:
            tStr.Append(TextData.UserPointText[(int)m_IconType]);
            break;
        }

        Vector3 newVec  = Vector3.zero;
        int     maxX    = 84;           // 90이 최대임

        m_GachaName.transform.localPosition = newVec;
        m_GachaName.maxWidth                = maxX;
        m_GachaName.text                    = tStr.ToString();
        // Lines are counted by splitting the label's resulting text on TextSize.charNewLine.
        string[] strs                       = m_GachaName.text.Split(TextSize.charNewLine);
        if ( strs.Length >= 2 ) {
            m_GachaNameBack.dimensions      = new Vector2(m_GachaNameBack.dimensions.x, 40f);
        }

        // 강제로 2줄로 맞춰주기
        if ( strs.Length >= 3 ) {
            tStr.Remove(0, tStr.Length);

            tStr.Append(strs[0]);
            tStr.Append(TextData.NewLine);
            tStr.Append(strs[1]);
            // Drops the last two characters of the rebuilt string, the end of the second line,
            // before appending OverName.
            tStr.Remove(tStr.Length - 2, 2);
            tStr.Append(TextData.OverName);
        }

        m_GachaName.text        = tStr.ToString();

        tStr.Remove(0, tStr.Length);

        // Top placement anchors the label and background at the bottom, moves the label to y 4 and
        // mirrors the container's y position.
        if ( _isTop == true ) {
            m_GachaName.textMesh.anchor     = TextAnchor.LowerCenter;
            m_GachaNameBack.anchor          = tk2dBaseSprite.Anchor.LowerCenter;
            newVec                          = m_GachaName.transform.localPosition;
            newVec.y                        = 4f;
            m_GachaName.transform.localPosition = newVec;
            
            newVec                          = m_GachaNameObj.transform.localPosition;
            newVec.y                        *= -1f;
            m_GachaNameObj.transform.localPosition  = newVec;
        }
        
    }

    /// <summary>
    /// Mon gets purple and SoStn blue; materials use grade 3 blue, 4 purple, 5 and 6 yellow, and
    /// any other grade gets nothing. Each call adds a new effect without tracking it.
    /// </summary>
    public void set_FrameEffect()
    {
        switch (m_IconType) {
        case MoneyType.Mon:
            EffectManager.instance.addUIOneShotEffect("UI_Idle_Purple", this.transform, new Vector3(0f, 0f, 1f));
            break;
        case MoneyType.SoStn:
            EffectManager.instance.addUIOneShotEffect("UI_Idle_Blue", this.transform, new Vector3(0f, 0f, 1f));
            break;
        case MoneyType.PmtMtr:
        case MoneyType.UpMtr:
        case MoneyType.EtcIt:
            switch (m_nGrade) {
            case 3:
                EffectManager.instance.addUIOneShotEffect("UI_Idle_Blue", this.transform, new Vector3(0f, 0f, 1f));
                break;
            case 4:
                EffectManager.instance.addUIOneShotEffect("UI_Idle_Purple", this.transform, new Vector3(0f, 0f, 1f));
                break;
            case 5:
                EffectManager.instance.addUIOneShotEffect("UI_Idle_Yellow", this.transform, new Vector3(0f, 0f, 1f));
                break;
            case 6:
                EffectManager.instance.addUIOneShotEffect("UI_Idle_Yellow", this.transform, new Vector3(0f, 0f, 1f));
                break;
            }
            break;
        }
    }

    public void SelectIconView(bool _view = false)
    {
        IconSelectObj.SetActive(_view);
    }

    /// <summary>
    /// EQUAL and DOWN set sprite and rotation, HIDE hides the arrow, and any other value shows it
    /// with its previous sprite.
    /// </summary>
    public void OptionCompareArrow(OptionArrowDir _optionArrow)
    {
        IconAlchemyOptionUpDn.gameObject.SetActive(true);

        if ( _optionArrow == OptionArrowDir.EQUAL ) {
            IconAlchemyOptionUpDn.SetSprite("CommonIcon_42");
            IconAlchemyOptionUpDn.transform.localRotation   = new Quaternion(0f, 0f, 0f, 0f);
        }
        else if ( _optionArrow == OptionArrowDir.DOWN ) {
            IconAlchemyOptionUpDn.SetSprite("CommonIcon_21");
            IconAlchemyOptionUpDn.transform.localRotation   = new Quaternion(0f, 0f, -90f, 0f);
        }
        else if (_optionArrow == OptionArrowDir.HIDE)
        {
            IconAlchemyOptionUpDn.gameObject.SetActive(false);
        }

    }

}
