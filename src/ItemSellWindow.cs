/*
 * Shows a popup for selling some quantity of one owned item. set_Data reads the owned count and
 * unit price for the given type, and Start wires the buttons. The quantity can be stepped with
 * plus and minus (a tap gives one step, holding repeats), set to the maximum, or typed in. It is
 * clamped to the owned count, to at least 1, and to at most 9999, and the total is shown after
 * each change. Sell sends one of three server requests chosen by type; each reply handler updates
 * currency, reports the new count through the delegate, and destroys the window.
 */
using UnityEngine;

public class ItemSellWindow : MonoBehaviour 
{
	int 				m_TableID = 0;
	MoneyType			m_ItemType;
	
	int 				m_HaveCount = 0;
	int 				m_Price = 0;

	/// <summary>
	/// True only for SoStn. It selects the SvBell sale request and the label for what the sale
	/// yields.
	/// </summary>
	bool 				m_bIsSoStnChange = false;

	
	public Transform		m_ItemIconTr;		// 아이템 아이콘 표시위치
	Item_IconObj	m_ItemIcon;
	
	// 텍스트
	public TextLabel		m_ItemName;
	public TextMesh 		m_SellPrice;
	public TextLabel 		m_SellPriceText;
	public tk2dSprite		m_SellPriceMoneyType;
	public TextMesh 		m_GetGold;
	public TextLabel 		m_GetGoldText;
	public tk2dSprite		m_GetGoldMoneyType;

	public tk2dUITextInput	TK2DTextInput;



	public TextMesh 		m_SellCountNum;
	public TextLabel 		m_SellCountNumText;
	
	// 판매 갯수 조정 버튼.
	public tk2dUIItem 		m_PlusBtn;
	public tk2dUIItem 		m_MinusBtn;
	public tk2dUIItem 		m_MaxBtn;

	public tk2dUIItem 		m_Btn_Sell;
	public tk2dUIItem 		m_Btn_Out;
	
	int 					m_nCurrentCount;	// 현재 판매할려 하는 수량
	
	ItemSellRecieveDel		m_ItemSellRecieveDel;
	void Start()
	{
		// Plus and minus use down and release events so they can repeat while held, while Max uses
		// a plain click.
		m_PlusBtn.OnDownUIItem     += set_DownCountNum;
		m_MinusBtn.OnDownUIItem    += set_DownCountNum;
		m_PlusBtn.OnReleaseUIItem  += set_ReleaseCountNum;
		m_MinusBtn.OnReleaseUIItem += set_ReleaseCountNum;
		m_MaxBtn.OnClickUIItem     += set_CountNum;
		
		m_Btn_Sell.OnClick     += Sell;
		m_Btn_Out.OnClick      += OutEvent;
	}
	
	tk2dUIItem m_selDwonBtn;
	float m_nDownTime;

	bool m_bAutoBtnOn = false;

	void set_DownCountNum(tk2dUIItem _Btn)
	{
		// A press arms a 0.3 s delay and subscribes to per-frame input updates. Holding for 0.55 s
		// gives steps at about 0.3, 0.4 and 0.5 s.
		m_nDownTime = 0.3f;
		m_selDwonBtn = _Btn;
		m_bAutoBtnOn = false;
		tk2dUIManager.Instance.OnInputUpdate += Touch_CountBtnUpdate;
	}

	void set_ReleaseCountNum(tk2dUIItem _Btn)
	{
		// Unsubscribing first stops any more repeats. A release before the first automatic step
		// counts as a tap and applies exactly one step.
		tk2dUIManager.Instance.OnInputUpdate -= Touch_CountBtnUpdate;
		
		if(m_selDwonBtn != null && m_bAutoBtnOn == false)		// 일정 시간 이하로 눌렸었다
		{
			set_CountNum(m_selDwonBtn);
		}
		m_selDwonBtn = null;
	}

	void Touch_CountBtnUpdate()
	{
		if(m_selDwonBtn != null)
		{
			m_nDownTime -= Time.deltaTime;
			if(m_nDownTime <= 0)
			{
				m_bAutoBtnOn = true;
				m_nDownTime = 0.1f;
				set_CountNum(m_selDwonBtn);
			}
		}
	}

	/// <summary>
	/// Plus steps up to m_HaveCount and pulls back if the count is above it; Minus steps down to 1.
	/// With m_HaveCount 0, Plus and Max set the count to 0 while Minus raises it to 1. The 9999 cap
	/// applies after every button.
	/// </summary>
	void set_CountNum(tk2dUIItem _Btn)
	{
		if(_Btn == m_PlusBtn)
		{
			if(m_nCurrentCount < m_HaveCount)
				m_nCurrentCount += 1;
			else if(m_nCurrentCount > m_HaveCount)
				m_nCurrentCount = m_HaveCount;
		}
		else if(_Btn == m_MinusBtn)
		{
			if(m_nCurrentCount > 1)
				m_nCurrentCount -= 1;
			else if(m_nCurrentCount < 1)
				m_nCurrentCount = 1;
		}
		else if(_Btn == m_MaxBtn)
		{
			m_nCurrentCount = m_HaveCount;
		}
		
		if(m_nCurrentCount > 9999)
		{
			m_nCurrentCount = 9999;
		}
		
		set_CurrentCount();
	}
	
