/*
 * Shows one guild member row with a unit icon, name, power and level, and an encourage button. The
 * button tells a tap from a scroll drag by watching pointer movement between press and release. A
 * real tap runs Encourage, which checks the guild's used count against the VIP limit. If that
 * check passes, it opens an EncourageWindow whose callback hides the button and calls the delegate
 * given to set_Data.
 */
using UnityEngine;

public class EncourageListItem : MonoBehaviour {
    private GuildUserData m_UserData;
    private Unit_IconObj m_UnitIcon;

    public Transform m_UnitIconTr;
    public TextMesh m_UserName;
    public TextMesh m_PowerNum;
    public TextMesh m_userLv;
    public tk2dUIItem m_EncourageBtn;

    voidDel m_Del;

    bool               bTouch;             // 터치여부
    Vector3            touchStartPos;      // 터치 시작위치

    public GuildUserData userData
    {
        get { return m_UserData; }
    }


    void Start()
    {
        m_EncourageBtn.OnDown += Touch_Down;
        m_EncourageBtn.OnRelease += Touch_Release;
    }

    /// <summary>
    /// 터치 초기화.
    /// </summary>
    private void Touch_Down()
    {
        // Each press re-arms the tap flag and subscribes Touch_Move to tk2d's per-frame input
        // update; Touch_Release unsubscribes it.
        bTouch = true;
        touchStartPos = Input.mousePosition;
        tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
    }

    private void Touch_Move()
    {
        if (bTouch)
        {         
            var posCalc = Mathf.Abs(touchStartPos.y - Input.mousePosition.y);
            // A vertical move of 20 units or more cancels the tap, e.g. start y 300 and current y
            // 275 differ by 25, so the release does nothing.
            if (posCalc >= 20)
            {
                bTouch = false;
            }
        }
    }

    /// <summary>
    /// 터치 떼었을때.
    /// </summary>
    private void Touch_Release()
    {
        tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;
        if (bTouch)
        {
            Encourage();
        }
    }

    public void set_Data(GuildUserData _data, voidDel _del)
    {
        m_UserData = _data;
        m_Del = _del;
        m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero);
        m_UnitIcon.set_UnitData(_data.guildUnitData.unitData);
        m_UserName.text = _data.userNick;
        m_PowerNum.text = _data.guildUnitData.unitData.power.ToString();
        if(m_userLv != null)
            m_userLv.text = _data.userLv.ToString();
    }

    /// <summary>
    /// EncourageWindow calls this back; m_Del is then invoked with no null check, so set_Data must
    /// have supplied it.
    /// </summary>
    public void possible_Encourage(bool _isPossible)
    {
        m_EncourageBtn.gameObject.SetActive(_isPossible);
        m_Del();
    }

    public void Encourage()
    {
        // Allowed only while used encouragements are below the VIP level's worshipCnt, e.g. 2 used
        // of 3 opens the window and 3 of 3 shows the popup.
        if( GuildManager.instance.myGuildData.encourageUseCnt < TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).worshipCnt )
        {
            GameObject _obj = Instantiate(Resources.Load("UI_RH/GuildUI/EncourageWindow")) as GameObject;
            EncourageWindow _encourage = _obj.GetComponent<EncourageWindow>();
            _encourage.Initialize( m_UserData.userID, possible_Encourage);
            // Parenting the window to the current UI base places it in the active screen's
            // hierarchy.
            _obj.transform.parent = UIManager.instance.NowUiBase().transform;
        }
        else
        {
            // 여기서 팝창만 띄우고 끝
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[78]);
        }
     
    }
    public void Release()
    {
        if(m_UnitIcon != null)
        {
            m_UnitIcon.Release();
        }
    }
}
