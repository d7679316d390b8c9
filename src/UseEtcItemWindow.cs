/*
 * Shows a picker for up to four consecutive etc-item table IDs, starting at m_nStartIndex, that
 * the user holds, and lets the user choose how many of the selected one to use. Init rebuilds
 * three parallel lists that share an index: icons, chosen counts and held counts, and
 * selectCursorIndex points into all three. Counts change through plus, minus and max buttons (plus
 * and minus auto-repeat while held) or typed keyboard input, and each is clamped to 1..held and at
 * most 9999. Sell sends a use request, and its reply updates the stored count, shows any granted
 * items and calls Init again. OutEvent tears the window down.
 */
using UnityEngine;
using System.Collections.Generic;

public class UseEtcItemWindow : UIBase {



    /// <summary>
    /// Close callback given to Init; when null the mask is shown and closing falls back to
    /// UIManager.release_UI.
    /// </summary>
    private Delegate_Void btnOutDel;
    /// <summary>
    /// Index into m_ItemIconList, m_nCurrentCount and m_HaveCount for the item under the cursor.
    /// </summary>
    private int selectCursorIndex;


    public GameObject m_Cursor;
    public GameObject MaskObj;

    public Transform m_ItemIconTr;
    private List<Item_IconObj> m_ItemIconList = new List<Item_IconObj>();
    public TextLabel TxtSellPriceText;
    public tk2dUITextInput TK2DTextInput;

    public TextMesh m_SellCountNum;
    private List<int> m_HaveCount = new List<int>();
    private List<int> m_nCurrentCount = new List<int>();
    public tk2dUIItem m_PlusBtn;
    public tk2dUIItem m_MinusBtn;
    public tk2dUIItem m_MaxBtn;
    public tk2dUIItem m_Btn_Sell;
    public tk2dUIItem m_Btn_Out;

    private ItemSellRecieveDel m_ItemSellRecieveDel;

    void Start() {
        m_PlusBtn.OnDownUIItem += set_DownCountNum;
        m_MinusBtn.OnDownUIItem += set_DownCountNum;
        m_PlusBtn.OnReleaseUIItem += set_ReleaseCountNum;
        m_MinusBtn.OnReleaseUIItem += set_ReleaseCountNum;
        m_MaxBtn.OnClickUIItem += set_CountNum;
        m_Btn_Sell.OnClick += Sell;
        m_Btn_Out.OnClick += OutEvent;

        TxtSellPriceText.text = TextData.TranscendenceUIText[5];
    }

    /// <summary>
    /// Opening through BringIn always passes a null callback, so MaskObj is shown and OutEvent uses
    /// release_UI.
    /// </summary>
    public override void BringIn() {
        base.BringIn();
        this.transform.localPosition = new Vector3(0f, 3f, -1200);
        Init(null);
    }

    private int m_nStartIndex = 97;
    private int m_nMaxCount = 4;

    public void Init(Delegate_Void _btnOut) {
        btnOutDel = _btnOut;

        // Old icons must be gone before the loop, because it indexes m_ItemIconList by nCount and
        // assumes the list starts empty.
        Release_Asset();
        if (btnOutDel != null) {
            MaskObj.SetActive(false);
        } else {
            MaskObj.SetActive(true);
        }
        Dictionary<int, int> HaveItemDataTable = UserMain.instance.get_EtcItemDataDic();
        m_nCurrentCount.Clear();
        m_HaveCount.Clear();
        int nCount = 0;
        for (int i = 0; i < m_nMaxCount; i++) {
            // Only held items get an icon and are packed left to right at 100-unit steps, so list
            // index and table ID differ when an ID is skipped. For example, if only 97 and 99 are
            // held, they land at x=0 and x=100 with indexes 0 and 1.
            if (HaveItemDataTable.ContainsKey(m_nStartIndex + i) && UserMain.instance.get_EtcItemCount(m_nStartIndex + i) > 0) {
                m_ItemIconList.Add(UIManager.instance.MakeItemIconObj(m_ItemIconTr, new Vector3(nCount * 100f, 0f, -2f)));
                m_ItemIconList[nCount].transform.localScale = Vector3.one;
                m_ItemIconList[nCount].set_IconData(MoneyType.EtcIt, m_nStartIndex + i, set_ItemInfo, -1, false);
                // Each item's chosen count starts at 1, so a rebuild after a use resets every
                // selection.
                m_nCurrentCount.Add(1);
                m_HaveCount.Add(UserMain.instance.get_EtcItemCount(m_ItemIconList[nCount].tableID));
                nCount++;
            }
        }

        // With nothing to show, the window closes itself at once.
        if (nCount == 0) {
            OutEvent();
        }

        if (m_Cursor.GetComponent<MoveScale>() == null)
            m_Cursor.gameObject.AddComponent<MoveScale>().set_Scale(1f, 1.1f, 0.5f);

        m_Cursor.SetActive(nCount == 0 ? false : true);
        if (nCount > 0)
            set_ItemInfo(m_ItemIconList[0]);
    }

