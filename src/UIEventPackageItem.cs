/*
 * Shows one package event entry: its reward icons plus a VIP point icon, the original and sale
 * prices, the remaining buy count, and a buy button whose look follows the event state. SetData
 * looks up the store data by the event's nBuyItIdx, builds the icons and then sets up the button.
 * A tap in the Run state forwards to the open UIEventPackage, which calls RefreshBuyBtnState again
 * after a successful purchase.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEventPackageItem : MonoBehaviour
{
    public TextReSize TxtOriPrice;
    public TextMesh TxtOriPriceTitle;
    public TextReSize TxtBuyPrice;
    public tk2dUIItem BtnBuyObj;
    public tk2dSlicedSprite ImgBtnBuy;
    public GameObject CheckIconObj;
    public GameObject IconArrow;

    public CustomGrid ItemGrid;
    public TextReSize TxtBuyCnt;

    private PackageEventData packageEventData;
    /// <summary>
    /// Null when no store entry matches nBuyItIdx; in that case the item hides itself.
    /// </summary>
    private CashStoreData cashStoreData;

    void Start()
    {
        BtnBuyObj.OnClick += OnClick_Buy;
        TxtOriPriceTitle.text = TextData.ShopUIText[18];
    }

    public void SetData(PackageEventData _packageEventData)
    {
        packageEventData = _packageEventData;

        cashStoreData = TableDataManager.instance.get_CashStoreData(MoneyType.PackageCash, packageEventData.nBuyItIdx);

        MakeItemInfo();
        RefreshBuyBtnState();
    }

    private void MakeItemInfo()         // 패키지 상품 정보 보여주기
    {
        // Reward icons are built even when cashStoreData is null; only the VIP point icon needs
        // the store data.
        for (int i = 0; i < packageEventData.rewardItemList.Count; i++)        // 보상 아이템
        {
            EventRewardData _rewardData = packageEventData.rewardItemList[i];
            Item_IconObj dataItem = UIManager.instance.MakeItemIconObj(ItemGrid.gameObject.transform, new Vector3(0, 0, -0.1f));
            dataItem.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
            dataItem.set_IconData((MoneyType)_rewardData.ItTp, _rewardData.ItIdx);
            dataItem.set_HaveNum(_rewardData.ItNum);
        }

        if (cashStoreData == null) return;

        Item_IconObj dataItem2 = UIManager.instance.MakeItemIconObj(ItemGrid.gameObject.transform, new Vector3(0, 0, -0.1f));
        dataItem2.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        dataItem2.set_IconData(MoneyType.VIP_Point, 0);

        int _vipPoint = cashStoreData.vipPoint;
        // The VIP point icon shows the store entry's vipPoint as its count.
        dataItem2.set_HaveNum(_vipPoint);

        ItemGrid.Reposition();
    }

    private void RefreshBuyBtnState()       // 버튼 정보를 셋팅
    {
        if (cashStoreData == null)          // 데이터가 없으면 비우기
        {
            // Returns before any price or button text is set.
            this.gameObject.SetActive(false);
            return;
        }

        // 구매 금액
        List<object> priceList = PlatformNativeExtension.Instance.getProductPrice(cashStoreData.productID);
        if (priceList != null)
        {
            // Same pricing as the level package: index 2 is divided by 1,000,000, format 43 is
            // used when a fractional part remains, and the original price is the store price times
            // nVwCh, so 2.5 with nVwCh 3 gives 7.5.
            float iapPrice = System.Convert.ToInt64(priceList[2]) / 1000000.0f;

            int format = 0;
            if (iapPrice - (int)iapPrice > 0.0f)
            {
                format = 43;
            }

            TxtOriPrice.text = string.Format(TextData.StatInfoText[format], priceList[1].ToString(), string.Format("{0:#,0.##}", iapPrice * packageEventData.nVwCh));
            TxtBuyPrice.text = priceList[0].ToString();
        }
        else
        {
            // Without store price data, the original price is cashNum multiplied by nVwCh.
            TxtOriPrice.text = string.Format(TextData.ShopUIText[7], cashStoreData.cashNum * packageEventData.nVwCh);
            TxtBuyPrice.text = string.Format(TextData.ShopUIText[7], cashStoreData.cashNum);
        }

        // 버튼 상태 설정
        if (packageEventData.comSta == KEventComSta.Run)
        {
            // 구매가능
            ImgBtnBuy.color = new Color(255.0f, 255.0f, 255.0f);
        }
        else
        {
            // 구매불가
            ImgBtnBuy.color = new Color(122.0f / 255.0f, 122.0f / 255.0f, 122.0f / 255.0f);
            // Any state other than Run (buys left) replaces the price text with the not-buyable text.
            TxtBuyPrice.text = TextData.ShopUIText[19];
        }

        // The check icon and the arrow never show together: the check appears outside Run, the
        // arrow in Run.
        CheckIconObj.SetActive(packageEventData.comSta == KEventComSta.Run ? false : true);
        IconArrow.SetActive(packageEventData.comSta == KEventComSta.Run ? true : false);

        // Remaining purchase count from the event, rewritten each time this method runs again
        // after a purchase.
        TxtBuyCnt.text = string.Format(TextData.ShopUIText[11], packageEventData.PossibleBuyCnt());
    }

    public void OnClick_Buy() //구매
    {
        // Taps are ignored unless the package is in the buyable Run state (buys left).
        if (packageEventData.comSta != KEventComSta.Run) return;

        // The buy flow lives on the UIEventPackage screen, so the item looks that screen up on
        // each tap and passes its own refresh method as the callback.
        UIBase _uIBase = UIManager.instance.FindUIBase(UI_InfoType.UI_EventPackage);

        if (_uIBase != null && _uIBase.gameObject != null)
        {
            UIEventPackage _uIEventPackage = _uIBase.gameObject.GetComponent<UIEventPackage>();
            _uIEventPackage.TouchBuy(packageEventData, cashStoreData, RefreshBuyBtnState);
        }
        else
        {
            Debug.LogWarning("!!!!! UIEventPackageItem.OnClick_Buy() UIBase Not Exist");
        }
    }
}
