using UnityEngine;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Downloaded resource files under persistentDataPath/Down/&lt;type&gt;/&lt;name&gt;. There is no
/// download list to fetch, so a file download finishes at once with nothing to get.
/// </summary>
public class FileDownManager
{
	public class DownData
	{
		public string DownFullName;
	}

	static FileDownManager m_pInstance;
	public static FileDownManager instance
	{
		get
		{
			if( m_pInstance == null )
				m_pInstance = new FileDownManager();
			return m_pInstance;
		}
	}

	DownLoadPopup m_StartDel;
	DownPerReturn m_PerDel;
	DownLoadErr m_ErrDel;
	List<string> m_DownList = new List<string>();

	string DownPath( AssetType _type, string _name )
	{
		return Path.Combine( Path.Combine( Path.Combine( Application.persistentDataPath, "Down" ), _type.ToString() ), _name );
	}

	public bool FileExist( string _path )
	{
		return File.Exists( _path );
	}

	public void FileSave( string _path, byte[] _bytes )
	{
		Directory.CreateDirectory( Path.GetDirectoryName( _path ) );
		File.WriteAllBytes( _path, _bytes );
	}

	public bool Check_ResourceDownData( AssetType _type, string _name )
	{
		return File.Exists( DownPath( _type, _name ) );
	}

	public DownData Get_ResourceDownData( AssetType _type, string _name )
	{
		return Check_ResourceDownData( _type, _name ) ? new DownData { DownFullName = DownPath( _type, _name ) } : null;
	}

	/// <summary>
	/// Asks to start when there is something to get; with nothing to get, reports completion.
	/// </summary>
	public void initFileDown( DownLoadPopup _startDel )
	{
		m_StartDel = _startDel;
		m_DownList.Clear();
	}

	public void addFileDownInfoDel( DownPerReturn _perDel, DownLoadErr _errDel )
	{
		m_PerDel = _perDel;
		m_ErrDel = _errDel;
		if( m_DownList.Count > 0 )
		{
			if( m_StartDel != null )	m_StartDel( 0 );
		}
		else
			startFileDown();
	}

	public void startFileDown()
	{
		if( m_PerDel != null )
			m_PerDel( 1f, m_DownList.Count, m_DownList.Count );
	}
}
