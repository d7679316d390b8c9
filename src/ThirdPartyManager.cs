/*
 * Lazily created singleton that turns each game event into one debug log line. Its only state is
 * the first send time, read once from PlayerPrefs when the instance is first made and used to time
 * first-time-experience events.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's analytics (AppsFlyer, ADBrix, the game's own statistics). Here every event is
/// accepted and logged; first-time events carry the seconds since the first send.
/// </summary>
public class ThirdPartyManager
{
	DateTime m_firstSendTime = DateTime.MinValue;

	private static ThirdPartyManager m_pThirdParty = null;
	public static ThirdPartyManager instance
	{
		get
		{
			if (m_pThirdParty == null)
			{
				m_pThirdParty = new ThirdPartyManager();
				// The callers keep the first send time in PlayerPrefs.
				DateTime.TryParse(PlayerPrefs.GetString("FirstSendTime"), out m_pThirdParty.m_firstSendTime);
			}
			return m_pThirdParty;
		}
	}

	public DateTime FirstSendTime { get { return m_firstSendTime; } }

	public void setFirstSendTime()
	{
		// Uses local clock time, which matches the DateTime.Now subtraction in
		// sendFirstTimeExperience.
		m_firstSendTime = DateTime.Now;
	}

	void log(string _event, object _value)
	{
		Debug.Log("[Analytics] " + _event + " " + _value);
	}

	public void sendFirstTimeExperience(int _id)
	{
		// Seconds are cut to whole numbers for the log. For example, a start 90.7 s earlier logs
		// "after 90s", and no start time logs "after 0s".
		double sec = m_firstSendTime == DateTime.MinValue ? 0 : (DateTime.Now - m_firstSendTime).TotalSeconds;
		log("FirstTimeExperience", _id + " after " + (long)sec + "s");
	}

	public void login(long _userID)						{ log("login", _userID); }
	public void payment(string _productID)				{ log("payment", _productID); }
	public void setUserLevel(int _level)				{ log("userLevel", _level); }
	public void setPushEnable(bool _bOn)				{ log("pushEnable", _bOn); }
	public void sendTutoCom(string _key)				{ log("tutorialComplete", _key); }
	public void SendTutoKeyStartCheck(string _key)		{ log("tutorialStart", _key); }
	public void sendAchievementCom(string _id)			{ log("achievement", _id); }
	public void sendUnitEvolution(int _tableID, int _evolution)	{ log("unitEvolution", _tableID + "/" + _evolution); }
	public void SocialShare(string _title, string _text)	{ log("socialShare", _title); }
	/// <summary>
	/// Reads stageIndex, so a null stage throws here.
	/// </summary>
	public void setDungeonBattlestart(StageTableData _stage)	{ log("dungeonStart", _stage.stageIndex); }
	public void setDungeonBattleEnd(DungeonResult _result)	{ log("dungeonEnd", _result); }
	public void setChallengeTowerBattleStart(int _mode, int _difficulty)	{ log("challengeTowerStart", _mode + "/" + _difficulty); }
	public void setChallengeTowerBattleEnd(bool _bWin, int _mode, int _difficulty)	{ log("challengeTowerEnd", _bWin + " " + _mode + "/" + _difficulty); }

	public void setMoneyGain(MoneyType _type, long _change, long _total, NetRequest _req)
	{
		// Logs the change, the new total and the request's string form in one line.
		log("money", _type + " " + _change + " -> " + _total + " (" + _req + ")");
	}
}
