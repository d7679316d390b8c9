/*
 * Drives the alchemy draw screen, which switches between a buy view and a result view. BringIn
 * sets up prices, text and button handlers once, and refreshes the rate-up event state on every
 * entry. A buy button records the draw type, currency, count and price; CheckUsePoint then checks
 * bag space and funds, asks for confirmation on a ten-card Dia draw, and sends the request to the
 * server. ReceiveGacha rebuilds the result cards, and openItemCnt tallies their fly-in animations
 * and openings to decide when the all-open, re-draw and OK buttons appear. Re-draw repeats the
 * last choice, and ten-card re-draws cost 10% less.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_AlchemyGacha : UIBase
{
    /// <summary>
    /// Values match indices into Btns and PriceLst: 0 is the single powder draw, 1 the ten powder
    /// draw, and 2 and 3 the Dia draws paid in GoBell. The Inspector order of Btns must follow this
    /// enum.
    /// </summary>
    private enum BtnType
    {
        None = -1,
        BtnAcmPwd1,
        BtnAcmPwd10,
        BtnDia1,
        BtnDia10
    }

    [Header("[Main, Result Obj]")]
    public GameObject GachaObj;
    public GameObject ResultObj;

    [Header("[Title]")]
    public TextLabel TxtAcmPowderDrawTitle;
    public TextLabel TxtAcmPowderDrawGrade;
    public TextLabel TxtDiaDrawTitle;
    public TextLabel TxtDiaDrawGrade;

    [Header("[Price]")]
    private List<int> PriceLst = new List<int>();

    public List<TextMesh> TxtPriceList = new List<TextMesh>();

    [Header("[Gacha Btns]")]
    public List<tk2dUIItem> Btns = new List<tk2dUIItem>();
    public List<Transform> AcmGachaItemPos = new List<Transform>();

    [Header("[Alchemys Pos]")]
    public Transform ItemsParent;

    [Header("[Result Btns]")]
    public tk2dUIItem BtnOk;
    public tk2dUIItem BtnAllOpen;

    [Header("[ReGacha Btns]")]
    public tk2dUIItem BtnReGacha;
    public GameObject IconReGachaAcmPowder;
    public GameObject IconReGachaDia;
    public TextMesh TxtReGachaPrice;
    public GameObject TenPerSaleObj;
    public tk2dSprite ImgTextReGacha;

    [Header("[Draw Info]")]
    public tk2dUIItem BtnDrawInfo;
    public TextLabel TxtDrawInfo;

    [Header("[Event Info]")]
    public GameObject PerUpEvntObj;
    public TextMesh PerUpText;

    /// <summary>
    /// Sent with each draw request. It is 1 for draws from the buy buttons, becomes 2 when a
    /// ten-card draw is repeated from the result view, and OK sets it back to 1.
    /// </summary>
    private int reGacha = 1;

    private int btnType = (int)BtnType.None;
    private int buyPrice;

    private MoneyType useMoneyType;

    private int drawCnt;

    private List<AlchemyGachaItem> gachaItemList = new List<AlchemyGachaItem>();

    private int maxItemCnt;
    /// <summary>
    /// Counts up as card fly-in animations finish, then back down as cards are opened; see
    /// AnimationEnd and OnClick_Open.
    /// </summary>
    private int openItemCnt;

    /// <summary>
    /// Sale event icons keyed by slot, so set_EventIcon can hand an existing icon back for reuse.
    /// </summary>
    Dictionary<int, EventIconObj> dic_evtIconObj = new Dictionary<int, EventIconObj>();

    private bool UpEvntOn = false;
    /// <summary>
    /// Seconds until the next refresh of the rate-up countdown; starting at zero makes the first
    /// Update refresh at once.
    /// </summary>
    float UpdateTimer = 0.0f;

    public override void BringIn()
    {
        base.BringIn();

        UIManager.instance.SetTopUserKind(TopUIType.AcmPwd);
        UIManager.instance.hide_BotBtn(true);
        UIManager.instance.TopUiCont.userInfoUpdate(TopUIControl.UpdateUserInfo.Money);

        string title = "연금석가루 소환\n(일반 ~ 전설 등급)";

        // The setup below runs only on the first BringIn, so handlers are subscribed once even if
        // the screen is brought in again.
        if (!m_bInit)
        {
            m_bInit = true;

            TxtAcmPowderDrawTitle.text = TextData.AlchemyUIText[32];
            TxtAcmPowderDrawGrade.text = TextData.AlchemyUIText[47];
            TxtDiaDrawTitle.text = TextData.AlchemyUIText[33];
            TxtDiaDrawGrade.text = TextData.AlchemyUIText[48];

            PriceLst.Clear();
            for (int i = 0; i < DefineClass.ACM_PWD_DRAW_PRICE.Length; i++)
            {
                PriceLst.Add(DefineClass.ACM_PWD_DRAW_PRICE[i]);
            }

            // With a sale event, only indices 2 and up (the Dia draws) are discounted by conVal
            // percent using integer math. Base 300 with conVal 20 gives 300 * 80 / 100 = 240, and
            // 99 with conVal 15 gives 8415 / 100 = 84.
            var _event = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.ACM_DRAWITEM_SALE);
            if (_event != null)
            {
                for (int i = 2; i < PriceLst.Count; i++)
                {
                    PriceLst[i] = DefineClass.ACM_PWD_DRAW_PRICE[i] * (100 - _event.conVal) / 100;
                }
            }

            // Each price label reads PriceLst at the same index, so TxtPriceList must not be
            // longer than PriceLst.
            for (int i = 0; i < TxtPriceList.Count; i++)
            {
                TxtPriceList[i].text = PriceLst[i].ToString();
            }

            for (int i = 0; i < Btns.Count; i++)
            {
                Btns[i].OnClickUIItem += OnClick_Btn;
            }

            BtnOk.OnClick += OnClick_Ok;
            BtnAllOpen.OnClick += OnClick_AllOpen;
            BtnReGacha.OnClick += OnClick_ReGacha;
            BtnDrawInfo.OnClick += OnClick_DrawInfo;
            TxtDrawInfo.text = TextData.AlchemyUIText[40];

            SetGachaView(true);

            // Slots 0 and 1 put the sale icon on the two Dia buttons.
            set_EventIcon(0, Con_Nomal_Idx.ACM_DRAWITEM_SALE, Btns[2].transform, new Vector3(75.0f, 31.0f, -1.0f));
            set_EventIcon(1, Con_Nomal_Idx.ACM_DRAWITEM_SALE, Btns[3].transform, new Vector3(75.0f, 31.0f, -1.0f));
        }

        // Checked on every entry, unlike the setup above, so the rate-up banner follows an event
        // that started or ended while the screen was away.
        if (EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.ACM_DRAWITEM_PER) == null)
        {
            UpEvntOn = false;
        }
        else
        {
            UpEvntOn = true;
        }

        PerUpEvntObj.SetActive(UpEvntOn);
    }

    public override void Save_UI()
    {
        base.Save_UI();
        // Saves only the UI type with empty defaults, queued under m_uiInfoType.
        m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max,
            null, null, Vector3.zero, null);

        GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
    }

    public override void Load_UI()
    {
        base.Load_UI();
    }

    void Update()
    {
        if (UpEvntOn == false)
            return;

        // Polls the rate-up event twice a second while the banner is shown. Once the event data is
        // gone, the banner hides and polling stops until the next BringIn.
        UpdateTimer -= Time.deltaTime;
        if (UpdateTimer <= 0.0f)
        {
            UpdateTimer = 0.5f;

            var data = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.ACM_DRAWITEM_PER);
            if (data != null)
            {
                PerUpText.text = string.Format(TextData.StatInfoText[0],
                    TimeManager.instance.TimeLeftString(data.Event_ETime), TextData.TimeText[4]);
            }
            else
            {
                UpEvntOn = false;

                PerUpEvntObj.SetActive(UpEvntOn);
            }
        }
    }

    void set_EventIcon(int _index, Con_Nomal_Idx _evntIdx, Transform _trans, Vector3 _pos)
    {
        // Passes the icon already stored for this slot (null the first time) and stores whatever
        // the event manager returns.
        dic_evtIconObj[_index] = EventManager.instance.set_SysOpEventIcon(_evntIdx, (dic_evtIconObj.ContainsKey(_index))? dic_evtIconObj[_index] : null,
            _trans, _pos,1.0f);
    }

    private void SetGachaView(bool _view)
    {
        GachaObj.SetActive(_view);
        ResultObj.SetActive(!_view);
    }

    void OnClick_Btn(tk2dUIItem _item)
    {
        // A click that matches no entry in Btns leaves the previous selection unchanged. reGacha
        // is not touched here; OK resets it before the buy buttons are visible again.
        for (int i = 0; i < Btns.Count; i++)
        {
            if (Btns[i] == _item)
            {
                btnType = i;

                buyPrice = PriceLst[btnType];
                
                if (i == (int)BtnType.BtnAcmPwd1)
                {
                    useMoneyType = MoneyType.AlchemyPowder;
                    drawCnt = 1;
                }
                else if (i == (int)BtnType.BtnAcmPwd10)
                {
                    useMoneyType = MoneyType.AlchemyPowder;
                    drawCnt = 10;
                }
                else if (i == (int)BtnType.BtnDia1)
                {
                    useMoneyType = MoneyType.GoBell;
                    drawCnt = 1;
                }
                else if (i == (int)BtnType.BtnDia10)
                {
                    useMoneyType = MoneyType.GoBell;
                    drawCnt = 10;
                }

                SetReGachaBtn();
                CheckUsePoint();

            }
        }
    }

    void SetReGachaBtn()
    {
        // The re-draw button mirrors the last choice. The sale badge shows only for ten-card
        // draws, whose price is shown 10% off and rounded up, so 2500 shows as 2250.
        TenPerSaleObj.SetActive((drawCnt == 1) ? false : true );

        IconReGachaAcmPowder.SetActive(useMoneyType == MoneyType.AlchemyPowder);
        IconReGachaDia.SetActive(useMoneyType == MoneyType.GoBell);

        if (drawCnt == 10)
            TxtReGachaPrice.text = Mathf.CeilToInt(PriceLst[btnType] * 0.9f).ToString();
        else
            TxtReGachaPrice.text = PriceLst[btnType].ToString();

        ImgTextReGacha.SetSprite((drawCnt == 1) ? "ButtonText_256" : "ButtonText_106");
    }

    void ReGacha()
    {
        // Only ten-card re-draws change the request: reGacha becomes 2 and buyPrice becomes the
        // same rounded-up 90% shown on the button. A single re-draw resends the last price with
        // reGacha unchanged.
        if (drawCnt == 10)
        {
            reGacha = 2;
            buyPrice = Mathf.CeilToInt(PriceLst[btnType] * 0.9f);
        }

        CheckUsePoint();
    }

    private void CheckUsePoint()
    {
        // Bag capacity comes from the AlchemyBagSize point. A full bag stops the draw and offers
        // to open the inventory instead.
        int gageCont = (int)UserMain.instance.playerPoint(MoneyType.AlchemyBagSize);
        if (UserMain.instance.GetBagAlchemyDic().Count >= gageCont)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise,
                 string.Empty, TextData.AlchemyUIText[35], ResultGoInven));
            return;
        }

        // Only the ten-card Dia draw asks for confirmation showing its price; every other
        // affordable draw is sent at once. When checkPlayerPoint fails, nothing further happens in
        // this method.
        if (UserMain.instance.checkPlayerPoint(useMoneyType, buyPrice))
        {
            if (btnType == (int)BtnType.BtnDia10)
            {
                PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise,
                    string.Empty, TextData.FormatText(TextData.PopUpText[28], buyPrice), ResultPopupGacha));
            }
            else
            { 
                 // The re-draw button stays hidden until AnimationEnd shows it again after the new
                 // cards land.
                 BtnReGacha.gameObject.SetActive(false);
                NetManager.instance.SendAlchemysDrawItem(useMoneyType, buyPrice, drawCnt, reGacha, ReceiveGacha);
            }
        }
    }

    private void ResultGoInven(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            // Closes this screen before opening the inventory, then switches to the alchemy tab
            // only if the inventory became the current UI.
            UIManager.instance.Dismiss_UI();

            UIManager.instance.addUIMenu(UI_InfoType.Inventory_Main, null);
            UIBase ui = UIManager.instance.NowUiBase();

            if (ui.uiInfoType == UI_InfoType.Inventory_Main)
            {
                ((UI_Inventory)ui).SetOnClickAlchemyTab();
            }
        }
    }

    private void ResultPopupGacha(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            BtnReGacha.gameObject.SetActive(false);
            NetManager.instance.SendAlchemysDrawItem(useMoneyType, buyPrice, drawCnt, reGacha, ReceiveGacha);
        }
    }

    void SetResultOkBtnView(bool _view)
    {
        BtnOk.gameObject.SetActive(_view);
        BtnAllOpen.gameObject.SetActive(!_view);
    }

    void ReceiveGacha(Dictionary<string, object> _data)
    {
        // Both result buttons stay hidden until the cards have landed (AnimationEnd) or been
        // opened (OnClick_Open).
        BtnOk.gameObject.SetActive(false);
        BtnAllOpen.gameObject.SetActive(false);

        // Currency totals are replaced with the server's values rather than adjusted locally.
        UserMain.instance.updateSeverPoint(MoneyType.GoBell,
            JsonDecode.toLong(JsonKey.GoBell, _data));

        UserMain.instance.updateSeverPoint(MoneyType.AlchemyPowder,
            JsonDecode.toLong(JsonKey.AcmPwd, _data));

        UIManager.instance.TopUiCont.userInfoUpdate(TopUIControl.UpdateUserInfo.Money);

        maxItemCnt = 0;
        openItemCnt = 0;
        // Cards from the previous result are destroyed before the new ones are built, and both
        // counters restart at zero.
        for (int i = gachaItemList.Count - 1; i >= 0; i--)
        {
            DestroyImmediate(gachaItemList[i].gameObject);
        }
        gachaItemList.Clear();

        // Each entry is added to the bag and gets a card whose target slot is its index, so
        // AcmGachaItemPos needs at least as many entries as the server returns.
        List<object> alchemys = (List<object>)_data[JsonKey.Alchemys];
        for (int i = 0; i < alchemys.Count; i++)
        {
            maxItemCnt++;
            AlchemyData _alchemyData = UserMain.instance.AddBagAlchemy((List<object>)alchemys[i]);
            MakeGachaItem(_alchemyData, i);
        }
        
        SetGachaView(false);

        //멀뽑의 경우
        if (drawCnt == 10)
            SoundManager.instance.playFxSound(SoundIndex.Gacha_start);
    }

    void MakeGachaItem(AlchemyData _alchemyData, int _trIndex)
    {
        // Cards start at a fixed point inside ItemsParent and fly to their slot over 0.7 s, each
        // delayed 0.2 s per index. With ten cards, the last one starts after 1.8 s.
        GameObject slot_clone = Instantiate(Resources.Load("UI_RH/GachaUI/AlchemyGachaItem")) as GameObject;
        slot_clone.transform.parent = ItemsParent;
        slot_clone.transform.localPosition = new Vector3(-15.0f, -600.0f, -10.0f);
        slot_clone.SetActive(true);

        AlchemyGachaItem gachaItem = slot_clone.GetComponent<AlchemyGachaItem>();
        gachaItem.SetData(_alchemyData, OnClick_Open);
        gachaItemList.Add(gachaItem);

        AnimatePosition.Do(slot_clone, EZAnimation.ANIM_MODE.FromTo,
            AcmGachaItemPos[_trIndex].localPosition, EZAnimation.expInOut, 0.7f, _trIndex * 0.2f,
            null, AnimationEnd);
    }

    void AnimationEnd(EZAnimation _ani)
    {
        // Fires once per finished animation. When the count reaches maxItemCnt, every card becomes
        // clickable and all-open and re-draw appear; from then on openItemCnt equals maxItemCnt
        // and counts back down.
        openItemCnt++;
        if (openItemCnt >= maxItemCnt)
        {
            for (int i = 0; i < gachaItemList.Count; i++)
            {
                gachaItemList[i].SetClickEnabe(true);
            }

            BtnAllOpen.gameObject.SetActive(true);
            BtnReGacha.gameObject.SetActive(true);
        }
    }

    void OnClick_ReGacha()
    {
        ReGacha();
    }

    void OnClick_Open()
    {
        // Each opened card lowers the count, and at zero the OK button replaces all-open. With ten
        // cards, the tenth open brings it from 1 to 0.
        openItemCnt--;
        if (openItemCnt <= 0)
        {
            SetResultOkBtnView(true);
        }
    }

    void OnClick_AllOpen()
    {
        // Passes the request to every card; this method does not change openItemCnt itself.
        SoundManager.instance.playFxSound(SoundIndex.Gacha_result);
        for (int i = 0; i < gachaItemList.Count; i++)
        {
            gachaItemList[i].OnClick_AllOpen();
        }
    }

    void OnClick_Ok()
    {
        // Returns to the buy view. The last result cards stay until the next ReceiveGacha destroys
        // them.
        reGacha = 1;
        SetGachaView(true);
    }

    void OnClick_DrawInfo()
    {
        // The info panel is parented to this screen at z -500, filled by SetData, and removes
        // itself through its own exit button.
        GameObject slot_clone = Instantiate(Resources.Load("UI_RH/GachaUI/UI_AlchemyGachaProductInfo")) as GameObject;
        slot_clone.transform.parent = this.transform;
        slot_clone.transform.localPosition = new Vector3(0.0f, 2.0f, -500.0f);

        UI_AlchemyGachaProductInfo prodInfo = slot_clone.GetComponent<UI_AlchemyGachaProductInfo>();
        prodInfo.SetData();
    }
}