    /// <summary>
    /// Click callback given to each icon: it finds the clicked icon by table ID, parks the cursor
    /// 10 units in front of it in z, and refreshes the count label for that item.
    /// </summary>
    void set_ItemInfo(Item_IconObj _obj) {
        for (int i = 0; i < m_ItemIconList.Count; i++) {
            if (m_ItemIconList[i].tableID == _obj.tableID) {
                m_Cursor.transform.localPosition = new Vector3(m_ItemIconList[i].transform.localPosition.x, m_ItemIconList[i].transform.localPosition.y, m_ItemIconList[i].transform.localPosition.z - 10f);
                selectCursorIndex = i;
            }
        }

        set_CurrentCount();
    }


    private float m_nDownTime;
    private tk2dUIItem m_selDwonBtn;
    private bool m_bAutoBtnOn = false;
    /// <summary>
    /// Press on plus or minus: it arms a 0.3 s hold timer and polls it every input frame through
    /// Touch_CountBtnUpdate.
    /// </summary>
    void set_DownCountNum(tk2dUIItem _Btn) {
        m_nDownTime = 0.3f;
        m_selDwonBtn = _Btn;
        m_bAutoBtnOn = false;
        tk2dUIManager.Instance.OnInputUpdate += Touch_CountBtnUpdate;
    }

    /// <summary>
    /// A short tap changes the count by one here, on release. If auto-repeat has already fired, the
    /// release adds no extra step.
    /// </summary>
    void set_ReleaseCountNum(tk2dUIItem _Btn) {
        tk2dUIManager.Instance.OnInputUpdate -= Touch_CountBtnUpdate;
        if (m_selDwonBtn != null && !m_bAutoBtnOn) {
            set_CountNum(m_selDwonBtn);
        }
        m_selDwonBtn = null;
    }

    /// <summary>
    /// Once the first 0.3 s have elapsed, the step repeats every 0.1 s for as long as the button
    /// stays down.
    /// </summary>
    void Touch_CountBtnUpdate() {
        if (m_selDwonBtn != null) {
            m_nDownTime -= Time.deltaTime;

            if (m_nDownTime <= 0) {
                m_bAutoBtnOn = true;
                m_nDownTime = 0.1f;
                set_CountNum(m_selDwonBtn);
            }
        }
    }

    /// <summary>
    /// Plus stops at the held count and minus stops at 1. Either button also pulls an out-of-range
    /// value back into range.
    /// </summary>
    void set_CountNum(tk2dUIItem _Btn) {
        if (_Btn == m_PlusBtn) {
            if (m_nCurrentCount[selectCursorIndex] < m_HaveCount[selectCursorIndex]) {
                m_nCurrentCount[selectCursorIndex] += 1;
            } else if (m_nCurrentCount[selectCursorIndex] > m_HaveCount[selectCursorIndex]) {
                m_nCurrentCount[selectCursorIndex] = m_HaveCount[selectCursorIndex];
            }
        } else if (_Btn == m_MinusBtn) {
            if (m_nCurrentCount[selectCursorIndex] > 1) {
                m_nCurrentCount[selectCursorIndex] -= 1;
            } else if (m_nCurrentCount[selectCursorIndex] < 1) {
                m_nCurrentCount[selectCursorIndex] = 1;
            }
        } else if (_Btn == m_MaxBtn) {
            m_nCurrentCount[selectCursorIndex] = m_HaveCount[selectCursorIndex];
        }

        // Max can exceed the cap, so the value is clamped again here; for example, with 12000
        // held, max gives 12000 and then 9999.
        if (m_nCurrentCount[selectCursorIndex] > 9999) {
            m_nCurrentCount[selectCursorIndex] = 9999;
        }

        set_CurrentCount();
    }