	// 현재 정보로 보여준다.
	void set_CurrentCount()
	{
		// The total is an int product of price and count, for example 150 * 20 = 3000. The count
		// is also mirrored into the text input label.
		m_SellCountNum.text = string.Format(TextData.StatInfoText[9], m_nCurrentCount, m_HaveCount);
		m_GetGold.text 		= (m_Price * m_nCurrentCount).ToString();

		TK2DTextInput.inputLabel.text = m_nCurrentCount.ToString();
	}


	void Update()
	{
		CheckInputDisplay();
	}

	/// <summary>
	/// The count is clamped to the owned amount before the lower bound is checked: typing 50 with
	/// 12 owned gives 12, and typing 0 gives 1.
	/// </summary>
	void CheckCountEnough()
	{
		if(m_nCurrentCount > m_HaveCount)
		{
			m_nCurrentCount = m_HaveCount;
		}
		else if(m_nCurrentCount < 1)
		{
			m_nCurrentCount = 1;
		}
		
		if(m_nCurrentCount > 9999)
		{
			m_nCurrentCount = 9999;
		}
		
		set_CurrentCount();
	}


	public void CheckInputDisplay()
	{
		// 키보드로 입력후 디스플레이 체크.
		if(TK2DTextInput.KeyboardDone())
		{
			// Empty input does nothing. Non-numeric text leaves the count unchanged but still
			// re-clamps and redisplays it, and the input is reset either way.
			if(!string.IsNullOrEmpty(TK2DTextInput.Text))
			{
				int inputCount;
				if(System.Int32.TryParse(TK2DTextInput.Text, out inputCount))
					m_nCurrentCount = inputCount;
				CheckCountEnough();
				TK2DTextInput.InputTextReset();
			}
		}
	}


	
	void Sell()
	{
		// Alchemy sends a single ID and no count; set_Data fixes its owned count at 1.
		if(m_ItemType == MoneyType.Alchemy)
		{
			int[] SellID = new int[1];
			SellID[0] = m_TableID;
			NetManager.instance.SendAlchemysDis( MoneyType.Gold, SellID, Receive_AlchemySellResult );
		}
		else if(m_bIsSoStnChange == false)
		{
			NetManager.instance.Send_ItemSale((int)m_ItemType, m_TableID, m_nCurrentCount, receive_ItemSellResult);
		}
		else
		{
			NetManager.instance.Send_SoStnSale(m_TableID, m_nCurrentCount,  receive_SoStnSellResult);
		}
	}

	// 아이템 판매 결과를 처리한다.
	private void receive_ItemSellResult( System.Collections.Generic.Dictionary<string, object> _pData)
	{
		// The server returns the new gold total and the remaining count. The delegate is told
		// before the window closes, and the sound still plays because Unity's Destroy takes effect
		// at the end of the frame.
		UserMain.instance.updateSeverPoint( MoneyType.Gold, JsonDecode.toLong( JsonKey.Gold, _pData) );
		m_HaveCount = JsonDecode.toInt(JsonKey.ItNum, _pData);
		m_ItemSellRecieveDel(m_TableID, m_ItemType, m_HaveCount);
		OutEvent();

		SoundManager.instance.playFxSound(SoundIndex.Menu_sell);
	}
	
	private void receive_SoStnSellResult( System.Collections.Generic.Dictionary<string, object> _pData)
	{
		// The SvBell total is read as an int and widened to long.
		UserMain.instance.updateSeverPoint( MoneyType.SvBell, (long)JsonDecode.toInt( JsonKey.SvBell, _pData) );
		m_HaveCount = JsonDecode.toInt(JsonKey.SoStn, _pData);
		m_ItemSellRecieveDel(m_TableID, m_ItemType, m_HaveCount);
		OutEvent();
	}

	private void Receive_AlchemySellResult( System.Collections.Generic.Dictionary<string, object> _pData)
	{



		UserMain.instance.updateSeverPoint( MoneyType.Gold, JsonDecode.toLong( JsonKey.Gold, _pData) );
		// An alchemy sale always reports 0 remaining.
		m_ItemSellRecieveDel(m_TableID, m_ItemType, 0);
		OutEvent();

		SoundManager.instance.playFxSound(SoundIndex.Menu_sell);
	}


