/*
 * Lets the player pick one of up to two held etc items, choose a quantity and use it on the
 * server, then shows the level and experience change. Init builds one icon per held item and three
 * parallel lists indexed by selectCursorIndex. Plus, minus, max and typed input all clamp the
 * selected count. Sell sends the request, and the reply updates UserMain, refreshes the inventory,
 * rebuilds the window through Init and opens ChargeTeamExpResult.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChargeTeamExpWindow : UIBase
{
    /// <summary>
    /// When set, OutEvent calls this instead of UIManager.release_UI; the server reply passes it
    /// back into Init so it survives the rebuild.
    /// </summary>
    private Delegate_Void btnOutDel = null;
    public GameObject m_Cursor;
    public GameObject MaskObj;

    public Transform m_ItemIconTr;

    public TextLabel TxtSellPriceText;
    public tk2dUITextInput TK2DTextInput;
    public TextMesh m_SellCountNum;
    public tk2dUIItem m_PlusBtn;
    public tk2dUIItem m_MinusBtn;
    public tk2dUIItem m_MaxBtn;
    public tk2dUIItem m_Btn_Sell;
    public tk2dUIItem m_Btn_Out;

    ItemSellRecieveDel m_ItemSellRecieveDel;
    /// <summary>
    /// Hold-to-repeat state: the button being held, the seconds left until the next automatic step,
    /// and whether any automatic step has fired since the press.
    /// </summary>
    private tk2dUIItem m_selDwonBtn;
    private float m_nDownTime = 0;
    private bool m_bAutoBtnOn = false;

    /// <summary>
    /// Parallel lists that share one index: the held count, the chosen count and the icon for each
    /// shown item; selectCursorIndex picks the entry that every count method reads and writes.
    /// </summary>
    private List<int> m_HaveCount = new List<int>();
    private List<int> m_nCurrentCount = new List<int>();
    private List<Item_IconObj> m_ItemIconList = new List<Item_IconObj>();
    private int selectCursorIndex = 0;

    void Start()
    {
        // Plus and minus repeat while held, so they use down and release events; max acts once per
        // click.
        m_PlusBtn.OnDownUIItem += set_DownCountNum;
        m_MinusBtn.OnDownUIItem += set_DownCountNum;
        m_PlusBtn.OnReleaseUIItem += set_ReleaseCountNum;
        m_MinusBtn.OnReleaseUIItem += set_ReleaseCountNum;
        m_MaxBtn.OnClickUIItem += set_CountNum;

        m_Btn_Sell.OnClick += Sell;
        m_Btn_Out.OnClick += OutEvent;

        TxtSellPriceText.text = TextData.TranscendenceUIText[5];
    }

    public override void BringIn()
    {
        base.BringIn();
        // BringIn opens the window with no out callback, so the mask is shown and closing goes
        // through UIManager.release_UI.
        this.transform.localPosition = new Vector3(0, 3f, (float)-1200);
        Init(null);
    }

    public void Init(Delegate_Void _btnOut)
    {
        btnOutDel = _btnOut;
        // Destroys icons from any earlier Init, so a rebuild after a server reply does not stack
        // new icons on old ones.
        Release_Asset();

        if (btnOutDel == null)
            MaskObj.SetActive(true);
        else
            MaskObj.SetActive(false);
        Dictionary<int, int> etcItemData = UserMain.instance.get_EtcItemDataDic();

        int adjPos = 0;
        m_nCurrentCount.Clear();
        m_HaveCount.Clear();
        int cnt = 0;

        // Checks table IDs 86 and 87 in turn; only items in the dictionary with a count above zero
        // get an icon, placed 100 units apart by adjPos. Example: if only 87 is held, its icon
        // sits at x = 0 and takes index 0.
        for (int i = 0; i < 2; i++)
        {
            if (etcItemData.ContainsKey(86 + i) && UserMain.instance.get_EtcItemCount(86 + i) > 0)
            {
                m_ItemIconList.Add(UIManager.instance.MakeItemIconObj(m_ItemIconTr, new Vector3(adjPos * 100, 0f, -2f)));
                m_ItemIconList[cnt].transform.localScale = Vector3.one;
                m_ItemIconList[cnt].set_IconData(MoneyType.EtcIt, 86 + i, set_ItemInfo, -1, false);

                m_nCurrentCount.Add(1);
                m_HaveCount.Add(UserMain.instance.get_EtcItemCount(m_ItemIconList[cnt].tableID));
                adjPos++;
                cnt++;
            }
        }

        // With no usable item, the window closes itself through OutEvent.
        if (adjPos == 0)
        {
            OutEvent();
        }

        // The pulsing scale component is added only once, because Init runs again after each use.
        if (m_Cursor.GetComponent<MoveScale>() == null)
        {
            MoveScale scaleNum = m_Cursor.gameObject.AddComponent<MoveScale>();
            scaleNum.set_Scale(1f, 1.1f, 0.5f);
        }

        // The cursor is hidden when nothing is listed; otherwise the first icon is selected, which
        // also fills in the count display.
        m_Cursor.SetActive(adjPos == 0 ? false : true);
        if (adjPos > 0)
        {
            set_ItemInfo(m_ItemIconList[0]);
        }
    }

    /// <summary>
    /// Icon click callback passed in through set_IconData. It finds the icon with the same tableID,
    /// moves the cursor onto it 10 units nearer on z, makes it the selected index and refreshes the
    /// count text.
    /// </summary>
    private void set_ItemInfo(Item_IconObj _obj)
    {
        for (int i = 0; i < m_ItemIconList.Count; i++)
        {
            if (m_ItemIconList[i].tableID == _obj.tableID)
            {
                m_Cursor.transform.localPosition = new Vector3(m_ItemIconList[i].transform.localPosition.x, m_ItemIconList[i].transform.localPosition.y, m_ItemIconList[i].transform.localPosition.z - 10f);
                selectCursorIndex = i;
            }
        }
        set_CurrentCount();
    }

    private void set_DownCountNum(tk2dUIItem _Btn)
    {
        // The first automatic step comes 0.3 s after the press; Touch_CountBtnUpdate then runs on
        // every tk2d input update until release.
        m_nDownTime = 0.3f;
        m_selDwonBtn = _Btn;
        m_bAutoBtnOn = false;
        tk2dUIManager.Instance.OnInputUpdate += Touch_CountBtnUpdate;
    }

    private void set_ReleaseCountNum(tk2dUIItem _Btn)
    {
        // Unsubscribing first stops the repeat. A short tap that never auto-fired still gets
        // exactly one step here, while a hold gets no extra step on release.
        tk2dUIManager.Instance.OnInputUpdate -= Touch_CountBtnUpdate;
        if (m_selDwonBtn != null)
        {
            if (!m_bAutoBtnOn)
                set_CountNum(m_selDwonBtn);
        }
        m_selDwonBtn = null;
    }

    private void Touch_CountBtnUpdate()
    {
        if (m_selDwonBtn != null)
        {
            m_nDownTime -= Time.deltaTime;
            if (m_nDownTime <= 0f)
            {
                m_bAutoBtnOn = true;
                // After the first automatic step, repeats come every 0.1 s while the button is
                // held.
                m_nDownTime = 0.1f;
                set_CountNum(m_selDwonBtn);
            }
        }
    }

    private void set_CountNum(tk2dUIItem _Btn)
    {
        // Plus raises the count by one up to the held count, or pulls it back down if it is above.
        // Minus lowers it by one down to 1, or lifts it to 1 if it is below. Max sets it to the
        // held count.
        if (_Btn == m_PlusBtn)
        {
            if (m_nCurrentCount[selectCursorIndex] < m_HaveCount[selectCursorIndex])
            {
                m_nCurrentCount[selectCursorIndex]++;
            }
            else if (m_nCurrentCount[selectCursorIndex] > m_HaveCount[selectCursorIndex])
            {
                m_nCurrentCount[selectCursorIndex] = m_HaveCount[selectCursorIndex];
            }
        }
        else if (_Btn == m_MinusBtn)
        {
            if (m_nCurrentCount[selectCursorIndex] > 1)
            {
                m_nCurrentCount[selectCursorIndex]--;
            }
            else if (m_nCurrentCount[selectCursorIndex] < 1)
            {
                m_nCurrentCount[selectCursorIndex] = 1;
            }
        }
        else if (_Btn == m_MaxBtn)
        {
            m_nCurrentCount[selectCursorIndex] = m_HaveCount[selectCursorIndex];
        }

        // Hard cap on every result: with 12000 held, max gives 12000 and this trims it to 9999.
        if (m_nCurrentCount[selectCursorIndex] > 9999)
        {
            m_nCurrentCount[selectCursorIndex] = 9999;
        }
        set_CurrentCount();
    }

    private void set_CurrentCount()
    {
        // StatInfoText[9] is formatted with the chosen count as {0} and the held count as {1}; the
        // input label mirrors the chosen count.
        m_SellCountNum.text = string.Format(TextData.StatInfoText[9], m_nCurrentCount[selectCursorIndex], m_HaveCount[selectCursorIndex]);
        TK2DTextInput.inputLabel.text = m_nCurrentCount[selectCursorIndex].ToString();
    }

    void Update()
    {
        // Polls the text input every frame for a finished keyboard entry.
        CheckInputDisplay();
    }

    private void CheckCountEnough()
    {
        // Clamps the selected count into 1..held, then to at most 9999. Example: with 12 held,
        // typing 50 gives 12, and typing 0 or -3 gives 1.
        if (m_nCurrentCount[selectCursorIndex] > m_HaveCount[selectCursorIndex])
        {
            m_nCurrentCount[selectCursorIndex] = m_HaveCount[selectCursorIndex];
        }
        else if (m_nCurrentCount[selectCursorIndex] < 1)
        {
            m_nCurrentCount[selectCursorIndex] = 1;
        }

        if (m_nCurrentCount[selectCursorIndex] > 9999)
        {
            m_nCurrentCount[selectCursorIndex] = 9999;
        }
        set_CurrentCount();
    }

    public void CheckInputDisplay()
    {
        // Acts only once the keyboard reports done and some text was entered; the input is reset
        // after the count is applied.
        if (TK2DTextInput.KeyboardDone())
        {
            if (!string.IsNullOrEmpty(TK2DTextInput.Text))
            {
                // Non-numeric or out-of-range text keeps the current count.
                int parsedCount;
                if (int.TryParse(TK2DTextInput.Text, out parsedCount))
                    m_nCurrentCount[selectCursorIndex] = parsedCount;
                CheckCountEnough();
                TK2DTextInput.InputTextReset();
            }
        }
    }

    void Sell()
    {
        int nAdjust = 30;
        if (TableDataManager.instance.get_EtcItemTableData(m_ItemIconList[selectCursorIndex].tableID) != null)
            nAdjust = TableDataManager.instance.get_EtcItemTableData(m_ItemIconList[selectCursorIndex].tableID).val * m_nCurrentCount[selectCursorIndex];

        // Sends the selected item's tableID and chosen count; UseWtBellItemReceive handles the
        // reply.
        NetManager.instance.Send_UseEtcIt(3, m_ItemIconList[selectCursorIndex].tableID, m_nCurrentCount[selectCursorIndex], 0, 0, UseWtBellItemReceive);
    }

    void UseWtBellItemReceive(Dictionary<string, object> data)
    {
        SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
        // Level and experience are read before updatePlayerLvExp overwrites them, so the result
        // window can show the old values beside the new ones from the reply.
        int _BeforeLV = UserMain.instance.playerLv;
        int _BeforeExp = UserMain.instance.playerExp;
        int _AfterLV = JsonDecode.toInt(JsonKey.TarGrd, data);
        int _AfterExp = JsonDecode.toInt(JsonKey.TarExp, data);
        int curCount = JsonDecode.toInt(JsonKey.EtcItCnt, data);
        // The held count of the used item is replaced by the EtcItCnt value the server returns.
        UserMain.instance.updateSeverPoint(MoneyType.EtcIt, m_ItemIconList[selectCursorIndex].tableID, curCount);
        UserMain.instance.updatePlayerLvExp(_AfterLV, _AfterExp);

        // Refreshes the inventory for the used item if it is open. This and the line above read
        // m_ItemIconList before Init below clears and rebuilds it.
        UIBase findUI = UIManager.instance.FindUIBase(UI_InfoType.Inventory_Main);
        if (findUI != null)
        {
            UI_Inventory invenUI = findUI.gameObject.GetComponent<UI_Inventory>();
            invenUI.EtcItemRefreshDel(m_ItemIconList[selectCursorIndex].tableID);
        }
        // Rebuilds icons and counts from the updated holdings with the same out callback; if
        // nothing is left, Init closes the window.
        Init(btnOutDel);
        // Opens the result window, then looks it up to hand over the before and after values.
        UIManager.instance.addUIMenu(UI_InfoType.ChargeTeamExpResult, null);
        findUI = UIManager.instance.FindUIBase(UI_InfoType.ChargeTeamExpResult);
        if(findUI != null)
        {
            ChargeTeamExpResult resultUI = findUI.gameObject.GetComponent<ChargeTeamExpResult>();
            resultUI.SetData(_BeforeLV, _BeforeExp, _AfterLV, _AfterExp);
        }
    }

    void Release_Asset()
    {
        // Each icon is released and destroyed at once, from last to first, before the list is
        // emptied.
        for (int i = m_ItemIconList.Count - 1; i >= 0; i--)
        {
            m_ItemIconList[i].Release();
            GameObject.DestroyImmediate(m_ItemIconList[i].gameObject);
        }
        m_ItemIconList.Clear();
    }

    public void OutEvent()
    {
        Release_Asset();
        // Closes through the caller's callback if one was given, otherwise through UIManager; the
        // window's own GameObject is destroyed in both cases.
        if (btnOutDel != null)
        {
            btnOutDel();
        }
        else
        {
            UIManager.instance.release_UI();
        }
        Destroy(gameObject);
    }
}
