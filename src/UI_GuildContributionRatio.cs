/*
 * Shows the guild's level, an experience bar and a scrollable list of each member's contribution.
 * Start wires the buttons and hides the window, and Init then asks the server for the data. The
 * response clears the list, fills in the level info, builds one row per member, lays the rows out,
 * and only then shows the window. The buttons open the exp-method and buff popups as children of
 * this window, and exit destroys the window and brings the underlying UI back in.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_GuildContributionRatio : MonoBehaviour 
{
	/// <summary>
	/// Rows start at y 142 and are spaced 122 apart.
	/// </summary>
	const float START_Y = 142f;
	const float TERM = 122f;

	GuildData guildData;
	
	[Header("[Level,Exp]")]
	public tk2dTextMesh		TxtLevel;
	public Transform		LvTr;
	public tk2dUIProgressBar ExpProgressBar;
	public GameObject		ExpBarObj;
	public tk2dTextMesh 	TxtExp;
	
    [Header("[Btns]")]
	public tk2dUIItem		BtnGetExpMethod;
	public tk2dUIItem		BtnCheckBuff;
	public tk2dUIItem  		BtnExit;
	
	[Header("[Member List]")]
	public Transform		ListTr;
	public tk2dUIScrollableArea ScrollObj;
	
	List<ContributionRatioItem> contributionRatioList = new List<ContributionRatioItem>();
	
	void Start()
	{
		BtnGetExpMethod.OnClick += OnClick_GetExpMethod;
		BtnCheckBuff.OnClick += OnClick_CheckBuff;
		BtnExit.OnClick += OnClick_Exit;
		
		gameObject.SetActive(false);
	}
	
	public void Init()
	{
		guildData = GuildManager.instance.myGuildData;
		
		NetManager.instance.Send_BldAclLvContributionList(ReceiveBldAclLvContributionList);
	}
	
	void ReceiveBldAclLvContributionList(Dictionary<string, object> _data)
	{
		// The list is cleared before new rows are added, so row indices restart at 0 for layout.
		contributionRatioList.Clear();
		
		int level = JsonDecode.toInt(JsonKey.GudLv, _data);
		int exp = JsonDecode.toInt(JsonKey.GudExp, _data);
		SetGuildInfo(level, exp);
		
		int gldIdx = JsonDecode.toInt(JsonKey.GudIdx, _data);
		var memberList = JsonDecode.toList(JsonKey.GudMemLst, _data);
		for(int i = 0; i < memberList.Count; i++)
		{
			MakeUserList(gldIdx, (List<object>)memberList[i]);
		}

		SetMemberList();
		
		gameObject.SetActive(true);
	}
	
	void SetGuildInfo(int _level, int _exp)
	{
		// 경험치.
		if(guildData.Level < 10)
		{
			// A two-digit level moves the label left; levels below 10 keep the narrower position.
			LvTr.localPosition = new Vector3(-9f, 0f, -18.35f);
		}
		else
		{
			LvTr.localPosition = new Vector3(-47.39f, 0f, -18.35f);
		}

		// The label and the bar's divisor use the cached guildData level, while the max-level
		// check below uses the level from the response.
		TxtLevel.text = guildData.Level.ToString();

		GuildLevelTableData levelData = TableDataManager.instance.GetGuildLevelData(guildData.Level);
		int needGuildExp = 0;
		if(levelData == null)
		{
			ExpProgressBar.Value = 0f;
		}
		else
		{
			needGuildExp = levelData.NeedExp;
			// Bar fill is exp over the level's NeedExp; for example, 30/120 gives 0.25. If the
			// level has no table entry, the bar is set to 0.
			ExpProgressBar.Value = (float)_exp / (float)needGuildExp;
		}
		
		// The bar object is hidden when exp is 0 or less.
		ExpBarObj.SetActive(_exp <= 0 ? false : true);
		
		// At or above the table's entry count, MAXStr replaces the required amount in the text.
		if(_level >= TableDataManager.instance.Dic_GuildLevelTable.Count)
		{
			TxtExp.text = _exp + "/" + TextData.MAXStr;
		}
		else
		{
			TxtExp.text = _exp + "/" + needGuildExp;
		}
	}
	
	void MakeUserList(int _gldIdx, List<object> _memberInfo)
	{
		GameObject itemObj = Instantiate(Resources.Load("UI_RH/GuildUI/ContributionRatioItem")) as GameObject;
		ContributionRatioItem memberInfo = itemObj.GetComponent<ContributionRatioItem>();
		memberInfo.transform.parent = ListTr;
		memberInfo.SetInfo(_gldIdx, _memberInfo, transform);
		
		contributionRatioList.Add(memberInfo);
	}
	
	Vector3 get_Position(int _idx)
	{
		// For example, index 0 gives y 142, index 1 gives 20 and index 2 gives -102.
		float y = START_Y - (TERM * _idx);
		return new Vector3(0f, y, 0f);
	}
	
	void SetMemberList()
	{
		for(int i = 0; i < contributionRatioList.Count; i++)
			contributionRatioList[i].transform.localPosition = get_Position(i);

		float contentsLength = contributionRatioList.Count * TERM;
		float subLength = 0f;
		// Pads the length up to the next multiple of 440 once it passes 440; for example, 5 rows
		// give 610, which is padded by 270 to 880, plus 20 gives 900. Lists of 440 or less only
		// get the extra 20.
		if(contentsLength > 440f)
		{
			// 리스트 늘어나는 간격.
			subLength = 440f - (contentsLength % 440f);
		}
		ScrollObj.ContentLength = contentsLength + subLength + 20f;
	}
	
	void OnClick_GetExpMethod()
	{
		GameObject popObj = Instantiate( Resources.Load("UI_RH/GuildUI/UI_GuildExpGetMethod") ) as GameObject;
		UI_GuildExpGetMethod popScript = popObj.GetComponent<UI_GuildExpGetMethod>();
		
		popScript.transform.parent = transform;
		// z -1550 places the popup in front of this window.
		popScript.transform.localPosition = new Vector3(0, 0, -1550);
		popScript.Init(true);
	}
	
	void OnClick_CheckBuff()
	{
		GameObject popObj = Instantiate( Resources.Load("UI_RH/GuildUI/UI_GuildBuffCheck") ) as GameObject;
		UI_GuildBuffCheck popScript = popObj.GetComponent<UI_GuildBuffCheck>();
		
		popScript.transform.parent = transform;
		popScript.transform.localPosition = new Vector3(0, 0, -1550);
		popScript.Init();
	}
	
	void OnClick_Exit()
	{
		Destroy(this.gameObject);
		// The window is destroyed before the UI underneath is brought back in.
		UIManager.instance.BringIn_UI();
	}
}
