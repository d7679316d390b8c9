/*
 * Drives one guild member card: nickname, leader badge, rank or normal title, unit icon with
 * attack-type sprite, power number, "no unit" texts and the first-team/support marker with its
 * order number. The card is filled by one of three setters (guild member, enemy in the occupation
 * battle, or a bare name plus unit), and each routes its visibility choices through set_Option and
 * the hide_ helpers, which all write m_Power's active state, so the last helper called decides it.
 * A click either goes to the delegate from set_BtnDel or opens the own-info or member-info window
 * for m_UserData. Release frees the unit icon and the one-shot effect that the setters created.
 */
using UnityEngine;

public delegate void GuildUnitIconObjDel(GuildUnitIconObj _sender);

public class GuildUnitIconObj : MonoBehaviour
{
    public Transform m_NickBackTr;

    public GameObject m_OnlineIcon;

    GuildUserData m_UserData;
    public GuildUserData userData { get { return m_UserData; }}

    int m_nGuildMemberRanking = 0;

    public tk2dSprite m_LeaderIcon;
    public GameObject m_NormalIconTitle;
    public tk2dSprite m_RankIconTitle;
    public tk2dSprite m_UnitTypeIcon;
    public TextReSize m_UserName;

    Unit_IconObj m_UnitIcon;
    public Transform m_UnitIconTr;

    public GameObject m_NoneTextObj;
    public TextLabel m_NoneText;
    
    public TextLabel m_MemberNoneText;
    public TextMesh m_Power;

    public tk2dUIItem m_Collider;

    public GameObject m_FirstIcon;
    public GameObject m_SupportIcon;

    bool m_bFirstTeam;
    public bool bFirstTeam { get { return m_bFirstTeam; } set { m_bFirstTeam = value; } }

    int m_nOrderNum = 0;
    public int orderNum { get { return m_nOrderNum; } }
    public tk2dTextMesh m_OrderNumText;

    GameObject m_Effect;

    /// <summary>
    /// Clicks are wired once here; set_EnemyUnitData later disables the collider so enemy cards
    /// ignore them.
    /// </summary>
    void Start()
    {
        m_Collider.OnClick += Open_UserInfo;
    }

    /// <summary>
    /// The order number is stored before the check, so an active call with _orderNum 0 still hides
    /// both markers and the number; m_bFirstTeam is stored in either branch.
    /// </summary>
    public void set_FirstTeam(bool _bActive, bool _bFirstTeam, int _orderNum)
    {
        m_nOrderNum = _orderNum;

        if (_bActive && orderNum != 0)
        {
            m_FirstIcon.SetActive(_bFirstTeam);
            m_SupportIcon.SetActive(!_bFirstTeam);

            m_OrderNumText.gameObject.SetActive(true);
            m_OrderNumText.text = _orderNum.ToString();
        }
        else
        {
            m_FirstIcon.SetActive(false);
            m_SupportIcon.SetActive(false);
            m_OrderNumText.gameObject.SetActive(false);
        }

        m_bFirstTeam = _bFirstTeam;
    }

    /// <summary>
    /// When set, a click calls only this delegate and skips the info windows in Open_UserInfo.
    /// </summary>
    GuildUnitIconObjDel m_Del;
    public void set_BtnDel(GuildUnitIconObjDel _del)
    {
        m_Del = _del;
    }

    public void set_ActiveOnline(bool _bOnline)
    {
        m_OnlineIcon.SetActive(_bOnline);
    }

    public void set_SmallNick()
    {
        // Shrinks the nickname backing and leader icon to 80% and moves the leader icon to a fixed
        // spot so it stays aligned with the smaller nickname.
        m_NickBackTr.localScale = Vector3.one * 0.8f;
        m_LeaderIcon.transform.localScale = Vector3.one * 0.8f;
        m_LeaderIcon.transform.localPosition = new Vector3(-40f, 48f, -6f);
    }

