/*
 * Shows one level-reward row for a linked player and lets the user claim it. set_TableData fills
 * the reward amount and guide text from a reward table row. set_BroData then compares that row's
 * level against the player's StartBroLv, RewardBroLv and UserLv to pick a RewardState, and
 * set_State applies the matching button look. set_TableData must run first, because get_State
 * reads m_TableData. A click only sends a request in the Enable state, and only when no earlier
 * level is still unclaimed. The response updates the SvBell total, marks the row claimed and
 * raises RewardBroLv.
 */
using UnityEngine;
using System.Collections.Generic;

public class BroGetRewardListItem : MonoBehaviour {

    public enum RewardState
    {
        Disable, Enable, GetReward, NotReward,
    }
    /// <summary>
    /// Stays Disable until set_BroData or the public set_State assigns a real state.
    /// </summary>
    private RewardState m_State = RewardState.Disable;

    public BroRewardTableData m_TableData;
    public BroData m_BroData;

    public tk2dTextMesh m_RewardCnt;
    public TextLabel m_GuideText;

    public tk2dUIItem m_GetRewardBtn;
    public tk2dSlicedSprite m_GetRewardBtnSprite;
    public tk2dSprite m_GetRewardText;

    public GameObject m_GetRewardMark;


    void Start()
    {
        // The handler is attached for every state, so GetReward checks m_State itself rather than
        // relying only on the button's enabled flag.
        m_GetRewardBtn.OnClick += GetReward;
    }

    public void set_BroData(ref BroData _broData)
    {
        m_BroData = _broData;

        // get_State dereferences m_TableData, so this throws unless set_TableData was called
        // earlier.
        m_State = get_State();
        set_State();
    }
    public void set_TableData(BroRewardTableData _tableData)
    {
        m_TableData = _tableData;

        m_RewardCnt.text = m_TableData.reward.ToString();
        m_GuideText.text = string.Format(TextData.BroUIText[16], m_TableData.level);
    }

    /// <summary>
    /// The checks run in order, so an earlier match wins. Example with StartBroLv 5, RewardBroLv 10
    /// and UserLv 15: level 5 is Disable, level 8 is GetReward (already claimed), level 20 is
    /// NotReward (not reached yet), and level 12 is Enable (claimable).
    /// </summary>
    private RewardState get_State()
    {
        if (m_TableData.level <= m_BroData.StartBroLv)
        {
            return RewardState.Disable;
        }
        else if (m_TableData.level <= m_BroData.RewardBroLv)
        {
            return RewardState.GetReward;
        }
        else if (m_TableData.level > m_BroData.UserLv)
        {
            return RewardState.NotReward;
        }
        else
        {
            return RewardState.Enable;
        }
    }
    public void set_State(RewardState _state)
    {
        m_State = _state;
        set_State();
    }
    private void set_State()
    {
        // Every case sets m_GetRewardBtn.enabled explicitly, and only Enable turns it on.
        switch (m_State)
        {
            case RewardState.Disable:
                {
                    m_GetRewardBtn.gameObject.SetActive(true);
                    m_GetRewardBtnSprite.SetSprite(TextData.CommonButton_Disable);
                    m_GetRewardText.gameObject.SetActive(true);
                    m_GetRewardText.SetSprite(TextData.getSpriteName(TextData.ButtonText, 126));
                    m_GetRewardMark.SetActive(false);

                    m_GetRewardBtn.enabled = false;
                }
                break;
            case RewardState.GetReward:
                {
                    m_GetRewardBtn.gameObject.SetActive(true);
                    m_GetRewardBtnSprite.SetSprite(TextData.CommonButton_nOff);
                    m_GetRewardText.gameObject.SetActive(false);
                    m_GetRewardMark.SetActive(true);

                    m_GetRewardBtn.enabled = false;
                }
                break;
            case RewardState.NotReward:
                {
                    // NotReward hides the whole button and leaves the button sprite and text
                    // sprite as they were.
                    m_GetRewardBtn.gameObject.SetActive(false);;
                    m_GetRewardMark.SetActive(false);

                    m_GetRewardBtn.enabled = false;
                }
                break;
            case RewardState.Enable:
                {
                    m_GetRewardBtn.gameObject.SetActive(true);
                    m_GetRewardBtnSprite.SetSprite(TextData.CommonButton_nOn);
                    m_GetRewardText.gameObject.SetActive(true);
                    m_GetRewardText.SetSprite(TextData.getSpriteName(TextData.ButtonText, 50));
                    m_GetRewardMark.SetActive(false);

                    m_GetRewardBtn.enabled = true;
                }
                break;
        }

    }
    private void GetReward()
    {
        if (m_State == RewardState.Enable)
        {
            // Claims must go in level order; if a lower level is still pending, the user only gets
            // a timed notice.
            if (check_PreReward())
            {
                NetManager.instance.SendGetBroReward(m_BroData.ConnectionIdx, m_TableData.level, GetRewardReceive);
            }
            else
            {
                PopUpManager.instance.addTimePopDialog(TextData.PopUpText[36]);
            }
        }
    }

    /// <summary>
    /// Scans every reward row for a level above StartBroLv, below this row's level and above
    /// RewardBroLv, which is an earlier level not yet claimed. Example with StartBroLv 0,
    /// RewardBroLv 10 and rows 10, 20, 30: claiming 30 finds 20 and returns false, while claiming
    /// 20 finds nothing in between and returns true.
    /// </summary>
    private bool check_PreReward()
    {
        var pair = TableDataManager.instance.Dic_BroRewardTableData.GetEnumerator();
        bool bReceive = true;
        while (pair.MoveNext())
        {
            int lv = pair.Current.Value.level;
            if (m_BroData.StartBroLv < lv && lv < m_TableData.level && lv > m_BroData.RewardBroLv)
            {
                bReceive = false;
                break;
            }
        }
        return bReceive;
    }

    private void GetRewardReceive(Dictionary<string, object> data)
    {
        //사운드
        SoundManager.instance.playFxSound(SoundIndex.Star_result);
        //재화
        long limitSvBell = JsonDecode.toLong(JsonKey.SvBell, data);
        // The gain is the server's new total minus the local total, taken before the local value
        // is overwritten. Example: local 100 and server 150 gives 50.
        long addPoint = limitSvBell - UserMain.instance.playerPoint(MoneyType.SvBell);
        UserMain.instance.updateSeverPoint(MoneyType.SvBell, limitSvBell);
        //로컬
        m_State = RewardState.GetReward;
        set_State();
        // Raising RewardBroLv makes later check_PreReward calls on other rows treat this level as
        // claimed.
        m_BroData.RewardBroLv = m_TableData.level;
        //알림창
        PopUpManager.instance.addAlertPopDialog(string.Format(TextData.BroUIText[17], addPoint));
        // Redraws the current UI so the updated currency is shown.
        UIManager.instance.NowUiBase().refreshValue();
    }
}
