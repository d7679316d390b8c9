/*
 * Detail panel for one ranked challenger, read from
 * ColosseumOfBloodManager.instance.RankUiUserData when the panel first opens. The first BringIn
 * hooks up the buttons, sets the title labels and fills in the profile, the user icon and up to
 * seven unit icons. The alchemy button opens a ChallengerAlchemyInfo popup fed from the same data.
 * Closing releases the icons before UIManager removes the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChallengerEnemyInfo : UIBase {

	public Transform m_UnitIconTrans;

	public TextMesh m_userName;
	public TextMesh m_userLv;
	public TextMesh m_guildTitle;
	public TextMesh m_userRankTitle;
	public TextMesh m_userMonFPTitle;
	public TextMesh m_guildName;
	public TextMesh m_userRank;
	public TextMesh m_userMonFP;
	public TextMesh m_TeamTitleText;

	public tk2dUIScrollableArea UnitListScroll;

	public Transform m_FirstTeamTr;

	public tk2dUIItem m_CloseBtn;
	
	[Header("[Alchemy Btn]")]
	public tk2dUIItem BtnAlchemyInfo;
	

	private User_IconObj m_pUserInfoIcon; // 플레이어 아이콘
	private ChallengerData challengerUserData; // 여기서 쓰는 유저 정보
	
	private List<Unit_IconObj>	m_UnitIconList		= new List<Unit_IconObj>();

	/// <summary>
	/// Shared placement vector; only x changes per icon, so every unit icon sits at y 0, z -10.
	/// </summary>
	private	Vector3		listPos	= new Vector3( 0f, 0f, -10f );

	public override void BringIn()
	{
		base.BringIn();

		// m_bInit keeps later BringIn calls from subscribing the handlers twice or building a
		// second set of icons.
		if( !m_bInit )
		{
			m_bInit = true;

			m_CloseBtn.OnClick += CloseBtnUI;

			BtnAlchemyInfo.OnClick += OnClick_AlchemyInfo;

			// 타이틀 텍스트
			m_TeamTitleText.text = TextData.TitleText[53];
			m_guildTitle.text = TextData.ChattingText[5];
			m_userRankTitle.text = TextData.RankBattleUIText[3];
			m_userMonFPTitle.text = TextData.RankBattleUIText[7];
			
			set_UserData( ColosseumOfBloodManager.instance.RankUiUserData );
		}
	}
	
	
	private void set_UserData( ChallengerData _userData )
	{
		challengerUserData = _userData;

		m_userLv.text = challengerUserData.userLv.ToString();
		m_userName.text = challengerUserData.userNickname;
		// An empty or null guild name shows fallback text instead.
		m_guildName.text = string.IsNullOrEmpty( challengerUserData.guildName ) == true ? TextData.GlovalText[47] : challengerUserData.guildName;
		m_userRank.text = challengerUserData.leagueRank.ToString();
		m_userMonFP.text = challengerUserData.monPower.ToString();
		
		set_LoadImg();

		// 유닛 리스트 만들기 7개까지만
		int _nSize = challengerUserData.unitList.Count;
		if( _nSize > 7 )
		{
			_nSize = 7;
		}

		// Icons start at x 41 and step 115, so the seventh sits at 41 + 6*115 = 731; seven icons
		// give a content length of 7*115 + 14 = 819.
		float _Gap = 115f;
		float _StartX = 41f;
		for( int i=0; i<_nSize; ++i )
		{
			make_UnitIcon( challengerUserData.unitList[i], _StartX + ( i * _Gap ) );
		}
		
		UnitListScroll.ContentLength = _nSize * _Gap + 14f;
	}
	private void make_UnitIcon( UnitData _data, float xPos )
	{
		listPos.x = xPos;
		Unit_IconObj unitIconObj = UIManager.instance.MakeUnitIconObj( m_FirstTeamTr, listPos ); 						
		unitIconObj.set_UnitData( _data );		
		m_UnitIconList.Add( unitIconObj );					
	}

	private void set_LoadImg()
	{
		// The user icon is created once and then reused, with only its images set again.
		if( null == m_pUserInfoIcon )
		{
			m_pUserInfoIcon = UIManager.instance.MakeUserIconObj( m_UnitIconTrans, Vector3.zero );
		}
		
		m_pUserInfoIcon.set_UserIcon( challengerUserData.repMonIdx, challengerUserData.userBorderIdx );
	}
	
	/// <summary>
	/// This assumes set_UserData has already created the user icon.
	/// </summary>
	private void Release()
	{
		m_pUserInfoIcon.Release_Asset();
		m_pUserInfoIcon = null;

		for( int i=0; i<m_UnitIconList.Count; ++i )
		{
			m_UnitIconList[i].Release();			
		}
	}

	private void CloseBtnUI()
	{
		Release();
		UIManager.instance.release_UI();
	}

	private void OnClick_AlchemyInfo()
	{
		GameObject obj = Instantiate(Resources.Load("UI_RH/CounterAttackUI/ChallengerAlchemyInfo")) as GameObject;
		obj.transform.parent = this.transform;
		obj.transform.localPosition = new Vector3( 0f, 0f, -1100f );

		ChallengerAlchemyInfo script = obj.GetComponent<ChallengerAlchemyInfo>();

		// This reads the same RankUiUserData as the panel, so the popup shows the challenger
		// currently on display.
		List<UnitData> unitList = ColosseumOfBloodManager.instance.RankUiUserData.unitList;
		Dictionary<int, List<AlchemyData>> alchemyData = ColosseumOfBloodManager.instance.RankUiUserData.EquipAlcyemyDic;

		script.SetData( unitList, alchemyData );
	}
}
