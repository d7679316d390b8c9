/*
 * Dialog that edits one guild text field (the name, intro or notice) and writes the confirmed
 * input into a label that the caller supplies. The caller picks an Initialize overload, which
 * stores the target label and change type and then fills the prompts through init; Start wires OK
 * to Change and Cancel to Close. A name change goes to the server first, and the label is updated
 * only in the reply callback. Intro and notice changes update the label straight away. ChangeText
 * then passes the input to the optional string delegate and destroys the window.
 */
using UnityEngine;

public class ChangeGuildInfoWindow : MonoBehaviour
{
	public TextMesh m_TitleText;
	public TextMesh m_InputText;
	public tk2dUITextInput m_SearchText;
	public TextMesh m_MainText;
	public TextLabel m_SubText; 
	public GameObject m_GoBellIcon;
	
	public tk2dUIItem m_OKBtn;
	public tk2dUIItem m_CancelBtn;
	
	private TextReSize m_OutputText;
	private TextLabel m_OutputNoticeText;
	private GuildChangeTextType m_ChangeType;
	private Delegate_String m_Del;
	// Use this for initialization
	void Start ()
	{
		m_OKBtn.OnClick += Change;
		m_CancelBtn.OnClick += Close;
	}

    public void set_StringDel(Delegate_String _del)
    {
        m_Del = _del;
    }
	
	/// <summary>
	/// Pair this overload with GuildChangeTextType.Notice, because ChangeText writes
	/// m_OutputNoticeText only in the Notice case.
	/// </summary>
	public void Initialize(ref TextLabel _textMesh, GuildChangeTextType _type)
	{
		m_OutputNoticeText = _textMesh;
		m_ChangeType = _type;
		init();
	}
	
	/// <summary>
	/// Pair this overload with Name or Intro, because ChangeText's default branch writes to
	/// m_OutputText.
	/// </summary>
	public void Initialize(ref TextReSize _textMesh, GuildChangeTextType _type)
	{
		m_OutputText = _textMesh;
		m_ChangeType = _type;
		init();
	}
	
	private void init()
	{
		switch(m_ChangeType)
		{
		case GuildChangeTextType.Name :
			m_TitleText.text = string.Format(TextData.GuildUIText[45], TextData.GuildUIText[38]);
			m_MainText.text = string.Format(TextData.GuildUIText[46], TextData.GuildUIText[38]);
			m_SubText.gameObject.SetActive(true);
			// The sub label is shown only for Name, formatted with the value 50.
			m_SubText.text = string.Format(TextData.GuildUIText[47], 50);
			// Places the bell icon left of the centred sub label: a label 100 wide gives x = -50 -
			// 18 = -68.
			m_GoBellIcon.transform.localPosition = new Vector3(-m_SubText.GetWidthSize()/2f - 18, 0, 0);
			// Input limits per type are 9 characters for Name, 13 for Intro and 140 for Notice.
			m_SearchText.maxCharacterLength = 9;
			break;
		case GuildChangeTextType.Intro :
			m_TitleText.text = string.Format(TextData.GuildUIText[45], TextData.GuildUIText[39]);
			m_MainText.text = string.Format(TextData.GuildUIText[46], TextData.GuildUIText[39]);
			m_SubText.gameObject.SetActive(false);
			m_SearchText.maxCharacterLength = 13;
			break;
		case GuildChangeTextType.Notice :
			m_TitleText.text = string.Format(TextData.GuildUIText[45], TextData.GuildUIText[50]);
			m_MainText.text = string.Format(TextData.GuildUIText[46], TextData.GuildUIText[50]);
			m_SubText.gameObject.SetActive(false);
			m_SearchText.maxCharacterLength = 140;
			break;
		}
	}
	
	private void Change()
	{
		// Copies the typed text into m_InputText, so the server request and ChangeText both read
		// the same value.
		m_InputText.text = m_SearchText.Text;
		if(m_ChangeType == GuildChangeTextType.Name)
		{
			// The output label is not touched here; it changes only when ChangeNameReceive runs on
			// the server reply.
			NetManager.instance.SendSetGuildName(m_InputText.text, ChangeNameReceive);
		}else
		{
			ChangeText();
		}
	}
	
	private void ChangeNameReceive(System.Collections.Generic.Dictionary<string,object> data)
	{
		// The reply carries the updated currency amount and the confirmed guild name, which are
		// pushed to the user and guild managers before the label is changed.
		int priceGoBell = JsonDecode.toInt(JsonKey.GoBell, data);
		UserMain.instance.updateSeverPoint (MoneyType.GoBell, priceGoBell);
		string gldName = JsonDecode.toString(JsonKey.GudNm, data);
		GuildManager.instance.update_MyGuildName(gldName);
		
		PopUpManager.instance.addTimePopDialog(TextData.PopUpText[84]);
		
		ChangeText();
	}
	
	private void ChangeText()
	{
		switch(m_ChangeType)
		{
		case GuildChangeTextType.Notice :
			m_OutputNoticeText.text = m_InputText.text;
			break;
		default :
			m_OutputText.text = m_InputText.text;
			break;
		}
        
        if (m_Del != null)
        {
            m_Del(m_SearchText.Text);
        }

		Close();
	}
	
	private void Close()
	{
		Destroy(gameObject);
	}
}
