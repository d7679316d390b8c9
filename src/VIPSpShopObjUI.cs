/*
 * Shows one VIP special shop entry and handles its purchase. set_Data clears the old icons, copies
 * the entry's shop type, index, price and buy flag, lays the reward icons out in a centred row and
 * sets up the button. Pressing the button checks the flag, the player's VIP level and their
 * currency, then asks for a yes/no confirmation. A yes sends the purchase; BuyItemReceive then
 * marks the entry bought, updates local totals from the reply, shows the gained items and queues
 * unit popups one after another.
 */
using UnityEngine;
using System.Collections.Generic;

public class VIPSpShopObjUI : MonoBehaviour {
    private const float TERM = 100f;

    #region UI
    public Transform	m_ItemIconTr;
    public TextMesh		m_BtnText;
    public tk2dUIItem	m_BuyBtn;
    public tk2dSlicedSprite	m_BtnSp;
    public GameObject	m_CheckImg;
    public GameObject	m_Price;
    public TextMesh		m_PriceText;
    public tk2dSprite	m_PriceIcon;
    #endregion

    VIPShopData m_VIPShopData;
    int m_nListItemIDX;
    MoneyType m_NeedGoodsType;
    int m_nNeedGoodsNum;
    /// <summary>
    /// A value of 1 means the entry can still be bought; any other value is shown in the bought
    /// state.
    /// </summary>
    int m_nBuyFlag;
    ShopType m_ShopType;
    List<Item_IconObj> m_ItemList = new List<Item_IconObj>();

    /// <summary>
    /// Unit entries waiting for a popup. GetUnitListIDX points at the next one and is never reset,
    /// so a later purchase continues after the entries already shown.
    /// </summary>
    List<List<object>> GetUnitList = new List<List<object>>();
    int GetUnitListIDX = 0;
    /// <summary>
    /// Assigned through set_Del and called with the entry's ShopIdx after a successful purchase, if
    /// it has been set.
    /// </summary>
    Delegate_Int m_Del;

    void Start() {
        m_BuyBtn.OnClick += pop_BuyItem;
    }

    public void set_Del(Delegate_Int _del) {
        m_Del = _del;
    }

    public void set_Data(VIPShopData _data) {
        // Clearing first keeps icons from a previously shown entry from piling up when the guide
        // pages to another level.
        Release();
        m_BtnText.text = TextData.ShopUIText[19];
        m_VIPShopData = _data;
        m_ShopType = m_VIPShopData.ShopType;
        m_nListItemIDX = m_VIPShopData.ShopIdx;
        m_NeedGoodsType = (MoneyType)m_VIPShopData.ItTp;
        m_nNeedGoodsNum = m_VIPShopData.ItNum;
        m_nBuyFlag = m_VIPShopData.BuyFlg;

        for (int i = 0; i < m_VIPShopData.GetItemList.Count; i++) {
            make_ItemIcon(m_VIPShopData.GetItemList[i], i, m_VIPShopData.GetItemList.Count);
        }

        set_BuyBtn();
    }

    void set_BuyBtn() {
        // Flag 1 shows the normal button with its price. Any other value shows the disabled
        // sprite, the button text and the check mark.
        if (m_nBuyFlag == 1) {
            m_BtnSp.SetSprite(TextData.CommonButton_02_off);
            m_BtnText.gameObject.SetActive(false);
            m_PriceIcon.SetSprite(TextData.UserPointSpriteName[(int)m_NeedGoodsType]);
            m_PriceText.text = m_nNeedGoodsNum.ToString();
        }
        else {
            m_BtnSp.SetSprite(TextData.CommonButton_Disable);
            m_BtnText.gameObject.SetActive(true);
        }

        m_Price.SetActive(m_nBuyFlag == 1);
        m_CheckImg.SetActive(m_nBuyFlag != 1);
    }

    void make_ItemIcon(GetItemData _data, int _idx, int _maxCount) {

        Item_IconObj objItem = UIManager.instance.MakeItemIconObj(m_ItemIconTr, get_Position(_idx, _maxCount));
        objItem.transform.localScale = Vector3.one;
        objItem.set_IconData(_data.itemIconType, _data.itemID);
        objItem.set_HaveNum((int)_data.itemCount);
        m_ItemList.Add(objItem);
    }

