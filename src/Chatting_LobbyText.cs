/*
 * Shows each incoming server chat message in a lobby bubble for three seconds. It subscribes to
 * NetSockets.delServerMessage in Start, unsubscribes in OnDestroy, and exposes a static instance
 * so other code can switch the bubble off.
 */
using UnityEngine;

public class Chatting_LobbyText : MonoBehaviour
{
	private static Chatting_LobbyText m_instance = null;
	
	public static Chatting_LobbyText instance {
		get {
			return m_instance;
		}
	}
	
	public tk2dSlicedSprite BoxImgObj;
	public TextLabel ChattingText;
	public GameObject ChattingObj;
	private float timer;
	
	void OnDestroy()
	{
		if (NetSockets.instance != null) {
			NetSockets.instance.delServerMessage -= ShowChatting;
		}
		
		if (m_instance == this) {
			m_instance = null;
		}
	}
	
	void Start()
	{
		m_instance = this;
		
		NetSockets.instance.delServerMessage += ShowChatting;
		
		ChattingObj.SetActive(false);
	}
	
	void Update() 
	{
		// Hides the bubble when the 3-second countdown set in ShowChatting runs out; a timer of 0
		// or less stays idle.
		if (timer > 0) {
			timer -= Time.deltaTime;
			if (timer <= 0) {
				ChattingObj.SetActive(false);
			}
		}
	}
	
	void ShowChatting(ChattingData _chat) 
	{
		if( !m_enable ) { return; }
		
		// Messages stamped more than 5 minutes before TimeManager's current time are ignored.
		double _diff = (TimeManager.instance.Now - _chat.time).TotalMinutes;
		if (_diff > 5) { return; }
		
		ChattingObj.SetActive(true);
		timer = 3;
		ChattingText.text = _chat.ViewText;
		
		// Widens the box to the text width plus 30 and keeps its current height.
		BoxImgObj.dimensions = new Vector2(ChattingText.GetWidthSize()+30, BoxImgObj.dimensions.y);
	}
	
	bool	m_enable = true;
	public void EnableRopRightChat(bool _show)
	{
		// Turning the bubble off also stops the countdown and hides any message already on screen.
		if( !_show ) {
			timer = 0f;
			ChattingObj.SetActive(false);
		}
		
		
		m_enable = _show;
	}
}
