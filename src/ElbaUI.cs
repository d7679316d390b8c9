/*
 * Main tower screen. The first BringIn sends an enter request, and its reply goes through
 * Receive_ElbaUI into ElbaManager. make_Elba then rebuilds one ElbaRoomObj per floor, stacked
 * upward, sizes the walls and camera, and moves the selection marker to the current floor. Later
 * BringIns keep the rooms and only reset their animations. Update drives auto-retry by confirming
 * popups and triggering the current room, and counts down to the reset time once resets run out.
 * ElbaFreePassEffect blocks input in a timed sequence, plays an effect on the current floor, marks
 * it cleared and moves on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElbaUI : UIBase
{
    [SerializeField]
    public SelectElbaImg m_SelectElbaImg;
    [SerializeField]
    public ElbaCamera m_ElbaCamera;

    [SerializeField]
    public tk2dUIItem m_InfoBtn;
    [SerializeField]
    public tk2dUIItem m_StoreBtn;
    [SerializeField]
    public tk2dUIItem m_ResetBtn;

    [SerializeField]
    public TextMesh m_LeftResetText;

    [SerializeField]
    public Transform m_RoomTr;

    // 보드판 타일.
    [SerializeField]
    public tk2dTiledSprite m_LeftWall;
    [SerializeField]
    public tk2dTiledSprite m_RightWall;

    [SerializeField]
    public tk2dSprite m_RoofImg;

    [SerializeField]
    public GameObject m_TopArrow;
    [SerializeField]
    public GameObject m_BottomArrow;

    [SerializeField]
    public GameObject m_BlockUI;
    [SerializeField]
    public GameObject m_BlockCamera;

    private ElbaRoomObj selectElbaRoom;

    /// <summary>
    /// True only while no resets are left; Update then shows the countdown and refills the count
    /// once the reset time passes.
    /// </summary>
    private bool m_bUpdateTime;
    private DateTime m_ResetCountTime;

    /// <summary>
    /// Info window for the current floor; auto-retry also uses it to trigger the current room.
    /// </summary>
    public ElbaRoomInfo m_ElbaRoomUI;

    private const float m_fScale = 1f;
    /// <summary>
    /// Each floor is 317 units tall above a 105-unit base, so floor n sits at 317*(n-1)+105; floor
    /// 3 is at 739.
    /// </summary>
    private const float m_fRoomHei = 317f;
    private const float m_fBottomHei = 105f;

    public ElbaUIFloorGage FloorGage = null;

    /// <summary>
    /// The labels at the two ends of the gauge, filled in Start with floors 1 and 30.
    /// </summary>
    public EasyFontTextMesh[] floortext;

    private List<ElbaRoomObj> m_ElbaRoomList = new List<ElbaRoomObj>();
    public List<ElbaRoomObj> elbaRoomList
    {
        get { return m_ElbaRoomList; }
    }

    private Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

//====================================================================================================
// MonoBehaviour.
//====================================================================================================
    void Start()
    {        
        m_InfoBtn.OnClick += InfoBtnUI;
        m_StoreBtn.OnClick += StoreBtnUI;
        m_ResetBtn.OnClick += ResetBtnUI;

        floortext[0].Text = string.Format(TextData.ElbaText[0], 1);
        floortext[1].Text = string.Format(TextData.ElbaText[0], 30);
    }

    void Update()
    {
        if (GameData.bAutoRetry)
        {
            // Auto-retry waits out network traffic. It confirms a reward or text popup only once
            // the popup's scale has reached one, so a popup that is still animating in is left
            // alone.
            if (NetManager.instance.bConnecting) { return; }

            PopupControl popup = PopUpManager.instance.getLastPopUp();
            if(popup != null)
            {

                if (popup.popupID == PopUpUI.RewardPopUp)
                {
                    if (popup.transform.localScale == Vector3.one)
                    {
                        popup.TouchOkButton();
                    }
                }
                else if(popup.popupID == PopUpUI.ElbaTextPopUp)
                {
                    if (popup.transform.localScale == Vector3.one)
                    {
                        popup.TouchOkButton();
                    }
                }
            }

            // While the block overlay is up, for example during ElbaFreePassEffect, nothing is
            // triggered.
            if (m_BlockUI.gameObject.activeSelf) { return; }


            // Presses the current room only while this screen is the top UI, and stops auto-retry
            // once floor 30 is reached.
            if (UIManager.instance.NowUiBase().uiInfoType == UI_InfoType.ElbaUI)
            {
                m_ElbaRoomUI.ElbaRoomClickDel();
                if (ElbaManager.instance.currentFloor == 30)
                {
                    UIManager.instance.stop_AutoRetry();
                }
            }
        }

        if (m_bUpdateTime)
        {
            // Once the reset time is reached, the reset count is refilled from the VIP table for
            // the player's VIP level and the countdown stops. Until then the label shows the
            // hours, minutes and seconds left.
            if (m_ResetCountTime < TimeManager.instance.Now)
            {
                m_ResetCountTime.AddHours(24d);
                m_bUpdateTime = false;
                ElbaManager.instance.elbaLeftResetCount = TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetElba;
                m_LeftResetText.text = TextData.FormatText(TextData.StageUIText[60], ElbaManager.instance.elbaLeftResetCount);
            }
            else
            {
                timeSpan = m_ResetCountTime - TimeManager.instance.Now;
                m_LeftResetText.text = TextData.FormatText(TextData.StatInfoText[19], timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);
            }
        }
    }
    private TimeSpan timeSpan;

    //====================================================================================================
    // UIBase.
    //====================================================================================================
    public override void backPopUp()
    {
        base.backPopUp();
        // Frees the rooms' unit assets but keeps the room objects, which a later BringIn reuses.
        Release();
    }
    public override void Save_UI()
    {
        base.Save_UI();

        // Queues only the UI type with default values for this screen.
        m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, null, Vector3.zero, null);

        GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
    }
    public override void Load_UI()
    {
        base.Load_UI();
    }
    public override void refreshValue()
    {
        base.refreshValue();
    }

    public override void BringIn()
    {
        base.BringIn();

        UIManager.instance.set_AllUI(TopUIType.GoBell_Gold_RedCo);
        UIManager.instance.hide_BotBtn(true);

        // m_bInit decides whether to fetch: the first showing requests data and builds the floors,
        // and later showings only reset room animations and refresh the info window.
        if (m_bInit == false)
        {
            UIManager.instance.showLoading(true);
            NetManager.instance.Send_ElbaEnter(false, Receive_ElbaUI);
            m_bInit = true;
        }
        else
        {
            for (int i = 0; i < elbaRoomList.Count; ++i)
            {
                elbaRoomList[i].reset_Ani();
            }

            Set_ElbaInfoWindow();
        }

        EventManager.instance.set_SysOpEventDicIcon(Con_Nomal_Idx.ELBA_RSTCNT, dic_evtIconObj, gameObject.transform, new Vector3(228f, -217f, -550f), 1f);
    }

    //====================================================================================================
    // NetWork.
    //====================================================================================================
    private void Receive_ElbaUI(Dictionary<string, object> _data)
    {
        // ElbaManager has to take the reply first, because the reset time, the counts and
        // make_Elba all read from it.
        ElbaManager.instance.Receive_Elba(_data);

        m_ResetCountTime = ElbaManager.instance.elbaResetTime;
        m_LeftResetText.text = TextData.FormatText(TextData.StageUIText[60], ElbaManager.instance.elbaLeftResetCount);

        make_Elba();

        m_bUpdateTime = (ElbaManager.instance.elbaLeftResetCount <= 0);
    }

    //====================================================================================================
    // Logic.
    //====================================================================================================
    private void remove_Elba()
    {
        for (int i = 0; i < elbaRoomList.Count; i++)
        {
            // Each room's assets are released before its object is destroyed.
            elbaRoomList[i].Release();
            Destroy(elbaRoomList[i].gameObject);
        }
        elbaRoomList.Clear();
    }

    private void reset_Elba()
    {
        // Rooms are torn down before the reset request is sent, so the tower stays empty behind
        // the loading screen until the reply rebuilds it.
        remove_Elba();
        UIManager.instance.showLoading(true);
        NetManager.instance.Send_ElbaEnter(true, Receive_ElbaUI);
    }

    private void make_Elba()
    {
        remove_Elba();

        UIManager.instance.loadingCancle();
        UIManager.instance.showLoading(false);

        // If the screen was hidden while the request was pending, no rooms are built and m_bInit
        // is cleared so the next BringIn fetches again.
        if (base.gameObject.activeInHierarchy == false)
        {
            m_bInit = false;
            return;
        }

        UnityEngine.Object roomAsset = Resources.Load("UI_RH/ElbaUI/ElbaRoom");

        int floorCnt = ElbaManager.instance.elbaDataList.Count;

        bool bLowFpsFloor = false;

        for (int i = 0; i < floorCnt; i++)
        {
            GameObject objRoom = Instantiate(roomAsset) as GameObject;
            ElbaRoomObj script = objRoom.GetComponent<ElbaRoomObj>();
            objRoom.transform.parent = m_RoomTr;
            // Height follows list position (i+1) rather than floorNum, so the list order decides
            // which room appears on which floor.
            objRoom.transform.localPosition = get_Pos(i + 1);
            // Passing null as the callback means ElbaBtnUI ignores taps on these rooms.
            script.set_ElbaRoom(ElbaManager.instance.elbaDataList[i].elbaType, ElbaManager.instance.elbaDataList[i], null);

            if (ElbaManager.instance.elbaDataList[i].elbaType == ElbaType.Monster)
            {
                // Only the current floor loads in battle mode, which skips units whose battle hp
                // is at or below zero.
                bool playAni = (ElbaManager.instance.currentFloor == ElbaManager.instance.elbaDataList[i].floorNum);
                script.load_ElbaUnit(playAni);
            }

            elbaRoomList.Add(script);

            // Any stage index of 13 or more sets the flag passed to the camera init.
            if (ElbaManager.instance.elbaDataList[i].elbaStageIndex >= 13)
            {
                bLowFpsFloor = true;
            }
        }

        set_Wall(floorCnt);
        // The camera range is the full tower height; 30 floors give 30*317+105 = 9615.
        m_ElbaCamera.init(floorCnt * m_fRoomHei + m_fBottomHei, m_fScale, bLowFpsFloor);

        set_Floor(ElbaManager.instance.currentFloor, false);

        // Runs after set_Floor because set_Floor reactivates the marker. The marker is hidden when
        // the last listed floor is both current and cleared.
        if (ElbaManager.instance.elbaDataList[ElbaManager.instance.elbaDataList.Count - 1].floorNum == ElbaManager.instance.currentFloor &&
           ElbaManager.instance.elbaDataList[ElbaManager.instance.elbaDataList.Count - 1].bCom)
        {
            m_SelectElbaImg.gameObject.SetActive(false);
        }

        Set_ElbaInfoWindow();
    }

    public void Set_ElbaInfoWindow()
    {
        // Updates the gauge, then fills the info window and the auto-retry count from the room
        // matching the current floor. If no floor matches, only the gauge changes.
        FloorGage.SetFloorGage();
        for (int i = 0; i < ElbaManager.instance.elbaDataList.Count; i++)
        {
            if (ElbaManager.instance.elbaDataList[i].floorNum == ElbaManager.instance.currentFloor)
            {
                m_ElbaRoomUI.Set_ElbaInfo(this, ElbaManager.instance.elbaDataList[i]);
                UIManager.instance.set_AutoRetryCount(ElbaManager.instance.currentFloor);
                break;
            }
        }
    }

    //====================================================================================================
    // Loog.
    //====================================================================================================
    public override void Dismiss()
    {
        base.Dismiss();
    }

    //====================================================================================================
    //
    //====================================================================================================
    private Vector3 get_Pos(int _floorNum)
    {
        return new Vector3(0f, m_fRoomHei * (_floorNum - 1) + m_fBottomHei, 0f);
    }

    private Vector3 get_SelectImgPos(int _floorNum)
    {
        // Same height as get_Pos, with a fixed depth of -599 for the marker; floor 1 gives y =
        // 105.
        return new Vector3(0f, m_fRoomHei * (_floorNum - 1) + m_fBottomHei, -599f);
    }

    private void set_Wall(int _totalFloorNum)
    {
        // The walls span the whole tower height, and the roof sits 107 units above their top.
        float hei = m_fRoomHei * _totalFloorNum + m_fBottomHei;
        m_LeftWall.dimensions = new Vector2(44f, hei);
        m_RightWall.dimensions = new Vector2(44f, hei);
        m_RoofImg.transform.localPosition = new Vector3(2f, hei + 107f, -101f);
    }

    //====================================================================================================
    // BTn
    //====================================================================================================
    private void InfoBtnUI()
    {
        UIManager.instance.addUIMenu(UI_InfoType.ElbaRuleUI, null);
    }

    private void StoreBtnUI()
    {
        // The shop type is set before the shop menu opens, and this screen is dismissed first.
        GameData.SelectedShopType = ShopType.ElbaShop;
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.LobbyShopUI, null);
    }

    private void ResetBtnUI()
    {
        // With no resets left, only a notice shows; otherwise a yes/no choice leads to
        // PopupResultElbaReset.
        if (ElbaManager.instance.elbaLeftResetCount <= 0)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Notice, string.Empty, TextData.ElbaText[9]));
        }
        else
        {
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.ElbaText[8], new PopupResultDelegate(PopupResultElbaReset)));
        }
    }

    private void PopupResultElbaReset(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
            reset_Elba();
        }
    }

    //====================================================================================================
    //
    //====================================================================================================
    private void Release()
    {
        for (int i = 0; i < elbaRoomList.Count; i++)
        {
            elbaRoomList[i].Release();
        }
    }

    //====================================================================================================
    //
    //====================================================================================================
    public IEnumerator ElbaFreePassEffect()
    {
        // The timed sequence runs about 5.1 seconds: block, wait 0.5, play the effect, wait 2.6,
        // kill the units, wait 1.5, mark the room cleared and tell ElbaManager, move to the
        // current floor, wait 0.5, then unblock.
        set_Block(true);

        yield return new WaitForSeconds(0.5f);

        ElbaRoomObj tempRoomObj = null;
        for (int i = 0; i < m_ElbaRoomList.Count; ++i)
        {
            if (m_ElbaRoomList[i].elbaData.floorNum == ElbaManager.instance.currentFloor)
            {
                tempRoomObj = m_ElbaRoomList[i];
                break;
            }
        }
        EffectManager.instance.addUIOneShotEffect("FreePassEffect", tempRoomObj.transform, new Vector3(580f, 0f, -250f));

        yield return new WaitForSeconds(2.6f);

        if (tempRoomObj != null)
        {
            tempRoomObj.set_DieAll();
        }

        yield return new WaitForSeconds(1.5f);

        tempRoomObj.set_Com(true);
        ElbaManager.instance.set_ComFloor(tempRoomObj.elbaData);

        // set_Floor reads currentFloor after ElbaManager has recorded the cleared floor, so the
        // camera and marker follow the updated value.
        set_Floor(ElbaManager.instance.currentFloor, true);

        yield return new WaitForSeconds(0.5f);

        set_Block(false);

        Set_ElbaInfoWindow();
    }

    //====================================================================================================
    // 셋팅 상호작용
    //====================================================================================================
    public void set_Block(bool _bBlock)
    {
        // Shows the blocking overlay and camera and locks camera scrolling together; while the
        // overlay is active, Update's auto-retry also pauses.
        m_BlockUI.SetActive(_bBlock);
        m_BlockCamera.SetActive(_bBlock);
        m_ElbaCamera.set_Lock(_bBlock);
    }

    public void set_Floor(int _floor, bool _bMove)
    {
        m_ElbaCamera.set_Floor(_floor, _bMove);
        m_SelectElbaImg.transform.position = get_SelectImgPos(_floor);
        // Reactivates the marker even if make_Elba had hidden it.
        m_SelectElbaImg.set_Active(true);
    }


    public ElbaRoomObj GetElbaRoomObj(ElbaData _elba)
    {
        // Matches by reference, not by floor number, so only the same ElbaData instance finds its
        // room; returns null when none matches.
        foreach (ElbaRoomObj i in m_ElbaRoomList)
        {
            if (i.elbaData == _elba)
            {
                return i;
            }
        }

        return null;

    }
}