    Vector3 get_Position(int _idx, int _maxCount) {

        // Icons are 100 apart and centred on zero, so 3 icons get x = -100, 0 and 100, and a
        // single icon sits at 0.
        float fx = -TERM * (_maxCount - 1) / 2f;
        return new Vector3(fx + _idx * TERM, 0f, 0f);
    }

    void pop_BuyItem() {
        // The checks run in order: an already bought entry first, then a VIP level below the
        // entry's ShopIdx (the index doubles as the required level), and finally the currency
        // check.
        if (m_nBuyFlag == 0) {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[30], true);
        }
        else if (UserMain.instance.VIPLv < m_nListItemIDX) {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[29], true);
        }
        else {
            if (UserMain.instance.checkPlayerPoint(m_NeedGoodsType, m_nNeedGoodsNum)) {
                PopupData tempdata = new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.PopUpText[28], m_nNeedGoodsNum), BuyItem);
                PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, tempdata);
            }
        }
    }

    void BuyItem(PopResult _result, object _param) {
        if (_result == PopResult.Yes) {
            NetManager.instance.SendBuyVIPItem(m_ShopType, m_nListItemIDX, BuyItemReceive);
        }
    }

    void BuyItemReceive(Dictionary<string, object> data) {

        SoundManager.instance.playFxSound(SoundIndex.Star_result);

        // Storing flag 0 turns the button to its bought state before the rest of the reply is
        // processed.
        set_BuyFlg(true);
        EventManager.instance.set_BuyVIPSpShop(m_nListItemIDX);

        if (m_Del != null) {
            m_Del(m_VIPShopData.ShopIdx);
        }

        // The reply's ItTp and ItNum give the new total of the currency that was spent.
        UserMain.instance.updateSeverPoint((MoneyType)JsonDecode.toInt(JsonKey.ItTp, data), JsonDecode.toLong(JsonKey.ItNum, data));

        List<GetItemData> getItemDataList = new List<GetItemData>();

        if (data.ContainsKey(JsonKey.SoStn)) {
            List<object> tempData = JsonDecode.toList(JsonKey.SoStn, data);
            for (int i = 0; i < tempData.Count; i++) {
                List<object> jsonData = (List<object>)tempData[i];
                int nID = System.Convert.ToInt32(jsonData[0]);
                int nCount = System.Convert.ToInt32(jsonData[1]);
                // The gain is the reported total minus the count held before the update; holding 5
                // with a reported 8 records a gain of 3. This is why get_ItemCount must run before
                // updateSeverPoint.
                long tempGetCount = nCount - UserMain.instance.get_ItemCount(MoneyType.SoStn, nID);
                UserMain.instance.updateSeverPoint(MoneyType.SoStn, nID, nCount);
                getItemDataList.Add(new GetItemData(MoneyType.SoStn, nID, tempGetCount));
            }
        }

        if (data.ContainsKey(JsonKey.PmtMtrLst)) {
            List<object> tempData = JsonDecode.toList(JsonKey.PmtMtrLst, data);
            for (int i = 0; i < tempData.Count; i++) {
                List<object> jsonData = (List<object>)tempData[i];
                int nID = System.Convert.ToInt32(jsonData[0]);
                int nCount = System.Convert.ToInt32(jsonData[1]);
                long tempGetCount = nCount - UserMain.instance.get_ItemCount(MoneyType.PmtMtr, nID);
                UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, nID, nCount);
                getItemDataList.Add(new GetItemData(MoneyType.PmtMtr, nID, tempGetCount));
            }
        }

        if (data.ContainsKey(JsonKey.UpMtrLst)) {
            List<object> tempData = JsonDecode.toList(JsonKey.UpMtrLst, data);
            for (int i = 0; i < tempData.Count; i++) {
                List<object> jsonData = (List<object>)tempData[i];
                int nID = System.Convert.ToInt32(jsonData[0]);
                int nCount = System.Convert.ToInt32(jsonData[1]);
                long tempGetCount = nCount - UserMain.instance.get_ItemCount(MoneyType.UpMtr, nID);
                UserMain.instance.updateSeverPoint(MoneyType.UpMtr, nID, nCount);
                getItemDataList.Add(new GetItemData(MoneyType.UpMtr, nID, tempGetCount));
            }
        }

        if (data.ContainsKey(JsonKey.EtcItLst)) {
            List<object> tempData = JsonDecode.toList(JsonKey.EtcItLst, data);
            for (int i = 0; i < tempData.Count; i++) {
                List<object> jsonData = (List<object>)tempData[i];
                int nID = System.Convert.ToInt32(jsonData[0]);
                int nCount = System.Convert.ToInt32(jsonData[1]);
                long tempGetCount = nCount - UserMain.instance.get_ItemCount(MoneyType.EtcIt, nID);
                UserMain.instance.updateSeverPoint(MoneyType.EtcIt, nID, nCount);
                getItemDataList.Add(new GetItemData(MoneyType.EtcIt, nID, tempGetCount));
            }
        }

        // Goods entries carry their own currency type and a long total, and are tracked under id
        // 0.
        if (data.ContainsKey(JsonKey.Goods)) {
            List<object> tempData = JsonDecode.toList(JsonKey.Goods, data);
            for (int i = 0; i < tempData.Count; i++) {
                List<object> jsonData = (List<object>)tempData[i];
                MoneyType type = (MoneyType)System.Convert.ToInt32(jsonData[0]);
                long nCount = System.Convert.ToInt64(jsonData[1]);
                long tempGetCount = nCount - UserMain.instance.get_ItemCount(type, 0);
                UserMain.instance.updateSeverPoint(type, nCount);
                getItemDataList.Add(new GetItemData(type, 0, tempGetCount));
            }
        }

        // Units are added by id and count. Each entry then has its third element set to 0 and
        // joins the unit popup queue.
        if (data.ContainsKey(JsonKey.MonLst)) {
            List<object> tempData = JsonDecode.toList(JsonKey.MonLst, data);
            for (int i = 0; i < tempData.Count; i++) {
                List<object> jsonData = (List<object>)tempData[i];
                int nID = System.Convert.ToInt32(jsonData[0]);
                int nCount = System.Convert.ToInt32(jsonData[1]);
                UserMain.instance.set_NewUnit(nID, nCount);
                getItemDataList.Add(new GetItemData(MoneyType.Mon, nID));
                jsonData[2] = 0;
                GetUnitList.Add(jsonData);
            }
        }

        // Log entries are added to the same unit popup queue without changes.
        if (data.ContainsKey(JsonKey.SoStnLog)) {
            List<object> tempData = JsonDecode.toList(JsonKey.SoStnLog, data);
            for (int i = 0; i < tempData.Count; i++) {
                GetUnitList.Add((List<object>)tempData[i]);
            }
        }

        // Each alchemy entry is listed as gained and is also added to the bag from the same raw
        // list.
        if (data.ContainsKey(JsonKey.Alchemys)) {
            List<object> tempData = (List<object>)data[JsonKey.Alchemys];
            for (int i = 0; i < tempData.Count; i++) {
                AlchemyData temp = new AlchemyData((List<object>)tempData[i], true);
                getItemDataList.Add(new GetItemData(temp, true));
                UserMain.instance.AddBagAlchemy((List<object>)tempData[i]);
            }
        }


        // All gained items appear in one popup; the unit popups then start, and each one's close
        // callback opens the next.
        UIManager.instance.make_GetItemPopup(getItemDataList);
        GetUnitPopup();
    }

    /// <summary>
    /// The mapping is inverted: true (bought) stores 0 and false stores 1.
    /// </summary>
    public void set_BuyFlg(bool _buyFlg) {
        m_nBuyFlag = _buyFlg ? 0 : 1;
        set_BuyBtn();
    }

    /// <summary>
    /// Shows at most one popup per call and advances the index; when the queue is empty or
    /// finished, nothing happens.
    /// </summary>
    void GetUnitPopup() {
        if (GetUnitListIDX < GetUnitList.Count) {

            List<object> temp = GetUnitList[GetUnitListIDX];

            PopupData pdata = new PopupData(string.Empty, GetUnitPopEndDel);
            pdata.set_Object(temp);
            PopUpManager.instance.addPopDialog(PopUpUI.GetUnitPopUp, pdata);
            GetUnitListIDX++;
        }
    }

    void GetUnitPopEndDel(PopResult _result, object _param) {
        GetUnitPopup();
    }

    /// <summary>
    /// Each icon is released and its object destroyed, then the list is emptied ready for the next
    /// set_Data.
    /// </summary>
    public void Release() {
        for (int i = m_ItemList.Count - 1; i >= 0; i--) {
            m_ItemList[i].Release();
            Destroy(m_ItemList[i].gameObject);
        }
        m_ItemList.Clear();
    }
}
