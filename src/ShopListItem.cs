/*
 * Shows one purchasable shop entry: set_Data takes a server row plus a removal callback, works out
 * the displayed count and final price from table data and any active shop events, and builds the
 * item icon. A press on the buy button becomes a purchase request only if the finger has not slid
 * sideways, and the server reply marks the entry sold out. m_bBuyFlg is the shared state: it is
 * set from the count at setup and again after a successful purchase, and it blocks further buys.
 * Release must be called before the object is destroyed so the item icon is released too.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopListItem : MonoBehaviour {

	ShopType m_ShopType;

	int m_nShopIdx;
	MoneyType m_ItTp;
	int m_nItIdx;
	int m_nItNum;
	MoneyType m_BuyItTp;
	int m_nPrice;
	int m_nItKind;
	/// <summary>
	/// Sale rate as a fraction: set_Data divides the raw integer by 10000, so 5000 becomes 0.5.
	/// </summary>
	float m_fSaleRate;
	float m_fMultipleNum;
	/// <summary>
	/// True when the shown count is zero or a purchase has succeeded; it drives the sold-out icon
	/// and makes BuyItem refuse.
	/// </summary>
	bool m_bBuyFlg;

	Item_IconObj m_ItemIcon;

	public Transform m_ItemIconTr;
	public GameObject m_SoldOutIcon;
	public GameObject m_EventItemIcon;
	public TextLabel m_ItemName;
	public tk2dSprite m_GoodsIcon;
	public TextMesh m_NeedGoods; 
	public tk2dUIItem m_BuyBtn;
	public GameObject m_Frame;
	public tk2dSlicedSprite m_BackImg;

	public tk2dUIItem m_DetailBtn;

	public GameObject m_TitleBack;

	EventItemDeleteDel m_EventItemDeleteDel;



	void Start()
	{
		// Down and Release work as a pair, so a press buys only if Touch_Move has not cancelled it
		// in between.
		m_BuyBtn.OnDown += Touch_Down;
		m_BuyBtn.OnRelease += Touch_Release;

		m_DetailBtn.OnClick += pop_UnitDetailInfo;
	}

	public int shopIDX
	{
		get{return m_nShopIdx;}
	}

	public int isEventItem
	{
		get{return m_nItKind;}
	}

	public int isSale
	{
		// Reports 1 for any positive sale rate and 0 otherwise.
		get{return (m_fSaleRate>0)?1:0;}
	}

	public MoneyType itemType
	{
		get{return m_ItTp;}
	}

	// 리스트 아이템에 값 세팅.
	public void set_Data(ShopType _type, List<object> _pData, EventItemDeleteDel _deleteDel)
	{
		// Reads eight entries in a fixed order (shop index, item type, item index, count, payment
		// type, kind, sale rate, price multiplier), so the row must hold at least eight values.
		int nCnt = 0;

		m_ShopType = _type;
		m_nShopIdx = System.Convert.ToInt32(_pData[nCnt++]);
		m_ItTp = (MoneyType)System.Convert.ToInt32(_pData[nCnt++]);
		m_nItIdx = System.Convert.ToInt32(_pData[nCnt++]);
		m_nItNum = System.Convert.ToInt32(_pData[nCnt++]);
		m_BuyItTp = (MoneyType)System.Convert.ToInt32(_pData[nCnt++]);
		m_nItKind = System.Convert.ToInt32(_pData[nCnt++]);
		m_fSaleRate = System.Convert.ToInt32(_pData[nCnt++]) / 10000.0f;
		// Parsing with the invariant culture keeps a decimal point readable whatever the device
		// locale is.
		m_fMultipleNum = System.Convert.ToSingle(_pData[nCnt++], System.Globalization.CultureInfo.InvariantCulture);

		m_EventItemDeleteDel = _deleteDel;

		set_ListItem();
	}

	void set_ListItem()
	{
		// Each shop type has its own pair of events: one discounts the price, the other multiplies
		// the item count; a shop type outside the switch gets neither.
		SysOpConEvtData shopEvent = null;
		SysOpConEvtData pointEvent = null;

		switch(m_ShopType)
		{
		case ShopType.NormalShop:
			shopEvent = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SP_SALE_GBL);
			pointEvent = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SPP_GBL);
			break;
		case ShopType.GuildShop:
			shopEvent = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SP_SALE_BLKCO);
			pointEvent = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SPP_BLKCO);
			break;
		case ShopType.RankShop:
			shopEvent = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SP_SALE_ACTPW);
			pointEvent = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SPP_ACTPW);
			break;
		case ShopType.SoStnShop:
			shopEvent = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SP_SALE_SOSTN);
			pointEvent = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SPP_SOSTN);
			break;
		case ShopType.ElbaShop:
			shopEvent = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SP_SALE_REDCO);
			pointEvent = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SPP_REDCO);
			break;
		}

		// The count before the point event is kept because the price scales by it, not by the
		// boosted count: a count of 2 with an event value of 3 shows 6 but charges for 2.
		int numMulti = m_nItNum;

		if (pointEvent != null) 
		{
			m_nItNum *= pointEvent.conVal;
		}

		make_ItemIcon();

		switch (m_ItTp)
		{
		case MoneyType.PmtMtr:
			UpgradeUnitMatTableData uumtd = TableDataManager.instance.get_UpgradeUnitMatTableData(m_nItIdx);
			m_ItemName.text = uumtd.name;
			// Any payment type other than Gold takes the table's GoBell price.
			m_nPrice = (m_BuyItTp == MoneyType.Gold)? uumtd.storeGold : uumtd.storeGoBell;
			break;
		case MoneyType.UpMtr:
			EquipmentMatTableData emtd = TableDataManager.instance.get_EquipmentMatTableData(m_nItIdx);
			m_ItemName.text = emtd.name;
			m_nPrice = (m_BuyItTp == MoneyType.Gold)? TableDataManager.instance.get_EquipmentEvolutionTableData(emtd.gradeNum).gold : TableDataManager.instance.get_EquipmentEvolutionTableData(emtd.gradeNum).goBell;
			break;
		case MoneyType.SoStn:
			UnitTableData utd = TableDataManager.instance.get_UnitTable(m_nItIdx);
			m_ItemName.text = utd.name;
			switch(m_BuyItTp)
			{
			case MoneyType.GoBell:
				m_nPrice = DefineClass.UNIT_PIECE_BUY_DIA_PRICE;
				break;
			case MoneyType.Gold:
				m_nPrice = DefineClass.UNIT_PRICE_BUY_GOLD_PRICE;
				break;
			default:
				m_nPrice = DefineClass.UNIT_PIECE_BUY_OTHER_PRICE;
				break;
			}
			break;
		case MoneyType.EtcIt:
			EtcItemTableData etd = TableDataManager.instance.get_EtcItemTableData(m_nItIdx);
			m_ItemName.text = etd.name;
			m_nPrice = (m_BuyItTp == MoneyType.Gold)? etd.storeGold : etd.storeGoBell;
			break;
		}
		// Worked example: base 100 times multiplier 1.5 gives 150; a 0.5 sale rate later leaves
		// 75, times the original count 2 is 150, and a shop event value of 50 floors that to 75.
		m_nPrice = (int)(m_fMultipleNum * m_nPrice);
		bool bSoStnFlg = (m_ItTp == MoneyType.SoStn);
		m_Frame.SetActive(bSoStnFlg);
		m_TitleBack.SetActive(!bSoStnFlg);
		m_EventItemIcon.SetActive(m_nItKind==1);
		m_GoodsIcon.SetSprite(TextData.UserPointSpriteName[(int)m_BuyItTp]);
		m_nPrice = (m_nPrice - (int)(m_nPrice * m_fSaleRate)) * numMulti;

		if (shopEvent != null) 
		{

			// The event value is a percentage off, and rounding goes down.
			m_nPrice = (int)System.Math.Floor(m_nPrice  * ((100 - shopEvent.conVal) / 100.0f));
		}

		m_NeedGoods.text = m_nPrice.ToString();
		// A zero count (after any point event) starts the entry as sold out.
		m_bBuyFlg = (m_nItNum == 0) ? true : false;
		m_SoldOutIcon.SetActive(m_bBuyFlg);
	}

	void make_ItemIcon()
	{
		m_ItemIcon = UIManager.instance.MakeItemIconObj(m_ItemIconTr, Vector3.zero);
		m_ItemIcon.transform.localScale = Vector3.one;
		m_ItemIcon.set_IconData (m_ItTp, m_nItIdx);
		m_ItemIcon.set_HaveNum(m_nItNum);
	}

	bool bTouch;
	Vector3 touchStartPos;

	void Touch_Down()
	{
		bTouch = true;
		touchStartPos = Input.mousePosition;
		// Touch_Move runs on every input update only while the press lasts; Touch_Release removes
		// it.
		tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
	}

	void Touch_Move()
	{
		if (bTouch)
		{
			float xPos = Mathf.Abs(touchStartPos.x - Input.mousePosition.x);

			// A horizontal move of 20 pixels or more turns the press into a scroll, so releasing
			// does not buy.
			if (xPos >= 20f) 
			{
				bTouch = false;
			}
		}
	}

	bool m_bTouchLock;

	void Touch_Release()
	{
		// Unsubscribed first so the move handler never outlives the press, whether or not a
		// purchase follows.
		tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;

		if (bTouch && m_bTouchLock==false) 
		{
			BuyItem();
		}
	}

	void BuyItem()
	{
		if ( m_bBuyFlg )
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[30]);
			Debug.LogError("m_bBuyFlg");
			return;
		}
		
		// The request is sent only if the player holds enough of the payment currency for the
		// final price.
		if (UserMain.instance.checkPlayerPoint(m_BuyItTp, m_nPrice)) 
		{
			NetManager.instance.SendBuyItem(m_ShopType, m_nShopIdx, m_nPrice, BuyItemReceiveDel, EventItemDeleteReceiveDel);
		}
	}

	void BuyItemReceiveDel(Dictionary<string, object> data)
	{
		// The bought item's owned count is updated only when the reply names this entry's item
		// index; the spent currency's new total is applied in every case.
		if (m_nItIdx == JsonDecode.toInt(JsonKey.ItIdx,data)) 
		{
			UserMain.instance.updateSeverPoint(m_ItTp, m_nItIdx, JsonDecode.toInt(JsonKey.BuyItCnt,data));
		}
		UserMain.instance.updateSeverPoint((MoneyType)JsonDecode.toInt(JsonKey.ItTp,data), JsonDecode.toLong(JsonKey.ItNum,data));
		m_NeedGoods.text = "0";
		m_bBuyFlg = true;
		m_SoldOutIcon.SetActive(m_bBuyFlg);

		PunchRotation.Do (m_SoldOutIcon, new Vector3(0.0f, 0.0f, 360.0f), 0.5f);
		AnimateScale.Do (m_SoldOutIcon, EZAnimation.ANIM_MODE.FromTo, Vector3.zero, Vector3.one, EZAnimation.spring, 0.5f);

		SoundManager.instance.playFxSound(SoundIndex.Menu_buy);
		SoundManager.instance.playFxSound(SoundIndex.SoldOut);
	}

	void EventItemDeleteReceiveDel(Dictionary<string, object> _data)
	{
		int nCode = JsonDecode.toInt(JsonKey.ResultCode,_data);

		// Only result code 628 makes the owner remove this entry from its list.
		if (nCode == 628)
		{
			m_EventItemDeleteDel(this);
		}
	}

	void pop_UnitDetailInfo()
	{
		if (m_ItTp == MoneyType.SoStn) 
		{
			// An owned unit with evolutionNum above zero opens as a selected unit; an unowned or
			// unevolved one opens by index as an unsummoned unit instead.
			GameData.SelectedUnsummonedUnit = 0;
			GameData.SelectedUnit = UserMain.instance.get_UnitData(m_nItIdx);
			if (GameData.SelectedUnit == null || GameData.SelectedUnit.evolutionNum == 0)
			{
				GameData.SelectedUnit = null;
				GameData.SelectedUnsummonedUnit = m_nItIdx;
			}
			UIManager.instance.addUIMenu(UI_InfoType.SoStone_NaviWindow, null);
		}
	}

	public void Release()
	{
		// The owner calls this before destroying the entry's game object.
		m_ItemIcon.Release();
	}
}
