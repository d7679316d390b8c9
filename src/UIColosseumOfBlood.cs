/*
 * Drives a league battle screen built on the ColosseumOfBloodManager singleton. It shows the
 * player's league mark, score and percentile, reward countdowns, party icons, ticket count with a
 * regeneration timer, and a tab switch between league member counts and a challenger list. BringIn
 * wires the buttons once, then rebuilds every panel from the manager's state. LateUpdate refreshes
 * the countdowns every frame and redraws the battle buttons only when the ticket count changes.
 * Starting a battle chains network callbacks: partner lookup, then combat start against that
 * rival, then leaving this screen for the game-enter UI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;

public class UIColosseumOfBlood : UIBase
{
	[Header("[On/Off Obj]")]
	public GameObject LeagueInfoObj;
	public GameObject ChallengerRankObj;

	[Header("[My League Info]")]
	public Transform LeagueMarkTr;
	public TextReSize TxtLeagueName;
	public TextReSize TxtLeagueScore;
	public TextReSize TxtRank;

	[Header("[Reward Remain]")]
	public TextReSize TxtRemainWeekReward;
	public TextReSize TxtRemainMonthReward;

	[Header("[Party Info]")]
	public List<Transform> PartyPosList = new List<Transform>();
	public GameObject PartyPosObj;
	public TextReSize TxtPartyInfoTitle;
	public TextReSize TxtEmptyParty;
	public TextReSize TxtPartyPower;

	[Header("[Btns]")]
	public tk2dUIItem BtnPartyChange;
	public tk2dUIItem BtnRule;
	public tk2dUIItem BtnReward;
	public tk2dUIItem BtnBattleRecord;

	[Header("[Btns Text]")]
	public TextReSize TxtBtnPartyChange;
	public TextReSize TxtBtnRule;
	public TextReSize TxtBtnReward;
	public TextReSize TxtBtnBattleRecord;

	[Header("[CommonInfo Btns]")]
	public tk2dUIItem BtnLeagueInfo;
	public tk2dSlicedSprite ImgBtnLeagueInfo;
	public tk2dUIItem BtnChallengerRank;
	public tk2dSlicedSprite ImgBtnChallengerRank;
	public tk2dUIItem BtnStartBattle;
	public tk2dUIItem BtnStartLeagueUp;

	[Header("[CommonInfo Btns Text]")]
	public TextReSize TxtBtnLeagueInfo;
	public TextReSize TxtBtnChallengerRank;
	public TextReSize TxtBtnRemainCount;
	public TextReSize TxtBtnRemainTime;
	public TextReSize TxtBtnStartBattle;
	public TextReSize TxtConsecutive;
	public TextReSize TxtBtnLeagueUp_1;
	public TextReSize TxtBtnLeagueUp_2;

	[Header("[Reset Btn]")]
	public tk2dUIItem BtnReset;
	public TextReSize TxtBtnReset;
	public TextReSize TxtResetNeedDia;

	[Header("[League Info]")]
	public List<TextReSize> TxtLeagueTitleList = new List<TextReSize>();
	public List<TextReSize> TxtLeagueUserCountList = new List<TextReSize>();

	[Header("[Challenger Rank]")]
	public TextLabel TxtEmptyChallengerList;
	public tk2dUIScrollableArea ChallengerRankScroll;
	public Transform ChallengerRankListTr;
	public CustomGrid ChallengerListGrid;

    /// <summary>
    /// Set in BringIn; every refresh method, LateUpdate included, reads and writes manager state
    /// through this field.
    /// </summary>
    private ColosseumOfBloodManager colosseumMng;
	/// <summary>
	/// Fetched on each BringIn and fetched again by GetResetPrice if still null.
	/// </summary>
	private ShopTableData shopTableData;
	/// <summary>
	/// True shows the league member-count panel, false shows the challenger list. BringIn resets it
	/// to true.
	/// </summary>
	private bool isLeagueInfo;
	/// <summary>
	/// Holds the mark created by SetMyInfo so the next call can destroy it before creating another,
	/// rather than stacking marks under LeagueMarkTr.
	/// </summary>
	private GameObject leagueMarkObj;

    public override void BringIn()
    {
        base.BringIn();
        UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
        UIManager.instance.hide_BotBtn(true);
        // Handlers are added with +=, so without this guard each BringIn would subscribe them
        // again and one click would fire a handler several times.
        if (m_bInit == false)
        {
            // Button Event
            BtnPartyChange.OnClick += OnClick_PartyChange;
            BtnRule.OnClick += OnClick_Rule;
            BtnReward.OnClick += OnClick_Reward;
            BtnBattleRecord.OnClick += OnClick_BattleRecord;
            BtnLeagueInfo.OnClick += OnClick_LeagueInfo;
            BtnChallengerRank.OnClick += OnClick_ChallengerRank;
            BtnReset.OnClick += OnClick_Reset;
            BtnStartBattle.OnClick += OnClick_StartBattle;
            BtnStartLeagueUp.OnClick += OnClick_StartLeagueUp;

            // BtnText
            TxtPartyInfoTitle.text = TextData.ElbaText[11];
            TxtBtnPartyChange.text = TextData.PopUpText[112];
            TxtBtnRule.text = TextData.RankBattleUIText[8];
            TxtBtnReward.text = TextData.CounterAttackUIText[20];
            TxtBtnBattleRecord.text = TextData.RankBattleUIText[9];
            TxtBtnLeagueInfo.text = TextData.CounterAttackUIText[12];
            TxtBtnChallengerRank.text = TextData.CounterAttackUIText[13];

            // RefreshLeagueChallengerInfo later in BringIn overrides this visibility from
            // isLeagueInfo.
            ChallengerRankObj.SetActive(true);
            TxtEmptyChallengerList.gameObject.SetActive(true);
            TxtEmptyChallengerList.text = TextData.CounterAttackUIText[30];

            m_bInit = true;
        }

		shopTableData = TableDataManager.instance.get_ShopTableData(ShopType.ColosseumReset);

		// The screen always reopens on the league tab.
		isLeagueInfo = true;
		colosseumMng = ColosseumOfBloodManager.instance;

		SetMyInfo();
		RefreshRewardInfo();
		RefreshLeagueChallengerInfo();
		SetLeagueInfo();
		RefreshPartyInfo();
		RefreshRemainCount();
		RefreshBattleBtn();

		// Runs after all panels are filled, so the result menu is added on top of a populated
		// screen.
		CheckLeagueUpResult();
    }

    public override void Save_UI()
    {
    }

	public override void Load_UI()
	{
		// The response only goes to the manager; this screen does not redraw from this callback.
		NetManager.instance.SendBloodsEnter(ReceiveBloodsEnter);
	}

	void LateUpdate()
	{
		// RefreshRemainCount may raise TicketCnt through regeneration, so the count is captured
		// first and the heavier button rebuild runs only on a change.
		int prevTicketCnt = colosseumMng.TicketCnt;
		RefreshRewardInfo();
		RefreshRemainCount();
		if (prevTicketCnt != colosseumMng.TicketCnt)
		{
			RefreshBattleBtn();
		}
	}

	// 승강전 경기 결과 검사
	void CheckLeagueUpResult()
	{
		// Any one of the three manager flags opens the league result menu.
		if (colosseumMng.ClsDown == 1|| colosseumMng.LeagueUpSuccess || colosseumMng.LeagueUpFail)
		{
			UIManager.instance.addUIMenu(UI_InfoType.ColosseumOfBloodLeagueResult, null);
		}
	}

	void ReceiveBloodsEnter(Dictionary<string, object> _data)
	{
		// Uses the singleton directly, so it does not depend on BringIn having set colosseumMng.
		ColosseumOfBloodManager.instance.SetData(_data);
	}

	void SetMyInfo()
	{
		// Challenger status wins over diamond status, giving league 6 or 5. Leagues 1 to 6 map to
		// prefabs RankMark_0 to RankMark_5 through league - 1, so league 3 loads RankMark_2.
		int league = colosseumMng.MyLeage;
		if (ColosseumOfBloodManager.instance.IsChallenger(UserMain.instance.UserID))
		{
			league = 6;
		}
		else if (ColosseumOfBloodManager.instance.IsDiamond(UserMain.instance.UserID))
		{
			league = 5;
		}
		if (leagueMarkObj != null)
		{
			Destroy(leagueMarkObj);
		}
		GameObject obj = Instantiate(Resources.Load("UI_RH/RankBattleUI/RankMark_" + (league - 1))) as GameObject;
		leagueMarkObj = obj;
		obj.transform.parent = LeagueMarkTr;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;

		// The floor list runs from the highest league down, so index 6 - league gives league 6 → 0
		// and league 1 → 5. The challenger and diamond branches pick indexes 0 and 1, the same
		// entries 6 - league already gives for their overridden values.
		List<object> jsonList = (List<object>)Json.Deserialize(ResourceManager.instance.LoadLocalText("ColosseumOfBloodRankFloor"));
		Dictionary<string, object> floorData = (Dictionary<string, object>)jsonList[6 - league];
		if (ColosseumOfBloodManager.instance.IsChallenger(UserMain.instance.UserID))
		{
			floorData = (Dictionary<string, object>)jsonList[0];
		}
		else if (ColosseumOfBloodManager.instance.IsDiamond(UserMain.instance.UserID))
		{
			floorData = (Dictionary<string, object>)jsonList[1];
		}
		string floorName = JsonDecode.toString(JsonKey.FloorName, floorData);

		// Only the first line of a multi-line floor name is shown.
		TxtLeagueName.text = floorName.Split('\n')[0];
		TxtLeagueScore.text = string.Format(TextData.StatInfoText[8], TextData.CounterAttackUIText[14], colosseumMng.LeagueRankScore.ToString());

		// The percentile divides the player's rank by the total members over all leagues and
		// rounds up to one decimal. For rank 5 of 300: 5/300×1000 = 16.67, ceil gives 17, /10
		// gives 1.7%. A total of zero leaves 0.0 and skips the division.
		float percent = 0f;
		int maxCount = 0;
		List<int> floorUserCounts = colosseumMng.LeagueMemCount;
		for (int i = 0; i < floorUserCounts.Count; ++i)
		{
			maxCount += floorUserCounts[i];
		}
		if (maxCount > 0)
		{
			percent = Mathf.Ceil((float)colosseumMng.LeagueRank / maxCount * 1000f) / 10;
		}
        string percentStr = string.Format("{0:f1}", percent);
		string countxt = string.Format(TextData.StatInfoText[11], colosseumMng.LeagueRank, maxCount);
		string tmpTxt = string.Format(TextData.StatInfoText[55], countxt, percentStr + "%"); // 5 (20% 이내)
		TxtRank.text = string.Format(TextData.StatInfoText[8], TextData.CounterAttackUIText[15], tmpTxt);
	}

	void RefreshRewardInfo()
	{
		// TimeLeftString is called every frame via LateUpdate, so both labels count down live.
		TxtRemainWeekReward.text = string.Format(TextData.StatInfoText[8], TextData.CounterAttackUIText[16], TimeManager.instance.TimeLeftString(colosseumMng.WeeklyRewardTime));
		TxtRemainMonthReward.text = string.Format(TextData.StatInfoText[8], TextData.CounterAttackUIText[17], TimeManager.instance.TimeLeftString(colosseumMng.MonthlyRewardTime));
	}

	void RefreshLeagueChallengerInfo()
	{
		// The active tab gets the "off" sprite with brown text (84, 46, 6 of 255). The inactive
		// tab gets the disabled sprite with white text.
		ImgBtnLeagueInfo.SetSprite(isLeagueInfo ? "CommonButton_02_off" : "CommonButton_Disable");
		TxtBtnLeagueInfo.m_TextMesh.color = isLeagueInfo ? new Color(84.0f / 255.0f, 46.0f / 255.0f, 6.0f / 255.0f) : Color.white;
		ImgBtnChallengerRank.SetSprite(isLeagueInfo ? "CommonButton_Disable" : "CommonButton_02_off");
		TxtBtnChallengerRank.m_TextMesh.color = isLeagueInfo ? Color.white : new Color(84.0f / 255.0f, 46.0f / 255.0f, 6.0f / 255.0f);

		LeagueInfoObj.SetActive(isLeagueInfo);
		ChallengerRankObj.SetActive(!isLeagueInfo);
		// The empty-list label stays on unless challenger rows currently exist.
		TxtEmptyChallengerList.gameObject.SetActive(true);
		if (challengerItemList.Count > 0)
		{
			TxtEmptyChallengerList.gameObject.SetActive(false);
		}
	}

	void SetLeagueInfo()
	{
		// Rows follow the JSON order (highest league first), while LeagueMemCount is read in
		// reverse. Row i uses count 6 - i - 1, so row 0 reads entry 5 and row 5 reads entry 0.
		// Both text lists need at least as many entries as the JSON list, and the counts list
		// needs six.
		List<int> floorUserCounts = ColosseumOfBloodManager.instance.LeagueMemCount;
		List<object> jsonList = (List<object>)Json.Deserialize(ResourceManager.instance.LoadLocalText("ColosseumOfBloodRankFloor"));
		for (int i = 0; i < jsonList.Count; ++i)
		{
			Dictionary<string, object> floorData = (Dictionary<string, object>)jsonList[i];
			string floorName = JsonDecode.toString(JsonKey.FloorName, floorData);

			TxtLeagueTitleList[i].text = floorName.Split('\n')[0];
			TxtLeagueUserCountList[i].text = floorUserCounts[6 - i - 1].ToString();
		}
	}

	/// <summary>
	/// Each icon is released before its object is destroyed. Destroy is deferred to the end of the
	/// frame, but the list is cleared immediately so new icons start from an empty list.
	/// </summary>
	void ReleasePartyInfo()
	{
		for (int i = 0; i < partyList.Count; ++i)
		{
			partyList[i].Release();
			Destroy(partyList[i].gameObject);
		}
		partyList.Clear();
	}

	void RefreshPartyInfo()
	{
		ReleasePartyInfo();

		TxtEmptyParty.gameObject.SetActive(true);
		TxtEmptyParty.text = TextData.CounterAttackUIText[18];

		// This local shadows the icon-list field of the same name. Here it maps slot index to unit
		// id.
		Dictionary<int, int> partyList = ColosseumOfBloodManager.instance.PartyList;
		PartyPosObj.gameObject.SetActive(true);
		bool isExistUnit = false;
		int partyPower = 0;
		// Only slots 0 to PartyPosList.Count-1 are read. A missing key or an id of 0 or less
		// counts as empty. Power adds each unit's power and its combination battle points.
		for (int i = 0; i < PartyPosList.Count; ++i)
		{
			if (partyList.ContainsKey(i) && partyList[i] > 0)
			{
				UnitData unitData = UserMain.instance.get_UnitData(partyList[i]);
				MakePartyIcon(unitData, PartyPosList[i]);
				isExistUnit = true;

				partyPower += unitData.power + unitData.get_UnitCombieBattlePoint();
			}
		}

		TxtPartyPower.text = partyPower.ToString();

		// Shows either the icon area or the empty-party label, never both.
		PartyPosObj.gameObject.SetActive(isExistUnit);
		TxtEmptyParty.gameObject.SetActive(!isExistUnit);
	}

	// IconObj MakeFuncs
	Unit_IconObj MakePartyIconObj(Transform _parent)
	{
		return UIManager.instance.MakeUnitIconObj(_parent, DefineClass.gUIZFrontPos);
	}

	/// <summary>
	/// Icons created by MakePartyIcon. ReleasePartyInfo owns their cleanup.
	/// </summary>
	List<Unit_IconObj> partyList = new List<Unit_IconObj>();
	void MakePartyIcon(UnitData _data, Transform _parent)
	{
		Unit_IconObj icon = MakePartyIconObj(_parent);
		icon.set_UnitData(_data);
		partyList.Add(icon);
	}

	void RefreshRemainCount()
	{
		TxtBtnRemainCount.text = string.Format(TextData.StatInfoText[8], TextData.UnitUIText[33],
			string.Format(TextData.StatInfoText[9], colosseumMng.TicketCnt, colosseumMng.TicketCntMax).Trim());

		if (colosseumMng.TicketCnt < colosseumMng.TicketCntMax)
		{
			// Tickets regenerate one per 30 minutes after TicketRemainTime. With 75 minutes
			// elapsed, value is 2: the count rises by 2, capped at TicketCntMax. The timestamp
			// advances 60 minutes, so the remaining 15 minutes carry toward the next ticket. The
			// results are written back to the manager.
			int value = (int)((TimeManager.instance.Now - colosseumMng.TicketRemainTime).TotalMinutes / 30);
			if (value >= 1)
			{
				colosseumMng.TicketCnt = Math.Min(colosseumMng.TicketCnt + value, colosseumMng.TicketCntMax);
				colosseumMng.TicketRemainTime = colosseumMng.TicketRemainTime.AddMinutes(value * 30);

			}
		}

		// Checked again because regeneration above may have filled the tickets.
		if (colosseumMng.TicketCnt < colosseumMng.TicketCntMax)
		{
			// The next ticket is due 30 minutes after TicketRemainTime. Only the Minutes and
			// Seconds parts are shown, which fits a span under 30 minutes. The count label moves
			// up to make room for the timer.
			DateTime tmpTm = colosseumMng.TicketRemainTime.AddMinutes(30);
			TxtBtnRemainCount.transform.localPosition = new Vector3(0.0f, 12.56f, -0.1f);
			TimeSpan diffTime = tmpTm - TimeManager.instance.Now;
			TxtBtnRemainTime.gameObject.SetActive(true);
			TxtBtnRemainTime.text = string.Format(TextData.StatInfoText[28], diffTime.Minutes, diffTime.Seconds);
		}
		else
		{
			TxtBtnRemainCount.transform.localPosition = new Vector3(0.0f, 1.44f, -0.1f);
			TxtBtnRemainTime.gameObject.SetActive(false);
		}
	}

	void RefreshBattleBtn()
	{
		// All three buttons are enabled here, then narrowed by the ticket check below.
		BtnStartBattle.gameObject.SetActive(true);
		BtnStartLeagueUp.gameObject.SetActive(true);
		BtnReset.gameObject.SetActive(true);

		TxtBtnStartBattle.text = TextData.CounterAttackUIText[11];
		TxtBtnLeagueUp_1.text = TextData.CounterAttackUIText[21];
		TxtBtnReset.text = string.Format(TextData.CounterAttackUIText[33], colosseumMng.ResetTicketCount);
		TxtResetNeedDia.text = string.Empty;

		string leagueUpStateTxt = string.Empty;
		// Codes 0, 1 and 2 show as "─", "O" and "X"; any other code adds no symbol. A separator
		// follows only the first two entries, so three results read like "O / X / ─".
		for (int i = 0; i < colosseumMng.LeagueUpResult.Count; ++i)
		{
			if (colosseumMng.LeagueUpResult[i] == 0)
				leagueUpStateTxt += "─";
			else if (colosseumMng.LeagueUpResult[i] == 1)
				leagueUpStateTxt += "O";
			else if (colosseumMng.LeagueUpResult[i] == 2)
				leagueUpStateTxt += "X";

			if (i < 2)
			{
				leagueUpStateTxt += " / ";
			}
		}
		TxtBtnLeagueUp_2.text = leagueUpStateTxt;

		// With no tickets, only the reset button shows, with its price. Otherwise the LeagueUp
		// flag decides which start button appears and reset is hidden.
		if (colosseumMng.TicketCnt == 0)
		{
			BtnReset.gameObject.SetActive(true);
			TxtResetNeedDia.text = GetResetPrice().ToString();
			BtnStartBattle.gameObject.SetActive(false);
			BtnStartLeagueUp.gameObject.SetActive(false);
		}
		else
		{
			BtnStartBattle.gameObject.SetActive(!colosseumMng.LeagueUp);
			BtnStartLeagueUp.gameObject.SetActive(colosseumMng.LeagueUp);
			BtnReset.gameObject.SetActive(false);
		}

		// A nonzero consecutive count shows its label and moves the start text up from y 4 to 17.
		if (colosseumMng.Consecutive == 0)
		{
			TxtBtnStartBattle.transform.localPosition = new Vector3(0, 4f, -0.1f);
			TxtConsecutive.gameObject.SetActive(false);
		}
		else
		{
			TxtBtnStartBattle.transform.localPosition = new Vector3(0, 17f, -0.1f);
			TxtConsecutive.gameObject.SetActive(true);
			TxtConsecutive.text = string.Format(TextData.CounterAttackUIText[31], colosseumMng.Consecutive);
		}
	}

	/// <summary>
	/// The price comes from the shop row for the current TicketResetCnt, reloading the row if it
	/// was never fetched.
	/// </summary>
	int GetResetPrice()
	{
		if (shopTableData == null)
		{
			shopTableData = TableDataManager.instance.get_ShopTableData(ShopType.ColosseumReset);
		}
		return shopTableData.get_ResetNum(colosseumMng.TicketResetCnt);
	}

	void OnClick_PartyChange()
	{
		// This screen is dismissed before the party setup menu is opened.
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.ColosseumOfBloodPartySet, null);
	}

	void OnClick_Rule()
	{
		UIManager.instance.addUIMenu(UI_InfoType.ColosseumOfBloodRule, null);
	}

	void OnClick_Reward()
	{
		UIManager.instance.addUIMenu(UI_InfoType.ColosseumOfBloodReward, null);
	}

	void OnClick_BattleRecord()
	{
		UIManager.instance.addUIMenu(UI_InfoType.ColosseumOfBloodBattleHistory, null);
	}

	/// <summary>
	/// Rows built by SetChallengerRank. RefreshLeagueChallengerInfo reads their count for the
	/// empty-list label.
	/// </summary>
	List<ChallengerListItem> challengerItemList = new List<ChallengerListItem>();
	void ReleaseChallengerRank()
	{
		for (int i = 0; i < challengerItemList.Count; ++i)
		{
			challengerItemList[i].Release();
			// DestroyImmediate removes rows at once, so the grid repositioned later in
			// SetChallengerRank sees only the new rows.
			UnityEngine.Object.DestroyImmediate(challengerItemList[i].gameObject);
		}
		challengerItemList.Clear();
	}

	void SetChallengerRank()
	{
		ReleaseChallengerRank();

		ChallengerRankObj.SetActive(true);
		Dictionary<long, ChallengerData> challengerDataList = colosseumMng.ChallengerDataList;

		// With no data the panel stays enabled, no rows are built, and the empty label remains
		// visible.
		if (challengerDataList == null || challengerDataList.Count <= 0)
		{
			return;
		}

		var etorrCD = challengerDataList.GetEnumerator();
		int i = 0;
		while (etorrCD.MoveNext())
		{
			// Rows are named "1", "2", … in the order the dictionary enumerates them.
			MakeChallengerListItem(etorrCD.Current.Value, (i + 1).ToString());
			++i;
		}

		ChallengerListGrid.Reposition();
		// The scroll length is cell height times the number of challengers.
		ChallengerRankScroll.ContentLength = ChallengerListGrid.CellHeight * challengerDataList.Count;
	}

	void MakeChallengerListItem(ChallengerData _challengerData, string _name)
	{
		GameObject item = Instantiate(Resources.Load("UI_RH/CounterAttackUI/ChallengerListItem")) as GameObject;
		item.transform.parent = ChallengerRankListTr;
		item.transform.localPosition = Vector3.zero;
		item.name = _name;

		ChallengerListItem itemCtrl = item.GetComponent<ChallengerListItem>();
		itemCtrl.SetData(_challengerData);
		challengerItemList.Add(itemCtrl);
	}

	void OnClick_LeagueInfo()
	{
		// Clicking the active tab does nothing. Leaving the challenger tab destroys its rows, and
		// entering it rebuilds them from current manager data.
		if (isLeagueInfo)
		{
			return;
		}

		ReleaseChallengerRank();
		isLeagueInfo = !isLeagueInfo;
		RefreshLeagueChallengerInfo();
	}

	void OnClick_ChallengerRank()
	{
		if (!isLeagueInfo)
		{
			return;
		}

		isLeagueInfo = !isLeagueInfo;
		// Rows are built before the tab visuals refresh, so the empty label sees the new row
		// count.
		SetChallengerRank();
		RefreshLeagueChallengerInfo();
	}

	void OnClick_Reset()
	{
		// Asks for confirmation with the current price and answers through resetPopResult.
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null,
			string.Format(TextData.CounterAttackUIText[25], TextData.CounterAttackUIText[3], GetResetPrice()), resetPopResult));
	}

	void resetPopResult(PopResult _result, object _param)
	{
		if (_result == PopResult.Yes)
		{
			// The reset request is sent and the price is deducted locally right away. The response
			// handler then updates the manager and redraws the buttons.
			NetManager.instance.SendBloodsCombatTicketReset(ReceiveBloodCombatTicketReset);

			int price = GetResetPrice();
			UserMain.instance.addPlayerPoint(MoneyType.GoBell, -price);
		}
	}

	void ReceiveBloodCombatTicketReset(Dictionary<string, object> _data)
	{
		colosseumMng.SetTicketReset(_data);
		RefreshBattleBtn();
	}

	/// <summary>
	/// Returns true only if the ticket check passes and at least one shown slot holds a unit id
	/// above 0. A failed ticket check returns false with no popup from this method.
	/// </summary>
	bool CheckEnoughBloodTicketNExistUnit()
	{
		if (colosseumMng.CheckEnoughBloodTicket())
		{
			// 유닛 편성
			Dictionary<int, int> partyList = colosseumMng.PartyList;
			// Iterates the same slots that the party display shows.
			for (int i = 0; i < PartyPosList.Count; ++i)
			{
				if (partyList.ContainsKey(i) && partyList[i] > 0)
				{
					return true;
				}
			}
			PopUpManager.instance.addAlertPopDialog(TextData.RankBattleUIText[15]);
			return false;
		}

		return false;
	}

	void OnClick_StartBattle()
	{
		if (CheckEnoughBloodTicketNExistUnit())
		{
			BattleEnter();
		}
	}

	/// <summary>
	/// Same path as a normal battle. RefreshBattleBtn decides which of the two buttons is visible.
	/// </summary>
	void OnClick_StartLeagueUp()
	{
		if (CheckEnoughBloodTicketNExistUnit())
		{
			BattleEnter();
		}
	}

	void BattleEnter()
	{
		// On success ReceiveGetPartner runs. The other callback always shows the message for
		// result code 707, whatever data it gets.
		NetManager.instance.SendBloodsGetPartner(ReceiveGetPartner, ReceiveGetPartnerResult);
	}

	void ReceiveGetPartnerResult(Dictionary<string, object> _data)
	{
		PopUpManager.instance.addNetResultCodePopUp(NetManager.instance.ErrText.getResultCodeMsg(707));
	}

	void ReceiveGetPartner(Dictionary<string, object> _data)
	{
		// The rival is stored in the manager first, and its UserID and ServerIdx are then passed
		// to the combat start request.
		colosseumMng.SetRivalData(_data);
		NetManager.instance.SendBloodsCombatStart(colosseumMng.RivalData.UserID, colosseumMng.RivalData.ServerIdx, ReceiveCombatStartData);
	}

	void ReceiveCombatStartData(Dictionary<string, object> _data)
	{
		// save_UI runs before Dismiss_UI. This class's own Save_UI override keeps nothing.
		UIManager.instance.save_UI();
		UIManager.instance.Dismiss_UI();

		UIManager.instance.addUIMenu(UI_InfoType.ColosseumOfBloodGameEnter, null);
	}
}
