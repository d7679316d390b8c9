/*
 * Runs a shop screen with four tabs: a cash store built from a table, two VIP lists built from
 * event data, and a soul-stone shop loaded from the server on a timed reset. BringIn wires the
 * buttons once, then set_CashShopType switches the tab visuals and top bar and calls
 * set_StationList, which hides every item list and shows or builds the chosen one. The cash and
 * VIP items are built only when their list is empty and are reused after that, while the soul shop
 * items are destroyed and rebuilt on every server reply. A purchase goes through a confirm popup,
 * the platform payment, a server buy call, then a VIP and list refresh. Update counts down to the
 * next soul shop reset only while that tab is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CashShopUI : UIBase
{
	/// <summary>
	/// The member order must match the indices of m_CashShopBtnArr, m_ShopInfoObjArr,
	/// m_CashShopTypeObjArr and m_CashShopBtnBack, because set_CashShopType compares each index
	/// with the cast enum value and cashShopBtnUI maps buttons 0 to 3 onto these members.
	/// </summary>
	private enum CashShopType
	{
		DiaShop,
		VIPDailyShop,
		VIPLimitShop,
		SoStnShop
	}
	private const float BarWidth = 304f;
	private const float START_X = -360f;
	private const float TERM = 260f;

	public GameObject m_VipTitleBack;
	/// <summary>
	/// The next soul shop reset moment. load_ItemList computes it from the table's base hour and
	/// reset term, and Update advances it.
	/// </summary>
	private DateTime m_RefreshCheckTime;
	/// <summary>
	/// Stays false until the first soul list reply. Update checks it before auto-reloading, and
	/// load_ItemList checks it before sending another request.
	/// </summary>
	private bool m_bUpdateFlag;
	/// <summary>
	/// Adds up seconds so the countdown text is redrawn about once per second.
	/// </summary>
	private float fRunTime;
	/// <summary>
	/// These fields lay out the soul shop grid. Items fill columns of MAX_HEI rows, with WID_TERM
	/// between columns to the right and HEI_TERM between rows going down.
	/// </summary>
	private Vector3 START_POS = new Vector3(-366f, 97f, 0f);
	private float WID_TERM = 256f;
	private float HEI_TERM = 194f;
	private int MAX_HEI = 2;
	/// <summary>
	/// Read from the server reply. It selects the current refresh price through get_ResetNum.
	/// </summary>
	private int m_nRefreshCount;
	private ShopType m_ShopType;
	private ShopTableData m_ShopData;
	public TextMesh m_RefreshTimeText;
	public tk2dUIItem m_RefreshBtn;
	public tk2dSprite m_RefreshPriceIcon;
	public TextMesh m_RefreshPrice;
	private CashShopUI.CashShopType m_CashShopType;
	public tk2dUIItem[] m_CashShopBtnArr;
	public GameObject[] m_ShopInfoObjArr;
	public GameObject[] m_CashShopTypeObjArr;
	public tk2dSprite[] m_CashShopBtnBack;
	public TextLabel m_VipDailyInfoText1;
	public TextReSize m_VipDailyInfoText2;
	public TextLabel m_VipLimitInfoText;
	public TextMesh m_MyGradeInfoText;
	public tk2dTextMesh m_VIPLv;
	public EasyFontTextMesh m_VIPPoint;
	public tk2dSlicedSprite m_VIPPointBar;
	public TextLabel m_NextVIPLv;
	public tk2dUIItem m_VIPBenefit;
	public Transform m_ListTr;
	public tk2dUIScrollableArea m_Scroll;
	private List<CashShopListItem> m_DiaShopList = new List<CashShopListItem>();
	private List<VIPShopListItem> m_VIPDailyShopList = new List<VIPShopListItem>();
	private List<VIPShopListItem> m_VIPLimitShopList = new List<VIPShopListItem>();
	private List<ShopListItem> m_SoulShopList = new List<ShopListItem>();
	public GameObject mGuideObject;
	private static string TitleTag_on = "Shop_Titletag_01_on";
	private static string TitleTag_off = "Shop_Titletag_01_off";
	/// <summary>
	/// The last clicked cash item. It is kept across the popup, the platform payment and the server
	/// reply, so buyCashResult acts on the same entry.
	/// </summary>
	private CashStoreData m_pCashStoreData;
	/// <summary>
	/// Set only by a manual refresh, so that one reply plays the effect sound and then clears it.
	/// </summary>
	private bool bRefreshSound;
	/// <summary>
	/// Only the first call wires handlers and builds a tab. Later calls only refresh VIP info, and
	/// only on the diamond tab. Every call resets the top bar and closes all popups.
	/// </summary>
	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.hide_BotBtn(true);
		if (!this.m_bInit)
		{
			this.m_bInit = true;
			this.set_TextInfo();
			this.m_VIPBenefit.OnClick += new Action(this.pop_VIPGuide);
			this.m_RefreshBtn.OnClick += new Action(this.refresh_ItemList);
			for (int i = 0; i < this.m_CashShopBtnArr.Length; i++)
			{
				this.m_CashShopBtnArr[i].OnClickUIItem += new Action<tk2dUIItem>(this.cashShopBtnUI);
			}
			this.updateVipInfo();
			// The field still holds its default here, which is the first enum member, DiaShop, so
			// the first open shows the diamond tab.
			this.set_CashShopType(this.m_CashShopType);
			EventManager.instance.set_VIPShopData();
		}
		else if (this.m_CashShopType == CashShopUI.CashShopType.DiaShop)
		{
			this.updateVipInfo();
		}
		this.set_TopUI();
		PopUpManager.instance.releaseAllPopUp();
	}
	public void goToGoBellShop()
	{
		// The early return avoids rebuilding a tab that is already shown.
		if (this.m_CashShopType == CashShopUI.CashShopType.DiaShop)
		{
			return;
		}
		this.m_CashShopType = CashShopUI.CashShopType.DiaShop;
		this.set_CashShopType(this.m_CashShopType);
	}
	private void set_TopUI()
	{
		CashShopUI.CashShopType cashShopType = this.m_CashShopType;
		if (cashShopType != CashShopUI.CashShopType.SoStnShop)
		{
			UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		}
		else
		{
			UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_SvBell);
		}
	}
	/// <summary>
	/// Returns at once on the other tabs, so the countdown and the automatic reload pause while the
	/// soul tab is hidden.
	/// </summary>
	private void Update()
	{
		if (this.m_CashShopType != CashShopUI.CashShopType.SoStnShop)
		{
			return;
		}
		this.fRunTime += Time.deltaTime;
		if (this.fRunTime >= 1f)
		{
			this.fRunTime = 0f;
			TimeSpan timeSpan = this.m_RefreshCheckTime - TimeManager.instance.Now;
			// For example, 1 day 3 hours left uses the day-hour format, and 5:02:10 left uses the
			// hours-minutes-seconds format.
			if (timeSpan.Days >= 1)
			{
				this.m_RefreshTimeText.text = string.Format(TextData.StatInfoText[7], string.Format(TextData.TimeText[1], timeSpan.Days, timeSpan.Hours), TextData.TimeText[4]);
			}
			else
			{
				this.m_RefreshTimeText.text = string.Format(TextData.StatInfoText[19], timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
			}
			// Until the first reply, m_RefreshCheckTime holds the DateTime default, which Now
			// already passes. The flag keeps a reload from firing before a real reset time exists.
			if (this.m_bUpdateFlag && TimeManager.instance.Now >= this.m_RefreshCheckTime)
			{
				// The reset time is moved forward before the request, so the next ticks don't
				// resend while the reply is pending. The reply recomputes the time in
				// load_ItemList.
				this.m_RefreshCheckTime = this.m_RefreshCheckTime.AddHours((double)this.m_ShopData.resetTerm);
				this.backPopUp();
				// New stock is fetched from the server; the reply rebuilds the soul list and
				// resets the timer.
				NetManager.instance.SendLoadItemList(this.m_ShopType, new netReceiveDataDel(this.ItemListReceiveDel));
				PopUpManager.instance.addTimePopDialog(TextData.ShopUIText[1]);
			}
		}
	}
	private void set_TextInfo()
	{
		this.m_MyGradeInfoText.text = TextData.ShopUIText[14];
		this.m_VipLimitInfoText.text = TextData.ShopUIText[17];
		this.m_VipDailyInfoText1.text = TextData.ShopUIText[15];
		this.m_VipDailyInfoText2.text = TextData.ShopUIText[16];
	}
	/// <summary>
	/// Fills the level, points text and progress bar. For example, at level 2 with 150 points and
	/// 300 needed for level 3, the ratio is 0.5 and the bar is 152 wide.
	/// </summary>
	private void updateVipInfo()
	{
		int vIPLv = UserMain.instance.VIPLv;
		// The next level is clamped to MaxVIPLv. At the top level, nextLv equals vIPLv, which hides
		// the guide object and shows the max text with a full-width bar.
		int nextLv = Mathf.Clamp(UserMain.instance.VIPLv + 1, 0, TableDataManager.instance.MaxVIPLv);
		int vIPPoint = UserMain.instance.VIPPoint;
		int needPoint = TableDataManager.instance.get_VIPTableData(nextLv).needPoint;
		this.m_VIPLv.text = vIPLv.ToString();
		this.mGuideObject.SetActive(vIPLv < nextLv);
		float ratio = 1f;
		float barWidth = 304f * ratio;
		if (vIPLv >= nextLv)
		{
			this.m_VIPPoint.Text = TextData.MAXStr;
		}
		else
		{
			this.m_VIPPoint.Text = string.Format(TextData.StatInfoText[9], vIPPoint, needPoint);
			ratio = (float)vIPPoint / (float)needPoint;
			barWidth = 304f * ratio;
			// Shows the points still missing, needPoint minus current points, and the level they
			// unlock.
			this.m_NextVIPLv.text = string.Format(TextData.StatInfoText[0], TextData.FormatText(TextData.ShopUIText[4], needPoint - vIPPoint), vIPLv + 1);
		}
		// Bars narrower than 30 are hidden, for example 20 of 300 points gives a width of about
		// 20.3.
		if (barWidth < 30f)
		{
			this.m_VIPPointBar.gameObject.SetActive(false);
		}
		else
		{
			this.m_VIPPointBar.gameObject.SetActive(true);
			this.m_VIPPointBar.dimensions = new Vector2(barWidth, 34f);
		}
	}
	/// <summary>
	/// A button that matches none of the four falls back to DiaShop. Clicking the tab already shown
	/// does nothing.
	/// </summary>
	private void cashShopBtnUI(tk2dUIItem _btnType)
	{
		CashShopUI.CashShopType cashShopType = CashShopUI.CashShopType.DiaShop;
		if (_btnType == this.m_CashShopBtnArr[0])
		{
			cashShopType = CashShopUI.CashShopType.DiaShop;
		}
		else if (_btnType == this.m_CashShopBtnArr[1])
		{
			cashShopType = CashShopUI.CashShopType.VIPDailyShop;
		}
		else if (_btnType == this.m_CashShopBtnArr[2])
		{
			cashShopType = CashShopUI.CashShopType.VIPLimitShop;
		}
		else if (_btnType == this.m_CashShopBtnArr[3])
		{
			cashShopType = CashShopUI.CashShopType.SoStnShop;
		}
		if (cashShopType == this.m_CashShopType)
		{
			return;
		}
		this.m_CashShopType = cashShopType;
		this.set_CashShopType(this.m_CashShopType);
	}
	/// <summary>
	/// The loop bound comes from m_CashShopTypeObjArr but the loop also indexes m_ShopInfoObjArr
	/// and m_CashShopBtnBack, so those arrays need at least as many entries. The selected tab gets
	/// full scale and the on sprite, and the others get DefineClass.g0_9Vectro and the off sprite.
	/// </summary>
	private void set_CashShopType(CashShopUI.CashShopType _type)
	{
		this.m_VipTitleBack.SetActive(_type != CashShopUI.CashShopType.SoStnShop);
		for (int i = 0; i < this.m_CashShopTypeObjArr.Length; i++)
		{
			bool flag = i == (int)_type;
			this.m_ShopInfoObjArr[i].SetActive(flag);
			this.m_CashShopTypeObjArr[i].transform.localScale = ((!flag) ? DefineClass.g0_9Vectro : Vector3.one);
			this.m_CashShopBtnBack[i].SetSprite((!flag) ? CashShopUI.TitleTag_off : CashShopUI.TitleTag_on);
		}
		switch (_type)
		{
		case CashShopUI.CashShopType.VIPDailyShop:
			// The VIP info texts are processed again each time their tab is selected.
			this.m_VipDailyInfoText1.ProcessText();
			this.m_VipDailyInfoText2.ProcessText();
			break;
		case CashShopUI.CashShopType.VIPLimitShop:
			this.m_VipLimitInfoText.ProcessText();
			break;
		}
		this.set_TopUI();
		this.set_StationList(_type);
	}
	/// <summary>
	/// The guide popup gets buyVIPSpShopDel as its int callback, so an index it reports marks the
	/// matching limited VIP item as bought.
	/// </summary>
	private void pop_VIPGuide()
	{
		PopupData popupData = new PopupData(string.Empty);
		popupData.set_IntDel(new Delegate_Int(this.buyVIPSpShopDel));
		PopUpManager.instance.addPopDialog(PopUpUI.VIPBenefitGuide2, popupData);
	}
	private void buyVIPSpShopDel(int _index)
	{
		// Only the first item with a matching idx is flagged.
		for (int i = 0; i < this.m_VIPLimitShopList.Count; i++)
		{
			if (this.m_VIPLimitShopList[i].idx == _index)
			{
				this.m_VIPLimitShopList[i].set_BuyFlg(true);
				break;
			}
		}
	}
	private void set_StationList(CashShopUI.CashShopType _type)
	{
		// Hiding every list and zeroing the content length first means only the new tab's items
		// stay visible, and its length replaces the old one.
		this.hide_AllTapList();
		this.m_Scroll.ContentLength = 0f;
		if (_type == CashShopUI.CashShopType.DiaShop)
		{
			this.set_DiaShop();
		}
		else if (_type == CashShopUI.CashShopType.VIPDailyShop)
		{
			this.set_VipDailyShop();
		}
		else if (_type == CashShopUI.CashShopType.VIPLimitShop)
		{
			this.set_VipLimitShop();
		}
		else if (_type == CashShopUI.CashShopType.SoStnShop)
		{
			this.set_SoulShopList();
		}
	}
	private void hide_AllTapList()
	{
		for (int i = 0; i < this.m_DiaShopList.Count; i++)
		{
			this.m_DiaShopList[i].gameObject.SetActive(false);
		}
		for (int j = 0; j < this.m_VIPDailyShopList.Count; j++)
		{
			this.m_VIPDailyShopList[j].gameObject.SetActive(false);
		}
		for (int k = 0; k < this.m_VIPLimitShopList.Count; k++)
		{
			this.m_VIPLimitShopList[k].gameObject.SetActive(false);
		}
		for (int l = 0; l < this.m_SoulShopList.Count; l++)
		{
			this.m_SoulShopList[l].gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Reads EventManager's special list only when no items exist yet. Later visits reactivate the
	/// existing items without reading the data again. Items line up horizontally 260 apart.
	/// </summary>
	private void set_VipLimitShop()
	{
		List<VIPShopData> vIPSpecialShopList = EventManager.instance.VIPSpecialShopList;
		if (this.m_VIPLimitShopList.Count > 0)
		{
			for (int i = 0; i < this.m_VIPLimitShopList.Count; i++)
			{
				this.m_VIPLimitShopList[i].gameObject.SetActive(true);
			}
		}
		else
		{
			for (int j = 0; j < vIPSpecialShopList.Count; j++)
			{
				this.make_VIPShopListItem(CashShopUI.CashShopType.VIPLimitShop, vIPSpecialShopList[j]);
			}
		}
		for (int k = 0; k < this.m_VIPLimitShopList.Count; k++)
		{
			this.m_VIPLimitShopList[k].transform.localPosition = this.get_Position(k);
		}
		this.m_Scroll.ContentLength = 260f * (float)this.m_VIPLimitShopList.Count;
	}
	private void set_VipDailyShop()
	{
		List<VIPShopData> vIPShopList = EventManager.instance.VIPShopList;
		if (this.m_VIPDailyShopList.Count > 0)
		{
			for (int i = 0; i < this.m_VIPDailyShopList.Count; i++)
			{
				this.m_VIPDailyShopList[i].gameObject.SetActive(true);
			}
		}
		else
		{
			for (int j = 0; j < vIPShopList.Count; j++)
			{
				this.make_VIPShopListItem(CashShopUI.CashShopType.VIPDailyShop, vIPShopList[j]);
			}
		}
		for (int k = 0; k < this.m_VIPDailyShopList.Count; k++)
		{
			this.m_VIPDailyShopList[k].transform.localPosition = this.get_Position(k);
		}
		this.m_Scroll.ContentLength = 260f * (float)this.m_VIPDailyShopList.Count;
	}
	/// <summary>
	/// The shop type and table row are set on every visit, because load_ItemList, Update and
	/// refresh_ItemList all read them. An empty list triggers a server load, and otherwise the
	/// cached items are shown.
	/// </summary>
	private void set_SoulShopList()
	{
		this.m_ShopType = ShopType.SoStnShop;
		this.m_ShopData = TableDataManager.instance.get_ShopTableData(this.m_ShopType);
		if (this.m_SoulShopList.Count <= 0)
		{
			NetManager.instance.SendLoadItemList(this.m_ShopType, new netReceiveDataDel(this.ItemListReceiveDel));
		}
		else
		{
			for (int i = 0; i < this.m_SoulShopList.Count; i++)
			{
				this.m_SoulShopList[i].gameObject.SetActive(true);
			}
			// The column count rounds up for two rows. For example, 5 items give 3 columns and a
			// content length of 768.
			int columns = (this.m_SoulShopList.Count + 1) / this.MAX_HEI;
			this.m_Scroll.ContentLength = (float)columns * this.WID_TERM;
		}
	}
	/// <summary>
	/// Handles both load and refresh replies. An optional ItTp/ItNum pair updates the user's
	/// currency, then the old items are released and destroyed before the list is rebuilt from the
	/// reply.
	/// </summary>
	private void ItemListReceiveDel(Dictionary<string, object> data)
	{
		if (this.bRefreshSound)
		{
			SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
		}
		this.bRefreshSound = false;
		if (data.ContainsKey(JsonKey.ItTp))
		{
			UserMain.instance.updateSeverPoint((MoneyType)JsonDecode.toInt(JsonKey.ItTp, data), JsonDecode.toLong(JsonKey.ItNum, data));
		}
		for (int i = 0; i < this.m_SoulShopList.Count; i++)
		{
			this.m_SoulShopList[i].Release();
			UnityEngine.Object.Destroy(this.m_SoulShopList[i].gameObject);
		}
		this.m_SoulShopList.Clear();
		this.make_ShopList(data);
		// If the reply holds no items, the list stays empty and load_ItemList does not send
		// another load request.
		this.m_bUpdateFlag = true;
		this.load_ItemList();
	}
	/// <summary>
	/// Recomputes the reset time each time. It starts at today's baseTime hour and steps by
	/// resetTerm hours until it is no longer in the past. For example, with base 4, term 6 and now
	/// 13:30, it goes 04:00, 10:00, 16:00.
	/// </summary>
	private void load_ItemList()
	{
		if (this.m_SoulShopList.Count <= 0 && !this.m_bUpdateFlag)
		{
			NetManager.instance.SendLoadItemList(this.m_ShopType, new netReceiveDataDel(this.ItemListReceiveDel));
		}
		else
		{
			for (int i = 0; i < this.m_SoulShopList.Count; i++)
			{
				this.m_SoulShopList[i].gameObject.SetActive(true);
			}
			int columns = (this.m_SoulShopList.Count + 1) / this.MAX_HEI;
			this.m_Scroll.ContentLength = (float)columns * this.WID_TERM;
		}
		// baseTime must be a valid hour (0 to 23), or the DateTime constructor throws
		// ArgumentOutOfRangeException.
		this.m_RefreshCheckTime = new DateTime(TimeManager.instance.Now.Year, TimeManager.instance.Now.Month, TimeManager.instance.Now.Day, this.m_ShopData.baseTime, 0, 0);
		DateTime now = TimeManager.instance.Now;
		while (now > this.m_RefreshCheckTime)
		{
			this.m_RefreshCheckTime = this.m_RefreshCheckTime.AddHours((double)this.m_ShopData.resetTerm);
		}
		this.m_bUpdateFlag = true;
		// Starting at 1 makes the next Update redraw the countdown at once.
		this.fRunTime = 1f;
		this.m_RefreshPriceIcon.SetSprite(TextData.UserPointSpriteName[(int)this.m_ShopData.resetType]);
		// The price icon comes from the table's reset currency, and the amount depends on how many
		// refreshes the server reported.
		this.m_RefreshPrice.text = this.m_ShopData.get_ResetNum(this.m_nRefreshCount).ToString();
	}
	/// <summary>
	/// The reply carries RsCnt, plus an ItemLst object whose Data list holds one list per item, and
	/// each of those goes straight to ShopListItem.set_Data.
	/// </summary>
	private void make_ShopList(Dictionary<string, object> data)
	{
		this.m_nRefreshCount = JsonDecode.toInt(JsonKey.RsCnt, data);
		Dictionary<string, object> dic = JsonDecode.toDic(JsonKey.ItemLst, data);
		List<object> list = JsonDecode.toList(JsonKey.Data, dic);
		for (int i = 0; i < list.Count; i++)
		{
			this.make_ShopListItem((List<object>)list[i]);
		}
		this.set_ShopList();
	}
	/// <summary>
	/// Sorts with ShopListItemCompare, then places items column by column. For example, index 3
	/// goes to row 1, column 1, at (-110, -97).
	/// </summary>
	private void set_ShopList()
	{
		this.m_SoulShopList.Sort(new ShopListItemCompare());
		Vector3 vector = Vector3.zero;
		for (int i = 0; i < this.m_SoulShopList.Count; i++)
		{
			int row = i % this.MAX_HEI;
			int column = i / this.MAX_HEI;
			vector = this.START_POS;
			vector.x += (float)column * this.WID_TERM;
			vector.y += (float)row * -this.HEI_TERM;
			this.m_SoulShopList[i].transform.localPosition = vector;
		}
		int columns = (this.m_SoulShopList.Count + 1) / this.MAX_HEI;
		this.m_Scroll.ContentLength = (float)columns * this.WID_TERM;
	}
	private void make_ShopListItem(List<object> _pData)
	{
		// Each item is a new instance of a Resources prefab parented under m_ListTr, and the list
		// owns it until it is destroyed.
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UI_RH/ShopUI/ShopListItem")) as GameObject;
		ShopListItem component = gameObject.GetComponent<ShopListItem>();
		component.transform.parent = this.m_ListTr;
		component.set_Data(this.m_ShopType, _pData, new EventItemDeleteDel(this.delete_EventItemList));
		this.m_SoulShopList.Add(component);
	}
	/// <summary>
	/// Called back by an item. It removes the first entry with the same shopIDX, then lays out the
	/// grid again so no gap is left.
	/// </summary>
	private void delete_EventItemList(ShopListItem _item)
	{
		for (int i = 0; i < this.m_SoulShopList.Count; i++)
		{
			if (this.m_SoulShopList[i].shopIDX == _item.shopIDX)
			{
				this.m_SoulShopList[i].Release();
				UnityEngine.Object.Destroy(this.m_SoulShopList[i].gameObject);
				this.m_SoulShopList.Remove(this.m_SoulShopList[i]);
				break;
			}
		}
		this.set_ShopList();
	}
	/// <summary>
	/// Every type other than VIPDailyShop goes into the limited list.
	/// </summary>
	private void make_VIPShopListItem(CashShopUI.CashShopType _type, VIPShopData _data)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UI_RH/ShopUI/VIPShopListItem")) as GameObject;
		VIPShopListItem component = gameObject.GetComponent<VIPShopListItem>();
		component.transform.parent = this.m_ListTr;
		component.set_Data(_data);
		if (_type == CashShopUI.CashShopType.VIPDailyShop)
		{
			this.m_VIPDailyShopList.Add(component);
		}
		else
		{
			this.m_VIPLimitShopList.Add(component);
		}
	}
	/// <summary>
	/// Two passes over the cash table. The first adds the three month-pass types so they come
	/// first. The second adds the remaining entries except GrowPay, PackageCash, LevelPackage and
	/// OvlPkg, which are not listed on this tab. Order within each pass follows dictionary
	/// enumeration.
	/// </summary>
	private void set_DiaShop()
	{
		if (this.m_DiaShopList.Count > 0)
		{
			for (int i = 0; i < this.m_DiaShopList.Count; i++)
			{
				this.m_DiaShopList[i].gameObject.SetActive(true);
			}
		}
		else
		{
			Dictionary<int, CashStoreData>.Enumerator enumerator = TableDataManager.instance.Dic_CashStoreTable.GetEnumerator();
			while (enumerator.MoveNext())
			{
				if (enumerator.Current.Value.itemType != MoneyType.MonthPay)
				{
					if (enumerator.Current.Value.itemType != MoneyType.AnySoulStnMonthPay)
					{
						if (enumerator.Current.Value.itemType != MoneyType.PremiumMonthPay)
						{
							continue;
						}
					}
				}
				this.make_ListItem(enumerator.Current.Value);
			}
			Dictionary<int, CashStoreData>.Enumerator enumerator2 = TableDataManager.instance.Dic_CashStoreTable.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				if (enumerator2.Current.Value.itemType != MoneyType.MonthPay)
				{
					if (enumerator2.Current.Value.itemType != MoneyType.AnySoulStnMonthPay)
					{
						if (enumerator2.Current.Value.itemType != MoneyType.PremiumMonthPay)
						{
							if (enumerator2.Current.Value.itemType != MoneyType.GrowPay)
							{
								if (enumerator2.Current.Value.itemType != MoneyType.PackageCash)
								{
									if (enumerator2.Current.Value.itemType != MoneyType.LevelPackage)
									{
										if (enumerator2.Current.Value.itemType != MoneyType.OvlPkg)
										{
											this.make_ListItem(enumerator2.Current.Value);
										}
									}
								}
							}
						}
					}
				}
			}
			// Positions are set only when the items are built, and reused items keep theirs.
			this.updateListItemPos();
		}
		this.m_Scroll.ContentLength = 260f * (float)this.m_DiaShopList.Count;
	}
	private void make_ListItem(CashStoreData _pData)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UI_RH/ShopUI/CashShopListItem")) as GameObject;
		CashShopListItem component = gameObject.GetComponent<CashShopListItem>();
		component.transform.parent = this.m_ListTr;
		component.set_Data(_pData, new PaymentClickDel(this.listItemClickDel));
		this.m_DiaShopList.Add(component);
	}
	private void updateListItemPos()
	{
		for (int i = 0; i < this.m_DiaShopList.Count; i++)
		{
			this.m_DiaShopList[i].transform.localPosition = this.get_Position(i);
		}
	}
	/// <summary>
	/// A month pass asks for confirmation only when its current period has ended, otherwise the
	/// click does nothing. Other items go straight to payment as if confirmed.
	/// </summary>
	private void listItemClickDel(CashStoreData _pData)
	{
		this.m_pCashStoreData = _pData;
		if (this.m_pCashStoreData.itemType == MoneyType.MonthPay)
		{
			if (TimeManager.instance.ParseExact(UserMain.instance.monthPayEndTime) < TimeManager.instance.Now)
			{
				PopupData data = new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.StatInfoText[21], string.Format(TextData.PopUpText[51], this.m_pCashStoreData.itemName), string.Format(TextData.PopUpText[52], this.m_pCashStoreData.itemCount, GameData.MonthPayRewardNum, 30)), new PopupResultDelegate(this.paymentPopUpResultDel));
				PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, data);
			}
		}
		else if (this.m_pCashStoreData.itemType == MoneyType.PremiumMonthPay)
		{
			if (TimeManager.instance.ParseExact(UserMain.instance.premiumMonthPayTime) < TimeManager.instance.Now)
			{
				PopupData data2 = new PopupData(PopupType.Choise, string.Empty, TextData.FormatText(TextData.ShopUIText[10], TextData.CashShopText[2]), new PopupResultDelegate(this.paymentPopUpResultDel));
				PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, data2);
			}
		}
		else if (this.m_pCashStoreData.itemType == MoneyType.AnySoulStnMonthPay)
		{
			if (TimeManager.instance.ParseExact(UserMain.instance.anySoulMonthPayTime) < TimeManager.instance.Now)
			{
				PopupData data3 = new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.StatInfoText[21], string.Format(TextData.PopUpText[51], this.m_pCashStoreData.itemName), string.Format(TextData.PopUpText[106], this.m_pCashStoreData.itemCount, GameData.MonthPayAnySoulNum, 30)), new PopupResultDelegate(this.paymentPopUpResultDel));
				PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, data3);
			}
		}
		else
		{
			this.paymentPopUpResultDel(PopResult.Yes, null);
		}
	}
	private void paymentPopUpResultDel(PopResult _result, object _param)
	{
		if (_result != PopResult.Yes)
		{
			return;
		}
		// Skipped while the platform still waits on a payment. The connecting indicator and
		// disabled input stay until paymentResultDel restores them.
		if (!PlatformManager.instance.isPaymentWait && this.m_pCashStoreData != null)
		{
			SoundManager.instance.playFxSound(SoundIndex.Menu_buy);
			UIManager.instance.showNetConnecting(true);
			tk2dUIManager.Instance.inputEnabled = false;
			PlatformManager.instance.payment(this.m_pCashStoreData.productID, UserMain.instance.make_Payload(0, (int)this.m_pCashStoreData.itemType, this.m_pCashStoreData.itemID), new PlatformResultDel(this.paymentResultDel));
		}
	}
	/// <summary>
	/// On success, param is parsed as a JSON array whose first two elements are forwarded to the
	/// server buy call. On failure, only the input is restored.
	/// </summary>
	private void paymentResultDel(bool sucess, string param)
	{
		UIManager.instance.showNetConnecting(false);
		tk2dUIManager.Instance.inputEnabled = true;
		if (sucess)
		{
			List<object> list = (List<object>)MiniJSON.Json.Deserialize(param);
			NetManager.instance.SendBuyCash(0, list[0].ToString(), list[1].ToString(), new netReceiveDataDel(this.buyCashResult));
		}
	}
	/// <summary>
	/// The VIP level is read before and after applying the reply. One level-up popup is queued per
	/// level gained, highest first, so going from 2 to 5 queues 5, 4 and 3.
	/// </summary>
	private void buyCashResult(Dictionary<string, object> _data)
	{
		PlatformManager.instance.consumeProduct(this.m_pCashStoreData.productID);
		int vIPLv = UserMain.instance.VIPLv;
		UserMain.instance.set_UserData(_data, true);
		this.updateVipInfo();
		int vIPLv2 = UserMain.instance.VIPLv;
		if (vIPLv2 > vIPLv)
		{
			for (int i = vIPLv2; i > vIPLv; i--)
			{
				PopupData popupData = new PopupData(string.Empty);
				popupData.set_Object(i);
				PopUpManager.instance.addPopDialog(PopUpUI.VipLevelUpPopup, popupData);
			}
		}
		// The three month-pass types get a different completion message from other purchases.
		if (this.m_pCashStoreData.itemType != MoneyType.MonthPay && this.m_pCashStoreData.itemType != MoneyType.AnySoulStnMonthPay && this.m_pCashStoreData.itemType != MoneyType.PremiumMonthPay)
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[63], true);
		}
		else
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[64], true);
		}
		EventManager.instance.update_BuyCashEventBuyFlag(this.m_pCashStoreData.itemType, this.m_pCashStoreData.itemID, 1);
		this.refresh_ListItem();
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
		ThirdPartyManager.instance.payment(this.m_pCashStoreData.productID);
	}
	/// <summary>
	/// Items are matched by reference to the bought CashStoreData, then the row is repositioned.
	/// </summary>
	private void refresh_ListItem()
	{
		for (int i = 0; i < this.m_DiaShopList.Count; i++)
		{
			if (this.m_DiaShopList[i].cashData == this.m_pCashStoreData)
			{
				this.m_DiaShopList[i].refreshData();
			}
		}
		this.updateListItemPos();
	}
	private void hide_StationList()
	{
		for (int i = 0; i < this.m_DiaShopList.Count; i++)
		{
			this.m_DiaShopList[i].gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Index 0 is at x = -360, 1 at -100 and 2 at 160.
	/// </summary>
	private Vector3 get_Position(int _idx)
	{
		return new Vector3(-360f + 260f * (float)_idx, 0f, 0f);
	}
	/// <summary>
	/// Sends a refresh request only if checkPlayerPoint passes for the reset currency and current
	/// price. The reply rebuilds the soul list through ItemListReceiveDel.
	/// </summary>
	private void refresh_ItemList()
	{
		if (UserMain.instance.checkPlayerPoint(this.m_ShopData.resetType, this.m_ShopData.get_ResetNum(this.m_nRefreshCount)))
		{
			this.bRefreshSound = true;
			NetManager.instance.SendRefreshItemList(this.m_ShopType, new netReceiveDataDel(this.ItemListReceiveDel));
		}
	}
}
