/*
 * Popup that explains how guild experience is earned. Init fills the fixed labels from text
 * tables. InitUserInfo also fills a member's five values.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_GuildExpGetMethod : MonoBehaviour
{
	public tk2dUIItem			BtnExit;
	public TextMesh				TxtTitle;
	public TextLabel			TxtUserInfo;
	public List<TextLabel>		TxtTitleKindList = new List<TextLabel>();
	public List<TextLabel>		TxtClassficationList = new List<TextLabel>();
	public List<TextLabel>		TxtContentList = new List<TextLabel>();
	public List<TextLabel>		TxtValueList = new List<TextLabel>();

	void Start ()
	{
		// Removing before adding keeps one subscription if Start ever runs again.
		BtnExit.OnClick -= OnClick_Exit;
		BtnExit.OnClick += OnClick_Exit;
	}

	public void Init(bool _isGuildInfo)
	{
		if(_isGuildInfo)
		{
			TxtTitle.text = TextData.GuildLvText[2];		
		}
		else
		{
			TxtTitle.text = TextData.GuildLvText[14];		
		}
		
		// The title labels take consecutive text entries from index 3 onward.
		for(int i = 0;i < TxtTitleKindList.Count; i++)
		{
			TxtTitleKindList[i].text = TextData.GuildLvText[i+3];
		}
		
		// The classification and content lists need at least five labels each, since they are
		// indexed directly.
		TxtClassficationList[0].text = TextData.GuildLvText[6];
		TxtClassficationList[1].text = TextData.GuildLvText[8];
		TxtClassficationList[2].text = TextData.WorldBossText[11];
		TxtClassficationList[3].text = TextData.GuildLvText[11];
		TxtClassficationList[4].text = TextData.GuildUIText[121];

		TxtContentList[0].text = TextData.GuildLvText[7];
		TxtContentList[1].text = TextData.GuildLvText[9];
		TxtContentList[2].text = TextData.GuildLvText[10];
		TxtContentList[3].text = TextData.GuildLvText[12];
		TxtContentList[4].text = TextData.GuildLvText[13];

		// In guild info mode every value label shows "1"; for a member the values come from
		// InitUserInfo.
		if(_isGuildInfo)
		{
			for(int i = 0 ; i < TxtValueList.Count; i++)
			{
				TxtValueList[i].text = "1";
			}
		}
	}

	public void InitUserInfo(string _nickName, List<object> _data)
	{
		Init(false);

		TxtUserInfo.text = string.Format(TextData.GuildLvText[15],_nickName);

		// _data must hold at least six entries: index 0 is skipped, and entries 1 to 5 fill the
		// first five value labels.
		for(int i = 0;i < 5; i++)
		{
			TxtValueList[i].text = System.Convert.ToString(_data[i+1]);
		}
	}

	public void OnClick_Exit()
	{
		Destroy(gameObject);
	}
}