    #region 점령전
    /// <summary>
    /// Enemy cards never show the leader or rank badge, hide the "no unit" text and cannot be
    /// clicked; set_Option is not called, so the other titles keep their earlier state.
    /// </summary>
    public void set_EnemyUnitData(GuildUserData _userData)
    {
        m_UserData = _userData;
        set_SmallNick();
        m_RankIconTitle.gameObject.SetActive(false);
        m_NoneTextObj.SetActive(false);
        m_Collider.enabled = false;

        if (m_UserData != null)
        {
            // Challengers get their nickname wrapped in a format string from the chat text table.
            if (ColosseumOfBloodManager.instance.IsChallenger(_userData.userID) == true)
                m_UserName.text = string.Format(TextData.ChattingText[11], _userData.userNick);
            else
                m_UserName.text = _userData.userNick;

            m_LeaderIcon.gameObject.SetActive(false);

            // A table id of 0 or below means no unit, so no icon is built and power stays as it
            // was.
            if (m_UserData.guildUnitData.unitData.unitTableID > 0)
            {
                m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, DefineClass.gUIZFrontPos);
                m_UnitIcon.collider.enabled = false;
                m_UnitIcon.set_UnitData(m_UserData.guildUnitData.unitData);
                m_UnitIcon.hide_Level(true);
                m_UnitIcon.hide_Effect();
                TextData.commonStringBuilder.Length = 0;
                TextData.commonStringBuilder.AppendFormat(
                    TextData.JobTypeIcon,
                    (int)m_UserData.guildUnitData.unitData.unitTableData.attackType);
                m_UnitTypeIcon.SetSprite(TextData.commonStringBuilder.ToString());

                m_Power.gameObject.SetActive(true);
                // Enemy cards show the unit's battle point, while member cards show the unit's
                // power.
                m_Power.text = m_UserData.guildUnitData.battlePoint.ToString();
            }
        }
    }
    #endregion

    /// <summary>
    /// _memberRank is zero-based: ranks 0 to 2 swap the normal title for the rank sprite, and the
    /// value is kept for the member info window.
    /// </summary>
    public void set_UnitData(GuildUserData _userData, int _memberRank)
    {
        m_UserData = _userData;
        m_nGuildMemberRanking = _memberRank;

        if (m_UserData != null)
        {
            m_UserName.text = _userData.userNick;
            if (m_UserData.bLeader || m_UserData.bSubLeader)
            {
                m_LeaderIcon.gameObject.SetActive(true);
                m_LeaderIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon,
                    m_UserData.bLeader ? 114 : 118));
            }
            else
                m_LeaderIcon.gameObject.SetActive(false);

            // set_Option below writes m_Power's active state again, so this line does not have the
            // final say.
            m_Power.gameObject.SetActive(m_UserData.guildUnitData.unitData.unitTableID == 0);

            if (m_UserData.guildUnitData.unitData.unitTableID == 0)
            {
                // With no unit, the owner's card shows the "my unit none" text and every other
                // member's card shows the member version; hide_MemberUnitNoneText runs last, so
                // power ends up active only on the owner's card.
                set_Option(false, true, !m_UserData.bMyUnit, m_UserData.bMyUnit);
            }
            else
            {
                // Shows the normal title and type icon and hides both "no unit" texts; set_Option
                // always hides the rank title, so it is re-enabled just after.
                set_Option(false, false, true, true);
                if (m_nGuildMemberRanking < 3)
                {
                    hide_NormalIconTitle(true);
                    // Example: rank 0 gives the sprite "BloodAlliance_Rank_1".
                    hide_RankIconTitle(false, m_nGuildMemberRanking);
                } 

                m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, DefineClass.gUIZFrontPos);
                m_UnitIcon.collider.enabled = false;
                m_UnitIcon.set_UnitData(m_UserData.guildUnitData.unitData);
                m_UnitIcon.hide_Level(true);    
                m_UnitIcon.hide_Effect();
                TextData.commonStringBuilder.Length = 0;
                TextData.commonStringBuilder.AppendFormat(
                    TextData.JobTypeIcon,
                    (int)m_UserData.guildUnitData.unitData.unitTableData.attackType);
                m_UnitTypeIcon.SetSprite(TextData.commonStringBuilder.ToString());         

                m_Power.gameObject.SetActive(true);
                m_Power.text = m_UserData.guildUnitData.unitData.power.ToString();

                // Only the player's own unit gets the outline effect, sized to the icon's world
                // scale so it fits the scaled card.
                if (m_UserData.bMyUnit)
                {
                    m_Effect = EffectManager.instance.addUIOneShotEffect("UI_Ch_Line_6", m_UnitIconTr, new Vector3(0, 0, -2f));
                    ParticleSize pSize = m_Effect.GetComponent<ParticleSize >();
                    pSize.SetSize(m_Effect.transform.lossyScale.x);
                }
            }
        }
        else
        {
            set_Option(true, true, true, true);
            m_LeaderIcon.gameObject.SetActive(false);
            m_Power.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Simple card from a name and a unit. Power is always shown, and is left blank when _unit is
    /// null.
    /// </summary>
    public void set_UnitData(string _name, UnitData _unit)
    {
        m_UserName.text = _name;

        // The type icon is made visible here, but its sprite is not set in this method.
        set_Option(false, false, true, true);

        var bActiveIcon = true;

        // Null and table id 0 both mean no unit, so no unit icon is created.
        if (_unit == null)
            bActiveIcon = false;
        else if (_unit.unitTableID == 0)
            bActiveIcon = false;

        if (bActiveIcon)
        {
            m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, DefineClass.gUIZFrontPos);
            m_UnitIcon.collider.enabled = false;
            m_UnitIcon.set_UnitData(_unit);
            m_UnitIcon.hide_Level(true);
            m_UnitIcon.hide_Effect();
        }

        m_Power.gameObject.SetActive(true);
        m_Power.text = _unit != null ? _unit.power.ToString() : string.Empty;
        m_LeaderIcon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each flag hides its part when true; the rank title is always hidden here and only
    /// set_UnitData shows it again.
    /// </summary>
    void set_Option(
        bool _nTitle,
        bool _type,
        bool _myNone,
        bool _memNone)
    {
        hide_NormalIconTitle(_nTitle);
        hide_RankIconTitle(true, 0);
        hide_UnitTypeIcon(_type);
        hide_MyUnitNoneText(_myNone);
        hide_MemberUnitNoneText(_memNone);
    }

    void hide_NormalIconTitle(bool _bHide)
    {
        m_NormalIconTitle.SetActive(!_bHide);
    }

    void hide_RankIconTitle(bool _bHide, int _rank)
    {
        m_RankIconTitle.gameObject.SetActive(!_bHide);
        if (_bHide == false)
            m_RankIconTitle.SetSprite(string.Format("BloodAlliance_Rank_{0}", _rank + 1));
    }

    void hide_UnitTypeIcon(bool _bHide)
    {
        m_UnitTypeIcon.gameObject.SetActive(!_bHide);
        // While the type icon is visible, the title and nickname shift right by 5 and 9 units to
        // leave room for it.
        m_NormalIconTitle.transform.localPosition = new Vector3(_bHide == false ? 5f : 0, 75f, -8f);
        m_UserName.transform.localPosition = new Vector3(_bHide == false ? 9f : 0, 74f, -9f);
    }

    void hide_MyUnitNoneText(bool _bHide)
    {
        m_NoneTextObj.SetActive(!_bHide);
        if (_bHide == false)
        {
            m_NoneText.text = TextData.UI_Yellow(TextData.GuildUIText[15]);

            // Only the logged-in user's own empty card registers as the guild war setting tutorial
            // button.
            if (m_UserData != null && m_UserData.userID == UserMain.instance.UserID)
                TutoManager.instance.BtnAdd((int)TutoProgress.tp64_GuildWarSetting, m_NoneTextObj.gameObject);
        }
        // Power is visible exactly when the "none" text is hidden.
        m_Power.gameObject.SetActive(_bHide);
    }

    void hide_MemberUnitNoneText(bool _bHide)
    {
        m_MemberNoneText.gameObject.SetActive(!_bHide);
        // The text is filled even when the label is hidden, so it is ready when shown.
        m_MemberNoneText.text = TextData.UI_Yellow(TextData.GuildUIText[15]);
        m_Power.gameObject.SetActive(_bHide);
    }

    void Open_UserInfo()
    {
        if (m_Del != null)
        {
            m_Del(this);
            return;
        }

        if (m_UserData != null)
        {
            if (m_UserData.bMyUnit)
            {
                // The selected member is stored in GameData before the window opens; the ranking
                // is stored only for other members.
                GameData.GuildUserData = m_UserData;
                UIManager.instance.addUIMenu(UI_InfoType.GuildMyInfoWindow, null);
            }
            else
            {
                GameData.GuildUserData = m_UserData;
                GameData.GuildMemberRanking = m_nGuildMemberRanking;

                UIManager.instance.addUIMenu(UI_InfoType.GuildMemberInfoWindow, null);
            }
        }
    }

    /// <summary>
    /// Releases the unit icon and destroys the effect; neither reference is cleared afterwards.
    /// </summary>
    public void Release()
    {
        if (m_UnitIcon != null)
            m_UnitIcon.Release();
        if (m_Effect != null)
            Destroy(m_Effect);
    }
};
