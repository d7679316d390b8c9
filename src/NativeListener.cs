using UnityEngine;

/// <summary>
/// Receives the native side's messages by object name; the web view reports its closing here.
/// </summary>
public class NativeListener : MonoBehaviour
{
	public Delegate_String webCloseEventDel = null;

	private static NativeListener m_pListener = null;
	public static NativeListener instance
	{
		get
		{
			if (m_pListener == null)
			{
				m_pListener = new GameObject("NativeListener").AddComponent<NativeListener>();
				DontDestroyOnLoad(m_pListener.gameObject);
			}
			return m_pListener;
		}
	}

	/// <summary>
	/// param is "True" when the skip-today box was ticked.
	/// </summary>
	public void webViewClose(string _param)
	{
		NativeBinding.webViewURL = null;
		if (webCloseEventDel != null)
		{
			webCloseEventDel(_param);
		}
	}
}