	/// <summary>
	/// Must be called after the object is created and before the user acts. The currency sprite
	/// defaults to index 3, and SoStn switches it to index 5. Types not in the switch keep the
	/// previous count and price, which are 0 on a fresh instance.
	/// </summary>
	public void set_Data(int _idx, MoneyType _type, ItemSellRecieveDel _del)
	{
		m_TableID = _idx;
		m_ItemType = _type;
		m_ItemSellRecieveDel = _del;
		
		// 아이템 정보 보여주기.
		m_ItemIcon = UIManager.instance.MakeItemIconObj( m_ItemIconTr, new Vector3( 0, 0, -2) );
		m_ItemIcon.transform.localScale = Vector3.one ;
		m_ItemIcon.set_IconData( _type, m_TableID );
		m_ItemIcon.m_Have.gameObject.SetActive(false);
		
		m_bIsSoStnChange = false;

		m_SellPriceMoneyType.SetSprite(TextData.UserPointSpriteName[3]);
		m_GetGoldMoneyType.SetSprite(TextData.UserPointSpriteName[3]);

		switch(_type)
		{
		    case MoneyType.PmtMtr:
				UpgradeUnitMatTableData upgradeUnitMatTabledata = TableDataManager.instance.get_UpgradeUnitMatTableData( m_TableID );
				// 아이템 갯수 .
				m_HaveCount = UserMain.instance.get_UpgradeUnitMatCount(m_TableID);
				
				// 아이템 가격.
				m_Price = upgradeUnitMatTabledata.get_SellPrice();
				
				// 아이템 명
				m_ItemName.text = upgradeUnitMatTabledata.name + string.Format(" ({0} {1})", TextData.UnitUIText[13], m_HaveCount);
			break;
		    case MoneyType.UpMtr:
				EquipmentMatTableData equipmentMatTableData = TableDataManager.instance.get_EquipmentMatTableData( m_TableID );
				// 아이템 갯수 .
				m_HaveCount = UserMain.instance.get_EquipmentMatCount(m_TableID);
				
				// 아이템 가격.
				m_Price = equipmentMatTableData.get_SellPrice();
				
				// 아이템 명
				m_ItemName.text = equipmentMatTableData.name + string.Format(" ({0} {1})", TextData.UnitUIText[13], m_HaveCount);
			break;
		    case MoneyType.SoStn:
				UnitData haveUnitData = UserMain.instance.get_UnitData( m_TableID );
				// 아이템 갯수 .
				
				m_HaveCount = haveUnitData.piece;
				
				m_bIsSoStnChange = true;      
				
				m_SellPriceMoneyType.SetSprite(TextData.UserPointSpriteName[5]);
				m_GetGoldMoneyType.SetSprite(TextData.UserPointSpriteName[5]);
				
				
				// 아이템 가격.
				m_Price = DefineClass.UNIT_PIECE_SELL_PRICE_SVBELL;
				
				
				// 아이템 명
				m_ItemName.text = haveUnitData.unitTableData.name + string.Format(" ({0} {1})", TextData.UnitUIText[13], m_HaveCount);
			break;
			case MoneyType.EtcIt:
				EtcItemTableData etcitemTableData = TableDataManager.instance.get_EtcItemTableData(m_TableID);
				
				// 아이템 개수
				m_HaveCount = UserMain.instance.get_EtcItemCount(m_TableID);
				
				// 아이템 가격
				m_Price = etcitemTableData.sellPrice;
				
				m_ItemName.text = etcitemTableData.name + string.Format(" ({0} {1})", TextData.UnitUIText[13], m_HaveCount);
			    
				break;
			case MoneyType.Alchemy:
				AlchemyData haveAlchemyData = UserMain.instance.GetAlchemyData(m_TableID);
				
				// Grade 1 maps to the first entry of AlchemyUIText.
				m_ItemName.text = TextData.AlchemyUIText[(int)haveAlchemyData.Grade - 1];

				m_HaveCount = 1;
				AlchemyTableData alchemytabaledata = TableDataManager.instance.GetAlchemyTableData(haveAlchemyData.Grade, MoneyType.Gold);
				// 아이템 가격.
				m_Price = alchemytabaledata.Count;
			break;
		}

		m_SellPriceText.text = string.Format(TextData.StatInfoText[8], TextData.InventoryText[0], string.Empty);
		m_SellPrice.text = m_Price.ToString();
		
		// Starts at 1 even when nothing is owned.
		m_nCurrentCount = 1;

		m_SellCountNumText.text = TextData.InventoryText[2];

		
		// Labels the total with InventoryText[1], or InventoryText[6] for SoStn sales.
		m_GetGoldText.text  = string.Format(TextData.StatInfoText[8], 
		                                   (m_bIsSoStnChange==false) ?
		                                   TextData.InventoryText[1] :
			                               TextData.InventoryText[6], 
		                                   string.Empty);
		
		set_CurrentCount();
	}



	//////////////////////////////////////////////////////
	// 리소스 관리.
	//////////////////////////////////////////////////////
	void Release_Asset()
	{
		m_ItemIcon.Release();
	}

	/// <summary>
	/// Used by the exit button and by every result handler; it releases the icon before destroying
	/// the whole window.
	/// </summary>
	public void OutEvent( )
	{
		Release_Asset();
		Destroy(gameObject);
	}
}
