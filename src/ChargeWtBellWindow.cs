/*
 * Lets the player pick one of up to three held etc items, set a quantity and use it on the server
 * to change the WtBell point value. Init creates an icon per held item, along with matching held
 * and chosen count lists that share selectCursorIndex. The plus, minus, max and typed-input paths
 * each clamp the selected count. Sell checks the WtBell points before sending, and the reply
 * stores the returned values, shows a popup, refreshes the inventory and rebuilds the window
 * through Init.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChargeWtBellWindow : UIBase
{
	/// <summary>
	/// Used by OutEvent in place of UIManager.release_UI when not null; the reply handler hands it
	/// back to Init so it is kept across rebuilds.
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
	/// Press-and-hold state: the held button, the countdown to the next repeat, and whether a
	/// repeat has already fired for this press.
	/// </summary>
	private tk2dUIItem m_selDwonBtn;
	private float m_nDownTime = 0 ;
	private bool m_bAutoBtnOn = false;

    /// <summary>
    /// Index-aligned lists: entry i of each belongs to the icon at i, and every count method works
    /// on entry selectCursorIndex.
    /// </summary>
    private List<int> m_HaveCount = new List<int>();
    private List<int> m_nCurrentCount = new List<int>();
    private List<Item_IconObj> m_ItemIconList = new List<Item_IconObj>();
    private int selectCursorIndex = 0;

	void Start()
	{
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
        this.transform.localPosition = new Vector3(0, 3f, (float)-1200);
        Init(null);
    }
	
    public void Init(Delegate_Void _btnOut)
    {
        btnOutDel = _btnOut;
        // Clears icons left from a previous Init so they are not duplicated.
        Release_Asset();

		if(btnOutDel==null)
			MaskObj.SetActive(true);
		else
			MaskObj.SetActive(false);
        Dictionary<int, int> etcItemData = UserMain.instance.get_EtcItemDataDic();

        int adjPos = 0;
        m_nCurrentCount.Clear();
        m_HaveCount.Clear();
        int cnt = 0;
        // Looks at table IDs 49, 50 and 51; each one present with a positive count gets the next
        // slot, at x = adjPos * 100. Example: holding only 49 and 51 puts them at x = 0 and x =
        // 100, as indices 0 and 1.
        for (int i = 0; i < 3; i++)
        {
            if (etcItemData.ContainsKey(49 + i) && UserMain.instance.get_EtcItemCount(49 + i) > 0)
            {
                m_ItemIconList.Add(UIManager.instance.MakeItemIconObj(m_ItemIconTr, new Vector3(adjPos * 100, 0f, -2f)));
                m_ItemIconList[cnt].transform.localScale = Vector3.one;
                m_ItemIconList[cnt].set_IconData(MoneyType.EtcIt, 49 + i, set_ItemInfo, -1, false);
                
                m_nCurrentCount.Add(1);
                m_HaveCount.Add(UserMain.instance.get_EtcItemCount(m_ItemIconList[cnt].tableID));
                adjPos++;
                cnt++;
            }
        }

        if (adjPos == 0)
        {
            OutEvent();
        }

        // Added only when missing, since Init repeats after every use.
        if (m_Cursor.GetComponent<MoveScale>() == null)
        {
            MoveScale scaleNum = m_Cursor.gameObject.AddComponent<MoveScale>();
            scaleNum.set_Scale(1f, 1.1f, 0.5f);
        }

        // No listed item hides the cursor; otherwise the first icon is selected and the count text
        // is filled.
        m_Cursor.SetActive(adjPos == 0 ? false : true);
        if (adjPos > 0)
        {
            set_ItemInfo(m_ItemIconList[0]);
        }
	}

    /// <summary>
    /// Callback for icon clicks: matches by tableID, puts the cursor 10 units in front of that
    /// icon, stores its index and redraws the count.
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
		// A press starts a 0.3 s wait before auto-repeat, driven by tk2d input updates.
		m_nDownTime = 0.3f;
		m_selDwonBtn = _Btn;
		m_bAutoBtnOn = false;
		tk2dUIManager.Instance.OnInputUpdate += Touch_CountBtnUpdate;
	}
	
	private void set_ReleaseCountNum(tk2dUIItem _Btn)
	{
		// A tap that ends before auto-repeat applies its single step here; once repeats have
		// fired, release adds nothing.
		tk2dUIManager.Instance.OnInputUpdate -= Touch_CountBtnUpdate;
		if(m_selDwonBtn != null)
		{
			if(!m_bAutoBtnOn)
				set_CountNum(m_selDwonBtn);
		}
		m_selDwonBtn = null;
	}
	
	private void Touch_CountBtnUpdate()
	{
		if(m_selDwonBtn != null)
		{
			m_nDownTime -= Time.deltaTime;
			if(m_nDownTime <= 0f)
			{
				// Later repeats come every 0.1 s.
				m_bAutoBtnOn = true;
				m_nDownTime = 0.1f;
				set_CountNum(m_selDwonBtn);
			}
		}	
	}
	
	private void set_CountNum(tk2dUIItem _Btn)
	{
		// Plus moves toward the held count and minus toward 1, one step at a time, and each snaps
		// back if the count is already past its bound; max jumps straight to the held count.
		if(_Btn == m_PlusBtn)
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
		else if(_Btn == m_MinusBtn)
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
		else if(_Btn == m_MaxBtn)
		{
            m_nCurrentCount[selectCursorIndex] = m_HaveCount[selectCursorIndex];
		}
		
        // Holds at most 9999 whatever the held count.
        if (m_nCurrentCount[selectCursorIndex] > 9999)
		{
            m_nCurrentCount[selectCursorIndex] = 9999;
		}
		set_CurrentCount();
	}
	
	private void set_CurrentCount()
	{
        // Format {0} is the chosen count and {1} the held count; the text input shows the chosen
        // count.
        m_SellCountNum.text = string.Format(TextData.StatInfoText[9], m_nCurrentCount[selectCursorIndex], m_HaveCount[selectCursorIndex]);
        TK2DTextInput.inputLabel.text = m_nCurrentCount[selectCursorIndex].ToString();
	}

    void Update()
    {
        // Checks every frame whether keyboard entry has finished.
        CheckInputDisplay();
    }

    private void CheckCountEnough()
    {
        // Upper bound first, then the lower bound of 1, then the 9999 cap. Example: with 7 held,
        // an entry of 20 becomes 7.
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
        if (TK2DTextInput.KeyboardDone())
        {
            if (!string.IsNullOrEmpty(TK2DTextInput.Text))
            {
                int parsedCount;
                // Text that is not an int, including numbers too large for one, leaves the count
                // as it was before clamping.
                if (int.TryParse(TK2DTextInput.Text, out parsedCount))
                    m_nCurrentCount[selectCursorIndex] = parsedCount;
                CheckCountEnough();
                TK2DTextInput.InputTextReset();
            }
        }
    }

	void Sell()
	{
        // nAdjust is 30 unless the item's table entry exists, in which case it is that entry's val
        // times the chosen count.
        int nAdjust = 30;
        if (TableDataManager.instance.get_EtcItemTableData(m_ItemIconList[selectCursorIndex].tableID) != null)
            nAdjust = TableDataManager.instance.get_EtcItemTableData(m_ItemIconList[selectCursorIndex].tableID).val * m_nCurrentCount[selectCursorIndex];

        // Sends only while the WtBell points are below 1000 minus nAdjust. Example: val 50 and
        // count 4 give 200, so the points must be under 800; otherwise ChargeUIText[3] pops up.
        if (UserMain.instance.playerPoint(MoneyType.WtBell) < 1000 - nAdjust)
        {
			NetManager.instance.Send_UseEtcIt(2, m_ItemIconList[selectCursorIndex].tableID, m_nCurrentCount[selectCursorIndex], 0, 0, UseWtBellItemReceive);
        }
        else
        {
            PopUpManager.instance.addTimePopDialog(TextData.ChargeUIText[3]);
        }
	}

    void UseWtBellItemReceive(Dictionary<string, object> data)
    {
        SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
        // The reply's TarExp is stored as the new WtBell value, and EtcItCnt is stored as the
        // EtcIt count under the TarGrd value.
        int _value = JsonDecode.toInt(JsonKey.TarExp, data);
        int _grd = JsonDecode.toInt(JsonKey.TarGrd, data);
        int curCount = JsonDecode.toInt(JsonKey.EtcItCnt, data);
        UserMain.instance.updateSeverPoint(MoneyType.EtcIt, _grd, curCount);
        UserMain.instance.updateSeverPoint(MoneyType.WtBell, _value);
        PopUpManager.instance.addTimePopDialog(TextData.ChargeUIText[4]);
        // Refreshes an open inventory for the used item; this must read m_ItemIconList before Init
        // clears it.
        UIBase findUI = UIManager.instance.FindUIBase(UI_InfoType.Inventory_Main);
        if (findUI != null)
        {
            UI_Inventory invenUI = findUI.gameObject.GetComponent<UI_Inventory>();
            invenUI.EtcItemRefreshDel(m_ItemIconList[selectCursorIndex].tableID);
        }
        // Rebuilds from the new holdings with the same out callback, closing the window if none
        // are left.
        Init(btnOutDel);
    }

	void Release_Asset()
	{
        // Releases and immediately destroys each icon from the end of the list, then empties it.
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
        // Uses the caller's callback when present, else UIManager.release_UI; either way this
        // window's GameObject is destroyed afterwards.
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
