using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

// Starts the stand-in game server in this process on free loopback ports, points the game at it
// with a fresh saved-data folder, creates the first scene's root object and runs frames.
public static class Harness
{
	public static GameServer.WebServer s_web;

	/// <summary>
	/// The record a guest signs up with in the job tests (test input, set on the stand-in server
	/// before the login): the onboarding done. Heroes 1 to 3 (some pieces of hero 1), the hero
	/// choice's tutorial bit and the first stage (65) as the last stage cleared, so the intro movie
	/// and the tutorial stay out of the way; the stage's stars are left for the tests to earn.
	/// </summary>
	public static void Onboarded(GameServer.Player p)
	{
		p.Units[1] = new GameServer.OwnedUnit { MonIdx = 1, MonLv = 10, SoStn = 30 };
		p.Units[2] = new GameServer.OwnedUnit { MonIdx = 2 };
		p.Units[3] = new GameServer.OwnedUnit { MonIdx = 3 };
		p.TtlFlg |= (int)TutoBitFlag.TUTO_CHOICE_MONLST;
		p.StgIdx = 65;
	}

	/// <summary>
	/// A start against the shared stand-in server; a guest who signs up gets the onboarded record,
	/// or the server's own new-record defaults (a brand-new player) with newPlayer.
	/// </summary>
	public static void StartGame(bool newPlayer = false)
	{
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("game").FullName);
		if (s_web == null) s_web = NewServer();
		s_web.NewRecord = newPlayer ? null : Onboarded;
		Launch(s_web);
	}

	/// <summary>
	/// A stand-in server (web and socket) started on free loopback ports with the given tables
	/// (else the shipped ones); a guest who signs up there gets the onboarded record.
	/// </summary>
	public static GameServer.WebServer NewServer(string tables = null)
	{
		int sock = FreePort();
		var socket = new GameServer.SocketServer(sock);
		socket.Start();
		var web = socket.Web = new GameServer.WebServer(FreePort(), sock, tables ?? Path.Combine(AppContext.BaseDirectory, "tables")) { NewRecord = Onboarded };
		web.Start();
		return web;
	}

	/// <summary>
	/// The app quits and starts again against a server: a new process (the engine and every static
	/// of the game as at first), then the first scene's root object.
	/// </summary>
	public static void Launch(GameServer.WebServer web)
	{
		Quit();
		URLData.m_BaseURL = web.ControlURL;
		new GameObject("Main").AddComponent<Main>();
	}

	/// <summary>
	/// The running app (the last test's) quits: its last frame, then the engine and every static of
	/// the game as at first, so nothing of it runs on state a later test has changed.
	/// </summary>
	public static void Quit()
	{
		EngineHost.QuitRequested = true;
		EngineHost.Step();
		EngineHost.Reset();
		ResetStatics(typeof(Main).Assembly);
		ResetStatics(typeof(tk2dUIItem).Assembly);
	}

	/// <summary>
	/// The start as a player plays it: guest sign-in, confirm, Start on the server panel, then the
	/// login chain up to the lobby (its day's offers kept open with keepOffers).
	/// </summary>
	public static void ToLobby(bool keepOffers = false)
	{
		StartGame();
		SignIn(keepOffers);
	}

	/// <summary>
	/// The title's taps: guest sign-in (confirmed) where the device has none saved, Start on the
	/// server panel, then the login chain up to the lobby once its map has loaded; unless keepOffers,
	/// the player then closes the day's offers that the lobby opens by itself.
	/// </summary>
	public static void SignIn(bool keepOffers = false)
	{
		Xunit.Assert.True(RunUntil(() => TitleManager.instance != null && (TitleManager.instance.state == TITLESTATE.PlatformLogin || TitleManager.instance.state == TITLESTATE.GameLoginWait), 600));
		RunUntil(() => false, 5);
		var title = UnityEngine.Object.FindObjectOfType<TitleUIControl>();
		if (TitleManager.instance.state == TITLESTATE.PlatformLogin)
		{
			title.m_GuestLogin.SimulateClick();
			PopUpManager.instance.getLastPopUp().TouchYesButton();
		}
		Xunit.Assert.True(RunUntil(() => TitleManager.instance.state == TITLESTATE.GameLoginWait, 600), "state " + TitleManager.instance.state);
		title.m_GameStartButton.SimulateClick();
		Xunit.Assert.True(RunUntil(() => Main.instance.mainState == MainState.Menu), "state " + TitleManager.instance?.state + " " + Main.instance.mainState);
		// The lobby's map loads behind the loading view; then the lobby is the player's.
		Xunit.Assert.True(RunUntil(() => CastleManager.instance.isMapInfo() && !UIManager.instance.GetLoadingUIActive(), 600));
		if (!keepOffers) CloseDaysOffers();
	}

	/// <summary>
	/// The day's offers closed as a player does: the 7-step challenge by its back button, then the
	/// login calendar (its tile claimed as it opens) by its reward's close and its out button.
	/// </summary>
	public static void CloseDaysOffers()
	{
		if (UIManager.instance.NowUiBase() is UI_Challenge7EventRH challenge)
		{
			challenge.m_BackBtn.SimulateClick();
			RunUntil(() => false, 5);
		}
		if (PopUpManager.instance.getLastPopUp() is DailyEvent calendar)
		{
			Settle(5);
			UnityEngine.Object.FindObjectOfType<LoginMissionGetItemInfo>()?.CloseBtnObj.SimulateClick();
			Settle(5);
			calendar.m_OutBtn.SimulateClick();
			RunUntil(() => false, 5);
		}
	}

	/// <summary>
	/// The player quits and starts again on the same saved data (a new process): the device signs in
	/// by itself, Start, and the login reads the server's record (web, else the shared one) as it
	/// is now; with closeOffers the lobby's first-entry offers are closed.
	/// </summary>
	public static void Restart(bool closeOffers = false, GameServer.WebServer web = null, bool keepOffers = false)
	{
		Launch(web ?? s_web);
		SignIn(keepOffers);
		Settle(5);
		if (closeOffers) BackToLobby();
	}

	/// <summary>
	/// The screens in front of the lobby (its first-entry offers, the team skills) closed as a player
	/// does: the device's back key.
	/// </summary>
	public static void BackToLobby()
	{
		for (int i = 0; i < 5 && !(UIManager.instance.NowUiBase() is LobbyUI3); i++)
		{
			UnityEngine.Input.PressKey(UnityEngine.KeyCode.Escape);
			Settle(5);
		}
	}

	/// <summary>
	/// Frames until no request has been in flight for the given frames (queued ones go out next frame).
	/// </summary>
	public static void Settle(int idleFrames)
	{
		int idle = 0;
		Xunit.Assert.True(RunUntil(() => (idle = NetManager.instance.bConnecting ? 0 : idle + 1) >= idleFrames, 600));
	}

	/// <summary>
	/// The signed-in player's record on the stand-in server.
	/// </summary>
	public static GameServer.Player Record => s_web.FindPlayer(UserMain.instance.UserID);

	/// <summary>
	/// A hero pressed, dragged over the ground to a spot beside it and let go: the player controls
	/// it and it walks toward that spot.
	/// </summary>
	public static void DragHero(ComponentController hero)
	{
		var cam = CameraManager.instance.mainCamera;
		Vector3 from = hero.get_Pos(), to = from + new Vector3(from.x > 0 ? -30f : 30f, 0f, -20f);
		Input.Press(cam.WorldToScreenPoint(from));
		Input.Press(Vector3.Lerp(cam.WorldToScreenPoint(from), cam.WorldToScreenPoint(to), 0.5f));
		Input.Press(cam.WorldToScreenPoint(to));
		Input.Release();
		RunUntil(() => false, 5);
		Xunit.Assert.Equal(AIState.ControlHero, hero.get_AIState());
		Xunit.Assert.True(RunUntil(() => Vector3.Distance(hero.get_Pos(), to) < Vector3.Distance(from, to) - 10f, 300));
	}

	/// <summary>
	/// What the game and the in-process server print while run runs.
	/// </summary>
	public static string Logged(Action run)
	{
		TextWriter console = Console.Out;
		var log = new StringWriter();
		Console.SetOut(TextWriter.Synchronized(log));
		try { run(); }
		finally { Console.SetOut(console); }
		return log.ToString();
	}

	public static bool RunUntil(Func<bool> done, int maxFrames = 3000)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (done()) return true;
			EngineHost.Step();
		}
		return done();
	}

	/// <summary>
	/// A fresh process for each start: every static of the game goes back to its initial value.
	/// </summary>
	static void ResetStatics(System.Reflection.Assembly assembly)
	{
		const System.Reflection.BindingFlags all = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly;
		foreach (Type type in assembly.GetTypes())
		{
			if (type.ContainsGenericParameters) continue;
			foreach (var field in type.GetFields(all))
				if (!field.IsLiteral && !field.IsInitOnly) field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
			if (type.TypeInitializer == null) continue;
			// Reflection will not run a type initializer twice; a call in IL does.
			var rerun = new System.Reflection.Emit.DynamicMethod("cctor", null, Type.EmptyTypes, type.Module, true);
			var il = rerun.GetILGenerator();
			il.Emit(System.Reflection.Emit.OpCodes.Call, type.TypeInitializer);
			il.Emit(System.Reflection.Emit.OpCodes.Ret);
			((Action)rerun.CreateDelegate(typeof(Action)))();
		}
	}

	static int FreePort()
	{
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int p = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return p;
	}
}
