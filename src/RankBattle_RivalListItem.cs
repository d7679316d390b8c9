/*
 * Displays one rival row and starts a ranked battle against that rival. The lobby screen passes in
 * the rival's data and calls Release when it closes. The challenge button checks the daily entry
 * count and the cooldown first. It then fetches the rival's party only if none is stored yet, and
 * afterwards hands the rival to RankBattleManager and opens the entry screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankBattle_RivalListItem : MonoBehaviour
{
    public Transform m_UnitIconTrans;
    public TextReSize m_userName;
    public TextMesh m_userLv;
    public TextMesh m_userTier;
    public TextMesh m_userMonFP;
    public tk2dUIItem m_Btn_Challenge;

    private RankUserData m_pData;
    private User_IconObj m_pUserInfoIcon;

    private void Start()
    {
        m_Btn_Challenge.OnClick += click_ChallengeBtn;
    }

    public void Release()
    {
        if (m_pUserInfoIcon != null)
            m_pUserInfoIcon.Release_Asset();
        m_pUserInfoIcon = null;
    }


    public RankUserData userData
    {
        get { return m_pData; }
    }
    /// <summary>
    /// Redraws only when a different reference is passed. Re-assigning the same object after a
    /// lobby refresh skips reloading the icon.
    /// </summary>
    public void setRankUserData(RankUserData _pData)
    {
        if(m_pData != _pData)
        {
            m_pData = _pData;
            set_LoadImg();         
            m_userName.text = m_pData.NkNm;
            m_userLv.text = m_pData.UserLv.ToString();
            m_userTier.text = string.Format(TextData.StatInfoText[12], JsonKey.Rank, m_pData.RkNum);
            m_userMonFP.text = string.Format(TextData.StatInfoText[12],TextData.RankBattleUIText[7], m_pData.MonFP);
        }
    }
    // 프로필 유저 이미지
    private void set_LoadImg()
    {
        if (m_pUserInfoIcon == null)
        {
            m_pUserInfoIcon = UIManager.instance.MakeUserIconObj(m_UnitIconTrans, Vector3.zero);
        }
        else
        {
            m_pUserInfoIcon.Release_Asset();
        }
        m_pUserInfoIcon.set_UserIcon(m_pData.RepMonIdx, m_pData.FrmIdx);
    }
	//Challenge
    public void click_ChallengeBtn()
    {
        
        // Checks run in order: no entries left, then an active cooldown with its countdown shown.
        // Only when both pass does the battle flow continue.
        if (RankBattleManager.instance.todayBattleCnt <= 0)
        {
            PopUpManager.instance.addTimePopDialog(TextData.RankBattleUIText[13]);
        }
        else if (RankBattleManager.instance.BattleCoolTime > TimeManager.instance.Now)
        {
            PopUpManager.instance.addTimePopDialog(TextData.RankBattleUIText[14] + TimeManager.instance.getCountDownText(RankBattleManager.instance.BattleCoolTime));
        }
        else
        {
            // Party data is requested only when the rival has none stored. recivePartyData stores
            // it on the shared object before entering.
            if (m_pData.haveUnitData)
            {   
                setRankBattleEnter();
            }
            else
            {   
				NetManager.instance.GetPartyInfo(m_pData.UserID, 0, recivePartyData);
            }
        }
    }

    private void recivePartyData(Dictionary<string,object> _pData)
    {        
        m_pData.setUnitData(_pData);
        setRankBattleEnter();
    }

    private void setRankBattleEnter()
    {
        // The chosen rival is stored in the manager before this UI is dismissed and the entry
        // screen opens.
        RankBattleManager.instance.battleEnemyUser = m_pData;
        UIManager.instance.Dismiss_UI();
        UIManager.instance.hide_TopUI(true);
        UIManager.instance.addUIMenu(UI_InfoType.RankBattle_GameEnter); //Rank_BattleConfirm_Popup
    }  
}
