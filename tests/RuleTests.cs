/*
 * Each test checks one rule of the game's classes by building a small input (a stage row, a server
 * list, day and hour bits, a text JSON) and asserting the parsed or chosen result. Test
 * parallelization is turned off for the assembly so that only one test touches the shared game
 * state at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Rules that the first commit's comments state, checked through its own classes, with the last
// test's game quit first (these change the game's statics and objects it would still read).
public class RuleTests
{
	/// <summary>
	/// xUnit builds a new instance for every Fact, so this constructor runs Harness.Quit before
	/// each test, not once per class.
	/// </summary>
	public RuleTests() => Harness.Quit();

	/// <summary>
	/// Only the type (second column) and monster list (ninth column) vary between rows; the
	/// assertions expect the fixed first column 8391 to read as a Daily dungeon, world 3, stage 7.
	/// </summary>
	static List<object> StageRow(int type, string monsters) =>
		new List<object> { 8391, type, 6, 1, 100, "name", "info", 0, monsters, "0", "0", "0", "0", "0" };

	[Fact]
	public void StageTypeColumnSplitsTrapFlagAndTypeAndIndexIntoWorldAndStage()
	{
		// Type 6 is expected to give the trap flag and stage type 2, and type 9 no trap and Boss;
		// the lists "0" and "[]" both come back as {0}.
		var trap = new StageTableData(StageRow(6, "[3,4]"));
		Assert.True(trap.bUseTrap);
		Assert.Equal((StageType)2, trap.stageType);
		Assert.Equal(new[] { 3, 4 }, trap.aMonIndex);
		var noTrap = new StageTableData(StageRow(9, "0"));
		Assert.False(noTrap.bUseTrap);
		Assert.Equal(StageType.Boss, noTrap.stageType);
		Assert.Equal(new[] { 0 }, noTrap.aMonIndex);
		Assert.Equal(new[] { 0 }, new StageTableData(StageRow(1, "[]")).aMonIndex);
		Assert.Equal(DungeonType.Daily, trap.stageData.dungeonType);
		Assert.Equal(3, trap.stageData.worldNum);
		Assert.Equal(7, trap.stageData.stageNum);
	}

	[Fact]
	public void RequestUrlTakesCategoryFromIdDividedBy100()
	{
		Assert.Equal(URLData.WebServerURL + "/Member/SetMemberLogin/", URLData.getURL(NetRequest.SetMemberLogin));
		// The category is picked by the request id divided by 100, for example 612 / 100 = 6,
		// which names "Game".
		Assert.Equal("Game", URLData.categoryName[612 / 100]);
	}

	[Fact]
	public void ServerChoicePrefersLastPlayedThenLowestOpenSortNoThenLastEntry()
	{
		var net = new GameObject("net").AddComponent<NetManager>();
		ServerData Server(int index, int join, int sortNo)
		{
			var d = new ServerData(new Dictionary<string, object> { { "Index", index }, { "Name", "s" }, { "JoinOnOff", join }, { "Status", 0 }, { "WebUrl", "u" } });
			d.SortNo = sortNo;
			return d;
		}
		// Read as (index, join flag, sort number): server 3 has the lowest sort number but is
		// closed. With no saved server, open server 2 (sort 2) wins; with saved server 1 it wins
		// instead; with all closed the last entry, 4, is chosen.
		net.m_serverList.AddRange(new[] { Server(1, 1, 5), Server(2, 1, 2), Server(3, 0, 1), Server(4, 1, 7) });
		PlayerPrefs.DeleteKey("LPServer");
		net.updateServerList(0);
		Assert.Equal(2, URLData.ServerData.Index);
		PlayerPrefs.SetInt("LPServer", 1);
		net.updateServerList(0);
		Assert.Equal(1, URLData.ServerData.Index);
		PlayerPrefs.DeleteKey("LPServer");
		foreach (var s in net.m_serverList) s.JoinOnOff = 0;
		net.updateServerList(0);
		Assert.Equal(4, URLData.ServerData.Index);
		Object.DestroyImmediate(net.gameObject);
	}

	[Fact]
	public void DayWeekBitsGateOpeningByTodayAndHour()
	{
		var time = new GameObject("time").AddComponent<TimeManager>();
		// DayOfWeek counts Sunday as 0, so (day + 6) % 7 gives Monday bit 0 and Sunday bit 6; for
		// example Wednesday (3) gives 1 << 2 = 4.
		int today = 1 << (((int)System.DateTime.Now.DayOfWeek + 6) % 7);
		// A zero in either argument is expected to leave that side unchecked, so today's day bit
		// with hour 0, or day 0 with the current hour's bit, both pass.
		Assert.True(time.checkDayWeekHourBit(today, 0));
		Assert.True(time.checkDayWeekHourBit(0, time.get_HourBit(System.DateTime.Now.Hour)));
		Assert.False(time.checkDayWeekHourBit((int)DayWeek.AllWeek & ~today, 0));
		Assert.Equal((int)DayWeek.WeekDay | (int)DayWeek.WeekEnd, (int)DayWeek.AllWeek);
		Object.DestroyImmediate(time.gameObject);
	}

	[Fact]
	public void TextRowIdxPacksTableAboveBit10AndKeyBelow()
	{
		TextData.InitTextData();
		// The table type sits above bit 10 and the key below, for example key 15 in the low ten
		// bits; both rows share this IDX, and the later one ("b") is expected to win.
		int idx = ((int)TextType.TitleText << 10) + 15;
		TextData.LoadTextData("[{\"IDX\":" + idx + ",\"Text\":\"a\"},{\"IDX\":" + idx + ",\"Text\":\"b\"}]");
		Assert.Equal("b", TextData.TitleText[15]);
	}
}
