/*
 * Shows one world's cartoon story as a typewriter-style sequence of lines. init clears every panel
 * label, loads that world's lines through TextData and asks AssetManager for the background
 * texture. When the texture arrives, loadCartoonEndDel builds the sprite and scales the object in,
 * and StartEffectEndDel then lets Update run. Update reveals the current line into the panel of
 * the same index, and clicks either complete it or advance. After the last line it waits up to
 * three seconds, or for a click, before scaling out and setting the flag that isEnd reports.
 */
using UnityEngine;
using System;
using System.IO;

public class CartoonStory : MonoBehaviour {
	public CartoonTextObj[] m_CartoonTextObj;
	public GameObject m_BlockImg;
	public tk2dSpriteFromTexture m_BackImg;

	int m_nTalkNum = 0;
	float m_fWaitEndTime = 3f;
	bool m_bEnd = false;
	bool m_bInit = false;
	string m_sImgName;

	public bool isEnd()
	{
		return m_bEnd;
	}

	public void init(int _worldNum)
	{
		m_nTalkNum = 0;
		for ( int i= 0; i < m_CartoonTextObj.Length; i++ )
		{
			m_CartoonTextObj[i].m_Text.text = null;
		}

		TextData.get_CartoonStroy(_worldNum);
		Msg = TextData.CartoonText[m_nTalkNum];

		// Zero scale keeps the panel invisible until the texture has loaded and the scale-in
		// animation starts.
		gameObject.transform.localScale = Vector3.zero;
		m_BlockImg.SetActive(false);

		m_sImgName = AssetManager.instance.LoadCartoonTex(_worldNum,loadCartoonEndDel);
	}

	void loadCartoonEndDel(string _name)
	{
		m_BackImg.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), AssetManager.instance.getAssetTexture(_name),tk2dBaseSprite.Anchor.MiddleCenter,m_BackImg.transform);
		TransAni.Scale(gameObject).set(Vector3.one,0.2f,0,new EasingFunction(TransType.linear),null,null,StartEffectEndDel);
	}

	void StartEffectEndDel(Trans _tr)
	{
		m_bInit = true;
		m_BlockImg.SetActive(true);
	}

	void Update()
	{
		// m_bInit is false until the scale-in finishes and again once set_End starts, so no typing
		// or input is handled during either transition.
		if(m_bInit == false)
			return;

		if(m_nTalkNum >= TextData.CartoonText.Count)
		{
			m_fWaitEndTime -= Time.deltaTime;

			if(Input.GetMouseButtonDown(0) == true)
				m_fWaitEndTime = 0;

			if(m_fWaitEndTime<= 0)
			{
				set_End();
			}
			return;
		}

		if(Input.GetMouseButtonDown(0) == true)
		{
			TouchBox();
			return;
		}
		// After a line is fully typed TextIndex ends one past Msg.Length, so this calls TouchBox,
		// which then moves on to the next line without waiting for a click.
		if(TextIndex > Msg.Length)
		{
			TouchBox();
			return;
		}
		
		// Scaling deltaTime by 0.4 against a 0.05 step reveals one character every 0.125 seconds
		// of real time (0.05 / 0.4).
		TextTimer += Time.deltaTime * 0.4f;
		if(TextTimer > 0.05f)
		{
			TextTimer -= 0.05f;
			// When the next text starts with the ASC_60 marker, TextIndex is moved until the text
			// starts with ASC_62, then one past it, so the whole marked span appears in a single
			// step.
			if(Msg.Substring(TextIndex).IndexOf(TextData.ASC_60) == 0)
				while(Msg.Substring(TextIndex++).IndexOf(TextData.ASC_62) != 0) ;
			string _Textmsg = Msg.Substring(0,TextIndex++);
			// TextIndex is now one past the shown length, so TextIndex-2 is the last shown
			// character; if it is ASC_92, ASC_110 is appended so that pair is never shown split.
			if(TextIndex > 2 && _Textmsg.Substring(TextIndex-2,1) == TextData.ASC_92)
			{
				_Textmsg = _Textmsg + TextData.ASC_110;
			}
			
			// For each opened colour tag without a matching end tag, an end tag is appended, so a
			// partly revealed coloured span still renders closed.
			int aa = UITalkbox.StringCnt(_Textmsg, TextSize.StartColor);
			int bb = UITalkbox.StringCnt(_Textmsg, TextSize.EndColor);
			if(aa != bb)
			{
				for(int i = 0;i < aa-bb; i++)
					_Textmsg = _Textmsg + TextSize.EndColor;
			}
			
			m_CartoonTextObj[m_nTalkNum].m_Text.text = _Textmsg;
		}
	}

	/// <summary>
	/// The first tap shows the whole line at once; a tap on a completed line moves to the next one.
	/// </summary>
	public void TouchBox()
	{
		if(TextIndex < Msg.Length) 
		{
			m_CartoonTextObj[m_nTalkNum].m_Text.text = Msg;
			TextIndex = Msg.Length;
		}
		else set_NextTalk();
	}

	void set_NextTalk()
	{
		m_nTalkNum++;
		// Past the last line Msg is left unchanged, and Update's end branch takes over on the next
		// frame.
		if(m_nTalkNum >= TextData.CartoonText.Count)
			return;
		Msg = TextData.CartoonText[m_nTalkNum];
		TextIndex = 0;
		TextTimer = 0;
	}

	void set_End()
	{
		m_bInit = false;
		m_BlockImg.SetActive(false);
		// EndEffectEndDel runs once the scale-out finishes and sets the flag that isEnd returns.
		TransAni.Scale(gameObject).set(Vector3.zero,0.2f,0,new EasingFunction(TransType.linear),null,null,EndEffectEndDel);
	}
	void EndEffectEndDel(Trans _tr)
	{
		m_bEnd = true;
	}

	/// <summary>
	/// Typewriter state for the current line: the next reveal position, the time accumulated toward
	/// the next step, and the line's full text.
	/// </summary>
	int TextIndex = 0;
	float TextTimer = 0;
	string Msg = null;

	public void Release()
	{
		if(m_BackImg != null)
		{
			m_BackImg.Clear();
		}
		
		// A texture is released only if init received an asset name for it.
		if(string.IsNullOrEmpty(m_sImgName) == false)
		{
			AssetManager.instance.ReleaseAsset(m_sImgName);
		}
		GameObject.Destroy(gameObject);
	}
}
