/*
 * Shows the outcome of a colosseum league change. On each BringIn it reads the manager's result
 * fields to pick the title, arrow and score-down text, and places the before and after league
 * marks and names. It then clears those fields. SetData must run before SetResultInit, since the
 * reset zeroes the values SetData reads. The close button releases the UI.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class ColosseumOfBloodLeagueResult : UIBase 
{
	ColosseumOfBloodManager colosseumMng = null;
	/// <summary>
	/// Marks created by the previous showing; each is destroyed before a new one is made, so
	/// repeated BringIn calls don't stack them.
	/// </summary>
	GameObject beforeRankMark = null;
	GameObject afterRankMark = null;

	[Header("[Title On/Off Obj]")]
	public GameObject LeagueUpDnObj;
	public GameObject LeagueUpFail;
	public GameObject ImgLeagueUpArrow;
	public GameObject ImgLeagueDownArrow;

	[Header("[League Info]")]
	public Transform BeforeLeagueIconTr;
	public TextMesh TxtBeforeLeague;
	public Transform AfterLeagueIconTr;
	public TextMesh TxtAfterLeague;

	[Header("[Score Down]")]
	public TextReSize TxtLeagueScoreDown;

	[Header("[Btn]")]
	public tk2dUIItem BtnClose;

	public override void BringIn()
	{
		base.BringIn();
		if ( !m_bInit )
		{
			m_bInit = true;
			// Subscribed only on the first BringIn, so the handler is added once.
			BtnClose.OnClick += OnClick_Close;
		}
		colosseumMng = ColosseumOfBloodManager.instance;

		SetData();
		SetResultInit();
	}

	void SetResultInit()
	{
		colosseumMng.ClsP = 0;
		colosseumMng.ClsDown = 0;
		colosseumMng.LeagueUpSuccess = false;
		colosseumMng.LeagueUpFail = false;
	}
	
	void SetData()
	{
		LeagueUpDnObj.SetActive(false);
		LeagueUpFail.SetActive(false);
		ImgLeagueUpArrow.SetActive(false);
		ImgLeagueDownArrow.SetActive(false);
		// The score-down text is visible only when there was no league-up and ClsP is nonzero; the
		// league-up branch below hides it as well.
		TxtLeagueScoreDown.gameObject.SetActive(!colosseumMng.LeagueUpSuccess && colosseumMng.ClsP != 0);

		// Title precedence is league-up success, then league-up failure, then ClsDown equal to 1.
		// With none of them, every title object stays hidden.
		if(colosseumMng.LeagueUpSuccess)
		{
			TxtLeagueScoreDown.gameObject.SetActive(false);
			LeagueUpDnObj.SetActive(true);
			ImgLeagueUpArrow.SetActive(true);
		}
		else if(colosseumMng.LeagueUpFail)
		{
			LeagueUpFail.SetActive(true);
		}
		else if(colosseumMng.ClsDown == 1)
		{
			LeagueUpDnObj.SetActive(true);
			ImgLeagueDownArrow.SetActive(true);
		}
		
		// ?리그 스코어 다운
		if(colosseumMng.ClsP != 0)
		{
			TxtLeagueScoreDown.text = System.String.Format(TextData.StatInfoText[0], TextData.CounterAttackUIText[14], colosseumMng.ClsP);
		}

		// ?리그 정보
		int nLeagueTableIdx = (int)colosseumMng.BeforeLeague;
		if (beforeRankMark != null) Destroy(beforeRankMark);
		// League N loads RankMark_(N-1), as in the pre-battle screen.
		GameObject rankMark = (GameObject)Instantiate(Resources.Load("UI_RH/RankBattleUI/RankMark_" + (nLeagueTableIdx - 1)));
		beforeRankMark = rankMark;
		rankMark.transform.parent = BeforeLeagueIconTr;
		rankMark.transform.localPosition = Vector3.zero;
		
		// ?리그 정보
		int nAfterLeagueTableIdx = (int)colosseumMng.AfterLeague;
		if (afterRankMark != null) Destroy(afterRankMark);
		GameObject rankMarkAfter = (GameObject)Instantiate(Resources.Load("UI_RH/RankBattleUI/RankMark_" + (nAfterLeagueTableIdx - 1)));
		afterRankMark = rankMarkAfter;
		rankMarkAfter.transform.parent = AfterLeagueIconTr;
		rankMarkAfter.transform.localPosition = Vector3.zero;
		
		// 리그 이름 셋팅
		List<object> floorDataObj = (List<object>) Json.Deserialize(ResourceManager.instance.LoadLocalText("ColosseumOfBloodRankFloor"));
		
		// Floor entries are looked up in reverse at 6 minus the league, so league 4 reads entry 2.
		// Only the first line of the name is shown.
		Dictionary<string, object> Dicdata = (Dictionary<string, object>)floorDataObj[6 - nLeagueTableIdx];
		string strFloor = JsonDecode.toString(JsonKey.FloorName, Dicdata);
		TxtBeforeLeague.text = strFloor.Split('\n')[0];
		
		Dicdata = (Dictionary<string, object>)floorDataObj[6 - nAfterLeagueTableIdx];
		strFloor = JsonDecode.toString(JsonKey.FloorName, Dicdata);
		TxtAfterLeague.text = strFloor.Split('\n')[0];
	}
	
	void OnClick_Close() 
	{
		UIManager.instance.release_UI();
	}
}
