// The start: points URLData.m_BaseURL at the stand-in server's control page, creates the first
// scene's root object (Main) and runs the engine's frames until the game quits or the frame limit.
// usage: example <control URL> [frames]   (or env GAMESERVER_URL / EXAMPLE_FRAMES)
// The game's log prints to the console; UNITY_PERSISTENT_DATA_PATH may point the saved data elsewhere.
using System;
using UnityEngine;

string url = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAMESERVER_URL");
string frameSetting = args.Length > 1 ? args[1] : Environment.GetEnvironmentVariable("EXAMPLE_FRAMES");
int frames;
if (!int.TryParse(frameSetting, out frames)) frames = 3000;

if (string.IsNullOrEmpty(url))
{
	Console.Error.WriteLine("usage: example <control URL, e.g. http://127.0.0.1:PORT/control_web/GetServerList.php> [frames]");
	return 2;
}

URLData.m_BaseURL = url;
new GameObject("Main").AddComponent<global::Main>();
// The stand-in engine has no touch screen: these are the player's taps on the title (guest
// sign-in, yes, then Start on the server panel), each made once the title waits for it.
int ran = 0;
bool signedIn = false, started = false;
while (ran < frames && !EngineHost.QuitRequested)
{
	EngineHost.Step();
	ran++;
	TitleUIControl title = UnityEngine.Object.FindObjectOfType<TitleUIControl>();
	if (title == null || TitleManager.instance == null) continue;
	if (!signedIn && TitleManager.instance.state == TITLESTATE.PlatformLogin && title.m_GuestLogin.SimulateClick()
		&& PopUpManager.instance.getLastPopUp() != null)
	{
		PopUpManager.instance.getLastPopUp().TouchYesButton();
		signedIn = true;
	}
	if (!started && TitleManager.instance.state == TITLESTATE.GameLoginWait)
		started = title.m_GameStartButton.SimulateClick();
}
Console.WriteLine("example: " + ran + " frames, state " + global::Main.instance.mainState + (EngineHost.QuitRequested ? ", quit" : ""));
return 0;
