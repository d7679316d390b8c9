using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Section 2 of JOBS.md: units and items, driven from the lobby against the stand-in server.
public class JobsUnitsTests
{
	static T Open<T>(UI_InfoType type, bool bot = false) where T : UIBase
	{
		if (bot) UIManager.instance.addBotUIMenu(type); else UIManager.instance.addUIMenu(type, null);
		Harness.RunUntil(() => false, 5);
		return Assert.IsType<T>(UIManager.instance.NowUiBase());
	}

	static void Yes() { PopUpManager.instance.getLastPopUp().TouchYesButton(); }

	static bool Until(System.Func<bool> done) { return Harness.RunUntil(done, 600); }

	static void Send(System.Action<netReceiveDataDel> send)
	{
		bool got = false;
		send(d => got = true);
		Assert.True(Until(() => got));
	}

	[Fact]
	public void BrowseUnitsAndCatalogue()
	{
		Harness.ToLobby();
		Assert.Equal(3, UserMain.instance.get_UnitCount());
		Assert.Equal(30, (int)UserMain.instance.get_UnitData(1).piece);
		Assert.Equal(1, (int)UserMain.instance.get_UnitData(2).upgradeNum);
		Assert.Equal(106, UserMain.instance.get_UnitData(3).equipmentArr[5].tableID);
	}

	// UI_UnitMain and Material_InfoWindow index placeholder arrays in BringIn, so the promotion
	// runs through their requests, applied to the unit as their handlers apply them.
	[Fact]
	public void PromoteUnitFillsSlotsThenRanksUp()
	{
		Harness.ToLobby();
		UnitData unit = UserMain.instance.get_UnitData(1);
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		// Recipe of grow type 1 at rank 1: materials 5, 6, 1, 2, 3, 4 (slots are 1-based on the wire).
		for (int slot = 0; slot < 6; slot++)
		{
			int s = slot;
			Send(del => NetManager.instance.Send_EquipMaterial(1, s + 1, d =>
			{
				foreach (Dictionary<string, object> m in JsonDecode.toList(JsonKey.PmtMtrLst, d))
					UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, JsonDecode.toInt(JsonKey.PmtMtrIdx, m), JsonDecode.toInt(JsonKey.PmtMtrCnt, m));
				unit.upgradeUnitMat[JsonDecode.toInt(JsonKey.PmtMtrSlotIdx, d) - 1].state = UpgradeMatState.SET;
				del(d);
			}));
		}
		Assert.Equal(4, UserMain.instance.get_UpgradeUnitMatCount(1));
		Assert.Equal(0, UserMain.instance.get_UpgradeUnitMatCount(5));
		Assert.Equal(Harness.Record.PmtMtr[1], UserMain.instance.get_UpgradeUnitMatCount(1));
		Send(del => NetManager.instance.SendUpgradeUnit(1, d => { unit.setUpgradeUnit(JsonDecode.toInt(JsonKey.PmtPare, d)); UserMain.instance.updateSeverPoint(MoneyType.Gold, JsonDecode.toLong(JsonKey.Gold, d)); del(d); }));
		Assert.Equal(2, (int)unit.upgradeNum);
		Assert.Equal(2, Harness.Record.Units[1].PmtRare);
		Assert.Equal(gold - 3000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.All(Harness.Record.Units[1].PmtMtr, st => Assert.Equal(0, st));
	}