    void set_CurrentCount() {
        m_SellCountNum.text = string.Format(TextData.StatInfoText[9], m_nCurrentCount[selectCursorIndex], m_HaveCount[selectCursorIndex]);
        TK2DTextInput.inputLabel.text = m_nCurrentCount[selectCursorIndex].ToString();
    }

    void Update() {
        CheckInputDisplay();
    }

    /// <summary>
    /// Clamps a typed value the same way the buttons do; for example, 0 becomes 1 and 50 with 20
    /// held becomes 20.
    /// </summary>
    private void CheckCountEnough() {
        if (m_nCurrentCount[selectCursorIndex] > m_HaveCount[selectCursorIndex]) {
            m_nCurrentCount[selectCursorIndex] = m_HaveCount[selectCursorIndex];
        } else if (m_nCurrentCount[selectCursorIndex] < 1) {
            m_nCurrentCount[selectCursorIndex] = 1;
        }

        if (m_nCurrentCount[selectCursorIndex] > 9999) {
            m_nCurrentCount[selectCursorIndex] = 9999;
        }

        set_CurrentCount();
    }

    /// <summary>
    /// Polled every frame from Update. Text that won't parse as an int is dropped, but the input is
    /// still reset so it is not read again.
    /// </summary>
    public void CheckInputDisplay() {
        if (TK2DTextInput.KeyboardDone() && !string.IsNullOrEmpty(TK2DTextInput.Text)) {
            int nInputCount;
            if (int.TryParse(TK2DTextInput.Text, out nInputCount)) {
                m_nCurrentCount[selectCursorIndex] = nInputCount;
                CheckCountEnough();
            }
            TK2DTextInput.InputTextReset();
        }
    }

    void Sell() {

        int nRewardMoney = 30;
        if (TableDataManager.instance.get_EtcItemTableData(m_ItemIconList[selectCursorIndex].tableID) != null) {
            nRewardMoney = TableDataManager.instance.get_EtcItemTableData(m_ItemIconList[selectCursorIndex].tableID).val * m_nCurrentCount[selectCursorIndex];
        }

        // The upper bits of the table ID give the type argument; for example, 97 >> 4 is 6.
        int e_type = m_ItemIconList[selectCursorIndex].tableID >> 4;
        NetManager.instance.Send_UseEtcIt(e_type, m_ItemIconList[selectCursorIndex].tableID, m_nCurrentCount[selectCursorIndex], 0, 0, UseWtBellItemReceive);

    }

    /// <summary>
    /// Reply to the use request, which plays a sound and applies the server's results.
    /// </summary>
    void UseWtBellItemReceive(Dictionary<string, object> data) {
        SoundManager.instance.playFxSound(SoundIndex.Skill_levup);

        int Etc_itidx = JsonDecode.toInt(JsonKey.EtcItIdx, data);
        int Etc_Itcnt = JsonDecode.toInt(JsonKey.EtcItCnt, data);
        // The item count stored locally is set from the server's count, keyed by the item index
        // the server returned.
        UserMain.instance.updateSeverPoint(MoneyType.EtcIt, Etc_itidx, Etc_Itcnt);

        // Items the reply grants are collected and shown in one popup, which appears only when
        // there is at least one.
        List<GetItemData> AddItemList = new List<GetItemData>();
        UserMain.instance.Receive_CommonGetItem(data, AddItemList);
        if (AddItemList.Count > 0) {
            PopupData popData = new PopupData(string.Empty);
            popData.set_Object(AddItemList);
            PopUpManager.instance.addPopDialog(PopUpUI.PostGetItemPop, popData);
        }

        // Rebuilding drops items whose count reached zero and moves the cursor back to the first
        // icon.
        Init(btnOutDel);
    }

    /// <summary>
    /// Releases each icon, destroys its GameObject right away and empties the list so Init can
    /// rebuild from index 0.
    /// </summary>
    private void Release_Asset() {
        for (int i = m_ItemIconList.Count - 1; i >= 0; i--) {
            m_ItemIconList[i].Release();
            DestroyImmediate(m_ItemIconList[i].gameObject);
        }
        m_ItemIconList.Clear();
    }

    /// <summary>
    /// Closes the window by clearing the icons, running the callback or release_UI, destroying this
    /// object and bringing the underlying UI back in.
    /// </summary>
    public void OutEvent() {

        Release_Asset();
        if (btnOutDel != null) {
            btnOutDel();
        } else {
            UIManager.instance.release_UI();
        }

        Destroy(this.gameObject);

        UIManager.instance.BringIn_UI();
    }
}
