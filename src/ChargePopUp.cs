/*
 * Runs a charge popup that trades GoBell for either WtBell or Gold, depending on which popup ID
 * opened it. set_Popup picks the shop type and reads the VIP and shop tables. set_TradeRate then
 * shows the price, the reward and the count against the VIP limit. Update keeps a countdown
 * running and zeroes the user's trade counter when the reset time passes. Button handlers send the
 * trade to NetManager, and the reply handlers refresh the points and the rate. For the Gold shop,
 * each reply also adds history entries, saves them to a per-user binary file and plays scrolling
 * result texts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class ChargePopUp : PopupControl 
{
	public GameObject m_Window;					// UI Window
	public Transform m_Window2;
	public GameObject m_HisWindow;				// 획득로그 UI Window
	public tk2dSprite m_Icon;					// 제목에 붙는 Icon Sprite
	public TextMesh m_TitleText;				// 제목 텍스트
	public TextMesh m_SubText;					// 회수 및 제한변경 텍스트
	public TextReSize m_ResetTimeText;			// 회수 및 제한변경 남은시간 텍스트
	public TextLabel m_GuideText;				// 가이드 텍스트
	public TextLabel m_AlertText;				// 회수 및 제한변경 실패시 에러텍스트
	public GameObject m_TradeRate;				// 교환율 윈도우
	public tk2dSprite m_TradeGoodsType;			// 획득 아이템 타입
	public TextMesh m_Diamond;					// 교환에 사용할 고블
	public TextMesh m_Goods;					// 획득할 아이템
	public tk2dUIItem m_TradeBtn;				// 교환버튼
	public tk2dUIItem m_MultiTradeBtn;			// 멀티교환버튼
	public tk2dUIItem m_VIPLinkBtn;				// VIP바로가기
	public tk2dUIItem m_OutBtn;					// 닫기
	public tk2dUIScrollableArea m_ScrollArea;	// 로그 스크롤
	public Transform m_Tr;						// 로그 리스트 생성 위치

	/// <summary>
	/// Position captured on the first BringIn only, because m_bInit stays false until set_Popup
	/// ends; later BringIn calls restore it after Dismiss has pushed the popup back.
	/// </summary>
	Vector3 StartPos;
	
	ShopType m_ChargeType;
	/// <summary>
	/// History row objects, kept in the same order as m_ChangeGoldLogList so that index 0 is the
	/// newest row.
	/// </summary>
	List<GoldChangeHisListItem> m_LogObjList = new List<GoldChangeHisListItem>();

	int m_VIPLv;
	VIPTableData m_VIPData;
	ShopTableData m_StoreData;

	/// <summary>
	/// Price of one trade, taken from m_StoreData.get_ResetNum for the current count; Trade_Btn
	/// checks it.
	/// </summary>
	int m_NeedGoBell;

	/// <summary>
	/// Null until the Gold shop is first shown, and that null check keeps the history from loading
	/// and building its rows more than once.
	/// </summary>
	List<ChangeGoldLog> m_ChangeGoldLogList;

	/// <summary>
	/// Reused by get_ListItemPos, which changes only y, so x and z stay 0.
	/// </summary>
	Vector3 listPos = Vector3.zero;
	float START_Y = 140f;
	float GAP = 50f;
	Vector3 btnPos;

	DateTime Now;

	UnityEngine.Object m_ListObj;

	//획득로그 저장 시간체크용
	DateTime m_GoGsShopResetTime;

	//회수 및 제한 변경시간 체크
	DateTime m_ResetCountTime;
	/// <summary>
	/// Time left to the next reset, recomputed on every update_ResetTimeText call.
	/// </summary>
	TimeSpan leftTime;

	/// <summary>
	/// Total GoBell for the multi trade, worked out in MultiTrade_Btn and checked again in
	/// MultiTradeReceive after the user confirms.
	/// </summary>
	int multiNeedGoBell;

	List<AutoScrollText> m_ScrollTextList = new List<AutoScrollText>();
	/// <summary>
	/// Cleared by a new trade to stop a running GetGoldText loop from adding more texts.
	/// </summary>
	bool autoTextFlg = false;

	public override void initPopUp(PopupData _popupData)
	{
		// Now is captured once per initPopUp; load_His prunes by it and add_Log stamps entries
		// with it.
		Now = TimeManager.instance.Now;

		base.initPopUp(_popupData);

		m_TradeBtn.OnClick += Trade_Btn;
		m_MultiTradeBtn.OnClick += MultiTrade_Btn;
		m_VIPLinkBtn.OnClick += pop_VIPGuide;
		m_OutBtn.OnClick += OutEvent;
		TutoManager.instance.BtnAdd(59, m_TradeBtn.gameObject);

		BringIn();
	}

	public override void Release()
	{
		base.Release();
		UIManager.instance.BringIn_UI();
	}

	public void Update()
	{
		if (m_bInit)
		{
			update_ResetTimeText();
		}
	}

	public override void BringIn()
	{
		if (!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		if(!m_bInit)
		{
			// set_Popup sets m_bInit to true, so this branch runs only on the first show.
			StartPos = transform.position;
		}
		else
		{
			transform.position = StartPos;
		}

		set_Popup();
	}

	public override void Dismiss()
	{
		// Hides the popup by moving it 100 units along z instead of deactivating it, so its state
		// and rows survive until the next BringIn.
		transform.position = StartPos + new Vector3(0,0,100);
	}

	#region UI셋팅

	void set_Popup()
	{
		switch(popupID)
		{
			// 고블린 구매
			case PopUpUI.ChargeGoldPopUp:
				m_ChargeType = ShopType.GoGsShop;
				break;

			// 종말에 토큰 죽은영혼 구매
			case PopUpUI.ChargeWtBellPopUp:
				m_ChargeType = ShopType.WtBellShop;
				break;
		}

		// 유저의 VIP 레벨
		m_VIPLv = UserMain.instance.VIPLv;

		// VIP 레벨 테이블
		m_VIPData = TableDataManager.instance.get_VIPTableData(m_VIPLv);
		// Shop 테이블
		m_StoreData = TableDataManager.instance.get_ShopTableData(m_ChargeType);

		// Must run after m_StoreData is loaded, because the reset time comes from its baseTime and
		// resetTerm.
		set_ResetTime();

		switch(m_ChargeType)
		{
			case ShopType.WtBellShop:
				// 종말에 토큰 구매
				m_Icon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 74));
				m_TitleText.text = string.Format(TextData.ChargeUIText[0], TextData.UserPointText[8]);
				m_AlertText.text = TextData.ChargeUIText[1];
				m_HisWindow.SetActive(false);

				CheckInvenWtBell();
				break;
			
			case ShopType.GoGsShop:
				// 고블린코인 구매
				m_Icon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 73));
				m_TitleText.text = TextData.ChargeUIText[5];
				m_GuideText.text = TextData.ChargeUIText[6];
				m_AlertText.text = TextData.ChargeUIText[7];
				m_HisWindow.SetActive(true);
				// 인벤토리 확인 안함.
				m_Window.transform.localPosition = new Vector3(200, 0, 0);

				// Loading and building the history only when the list is null means a second
				// BringIn keeps the rows it already has.
				if (m_ChangeGoldLogList == null)
				{
					m_ChangeGoldLogList = new List<ChangeGoldLog>();

					load_His();
					set_GoldChangeHis();
				}
				break;
		}

		// 교환율 셋팅
		set_TradeRate();

		m_bInit = true;

	}

	// 2016.05.16 인벤토리 확인후 종말의 토큰 있을경우 사용할것인지 확인
	void CheckInvenWtBell()
	{
		// A child under m_Window2 means the extra window was already built on an earlier show, so
		// nothing is added again.
		if(m_Window2.GetChildCount() > 0)
			return;

		bool isUse = false;
		foreach (KeyValuePair<int, int> etc in UserMain.instance.get_EtcItemDataDic())
		{
			// Only item keys 49 through 51 with a nonzero count turn on the extra window.
			if(49 <= etc.Key && etc.Key <= 51)
			{
				if(UserMain.instance.get_EtcItemCount(etc.Key) != 0)
				{
					isUse = true;
				}
			}
		}

		// While the extra window is up, the close button is hidden, and the extra window is given
		// OutEvent to close the popup instead.
		m_OutBtn.gameObject.SetActive(!isUse);

		if(isUse)
		{
			m_Window.transform.localPosition = new Vector3(-266, 0, 0);

			GameObject useWt = Instantiate(Resources.Load("UI_RH/InventoryUI/ChargeWtBellWindow")) as GameObject;
			useWt.transform.parent = m_Window2;
			useWt.transform.localPosition = Vector3.zero;
			ChargeWtBellWindow useWtWindow = useWt.GetComponent<ChargeWtBellWindow>();
			useWtWindow.Init(OutEvent);
		}
		else
		{
			m_Window.transform.localPosition = Vector3.zero;
		}
	}
	
	#endregion

	#region 회수 , 제한 리셋시간 확인

	void set_ResetTime()
	{
		m_ResetCountTime = TimeManager.instance.get_ResetTime(m_StoreData.baseTime, m_StoreData.resetTerm);

		update_ResetTimeText();
	}

	void update_ResetTimeText()
	{
		// Once the reset moment passes, the next one is computed and the local counter is zeroed,
		// so the trade button comes back without asking the server.
		if (TimeManager.instance.Now > m_ResetCountTime)
		{
			m_ResetCountTime = TimeManager.instance.get_ResetTime(m_StoreData.baseTime, m_StoreData.resetTerm);

			switch(m_ChargeType)
			{
				case ShopType.WtBellShop:
					UserMain.instance.resetWtBellCount = 0;
					break;
				
				case ShopType.GoGsShop:
					UserMain.instance.GoldGooseCount = 0;
					break;
			}

			set_TradeRate();
		}

		leftTime = m_ResetCountTime - TimeManager.instance.Now;

		// Shows only hours, minutes and seconds of leftTime.
		m_ResetTimeText.text = TextData.FormatText(TextData.TimeText[17], TextData.FormatText(TextData.StatInfoText[19], leftTime.Hours, leftTime.Minutes, leftTime.Seconds));
	}

	#endregion
	#region 획득 기록
	
	#region 기록 UI 셋팅

	void set_GoldChangeHis()
	{
		for(int loop = 0; loop < m_ChangeGoldLogList.Count; loop++)
		{
			make_LogListItem(loop, m_ChangeGoldLogList[loop]);
		}

		// Content length is rows times GAP plus 25; for example, 4 rows give 4 × 50 + 25 = 225.
		m_ScrollArea.ContentLength = (m_LogObjList.Count * GAP) + 25f;
	}

	#endregion
	#region 저장/로딩

	/// <summary>
	/// Limits what the history file can deserialize to the log list, its element and array types,
	/// and primitive, enum, string or DateTime values; any other type name throws
	/// SerializationException, which load_His logs and rethrows.
	/// </summary>
	sealed class GoldChangeHisBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(List<ChangeGoldLog>).FullName)
				return typeof(List<ChangeGoldLog>);
			if (typeName == typeof(ChangeGoldLog).FullName)
				return typeof(ChangeGoldLog);
			if (typeName == typeof(ChangeGoldLog[]).FullName)
				return typeof(ChangeGoldLog[]);

			Type type = Type.GetType(typeName + ", " + assemblyName, false);
			if (type != null && (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime)))
				return type;

			throw new SerializationException("Unexpected type in history file: " + typeName);
		}
	}

	void check_Directory(string _path)
	{
		DirectoryInfo dir = new DirectoryInfo(_path);
		if (dir.Exists == false)
		{
			dir.Create();
		}
	}

	/// <summary>
	/// Writes the whole list to FileDownUrl/GoldChangeHis/&lt;UserID&gt;His.dat, replacing any
	/// older file; a serialization error is logged and rethrown, and the stream is closed either
	/// way.
	/// </summary>
	void save_His()
	{
		string str = DefineClass.FileDownUrl + "/GoldChangeHis";

		check_Directory(str);

		str = str + "/" + UserMain.instance.UserID + "His.dat";
		FileStream fs = new FileStream(str, FileMode.Create);
		
		BinaryFormatter bFormatter = new BinaryFormatter();
		try 
		{
			bFormatter.Serialize(fs, m_ChangeGoldLogList);
		}
		catch (SerializationException e) 
		{
			Debug.LogError("save_His Error:" + e.Message);
			throw;
		}
		finally 
		{
			fs.Close();
		}
	}

	void load_His()
	{
		string str = DefineClass.FileDownUrl + "/GoldChangeHis";
		
		check_Directory(str);

		str = str + "/" + UserMain.instance.UserID + "His.dat";
		if(File.Exists(str) == false)
		{
			// With no file, an empty list replaces the one set_Popup made, and pruning is skipped.
			m_ChangeGoldLogList = new List<ChangeGoldLog>();
			return;
		}

		FileStream fs = new FileStream(str, FileMode.Open);
		try 
		{
			BinaryFormatter bFormatter = new BinaryFormatter();
			bFormatter.Binder = new GoldChangeHisBinder();
			m_ChangeGoldLogList = (List<ChangeGoldLog>)bFormatter.Deserialize(fs);
		}
		catch (SerializationException e) 
		{
			Console.WriteLine("load_His Error:" + e.Message);
			throw;
		}
		finally 
		{
			fs.Close();
		}

		//이전 기록 찾아서 삭제
		ShopTableData shopData = TableDataManager.instance.get_ShopTableData(ShopType.GoGsShop);
		// The cutoff is today at the shop's baseTime hour, moved back a day if that is still
		// ahead. For example, with baseTime 5 and Now at 03:00, today's 05:00 is in the future, so
		// the cutoff becomes yesterday at 05:00.
		m_GoGsShopResetTime = new DateTime(Now.Year, Now.Month, Now.Day, shopData.baseTime,0,0);

		if(m_GoGsShopResetTime > Now)
		{
			m_GoGsShopResetTime = m_GoGsShopResetTime.AddHours(-24);
		}

		if(m_ChangeGoldLogList.Count > 0)
		{
			// The loop runs backwards so that RemoveAt does not shift an entry that has not been
			// checked yet.
			for(int loop = m_ChangeGoldLogList.Count - 1; loop >= 0; loop--)
			{
				if(m_GoGsShopResetTime > m_ChangeGoldLogList[loop].logTime)
				{
					m_ChangeGoldLogList.RemoveAt(loop);
				}
			}
		}
	}

	#endregion
	#region 기록 UI 생성/이동/삭제
	void make_LogListItem(int _index, ChangeGoldLog _logData)
	{
		// The prefab is loaded once and cached for later rows.
		if(m_ListObj == null)
		{
			m_ListObj = Resources.Load("UI_RH/ListItem/GoldChangeHisListItem");
		}

		GameObject obj = Instantiate(m_ListObj) as GameObject;
		obj.transform.parent = m_Tr;
		obj.transform.localScale = Vector3.one;
		obj.transform.localPosition = get_ListItemPos(_index);

		GoldChangeHisListItem hisItem = obj.GetComponent<GoldChangeHisListItem>();

		hisItem.set_Data(_logData);

		// Rows after _index keep their old positions until update_ListItemPos lays them out again.
		m_LogObjList.Insert(_index, hisItem);
	}

	Vector3 get_ListItemPos(int _index)
	{
		// Rows step down from y = 140 by 50 each, so index 0 is at 140 and index 3 is at -10.
		listPos.y = START_Y + (_index * -GAP);

		return listPos;
	}
	#endregion

	#region 자동 가챠 텍스트 생성 코루틴

	IEnumerator GetGoldText(List<string> _logList)
	{
		// Texts from an earlier run are destroyed first so that runs do not stack.
		for(int loop = 0; loop < m_ScrollTextList.Count; loop++)
		{
			if(m_ScrollTextList[loop] != null)
			{
				Destroy(m_ScrollTextList[loop].gameObject);
			}
		}

		m_ScrollTextList.Clear();

		autoTextFlg = true;

		for(int loop = 0 ; loop < _logList.Count; loop++)
		{
			if(autoTextFlg == false)
				break;

			// One scrolling text per log line, spaced 0.35 seconds apart, until autoTextFlg is
			// cleared.
			m_ScrollTextList.Add(EffectManager.instance.AutoScrollText(transform, new Vector3(0f, 0f, -100f),  _logList[loop], 25,
				new Color(1.0f, 0.7411765f, 0.003921569f), new Color(1.0f, 0.7411765f, 0.003921569f), EasyFontTextMesh.TEXT_ANCHOR.MiddleCenter, true, 0.5f, Color.black, 0f, 100f, 1f, true));

			if(autoTextFlg == true)
			{
				yield return new WaitForSeconds(0.35f);
			}
		}
	}

	#endregion
	
	#endregion
	#region 버튼 이벤트

	void set_TradeRate()
	{
		switch(m_ChargeType)
		{
			case ShopType.WtBellShop:
				int resetCount = UserMain.instance.resetWtBellCount;
				m_NeedGoBell = m_StoreData.get_ResetNum(resetCount);
				m_SubText.text = TextData.FormatText(TextData.ChargeUIText[8] , TextData.FormatText(TextData.StatInfoText[11], resetCount, m_VIPData.resetWtBell));
				m_GuideText.text = string.Format(TextData.ChargeUIText[2], m_NeedGoBell);
				
				
				// Trading stays open while the count is below the VIP limit; otherwise the rate
				// and trade button hide, and the alert and VIP link show.
				if(resetCount < m_VIPData.resetWtBell)
				{
					m_TradeRate.SetActive(true);
					m_Diamond.text = m_NeedGoBell.ToString();
					m_Goods.text = "120";
					m_TradeGoodsType.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 27));

					m_TradeBtn.gameObject.SetActive(true);
					m_AlertText.gameObject.SetActive(false);
					m_VIPLinkBtn.gameObject.SetActive(false);
				}
				else
				{
					m_TradeRate.SetActive(false);
					
					m_TradeBtn.gameObject.SetActive(false);
					m_AlertText.gameObject.SetActive(true);
					m_AlertText.ProcessText();
					m_VIPLinkBtn.gameObject.SetActive(true);
				}
				break;
			
			case ShopType.GoGsShop:
				int resetGoGsCount = UserMain.instance.GoldGooseCount;
				m_NeedGoBell = m_StoreData.get_ResetNum(resetGoGsCount);
				// Gold grows with player level and with trades already made today; for example,
				// level 10 after 2 trades gives 50000 + 10000 + 10000 = 70000.
				int getGold = 50000 + (UserMain.instance.playerLv * 1000) + (resetGoGsCount * 5000);
				m_SubText.text = string.Format(TextData.ChargeUIText[8] , string.Format(TextData.StatInfoText[11], resetGoGsCount, m_VIPData.dailyGoGs));

				if(resetGoGsCount < m_VIPData.dailyGoGs )
				{
					m_TradeRate.SetActive(true);
					m_Diamond.text = m_NeedGoBell.ToString();
					m_Goods.text = getGold.ToString();
					m_TradeGoodsType.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 12));

					m_TradeBtn.gameObject.SetActive(true);
					btnPos = m_TradeBtn.transform.localPosition;
					// Vip0이면 멀티 버튼이 숨겨짐
					btnPos.x = m_VIPLv == 0 ? 0 : -110;
					m_TradeBtn.transform.localPosition = btnPos;
					m_MultiTradeBtn.gameObject.SetActive(m_VIPLv == 0 ? false : true);
					m_AlertText.gameObject.SetActive(false);
					m_VIPLinkBtn.gameObject.SetActive(false);

				}
				else
				{
					m_TradeRate.SetActive(false);
					
					m_TradeBtn.gameObject.SetActive(false);
					m_MultiTradeBtn.gameObject.SetActive(false);
					m_AlertText.gameObject.SetActive(true);
					m_AlertText.ProcessText();
					m_VIPLinkBtn.gameObject.SetActive(true);
				}
				break;

		}
	}
	
	void Trade_Btn()
	{
		// 튜토리얼중에 나올때 예외처리
		if(TutoManager.instance.IsPlay == false && !UserMain.instance.checkPlayerPoint(MoneyType.GoBell, m_NeedGoBell))
			return;

		switch(m_ChargeType)
		{
			case ShopType.WtBellShop:
				// 캡이 880개
				if(UserMain.instance.playerPoint(MoneyType.WtBell) > 880)
				{
					PopUpManager.instance.addTimePopDialog(TextData.ChargeUIText[3], true);
					return;
				}

				NetManager.instance.SendBuyWtBell(WtBellTradeRecieveDel);
				break;
			
			case ShopType.GoGsShop:
				autoTextFlg = false;
				NetManager.instance.SendBuyGold(false, GoldTradeRecieveDel);
				break;
		}
	}

	void MultiTrade_Btn()
	{
		autoTextFlg = false;

		multiNeedGoBell = 0;
		int resetGoGsCount = UserMain.instance.GoldGooseCount;
		int gogsLoopCount = 0;

		int tradeCount;

		// 다이아 필요한 개수랑 교환 가능한 횟수 구해옴 
		do
		{
			multiNeedGoBell += m_StoreData.get_ResetNum(resetGoGsCount);
			gogsLoopCount++;

			tradeCount = m_StoreData.get_ResetNum(resetGoGsCount);
			resetGoGsCount++;

		}while(tradeCount == m_StoreData.get_ResetNum(resetGoGsCount)  && gogsLoopCount < 20);
		
		PopupData popData =  new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.ChargeUIText[10], TextData.UI_Orange(multiNeedGoBell.ToString()), TextData.UI_Orange(gogsLoopCount.ToString())), MultiTradeReceive);
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
	}

	void MultiTradeReceive(PopResult _result, object _param)
	{
		if(_result != PopResult.Yes) 
			return;

		if(!UserMain.instance.checkPlayerPoint(MoneyType.GoBell, multiNeedGoBell))
			return;

		// The true argument asks for the multi trade, and the same reply handler as a single trade
		// processes it.
		NetManager.instance.SendBuyGold(true, GoldTradeRecieveDel);
	}
	#endregion
	#region 서버 요청 응답

	void WtBellTradeRecieveDel(Dictionary<string, object> _data)
	{
		long value = JsonDecode.toInt(JsonKey.WtBell, _data); UserMain.instance.updateSeverPoint(MoneyType.WtBell, value);
		value = JsonDecode.toInt(JsonKey.GoBell, _data); UserMain.instance.updateSeverPoint(MoneyType.GoBell, value);

		// The server's count replaces the local one before set_TradeRate reprices the trade.
		UserMain.instance.resetWtBellCount = JsonDecode.toInt(JsonKey.RsWtBellCnt, _data);

		set_TradeRate();

		PopUpManager.instance.addTimePopDialog(TextData.ChargeUIText[4], true);
	}

	void GoldTradeRecieveDel(Dictionary<string, object> _data)
	{
		TutoManager.instance.Set_TutoFlag(TutoBitFlag.TUTO_GOGS_FREE);
		long value = JsonDecode.toLong(JsonKey.Gold, _data); UserMain.instance.updateSeverPoint(MoneyType.Gold, value);
		value = JsonDecode.toInt(JsonKey.GoBell, _data); UserMain.instance.updateSeverPoint(MoneyType.GoBell, value);

		UserMain.instance.GoldGooseCount = JsonDecode.toInt(JsonKey.GoGsCnt, _data);

		List<string> m_LogList = new List<string>();

		List<object>  getGoldList = JsonDecode.toList(JsonKey.Log, _data);

		for(int loop = 0; loop < getGoldList.Count; loop++)
		{
			Dictionary<string, object> getGoldLog = (Dictionary<string, object>)getGoldList[loop];

			int needMoney = JsonDecode.toInt(JsonKey.GoBell, getGoldLog);
			int multiNum = JsonDecode.toInt(JsonKey.MulNum, getGoldLog);
			long addGold = JsonDecode.toLong(JsonKey.Gold, getGoldLog);

			// The logged Gold is a total, so it is divided by the multiplier to show one trade;
			// for example, 150000 over 3 shows 50000.
			addGold /= multiNum;

			m_LogList.Add(string.Format(TextData.ChargeUIText[9], multiNum, addGold));

			add_Log(needMoney, (int)addGold, multiNum);
		}

		// Saves once, after every new entry from this reply has been added.
		save_His();

		// add_Log placed each new row at index 0 without moving the older rows, so every row is
		// laid out again here.
		update_ListItemPos();

		StartCoroutine(GetGoldText(m_LogList));
		
		set_TradeRate();
		SoundManager.instance.playFxSound(SoundIndex.Menu_buy);
	}

	void add_Log(int _dia, int _gold, int _multi)
	{
		// Newest entries go to the front of both lists, so the newest row is at the top.
		m_ChangeGoldLogList.Insert(0, new ChangeGoldLog(_dia, _gold, _multi, Now));
		make_LogListItem(0, m_ChangeGoldLogList[0]);
	}

	void update_ListItemPos()
	{
		for(int index = 0; index < m_LogObjList.Count; index ++)
		{
			m_LogObjList[index].transform.localPosition = get_ListItemPos(index);
		}

		m_ScrollArea.ContentLength = (m_LogObjList.Count * GAP) + 25f;
	}
	#endregion
	#region 상점 확장 뽑기 도움VIP제도 그리드

	void pop_VIPGuide()
	{
		PopUpManager.instance.addPopDialog(PopUpUI.VIPBenefitGuide2);
	}

	#endregion


	void OutEvent()
	{
		TouchOkButton();
	}
}