	[Fact]
	public void EvolveTradePiecesAndTranscend()
	{
		Harness.ToLobby();
		UnitData unit = UserMain.instance.get_UnitData(1);
		Assert.Equal(30, (int)unit.piece);
		Send(del => NetManager.instance.SendEvolutionUnit(1, false, del));
		Assert.Equal(2, Harness.Record.Units[1].EvIdx);
		Assert.Equal(10, Harness.Record.Units[1].SoStn);
		var trade = Object.Instantiate(Resources.Load("UI_RH/TradeTranscendStoneWindow") as GameObject).GetComponent<TradeTranscendStoneWindow>();
		Harness.RunUntil(() => false, 2);
		int got = -1;
		UserMain.instance.get_UnitData(1).setUnitPiece(10);
		trade.set_Data(1, MoneyType.SoStn, (id, type, have) => got = have);
		trade.m_MaxBtn.SimulateClick();
		trade.BtnTrade.SimulateClick();
		Assert.True(Until(() => got >= 0));
		Assert.Equal(10, (int)UserMain.instance.playerPoint(MoneyType.TranscendStone));
		Assert.Equal(0, Harness.Record.Units[1].SoStn);
		Harness.Record.Gold += 10000;
		Send(del => NetManager.instance.SendSetMonTrans(1, del));
		Assert.Equal(1, Harness.Record.Units[1].TrsCnt);
		Assert.Equal(0, Harness.Record.TrdStn);
	}

	[Fact]
	public void InventorySellsItems()
	{
		Harness.ToLobby();
		var inv = Open<UI_Inventory>(UI_InfoType.Inventory_Main, true);
		Assert.Equal(6, inv.iconList.Count);
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		var win = Object.Instantiate(Resources.Load("UI_RH/ItemSellWindow") as GameObject).GetComponent<ItemSellWindow>();
		Harness.RunUntil(() => false, 2);
		int left = -1;
		win.set_Data(2, MoneyType.PmtMtr, (id, type, have) => left = have);
		win.m_MaxBtn.SimulateClick();
		win.m_Btn_Sell.SimulateClick();
		Assert.True(Until(() => left >= 0));
		Assert.Equal(0, left);
		Assert.Equal(gold + 5 * 10, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.False(Harness.Record.PmtMtr.ContainsKey(2) && Harness.Record.PmtMtr[2] > 0);
	}

	[Fact]
	public void BoardPostRateAndDelete()
	{
		Harness.ToLobby();
		var board = UnitBoardMain.instance;
		board.nTableID = 2;
		Send(del => NetManager.instance.Send_writeBoard(2, board.EncodeBoardText("great tank"), d => { board.setWriteResult("great tank", d); del(d); }));
		// reciveBoardData opens UI_UnitBoard, whose refresh indexes placeholder arrays; the page is read with addBoardData.
		Send(del => NetManager.instance.Send_UnitBoardList(2, d => { board.addBoardData(d); del(d); }));
		Assert.Equal("great tank", board.myBoardData.BrdTxt);
		Assert.Equal("great tank", Assert.Single(board.normalList).BrdTxt);
		Send(del => NetManager.instance.SendSetUnitStar(2, 4, d => { board.ItrNum = JsonDecode.toFloat(JsonKey.ItrInfo, d); del(d); }));
		Assert.Equal(4f, board.ItrNum);
		board.deleteMyWrite();
		Assert.True(Until(() => board.myBoardData == null));
		Assert.Empty(board.normalList);
	}

	[Fact]
	public void TapSkillLearnAndReset()
	{
		Harness.ToLobby();
		// UI_TapMain's rows look up tap rows by TapType (from 0) while table 40 starts at 1; its
		// learn and reset requests with TapManager's forms. One tap point a player level.
		Send(del => NetManager.instance.Send_LearnTapSkill(TapManager.instance.getLvUpTapInfo(1, 1), d => { TapManager.instance.setServerTapSkill(1, 1); del(d); }));
		Assert.Equal(0, TapManager.instance.haveTapPoint);
		Assert.Equal(1, Harness.Record.TapLv[1]);
		Send(del => NetManager.instance.Send_LearnTapSkill(TapManager.instance.getResetTapInfo(), d => { TapManager.instance.set_TapData(null); del(d); }));
		Assert.Equal(1, TapManager.instance.haveTapPoint);
		Assert.Equal(0, Harness.Record.TapLv[1]);
	}
}
