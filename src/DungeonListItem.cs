/*
 * Builds one dungeon list entry that shows whether its world is open by a week/hour schedule, a
 * countdown, the day's entry count, and a level-select button. set_DungeonData supplies the table
 * row and calls checkDungeon, which sets the open state through set_Active. OnUpdate does nothing
 * until then. Each OnUpdate call after that works out the next close or open time once and re-runs
 * checkDungeon when the current time reaches it. A click opens the level-select window only while
 * m_bIsOpen is true.
 */
using UnityEngine;

public class DungeonListItem : MonoBehaviour {
    private DungeonType m_Type;
    private int m_nWorld;

    private bool m_bIsOpen;

    public tk2dSprite m_TextImg;

    public tk2dSprite m_BackImg;

    public tk2dSprite ImgTxtOpen;

    public tk2dUIItem m_EnterBtn;
    public TextMesh m_EnterInfoText;
    public GameObject CloseImgObj;
    public TextReSize TxtOpenCount;

    /// <summary>
    /// DateTime.MinValue marks the time as not yet worked out, so OnUpdate works it out on its next
    /// call.
    /// </summary>
    private System.DateTime openTime = System.DateTime.MinValue;
    private System.DateTime closeTime = System.DateTime.MinValue;
    private WorldTableData m_pWorldData;

    public DungeonType type
    {
        get { return m_Type; }
    }
    public int worldIDX
    {
        get { return m_nWorld; }
    }
    public bool isOpen
    {
        get { return m_bIsOpen; }
    }
	void Awake ()
    {
        // The optional objects stay hidden until set_Active decides which of them to show.
        if (TxtOpenCount != null)
            TxtOpenCount.gameObject.SetActive(false);

        if (CloseImgObj != null )
            CloseImgObj.SetActive(false);
        
        if(ImgTxtOpen != null)
            ImgTxtOpen.gameObject.SetActive(false);
    }


    void Start()
    {
        m_EnterBtn.OnClick += pop_SelectLevelWindow;
        // Clears the info text until the first OnUpdate writes a countdown.
        set_DungeonInfo(string.Empty);
    }
    public void OnUpdate()
    {
        if(m_pWorldData != null)
        {
            if(m_bIsOpen)
            {
                // The first call only caches the close time; later calls compare it with the
                // current time.
                if(closeTime == System.DateTime.MinValue)
                    closeTime = TimeManager.instance.checkDayWeekHourCloseTime(m_pWorldData.weekValue, m_pWorldData.hourValue);
                else if (TimeManager.instance.Now >= closeTime)
                {
                    checkDungeon();
                }
                set_DungeonInfo( TimeManager.instance.getCountDownText(closeTime));
                
            }
            else
            {
                if (openTime == System.DateTime.MinValue)
                    openTime = TimeManager.instance.checkDayWeekHourOpenTime(m_pWorldData.weekValue, m_pWorldData.hourValue);
                else if (TimeManager.instance.Now >= openTime)
                {
                    checkDungeon();
                }
                set_DungeonInfo(TimeManager.instance.getCountDownText(openTime));
            }
        }
    }

    void checkDungeon()
    {
        // Resetting both cached times makes the next OnUpdate recompute whichever boundary now
        // applies.
        openTime = System.DateTime.MinValue;
        closeTime = System.DateTime.MinValue;
        bool isOpen = TimeManager.instance.checkDayWeekHourBit(m_pWorldData.weekValue, m_pWorldData.hourValue);
        
        SysOpConEvtData evtData = null;
        // Only Equip and Daily dungeons have an all-open event check; any other type opens by the
        // schedule alone.
        switch (m_Type)
        {
            case DungeonType.Equip:
                evtData = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.EQPDGN_ALLOPEN);
                break;
            case DungeonType.Daily:
                evtData = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.WKDGN_ALLOPEN);
                break;
        }

        // An all-open event keeps the entry open even when the schedule bit is off.
        set_Active(isOpen || evtData != null);
    }

    public void set_DungeonData(WorldTableData _pData, DungeonType _type, int _world)
    {
        m_pWorldData = _pData;
        m_Type = _type;
        m_nWorld = _world;
        checkDungeon();
    }

    private void set_DungeonInfo(string _infoStr)
    {
        if (m_EnterInfoText == null)
            return;

        m_EnterInfoText.text = _infoStr;
    }

    private void set_Active(bool _isActive)
    {
        m_bIsOpen = _isActive;
        // The text and background sprites share one tint: white when open,
        // DefineClass.DisableColor when closed.
        m_TextImg.color = _isActive ? Color.white : DefineClass.DisableColor;
        m_BackImg.color = _isActive ? Color.white : DefineClass.DisableColor;

        if (ImgTxtOpen != null)
        {
            // 열림 텍스트 켜짐
            ImgTxtOpen.gameObject.SetActive(true);

            ImgTxtOpen.SetSprite(_isActive ? "ImageText_73" : "ImageText_313");
        }

        // 도전 가능 횟수 딸려있는 오브젝트 켜고 끔.
        if (TxtOpenCount != null)
            TxtOpenCount.gameObject.SetActive(_isActive ? true : false);

        // 도전가능 횟수 갱신
        reset_EnterCount();

        // close 이미지 끄고 킴
        if( CloseImgObj != null )
            CloseImgObj.SetActive(_isActive ? false:true);

    }

    /// <summary>
    /// 도전가능 횟수 갱신
    /// </summary>
    public void reset_EnterCount()
    {
        if (TxtOpenCount != null)
        {
            // The count is looked up from the first stage of the world, e.g. world 2 gives 2 * 8 +
            // 1 = 17.
            int worldindex = m_nWorld * 8 + 1;
            // 1번 스테이지 기준으로 확인함.
            StageData stageData = new StageData(m_Type, worldindex, 0);

            // 현재하루도전 한 횟수 호출
            int count = UserMain.instance.get_DungeonEnterCount(stageData.worldIndex);

            TxtOpenCount.text = string.Format(TextData.ElbaText[1], count);
        }
    }

    /// <summary>
    /// 입장레벨 선택 화면(UI_InfoType.Dungeon_SelectLevel) 호출
    /// </summary>
    void pop_SelectLevelWindow()
    {
        // The selected type and world go into static GameData before the menu is opened, so the
        // level-select window can read them.
        if (m_bIsOpen)
        {
            GameData.SelectedDungeonType = m_Type;
            GameData.SelectedDungeonDetailType = m_nWorld;

            UIManager.instance.addUIMenu(UI_InfoType.Dungeon_SelectLevel, null);
        }
        else if(m_Type == DungeonType.Equip)
        {
            PopUpManager.instance.addAlertPopDialog(TableDataManager.instance.get_WorldTableData(m_Type, m_nWorld * 8 + 1).worldInfo);

        }
    }
}
