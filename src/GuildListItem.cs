/*
 * A row in the guild list. It parses one guild's positional server record and shows name, intro,
 * rank icon, power, member count and the join button label. Pressing either button subscribes
 * TouchMoveUpdate to tk2d's input update, which marks the press as a scroll if the touch or mouse
 * moves. Releasing unsubscribes and acts only when no scroll happened. The join button checks the
 * player's level, confirms, sends the join request, and handles the four combinations of the join
 * flag from before the request and from the response. The detail button fetches the guild's info,
 * stores it in GuildManager.enemyGuildData and opens the GuildBattleEnemyInfo menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GuildListItem : MonoBehaviour {


    private int m_nGuildIdx = 0;
    private int m_nGuildRanking = 0;
    private int m_nGuildRankingPoint = 0;
    /// <summary>
    /// The server's join flag is 0 or 1. It picks the button sprite, the confirmation text, and the
    /// branch taken in GuildJoinReceive.
    /// </summary>
    private int m_nNowJoinFlag = 0;
    private string m_sGuildName;
    private string m_sGuildIntro;
    private int m_nGuildUserCnt = 0;
    private int m_nGuildPower = 0;
    private int guildLv = 0;
    private int guildMinUserLv = 0;

    /// <summary>
    /// Keeps the button handlers from being added twice when set_Data runs again on the same item.
    /// </summary>
    private bool m_bInit = false;

    public GuildInfo m_GuildInfo;
    public TextMesh m_GuildUserCnt;             // 멤버 수
    public TextMesh m_GuildPower;               // 총 전투력
    public tk2dUIItem m_DetailInfoBtn;          // 상세 정보 보기
    public tk2dUIItem m_JoinBtn;                // 가입 신청
    public tk2dSprite m_JoinBtnText;            // 가입 신청/가입

    /// <summary>
    /// Set by TouchMoveUpdate during a press; if it is true on release, the press counts as a
    /// scroll and no action runs.
    /// </summary>
    private bool m_bMoveScroll = false;         // 스크롤이 움직였는지

    public int guildIDX { get { return m_nGuildIdx; } }
    public int userCnt { get { return m_nGuildUserCnt; } }
    public int guildPower { get { return m_nGuildPower; } }

    /// <summary>
    /// Fields are read by position, so the order must match the server list. A search result has no
    /// guild level, so with _searchResult true the entry after power is read as the minimum user
    /// level: a normal record uses 10 entries, a search record 9.
    /// </summary>
    public void set_Data(List<object> data,bool _searchResult = false)
    {
        int index = 0;
        m_nGuildIdx = Convert.ToInt32(data[index++]);
        m_nGuildRanking = Convert.ToInt32(data[index++]);
        m_nGuildRankingPoint = Convert.ToInt32(data[index++]);
        m_nNowJoinFlag = Convert.ToInt32(data[index++]);
        m_sGuildName = Convert.ToString(data[index++]);
        m_sGuildIntro = Convert.ToString(data[index++]);
        m_nGuildUserCnt = Convert.ToInt32(data[index++]);
        m_nGuildPower = Convert.ToInt32(data[index++]);
        if (!_searchResult)
        {
            guildLv = Convert.ToInt32(data[index++]);
        }
        guildMinUserLv = Convert.ToInt32(data[index++]);

        if (!m_bInit)
        {
            m_bInit = true;
            m_JoinBtn.OnDownUIItem += CmdBtnDown;
            m_DetailInfoBtn.OnDownUIItem += CmdBtnDown;

            m_JoinBtn.OnReleaseUIItem += CmdBtnUp;
            m_DetailInfoBtn.OnReleaseUIItem += CmdBtnUp;
        }
        set_GuildListItem();
    }

    #region Process
    private void set_GuildListItem()
    {
        m_GuildInfo.set_GuildName(m_sGuildName);
        m_GuildInfo.set_GuildIntro(m_sGuildIntro);
        m_GuildInfo.set_RankIcon(m_nGuildRanking);          // 길드 랭킹 점수
        m_GuildInfo.set_TotalPower(m_nGuildPower);          // 길드 전투력

        // Shows the member count against the DefineClass.MAX_GUILD_USERNUM cap.
        m_GuildUserCnt.text = TextData.FormatText(TextData.StatInfoText[9], m_nGuildUserCnt, DefineClass.MAX_GUILD_USERNUM);
        m_GuildPower.text = m_nGuildPower.ToString();

        // Flag 0 selects button text sprite 123; any other value selects 158.
        m_JoinBtnText.SetSprite(m_nNowJoinFlag == 0 ? TextData.getSpriteName(TextData.ButtonText, 123) : TextData.getSpriteName(TextData.ButtonText, 158));
    }
    #endregion

    #region Click
    void CmdBtnDown(tk2dUIItem _Item)
    {
        // Resets the scroll flag and the shared move timer on each press, so an earlier gesture
        // does not carry over.
        m_bMoveScroll = false;
        UIManager.instance.touchMoveTime = 0;
        tk2dUIManager.Instance.OnInputUpdate += TouchMoveUpdate;       // 인풋 업데이트
    }

    private void CmdBtnUp(tk2dUIItem _Item)
    {
        // 마우스 업 이벤트 삭제
        tk2dUIManager.Instance.OnInputUpdate -= TouchMoveUpdate;

        // Only a press without movement acts; any item other than the join button is treated as
        // the detail button.
        if (!m_bMoveScroll)
        {
            if (_Item == m_JoinBtn)
            {
                JoinBtn();
            }
            else
            {
                GuildDetailInfo();
            }
        }
    }
    /// <summary>
    /// 터치 이동 변화 감지
    /// </summary>
    void TouchMoveUpdate()
    {
        // 이동 시켰는지 체크
        if (!m_bMoveScroll)
        {
            // On touch, a Moved touch counts as a scroll only after its moving time builds past
            // 0.2 s, so a short wobble still taps. Any other phase resets that timer.
            float touchvalue = 0;
            if (Input.touchCount > 0)
            {
                if (Input.touches[0].phase == TouchPhase.Moved)
                {
                    UIManager.instance.touchMoveTime += Time.deltaTime;
                    if (UIManager.instance.touchMoveTime > 0.2f)
                        touchvalue = -Input.touches[0].deltaPosition.y;
                }
                else
                {
                    UIManager.instance.touchMoveTime = 0;
                }
            }
            else
            {
                // Without touches, any mouse Y axis movement counts as a scroll at once.
                touchvalue = -Input.GetAxis(TextData.MouseY);
            }

            // Once set, the flag stays true until the next press resets it.
            if (touchvalue != 0)
            {
                m_bMoveScroll = true;
            }
        }
    }

    void JoinBtn()
    {
        // Below the guild's minimum level, a notice with the required level is shown and nothing
        // is sent.
        if (UserMain.instance.playerLv < guildMinUserLv)
        {
            PopupData _data = new PopupData(PopupType.Notice, string.Empty,
                string.Format(TextData.GuildUIText[123], guildMinUserLv), null);
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, _data);
        }
        else
        {
            // The confirmation text is GuildUIText 85 for flag 0 and 86 otherwise.
            PopupData _data = new PopupData(PopupType.Choise, string.Empty,
                string.Format((m_nNowJoinFlag == 0 ? TextData.GuildUIText[85] : TextData.GuildUIText[86]), m_sGuildName), GuildJoinPopResult);
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, _data);
        }
    }

    void GuildJoinPopResult(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            // Sends the guild index with the player's normal dungeon party power.
            NetManager.instance.SendGuildJoin(m_nGuildIdx, UserMain.instance.get_PartyPower(DungeonType.Normal), GuildJoinReceive);
        }
    }

    void GuildJoinReceive(Dictionary<string, object> data)
    {
        int nNowJoinFlag = JsonDecode.toInt(JsonKey.NowJoinFlg, data);
        // Both flags 0 shows one alert and changes nothing else.
        if (m_nNowJoinFlag == 0 && nNowJoinFlag == 0)
        {
            PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[71],
                TextData.UI_Orange(m_sGuildName)));
        }
        else if (m_nNowJoinFlag == 1 && nNowJoinFlag == 1)
        {
            if (!TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRST_JOIN_GUILD))
            {
                PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[72],
                    TextData.UI_Orange(m_sGuildName)));
            }
            // Stores the joined guild index, then clears the current UI and opens guild main.
            UserMain.instance.GuildIdx = m_nGuildIdx;
            UIManager.instance.release_UI();
            UIManager.instance.addUIMenu(UI_InfoType.GuildMain);
        }
        else if (m_nNowJoinFlag == 0 && nNowJoinFlag == 1)
        {
            // 튜토리얼 중일 땐 팝업창 x
            if (!TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRST_JOIN_GUILD))
            {
                PopUpManager.instance.addAlertPopDialog(string.Format(TextData.PopUpText[93],
                    TextData.UI_Orange(m_sGuildName)));
            }
            // Flag 0 before the request but 1 in the response ends the same way as 1/1, with its
            // own alert text.
            UserMain.instance.GuildIdx = m_nGuildIdx;
            UIManager.instance.release_UI();
            UIManager.instance.addUIMenu(UI_InfoType.GuildMain);
        }
        else if (m_nNowJoinFlag == 1 && nNowJoinFlag == 0)
        {
            // The list showed flag 1 but the response returned 0, so only an alert is shown.
            PopUpManager.instance.addAlertPopDialog(TextData.PopUpText[94]);
        }

        // Runs after every response, whichever branch was taken.
        ThirdPartyManager.instance.sendFirstTimeExperience(33);
    }

    void GuildDetailInfo()
    {
        NetManager.instance.SendGuildDetailInfo(m_nGuildIdx, GuildDetailInfoReceive);
    }

    //길드 상세정보
    void GuildDetailInfoReceive(Dictionary<string, object> _data)
    {
        // Only the first entry of the returned list is used.
        List<object> guildInfo = JsonDecode.toList(JsonKey.MatchBldAlcLst, _data);

        // 배틀 길드 정보
        Dictionary<string, object> _tData = (Dictionary<string, object>)guildInfo[0];
        // The result is stored in GuildManager's enemy guild slot before the GuildBattleEnemyInfo
        // menu is opened.
        GuildManager.instance.enemyGuildData = new GuildData(_tData, false);

        UIManager.instance.addUIMenu(UI_InfoType.GuildBattleEnemyInfo);
    }
    #endregion

}
