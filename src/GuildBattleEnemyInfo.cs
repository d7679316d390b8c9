/*
 * Screen showing the enemy guild before a guild battle. The first BringIn wires the buttons and
 * fills the view from GuildManager's enemy guild data, including up to five member icons centred
 * in a row; later BringIn calls skip this setup. Close releases the icons and returns to the
 * previous UI. Start Battle moves to the battle enter menu when the battle check passes.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildBattleEnemyInfo : UIBase
{

    public GuildInfo m_GuildInfo;

	public TextMesh TxtMemberCountTitle;
    public TextMesh m_DefenseMemberCountText;

    public TextMesh m_FirstTeamTitleText;

    public Transform m_FirstTeamTr;

    public tk2dUIItem m_StartBattleBtn;
    public tk2dUIItem m_CloseBtn;
    private GuildData m_GuildData;

    private List<GuildUnitIconObj> m_GuildUnitIconList = new List<GuildUnitIconObj>();

    public GuildData guildData
    {
        get { return m_GuildData; }
    }

    public override void BringIn()
    {
		base.BringIn();
        // m_bInit keeps repeated BringIn calls from adding duplicate click handlers and a second
        // set of icons.
        if (!m_bInit)
        {
            m_bInit = true;
            m_CloseBtn.OnClick += CloseBtnUI;
            m_StartBattleBtn.OnClick += StartBattleUI;
            set_EnemyGuildData(GuildManager.instance.enemyGuildData);
        }
    }

    private void set_EnemyGuildData(GuildData _guildData)
    {
        m_FirstTeamTitleText.text = TextData.GuildUIText[82];
        m_GuildData = _guildData;
        TxtMemberCountTitle.text = TextData.GuildLvText[21];
        m_DefenseMemberCountText.text = string.Format(TextData.GuildLvText[22], _guildData.battleMemberCount);
        m_GuildInfo.set_Data(_guildData);

        //길드 유저
        int guildIconCount = guildData.guildUserList.Count;

        // Caps the row at five icons even when the guild has more members.
        if (guildIconCount > 5)
            guildIconCount = 5;

        float xPos = 115f;
        // x is half the row width, so icons are centred. With 5 icons x = 4 * 115 / 2 = 230,
        // giving positions 230, 115, 0, -115 and -230 from first to last.
        float x = (guildIconCount - 1) * xPos / 2;

        for (int i = 0; i < guildIconCount; i++)
        {
            GameObject guildUnitIcon = Instantiate(Resources.Load("UI_RH/ListItem/GuildUnitIconObj")) as GameObject;
            GuildUnitIconObj tempGuildUserIcon = guildUnitIcon.GetComponent<GuildUnitIconObj>();
            tempGuildUserIcon.transform.parent = m_FirstTeamTr;
            tempGuildUserIcon.transform.localPosition = new Vector3(x + i * -xPos, 0, -10);
            tempGuildUserIcon.set_EnemyUnitData(guildData.guildUserList[i]);
            m_GuildUnitIconList.Add(tempGuildUserIcon);
        }

        // The start button appears only when the shown guild is marked as an enemy.
        m_StartBattleBtn.gameObject.SetActive(_guildData.bEnemy);
    }

    private void Release()
    {
        // Calls Release on each icon; the list itself is not cleared.
        for (int i = 0; i < m_GuildUnitIconList.Count; i++)
        {
            m_GuildUnitIconList[i].Release();
        }
    }

    private void CloseBtnUI()
    {
        Release();

        // The current UI is released before the previous one is brought back in.
        UIManager.instance.release_UI();
        UIManager.instance.BringIn_UI();
    }

    private void StartBattleUI()
    {
        if ( GuildManager.instance.check_GuildBattle())
        {
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.GuildBattleEnter);
        }
    }

}
