/*
 * Shows up to seven missions of one type and lets the player claim the first cleared one. The
 * mission type is taken once from MissionManager's popup queue. update_ListItem finds the first
 * Clear mission and gives that index to every list item, and Check_RecvnBtnActive shows the reward
 * button only while such a mission exists. Button and item taps both go through Click_ListItem,
 * and the server reply in reciveMissionReward applies the reward, moves to the next claimable
 * mission, and closes the UI when none is left.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_Challenge7EventRH : UIBase {

    public tk2dSprite TitleTextImg;
    /// <summary>
    /// Cap on shown missions; init writes into m_ChallengeList by index without creating items, so
    /// that list must already hold at least this many entries.
    /// </summary>
    private int m_nMaxListNum = 7;
    public tk2dUIItem m_BackBtn;
    public GameObject BottomBox;

    public tk2dUIItem m_RewardBtn;
    public TextLabel BottomText;
    /// <summary>
    /// Set once from the popup queue; it chooses the title sprite and which mission list every
    /// method reads.
    /// </summary>
    private MissionType msntype;
    public ParticleSystem GetRewardPaticle;

    /// <summary>
    /// Pre-assigned list items, indexed by mission position both when filling and when applying a
    /// reward.
    /// </summary>
    public List<Challenge7ListItemRH> m_ChallengeList = new List<Challenge7ListItemRH>();

    public override void BringIn()
    {
        base.BringIn();

        if (!m_bInit)
        {
            m_bInit = true;
            // The dequeue sits inside the first-time branch, so each instance consumes one queued
            // popup type however often it is brought in.
            msntype = MissionManager.instance.EventPopupType.Dequeue();
            TitleTextImg.SetSprite(msntype == MissionType.Challenge7 ? "ImageText_49" : "ImageText_335");
            BottomText.text = TextData.EventUIText[18];
            m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
            m_RewardBtn.OnClick += Click_RewardBtn;
            init();
        }
    }

    public override void backPopUp()
    {
        base.backPopUp();
        Release();
    }

    private void Release()
    {
        for (int i = 0; i < m_ChallengeList.Count; i++)
        {
            m_ChallengeList[i].Release();
        }
    }

    private void init()
    {
        List<MissionData> _missionList = MissionManager.instance.get_MissionList(msntype);

        Challenge7ListItemRH Item = null;
        Object obj = Resources.Load("UI_RH/EventUI/Challenge7ListItem");


        for (int i = 0; i < _missionList.Count; i++)
        {
            // Missions past the seventh are logged and dropped rather than shown.
            if (i >= m_nMaxListNum)
            {
                Debug.LogError("Over List");
                break;
            }

            // The third argument marks the last slot: for i = 6, 7 - 1 == 6 is true.
            m_ChallengeList[i].set_ListItem(_missionList[i], i, (m_nMaxListNum - 1 == i), Click_ListItem);
        }

        update_ListItem();

        Check_RecvnBtnActive();
    }

    /// <summary>
    /// Index of the first mission in Clear state, or -1 when none. Only this mission can be
    /// claimed, and the reward reply acts on it.
    /// </summary>
    int m_nRewardIndex = -1;
    void update_ListItem()
    {
        List<MissionData> _missionList = MissionManager.instance.get_MissionList(msntype);

        m_nRewardIndex = -1;
        for (int i = 0; i < _missionList.Count; i++)
        {
            // Only the first Clear mission counts, so rewards are claimed in list order; with
            // Clear at positions 2 and 4 the index is 2.
            if (_missionList[i].sta == MissionSta.Clear)
            {
                m_nRewardIndex = i;
                break;
            }
        }

        for (int i = 0; i < m_ChallengeList.Count; i++)
        {
            m_ChallengeList[i].update_MissionState(m_nRewardIndex);
        }
    }

    void Check_RecvnBtnActive()
    {
        bool bCheck = false;
        List<MissionData> _missionList = MissionManager.instance.get_MissionList(msntype);

        for (int i = 0; i < _missionList.Count; i++)
        {
            if (_missionList[i].sta == MissionSta.Clear)
            {
                bCheck = true;
                // The tutorial story check runs only when the waiting mission is the first
                // Challenge7 mission.
                if (msntype == MissionType.Challenge7 && i == 0)
                {
                    TutoManager.instance.TutoStoryStartCheck("Challenge7_PopOpen");
                }
                break;
            }
        }

        m_RewardBtn.gameObject.SetActive(bCheck);
    }

    void Click_RewardBtn()
    {
        List<MissionData> _missionList = MissionManager.instance.get_MissionList(msntype);

        for (int i = 0; i < _missionList.Count; i++)
        {
            if (_missionList[i].sta == MissionSta.Clear)
            {
                Click_ListItem(i);
                break;
            }
        }
    }

    void Click_ListItem(int _index)
    {
        // Taps on any item other than the current reward index send nothing.
        if (m_nRewardIndex == _index)
        {
            NetManager.instance.GetMissionReward(m_ChallengeList[_index].missionData.idx, reciveMissionReward, null);
        }
    }

    void reciveMissionReward(Dictionary<string, object> _pData)
    {
        if(m_nRewardIndex == 0)
        {
            ThirdPartyManager.instance.sendFirstTimeExperience(AppsFlyerEvent.Tutorial_Step_8);
        }

        SoundManager.instance.playFxSound(SoundIndex.Menu_buy);
        // Marking the mission Complete before update_ListItem lets the next Clear mission become
        // the reward index.
        m_ChallengeList[m_nRewardIndex].missionData.sta = MissionSta.Complete;

        MissionManager.instance.updateChallengeDay();

        MoneyType getRewardType = (MoneyType)JsonDecode.toInt(JsonKey.ItTp, _pData);
        int getData = JsonDecode.toInt(JsonKey.ItIdx, _pData);
        int getNum = JsonDecode.toInt(JsonKey.ItNum, _pData);
        // Read before updateSeverPoint changes the held count; for example, a server value of 10
        // against 4 already held gives 6 for the popup.
        long duplNum = getNum - UserMain.instance.get_ItemCount(getRewardType, getData);

        bool bUpdate = UserMain.instance.updateSeverPoint(getRewardType, getData, getNum);

        GetItemData getitem = new GetItemData(getRewardType, getData, duplNum, -1);
        UIManager.instance.make_GetItemPopup(getitem);

        int getExp = JsonDecode.toInt(JsonKey.UserExp, _pData);
        int getLv = JsonDecode.toInt(JsonKey.UserLv, _pData);

        int getWBell = JsonDecode.toInt(JsonKey.WtBell, _pData);
        // The bell total from before the reward is saved in GameData before the server value
        // replaces it.
        GameData.PreTeamWtBell = (int)UserMain.instance.playerPoint(MoneyType.WtBell);
        UserMain.instance.updateSeverPoint(MoneyType.WtBell, getWBell);

        UserMain.instance.updatePlayerLvExp(getLv, getExp);

        UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);

        if (bUpdate)
            UserMain.instance.check_ActiveActionAllUnit();

        // Invoke calls by method name, so PostCheckAlertPopup must keep that name; the dialog
        // follows 1.8 seconds after the first mission's reward.
        if (m_nRewardIndex == 0)
            Invoke("PostCheckAlertPopup", 1.8f);

        // After this call, m_nRewardIndex refers to the next claimable mission, or is -1.
        update_ListItem();

        if (m_nRewardIndex >= 0)
            GetRewardPaticle.transform.position = m_ChallengeList[m_nRewardIndex - 1].m_ItemTr.position + new Vector3(0, 0, -100);
        else
            GetRewardPaticle.transform.localPosition = new Vector3(0, 0, -100);

        GetRewardPaticle.Play(true);

        Check_RecvnBtnActive();

        Debug.Log("m_nRewardIndex : " + m_nRewardIndex);
        // When nothing is left to claim, the UI and all popups are closed.
        if (m_nRewardIndex == -1)
        {
            UIManager.instance.release_UI();
            UIManager.instance.set_ActiveBackImg(false);
            PopUpManager.instance.releaseAllPopUp();
        }
    }

    public void PostCheckAlertPopup()
    {
        PopUpManager.instance.addTimePopDialog(TextData.PopUpText[43]);
    }
}
