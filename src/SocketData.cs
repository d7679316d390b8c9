/*
 * Holds the server protocol version and a server address and port shared through static
 * properties.
 */
using UnityEngine;

public class SocketData
{
	public const uint SocketServerVer = 3;		//서버 프로토콜 버전

   	static string m_ServerIP = string.Empty;
	static int m_ServerPort = 0;

	public static string ServerIp { get { return m_ServerIP; } set { m_ServerIP = value;} }
	public static int ServerPort { get { return m_ServerPort; } set { m_ServerPort = value;} }
}
