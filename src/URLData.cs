/*
 * Holds static connection settings and helpers for building request URLs. These are server and
 * account values that other code assigns at runtime, a table of category path segments, and the
 * last-played server stored in PlayerPrefs. getURL and getKey reuse shared StringBuilders,
 * clearing them on each call and returning a new string.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public enum OS
{
	AOS,
	IOS,
	NAV,
}

public class URLData
{
	public URLData()
	{
	}

	#region [ Player Info ]
	public static int REQUEST_MAX_TABLE_ID = 63;
	
	public const int Game_SubVer = 3; //Add : 추가 됨, Change : 수정 됨, Fix : 버그

	public const int GAME_VERSION = 41; //추가데이터 버전으로 활용

	public const float TimeOutMaxTime = 20f;

	//마켓 정보
	public static string MarketURL= null;
	public static string TermsUrl = null;

	//접속중인 서버 정보
	public static ServerData ServerData = null;
	public static string WebServerURL = null;

	public static string m_BaseURL = "http://control.example/GetServerList.php";
	public static string m_BaseURLDev = "http://203.0.113.10:30012/control_web/GetServerList.php";	//개발서버

	//계정정보
	public static string PNID = string.Empty;
	public static string SessionID = string.Empty;

	public static string BaseURLFormat = "{0}/{1}/{2}/";

	public static StringBuilder urlBuilder = new StringBuilder(128);
	public static StringBuilder keyString = new StringBuilder(32);

	/// <summary>
	/// Indexed by the request type's value divided by 100. Entry 0 is empty, so types below 100 get
	/// an empty category segment.
	/// </summary>
	public static string[] categoryName= 
	{ 
		string.Empty,
		"DRF",
		"Info",
		"Member",
		"User",
		"Inven",
		"Game",
		"Shop",
		"Payment",
		"Rank",
		"Guild",
		"Elba",
		"Alba",
		"Tap",
		"Bro",
		"Board",

		"Rank15",
		"WorldBoss",
		"Bloods"
	};

	public static string BaseURL {
		get { return m_BaseURL; }
	}

	/// <summary>
	/// Always reports AOS, whatever platform is running.
	/// </summary>
	public static OS SystemOS {
		get { return OS.AOS; }
	}

	public static string getURL( NetRequest _type )
	{
		urlBuilder.Remove( 0, urlBuilder.Length );
		// For example, a request type with value 305 picks index 3, Member, giving
		// WebServerURL/Member/<type name>/.
		urlBuilder.AppendFormat( BaseURLFormat, WebServerURL, categoryName[( int )_type / 100], _type.ToString() );
		return urlBuilder.ToString();
	}

	public static string getKey( NetJsonKey key )
	{
		keyString.Remove( 0, keyString.Length );
		keyString.Append( key.ToString() );
		return keyString.ToString();
	}

	// 제일 마지막으로 접속한 서버(임시)
	private static string LPServerKey = "LPServer";

	/// <summary>
	/// Returns 0 when no server has been stored yet.
	/// </summary>
	public static int LastPlayServer {
		get {
			if ( PlayerPrefs.HasKey( LPServerKey ) == true )
				return PlayerPrefs.GetInt( LPServerKey );
			else
				return 0;
		}
		set { PlayerPrefs.SetInt( LPServerKey, value ); }
	}

	#endregion [ Player Info ]
}
