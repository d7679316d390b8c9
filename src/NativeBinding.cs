using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The calls into the device's native side (country, device id, local push, web view). No native
/// side runs here: the device facts come from the system, the scheduled pushes are kept in a list,
/// and a web view opens by URL until the user closes it.
/// </summary>
public class NativeBinding
{
	const string CUIDKey = "CUID";

	/// <summary>
	/// Scheduled local pushes: id → seconds from the time of scheduling and the text.
	/// </summary>
	public static Dictionary<int, string> localNotifications = new Dictionary<int, string>();

	public static string getCountry()
	{
		return System.Globalization.RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLower();
	}

	/// <summary>
	/// The device's own id, made once and kept.
	/// </summary>
	public static string getCUID()
	{
		string cuid = PlayerPrefs.GetString(CUIDKey);
		if (string.IsNullOrEmpty(cuid))
		{
			cuid = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString(CUIDKey, cuid);
		}
		return cuid;
	}

	/// <summary>
	/// The Android SDK level; 0 off Android.
	/// </summary>
	public static int GetSDKLevel()
	{
		return 0;
	}

	public static void SetE(string _sessionID)
	{
		Debug.Log("Native session " + _sessionID);
	}

	public static void setJ(string _pushKey, string _gameName, string _version)
	{
		Debug.Log("Native push key " + _pushKey + " " + _gameName + " " + _version);
	}

	public static void SetLocalNotification(int _id, int _sec, string _title, string _text, string _ticker, int _repeatSec)
	{
		localNotifications[_id] = _sec + "s " + _title + " : " + _text;
	}

	public static void CancelNotification(int _id)
	{
		localNotifications.Remove(_id);
	}

	/// <summary>
	/// The page the web view shows; it stays open until the user closes it (NativeListener.webViewClose).
	/// </summary>
	public static string webViewURL;

	public static void StartWebView(string _url, int _width, int _height, bool _bSkipToday, string _param)
	{
		webViewURL = _url;
		Application.OpenURL(_url);
	}

	public static void shopDeveloperSiteGoogle()
	{
		Application.OpenURL(URLData.MarketURL);
	}
}
