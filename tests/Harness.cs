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

	public static void StartGame()
	{
		EngineHost.Reset();
		ResetStatics(typeof(Main).Assembly);
		ResetStatics(typeof(tk2dUIItem).Assembly);
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("game").FullName);
		if (s_web == null)
		{
			int sock = FreePort();
			var socket = new GameServer.SocketServer(sock);
			socket.Start();
			s_web = socket.Web = new GameServer.WebServer(FreePort(), sock, Path.Combine(AppContext.BaseDirectory, "tables"));
			s_web.Start();
		}
		URLData.m_BaseURL = s_web.ControlURL;
		new GameObject("Main").AddComponent<Main>();
	}

	/// <summary>
	/// The start as a player plays it: guest sign-in, confirm, Start on the server panel, then the
	/// login chain up to the lobby.
	/// </summary>
	public static void ToLobby()
	{
		StartGame();
		Xunit.Assert.True(RunUntil(() => TitleManager.instance != null && TitleManager.instance.state == TITLESTATE.PlatformLogin, 600));
		RunUntil(() => false, 5);
		var title = UnityEngine.Object.FindObjectOfType<TitleUIControl>();
		title.m_GuestLogin.SimulateClick();
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		Xunit.Assert.True(RunUntil(() => TitleManager.instance.state == TITLESTATE.GameLoginWait, 600), "state " + TitleManager.instance.state);
		title.m_GameStartButton.SimulateClick();
		Xunit.Assert.True(RunUntil(() => Main.instance.mainState == MainState.Menu), "state " + TitleManager.instance?.state + " " + Main.instance.mainState);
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
	/// Opens a screen through UIManager as the game does, once its requests are answered.
	/// </summary>
	public static T Open<T>(UI_InfoType type, int idleFrames) where T : UIBase
	{
		UIManager.instance.addUIMenu(type, null);
		Settle(idleFrames);
		return Xunit.Assert.IsType<T>(UIManager.instance.NowUiBase());
	}

	/// <summary>
	/// The signed-in player's record on the stand-in server.
	/// </summary>
	public static GameServer.Player Record => s_web.FindPlayer(UserMain.instance.UserID);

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
