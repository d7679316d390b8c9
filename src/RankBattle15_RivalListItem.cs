/*
 * Draws one rival row: icon, name, level, rank number, power and points, plus Info and Challenge
 * buttons. Both buttons need the rival's party data. When haveUnitData is false they request it
 * with GetPartyInfo, store the reply on the shared RankBattle15_UserData, and carry on from the
 * callback. The chosen rival is written to RankBattle15Manager.battleEnemyUser before the enemy
 * info or battle entry UI is opened.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankBattle15_RivalListItem : MonoBehaviour
{
	public Transform m_UnitIconTrans ;
	public TextReSize m_userName ;
	public TextMesh m_userLv ;
	public TextMesh m_userPoint ;
	public TextMesh m_userMonFP ;
	public tk2dUIItem m_Btn_Challenge ;
	public tk2dUIItem m_Btn_Info ;
	public TextMesh m_RankNumText ;
	private RankBattle15_UserData m_pData ;
	private User_IconObj m_pUserInfoIcon = null ;

	void Start()
	{
		m_Btn_Challenge.OnClick += click_ChallengeBtn ;
		m_Btn_Info.OnClick += click_InfoBtn ;
	}

	/// <summary>
	/// Frees the icon's loaded asset and drops the reference, so the next set_LoadImg builds a new
	/// icon object.
	/// </summary>
	public void Release() {
		if(m_pUserInfoIcon != null)
		{
			m_pUserInfoIcon.Release_Asset();
		}	
		m_pUserInfoIcon = null;
	}

	public RankBattle15_UserData userData
	{
		get { return m_pData ; }
	}

	public void setRankUserData(RankBattle15_UserData _pData)
	{
		// Passing the same data object again does nothing, so a list refresh can reassign rows
		// without reloading icons.
		if(m_pData != _pData)
		{
			m_pData = _pData;
			set_LoadImg();
			m_userName.text = m_pData.nickName;
			m_userLv.text = m_pData.userLv.ToString() ;
			m_RankNumText.text = m_pData.rkNum.ToString();
			m_userMonFP.text = string.Format(TextData.StatInfoText[12], TextData.RankBattleUIText[7], m_pData.totalPower) ;
			m_userPoint.text = TextData.FormatText(TextData.RankBattleUIText[16], m_pData.point) ;
		}
	}
		
	private void set_LoadImg()
	{
		// The icon object is made once per row and reused later; its previous asset is released
		// before the new icon is set.
		if(m_pUserInfoIcon == null)
		{
			m_pUserInfoIcon = UIManager.instance.MakeUserIconObj(m_UnitIconTrans, Vector3.zero);
		}
		else
		{
			m_pUserInfoIcon.Release_Asset();
		}
		m_pUserInfoIcon.set_UserIcon(m_pData.repMonIdx, m_pData.frmIdx);
	}

	private void click_InfoBtn()
	{
		if(m_pData.haveUnitData)
		{
			open_EnemyInfoUI();
		}
		else
		{
			// The 3 passed here is also used by the challenge path's request.
			NetManager.instance.GetPartyInfo(m_pData.userID, 3, recivePartyInfoData) ;
		}
	}

	private void recivePartyInfoData(Dictionary<string, object> _pData) {
		m_pData.set_BattlePartyData(_pData) ;
		open_EnemyInfoUI() ;
	}

	private void open_EnemyInfoUI()
	{
		RankBattle15Manager.instance.battleEnemyUser = m_pData;
		UIManager.instance.addUIMenu(UI_InfoType.RankBattle15_EnemyInfo, null);
	}

	private void click_ChallengeBtn()
	{
		// The daily count and the cooldown are checked before any network request. Each failing
		// check shows a timed popup and stops.
		if(RankBattle15Manager.instance.todayBattleCnt <= 0)
		{
			PopUpManager.instance.addTimePopDialog(TextData.RankBattleUIText[13]) ;
			return ;
		}
		if(RankBattle15Manager.instance.BattleCoolTime > TimeManager.instance.Now)
		{
			// The message is followed by the remaining time until BattleCoolTime.
			PopUpManager.instance.addTimePopDialog(TextData.RankBattleUIText[14] + TimeManager.instance.getCountDownText(RankBattle15Manager.instance.BattleCoolTime)) ;
			return ;
		}
		if(m_pData.haveUnitData)
		{
			setRankBattleEnter() ;
		}
		else
		{
			NetManager.instance.GetPartyInfo(m_pData.userID, 3, recivePartyData) ;
		}
	}

	private void recivePartyData(Dictionary<string, object> _pData) {
		m_pData.set_BattlePartyData(_pData) ;
		setRankBattleEnter() ;
	}

	private void setRankBattleEnter()
	{
		// The opponent is stored before the current UI is dismissed, the top UI hidden and the
		// entry menu opened.
		RankBattle15Manager.instance.battleEnemyUser = m_pData;
		UIManager.instance.Dismiss_UI();
		UIManager.instance.hide_TopUI(true);
		UIManager.instance.addUIMenu(UI_InfoType.RankBattle15_GameEnter, null);
	}
}
