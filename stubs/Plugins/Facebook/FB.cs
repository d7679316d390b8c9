// Stand-in for the Facebook Unity SDK (FB, FBResult): signs in a locally generated user id.
using System;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public string Error { get; private set; }
	public string Text { get; private set; }

	public FBResult(string text, string error = null)
	{
		Text = text;
		Error = error;
	}
}

public static class FB
{
	const string UserIdKey = "FBStandIn.UserId";

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = string.Empty;

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
	{
		IsInitialized = true;
		Debug.Log("[FB] Init");
		if (onInitComplete != null) onInitComplete();
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		string id = PlayerPrefs.GetString(UserIdKey, string.Empty);
		if (string.IsNullOrEmpty(id))
		{
			id = "fb" + Guid.NewGuid().ToString("N").Substring(0, 15);
			PlayerPrefs.SetString(UserIdKey, id);
			PlayerPrefs.Save();
		}
		UserId = id;
		IsLoggedIn = true;
		Debug.Log("[FB] Login " + scope + " -> " + id);
		if (callback != null) callback(new FBResult("{\"user_id\":\"" + id + "\",\"is_logged_in\":true}"));
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = string.Empty;
		Debug.Log("[FB] Logout");
	}
}
