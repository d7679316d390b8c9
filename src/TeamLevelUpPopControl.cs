/*
 * Shows a level-up summary that compares team level, action points, maximum action points and
 * maximum TAP gauge before and after. The previous values come from GameData and the current ones
 * from UserMain. On close it may queue a store review prompt and check for a stage result
 * tutorial.
 */
using UnityEngine;

public class TeamLevelUpPopControl : PopupControl 
{
	public TextMesh m_TeamLevelText;
	public TextMesh m_PreTeamLevelText;
	public TextMesh m_NowTeamLevelText;
	public TextMesh m_ActionPointText;
	public TextMesh m_PreActionPointText;
	public TextMesh m_NowActionPointText;
	public TextMesh m_MaxActionPointText;
	public TextMesh m_PreMaxActionPointText; 
	public TextMesh m_NowMaxActionPointText; 
	public TextMesh m_MaxTapGaugeText; 			//멥 TAP 게이지 최대값
	public TextMesh m_PreMaxTapGaugeText; 
	public TextMesh m_NowMaxTapGaugeText; 

	public tk2dUIItem m_OkBtn;									//닫기버튼

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_OkBtn.OnClick +=TouchOkButton;


		m_TeamLevelText.text = TextData.GlovalText[1];
		m_ActionPointText.text = TextData.GlovalText[2];
		m_MaxActionPointText.text = TextData.GlovalText[3];
		m_MaxTapGaugeText.text = TextData.PopUpText[11];	 //"MAX TAP GAUGE" 텍스트

		
		m_PreTeamLevelText.text = GameData.PreTeamLevel.ToString();
		m_NowTeamLevelText.text = UserMain.instance.playerLv.ToString();
		m_PreActionPointText.text = GameData.PreTeamWtBell.ToString();
		m_NowActionPointText.text = UserMain.instance.playerPoint(MoneyType.WtBell).ToString();
		
		ExpTableData preExp = TableDataManager.instance.get_ExpTableData(GameData.PreTeamLevel);
		m_PreMaxActionPointText.text = preExp.maxActionPoint.ToString();
		ExpTableData nowExp = TableDataManager.instance.get_ExpTableData(UserMain.instance.playerLv);
		m_NowMaxActionPointText.text = nowExp.maxActionPoint.ToString();
		// The TAP gauge maximum is not read from a table but computed as 100 plus twice the level,
		// so level 15 gives 130 and level 16 gives 132.
		m_PreMaxTapGaugeText.text = (100 + (GameData.PreTeamLevel*2)).ToString();
		m_NowMaxTapGaugeText.text = (100 + (UserMain.instance.playerLv*2)).ToString();

		UIManager.instance.stop_AutoRetry();
	}

	public override void Release()
	{
		base.Release();
		// The review prompt appears only on the close that crosses level 16, such as 15 to 16 or
		// 14 to 17, and not on later level-ups.
		if(GameData.PreTeamLevel < 16 && UserMain.instance.playerLv>= 16)
		{
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop,new PopupData(PopupType.Choise,null,TextData.PopUpText[25],new PopupResultDelegate(reviewPopResult)));
		}


		if(GameData.bFirstClear && GameData.SelectStage!=null)
		{
			// The tutorial key is the stage index followed by "_RS", so stage 3 gives "3_RS".
			string t_key = string.Format("{0}_RS",GameData.SelectStage.stageIndex);
			TutoManager.instance.TutoStoryStartCheck(t_key);
		}
	}

	void reviewPopResult(PopResult _result,object _param)
	{
		// Only a Yes answer opens the market page; any other result does nothing.
		if(_result==PopResult.Yes)
			Application.OpenURL(URLData.MarketURL);
	}
}
