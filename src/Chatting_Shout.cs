/*
 * Popup for sending a shout message. The send handler checks the length, filters words, checks the
 * GoBell balance against a cost of 10, sends through NetSockets and closes. The mask and the close
 * button also close it, using a shrink animation that ends by destroying the object.
 */
using UnityEngine;

public class Chatting_Shout : MonoBehaviour
{
	public TextMesh InfoText;
	public tk2dUITextInput m_InputText;
	public tk2dUIItem m_ShoutBtn;
	public tk2dUIItem m_Mask;
	public tk2dUIItem m_outBtn;
	
	public GameObject m_Window;
	
	// Use this for initialization
	void Start ()
	{
		InfoText.text = TextData.ChattingText[8];
		transform.localPosition = new Vector3(-2000,0,(-10*120));
		
		m_ShoutBtn.OnClick += BtnEventShoutChatting;
		m_Mask.OnClick += OutEvent;
		m_outBtn.OnClick += OutEvent;
		
		AnimateScale.Do(m_Window, EZAnimation.ANIM_MODE.FromTo, DefineClass.g0_1Vector, Vector3.one, EZAnimation.spring, 0.3f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Closes the popup on every frame while a tutorial is playing.
		if( TutoManager.instance.IsPlay ) {
			OutEvent();
		}
	}
	
	void BtnEventShoutChatting()
	{
		string _str = m_InputText.Text;
		// Empty input and input over 60 characters each show their own timed popup and stop.
		if(_str.Length == 0) {
			PopUpManager.instance.addTimePopDialog(TextData.ChattingUIText[0]);
			return;
		}
		
		if (_str.Length > 60) {
			PopUpManager.instance.addTimePopDialog(TextData.ChattingUIText[6]);
			return;	
		}

		// 입력한값을 검사 
		_str = ChattingData.checkWords(_str);
		
		// 골드 체크 (접속하고) 로비에서 
		if (Main.instance.mainState != MainState.FreeCompany 
			&& Main.instance.mainState > MainState.FreeCompany) {
			if (UserMain.instance.playerPoint(MoneyType.GoBell) < 10) {
				PopUpManager.instance.addTimePopDialog(string.Format(TextData.PopUpText[3], 10,TextData.UserPointText[(int)UserPointKind.Gold]));
				return;
			}
			
		}
		
		// 돈검사
		if (!UserMain.instance.checkPlayerPoint(MoneyType.GoBell, 10)) {
			return;
		}		
		
		// 보내기 
		NetSockets.instance.ShoutMessageSend( _str );
		OutEvent();
	}
	
	void OutEvent()
	{
		AnimateScale.Do(m_Window, EZAnimation.ANIM_MODE.FromTo, Vector3.one, Vector3.zero, EZAnimation.spring, 0.2f, 0f, null, AnimateComDel);
	}
	
	void AnimateComDel(EZAnimation _anim)
	{
		GameObject.Destroy(gameObject);
	}
}
