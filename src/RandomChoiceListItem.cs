/*
 * List item for a random-choice reward that picks its frame, background and icon from the item's
 * money type, table data and grade, then loads the icon sprite asynchronously. set_IconData must
 * be called first: it fixes the type, table id and grade that set_LoadImg, the texture callback
 * and the touch popup all read. Pressing the item shows an info popup, and a vertical drag of 20
 * pixels or more cancels it; releasing while still pressed passes the type and id to the caller's
 * delegate. Release frees the sprite collection loaded for the icon.
 */
using UnityEngine;

public class RandomChoiceListItem : MonoBehaviour
{
    public tk2dSprite m_Icon;
    public tk2dSprite m_MoneyIcon;

    public tk2dSlicedSprite m_Border;
    public tk2dSlicedSprite m_BorderBack;

    public GameObject m_UnitPieceIcon;
    public GameObject m_EquipPieceIcon;

    public tk2dTextMesh m_MultipleNumText;
    public tk2dTextMesh m_ItemCountText;

    public tk2dSprite m_ResultImg;

    public tk2dUIItem m_ListItemBtn;

    public GameObject m_StopHideObj;

    private MoneyType m_IconType;
    public MoneyType type { get { return m_IconType; } }

    /// <summary>
    /// Table id derived from the incoming index; for monsters it is the index divided by 10,
    /// otherwise the index itself.
    /// </summary>
    private int m_nTableID = 0;
    public int tableID { get { return m_nTableID; } }

    private int m_nGrade = 0;
    public int grade { get { return m_nGrade; } }

    private int m_nHave = 0;
    public int have { get { return m_nHave; } }

    /// <summary>
    /// Caller callback fired on a release that was not cancelled by dragging.
    /// </summary>
    private ListItemClickDel m_Del = null;

    /// <summary>
    /// Asset name returned by LoadSpriteCollection, kept so Release can free it; it stays null when
    /// no collection was loaded.
    /// </summary>
    string m_sIconAssetName = null;

    /// <summary>
    /// Touch handlers are attached once here, so repeated set_IconData calls do not stack them.
    /// </summary>
    void Start()
    {
        if (m_ListItemBtn != null)
        {
            m_ListItemBtn.OnDown += Touch_Down;
            m_ListItemBtn.OnRelease += Touch_Release;
        }
    }

    public void Release()
    {
        if (m_sIconAssetName != null)
        {
            AssetManager.instance.ReleaseAsset(m_sIconAssetName);
        }
    }

