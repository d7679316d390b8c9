using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store and sign-in platform: guest, Google Play Games and Facebook sign-in (through their
/// plugins), the last sign-in kept for the next start, and the store's purchases. The store here
/// completes no purchase: every payment comes back unpaid.
/// </summary>
public class PlatformManager
{
	const string LastLoginChKey = "LgnChn";
	const string LastLoginIDKey = "LgnID";

	/// <summary>
	/// 2 is the Google Play market, the market of the AOS build (URLData.SystemOS).
	/// </summary>
	const int AOSMarketID = 2;

	LgnChnID m_loginCh = LgnChnID.None;
	string m_userID = string.Empty;
	LogInState m_logInState = LogInState.None;
	bool m_bPaymentWait = false;
	bool m_bSocialLogin = false;

	public Dictionary<string, string> crossList = new Dictionary<string, string>();

	private static PlatformManager m_pPlatformMain = null;
	public static PlatformManager instance
	{
		get
		{
			if (m_pPlatformMain == null)
			{
				m_pPlatformMain = new PlatformManager();
			}
			return m_pPlatformMain;
		}
	}

	public int MarketID { get { return AOSMarketID; } }
	public string userID { get { return m_userID; } }
	public int LoginChID { get { return (int)m_loginCh; } }
	public LogInState logInState { get { return m_logInState; } }
	public bool isGuestMode { get { return m_loginCh == LgnChnID.Guest; } }
	public bool isPaymentWait { get { return m_bPaymentWait; } }
	public bool SocialLoginOn { get { return m_bSocialLogin; } }

	public void init(PlatformResultDel _del)
	{
		_del(true, string.Empty);
	}

	public bool IsPlatformValid()
	{
		return m_logInState == LogInState.LogIn && !string.IsNullOrEmpty(m_userID);
	}

	/// <summary>
	/// Signs in again with the channel and id of the last sign-in; without one the title shows the
	/// sign-in buttons.
	/// </summary>
	public void checkLastLogin(PlatformResultDel _del)
	{
		if (PlayerPrefs.HasKey(LastLoginChKey) && !string.IsNullOrEmpty(PlayerPrefs.GetString(LastLoginIDKey)))
		{
			setLogIn((LgnChnID)PlayerPrefs.GetInt(LastLoginChKey), PlayerPrefs.GetString(LastLoginIDKey));
			_del(true, string.Empty);
		}
		else
		{
			_del(false, string.Empty);
		}
	}

	public void Login(LgnChnID _ch, PlatformResultDel _del)
	{
		m_logInState = LogInState.ProgressLogIn;

		switch (_ch)
		{
			case LgnChnID.GPGS:
				GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool _bSuccess) =>
				{
					loginResult(_ch, _bSuccess ? GooglePlayGames.PlayGamesPlatform.Instance.GetUserId() : null, _del);
				});
				break;

			case LgnChnID.FB:
				if (!FB.IsInitialized)
				{
					FB.Init(() => { fbLogin(_del); }, (bool _bShown) => { });
				}
				else
				{
					fbLogin(_del);
				}
				break;

			default:
				loginResult(LgnChnID.Guest, GuestData.load().guestID, _del);
				break;
		}
	}

	void fbLogin(PlatformResultDel _del)
	{
		FB.Login("public_profile", (FBResult _result) =>
		{
			loginResult(LgnChnID.FB, (_result.Error == null && FB.IsLoggedIn) ? FB.UserId : null, _del);
		});
	}

	void loginResult(LgnChnID _ch, string _id, PlatformResultDel _del)
	{
		if (string.IsNullOrEmpty(_id))
		{
			// A failed sign-in keeps an earlier one (a guest that tried to bind stays signed in).
			m_logInState = string.IsNullOrEmpty(m_userID) ? LogInState.None : LogInState.LogIn;
			_del(false, string.Empty);
			return;
		}

		setLogIn(_ch, _id);
		PlayerPrefs.SetInt(LastLoginChKey, (int)_ch);
		PlayerPrefs.SetString(LastLoginIDKey, _id);
		_del(true, string.Empty);
	}

	void setLogIn(LgnChnID _ch, string _id)
	{
		m_loginCh = _ch;
		m_userID = _id;
		m_logInState = LogInState.LogIn;
		if (TextData.debug) Debug.Log("Platform login " + _ch + " : " + _id);
	}

	public void Logout(PlatformResultDel _del)
	{
		switch (m_loginCh)
		{
			case LgnChnID.GPGS: GooglePlayGames.PlayGamesPlatform.Instance.SignOut(); break;
			case LgnChnID.FB: FB.Logout(); break;
		}

		PlayerPrefs.DeleteKey(LastLoginChKey);
		PlayerPrefs.DeleteKey(LastLoginIDKey);
		m_loginCh = LgnChnID.None;
		m_userID = string.Empty;
		m_logInState = LogInState.None;
		m_bSocialLogin = false;
		_del(true, string.Empty);
	}

	/// <summary>
	/// The Play Games sign-in for achievements, apart from the account's own sign-in.
	/// </summary>
	public void SocialLogin(PlatformResultDel _del)
	{
		GooglePlayGames.PlayGamesPlatform.Instance.Authenticate((bool _bSuccess) =>
		{
			m_bSocialLogin = _bSuccess;
			_del(_bSuccess, string.Empty);
		});
	}

	#region 결제
	/// <summary>
	/// The store declines every purchase, so the callback reports it unpaid.
	/// </summary>
	public void payment(string _productID, string _payload, PlatformResultDel _del)
	{
		m_bPaymentWait = true;
		Debug.Log("Store payment " + _productID + (TestStorePays ? " : paid (test)" : " : not paid"));
		m_bPaymentWait = false;
		if (!TestStorePays)
		{
			_del(false, string.Empty);
			return;
		}
		Dictionary<string, object> receipt = new Dictionary<string, object> { { "productId", _productID }, { "developerPayload", _payload }, { "orderId", "test." + System.Guid.NewGuid().ToString("N") } };
		_del(true, MiniJSON.Json.Serialize(new List<object> { MiniJSON.Json.Serialize(receipt), "test-signature" }));
	}

	/// <summary>
	/// Only a test sets this, to make the store pay; the game never does, so purchases stay unpaid.
	/// </summary>
	public static bool TestStorePays = false;

	public void consumeProduct(string _productID)
	{
		Debug.Log("Store consume " + _productID);
	}

	/// <summary>
	/// Purchases paid but not yet consumed would be sent to the server here; the store completes
	/// none, so none are left.
	/// </summary>
	public void CheckConsumPayment()
	{
		m_bPaymentWait = false;
	}

	public List<object> getCashPrice(string _productID)
	{
		return PlatformNativeExtension.Instance.getProductPrice(_productID);
	}
	#endregion

	/// <summary>
	/// No other games are promoted, so the list stays empty.
	/// </summary>
	public void getCrossPromotionData()
	{
		crossList.Clear();
	}
}
