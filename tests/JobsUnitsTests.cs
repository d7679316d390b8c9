using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Units and items, driven from the lobby against the stand-in server.
public class JobsUnitsTests
{
	static void Yes() { PopUpManager.instance.getLastPopUp().TouchYesButton(); }

	static bool Until(System.Func<bool> done) { return Harness.RunUntil(done, 600); }

	static void Send(System.Action<netReceiveDataDel> send)
	{
		bool got = false;
		send(d => got = true);
		Assert.True(Until(() => got));
	}

	// A player whose account the server holds with other values (level, units, items): the title's
	// steps, the account set once signed in (the data chain starts with the promotion materials),
	// then the rest of the chain to the lobby.
	static void ToLobbyAs(System.Action<GameServer.Player> account)
	{
		Harness.StartGame();
		Assert.True(Until(() => TitleManager.instance != null && TitleManager.instance.state == TITLESTATE.PlatformLogin));
		Harness.RunUntil(() => false, 5);
		var title = Object.FindObjectOfType<TitleUIControl>();
		Assert.True(title.m_GuestLogin.SimulateClick());
		Yes();
		Assert.True(Until(() => TitleManager.instance.state == TITLESTATE.GameLoginWait));
		Assert.True(title.m_GameStartButton.SimulateClick());
		Assert.True(Until(() => TitleManager.instance.state == TITLESTATE.UserInfo_PmtMtrList));
		account(Harness.Record);
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu));
		Assert.True(Harness.RunUntil(() => CastleManager.instance.isMapInfo() && !UIManager.instance.GetLoadingUIActive(), 600));
		Harness.CloseDaysOffers();
	}

	// From the lobby: the bottom menu's unit button, then the unit's card.
	static UI_UnitList OpenUnitList(System.Action<GameServer.Player> account = null)
	{
		if (account == null) Harness.ToLobby();
		else ToLobbyAs(account);
		Harness.RunUntil(() => false, 2);
		Assert.True(UIManager.instance.BotUiCont.m_aMenu_ListButton[1].SimulateClick());
		Harness.RunUntil(() => false, 2);
		return Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase());
	}

	static UI_UnitMain OpenUnit(int id, System.Action<GameServer.Player> account = null)
	{
		Assert.True(OpenUnitList(account).Get_UnitList.Find(c => c.m_Data.unitTableID == id).m_UnitCardObj.SimulateClick());
		Harness.RunUntil(() => false, 2);
		return Assert.IsType<UI_UnitMain>(UIManager.instance.NowUiBase());
	}

	// The hero screen's power and the stat tab's STR, CON, INT, DEX lines (":  value (+bonus)"): each
	// line's value and its bonus (0 without one).
	static (int value, int bonus)[] Shown(UI_UnitMain main)
	{
		var tab = Assert.IsType<UI_UnitStatData>(main.m_aTab[0]);
		return new[] { main.m_bpText.text }.Concat(tab.m_BasicOptionValue.Select(t => t.text)).Select(t => (
			int.Parse(System.Text.RegularExpressions.Regex.Match(t, @"\d+").Value),
			int.Parse("0" + System.Text.RegularExpressions.Regex.Match(t, @"\(\+(\d+)\)").Groups[1].Value))).ToArray();
	}

	[Fact]
	public void BrowseUnitsAndCatalogue()
	{
		// Material 6 neither held nor made from the bag (two of 3 needed, one held). Hero 26 is at the top promotion.
		var list = OpenUnitList(account => { account.Units[26] = new GameServer.OwnedUnit { MonIdx = 26, PmtRare = DefineClass.MAX_UNIT_UPGRADE_NUM }; account.PmtMtr[6] = 0; account.PmtMtr[3] = 1; });
		var table = TableDataManager.instance.Dic_UnitTable.Values;
		// Owned heroes get cards; the table's other heroes (below 128) unowned cards.
		Assert.Equal(new[] { 1, 2, 3, 26 }, list.Get_UnitList.Select(c => c.m_Data.unitTableID).OrderBy(i => i));
		Assert.Equal(table.Where(t => t.tableID < 128 && t.tableID > 3 && t.tableID != 26).Select(t => t.tableID).OrderBy(i => i), list.m_aUnsummonedList.Select(c => c.m_TableData.tableID).OrderBy(i => i));
		Assert.Equal("Unit 1", list.Get_UnitList.Find(c => c.m_Data.unitTableID == 1).m_UnitName.text);
		// The top bar's title names the hero list.
		Assert.Equal((true, "UIInfoText 165"), (UIManager.instance.TopUiCont.m_LeftMenuTitle.activeInHierarchy, UIManager.instance.TopUiCont.m_menuTitleText.text));
		// A hero at its top promotion has nothing to act on: its card shows no alarm.
		Assert.False(list.Get_UnitList.Find(c => c.m_Data.unitTableID == 26).m_Alarm.activeSelf);
		// The combos book lists the two-hero combos (table 16: combo 2, heroes 1 and 2), its other
		// tab the three-hero ones.
		Assert.True(list.m_unitCombieBtn.SimulateClick());
		var combos = Assert.IsType<UnitCombieBookPopup>(PopUpManager.instance.getLastPopUp());
		Assert.Equal("Unit 1,Unit 2", Assert.Single(combos.m_2PartyTr.GetComponentsInChildren<UnitCombieListItem>()).m_unitText.text);
		Assert.True(combos.m_3PartyBtn.SimulateClick());
		Assert.Equal("Unit 1,Unit 2,Unit 3", Assert.Single(combos.m_3PartyTr.GetComponentsInChildren<UnitCombieListItem>()).m_unitText.text);
		Assert.True(combos.m_OutBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		// A hero's combos tab lists its combos (1 and 2), the hero first.
		Assert.True(list.Get_UnitList.Find(c => c.m_Data.unitTableID == 2).m_UnitCardObj.SimulateClick());
		Harness.RunUntil(() => false, 2);
		var main = Assert.IsType<UI_UnitMain>(UIManager.instance.NowUiBase());
		// Its slot of material 6 is empty: no plus, "none".
		Assert.Equal((false, TextData.GlovalText[47]), (main.m_aSp_MatPlus[1].gameObject.activeSelf, main.m_aTxt_Equip[1].text));
		// Its relation button opens its combos (1 and 2, the hero first) in a popup (name, bonus,
		// heroes); its out button closes it.
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(main.m_TouchRelationBtn.SimulateClick())));
		var relation = main.GetComponentInChildren<UnitPartyCombiePopup>();
		Assert.Equal(new[] { "Unit 2,Unit 1,Unit 3|PartyCombie 1|StatTypeText 1 5%", "Unit 2,Unit 1|PartyCombie 2|StatTypeText 3 5%" }, relation.listGrid.GetComponentsInChildren<UnitCombieListItem>().Where(r => r.gameObject.activeSelf).Select(r => r.m_unitText.text + "|" + r.m_title.text + "|" + r.m_infoText.text));
		Assert.True(relation.BtnOut.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.True(relation == null);
		// Its where-to-get window names each stage row after the shop rows; an owned hero's shows no skin arrows.
		Assert.True(main.m_Btn_Navigation.SimulateClick());
		Harness.RunUntil(() => false, 2);
		var owned = Assert.IsType<SoStone_NaviWindow>(UIManager.instance.NowUiBase());
		Assert.False(owned.m_Btn_Left.gameObject.activeInHierarchy || owned.m_Btn_Right.gameObject.activeInHierarchy);
		var stageRows = owned.m_aList.Skip(TableDataManager.instance.get_UnitTable(2).sellShopList.Count).ToList();
		Assert.NotEmpty(stageRows);
		Assert.All(stageRows, r => Assert.StartsWith("Stage ", r.m_StageName.text));
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		// Hero 26's screen shows its base skin's name, its skill tab its four skills, its relation
		// popup no combo (table 16 names heroes 1-3 only).
		Assert.True(list.Get_UnitList.Find(c => c.m_Data.unitTableID == 26).m_UnitCardObj.SimulateClick());
		Harness.RunUntil(() => false, 2);
		main = Assert.IsType<UI_UnitMain>(UIManager.instance.NowUiBase());
		Assert.Equal("Skin 6", main.m_UnitName.text);
		Assert.Equal(4, SkillRows(main).Length);
		Assert.True(main.m_TouchRelationBtn.SimulateClick());
		relation = main.GetComponentInChildren<UnitPartyCombiePopup>();
		Assert.DoesNotContain(relation.listGrid.GetComponentsInChildren<UnitCombieListItem>(), r => r.gameObject.activeSelf);
		Assert.True(relation.BtnOut.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.Same(list, UIManager.instance.NowUiBase());
		// The first role filter (Tanker) hides the other roles' cards.
		Assert.True(list.m_aBtn_Type[0].SimulateClick());
		Assert.Equal(table.Where(t => t.tableID < 128 && t.jobType == JobType.Tanker).Select(t => t.tableID).OrderBy(i => i),
			list.Get_UnitList.Concat(list.m_aUnsummonedList).Where(c => c.gameObject.activeSelf).Select(c => c.m_TableData.tableID).OrderBy(i => i));
		Assert.True(list.m_UnitBookBtn.SimulateClick());
		var book = Assert.IsType<UI_UnitBookList>(UIManager.instance.NowUiBase());
		Assert.Equal(table.Count(t => t.monGroupType == 0), book.ScrollParent.childCount);
		// Its icons show none of the parts an icon shows only on a condition (name, kill mark, arrow, attack type, tribe, guild team).
		Assert.DoesNotContain(book.ScrollParent.GetComponentsInChildren<Unit_IconObj>(), i => new[] { i.m_UnitName.gameObject, i.m_KillIcon.gameObject,
			i.m_upDownArrow.gameObject, i.m_atkTypeIcon.gameObject, i.m_TribeIcon.gameObject, i.m_GuildTeamTypeIcon.m_Obj }.Any(o => o.activeInHierarchy));
		Assert.True(book.JobBtnLst[2].GetComponent<tk2dUIItem>().SimulateClick());
		Assert.Equal(table.Count(t => t.monGroupType == 0 && t.jobType == JobType.Supporter), book.ScrollParent.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Assert.Equal("CommonButton_nOn", book.JobBtnLst[2].GetComponent<tk2dSlicedSprite>().CurrentSprite.name);
		Assert.Equal("CommonButton_nOff", book.JobBtnLst[3].GetComponent<tk2dSlicedSprite>().CurrentSprite.name);
		// A hero's icon opens where to get its pieces: its name and source rows.
		Harness.RunUntil(() => false, 2);
		var icon = book.ScrollParent.GetComponentsInChildren<Unit_IconObj>().First(i => i.gameObject.activeSelf);
		Assert.True(icon.m_UnitIconObj.SimulateClick());
		Harness.RunUntil(() => false, 2);
		var navi = Assert.IsType<SoStone_NaviWindow>(UIManager.instance.NowUiBase());
		var unit = TableDataManager.instance.get_UnitTable(icon.tableID);
		Assert.Contains(unit.name, navi.m_UnitName.text);
		Assert.Equal(System.Math.Max(1, unit.sellShopList.Count + unit.dropStageList.Count), navi.m_aList.Count);
		// A row jumps to its source; the top bar's back leads into the window again.
		Assert.True(navi.m_aList[0].m_Btn_StageEnter.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.IsType<UI_LobbyShop>(UIManager.instance.NowUiBase());
		Assert.True(Harness.RunUntil(() => UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick(), 300));
		Harness.RunUntil(() => false, 2);
		navi = Assert.IsType<SoStone_NaviWindow>(UIManager.instance.NowUiBase());
		Assert.Contains(unit.name, navi.m_UnitName.text);
		Assert.Equal(unit.sellShopList.Count + unit.dropStageList.Count, navi.m_aList.Count);
		// Back in the catalogue, a hero not held: a skill icon of its window opens the
		// preview with the hero on the map, with a clean log; Back returns to the window.
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.Same(book, UIManager.instance.NowUiBase());
		icon = book.ScrollParent.GetComponentsInChildren<Unit_IconObj>().First(i => i.gameObject.activeSelf && !Harness.Record.Units.ContainsKey(i.tableID));
		Assert.True(icon.m_UnitIconObj.SimulateClick());
		Harness.RunUntil(() => false, 2);
		navi = Assert.IsType<SoStone_NaviWindow>(UIManager.instance.NowUiBase());
		Assert.DoesNotContain("[Exception]", Harness.Logged(() =>
		{
			Assert.True(navi.m_aSkillInfoIcon.First(i => i.gameObject.activeSelf).SimulateClick());
			Assert.True(Until(() => !UIManager.instance.GetLoadingUIActive() && UnitManager.instance.heroUnitList.Count == 1));
			Harness.RunUntil(() => false, 5);
		}));
		Assert.Equal(icon.tableID, UnitManager.instance.heroUnitList[0].get_UnitTable().tableID);
		Assert.True(Assert.IsType<UI_UnitSkillView>(UIManager.instance.NowUiBase()).m_btnBack.SimulateClick());
		Assert.True(Until(() => UIManager.instance.NowUiBase() is SoStone_NaviWindow));
		// The first stage's party screen with heroes 1 and 2: combo 2's icon (table 16: stat 3), its
		// row while the combo-info button is held, and the combos book opens with a clean log.
		Harness.BackToLobby();
		Assert.True(Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase()).m_StoryBtn.SimulateClick());
		Harness.RunUntil(() => false, 5);
		Assert.True(Object.FindObjectOfType<WorldObj>().aStageObj[0].m_NormalStageBtn.SimulateClick());
		Assert.True(Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase()).m_StageStart.SimulateClick());
		Harness.RunUntil(() => false, 5);
		var party = Assert.IsType<UI_NormalStgEnterSetParty>(UIManager.instance.NowUiBase());
		foreach (var u in party.m_aUnitList.Where(u => u.m_Data.unitTableID < 3)) Assert.True(u.m_UnitIconObj.SimulateClick());
		Assert.Equal("PC_3", Assert.Single(party.m_aCombieIcon, i => i.gameObject.activeSelf).CurrentSprite.name);
		Assert.True(party.m_combieInfoBtn.SimulateDown(Vector2.zero));
		Assert.Equal(new[] { "StatTypeText 3 5%" }, party.m_combieInfoTrans.GetComponentInChildren<PartyCombieInfo>().m_info.Where(t => t.gameObject.activeSelf).Select(t => t.text));
		party.m_combieInfoBtn.SimulateRelease();
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(party.m_unitCombieBtn.SimulateClick())));
		Assert.Equal("Unit 1,Unit 2", Assert.IsType<UnitPartyCombieBookPopup>(PopUpManager.instance.getLastPopUp()).UsingListGridObj.GetComponentsInChildren<UnitCombieListItem>()[0].m_unitText.textMesh.text);
	}

	[Fact]
	public void PromoteUnitFillsSlotsThenRanksUp()
	{
		// Material 5 is not in the bag; two of 1 and one of 2 (table 7's recipe) beyond the rank's own.
		// Hero 60 at three stars and rank 5 with its slots filled, and the gold for its rank 6 (11000).
		var main = OpenUnit(1, account => { account.PmtMtr[5] = 0; account.PmtMtr[1] = 7; account.PmtMtr[2] = 6; account.PmtMtr[6] = 0;
			account.Units[60] = new GameServer.OwnedUnit { MonIdx = 60, EvIdx = 3, PmtRare = 5, PmtMtr = new[] { 2, 2, 2, 2, 2, 2 } }; account.Gold += 11000; });
		UnitData unit = main.m_UnitData;
		Assert.Equal("Lv.10", main.m_unitLv.text);
		// Recipe of grow type 1 at rank 1: materials 5, 6, 1, 2, 3, 4. The first slot's window
		// shows material 5; its recipe view combines it from 1 and 2, then Equip fills the slot.
		Assert.True(main.m_aMaterial[0].SimulateClick());
		Harness.RunUntil(() => false, 2);
		var mat = Assert.IsType<Material_InfoWindow>(UIManager.instance.NowUiBase());
		Assert.StartsWith("PmtMtr 5", mat.m_MatNameText.text);
		Assert.False(mat.m_Btn_Combine.SimulateClick());
		Assert.True(mat.m_Btn_MainSubMenu.SimulateClick());
		Assert.True(mat.m_Sub_Combine.activeSelf);
		Assert.Equal(("7 / 2", "6 / 1"), (mat.m_aUnderItem[0].text, mat.m_aUnderItem[2].text));
		// Material 1 is not made: its icon shows the stages that drop it; Back returns to the recipe.
		Harness.RunUntil(() => false, 2);
		Assert.True(mat.m_aCombineListItem[0].m_Collider.SimulateClick());
		Assert.True(mat.m_Sub_Navigation.activeSelf && !mat.m_Sub_Combine.activeSelf);
		var drop = TableDataManager.instance.get_UpgradeUnitMatTableData(1).dropStageList[0];
		Assert.StartsWith(TableDataManager.instance.get_StageTableData(drop.stageIndex).stageName, mat.m_aNavigationListItem[0].m_StageName.text);
		// Its row opens the world map; the top bar's back brings the window back as it was left.
		Assert.True(mat.m_aNavigationListItem[0].m_Btn_StageEnter.SimulateClick());
		Harness.RunUntil(() => false, 5);
		Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.Same(mat, UIManager.instance.NowUiBase());
		Assert.True(mat.m_Sub_Navigation.activeSelf);
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(mat.m_Btn_Back.SimulateClick())));
		Assert.True(mat.m_Sub_Combine.activeSelf);
		Assert.True(mat.m_Btn_Combine.SimulateClick());
		Assert.True(Until(() => UserMain.instance.get_UpgradeUnitMatCount(5) == 1));
		Assert.Equal((1, 5, 5), (Harness.Record.PmtMtr[5], Harness.Record.PmtMtr[1], Harness.Record.PmtMtr[2]));
		Harness.RunUntil(() => false, 2);
		Assert.True(mat.m_Btn_MainEquip.SimulateClick());
		Assert.True(Until(() => unit.upgradeUnitMat[0].state == UpgradeMatState.SET));
		Assert.Equal(0, Harness.Record.PmtMtr[5]);
		Harness.RunUntil(() => false, 2);
		Assert.Same(main, UIManager.instance.NowUiBase());
		// Material 6 is not held but made from the held 3 and 4 (two and one): its slot shows the plus
		// and "can be made"; quick equip asks its 300 gold (table 7), No takes nothing, Yes makes it on.
		Assert.True(main.m_aSp_MatPlus[1].gameObject.activeSelf);
		Assert.Equal(TextData.UI_Green(TextData.UnitUIText[14]), main.m_aTxt_Equip[1].text);
		long before = Harness.Record.Gold;
		Assert.True(main.m_aMaterial[1].SimulateClick());
		Harness.RunUntil(() => false, 2);
		mat = Assert.IsType<Material_InfoWindow>(UIManager.instance.NowUiBase());
		Assert.True(mat.m_Btn_QuickEquip.SimulateClick());
		var ask = Assert.IsType<NormalPopControl>(PopUpManager.instance.getLastPopUp());
		Assert.Equal(string.Format(TextData.PopUpText[66], 300), ask.popupData.subtext);
		Assert.True(ask.btn_No.SimulateClick());
		Harness.RunUntil(() => false, 5);
		Assert.Equal((before, 5, 5, UpgradeMatState.HAVE), (Harness.Record.Gold, Harness.Record.PmtMtr[3], Harness.Record.PmtMtr[4], unit.upgradeUnitMat[1].state));
		Assert.True(mat.m_Btn_QuickEquip.SimulateClick());
		Assert.True(Assert.IsType<NormalPopControl>(PopUpManager.instance.getLastPopUp()).btn_Yes.SimulateClick());
		Assert.True(Until(() => unit.upgradeUnitMat[1].state == UpgradeMatState.SET));
		Assert.Equal((before - 300, 3, 4, 0, 2), (Harness.Record.Gold, Harness.Record.PmtMtr[3], Harness.Record.PmtMtr[4], Harness.Record.PmtMtr[6], Harness.Record.Units[1].PmtMtr[1]));
		Assert.Equal((3, before - 300), (UserMain.instance.get_UpgradeUnitMatCount(3), UserMain.instance.playerPoint(MoneyType.Gold)));
		Harness.RunUntil(() => false, 2);
		Assert.Same(main, UIManager.instance.NowUiBase());
		// The rest at once.
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		Assert.True(main.m_Btn_AllEquip.SimulateClick());
		Yes();
		Assert.True(Until(() => unit.upgradeUnitMat.All(m => m.state == UpgradeMatState.SET)));
		Assert.Equal(4, UserMain.instance.get_UpgradeUnitMatCount(1));
		Assert.Equal(0, UserMain.instance.get_UpgradeUnitMatCount(5));
		Assert.Equal(Harness.Record.PmtMtr[1], UserMain.instance.get_UpgradeUnitMatCount(1));
		Assert.False(main.m_Btn_AllEquip.gameObject.activeSelf);
		// Each promotion raises the power and every stat on the hero screen (the
		// ranks passed keep their materials' stats).
		var shown = Shown(main);
		Assert.True(main.m_Btn_Upgrade.SimulateClick());
		Yes();
		Assert.True(Until(() => unit.upgradeNum == 2));
		Assert.All(Shown(main).Zip(shown), p => Assert.True(p.First.value > p.Second.value));
		Assert.Equal(2, Harness.Record.Units[1].PmtRare);
		Assert.Equal(gold - 3000, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.All(Harness.Record.Units[1].PmtMtr, st => Assert.Equal(0, st));
		// The screen shows rank 2's recipe (table 8: materials 1, 2, 3, 4, 1, 2, held in the bag,
		// 5000 gold), which ranks the hero up to 3.
		Harness.RunUntil(() => false, 2);
		Assert.True(main.m_aSp_MatPlus.All(p => p.gameObject.activeSelf));
		Assert.True(main.m_Btn_AllEquip.SimulateClick());
		Yes();
		Assert.True(Until(() => unit.upgradeUnitMat.All(m => m.state == UpgradeMatState.SET)));
		gold = UserMain.instance.playerPoint(MoneyType.Gold);
		shown = Shown(main);
		Assert.True(main.m_Btn_Upgrade.SimulateClick());
		Yes();
		Assert.True(Until(() => unit.upgradeNum == 3));
		Assert.All(Shown(main).Zip(shown), p => Assert.True(p.First.value > p.Second.value));
		Assert.Equal((3, gold - 5000), (Harness.Record.Units[1].PmtRare, Harness.Record.Gold));
		// Hero 60's rank 6 (growth 160% from 155%) raises every stat too, INT 10 and DEX 20 among them.
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.True(Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase()).Get_UnitList.Find(c => c.m_Data.unitTableID == 60).m_UnitCardObj.SimulateClick());
		Harness.RunUntil(() => false, 2);
		main = Assert.IsType<UI_UnitMain>(UIManager.instance.NowUiBase());
		shown = Shown(main);
		Assert.True(main.m_Btn_Upgrade.SimulateClick());
		Yes();
		Assert.True(Until(() => main.m_UnitData.upgradeNum == 6));
		Assert.All(Shown(main).Zip(shown), p => Assert.True(p.First.value > p.Second.value));
	}

	[Fact]
	public void EvolveTradePiecesAndTranscend()
	{
		// Hero 1 at six stars with 310 pieces and the gold for the seventh star (table 6: 300 pieces,
		// 200000 gold) and a first transcendence (table 32: 10 stones, 10000 gold).
		var main = OpenUnit(1, account => { account.Units[1].EvIdx = 6; account.Units[1].SoStn = 310; account.Gold = 210000; });
		UnitData unit = main.m_UnitData;
		long gold = Harness.Record.Gold;
		Assert.True(main.EvolutionObj.activeSelf);
		Assert.False(main.TranscendObj.activeSelf);
		// The seventh star, the top (MAX_UNIT_EVOLUTION_NUM): the transcend panel takes the evolution
		// panel's place; with no transcend stones it offers the stone exchange.
		Assert.True(main.m_Btn_Evolution.SimulateClick());
		Yes();
		Assert.True(Until(() => unit.evolutionNum == 7));
		Assert.Equal((7, 10), (Harness.Record.Units[1].EvIdx, Harness.Record.Units[1].SoStn));
		Assert.False(main.EvolutionObj.activeSelf);
		Assert.False(main.m_Btn_Evolution.gameObject.activeInHierarchy);
		Assert.True(main.TranscendObj.activeSelf);
		Assert.False(main.BtnTranscend.gameObject.activeSelf);
		// The exchange leads to the inventory's soul stones: the hero's ten pieces, the count typed,
		// for ten transcend stones.
		Assert.True(main.BtnTranscendStoneChange.SimulateClick());
		var inv = Assert.IsType<UI_Inventory>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 2);
		Assert.True(inv.iconList.Single(i => i.tableID == 1).m_Collider.SimulateClick());
		var trade = Object.FindObjectsOfType<TradeTranscendStoneWindow>().Single(w => w.gameObject.activeInHierarchy);
		Harness.RunUntil(() => false, 2);
		trade.TK2DTextInput.SubmitKeyboard("10");
		Harness.RunUntil(() => false, 2);
		Assert.True(trade.BtnTrade.SimulateClick());
		Assert.True(Until(() => UserMain.instance.playerPoint(MoneyType.TranscendStone) == 10));
		Assert.Equal((10, 0), (Harness.Record.TrdStn, Harness.Record.Units[1].SoStn));
		// Back on the unit screen the transcend button is lit by the stones held.
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		main = Assert.IsType<UI_UnitMain>(UIManager.instance.NowUiBase());
		Assert.True(main.BtnTranscend.gameObject.activeSelf);
		var shown = Shown(main);
		Assert.True(main.BtnTranscend.SimulateClick());
		Yes();
		Assert.True(Until(() => unit.TranscendCount == 1));
		// The power rises, and each stat's own part (the value less its bonus) by the
		// row's percent (table 32: 5) of the hero's level-grown base (table 1: 30 STR, 3 a level).
		var after = Shown(main);
		Assert.True(after[0].value > shown[0].value);
		var row = unit.unitTableData;
		int lv = int.Parse(main.m_unitLv.text.Substring(3)) - 1;
		float per = TableDataManager.instance.GetTranscendTableData(1).AddStatPer * 0.01f;
		var bases = new[] { row.STR + row.strUp * lv, row.CON + row.conUp * lv, row.INT + row.intUp * lv, row.DEX + row.dexUp * lv };
		for (int i = 0; i < 4; i++)
			Assert.InRange(after[i + 1].value - after[i + 1].bonus - (shown[i + 1].value - shown[i + 1].bonus), (int)(bases[i] * per), (int)(bases[i] * per) + 1);
		Assert.Equal(1, Harness.Record.Units[1].TrsCnt);
		Assert.Equal(0, Harness.Record.TrdStn);
		Assert.Equal(gold - 210000, Harness.Record.Gold);
		Assert.Equal("+1", main.TxtTranscendCnt.text);
		// The second needs 20 stones: the panel offers the stone exchange instead.
		Assert.False(main.BtnTranscend.gameObject.activeSelf);
		Assert.True(main.BtnTranscendStoneChange.gameObject.activeSelf);
		// Three transcends done, with the stones and gold of the fourth and fifth (table 32: 40 and
		// 50 stones, 40000 and 50000 gold): each, tapped on the skill tab, raises the power shown;
		// after the fifth, the last, the panel is gone.
		main = OpenUnit(1, account => { account.Units[1].EvIdx = 7; account.Units[1].TrsCnt = 3; account.TrdStn = 90; account.Gold = 90000; });
		Assert.True(main.m_aBtn_Tab[1].SimulateClick());
		for (int n = 4; n <= 5; n++)
		{
			int power = int.Parse(main.m_bpText.text);
			Assert.True(main.BtnTranscend.SimulateClick());
			Yes();
			Assert.True(Until(() => main.m_UnitData.TranscendCount == n));
			Assert.True(int.Parse(main.m_bpText.text) > power);
		}
		Assert.False(main.TranscendObj.activeSelf);
		Assert.False(main.BtnTranscend.gameObject.activeInHierarchy);
	}

	[Fact]
	public void EquipmentEvolvesIntoNextGrade()
	{
		// No material 1 (row 102's), only the materials of the row Equip 102 evolves into; three
		// reinforce stones (etc item 18: 50 forge exp each).
		var main = OpenUnit(1, account => { account.UpMtr[1] = 0; account.EtcIt[18] = 3; });
		UnitData unit = main.m_UnitData;
		long gold = Harness.Record.Gold;
		Assert.True(main.m_aEquipment[1].SimulateClick());
		var win = Assert.IsType<Equipment_InfoWindow>(UIManager.instance.NowUiBase());
		Assert.StartsWith("Equip 102", win.m_EquipNameText.text);
		// The combine button is a part of the evolve panel: hidden until the panel opens. A normal-grade
		// item has no forge: neither its button nor the forge panel's own toggle can be tapped.
		Assert.False(win.m_Btn_Combine.gameObject.activeInHierarchy);
		Assert.False(win.m_Btn_ForgeBtn.SimulateClick() || win.m_Btn_ForgeOut.SimulateClick());
		// The window shows row 202's price and materials (held / needed): 1000 gold, two of 2, one of 3.
		Assert.True(win.m_Btn_MainSubMenu.SimulateClick());
		Assert.Equal("1000", win.m_ComPrice.text);
		Assert.Equal(new[] { (2, "10/2"), (3, "2/1") }, win.m_aCombineListItem.Select(i => (i.EquipMatData.tableID, win.m_aUnderItem[i.m_nListIdx].text)));
		// Each material's icon shows the stages that drop it, each row named; Back returns to
		// the recipe.
		for (int i = 0; i < 2; i++)
		{
			Harness.RunUntil(() => false, 2);
			Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(win.m_aCombineListItem[i].m_Collider.SimulateClick())));
			Assert.True(win.m_Sub_Navigation.activeSelf);
			Assert.NotEmpty(win.m_aNavigationListItem);
			Assert.All(win.m_aNavigationListItem, r => Assert.StartsWith("Stage ", r.m_StageName.text));
			Assert.True(win.m_Btn_Back.SimulateClick());
			Assert.True(win.m_Sub_Combine.activeSelf);
		}
		Assert.True(win.m_Btn_Combine.SimulateClick());
		Assert.True(Until(() => PopUpManager.instance.getLastPopUp() is UpgradeSuccessPopControl));
		var pop = (UpgradeSuccessPopControl)PopUpManager.instance.getLastPopUp();
		Assert.Equal("Equip 202", pop.m_EquipName.text);
		Assert.True(pop.m_Btn_OK.SimulateClick());
		Assert.True(Until(() => unit.equipmentArr[1].tableID == 202));
		// The record loses what the window showed.
		Assert.Equal(202, Harness.Record.Units[1].EquiGrds[1]);
		Assert.Equal((0, 8, 1), (Harness.Record.UpMtr[1], Harness.Record.UpMtr[2], Harness.Record.UpMtr[3]));
		Assert.Equal(8, UserMain.instance.get_EquipmentMatCount(2));
		Assert.Equal(gold - 1000, Harness.Record.Gold);
		Assert.Equal(gold - 1000, UserMain.instance.playerPoint(MoneyType.Gold));
		// The forge of Equip 202 (grade 2: two reinforce levels, 100 exp each) lists the held stones;
		// Reinforce with none chosen is refused.
		Harness.RunUntil(() => false, 2);
		Assert.True(main.m_aEquipment[1].SimulateClick());
		win = Assert.IsType<Equipment_InfoWindow>(UIManager.instance.NowUiBase());
		Assert.StartsWith("Equip 202", win.m_EquipNameText.text);
		Assert.True(win.m_Btn_ForgeBtn.SimulateClick());
		Assert.True(win.m_Btn_ForgeOut.gameObject.activeInHierarchy);
		var forge = win.m_pForgeWindow;
		Assert.Equal(("0/2", "0/100"), (forge.m_LevelText.text, forge.m_ExpText.text));
		Assert.True(forge.m_Btn_Reinforce.SimulateClick());
		Assert.Equal(TextData.ForgeUIText[1], Assert.IsType<TimePopControl>(PopUpManager.instance.getLastPopUp()).infoText.text);
		Harness.RunUntil(() => false, 30);
		Assert.Equal(0, Harness.Record.Units[1].EquiRefs[1]);
		// Each tap adds a stone up to the three held, minus takes one back: two go, one level.
		Harness.RunUntil(() => false, 2);
		var stoneIcon = Assert.Single(forge.m_MatGroupList[0].m_ListTr.GetComponentsInChildren<Item_IconObj>());
		Assert.Equal((MoneyType.EtcIt, 18), (stoneIcon.type, stoneIcon.tableID));
		for (int i = 0; i < 4; i++) Assert.True(stoneIcon.m_Collider.SimulateClick());
		Assert.Equal("3/3", stoneIcon.m_SelectCount.Text);
		Assert.True(stoneIcon.m_Btn_Minus.SimulateClick());
		Assert.Equal(("2/3", "100/100"), (stoneIcon.m_SelectCount.Text, forge.m_ExpText.text));
		Assert.True(forge.m_Btn_Reinforce.SimulateClick());
		Assert.True(Until(() => unit.equipmentArr[1].equipUpgradeNum == 1));
		Assert.Equal((1, 0, 1), (Harness.Record.Units[1].EquiRefs[1], Harness.Record.Units[1].EquiRefExp[1], Harness.Record.EtcIt[18]));
		Assert.Equal(1, UserMain.instance.get_EtcItemCount(18));
		// The item and its icons show the new level.
		Assert.Equal(("1/2", "0/100"), (forge.m_LevelText.text, forge.m_ExpText.text));
		Assert.Equal("1/2", win.m_aEquipIcon[0].m_ReinforceCountText.text);
		Assert.False(stoneIcon.m_ForgeOption.activeSelf);
		Assert.Equal(1, stoneIcon.have);
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.Equal("1/2", Assert.IsType<UI_UnitMain>(UIManager.instance.NowUiBase()).m_EquipList[1].m_ReinforceCountText.text);
	}

	[Fact]
	public void InventorySellsItems()
	{
		// The bag holds alchemy stones 1 and 3 of grade 1 (option 1 at 2 and 4) and 2 of grade 2.
		ToLobbyAs(account =>
		{
			(account.EtcIt[1], account.EtcIt[32], account.EtcIt[40], account.EtcIt[65], account.AcmLastIdx) = (2, 2, 1, 1, 3);
			foreach (var (idx, grade, val) in new[] { (1, 1, 2), (2, 2, 1), (3, 1, 4) })
				account.Acms.Add(new List<object> { idx, grade, new List<object> { new List<object> { 1, val } } });
		});
		Harness.RunUntil(() => false, 2);
		Assert.True(UIManager.instance.BotUiCont.m_aMenu_ListButton[0].SimulateClick());
		var inv = Assert.IsType<UI_Inventory>(UIManager.instance.NowUiBase());
		// The promotion-materials tab: one icon a held kind.
		Assert.Equal(6, inv.iconList.Count);
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		Harness.RunUntil(() => false, 2);
		Assert.True(inv.iconList.Single(i => i.tableID == 2).m_Collider.SimulateClick());
		var win = Object.FindObjectsOfType<ItemSellWindow>().Single(w => w.gameObject.activeInHierarchy);
		Harness.RunUntil(() => false, 2);
		Assert.True(win.m_MaxBtn.SimulateClick());
		Assert.True(win.m_Btn_Sell.SimulateClick());
		Assert.True(Until(() => inv.iconList.Count == 5));
		Assert.DoesNotContain(inv.iconList, i => i.tableID == 2);
		Assert.Equal(gold + 5 * 10, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(0, Harness.Record.PmtMtr[2]);

		// An other item (sent as its type, 35) sells the same way from its tab.
		Assert.True(inv.m_TabBtns[(int)UI_Inventory.InvenTab.EtcItem].SimulateClick());
		Harness.RunUntil(() => false, 2);
		gold = Harness.Record.Gold;
		Assert.True(inv.iconList.Single(i => i.tableID == 1).m_Collider.SimulateClick());
		win = Object.FindObjectsOfType<ItemSellWindow>().Single(w => w.gameObject.activeInHierarchy);
		Harness.RunUntil(() => false, 2);
		Assert.True(win.m_MaxBtn.SimulateClick());
		Assert.True(win.m_Btn_Sell.SimulateClick());
		Assert.True(Until(() => Harness.Record.EtcIt[1] == 0 && !NetManager.instance.bConnecting));
		Assert.True(Harness.Record.Gold > gold);
		// The polishing ticket (etc item 65, from the colosseum): held down, its info shows its row's text.
		Harness.RunUntil(() => false, 2);
		var ticket = inv.iconList.Single(i => i.tableID == 65).m_Collider;
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(ticket.SimulateDown(Vector2.zero))));
		Assert.Equal("EtcIt 65 info", Object.FindObjectOfType<InfoObj>().m_ItemInfoText[0].text);
		// Released, its sell window sells it for its row's price (10 gold).
		ticket.SimulateRelease();
		Harness.RunUntil(() => false, 2);
		win = Object.FindObjectsOfType<ItemSellWindow>().Single(w => w.gameObject.activeInHierarchy);
		Assert.Equal("10", win.m_SellPrice.text);
		gold = Harness.Record.Gold;
		Assert.DoesNotContain("[Exception]", Harness.Logged(() =>
		{
			Assert.True(win.m_Btn_Sell.SimulateClick());
			Assert.True(Until(() => Harness.Record.EtcIt[65] == 0 && !NetManager.instance.bConnecting));
		}));
		Assert.Equal((gold + 10, gold + 10), (Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold)));
		Harness.RunUntil(() => false, 2);

		// A hero's soul stones (hero 1 holds 30) sell from their tab the same way, for SvBell.
		Assert.True(inv.m_TabBtns[(int)UI_Inventory.InvenTab.SoStn].SimulateClick());
		Harness.RunUntil(() => false, 2);
		long svBell = Harness.Record.SvBell;
		Assert.True(inv.iconList.Single(i => i.tableID == 1).m_Collider.SimulateClick());
		win = Object.FindObjectsOfType<ItemSellWindow>().Single(w => w.gameObject.activeInHierarchy);
		Harness.RunUntil(() => false, 2);
		Assert.True(win.m_MaxBtn.SimulateClick());
		Assert.True(win.m_Btn_Sell.SimulateClick());
		Assert.True(Until(() => Harness.Record.Units[1].SoStn == 0 && !NetManager.instance.bConnecting));
		Assert.Equal(svBell + 30 * DefineClass.UNIT_PIECE_SELL_PRICE_SVBELL, Harness.Record.SvBell);
		Assert.Equal(Harness.Record.SvBell, UserMain.instance.playerPoint(MoneyType.SvBell));

		// The alchemy tab lists the stones highest grade first, then by their options' total. Its grade
		// button's window with grade 1 checked: OK sells both grade-1 stones for their table price (500
		// gold each); the bag and the tab keep the grade-2 one.
		Assert.True(inv.m_TabBtns[(int)UI_Inventory.InvenTab.Alchemy].SimulateClick());
		Assert.Equal(new[] { 2, 3, 1 }, inv.iconList.Select(i => i.tableID));
		gold = Harness.Record.Gold;
		Assert.True(inv.m_AlchemyGradeBtn.SimulateClick());
		var grades = Object.FindObjectOfType<UI_AlchemyGradeSelectWindow>();
		Assert.True(grades.BtnGradeSelect[0].SimulateClick());
		Assert.True(grades.BtnOk.SimulateClick());
		Assert.True(Until(() => Harness.Record.Acms.Count == 1 && !NetManager.instance.bConnecting));
		Assert.Equal(2, System.Convert.ToInt32(Harness.Record.Acms[0][0]));
		Assert.Equal(gold + 1000, Harness.Record.Gold);
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(new[] { 2 }, UserMain.instance.GetBagAlchemyDic().Keys);
		Assert.Equal(new[] { 2 }, inv.iconList.Select(i => i.tableID));
		// The grade window is part of the inventory: two taps open one, and it closes with
		// the inventory.
		Assert.True(inv.m_AlchemyGradeBtn.SimulateClick());
		Assert.True(inv.m_AlchemyGradeBtn.SimulateClick());
		Assert.Single(Object.FindObjectsOfType<UI_AlchemyGradeSelectWindow>());
		Assert.True(inv.m_BackBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		Assert.Null(Object.FindObjectOfType<UI_AlchemyGradeSelectWindow>());

		// The market opens on the gold-stone sale: both kinds go at once for their table price.
		Harness.BackToLobby();
		gold = Harness.Record.Gold;
		JobsShopsTests.Gate(DungeonMapType.Market);
		var stones = Assert.IsType<GoldItemSellPopup>(PopUpManager.instance.getLastPopUp());
		Assert.Equal("5500", stones.m_SellPriceText.text);
		Assert.True(stones.m_SellBtn.SimulateClick());
		Assert.True(Until(() => Harness.Record.EtcIt[32] == 0 && Harness.Record.EtcIt[40] == 0 && !NetManager.instance.bConnecting));
		Assert.Equal(gold + 5500, Harness.Record.Gold);
		Assert.Equal(Harness.Record.Gold, UserMain.instance.playerPoint(MoneyType.Gold));
	}

	[Fact]
	public void InventoryBoxesOpenAndTeamExpItemsLevelThePlayer()
	{
		// Two boxes of promotion material 1 (97: three a box) and a team exp item (86: 150 exp).
		ToLobbyAs(account => { account.EtcIt[97] = 2; account.EtcIt[86] = 1; account.EtcIt[49] = 1; });
		Harness.RunUntil(() => false, 2);
		Assert.True(UIManager.instance.BotUiCont.m_aMenu_ListButton[0].SimulateClick());
		var inv = Assert.IsType<UI_Inventory>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 2);
		Assert.True(inv.m_TabBtns[(int)UI_Inventory.InvenTab.EtcItem].SimulateClick());
		Harness.RunUntil(() => false, 2);
		// A box's icon opens the box window; Max, then use: both boxes open.
		Assert.True(inv.iconList.Single(i => i.tableID == 97).m_Collider.SimulateClick());
		var box = Assert.IsType<UseEtcItemWindow>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 2);
		Assert.True(box.m_MaxBtn.SimulateClick());
		Assert.True(box.m_Btn_Sell.SimulateClick());
		Assert.True(Until(() => PopUpManager.instance.getLastPopUp() is RewardPopUp));
		var reward = (RewardPopUp)PopUpManager.instance.getLastPopUp();
		var icon = Assert.Single(reward.m_ItemIconTr.GetComponentsInChildren<Item_IconObj>());
		Assert.Equal((MoneyType.PmtMtr, 1), (icon.type, icon.tableID));
		Assert.Equal(0, Harness.Record.EtcIt[97]);
		Assert.Equal(5 + 6, Harness.Record.PmtMtr[1]);
		Assert.Equal(11, UserMain.instance.get_UpgradeUnitMatCount(1));
		// No box left: the window closes and the tab lists the items held.
		Assert.True(reward.m_OkBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.Same(inv, UIManager.instance.NowUiBase());
		Assert.DoesNotContain(inv.iconList, i => i.tableID == 97);
		// The top bar's stamina popup lists the stamina item (49: 30 stamina); its use fills the meter.
		long stamina = Harness.Record.WtBell;
		Assert.True(UIManager.instance.TopUiCont.m_Btn_WtBell.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.True(Object.FindObjectOfType<ChargeWtBellWindow>().m_Btn_Sell.SimulateClick());
		Assert.True(Until(() => Harness.Record.EtcIt[49] == 0 && Object.FindObjectOfType<ChargeWtBellWindow>() == null));
		Assert.Equal(stamina + 30, Harness.Record.WtBell);
		Assert.Equal(Harness.Record.WtBell, UserMain.instance.playerPoint(MoneyType.WtBell));
		Assert.True(((TimePopControl)PopUpManager.instance.getLastPopUp()).m_Mask.SimulateClick());
		Harness.RunUntil(() => false, 2);
		// The team exp item: level 1 ends at 100 team exp (table 5), so 150 makes level 2.
		Assert.True(inv.iconList.Single(i => i.tableID == 86).m_Collider.SimulateClick());
		var exp = Assert.IsType<ChargeTeamExpWindow>(UIManager.instance.NowUiBase());
		Harness.RunUntil(() => false, 2);
		Assert.True(exp.m_Btn_Sell.SimulateClick());
		Assert.True(Until(() => UIManager.instance.NowUiBase() is ChargeTeamExpResult));
		Assert.EndsWith(": 2", ((ChargeTeamExpResult)UIManager.instance.NowUiBase()).TxtAfterLevel.text);
		Assert.Equal((2, 150L), (Harness.Record.Level, Harness.Record.Exp));
		Assert.Equal((2, 150), (UserMain.instance.playerLv, UserMain.instance.playerExp));
		Assert.Equal(0, Harness.Record.EtcIt[86]);
		Assert.DoesNotContain(inv.iconList, i => i.tableID == 86);
	}

	[Fact]
	public void SkinBuyAndWear()
	{
		var list = OpenUnitList();
		UnitData unit = UserMain.instance.get_UnitData(1);
		Assert.True(list.m_SkinShopUI.SimulateClick());
		var shop = Assert.IsType<UI_SkinShop>(UIManager.instance.NowUiBase());
		// The owned filter lists every skin of the owned heroes; skin 4 is hero 1's second, 200 diamonds.
		var items = shop.m_ListTr.GetComponentsInChildren<UnitSkinListItem>().Where(i => i.gameObject.activeSelf).ToList();
		Assert.Equal(4, items.Count);
		Assert.Equal("300", shop.m_MoneyText[0].text);
		var skin = items.Single(i => i.m_SkinNameText.text == "Skin 4");
		Assert.Equal("200", skin.m_BuyPrice.text);
		Assert.True(skin.m_BuyBtn.SimulateClick());
		Yes();
		Assert.True(Until(() => unit.haveSkinNum(1)));
		Assert.Equal(100, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(100, Harness.Record.GoBell);
		Assert.Equal("100", shop.m_MoneyText[0].text);
		Assert.True(skin.m_ActiveBtn.gameObject.activeSelf);
		Assert.True(skin.m_ActiveBtn.SimulateClick());
		Assert.True(Until(() => unit.useSkinNo == 1));
		Assert.True(skin.m_UsingBtn.activeSelf);
		Assert.Equal(1, Harness.Record.Units[1].ApySknNum);
	}

	static readonly System.Net.Http.HttpClient s_http = new System.Net.Http.HttpClient();

	/// <summary>
	/// Another player, signed up over the server's web API, posts on a unit's board.
	/// </summary>
	static void PostByAnother(int unit, string text)
	{
		string kakao = "U" + System.Guid.NewGuid().ToString("N");
		string Post(string request, string json) => s_http.PostAsync(Harness.s_web.WebURL + "/Member/" + request + "/",
			new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { { "data", json } })).Result.Content.ReadAsStringAsync().Result;
		Post("SetMemberJoin", "{\"KakaoID\":\"" + kakao + "\",\"NickName\":\"" + text + "\"}");
		Post("SetMemberLogin", "{\"KakaoID\":\"" + kakao + "\"}");
		var p = Harness.s_web.FindNick(text);
		Post("SetBrd", "{\"UserID\":" + p.UserID + ",\"SessionID\":\"" + p.SessionID + "\",\"MonIdx\":" + unit + ",\"BrdTxt\":\"" + text + "\",\"IdxCd\":0}");
	}

	static UI_UnitBoard OpenBoard(UI_UnitMain main)
	{
		Assert.True(main.m_TouchBoard.SimulateClick());
		Assert.True(Until(() => UIManager.instance.NowUiBase() is UI_UnitBoard));
		Harness.RunUntil(() => false, 2);
		return (UI_UnitBoard)UIManager.instance.NowUiBase();
	}

	static UnitBoardListItem Post(UI_UnitBoard board, string text) =>
		board.m_listTrans.GetComponentsInChildren<UnitBoardListItem>().Single(i => i.m_text.text == text);

	[Fact]
	public void BoardPostLikeRateAndDelete()
	{
		// Two other players' posts on hero 2's board, the newer below the player's own.
		string first = "first" + System.Guid.NewGuid().ToString("N").Substring(0, 6), second = "second" + System.Guid.NewGuid().ToString("N").Substring(0, 6);
		var main = OpenUnit(2);
		PostByAnother(2, first);
		PostByAnother(2, second);
		var boardData = UnitBoardMain.instance;
		var board = OpenBoard(main);
		Assert.Equal("Unit 2", board.m_unitName.text);
		// An empty post is refused with a notice, nothing is sent.
		Assert.True(board.m_writeBtn.SimulateClick());
		TouchScreenKeyboard.current.Done();
		Harness.Settle(5);
		Assert.Equal(PopUpUI.TimePop, PopUpManager.instance.getLastPopUp().popupID);
		Assert.Null(boardData.myBoardData);
		// Write: the device keyboard opens; what is typed shows as it is typed and goes out on Done.
		Assert.True(board.m_writeBtn.SimulateClick());
		var keyboard = TouchScreenKeyboard.current;
		Harness.RunUntil(() => false, 2);
		Assert.Null(boardData.myBoardData);
		keyboard.text = "great tank";
		Harness.RunUntil(() => false, 2);
		Assert.Equal("great tank", board.m_pInputText.text);
		keyboard.Done();
		Assert.True(Until(() => boardData.myBoardData != null));
		Harness.RunUntil(() => false, 2);
		Assert.False(board.m_writeBtn.gameObject.activeSelf);
		Assert.Equal(new[] { "great tank", second, first }, board.m_listTrans.GetComponentsInChildren<UnitBoardListItem>().Select(i => i.m_text.text).Take(3));
		// One like a unit: the first post's lights its icon; the second's is refused until it is taken back.
		Assert.True(Post(board, first).m_goodBtn.SimulateClick());
		Assert.True(Until(() => Post(board, first).m_goodCnt.text == "1"));
		Assert.Equal("Hero_board_1_on", Post(board, first).m_goodIcon.CurrentSprite.name);
		Assert.True(Post(board, second).m_goodBtn.SimulateClick());
		Harness.Settle(5);
		Assert.Equal("0", Post(board, second).m_goodCnt.text);
		// The like is the player's on the next visit too.
		Assert.True(board.m_closeBtn.SimulateClick());
		board = OpenBoard(main);
		Assert.Equal("Hero_board_1_on", Post(board, first).m_goodIcon.CurrentSprite.name);
		Assert.True(Post(board, second).m_goodBtn.SimulateClick());
		Harness.Settle(5);
		Assert.Equal("0", Post(board, second).m_goodCnt.text);
		Assert.True(Post(board, first).m_goodBtn.SimulateClick());
		Assert.True(Until(() => Post(board, first).m_goodCnt.text == "0"));
		Assert.Equal("Hero_board_1_off", Post(board, first).m_goodIcon.CurrentSprite.name);
		Assert.True(Post(board, second).m_goodBtn.SimulateClick());
		Assert.True(Until(() => Post(board, second).m_goodCnt.text == "1"));
		// Rating: the fourth star, then OK.
		Assert.True(board.m_starBtn.SimulateClick());
		var stars = Assert.IsType<UnitBoardStarPop>(PopUpManager.instance.getLastPopUp());
		Assert.True(stars.m_aStarBtn[3].SimulateClick());
		Assert.False(stars.m_aStarIcon[4].activeSelf);
		Assert.True(stars.m_BtnOK.SimulateClick());
		Assert.True(Until(() => boardData.ItrNum == 4f));
		Assert.Equal(26f, board.m_starSprite[3].dimensions.x);
		Assert.Equal(0f, board.m_starSprite[4].dimensions.x);
		Harness.RunUntil(() => false, 2);
		Assert.True(Post(board, "great tank").m_deleteBtn.SimulateClick());
		Yes();
		Assert.True(Until(() => boardData.myBoardData == null));
		Assert.DoesNotContain(boardData.normalList, b => b.BrdTxt == "great tank");
	}

	[Fact]
	public void TapSkillLearnAndReset()
	{
		Harness.ToLobby();
		Harness.RunUntil(() => false, 2);
		var lobby = Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase());
		Assert.True(lobby.m_SubBtnTap.SimulateClick());
		var tap = Assert.IsType<UI_TapMain>(UIManager.instance.NowUiBase());
		// One row a TapType (1 to 3); one tap point a player level.
		var rows = tap.m_AtkSkillListTrans.GetComponentsInChildren<TapSkillListItem>();
		Assert.Equal(3, rows.Length);
		// The first visit tells the server (SetTabUI); input is off until its reply.
		Harness.RunUntil(() => false, 2);
		Assert.True(Until(() => tk2dUIManager.Instance.InputEnabled));
		Assert.True(rows[0].m_tapLvUpBtn.SimulateClick());
		Assert.True(Until(() => TapManager.instance.getSkillLv(1) == 1));
		Assert.Equal(0, TapManager.instance.haveTapPoint);
		Assert.Equal(1, Harness.Record.TapLv[1]);
		Assert.True(tap.m_resetBtn.SimulateClick());
		Yes();
		Assert.True(Until(() => TapManager.instance.haveTapPoint == 1));
		Assert.Equal(0, TapManager.instance.getSkillLv(1));
		Assert.Equal(0, Harness.Record.TapLv[1]);
	}

	static Unit_SkillObj[] SkillRows(UI_UnitMain main)
	{
		Assert.True(main.m_aBtn_Tab[1].SimulateClick());
		Harness.RunUntil(() => false, 2);
		return ((UI_UnitSkill)main.m_aTab[1]).m_ScrollTr.GetComponentsInChildren<Unit_SkillObj>();
	}

	[Fact]
	public void SkillLevelsUpFromSkillTab()
	{
		// Hero 1's skills 17 and 12 to 14, one row each; a new player (level 1) sees the buttons off (below level 5).
		// Hero 1 at level 60: the first special-skill row is open, the other two (levels 70 and 80) not.
		var main = OpenUnit(1, account => account.Units[1].MonLv = 60);
		var rows = SkillRows(main);
		Assert.Equal(4, rows.Length);
		Assert.False(rows[0].m_Btn_SkillUp.enabled);
		Assert.False(rows[0].m_Btn_SkillUp.SimulateClick());
		// The special-skill rows stand in their view: with it off a row's buy button can't be tapped;
		// on, the view takes the hero's main panel's place (its board button hidden), then off again.
		var tab = (UI_UnitSkill)main.m_aTab[1];
		Assert.False(tab.m_spSkillListItem[0].m_CommandBtn.SimulateClick());
		Assert.True(tab.m_ShowSpSkillBtn.uiItem.SimulateClick());
		Assert.True(tab.m_spSkillListItem[0].m_CommandBtn.gameObject.activeInHierarchy);
		Assert.All(tab.m_spSkillListItem.Skip(1), r => Assert.False(r.m_CommandBtn.gameObject.activeInHierarchy || r.m_privceText.gameObject.activeInHierarchy));
		Assert.False(main.m_TouchBoard.gameObject.activeInHierarchy);
		Assert.True(tab.m_ShowSpSkillBtn.uiItem.SimulateClick());
		Assert.True(main.m_TouchBoard.gameObject.activeInHierarchy);
		Assert.Equal(string.Format(TextData.StatInfoText[16], 1), rows[0].m_SkillLevel.text);
		// Skill 17 tops out at 100, so levels are not shifted: level 1 costs nothing (table 56
		// starts at key 1), level 2 costs 100 gold.
		Assert.Equal("0", rows[0].m_SkillPrice.text);
		// At level 5 with hero 1 at level 3: a skill levels while the hero's level is above its own.
		rows = SkillRows(OpenUnit(1, account => { account.Level = 5; account.Units[1].MonLv = 3; }));
		long gold = UserMain.instance.playerPoint(MoneyType.Gold);
		Assert.True(rows[0].m_Btn_SkillUp.enabled);
		Assert.True(rows[0].m_Btn_SkillUp.SimulateClick());
		Assert.True(Until(() => UserMain.instance.get_UnitData(1).skillLevelArr[0] == 2));
		Assert.Equal(string.Format(TextData.StatInfoText[16], 2), rows[0].m_SkillLevel.text);
		Assert.Equal("100", rows[0].m_SkillPrice.text);
		Assert.Equal(9, (int)UserMain.instance.playerPoint(MoneyType.SkPo));
		Assert.Equal(gold, UserMain.instance.playerPoint(MoneyType.Gold));
		// The rows stay locked half a second after a level-up.
		Assert.True(Until(() => !rows[0].m_bSkillLock));
		Assert.True(rows[0].m_Btn_SkillUp.SimulateClick());
		Assert.True(Until(() => UserMain.instance.get_UnitData(1).skillLevelArr[0] == 3));
		Assert.Equal(gold - 100, UserMain.instance.playerPoint(MoneyType.Gold));
		Assert.Equal(3, Harness.Record.Units[1].SkLv[0]);
		Assert.Equal(8, Harness.Record.SkPo);
		Assert.Equal(gold - 100, Harness.Record.Gold);
		// Skill level 3 on a level-3 hero: refused.
		Harness.RunUntil(() => false, 2);
		Assert.False(rows[0].m_Btn_SkillUp.enabled);
		Assert.False(rows[0].m_Btn_SkillUp.SimulateClick());
		Harness.RunUntil(() => false, 30);
		Assert.Equal(3, Harness.Record.Units[1].SkLv[0]);

		// The skill's preview (its info button): the hero on the preview map plays the skill on Play;
		// Back returns to the hero screen.
		Assert.True(rows[0].m_Btn_SkillInfo.SimulateClick());
		var view = Assert.IsType<UI_UnitSkillView>(UIManager.instance.NowUiBase());
		Assert.True(Until(() => !UIManager.instance.GetLoadingUIActive() && UnitManager.instance.heroUnitList.Count == 1));
		var hero = UnitManager.instance.heroUnitList[0];
		Assert.Equal(1, hero.get_UnitTable().tableID);
		Assert.True(view.m_btnPlay.SimulateClick());
		Assert.Equal(AIState.SKILL, hero.get_AIState());
		Assert.True(Until(() => view.m_btnPlay.gameObject.activeSelf));
		Assert.True(view.m_btnBack.SimulateClick());
		Assert.True(Until(() => UIManager.instance.NowUiBase() is UI_UnitMain));
		// The device's back key while the skill plays leaves it as Back does.
		Assert.True(rows[0].m_Btn_SkillInfo.SimulateClick());
		view = Assert.IsType<UI_UnitSkillView>(UIManager.instance.NowUiBase());
		Assert.True(Until(() => !UIManager.instance.GetLoadingUIActive() && UnitManager.instance.heroUnitList.Count == 1));
		Assert.True(view.m_btnPlay.SimulateClick());
		Assert.DoesNotContain("[Exception]", Harness.Logged(() =>
		{
			Input.PressKey(KeyCode.Escape);
			Assert.True(Until(() => UIManager.instance.NowUiBase() is UI_UnitMain));
			Harness.RunUntil(() => false, 2);
		}));
		// Hero 12's skill (its own, 12 << 4 plus slot 1) previews hero 12, who plays it.
		rows = SkillRows(OpenUnit(12, account => account.Units[12] = new GameServer.OwnedUnit { MonIdx = 12 }));
		Assert.True(rows[0].m_Btn_SkillInfo.SimulateClick());
		view = Assert.IsType<UI_UnitSkillView>(UIManager.instance.NowUiBase());
		Assert.True(Until(() => !UIManager.instance.GetLoadingUIActive() && UnitManager.instance.heroUnitList.Count == 1));
		hero = UnitManager.instance.heroUnitList[0];
		Assert.Equal(12, hero.get_UnitTable().tableID);
		Assert.True(view.m_btnPlay.SimulateClick());
		Assert.Equal(AIState.SKILL, hero.get_AIState());
	}

	// The unit screen's exp-item button: the potion window lists the heroes; a tap on a card uses one potion on it.
	static UseExpItemUnit_CardObj ExpCard(System.Action<GameServer.Player> account, int hero)
	{
		var main = OpenUnit(1, account);
		Assert.True(main.m_goInvenBtn.SimulateClick());
		var win = Object.FindObjectOfType<UseExpItem_Window>();
		Assert.Equal(1, win.SelectTableID);
		Harness.RunUntil(() => false, 2);
		return win.m_UnitListTr.GetComponentsInChildren<UseExpItemUnit_CardObj>().Single(c => c.m_Data.unitTableID == hero);
	}

	[Fact]
	public void ExpItemsLevelUnitUp()
	{
		// Exp potion 1 (100 exp) on hero 2: a level-1 player caps units at level 1, exp one short of 100.
		var card = ExpCard(null, 2);
		Assert.True(card.m_UnitCardObj.SimulateClick());
		Assert.True(Until(() => Harness.Record.EtcIt[1] == 4 && card.m_UnitCardObj.enabled));
		UnitData unit = UserMain.instance.get_UnitData(2);
		Assert.Equal(1, (int)unit.level);
		Assert.Equal(99, (int)unit.exp);
		Assert.Equal(99, Harness.Record.Units[2].MonExp);
		Assert.Equal(4, UserMain.instance.get_EtcItemCount(1));
		// At the cap the card is masked: a second tap uses nothing.
		Assert.True(card.m_Mask.activeSelf);
		Assert.True(card.m_UnitCardObj.SimulateClick());
		Harness.RunUntil(() => false, 30);
		Assert.Equal(4, Harness.Record.EtcIt[1]);
		// A level-5 player's hero 2 takes two: 200 exp, past level 1's 100 and level 2's 200, short of level 3's 300.
		card = ExpCard(account => account.Level = 5, 2);
		for (int left = 4; left >= 3; left--)
		{
			Assert.True(card.m_UnitCardObj.SimulateClick());
			Assert.True(Until(() => Harness.Record.EtcIt[1] == left && card.m_UnitCardObj.enabled));
		}
		unit = UserMain.instance.get_UnitData(2);
		Assert.Equal(3, (int)unit.level);
		Assert.Equal(200, (int)unit.exp);
		Assert.Equal(3, UserMain.instance.get_EtcItemCount(1));
		Assert.Equal(3, Harness.Record.Units[2].MonLv);
		Assert.Equal(200, Harness.Record.Units[2].MonExp);
	}

	[Fact]
	public void PolishRollsThenCommits()
	{
		// Hero 1 (grow type 1) at five stars and two tickets (etc item 65): the polish tab's first row
		// is star 4 (SUnitPolishingStar), its stats 1, 3 and 16 capped at 10 (table 43); one ticket a roll.
		var main = OpenUnit(1, account => { account.Units[1].EvIdx = 5; account.EtcIt[65] = 2; });
		Assert.True(main.m_aBtn_Tab[2].SimulateClick());
		Harness.RunUntil(() => false, 2);
		var rows = ((UI_UnitPolishing)main.m_aTab[2]).m_ListTr.GetComponentsInChildren<UnitPolishingListItem>();
		Assert.Equal(4, rows.Length);
		var row = rows[0];
		Assert.False(row.m_lockMaskObj.gameObject.activeSelf);
		Assert.True(rows[2].m_lockMaskObj.gameObject.activeSelf);
		// A locked row (star 6, above the hero's) shows no roll button to tap.
		Assert.False(rows[2].m_polishingBtn.SimulateClick());
		Assert.True(row.m_polishingBtn.SimulateClick());
		Assert.True(Until(() => row.m_applyBtn.gameObject.activeSelf));
		Assert.Equal(1, UserMain.instance.get_PolishingTk(1));
		var his = UserMain.instance.getUnitPolHis().UnitPolHisDic[4];
		Assert.Equal(1, UserMain.instance.getUnitPolHis().MonIdx);
		Assert.All(his.Take(3), v => Assert.InRange(v, 0, 10));
		// The redraw after the roll reads every star's pending change: the other stars show none.
		Assert.Equal(new[] { 5, 6, 7 }, UserMain.instance.getUnitPolHis().UnitPolHisDic.Keys.Where(k => k > 4).OrderBy(k => k));
		Assert.All(rows.Skip(1), r => Assert.False(r.m_applyBtn.gameObject.activeSelf));
		Assert.Empty(Harness.Record.Units[1].MonPol);
		UnitData unit = UserMain.instance.get_UnitData(1);
		var stats = (unit.AD + his[0], unit.AdDefence + his[1], unit.maxHp + his[2]);
		Assert.True(row.m_applyBtn.SimulateClick());
		Assert.True(Until(() => Harness.Record.Units[1].MonPol.Count > 0));
		Harness.Settle(5);
		Assert.Equal(his.Take(3), Enumerable.Range(0, 3).Select(i => unit.getUnitPolishingData(4, i)));
		Assert.Equal(his.Take(3), Harness.Record.Units[1].MonPol.Skip(40).Take(3));
		// Star 4, below the hero's, counts in its stats; the commit leaves nothing pending, and the screen
		// redrawn after it shows the new power.
		Assert.Equal(stats, (unit.AD, unit.AdDefence, unit.maxHp));
		Assert.False(row.m_applyBtn.gameObject.activeSelf);
		Assert.All(UserMain.instance.getUnitPolHis().UnitPolHisDic.Values, v => Assert.All(v, x => Assert.Equal(0, x)));
		Assert.Equal(unit.power.ToString(), main.m_bpText.text);
		Assert.Equal(1, Harness.Record.EtcIt[65]);
	}

	[Fact]
	public void AlchemyDrawFlipsCardsIntoBag()
	{
		// The counter attack hub (from level 40; its intro skipped) has the draw as its second menu.
		// The bag holds stone 1 (grade 1, option 1 at 2).
		ToLobbyAs(account => { account.Level = 40; account.Acms.Add(new List<object> { 1, 1, new List<object> { new List<object> { 1, 2 } } }); account.AcmLastIdx = 1; });
		Harness.BackToLobby();
		Assert.True(Assert.IsType<LobbyUI3>(UIManager.instance.NowUiBase()).m_CounterAttackBtn.SimulateClick());
		Assert.True(Object.FindObjectOfType<UICounterAttackIntro>().BtnSkip.SimulateClick());
		Assert.True(Until(() => UIManager.instance.NowUiBase() is UICounterAttack));
		Assert.True(((UICounterAttack)UIManager.instance.NowUiBase()).MenuBtns[1].SimulateClick());
		var gacha = Assert.IsType<UI_AlchemyGacha>(UIManager.instance.NowUiBase());
		Assert.Equal(new[] { "100", "1000", "300", "2700" }, gacha.TxtPriceList.Select(t => t.text));
		// Before a draw no redraw, open-all or OK shows.
		Assert.DoesNotContain(new[] { gacha.BtnReGacha.gameObject, gacha.BtnAllOpen.gameObject, gacha.BtnOk.gameObject, gacha.IconReGachaDia }, b => b.activeInHierarchy);
		// The draw info: a row per option group (table 45: options 1-4 share their ranges, 5 has its
		// own) with grades 1-6 of its first option; its odds tab, a row per grade of table 46.
		Assert.True(gacha.BtnDrawInfo.SimulateClick());
		var info = Object.FindObjectOfType<UI_AlchemyGachaProductInfo>();
		var groups = info.AcmGrid.GetComponentsInChildren<AlchemyGachaProductInfoItem>();
		Assert.Equal((2, 4), (groups.Length, groups[0].ImgOptionList.Count(i => i.gameObject.activeSelf)));
		Assert.Equal(new[] { "1", "2", "4", "6", "9", "12" }, groups[0].TxtMinList.Select(t => t.text));
		Assert.Equal(new[] { "2", "4", "6", "9", "12", "15" }, groups[1].TxtMaxList.Select(t => t.text));
		Assert.True(info.BtnProbability.SimulateClick());
		Assert.True(info.TabProbabilityObj.activeSelf && !info.TabEffectObj.activeSelf);
		Assert.Equal(3, info.ProbabilityGrid.GetComponentsInChildren<AlchemyGachaProbabilityItem>().Length);
		Assert.True(info.BtnExit.SimulateClick());
		// The premium single draw (price 300) spends all of a new player's 300 GoBell on one stone.
		Assert.True(gacha.Btns[2].SimulateClick());
		Assert.True(Until(() => gacha.ResultObj.activeSelf && gacha.BtnAllOpen.gameObject.activeSelf));
		// The result view hides the draw view with its draw buttons: none can be tapped.
		Assert.All(gacha.Btns, b => Assert.False(b.SimulateClick()));
		Assert.Equal(0, UserMain.instance.playerPoint(MoneyType.GoBell));
		Assert.Equal(0, Harness.Record.GoBell);
		Assert.Equal(new[] { 1, 2 }, UserMain.instance.GetBagAlchemyDic().Keys);
		var stone = UserMain.instance.GetBagAlchemyDic()[2];
		Assert.Equal(2, System.Convert.ToInt32(Harness.Record.Acms[1][0]));
		// As many distinct options as the grade (tables 45/46), each a row's value range.
		Assert.Equal((int)stone.Grade, stone.OptionList.Select(o => o.Option).Distinct().Count());
		Assert.True(gacha.BtnAllOpen.SimulateClick());
		Assert.True(Until(() => gacha.BtnOk.gameObject.activeSelf));
		Assert.False(gacha.BtnAllOpen.gameObject.activeSelf);
		// The drawn stone held: the alchemy balloon, a row an option with its name and value.
		var card = gacha.ItemsParent.GetComponentsInChildren<AlchemyGachaItem>().Single().ItemIconObj.m_Collider;
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(card.SimulateDown(Vector2.zero))));
		var drawnRows = Object.FindObjectOfType<AlchemyPopupInfo>().AlchemyOptionInfoList.Take(stone.OptionList.Count).ToList();
		Assert.Equal(stone.OptionList.Select(o => o.Value.ToString()), drawnRows.Select(r => r.TxtOptionValue.text));
		Assert.All(drawnRows, r => Assert.StartsWith("AlchemyUIText 4", r.TxtOptionName.text));
		card.SimulateRelease();
		Assert.True(gacha.BtnOk.SimulateClick());
		// OK: back to the draw view, no result button or drawn card left over it.
		Assert.True(gacha.GachaObj.activeSelf);
		Assert.DoesNotContain(new[] { gacha.BtnReGacha.gameObject, gacha.BtnAllOpen.gameObject, gacha.BtnOk.gameObject, gacha.ItemsParent.gameObject }, b => b.activeInHierarchy);
		// With no GoBell left a second tap sends nothing.
		Assert.True(gacha.Btns[2].SimulateClick());
		Harness.RunUntil(() => false, 30);
		Assert.Equal(2, Harness.Record.Acms.Count);

		// Hero 1's alchemy tab: a row an equipment piece, whose row (table 9: 101-106) opens one
		// slot; the cursor starts on the weapon's. The second slot is locked: a tap says so and the
		// cursor stays.
		Harness.BackToLobby();
		Assert.True(UIManager.instance.BotUiCont.m_aMenu_ListButton[1].SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.True(Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase()).Get_UnitList.Find(c => c.m_Data.unitTableID == 1).m_UnitCardObj.SimulateClick());
		Harness.RunUntil(() => false, 2);
		var main = Assert.IsType<UI_UnitMain>(UIManager.instance.NowUiBase());
		Assert.True(main.m_aBtn_Tab[3].SimulateClick());
		var tab = main.GetComponentInChildren<UI_UnitBagAlchemyInfo>();
		var weapon = tab.m_EquipRowList[0];
		Assert.Equal((weapon, 0), (tab.selectRow, weapon.CurrentCursor));
		Assert.True(weapon.SlotBtns[1].SimulateClick());
		var toast = Assert.IsType<TimePopControl>(PopUpManager.instance.getLastPopUp());
		Assert.Equal(string.Format(TextData.AlchemyUIText[46], TextData.FreeCompanyText[4]), toast.infoText.text);
		Assert.True(toast.m_Mask.SimulateClick());
		Assert.Equal(0, weapon.CurrentCursor);
		// Stone 1 goes into the slot: the record wears it (type and slot from 1), the bag keeps
		// stone 2, and the hero's option totals show its option.
		Harness.RunUntil(() => false, 2);
		System.Func<int, Item_IconObj> bagStone = id => tab.m_BagTr.GetComponentsInChildren<Item_IconObj>().Single(i => i.tableID == id);
		Assert.True(bagStone(1).m_Collider.SimulateClick());
		Assert.True(Until(() => Harness.Record.WornAcms.Count == 1 && !NetManager.instance.bConnecting));
		var worn = Harness.Record.WornAcms[0];
		Assert.Equal((1, 1, 1, 1), (worn.MonIdx, worn.TarIdx, worn.WrSlIdx, System.Convert.ToInt32(worn.Stone[0])));
		Assert.Equal(new[] { 2 }, UserMain.instance.GetBagAlchemyDic().Keys);
		Assert.Equal(2, UserMain.instance.GetEquipAlchemyOptionValue(1, AlchemyOption.MAN_ADD_DAMAGE));
		Assert.True(weapon.ExistAlchemyToSelectSlot());
		Assert.False(main.uiUnitAlchemyOptionInfo.TxtAlchemyEmpty.gameObject.activeSelf);
		// Held, the worn stone's balloon shows its option's name and value; let go, it closes.
		Assert.DoesNotContain("[Exception]", Harness.Logged(() => Assert.True(weapon.SlotBtns[0].SimulateDown(Vector2.zero))));
		var wornRow = Object.FindObjectOfType<AlchemyPopupInfo>().AlchemyOptionInfoList[0];
		Assert.Equal(("AlchemyUIText 42 TribeTypeText 2", "2"), (wornRow.TxtOptionName.text, wornRow.TxtOptionValue.text));
		weapon.SlotBtns[0].SimulateRelease();
		Harness.RunUntil(() => false, 1);
		Assert.Null(Object.FindObjectOfType<AlchemyPopupInfo>());
		// Stone 2 over it: the compare window first, its rows the two stones' options; Change swaps
		// them, stone 1 back in the bag.
		Harness.RunUntil(() => false, 2);
		Assert.True(bagStone(2).m_Collider.SimulateClick());
		var change = Assert.IsType<UI_AlchemyChangeWindow>(UIManager.instance.NowUiBase());
		Assert.Equal(stone.OptionList.Select(o => o.Option).Append(AlchemyOption.MAN_ADD_DAMAGE).Distinct().Count(), change.alchemyChangeInfoList.Count(r => r.gameObject.activeSelf));
		Assert.True(change.BtnChange.SimulateClick());
		Assert.True(Until(() => Harness.Record.Acms.Count == 1 && System.Convert.ToInt32(Harness.Record.Acms[0][0]) == 1 && !NetManager.instance.bConnecting));
		Assert.Same(main, UIManager.instance.NowUiBase());
		Assert.Equal(2, System.Convert.ToInt32(Assert.Single(Harness.Record.WornAcms).Stone[0]));
		Assert.Equal(new[] { 1 }, UserMain.instance.GetBagAlchemyDic().Keys);
		Assert.Equal(stone.OptionList.Where(o => o.Option == AlchemyOption.MAN_ADD_DAMAGE).Sum(o => (int)o.Value), UserMain.instance.GetEquipAlchemyOptionValue(1, AlchemyOption.MAN_ADD_DAMAGE));
		Assert.Equal(stone.Grade, UserMain.instance.GetAlchemyData(1, 0).Grade);
		// Strip takes it off into the bag; no stone is left on the hero.
		Assert.True(tab.m_Btn_Strip.SimulateClick());
		Assert.True(Until(() => Harness.Record.WornAcms.Count == 0 && !NetManager.instance.bConnecting));
		Assert.Equal(new[] { 1, 2 }, UserMain.instance.GetBagAlchemyDic().Keys.OrderBy(k => k));
		Assert.Null(UserMain.instance.GetAlchemyData(1, 0));
		Assert.False(weapon.ExistAlchemyToSelectSlot());
		Assert.True(main.uiUnitAlchemyOptionInfo.TxtAlchemyEmpty.gameObject.activeSelf);
	}

	// The top bar's team skill button: the tree's rows, one a table row.
	internal static TeamSkillListItem[] OpenTeamSkills()
	{
		Harness.RunUntil(() => false, 2);
		Assert.True(UIManager.instance.TopUiCont.m_TeamSkillBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		return Assert.IsType<TeamSkillUI>(UIManager.instance.NowUiBase()).m_ListTr.GetComponentsInChildren<TeamSkillListItem>();
	}

	static TeamSkillIcon SkillIcon(TeamSkillListItem row, TeamSkillPosType pos)
	{
		return row.GetComponentsInChildren<TeamSkillIcon>().Single(i => i.skillPosType == pos);
	}

	// A side of a row learned: its icon asks, the popup's Yes sends the tree, the row shows it on.
	internal static void LearnTeamSkill(TeamSkillListItem row, TeamSkillPosType pos)
	{
		Assert.True(SkillIcon(row, pos).m_TeamSkillIconBtn.SimulateClick());
		Assert.True(Assert.IsType<TeamSkillSetPop>(PopUpManager.instance.getLastPopUp()).m_YesBtn.SimulateClick());
		Assert.True(Until(() => SkillIcon(row, pos).bSkillOn));
	}

	// The team skill tree (table 17: rows open at levels 10, 30 and 50; row 1 has AD 5 on
	// top, AP 5 below): at level 30 the first two rows can be learned, one side a row. The row's
	// other side and a row above the level only show their buff's info window. Of a row's two
	// halves the bottom one gives its second buff, both on give the top one's; the battle test
	// fights with a buff learned here.
	[Fact]
	public void TeamSkillTreeIsLearnedByTapsAndARowGivesItsBottomBuffOrTheTopOneWhenBothAreOn()
	{
		ToLobbyAs(account => account.Level = 30);
		Harness.BackToLobby();
		var tree = new TeamSkillTree(new Dictionary<string, object> { { JsonKey.TeamSkTreeLst, new List<object> { new List<object> { 1, 1 } } } });
		Assert.Equal((0, 5), (tree.get_TeamSkillValue(StageEventType.AP), tree.get_TeamSkillValue(StageEventType.AD)));

		var rows = OpenTeamSkills();
		Assert.Equal(new[] { Color.white, Color.white, Color.red }, rows.Select(r => r.m_LearnLevel.color));
		Assert.Equal(new[] { true, true, false }, rows.Select(r => SkillIcon(r, TeamSkillPosType.Top).m_PossibleLearnEffect.activeSelf));
		LearnTeamSkill(rows[0], TeamSkillPosType.Bottom);
		Assert.Equal(new[] { "0,1", "0,0", "0,0" }, Harness.Record.TeamSkTree.Select(r => string.Join(",", (List<object>)r)));
		Assert.False(SkillIcon(rows[0], TeamSkillPosType.Top).bSkillOn);
		Assert.Equal((5, 0), (UserMain.instance.get_TeamSkillValue(StageEventType.AP), UserMain.instance.get_TeamSkillValue(StageEventType.AD)));
		var screen = (TeamSkillUI)UIManager.instance.NowUiBase();
		foreach (var (row, name) in new[] { (rows[0], "TeamSkill 1a"), (rows[2], "TeamSkill 3a") })
		{
			Assert.True(SkillIcon(row, TeamSkillPosType.Top).m_TeamSkillIconBtn.SimulateClick());
			Assert.Null(PopUpManager.instance.getLastPopUp());
			Assert.True(screen.m_InfoWindow.gameObject.activeSelf);
			Assert.Equal(name, screen.m_InfoWindow.m_TitleText.text);
		}
		Harness.Settle(5);
		Assert.Equal("0,1", string.Join(",", (List<object>)Harness.Record.TeamSkTree[0]));

		Harness.Restart(true);
		rows = OpenTeamSkills();
		Assert.Equal((false, true), (SkillIcon(rows[0], TeamSkillPosType.Top).bSkillOn, SkillIcon(rows[0], TeamSkillPosType.Bottom).bSkillOn));
		Assert.Equal(5, UserMain.instance.get_TeamSkillValue(StageEventType.AP));
	}

	// A stage reached from a hero's where-to-get window and lost: the failed result's unit
	// link opens the unit list in front of the screens brought back, one of each.
	[Fact]
	public void LostStageFromWhereToGetLinksToTheUnitListInFront()
	{
		Harness.ToLobby();
		// Test input: a player at stage 67 whose hero 3 (level 1), which can evolve, fights alone.
		var rec = Harness.Record;
		(rec.StageStars[65], rec.StageStars[66], rec.StgIdx, rec.Level, rec.Units[3].MonLv, rec.Units[3].SoStn) = (3, 3, 66, 10, 1, 1000);
		Harness.Restart(true);
		Assert.True(UIManager.instance.BotUiCont.m_aMenu_ListButton[1].SimulateClick());
		Harness.RunUntil(() => false, 2);
		// Hero 1's card in the list, its where-to-get window, the row of the given stage.
		void HeroOneStageRow(string stage)
		{
			Assert.True(Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase()).Get_UnitList.Find(c => c.m_Data.unitTableID == 1).m_UnitCardObj.SimulateClick());
			Harness.RunUntil(() => false, 2);
			Assert.True(Assert.IsType<UI_UnitMain>(UIManager.instance.NowUiBase()).m_Btn_Navigation.SimulateClick());
			Harness.RunUntil(() => false, 2);
			Assert.True(Assert.IsType<SoStone_NaviWindow>(UIManager.instance.NowUiBase()).m_aList.First(r => r.m_StageName.text.StartsWith("Stage " + stage)).m_Btn_StageEnter.SimulateClick());
		}
		HeroOneStageRow("67");
		Harness.RunUntil(() => false, 5);
		Assert.True(Object.FindObjectOfType<WorldObj>().aStageObj[2].m_BossStageBtn.SimulateClick());
		Assert.True(Assert.IsType<UI_NormalStgEnterInfo>(UIManager.instance.NowUiBase()).m_StageStart.SimulateClick());
		Harness.Settle(4);
		var party = Assert.IsType<UI_NormalStgEnterSetParty>(UIManager.instance.NowUiBase());
		foreach (var u in party.m_aUnitList.Where(u => (u.tableID == 3) != party.partyUnitTableList.Contains(u.tableID)).ToList())
			Assert.True(u.m_UnitIconObj.SimulateClick());
		Assert.True(party.m_StageStart.SimulateClick());
		// A party short of heroes is asked about first.
		Harness.RunUntil(() => false, 2);
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Assert.True(Harness.RunUntil(() => UIManager.instance.NowUiBase() is Result_Fail, 9000), "" + BattleManager.instance.battleState);
		Harness.Settle(10);
		var link = ((Result_Fail)UIManager.instance.NowUiBase()).GetComponentsInChildren<ResultNavigationObj>(true).First(n => n.type == NavitaionGuideType.UnitEvolution);
		Assert.True(link.m_LinkBtn.SimulateClick());
		Assert.True(Harness.RunUntil(() => Main.instance.mainState == MainState.Menu, 300));
		Harness.Settle(4);
		Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase());
		Assert.Single(UIManager.instance.GetComponentsInChildren<UI_UnitList>(true));
		Assert.Single(UIManager.instance.GetComponentsInChildren<WorldMapUI>(true));
		// Hero 2's card brings the hero screen from under hero 1's where-to-get window to the front, and
		// Back closes it: no hero screen is left there on hero 2.
		Assert.True(Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase()).Get_UnitList.Find(c => c.m_Data.unitTableID == 2).m_UnitCardObj.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.Equal(2, Assert.IsType<UI_UnitMain>(UIManager.instance.NowUiBase()).m_UnitData.unitTableID);
		Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
		Harness.RunUntil(() => false, 2);
		Assert.IsType<UI_UnitList>(UIManager.instance.NowUiBase());
		Assert.DoesNotContain(UIManager.instance.GetComponentsInChildren<UI_UnitMain>(true), m => m.m_UnitData.unitTableID == 2);
		// The map of world 1 stands under them: hero 1's where-to-get row of stage 131 brings it back on
		// world 2, and backing out of each screen opened on the way leads to world 1 again.
		HeroOneStageRow("131");
		Harness.RunUntil(() => false, 5);
		var map = Assert.IsType<WorldMapUI>(UIManager.instance.NowUiBase());
		Assert.Equal(2, map.worldNum);
		Assert.DoesNotContain("[Exception]", Harness.Logged(() =>
		{
			foreach (var screen in new[] { typeof(SoStone_NaviWindow), typeof(UI_UnitMain), typeof(UI_UnitList), typeof(WorldMapUI) })
			{
				Assert.True(UIManager.instance.TopUiCont.m_menuBackBtn.SimulateClick());
				Harness.RunUntil(() => false, 2);
				Assert.IsType(screen, UIManager.instance.NowUiBase());
			}
		}));
		Assert.Equal(1, map.worldNum);
		Assert.Equal(new[] { 65, 66, 67, 68, 69 }, System.Array.ConvertAll(Object.FindObjectOfType<WorldObj>().aStageObj, o => o.m_nStageIndex));
	}
}