    public void set_IconData(RandomChoiceState _state, MoneyType _type, int _idx, int _itemCount, ListItemClickDel _del)
    {
        m_IconType = _type;

        if (m_IconType == MoneyType.Mon)
        {
            // Integer division drops the last digit: a monster index of 1234 gives table id 123.
            m_nTableID = _idx / 10;
        }
        else
        {
            m_nTableID = _idx;
        }
        
        m_Del = _del;

        UpgradeUnitMatTableData _pUpMat = null;
        EquipmentMatTableData _pEquipMat = null;
        EquipmentTableData _pEquip = null;
        // 아이콘 타입에 따른 기본 셋팅
        if (m_IconType == MoneyType.PmtMtr)
        {
            _pUpMat = TableDataManager.instance.get_UpgradeUnitMatTableData(m_nTableID);
            if (_pUpMat != null)
                m_nGrade = _pUpMat.matGrade;
        }
        else if (m_IconType == MoneyType.UpMtr)
        {
            _pEquipMat = TableDataManager.instance.get_EquipmentMatTableData(m_nTableID);
            if (_pEquipMat != null)
                m_nGrade = _pEquipMat.gradeNum;
        }
        else if (m_IconType == MoneyType.Equip)
        {
            _pEquip = TableDataManager.instance.get_EquipmentTableData(m_nTableID);
            if (_pEquip != null)
                m_nGrade = (int)_pEquip.grade;
        }


        switch (m_IconType)
        {
            case MoneyType.Mon:
                m_Border.SetSprite(TextData.Hero_thumbnail_Enemy);
                m_BorderBack.SetSprite(TextData.Hero_thumbnail_EnemyBack);
                break;
            case MoneyType.SoStn:
                m_Border.SetSprite(TextData.getSpriteName(TextData.Item_Piece, 1));
                m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, 1));
                m_UnitPieceIcon.SetActive(true);
                break;
            // PmtMtr and Equip share this case; for Equip _pUpMat is always null, so Equip always
            // takes the plain item frame.
            case MoneyType.PmtMtr:
            case MoneyType.Equip:
                if (_pUpMat != null && _pUpMat.eventID == 1 && !_pUpMat.bMake)
                {
                    m_Border.SetSprite(TextData.getSpriteName(TextData.Item_Piece, m_nGrade));
                    m_EquipPieceIcon.SetActive(true);
                }
                else
                {
                    m_Border.SetSprite(TextData.getSpriteName(TextData.Item, m_nGrade));
                }
                m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, m_nGrade));
                break;
            case MoneyType.UpMtr:
                if (_pEquipMat != null && _pEquipMat.isPiece == true)
                {
                    m_Border.SetSprite(TextData.getSpriteName(TextData.Item_Piece, m_nGrade));
                    m_EquipPieceIcon.SetActive(true);
                }
                else
                {
                    m_Border.SetSprite(TextData.getSpriteName(TextData.Item, m_nGrade));
                }
                m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, m_nGrade));
                break;
            case MoneyType.EtcIt:
                // Other items use a fixed grade of 5 for their frame and background.
                m_Border.SetSprite(TextData.getSpriteName(TextData.Item, 5));
                m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, 5));
                break;
            case MoneyType.Alchemy:
            case MoneyType.AlchemyPowder:
                // Alchemy types show only the money icon and hide the item icon, keeping a grade-5
                // background so they match other item slots.
                m_MoneyIcon.gameObject.SetActive(true);
                m_Icon.gameObject.SetActive(false);
                m_MoneyIcon.SetSprite(TextData.UserPointSpriteName[(int)m_IconType]);
                // 그냥 아이템 창에 붙이기 위해  배경이 필요
                m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, 5));
                break;
            default:
                m_MoneyIcon.gameObject.SetActive(true);
                m_MoneyIcon.SetSprite(TextData.UserPointSpriteName[(int)m_IconType]);
                m_BorderBack.SetSprite(TextData.getSpriteName(TextData.ItemBack, 5));
                break;

        }

        // The multiple text is reset and hidden here; only set_MultipleNum shows it again.
        m_MultipleNumText.text = m_nHave.ToString();
        m_MultipleNumText.gameObject.SetActive(false);

        if (_state == RandomChoiceState.None)
        {
            m_ResultImg.gameObject.SetActive(false);
        }
        else
        {
            // The result image sprite index is 39 plus the state's integer value, so a state of 1
            // gives 40; the Stop state also centres the image and hides m_StopHideObj.
            m_ResultImg.SetSprite(TextData.getSpriteName(TextData.ImageText, 39 + (int)_state));
            if (_state == RandomChoiceState.Stop)
            {
                m_ResultImg.transform.localPosition = Vector3.zero;
                m_StopHideObj.SetActive(false);
            }
        }

        // The count label is shown only for counts above 1.
        if (_itemCount <= 1)
        {
            m_ItemCountText.text = _itemCount.ToString();
            m_ItemCountText.gameObject.SetActive(false);
        }
        else
        {
            m_ItemCountText.gameObject.SetActive(true);
            m_ItemCountText.text = _itemCount.ToString();
        }

        set_LoadImg();
    }

    public void set_MultipleNum(int _multipleNum)
    {
        m_MultipleNumText.gameObject.SetActive(true);
        m_MultipleNumText.text = string.Format(TextData.StatInfoText[6], _multipleNum);
    }

    void set_LoadImg()
    {
        m_sIconAssetName = null;
        // Scale defaults to 1.25 for money icons and is lowered for unit and item icons in the
        // cases below.
        float _fScale = 1.25f;
        MoneyType _type = MoneyType.None;

        switch (m_IconType)
        {
            case MoneyType.Mon:
            case MoneyType.SoStn:
                _fScale = 0.7f;
                _type = m_IconType;
                break;
            case MoneyType.PmtMtr:
            case MoneyType.EtcIt:
            case MoneyType.Equip:
                _fScale = 1.2f;
                _type = m_IconType;
                break;
            case MoneyType.UpMtr:
                _fScale = 1.2f;
                _type = m_IconType;
                // Equipment materials that are pieces load their icon from the Equip collection
                // instead of the UpMtr one.
                EquipmentMatTableData _pEquipMat = TableDataManager.instance.get_EquipmentMatTableData(m_nTableID);
                if (_pEquipMat != null)
                {
                    if(_pEquipMat.isPiece == true)
                    {
                        _type = MoneyType.Equip;
                    }
                }
                break;
            default:
                // Types at or beyond MoneyType.Count get no money sprite and keep the default
                // scale.
                if ((int)m_IconType < (int)MoneyType.Count)
                {
                    m_MoneyIcon.gameObject.SetActive(true);
                    m_Icon.gameObject.SetActive(false);
                    m_MoneyIcon.SetSprite(TextData.UserPointSpriteName[(int)m_IconType]);
                }
                break;
        }

        if (_type != MoneyType.None)
        {
            MoneyType _iconType = _type;
            if (_type == MoneyType.Mon || _type == MoneyType.SoStn)
            {
                // Unit icons are split across two collections by id: 122 and above use Unit_2, 121
                // and below use Unit_1.
                _iconType = m_nTableID > 121 ? MoneyType.Unit_2 : MoneyType.Unit_1;
            }
            m_sIconAssetName = AssetManager.instance.LoadSpriteCollection(_iconType, textureCompDel);
        }

        // The scale is applied whether or not a collection load was started.
        m_Icon.transform.localScale = Vector3.one * _fScale;
    }

    void textureCompDel(string _name)
    {
        // The loaded collection's sprite is picked by the table id as text, so id 123 selects
        // sprite "123".
        AssetManager.instance.setAssetSprite(_name, m_Icon, m_nTableID.ToString());
    }

    #region 터치로 아이템 정보 팝업

    bool m_bTouch = false;
    bool bTouch
    {
        // Setting the flag opens the item info popup for this item's type and id; clearing it
        // closes the popup.
        set
        {
            m_bTouch = value;
            if (m_bTouch)
            {
                UIManager.instance.make_ItemInfo(new GetItemData(m_IconType, m_nTableID, 1, -1), transform);
            }
            else
            {
                UIManager.instance.release_ItemInfo();
            }
        }
        get { return m_bTouch; }
    }

    Vector3 touchStartPos;

    void Touch_Down()
    {
        bTouch = true;
        touchStartPos = Input.mousePosition;

        // Touch_Move is polled on every input update only while pressed, and Touch_Release removes
        // it again.
        tk2dUIManager.Instance.OnInputUpdate += Touch_Move;

        UIManager.instance.make_ItemInfo(new GetItemData(m_IconType, m_nTableID, 1, -1), transform);
    }

    void Touch_Move()
    {
        if (bTouch == true)
        {
            float f = Mathf.Abs(touchStartPos.y - Input.mousePosition.y);

            // Only vertical movement counts: starting at y 300 and reaching y 278 moves 22, which
            // cancels the touch and closes the popup.
            if (f >= 20f)
            {
                bTouch = false;
            }
        }
    }

    void Touch_Release()
    {
        tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;
		// The delegate fires only if the touch was not cancelled by a drag before release.
		if (bTouch == true && m_Del != null) {
			m_Del (m_IconType, m_nTableID);
		}
        bTouch = false;
    }


    #endregion
}
