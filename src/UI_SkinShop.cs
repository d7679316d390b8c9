/*
 * Shows unit skins in a horizontal scroll list that reuses a fixed pool of item objects instead of
 * one object per skin. The first BringIn wires the buttons, loads the skin table, builds the pool
 * and applies the Have filter; every BringIn then refreshes the money labels and item button
 * states. set_Type filters the table into the sorted list, binds the first items and resets the
 * scroll. On each scroll event, UpdateListGraphics computes the first visible index and moves
 * pooled items from one end of the row to the other, rebinding their data. The pool and the scroll
 * logic share m_nFirstVisibleItemIndex and each item's ListIndex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


public class UI_SkinShop : UIBase {
    /// <summary>
    /// Sorted-list index held by the leftmost pooled item; UpdateListGraphics compares it with the
    /// newly computed index to decide how many items to move.
    /// </summary>
    private int m_nFirstVisibleItemIndex;
    /// <summary>
    /// Scroll distance in content units, recomputed from the normalized scroll value on each
    /// scroll.
    /// </summary>
    private float m_nScrollOffset;
    private int m_nNowVisibleIndex;

    public tk2dUIItem m_BackBtn;
    public tk2dUIItem m_BuyGoldBtn;
    public tk2dUIItem m_BuyDiaBtn;

    public TextReSize[] m_MoneyText;
    public tk2dUIItem[] m_TypeBtn;
    public tk2dSlicedSprite[] m_TypeBtnImg;

    List<UnitSkinTableData> m_SkinTableList = null;
    private List<UnitSkinTableData> skinTableList { get { return m_SkinTableList; } }
    #region SortList
    private List<UnitSkinTableData> m_SortSkinTableList = new List<UnitSkinTableData>();
    private List<UnitSkinTableData> sortSkinTableList { get { return m_SortSkinTableList; } }
    #endregion
    #region InfiniteScroll
    public tk2dUIScrollableArea m_Scroll;
    UnityEngine.Object m_SkinListObj;
    public Transform m_ListTr;
    private Vector3 listItemPos;
    /// <summary>
    /// The x position of slot 0 and the spacing between slots: slot n sits at -405 + 230·n, so slot
    /// 3 is at 285.
    /// </summary>
    private float m_StartX = -405.0f;
    private float ListItemWidth = 230.0f;
    private Vector3 m_ListItemPos = Vector3.zero;
    /// <summary>
    /// This is the starting value for set_Type's same-type check; the first filter applies only if
    /// its type differs from it.
    /// </summary>
    private SkinSortType m_SortType = SkinSortType.Max;

    /// <summary>
    /// Size of the recycled pool; the list never holds more item objects than this, however many
    /// skins pass the filter.
    /// </summary>
    private int m_nMaxListNum = 8;
    private List<UnitSkinListItem> m_UnitSkinObjList = new List<UnitSkinListItem>();
    #endregion
    #region User Point
    /// <summary>
    /// Matched by index with m_MoneyText: label i shows the player's amount of entry i here, so
    /// m_MoneyText must not have more entries than this array.
    /// </summary>
    MoneyType[] m_MoneyTypeArr = { MoneyType.GoBell, MoneyType.Gold, MoneyType.RedCo, MoneyType.BlkCo, MoneyType.ActPw, MoneyType.HnrCo };
    #endregion

    /// <summary>
    /// Gate for OnScroll's relayout; while it is false, scroll events leave the pooled items where
    /// they are.
    /// </summary>
    private bool m_bUpDateScroll = true;

    public override void BringIn()
    {
        base.BringIn();
        UIManager.instance.hide_BotBtn(true);
        UIManager.instance.hide_TopUI(true);

        // Handlers and the pool are created only on the first BringIn, so later calls do not add
        // handlers twice.
        if (m_bInit == false)
        {
            m_BackBtn.OnClick       += BackBtnUI;
            m_BuyGoldBtn.OnClick    += Touch_Gold;
            m_BuyDiaBtn.OnClick     += Touch_GoBell;

            for(int i = 0; i < m_TypeBtn.Length; ++i )
            {
                m_TypeBtn[i].OnClickUIItem += click_TypeBtn;
            }

            m_bInit = true;
            // init must run after the handlers are wired. It loads the table before building the
            // pool, and filters last, because set_Type indexes m_UnitSkinObjList up to
            // m_nMaxListNum.
            init();
        }

        Refresh();
    }

    public override void refreshValue()
    {
        base.refreshValue();
        Refresh();
    }

    void init()
    {
        m_SkinTableList = TableDataManager.instance.get_SkinTableData();
        Init_InfiniteScroll();
        set_Type(SkinSortType.Have);
    }

    void Init_InfiniteScroll()
    {
        GameObject obj = null;
        UnitSkinListItem item = null;
        for (int i = 0; i < m_nMaxListNum; ++i)
        {
            // Each pooled item is named after its pool slot, parented to m_ListTr and given
            // Refresh as a callback.
            obj = UnityEngine.Object.Instantiate(Resources.Load("UI_RH/ListItem/UnitSkinListItem")) as GameObject;

            obj.name = i.ToString();
            item = obj.GetComponent<UnitSkinListItem>();
            obj.transform.parent = m_ListTr;
            item.init(Refresh);
            m_UnitSkinObjList.Add(item);
        }
    }

    public override void backPopUp()
    {
        // The pool is released and the list emptied before the base class handles the back action.
        Release();
        base.backPopUp();
    }

    void Release()
    {
        for (int i = 0; i < m_UnitSkinObjList.Count; ++i)
        {
            m_UnitSkinObjList[i].Release();
        }

        m_UnitSkinObjList.Clear();
    }

    public void Refresh()
    {
        UpdateUserPointAll();
    }

    void BackBtnUI()
    {
        UIManager.instance.release_UI();
        UIManager.instance.BringIn_UI();
    }

    void set_Type(SkinSortType _type)
    {
        // Tapping the active filter again does nothing, so the list and scroll position are kept.
        if (_type == m_SortType)
        {
            return;
        }

        m_SortType = _type;


        int unitID = 0;
        UnitTableData tableData = null;
        sortSkinTableList.Clear();
        for (int i = 0; i <skinTableList.Count; ++i)
        {
            unitID = skinTableList[i].m_nUnitTableID;
            // Rows with unit ID 0 are skipped under every filter.
            if (unitID == 0)
            {
                continue;
            }

            tableData = TableDataManager.instance.get_UnitTable(unitID);

            switch(m_SortType)
            {
                case SkinSortType.Have:
                    // Have keeps only skins whose unit the player owns.
                    if(!UserMain.instance.haveUnit(unitID))
                    {
                        continue;
                    }
                break;
                case SkinSortType.Tanker:
                case SkinSortType.Dealer:
                case SkinSortType.Supporter:
                    // The job filters compare numeric values, so the Tanker, Dealer and Supporter
                    // sort types must share values with the matching job types.
                    if ((int)tableData.jobType != (int)m_SortType)
                    {
                        continue;
                    }
                break;
            }
            sortSkinTableList.Add(skinTableList[i]);
        }

        // Only the first m_nMaxListNum filtered skins are bound, and items past the filtered count
        // are hidden. With 5 skins, items 0–4 show at x -405 through 515, and items 5–7 are
        // hidden.
        for (int i = 0; i < m_nMaxListNum; ++i)
        {
            if (i >= sortSkinTableList.Count)
            {
                m_UnitSkinObjList[i].gameObject.SetActive(false);
            }
            else
            {
                m_UnitSkinObjList[i].gameObject.SetActive(true);
                update_SkinListItem(i, i, sortSkinTableList[i], sortSkinTableList.Count);
                m_ListItemPos.x = m_StartX + (i * ListItemWidth);
                m_UnitSkinObjList[i].transform.localPosition = m_ListItemPos;
            }
        }


        // Content spans every filtered skin, not just the pooled ones; 20 skins give 4600 units.
        m_Scroll.ContentLength = ListItemWidth * sortSkinTableList.Count;
        m_Scroll.Value = 0f;

        bool bIsTypeBtn = false;
        for (int i = 0; i < m_TypeBtnImg.Length; ++i)
        {
            // The highlighted image is the one whose index equals the sort type's numeric value.
            bIsTypeBtn = (i == (int)m_SortType ? true : false);
            m_TypeBtnImg[i].SetSprite(bIsTypeBtn ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
        }
    }

    #region User Point
    void UpdateUserPointAll()
    {
        for (int i = 0; i < m_MoneyText.Length; ++i )
        {
            m_MoneyText[i].text = UserMain.instance.playerPoint(m_MoneyTypeArr[i]).ToString();
        }

        // Every pooled item refreshes its button state here, visible or not.
        for(int i = 0; i < m_UnitSkinObjList.Count; ++i)
        {
            m_UnitSkinObjList[i].updateBtnState();
        }
    }
    #endregion

    private void update_SkinListItem(int i, int _nListIndex, UnitSkinTableData _pData, int _maxCount)
    {
        m_UnitSkinObjList[i].ListIndex = _nListIndex;
        m_UnitSkinObjList[i].set_UnitSkin(_pData);
        // The decoration line is hidden only on the last skin of the filtered list.
        m_UnitSkinObjList[i].set_ActiveDecoLine(!(_nListIndex == _maxCount - 1));
    }

    /// <summary>
    /// Finds the pooled item now showing sorted index nNowIndex, moves it to slot nNextIndex and
    /// rebinds it to that skin. If no item holds nNowIndex, nothing moves.
    /// </summary>
    void listItemMove(int nNowIndex, int nNextIndex)
    {
        for (int i = 0; i < m_UnitSkinObjList.Count; ++i)
        {
            if (m_UnitSkinObjList[i].ListIndex == nNowIndex)
            {
                listItemPos = m_UnitSkinObjList[i].transform.localPosition;
                listItemPos.x = m_StartX + (nNextIndex * ListItemWidth);
                m_UnitSkinObjList[i].transform.localPosition = listItemPos;
                update_SkinListItem(i, nNextIndex, m_SortSkinTableList[nNextIndex], m_SortSkinTableList.Count);
                break;
            }
        }
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps a single scroll handler across
        // hide and show.
        m_Scroll.OnScroll += OnScroll;
    }

    void OnDisable()
    {
        m_Scroll.OnScroll -= OnScroll;
    }

    void OnScroll(tk2dUIScrollableArea scrollableArea)
    {
        if (m_bUpDateScroll == true)
        {
            UpdateListGraphics();
        }
    }

    void UpdateListGraphics()
    {
        // Value is normalized from 0 to 1 over the scrollable range. With 20 skins (4600 units), a
        // 1000-unit view and Value 0.5, the offset is 0.5 × 3600 = 1800.
        m_nScrollOffset = m_Scroll.Value * (m_Scroll.ContentLength - m_Scroll.VisibleAreaLength);


        // 1800 / 230 floors to 7. The clamp keeps the index between 0 and Count − 8 (12 for 20
        // skins), so the pool never runs past the list end; with 8 or fewer skins it stays 0.
        m_nNowVisibleIndex = Mathf.FloorToInt((float)m_nScrollOffset / ListItemWidth);
        m_nNowVisibleIndex = Mathf.Clamp(m_nNowVisibleIndex, 0, Mathf.Max(0, m_SortSkinTableList.Count - m_nMaxListNum));

        if (m_nNowVisibleIndex >= 0 && m_nNowVisibleIndex <= m_SortSkinTableList.Count - m_nMaxListNum)
        {
            if (m_nFirstVisibleItemIndex != m_nNowVisibleIndex)
            {
                // Scrolling forward: each step moves the item at the old first index to just past
                // the current last slot. Going from 5 to 7, index 5 moves to slot 13, then index 6
                // moves to slot 14.
                if (m_nFirstVisibleItemIndex < m_nNowVisibleIndex)
                {
                    for (int i = m_nFirstVisibleItemIndex + 1; i <= m_nNowVisibleIndex; ++i)
                    {
                        listItemMove(m_nFirstVisibleItemIndex, i + m_nMaxListNum - 1);
                        m_nFirstVisibleItemIndex++;
                    }
                }
                else
                {
                    // Scrolling back: the item in the current last slot (first + 7) moves to the
                    // new first slot. Going from 7 to 5, slot 14 moves to 6, then slot 13 moves to
                    // 5.
                    for (int i = m_nFirstVisibleItemIndex - 1; i >= m_nNowVisibleIndex; --i)
                    {
                        listItemMove(m_nFirstVisibleItemIndex + m_nMaxListNum - 1, i);
                        m_nFirstVisibleItemIndex--;
                    }
                }

                m_nFirstVisibleItemIndex = m_nNowVisibleIndex;
            }
        }
    }

    void click_TypeBtn(tk2dUIItem _typeBtn)
    {
        SkinSortType pType = SkinSortType.Have;

        // Button 3 selects Have and buttons 0–2 select the jobs; a button matching none of them
        // also falls back to Have.
        if (_typeBtn == m_TypeBtn[3])
        {
            pType = SkinSortType.Have;
        }
        else if (_typeBtn == m_TypeBtn[0])
        {
            pType = SkinSortType.Tanker;
        }
        else if (_typeBtn == m_TypeBtn[1])
        {
            pType = SkinSortType.Dealer;
        }
        else if (_typeBtn == m_TypeBtn[2])
        {
            pType = SkinSortType.Supporter;
        }

        set_Type(pType);
    }

    void Touch_GoBell()
    {
        // With in-app purchasing off, only a timed notice is shown.
        if (GameData.InAppOn == false)
        {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[39]);
            return;
        }

        // If the cash shop is already the current UI, it switches to its GoBell page; otherwise
        // all UI is dismissed and the cash shop is opened.
        if (UIManager.instance.NowUiBase().uiInfoType == UI_InfoType.CashShopUI)
        {
            UIManager.instance.NowUiBase().GetComponent<CashShopUI>().goToGoBellShop();
        }
        else
        {
            UIManager.instance.Dismiss_AllUI();
            UIManager.instance.addUIMenu(UI_InfoType.CashShopUI, null);
        }
    }

    void Touch_Gold()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.ChargeGoldPopUp, (PopupData)null);
    }
}
