/*
 * Plays the intro movie as a popup, shows timed subtitle lines over it with fades, turns
 * background music off while it runs and closes itself when playback ends. Start sizes the screen
 * quad, plays the clip and records whether music was on. Each frame Update runs UpdateCheck, which
 * steps through subtitle keys with SetSmi and fades the text. Release turns music back on only if
 * it was on at Start.
 */
using UnityEngine;

public class MoviePlayer : PopupControl
{
	public MediaPlayerCtrl mediaControl;
	public GameObject m_objVideo;
	private int m_iOrgWidth;
	private int m_iOrgHeight;
	
	public EasyFontTextMesh SmiText;
	
	private int SmiIdx;
	private bool SetTxtFlag;
	private float startTime;
	private float endTime;
	
	public TextMesh PlayeTimer;
	float	 AlphaValue;
	bool	AlphaFlg;
	public tk2dUIItem SkipBtn;
	bool	BgmSave;
	public Transform	m_pFullScreenTrans;

	void Start()
	{
		Resize();
		SkipBtn.OnClick += TouchOkButton;
		
		string URL = GooglePlayDownloader.GetExpansionFilePath();
		string MainPath = GooglePlayDownloader.GetMainOBBPath(URL);
		string	                strUrl  = string.Format ("file://{0}!/{1}", MainPath, "Intro.mp4");

		strUrl = "Intro.mp4";
		Debug.Log("_url : " + strUrl);
		mediaControl.Load(strUrl);
		mediaControl.Play();

		BgmSave = SoundManager.instance.BgSoundOn;
		if(BgmSave)
		{
			SoundManager.instance.BgmOn(false);
		}
		ThirdPartyManager.instance.sendFirstTimeExperience(50);
	}

	void Update()
	{
		UpdateCheck();
	}

	void Init()
	{
		SmiIdx		= 0;
		SetTxtFlag	= false;
	}

	void Resize()
	{
		// Each aspect ratio gets its own quad scale so the video fills the screen; any other
		// resolution type keeps 32.
		float Scale = 32f;

		switch ( UIManager.instance.resolutionType )
		{
		case ResolutionType.Resolution16_9:
			Scale = 29f;
			break;

		case ResolutionType.Resolution3_2:
			Scale = 34.1f;
			break;

		case ResolutionType.Resolution4_3:
			Scale = 38.4f;
			break;
		}
		m_pFullScreenTrans.localScale = new Vector3(Scale, Scale, 1f);

		m_objVideo.transform.GetComponent<MediaPlayerCtrl>().Resize();
	}

	void SetSmi()
	{
		bool bSearch = false;
		string str = TextData.get_moviewSmi(0);
		foreach (var data in TextData.MovieSmiText)
		{
			// Takes the first key, in the collection's enumeration order, that is above the
			// current one.
			if (data.Key > SmiIdx)
			{
				SmiIdx = data.Key;
				// A key packs start time in its high 16 bits and end time in its low 16 bits, so
				// key 0x00320064 shows from 50 to 100.
				startTime = (SmiIdx >> 16);
				endTime = (SmiIdx & 65535);
				bSearch = true;
				
				break;
			}
		}
		
		if(!bSearch)
		{
			// -1 ends subtitles: UpdateCheck only acts when SmiIdx is 0 or above 0.
			SmiIdx = -1;
		}
	}

	void UpdateCheck()
	{
		switch ( mediaControl.GetCurrentState() )
		{
		case MediaPlayerCtrl.MEDIAPLAYER_STATE.PLAYING:
			if(SmiIdx == 0)
			{
				SetSmi();
			}
			
			
			// Seek position divided by 100, so a position of 5000 gives 50 and matches a start
			// time of 50.
			int time = mediaControl.GetSeekPosition()/100;
			if(SmiIdx > 0)
			{
				if(!SetTxtFlag)
				{
					if(time >= startTime)
					{
						SetTxtFlag = true;
						AlphaFlg = true;
						AlphaValue = 1f;
						SmiText.Text = TextData.get_moviewSmi(SmiIdx);
					}
				}
				else
				{
					if(time >= endTime)
					{
						SetTxtFlag = false;
						AlphaFlg = true;
						AlphaValue = 0f;

						SetSmi();
					}
				}
			}
			
			// Alpha moves toward AlphaValue at 2 per second, so a full fade takes half a second,
			// and is clamped so it never passes the target.
			if(AlphaFlg)
			{
				Color tmpColor = SmiText.FontColorTop;
				if(tmpColor.a < AlphaValue)
				{
					tmpColor.a += Time.deltaTime*2f;
					if(tmpColor.a > AlphaValue)
					{
						tmpColor.a = AlphaValue;
					}
				}
				else
				{
					tmpColor.a -= Time.deltaTime*2f;
					if(tmpColor.a < AlphaValue)
					{
						tmpColor.a = AlphaValue;
					}
				}
				
				SmiText.FontColorTop = tmpColor;
				SmiText.FontColorBottom = tmpColor;
				Color tmpOutColor = SmiText.OutlineColor;
				tmpOutColor.a = tmpColor.a;
				SmiText.OutlineColor = tmpOutColor;
				
				// The fade stops only once alpha lands exactly on the target, which the clamping
				// above ensures.
				if(tmpColor.a == AlphaValue)
				{
					AlphaFlg = false;
				}
			}
			break;
		case MediaPlayerCtrl.MEDIAPLAYER_STATE.END:
			TouchOkButton();
			break;
		}
	}

	public override void TouchOkButton()
	{
		base.TouchOkButton();
	}

	public override void Release()
	{
		base.Release();
		if(BgmSave)
		{
			SoundManager.instance.BgmOn(true);
		}
	}
}
