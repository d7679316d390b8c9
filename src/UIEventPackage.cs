/*
 * Lists every package event from EventManager as a UIEventPackageItem in a grid and shows a live
 * countdown to the end time of the first event. Each item calls TouchBuy with its event, its store
 * data and its own refresh method. TouchBuy keeps these in fields for the callback chain of store
 * payment, server receipt check and buyCashResult. After a successful purchase the event state and
 * user data are updated, popups are queued and the item's refresh runs, while this UI stays open.
 * The today-not-show button saves a flag under the first event's key and closes the UI.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class UIEventPackage : UIBase
{
	public tk2dUIItem       BackBtn;
    public TextMesh         TxtTitle;

    public TextLabel        TxtPackageInfo;
    public TextLabel        TxtBuyInfo;
    public tk2dUIItem       TodayNotShowBtn;
    public TextReSize       TxtTodayNotShow;

    public TextMesh         TxtEndTime;
    /// <summary>
    /// End time of the first package event; the countdown uses only this one.
    /// </summary>
    private DateTime        m_EndTime;
    private TimeSpan        checkSpanTime;

    public CustomGrid       PackageListGrid;
    private PackageEventData buyPackageEventData;
    private CashStoreData   buyCashStoreData;
    private Delegate_Void   buyRefreshDel;

    /// <summary>
    /// Reused each frame to hold the formatted remaining time.
    /// </summary>
    private string          tempStr;

	public override void BringIn()
	{
		base.BringIn();
	
		if(!m_bInit)
		{
			m_bInit = true;

            BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
            TodayNotShowBtn.OnClick += TouchTodayNotShoBtn;
            TxtTodayNotShow.text = TextData.GlovalText[32];
            init();
        }
    }

    void Update()
    {
        // init hides the text object when the event has already ended, so Update does no work in
        // that case.
        if (TxtEndTime.gameObject.activeSelf == true)
        {
            // 이벤트 시간이 종료된경우는 숨긴다.
            if (m_EndTime < TimeManager.instance.Now)
            {
                TxtEndTime.gameObject.SetActive(false);
                return;
            }

            // 텍스트 정리
            checkSpanTime = m_EndTime - TimeManager.instance.Now;
            // One day or more uses the day format, so 1 day 3:05:09 left prints 1, the day word
            // and 03, 05, 09 through TimeNumFormat; under a day only hours, minutes and seconds
            // are shown.
            if (checkSpanTime.Days >= 1)
            {
                tempStr = string.Format(TextData.TimeInfoTextDay, checkSpanTime.Days, TextData.TimeText[8], checkSpanTime.Hours.ToString(TextData.TimeNumFormat), checkSpanTime.Minutes.ToString(TextData.TimeNumFormat), checkSpanTime.Seconds.ToString(TextData.TimeNumFormat));
            }
            else
            {
                tempStr = string.Format(TextData.TimeInfoText, checkSpanTime.Hours.ToString(TextData.TimeNumFormat), checkSpanTime.Minutes.ToString(TextData.TimeNumFormat), checkSpanTime.Seconds.ToString(TextData.TimeNumFormat));
            }
            TxtEndTime.text = TextData.FormatText(TextData.GuildUIText[72], tempStr);
        }
    }

    private void init()
    {
        // Needs at least one entry in packageEventList; index 0 supplies both the end time and the
        // save key.
        m_EndTime = EventManager.instance.packageEventList[0].EndTime;
        if (m_EndTime <= TimeManager.instance.Now)
        {
            TxtEndTime.gameObject.SetActive(false);
        }
        else 
        {
            TxtEndTime.gameObject.SetActive(true);
        }

        TxtTitle.text = TextData.EventUIText[10];

        TxtPackageInfo.text = TextData.EventUIText[15];
        TxtBuyInfo.text = TextData.GlovalText[16];


        List<PackageEventData> _packageEventList = EventManager.instance.packageEventList;
        // The items are created here but not stored; each one is parented to the grid, and a
        // single Reposition follows the loop.
        for (int i = 0; i < _packageEventList.Count; i++)
        {
            MakePackage(_packageEventList[i]);
        }
        PackageListGrid.Reposition();
    }

    private void MakePackage(PackageEventData _packageEventData)
    { 
        GameObject PackageObj = (GameObject)GameObject.Instantiate(Resources.Load("UI_RH/EventUI/UIEventPackageItem"));
        PackageObj.transform.parent = PackageListGrid.transform;
        PackageObj.transform.localPosition = new Vector3(0, 0, -0.1f);
        UIEventPackageItem PackageCom = PackageObj.GetComponent<UIEventPackageItem>();
        PackageCom.SetData(_packageEventData);
    }

    #region 구매
    public void TouchBuy(PackageEventData _buyPackageEventData, CashStoreData _buyCashStoreData, Delegate_Void _buyRefreshDel)
    {
        // Stored before the InAppOn check because paymentPopUpResultDel, paymentResultDel and
        // buyCashResult read these fields, not parameters.
        buyPackageEventData = _buyPackageEventData;
        buyCashStoreData = _buyCashStoreData;
        buyRefreshDel = _buyRefreshDel;

        if (!GameData.InAppOn)
        {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[39]);
            return;
        }

        paymentPopUpResultDel(PopResult.Yes, null);
    }

    private void paymentPopUpResultDel(PopResult _result, object _param)
    {
        if (_result != PopResult.Yes) return;

        // A pending payment or missing store data makes the tap do nothing.
        if (PlatformManager.instance.isPaymentWait == false && buyCashStoreData != null)
        {
            SoundManager.instance.playFxSound(SoundIndex.Menu_buy);
            UIManager.instance.showNetConnecting(true);

            tk2dUIManager.Instance.inputEnabled = false;

            // The event's nIDX goes into the payload and later into SendBuyCash.
            PlatformManager.instance.payment(buyCashStoreData.productID, UserMain.instance.make_Payload(buyPackageEventData.nIDX, (int)buyCashStoreData.itemType, buyCashStoreData.itemID), paymentResultDel);
        }
    }

    private void paymentResultDel(bool sucess, string param)
    {
        UIManager.instance.showNetConnecting(false);
        // Input comes back on success or failure, but only success goes on to the server.
        tk2dUIManager.Instance.inputEnabled = true;

        if (sucess)
        {
            List<object> data = (List<object>)Json.Deserialize(param);
            string receiptValue = data[0].ToString();
            string developerData = data[1].ToString();
            NetManager.instance.SendBuyCash(buyPackageEventData.nIDX, receiptValue, developerData, buyCashResult);
        }
    }

    private void buyCashResult(Dictionary<string, object> _data)
    {
        PlatformManager.instance.consumeProduct(buyCashStoreData.productID);
        
        // The event state is updated before buyRefreshDel runs, so the item's refresh reads it
        // after the change.
        buyPackageEventData.updateEventState(KEventComSta.RewardCom);

        int saveVipLv = UserMain.instance.VIPLv;

        UserMain.instance.set_UserData(_data, true);
        // Vip Lv Up
        int newVipLv = UserMain.instance.VIPLv;
        if (newVipLv > saveVipLv)
        {
            // Queues one level-up popup per gained level, starting with the highest.
            for (int i = newVipLv; i > saveVipLv; --i)
            {
                PopupData _popData = new PopupData(string.Empty);

                _popData.set_Object(i);
                PopUpManager.instance.addPopDialog(PopUpUI.VipLevelUpPopup, _popData);
            }
        }
        PopUpManager.instance.addTimePopDialog(TextData.PopUpText[64]);

        UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);

        // buyRefreshDel is the buying item's RefreshBuyBtnState; this UI itself is not closed.
        if (buyRefreshDel != null)
        {
            buyRefreshDel();
        }

        ThirdPartyManager.instance.payment(buyCashStoreData.productID);
    }
    #endregion

    #region Today Not Show
    private void TouchTodayNotShoBtn()
    {
        // The flag is saved only under the first event's key, even when several packages are
        // listed.
        EventManager.instance.PackageEventOpenSave(EventManager.instance.packageEventList[0].saveKey(), true);
        UIManager.instance.TouchBackUIBtn();
    }
    #endregion
}
