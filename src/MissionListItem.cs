/*
 * Shows one mission row in a list: label, progress text, reward icon, optional reward experience,
 * completion mark and a command button. set_Mission fills the row from live MissionData and stores
 * both the data and the click delegate, which TouchCmdBtn later acts on. set_spMission fills the
 * same widgets from table data alone and stores neither. Both fill paths reuse a single reward
 * icon through makeItemIcon.
 */
using UnityEngine;

public class MissionListItem : MonoBehaviour
{
    public Transform ItemIconTrans;
    public TextLabel missionLabel;
    public TextMesh missionProcessText;
    public tk2dSlicedSprite missionBack;

    public tk2dUIItem btn_command;
    public tk2dSprite btn_sprite;

    public GameObject completeObj;

    // 보상 경험치
    public TextMesh rewardExpTitle;
    public GameObject rewardExpObj;
    public TextMesh rewardExpText;

    MissionData m_pData;
    Item_IconObj m_pRewardItemIcon;

    listItemClickDel m_comDel;

    public MissionData missionData
    {
        get { return m_pData; }
    }

	// Use this for initialization
	void Start ()
    {      
	    // The command button reacts on press (OnDown), not on click.
	    if(btn_command != null)
            btn_command.OnDown += TouchCmdBtn;
        if(rewardExpTitle != null)
            rewardExpTitle.text = TextData.StageUIText[22];
	}

    public void Release()
    {
        if (m_pRewardItemIcon != null)
            m_pRewardItemIcon.Release();
    }

    /// <summary>
    /// Returns the same field as missionData.
    /// </summary>
    public MissionData data
    {
        get { return m_pData; }
    }

    /// <summary>
    /// Creates the reward icon under ItemIconTrans on first use. Later calls run Release on the
    /// existing icon and keep that object, so repeated fills reuse one icon instead of creating
    /// more.
    /// </summary>
    void makeItemIcon()
    {
        if (m_pRewardItemIcon == null)
        {
            m_pRewardItemIcon = UIManager.instance.MakeItemIconObj(ItemIconTrans, Vector3.zero);
        }
        else
        {
            m_pRewardItemIcon.Release();
        }
    }

    public void set_spMission(MissionTableData _pData, MissionSta _sta, int nGlCount)
    {
        makeItemIcon();

        m_pRewardItemIcon.set_IconData(_pData.moneyType, _pData.rewardIdx);
        m_pRewardItemIcon.set_HaveNum(_pData.rewardNum);
        m_pRewardItemIcon.ShowRewardImg(true);

        missionLabel.text = _pData.missionText;

        missionProcessText.gameObject.SetActive(_pData.uiShow);
        // The first format argument is the count capped at the goal: with nGlCount 7 and GlCount 5
        // the text receives 5 and 5.
        if (_pData.uiShow)
            missionProcessText.text = string.Format(TextData.StatInfoText[11], (nGlCount > _pData.GlCount) ? _pData.GlCount : nGlCount, _pData.GlCount);

        // Here the mark follows MissionSta.Complete, while set_Mission uses MissionSta.Clear.
        completeObj.SetActive(_sta == MissionSta.Complete);
    }

    GameObject m_CompleteEffect;

    public void set_Mission(MissionData _pData, listItemClickDel comEventDel, bool _isTotalMission)
    {
        m_pData = _pData;
        m_comDel = comEventDel;
        makeItemIcon();

        m_pRewardItemIcon.set_IconData(m_pData.table.moneyType, m_pData.table.rewardIdx);
        int haveNum = m_pData.table.rewardNum;
        // For this DailyEvent code, the quantity shown is the VIP table's maxClrTk for the user's
        // VIP level instead of the table's rewardNum.
        if (_pData.table.type == MissionType.DailyEvent
            && _pData.table.code == 772) // 전사의 탑 버프상자
        {
            haveNum = TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).maxClrTk;
        }
        m_pRewardItemIcon.set_HaveNum(haveNum);
        m_pRewardItemIcon.ShowRewardImg(true);

        rewardExpObj.SetActive(m_pData.table.getExp > 0);
        if(m_pData.table.getExp > 0)
        {
            rewardExpText.text = string.Format(TextData.StatInfoText[6], m_pData.table.getExp);
        }
        
        missionLabel.text = _pData.table.missionText;

        missionProcessText.gameObject.SetActive(m_pData.table.uiShow);
        if(m_pData.table.uiShow)
            missionProcessText.text = string.Format(TextData.StatInfoText[11],
                                                    (m_pData.Count > m_pData.table.GlCount) ? m_pData.table.GlCount : m_pData.Count ,
                                                    m_pData.table.GlCount);

        completeObj.SetActive(m_pData.sta == MissionSta.Clear);
        // The button shows when the mission is Clear, or when its type sorts at or below
        // WeeklyEvent in the enum. These are exactly the two cases TouchCmdBtn handles.
        btn_sprite.SetSprite(TextData.getSpriteName(TextData.ButtonText, m_pData.sta == MissionSta.Clear ? 50 : 96));
        bool SetBtnActive = (m_pData.sta == MissionSta.Clear || m_pData.table.type <= MissionType.WeeklyEvent);
        btn_command.gameObject.SetActive(SetBtnActive);

        // The previous effect is destroyed first so refilling a reused row does not stack line
        // effects.
        if (m_CompleteEffect != null)
            Destroy(m_CompleteEffect);

        if (m_pData.sta == MissionSta.Clear )
        {
            m_CompleteEffect = EffectManager.instance.addUIOneShotEffect("UI_Line_1", transform, new Vector3(242, 0, -10));
        }
    }


    /// <summary>
    /// A Clear mission passes this row to the delegate stored by set_Mission. Otherwise, types up
    /// to WeeklyEvent open that mission's UI by code, and all other cases do nothing.
    /// </summary>
    void TouchCmdBtn()
    {
        if (m_pData.sta == MissionSta.Clear)
        {
            if (m_comDel != null)
                m_comDel.Invoke(this);
        }
        else if(m_pData.table.type <= MissionType.WeeklyEvent)
        {
            MissionManager.instance.moveTermMissionUI(m_pData.table.code);
        }

    }
}
