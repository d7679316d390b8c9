/*
 * Fills one bro row's widgets from a BroData record. set_Data stores the record and pushes each
 * field into its widget, and every setter skips a widget that was left unassigned. The user icon
 * is created under m_UserIconTr, and Release hands back that icon's asset.
 */
using UnityEngine;

public class BroInfo : MonoBehaviour 
{
	//초대정보
	private BroData m_Data;
	public BroData broData{	get { return  m_Data; }}

	private User_IconObj			m_UserIcon;
	public Transform	m_UserIconTr;
	public TextReSize	m_BroName;
	public TextMesh		m_BroUserLv;
	public TextMesh		m_BroVIPLv;
	public TextReSize	m_BroLastLogin;
	public TextReSize	m_GrowReward;
	

	/// <summary>
	/// Must run before broData is read, because m_Data is only assigned here.
	/// </summary>
	public void set_Data( BroData _data )
	{
		m_Data = _data;
	
		set_UserIcon( m_Data.RepMonIdx, m_Data.BorderIdx );
		set_UserName( m_Data.UserName );
		set_UserLv( m_Data.UserLv );
		set_VIPLv( m_Data.UserVIPLv );
		set_LastLoginTime( m_Data.LastLoginTimeText );	
		set_GrowReward( m_Data.GrowReward );
	}
	

	public void set_UserIcon( int _repMon, int _border )
	{
		if( m_UserIconTr != null )
		{
			// Each call makes a new icon object, and m_UserIcon keeps only the newest one for
			// Release.
			m_UserIcon = UIManager.instance.MakeUserIconObj( m_UserIconTr, Vector3.zero );
			m_UserIcon.transform.localScale = Vector3.one;
			m_UserIcon.set_UserIcon( _repMon, _border );
		}
	}
	
	public void set_UserName( string _name )
	{
		if( m_BroName != null )
		{		
			m_BroName.text = _name;
		}
	}

	public void set_UserLv( int _lv )
	{
		if( m_BroUserLv != null )
		{
			m_BroUserLv.text = _lv.ToString();
		}
	}
	
	public void set_VIPLv( int _vipLv )
	{
		if( m_BroVIPLv != null )
		{
			m_BroVIPLv.text =  string.Format( TextData.BroUIText[ 0 ], _vipLv );
		}
	}
	
	public void set_LastLoginTime( string _lastLogin )
	{		
		if( m_BroLastLogin != null )
		{
			m_BroLastLogin.text = string.Format( TextData.StatInfoText[ 8 ],  TextData.GuildUIText[ 35 ], _lastLogin );
		}
	}

	// 일일 성장 보상 (1 or 0)
	public void set_GrowReward( bool _growReward )
	{
		if( m_GrowReward != null )
		{	
			// A true value puts the green GlovalText[46] into BroUIText[1], and a false value puts
			// the red GlovalText[47] there.
			m_GrowReward.text =  string.Format( TextData.BroUIText[ 1 ], _growReward? TextData.UI_Green( TextData.GlovalText[ 46 ] ):TextData.UI_Red( TextData.GlovalText[ 47 ] ) );
		}
	}


	public void Release()
	{	
		if( m_UserIcon != null )
		{
			m_UserIcon.Release_Asset();
		}
	}
}
