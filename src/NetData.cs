/*
 * Stores an outgoing request: its NetRequest kind, its PacketForm and up to two netReceiveDataDel
 * callbacks. The chained constructors each add one field, and the properties let either callback
 * be replaced later. It also declares TranslteTextDel, a callback taking a string.
 */
using UnityEngine;

public delegate void TranslteTextDel(string _text);

/// <summary>
/// 네트워크 통신주체","자료
/// </summary>
public class NetData
{
	//데이터
	private PacketForm m_data;
	//보내는 timing
	private NetRequest m_type;
	private netReceiveDataDel m_del;
	/// <summary>
	/// Optional second callback; it stays null unless it is given to the four-argument constructor
	/// or set afterwards.
	/// </summary>
	private netReceiveDataDel m_resultDel;
	
	//데이터 저장
	public NetData(NetRequest type, PacketForm form)
	{
		m_data = form;
		m_type = type;
	}
	
	public NetData(NetRequest type, PacketForm form, netReceiveDataDel del)
		: this(type, form)
	{
		m_del = del;
	}
	
	public NetData(NetRequest type, PacketForm form, netReceiveDataDel del, netReceiveDataDel resultDel)
		: this(type, form, del)
	{
		m_resultDel = resultDel;
	}
	//어떤 데이터인가
	public PacketForm data
	{
		get { return m_data; }
	}
	//어떤 명령인가
	public NetRequest type
	{
		get { return m_type; }
	}
	//완료시 callback 함수
	public netReceiveDataDel del { get { return m_del; } set { m_del = value; } }

	public netReceiveDataDel resultDel { get { return m_resultDel; } set { m_resultDel = value; } }

	public void Destroy()
	{
		// Only the packet and del are cleared; resultDel and type keep their values.
		m_data = null;
		m_del = null;
	}
}
