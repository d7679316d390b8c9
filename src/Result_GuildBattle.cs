/*
 * Shows the guild battle result. BringIn runs its setup only on the first call, guarded by
 * m_bInit. That setup fills the localized labels, the kill and coin counts, and a grid of enemy
 * unit icons marked dead or alive. Confirming releases the icons and ends the battle.
 */
using UnityEngine;
using System.Collections.Generic;

public class Result_GuildBattle : UIBase
{
    public tk2dUIItem m_OkBtn;

    public Transform m_EnemyTeamUnitIconTr;

    public tk2dTextMesh m_KillCountTextImg;
    public TextMesh m_GetDefaultBlackCoinText;
    public TextMesh m_GetLootBlackCoinText;

    public TextMesh[] m_TitleText;
    public TextMesh[] m_InfoText;

    List<Unit_IconObj> m_EnemyUnitIconList = new List<Unit_IconObj>();

    float unitIconGap = 122f;

    public override void BringIn()
    {
        base.BringIn();

        if (m_bInit == false)
        {
            m_OkBtn.OnClick += OkBtnUI;
            m_bInit = true;

            set_Data();
            SoundManager.instance.playFxSound(SoundIndex.Gacha_result);
        }
    }

    void set_Data()
    {
        for (int i = 0; i < m_TitleText.Length; i++)
        {
            // Title labels use text entries 74 onward and info labels 76 onward. These ranges
            // overlap if there are more than two titles.
            m_TitleText[i].text = TextData.GuildUIText[74 + i];
        }

        for (int i = 0; i < m_InfoText.Length; i++)
        {
            m_InfoText[i].text = TextData.GuildUIText[76+i];
        }


        int killCount = BattleManager.instance.m_nGuildBattleKillCount;
        int defaultBlackCoin = GuildManager.instance.getBlackCoin;
        int lootBlackCoin = GuildManager.instance.getGuildPoint;

        m_KillCountTextImg.text = killCount.ToString();
        m_GetDefaultBlackCoinText.text = defaultBlackCoin.ToString();
        m_GetLootBlackCoinText.text = lootBlackCoin.ToString();


        for (int i = 0; i < GuildManager.instance.enemyGuildUnitList.Count; i++)
        {
            Unit_IconObj iconObj = UIManager.instance.MakeUnitIconObj(m_EnemyTeamUnitIconTr, get_IconPos(i));
            iconObj.set_GuildBattleUnitData(GuildManager.instance.enemyGuildUnitList[i].unitData, GuildManager.instance.enemyGuildUnitList[i].bDie);
            m_EnemyUnitIconList.Add(iconObj);
        }
    }

    Vector3 get_IconPos(int _index)
    {
        // Lays icons in rows of 5 spaced 122 apart, going down. For example, index 7 sits at (244,
        // -122).
        return new Vector3((_index % 5) * unitIconGap, (_index / 5) * -unitIconGap, 0);
    }

    void OkBtnUI()
    {
        // Icons are released before the battle state changes.
        Release();

        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
        Main.instance.set_State(MainState.EndGame);
    }

    public override bool Check_BackKeyEvent()
    {
        // The back key does nothing on this screen.
        return false;
    }

    public void Release()
    {
        for (int i = 0; i < m_EnemyUnitIconList.Count; i++)
        {
            m_EnemyUnitIconList[i].Release();
        }

        m_EnemyUnitIconList.Clear();
    }
}
