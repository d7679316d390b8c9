/*
 * Pre-battle screen for the 15 mode, showing the player's and the opponent's info with back, party
 * setup and start buttons. The first BringIn wires the buttons and fills both panels from
 * RankBattle15Manager. refreshValue raises a flag so the next BringIn reloads only the player's
 * panel. Start checks the parties before asking the manager to begin.
 */
using UnityEngine;
using System.Linq;
using System;

public class UI_RankBattle15Enter : UIBase
{
    public RankBattle15UIObj m_MyInfo;

    public RankBattle15UIObj m_EnemyInfo;

    public tk2dUIItem m_BackBtn;

    public tk2dUIItem m_PartySetBtn;

    public tk2dUIItem m_StartBtn;

    private bool bChange = false;
    //--------------------------------------------------------------------------------
    public override void BringIn()
    {
        base.BringIn();
        if (m_bInit == false)
        {
            m_bInit = true;

            m_BackBtn.OnClick += OutBtnUI;

            m_StartBtn.OnClick += StartBtnUI;

            m_PartySetBtn.OnClick += PartySetBtnUI;

            m_MyInfo.set_Data(RankBattle15Manager.instance.myRankData);

            m_EnemyInfo.set_Data(RankBattle15Manager.instance.battleEnemyUser);
        }

        // Only the player's panel is refreshed here; the opponent data is set once during first
        // setup.
        if (bChange)
        {
            m_MyInfo.set_Data(RankBattle15Manager.instance.myRankData);

            bChange = false;
        }
    }

    public override void backPopUp()
    {
        base.backPopUp();

        Release();
    }

    void Release()
    {
        m_MyInfo.Release();

        m_EnemyInfo.Release();
        
    }
    void StartBtnUI()
    {
        if (bCheckPossibleBattle() == false)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.RankBattleUIText[15]);
            return;
        }

        RankBattle15Manager.instance.RankBattle15Start();
    }

    /// <summary>
    /// Needs at least three parties, each with one or more units; parties holding 2, 0 and 1 units
    /// fail. The outer loop repeats the same check three times without changing the result.
    /// </summary>
    private bool bCheckPossibleBattle()
    {
        bool bResult = true;

        if (RankBattle15Manager.instance.myRankData.partyDataList.Count < 3)
        {
            bResult = false;
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < RankBattle15Manager.instance.myRankData.partyDataList.Count; j++ )
                {
                    if (RankBattle15Manager.instance.myRankData.partyDataList[j].unitLIst.Count <= 0)
                    {
                        bResult = false;
                    }
                }
            }
        }

        return bResult;
    }

    void OutBtnUI()
    {
        // This screen is released before the previous UI is brought back in.
        UIManager.instance.release_UI();
        UIManager.instance.BringIn_UI();
    }

    void PartySetBtnUI()
    {
        // The screen is dismissed, not released, before the party setup menu opens.
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.RankBattle15_PartySet, null);
    }

    public override void refreshValue()
    {
        base.refreshValue();

        // Only raises the flag; the reload happens on the next BringIn.
        bChange = true;
    }
}
