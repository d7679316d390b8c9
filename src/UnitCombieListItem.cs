/*
 * A party-combination row with an icon, a title, info text and a line of unit icons. Unit icons
 * are pooled in m_unitIconList and laid out 120 apart. There are three ways to fill the row:
 * setUnitMainData puts the owner unit first, then the other members; setCombieBookData lists every
 * member; setParyInfoData lists the members, checks whether all are owned and sets up the party
 * buttons. Each of these skips all work when the combination idx equals the cached m_nCombieIDX.
 * The party buttons pass the combination to the current UIBase and then refresh the
 * combination-book popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitCombieListItem : MonoBehaviour
{
    public TextReSize m_title;
    public Transform m_unitIconTrans;
    public tk2dSprite m_combieIcon;
    public TextReSize m_infoText;
    public TextLabel m_unitText;
    public GameObject m_UnitIconPrefab;
    public GameObject m_pCombieOnObjs;
    public GameObject m_enableSprite;

    Vector3 listPos;
    List<Unit_IconObj> m_unitIconList = new List<Unit_IconObj>();
    /// <summary>
    /// Horizontal step between unit icons; listPos.x advances by this after each icon.
    /// </summary>
    float listWid = 120f;
    int m_nCombieIDX;

    /// <summary>
    /// Collects member names as "A,B,C,"; each setup trims the last comma before showing the text.
    /// </summary>
    System.Text.StringBuilder unitNameBuilder = new System.Text.StringBuilder(16);

    // 활성화
    bool isEnableState = false;

    [Header("[Party Btns]")]
    public tk2dUIItem BtnPartyAdd;                  // 파티 추가 버튼 ( 특정 파티 조합중에 껴있는 유닛 강화 가능 버튼)
    public tk2dUIItem BtnPartyRemove;               // 파티 제거 버튼 ( 특정 파티 조합중에 껴있는 유닛 강화 가능 버튼)
    public TextReSize TxtBtnPartyAdd;              // 파티 추가 버튼 텍스트 ( 위 버튼의 텍스트 쓰기 )
    public TextReSize TxtBtnPartyRemove;           // 파티 제거 버튼 텍스트 ( 위 버튼의 텍스트 쓰기 )

    [Header("[Party Btns Bg]")]
    public tk2dSlicedSprite ImgPartyBtnGrayBack;    // 파티 버튼 없이 회색빠진 배경
    public tk2dSlicedSprite ImgPartyBtnBackOn;      // 파티 버튼 없는 배경
    public tk2dSlicedSprite ImgPartyBtnBack;        // 파티 버튼 배경

    UnitPartyCombieBookPopup combieBookPopup;
    PartyCombieTableData partyCombieTableData;

    void Awake()
    {
        // Rows without party buttons skip the hookup; every method that touches the buttons checks
        // for null in the same way.
        if (BtnPartyAdd == null) return;

        BtnPartyAdd.OnClick += OnClick_PartyAdd;
        BtnPartyRemove.OnClick += OnClick_PartyRemove;

        BtnPartyAdd.gameObject.SetActive(false);
        BtnPartyRemove.gameObject.SetActive(false);
    }

    public void Release()
    {
        // Releases every pooled icon and empties the pool, so the next setup instantiates new
        // icons.
        for (int i = m_unitIconList.Count - 1; i >= 0; i--)
        {
            m_unitIconList[i].Release();
        }
        m_unitIconList.Clear();
    }

    void setBaseInfo(PartyCombieTableData _pData, bool isOn)
    {
        // Hides the on-state objects for every setup; setParyInfoData turns them back on to match
        // its state.
        if (m_pCombieOnObjs != null)
        {
            m_pCombieOnObjs.SetActive(false);
            m_enableSprite.SetActive(false);
        }

        m_combieIcon.SetSprite(TextData.getSpriteName(TextData.CombieIcon, (int)(_pData.statType)));

        m_title.text = _pData.CombieName;    
        m_title.color = isOn ? Color.white : Color.gray;

        m_infoText.text = _pData.getInfo();
    }

    Unit_IconObj make_UnitListItem()
    {
        GameObject _iconObj = Instantiate(m_UnitIconPrefab) as GameObject;
        _iconObj.transform.parent = m_unitIconTrans;
        _iconObj.transform.localPosition = listPos;
        _iconObj.transform.localScale = Vector3.one;

        return _iconObj.GetComponent<Unit_IconObj>();
    }

    void addUnitIcon(int nIndex, UnitTableData _pTable, bool bHave)
    {
        Unit_IconObj _icon = null;

        // Icons past the pool's end are instantiated at the current listPos. Existing ones are
        // released and reused where they already sit. Tracing from listPos 0: the icons land at x
        // = 0, 120 and 240.
        if (nIndex >= m_unitIconList.Count)
        {
            _icon = make_UnitListItem();
            m_unitIconList.Add(_icon);
        }
        else
        {
            _icon = m_unitIconList[nIndex];
            _icon.Release();
        }
        listPos.x += listWid;

        _icon.gameObject.SetActive(true);

        // Owned units are drawn with 1 and unowned ones with 13, and unowned icons are locked.
        _icon.set_UnitData(_pTable, bHave ? 1 : 13);
        _icon.set_Lock(!bHave);

        unitNameBuilder.Append(_pTable.name);
        unitNameBuilder.Append(",");
    }

    public void setUnitMainData(PartyCombieTableData _pData, int nOwnerTableID)
    {
        // The rebuild only happens for a new combination; calling again with the same idx leaves
        // the row unchanged.
        if (m_nCombieIDX != _pData.idx)
        {
            for (int i = m_unitIconList.Count - 1; i >= 0; i--)
            {
                // Every pooled icon is hidden first. addUnitIcon shows only the ones it uses, so
                // leftovers from a longer combination stay hidden.
                m_unitIconList[i].gameObject.SetActive(false);
            }

            m_nCombieIDX = _pData.idx;
            setBaseInfo(_pData, true);
            listPos = Vector3.zero;

            UnitTableData _pTable = TableDataManager.instance.get_UnitTable(nOwnerTableID);

            unitNameBuilder.Remove(0, unitNameBuilder.Length);

            int _index = 0;
            // The owner always comes first and counts as owned. Members that are zero or below, or
            // equal to the owner, are skipped, so the owner is not shown twice.
            addUnitIcon(_index++, _pTable, true);

            for (int i = 0; i < _pData.aCombieUnit.Length; i++)
            {
                if (_pData.aCombieUnit[i] > 0 && _pData.aCombieUnit[i] != nOwnerTableID)
                {
                    _pTable = TableDataManager.instance.get_UnitTable(_pData.aCombieUnit[i]);
                    addUnitIcon(_index++, _pTable, UserMain.instance.haveUnit(_pData.aCombieUnit[i]));
                }
            }

            // With no names added, the length stays 0 and m_unitText keeps its earlier text.
            if ( unitNameBuilder.Length > 1)
            {
                unitNameBuilder.Remove(unitNameBuilder.Length - 1, 1);
                m_unitText.text = unitNameBuilder.ToString();
            }
        }
    }

    public void setCombieBookData(PartyCombieTableData _pData)
    {
        if (m_nCombieIDX != _pData.idx)
        {
            m_nCombieIDX = _pData.idx;
            setBaseInfo(_pData, true);
            listPos = Vector3.zero;
            UnitTableData _pTable = null;

            unitNameBuilder.Remove(0, unitNameBuilder.Length);

            // The pool slot is the table slot i, not a running count, and pooled icons are not
            // hidden beforehand.
            for (int i = 0; i < _pData.aCombieUnit.Length; i++)
            {
                if (_pData.aCombieUnit[i] > 0)
                {
                    _pTable = TableDataManager.instance.get_UnitTable(_pData.aCombieUnit[i]);
                    addUnitIcon(i, _pTable, UserMain.instance.haveUnit(_pData.aCombieUnit[i]));
                }
            }

            if (unitNameBuilder.Length > 1)
            {
                unitNameBuilder.Remove(unitNameBuilder.Length - 1, 1);
                m_unitText.text = unitNameBuilder.ToString();
            }
        }
    }

    public void setParyInfoData( PartyCombieTableData _pData, bool isOn, List<int> _partyUnitList, UnitPartyCombieBookPopup _combieBookPopup )
    {
        if (m_nCombieIDX != _pData.idx)
        {
            partyCombieTableData = _pData;
            // These two fields are set only here, so PartyAddRemove depends on this setup having
            // run.
            combieBookPopup = _combieBookPopup;

            for (int i = m_unitIconList.Count - 1; i >= 0; i--)
            {
                m_unitIconList[i].gameObject.SetActive(false);
            }

            m_nCombieIDX = _pData.idx;
            setBaseInfo(_pData, isOn);
            unitNameBuilder.Remove(0, unitNameBuilder.Length);
            listPos = Vector3.zero;
            UnitTableData _pTable = null;
            int _index = 0;

            // The flag starts true and turns false at the first member the user does not own.
            isEnableState = true;

            for (int i = 0; i < _pData.aCombieUnit.Length; i++)
            {
                if (_pData.aCombieUnit[i] > 0)
                {
                    _pTable = TableDataManager.instance.get_UnitTable(_pData.aCombieUnit[i]);
                    addUnitIcon(_index++, _pTable, UserMain.instance.haveUnit(_pData.aCombieUnit[i]));

                    if (isEnableState)
                    {
                        if (!UserMain.instance.haveUnit(_pData.aCombieUnit[i]))
                        {
                            isEnableState = false;
                        }
                    }
                }
            }

            if (unitNameBuilder.Length > 1)
            {
                unitNameBuilder.Remove(unitNameBuilder.Length - 1, 1);
                m_unitText.text = unitNameBuilder.ToString();
            }

            // An on row shows its on objects. An off row shows the enable sprite only when every
            // member is owned. The title stays white in either case and is gray otherwise.
            m_pCombieOnObjs.SetActive(isOn);
            m_enableSprite.SetActive(!isOn && isEnableState);
            m_title.color = (isOn || isEnableState) ? Color.white : Color.gray;

            SetPartyBg();
            SetPartyBtn(isOn);
        }
    }

    public void SetPartyBg()
    {
        if (ImgPartyBtnBack == null) return;

        Vector2 dim = ImgPartyBtnBackOn.dimensions;
        // All three backgrounds get the same width of 590.44, and their heights are kept.
        dim.x = 590.44f;
        ImgPartyBtnBackOn.dimensions = dim;

        dim = ImgPartyBtnBack.dimensions;
        dim.x = 590.44f;
        ImgPartyBtnBack.dimensions = dim;

        dim = ImgPartyBtnGrayBack.dimensions;
        dim.x = 590.44f;
        ImgPartyBtnGrayBack.dimensions = dim;
    }

    public void SetPartyBtn( bool _isUse )
    {
        if (TxtBtnPartyAdd == null) return;

        BtnPartyAdd.gameObject.SetActive(true);
        BtnPartyRemove.gameObject.SetActive(true);

        TxtBtnPartyRemove.text = TextData.NewStageUIText[6];
        TxtBtnPartyAdd.text = TextData.NewStageUIText[7];

        // The remove button shows while the combination is in use. The add button shows only when
        // it is not in use and every member is owned.
        BtnPartyRemove.gameObject.SetActive( _isUse );

        if (isEnableState)
        {
            BtnPartyAdd.gameObject.SetActive( !(_isUse) );
        }
        else
        {
            BtnPartyAdd.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 파티에 추가하는 버튼 (강화도 가능한 유닛을 파티에 추가)
    /// </summary>
    public void OnClick_PartyAdd()
    {
        if (!isEnableState) return;
        // The need count starts at 3 and drops once for each empty slot and once for each member
        // already in the party. For example, members {10, 20, 0} with party [10, 33] give 3 - 1 -
        // 1 = 1.
        int _needUnitCount = 3;
        int _currUnitCount = 5;

        // 체크할 유닛 갯수
        for (int i = 0; i < partyCombieTableData.aCombieUnit.Length; i++)
        {
            if (partyCombieTableData.aCombieUnit[i] == 0)
            {
                _needUnitCount--;
            }
        }

        // 이미 파티에 있는 유닛은 필요갯수에서 제외
        for (int i = 0; i < partyCombieTableData.aCombieUnit.Length; i++)
        {
            for (int j = 0; j < UserMain.instance.UINowPartyUnitList.Count; j++)
            {
                if (UserMain.instance.UINowPartyUnitList[j] == partyCombieTableData.aCombieUnit[i])
                {
                    _needUnitCount--;
                }
            }
        }

        // (5마리가 채워져 있는데) || (현 파티 유닛숫자가 5 에서 빼서 필요갯수보다 적을경우)
        if (UserMain.instance.UINowPartyUnitList.Count >= _currUnitCount || (_currUnitCount - UserMain.instance.UINowPartyUnitList.Count) < _needUnitCount )
        {
            PopUpManager.instance.addTimePopDialog(TextData.NewStageUIText[8]);
            return;
        }

        PartyAddRemove( true );
    }

    /// <summary>
    /// 파티에서 제거하는 버튼 (강화도 가능한 유닛 제거)
    /// </summary>
    public void OnClick_PartyRemove()
    {
        PartyAddRemove( false );
    }

    /// <summary>
    /// 버튼 클릭시 파티관리 UI 로 돌아가기 / 파티 조건 * 해당 되는/안되는 유닛 추가/제거
    /// </summary>
    /// <param name="_isAdd">true면 추가하기. false면 제거하기</param>
    public void PartyAddRemove( bool _isAdd )
    {
        // The current UIBase does the actual add or remove. The popup then rebuilds its list to
        // show the new party state.
        UIBase uiBase = UIManager.instance.NowUiBase();

        if (_isAdd)
        {
            uiBase.PartyAdd( partyCombieTableData );
        }
        else
        {
            uiBase.PartyRemove( partyCombieTableData );
        }

        combieBookPopup.RefreshPartyList();
    }
}
