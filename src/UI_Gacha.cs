/*
 * Runs the draw screen. Gold and GoBell buttons (one or ten draws) each set a money type, count
 * and price, then send a draw request through NetManager. The response handler stores the returned
 * balances, times and rewards in UserMain and builds hidden result icons in m_GachaList. After a
 * book animation, Update reveals one icon per frame through chained EZAnimation callbacks.
 * EndAnimation counts finished reveals and, after the last one, shows the OK and redraw buttons.
 * Update also rewrites the free-draw countdowns and ticket labels every frame, and coroutines poll
 * the event end times every half second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class UI_Gacha : UIBase
{
    /// <summary>
    /// Grid layout for result icons, used by get_Position: five columns 120 apart starting at x =
    /// -240, and rows 150 apart going down.
    /// </summary>
    const float START_X = -240f;
    const float TERM_X = 120.0f;
    const float START_Y = 0f;
    const float TERM_Y = 150.0f;

    /// <summary>
    /// Last known end time of the four-star gauge event. EndAnimation compares it with the current
    /// server value to detect that a draw has just started a new event period.
    /// </summary>
    private DateTime m_PreMonEv4Time;
    [HeaderAttribute("[Gacha Data]")]
    //뽑기 게이지
    public tk2dUIProgressBar m_MileageBar;
    public TextMesh m_MileageText;
    /// <summary>
    /// Parent transform for the touch effect spawned by CreateBonusUnifEff when the bonus icon is
    /// revealed.
    /// </summary>
    public Transform BonusUnitEffTr;

    //가차 연출시 숨겨진 객체
    public GameObject m_HideObj;

    //가차 타입(돈)
    MoneyType m_GachaType;

    //가차 횟수
    int m_GachaCount;

    //가차 나올 조건 (돈에 따라 다름)
    int m_CheckPoint;

    [HeaderAttribute("[Gold Gacha]")]
    //골드로 한번 가챠
    public TextLabel TxtGoldGachaTitle_1;
    /// <summary>
    /// Update rewrites this every frame with one of three texts: the no-ticket text, the free label
    /// with a ticket count, or a countdown to the next free gold draw.
    /// </summary>
    public TextMesh m_GoldGachaTime_1;
    public tk2dUIItem m_GoldGacha_1;
    public TextReSize m_NeedGold_1;

    //골드로 열번 가챠
    public TextLabel TxtGoldGachaTitle_10;
    public TextMesh m_GoldGachaTime_10;
    public tk2dUIItem m_GoldGacha_10;
    public TextReSize m_NeedGold_10;
    /// <summary>
    /// Shown by setGold10 whenever the ten-draw gold price is displayed, and hidden when the
    /// ten-draw is paid with tickets.
    /// </summary>
    public GameObject m_goldSaleMark;

    //골드 프리 유무
    bool m_FreeGoldGacha = false;

    [HeaderAttribute("[Premium Data]")]
    public tk2dUIItem m_PremiumBtn;
    public TextLabel TxtPremiumCoolTime;
    public GameObject m_PremiumTextObj;
    public TextLabel TxtPremiumTitle;
    public TextMesh TxtPremiumPrice;
    //주황색 '가챠'버튼이 이동하는 위치 정보
    public Transform NoExistCoolTimePremiumMoveOjb;
    /// <summary>
    /// Turned on in BringIn only when EventManager returns data for the SELDRAWCNT normal
    /// condition.
    /// </summary>
    public GameObject PrmEventObj;

    [HeaderAttribute("[Dia Gacha]")]
    //다이아 한번 가챠
    public TextLabel TxtDiaGachaTitle_1;
    /// <summary>
    /// Single GoBell draw status text, rewritten every frame in Update with the ticket count or the
    /// countdown to the next free draw.
    /// </summary>
    public TextMesh m_DiaGachaTime_1;
    public tk2dUIItem m_DiaGacha_1;
    public TextReSize m_NeedDiamond_1;

    //다이아 열번 가챠
    public TextLabel TxtDiaGachaTitle_10;
    public TextMesh m_DiaGachaTime_10;
    public tk2dUIItem m_DiaGacha_10;
    public TextReSize m_NeedDiamond_10;

    //다이아 프리 유무
    bool m_FreeDiaGacha = false;

    //용병뽑기 할인 아이콘
    public GameObject m_GoBellDrawSaleIcon;

    [HeaderAttribute("[Gacha Product Info]")]
    public tk2dUIItem BtnGachaProductBtn;
    public TextLabel TxtGachaProductInfoTitle;

    [HeaderAttribute("[Etc]")]
    //스타티 애니시 이미지 배경 확률표시
    public GameObject m_Mask;

    //가챠 후 나오는 버튼
    public tk2dUIItem m_ReGachaBtn;
    public tk2dSprite m_ReGachaText;
    public TextReSize m_ReGachaPrice;
    public tk2dSprite m_ReGachaIcon;
    public tk2dSprite m_ReGachaSaleMark;
    public tk2dUIItem m_OKBtn;

    [HeaderAttribute("[Double Up Event]")]
    public GameObject DoubleEventObj;
    /// <summary>
    /// Remaining-time text for the double event, refreshed every 0.5 s by updateDoubleEventTime
    /// until doubleEventEtime passes.
    /// </summary>
    public TextMesh TxtDoubleEventTime;

    [HeaderAttribute("[Stone Double Up Event]")]
    public GameObject StoneDoubleUpObj;
    public TextLabel TxtStoneDoubleEventTime;

    [HeaderAttribute("[4Star Guardian]")]
    public GameObject m_MonEv4Obj;
    public TextMesh m_MonEv4TimeText;
    /// <summary>
    /// Tracks whether the four-star countdown is shown. set_ActiveMonEv4Obj starts the countdown
    /// coroutine only when this flips from false to true, so repeated calls with true do not start
    /// extra coroutines.
    /// </summary>
    bool m_bMonEv4Active = false;
    TimeSpan m_MonEv4TimeSpan;

    public GameObject m_FirstGobellObj;

    /// <summary>
    /// A default DateTime is the minimum value, so any event missing from the server list counts as
    /// already over and its object is hidden.
    /// </summary>
    DateTime doubleEventEtime = new DateTime();
    DateTime stoneDoubleEventEtime = new DateTime();
    /// <summary>
    /// Icon for the extra reward that comes in the log after the normal results. make_GachaItemIcon
    /// stores it here instead of in m_GachaList. Update reveals it when the mileage count reaches
    /// the maximum.
    /// </summary>
    Item_IconObj m_GachaBonusUnit;
    /// <summary>
    /// Set when the bonus icon is scheduled. EndAnimation then expects one more finished reveal
    /// than m_GachaList.Count before it shows the result buttons.
    /// </summary>
    bool m_bBonusGacha = false;

    //가차 결과 리스트 
    List<Item_IconObj> m_GachaList = new List<Item_IconObj>();
    public Transform m_GachaListTr;
    /// <summary>
    /// Parallel to m_GachaList: entry i is the GameObject of m_GachaList[i]. Both lists are filled
    /// together in make_GachaItemIcon and cleared together in OKBtnEvent.
    /// </summary>
    List<GameObject> m_GachaObjList = new List<GameObject>();

    /// <summary>
    /// Cached GameObject of m_GachaBonusUnit, animated by the bonus branch of Update.
    /// </summary>
    GameObject m_GachaBonusUnitObj;

    /// <summary>
    /// Clip names indexed by the integer value of GachaAniState. The order must match the first six
    /// enum members. None is only the initial state and has no clip.
    /// </summary>
    string[] aniName = { "Action", "Idle", "Book_open_R", "Book_open_L", "Book_idle_R", "Book_idle_L" };
    enum GachaAniState
    {
        Start,
        IDLE,
        GoldOpen,
        DiaOpen,
        GoldOpenIDLE,
        DiaOpenIDLE,
        None
    }

    GachaAniState m_AniState = GachaAniState.None;
    GachaAniState aniState { get { return m_AniState; } }
    /// <summary>
    /// Sets the state, picks Once for the opening clips and Loop for the idle clips, then
    /// cross-fades to the clip. Update watches the Once states and moves each one to its matching
    /// idle state when the clip stops playing.
    /// </summary>
    void set_AniState(GachaAniState _state)
    {
        m_AniState = _state;

        switch(aniState)
        {
            case GachaAniState.Start:
            case GachaAniState.GoldOpen:
            case GachaAniState.DiaOpen:
                m_GachaAni.wrapMode = WrapMode.Once;
                break;
            case GachaAniState.IDLE:
            case GachaAniState.GoldOpenIDLE:
            case GachaAniState.DiaOpenIDLE:
                m_GachaAni.wrapMode = WrapMode.Loop;
                break;
        }
        m_GachaAni.CrossFade(aniName[(int)aniState]);
    }

    /// <summary>
    /// TitlePosFront pushes the title forward to z -800 during GoBell draws. set_GachaUI puts it
    /// back at TitlePosNormal.
    /// </summary>
    Vector3 TitlePosNormal = new Vector3(177, 180, -5f);
    Vector3 TitlePosFront = new Vector3(177, 180, -800);
    /// <summary>
    /// Title whose depth is switched between TitlePosNormal and TitlePosFront.
    /// </summary>
    public GameObject m_TitleObject;

    //스타트 버튼을 누르면 나오는 이펙트 위치
    Vector3 BookEffectPos = new Vector3(0, -280, -200f);

    //뽑기 게이지 계산
    int m_nMileage = 0;

    //뽑기 게이지 애니메이션 유무
    bool GaugeUpdate = false;

    /// <summary>
    /// Book animation driven only through set_AniState. Update polls isPlaying on it to leave the
    /// one-shot states.
    /// </summary>
    public Animation m_GachaAni;

    //뽑기 애니메이션 update문 시작
    bool UpdateAnimation = false;

    //뽑기 애니메이션 배열인덱스
    int idx = 0;
    //뽑기 애니메이션 종료 결과값 
    int EndCheckCnt = 0;

    /// <summary>
    /// Reused scratch vector for get_Position. Its z stays -1000. Vector3 is a struct, so callers
    /// receive a copy.
    /// </summary>
    Vector3 listIconPos = new Vector3(0, 0, -1000f);

    //딜레이 값
    float delay = 1.8f;

    /// <summary>
    /// Displayed gauge count. GageBarStartAnimation raises it once per revealed icon, and
    /// GetUnitPopEndDel resets it when it reaches GACHA_MAXGAGECOUNT. It moves separately from
    /// m_nMileage, which decides when the bonus icon appears.
    /// </summary>
    int CurrentGauge = 0;
    /// <summary>
    /// Interpolation factor for the gauge lerp. It grows by deltaTime each frame, so after about
    /// one second it reaches 1 and the bar lands exactly on the target.
    /// </summary>
    float RunTime = 0f;

    DateTime GoldTime;

    string ticketString;

    /// <summary>
    /// Free flag of the last button draw. ReulstPopupGacha and ResultReGachPopup read it after the
    /// confirmation popup closes.
    /// </summary>
    bool freeGacha = false;

    /// <summary>
    /// Set when a revealed icon is a unit. EndAnimation uses it to open the unit popup once, and
    /// the popup's close callback resumes the reveals.
    /// </summary>
    bool GetUnit = false;

    /// <summary>
    /// Reset for each draw response so that the notice for units with three or more evolutions
    /// fires at most once per draw.
    /// </summary>
    bool bNoticeFlg = false;

    /// <summary>
    /// Returns the local position of a result slot. An index of -1 gives the bonus slot at (-390,
    /// -85). Otherwise the column is idx % 5 and the row is idx / 5. Example: idx 7 gives column 2,
    /// row 1, so x = -240 + 240 = 0, and y = -150 when the two-row flag is set, else 0.
    /// </summary>
    Vector3 get_Position(int _idx, bool _bGoldMulti = false)
    {
        if (_idx == -1)
        {
            listIconPos.x = -390f;
            listIconPos.y = -85;
        }
        else
        {
            int wid = _idx % 5;
            int hei = _idx / 5;

            listIconPos.x = START_X + TERM_X * wid;
            // Without the flag, every icon stays on row y = 0. Update passes true only when there
            // are exactly ten results, which gives two rows of five.
            listIconPos.y = _bGoldMulti ? -TERM_Y * hei : 0;
        }
        return listIconPos;
    }

    /// <summary>
    /// Hooks all button handlers once. The four draw buttons share Gacha, which tells them apart by
    /// the clicked item. Also asks the server for the double-event list, which is handled by
    /// DoubleEventResult.
    /// </summary>
    void Start()
    {
        m_GoldGacha_1.OnClickUIItem += Gacha;
        m_GoldGacha_10.OnClickUIItem += Gacha;
        m_DiaGacha_1.OnClickUIItem += Gacha;
        m_DiaGacha_10.OnClickUIItem += Gacha;

        m_ReGachaBtn.OnClick += ReGacha;
        m_PremiumBtn.OnClick += PrmDrawItemPopOpen;

        m_OKBtn.OnClick += OkTouchEvent;

        BtnGachaProductBtn.OnClick += OnClick_GachaProductInfo;
        TxtGachaProductInfoTitle.text = TextData.NewGachaUIText[17];

        // Registers the single GoBell button and the OK button as tutorial targets for the draw
        // and result steps.
        TutoManager.instance.BtnAdd((int)C_TUTOSTEP.GACHA, m_DiaGacha_1.gameObject);
        TutoManager.instance.BtnAdd((int)C_TUTOSTEP.GACHAOK, m_OKBtn.gameObject);

        m_GachaAni.gameObject.SetActive(true);

        NetManager.instance.SendDrawItemDoubleEventLst(DoubleEventResult);
    }

    /// <summary>
    /// Shows or hides the four-star countdown. The countdown coroutine and the first text update
    /// start only on a false-to-true change. The object's y position depends on whether the
    /// double-event banner is visible, so the two do not overlap.
    /// </summary>
    public void set_ActiveMonEv4Obj(bool _bActive)
    {
        m_MonEv4Obj.SetActive(_bActive);

        if (!m_bMonEv4Active && _bActive)
        {
            StartCoroutine(update_MonEv4Time());
            set_MonEv4TimeText();
        }
        m_bMonEv4Active = _bActive;

        // Reads DoubleEventObj at call time, so the position follows whatever DoubleEventResult
        // last set.
        if (DoubleEventObj.activeSelf)
        {
            m_MonEv4Obj.transform.localPosition = new Vector3(-551f, -55f, -600f);
        }
        else
        {
            m_MonEv4Obj.transform.localPosition = new Vector3(-551f, 14f, -600f);
        }
    }

    /// <summary>
    /// Refreshes the four-star text every 0.5 s. When the end time passes, it hides the object,
    /// which also clears m_bMonEv4Active, and then exits.
    /// </summary>
    IEnumerator update_MonEv4Time()
    {
        while (true)
        {
            if (TimeManager.instance.Now > UserMain.instance.MonEv4GageTm)
            {
                set_ActiveMonEv4Obj(false);
                break;
            }
            set_MonEv4TimeText();
            yield return new WaitForSeconds(0.5f);
        }
    }

    void set_MonEv4TimeText()
    {
        // Only the Minutes and Seconds parts are shown. A remaining span of 1:05:30 is written
        // with 5 and 30, and the hour is dropped.
        m_MonEv4TimeSpan = UserMain.instance.MonEv4GageTm - TimeManager.instance.Now;
        m_MonEv4TimeText.text = TextData.FormatText(TextData.StatInfoText[12],
                                                    m_MonEv4TimeSpan.Minutes.ToString(TextData.TimeNumFormat),
                                                    m_MonEv4TimeSpan.Seconds.ToString(TextData.TimeNumFormat));
    }

    /// <summary>
    /// Each event entry is a list [first id, second id, end time string]. Only two fixed id pairs
    /// are read, one for the stone double event and one for the double event. Each found end time
    /// decides whether its banner is shown and its countdown coroutine started.
    /// </summary>
    void DoubleEventResult(Dictionary<string, object> _data)
    {
        List<object> eventLst = JsonDecode.toList(JsonKey.EventLst, _data);

        // Cleared before parsing, so an event missing from this response is treated as ended.
        doubleEventEtime = new DateTime();
        stoneDoubleEventEtime = new DateTime();

        for (int i = 0; i < eventLst.Count; ++i)
        {
            List<object> eventOne = (List<object>)eventLst[i];

            if (Convert.ToInt32(eventOne[0]) == 2
                && Convert.ToInt32(eventOne[1]) == 28)
            {
                stoneDoubleEventEtime = TimeManager.instance.ParseExact(Convert.ToString(eventOne[2]));
            }
            else if (Convert.ToInt32(eventOne[0]) == 3
                     && Convert.ToInt32(eventOne[1]) == 27)
            {
                doubleEventEtime = TimeManager.instance.ParseExact(Convert.ToString(eventOne[2]));
            }
        }

        if (TimeManager.instance.Now > doubleEventEtime)
        {
            SetEnableDoubleEvent(false);
        }
        else
        {
            SetEnableDoubleEvent(true);
            StartCoroutine(updateDoubleEventTime());
        }

        if (TimeManager.instance.Now > stoneDoubleEventEtime)
        {
            SetEnableStoneDoubleEvent(false);
        }
        else
        {
            SetEnableStoneDoubleEvent(true);
            StartCoroutine(updateStoneDoubleEventTime());
        }
    }

    IEnumerator updateDoubleEventTime()
    {
        while (true)
        {
            if (TimeManager.instance.Now > doubleEventEtime)
            {
                SetEnableDoubleEvent(false);
                break;
            }

            SetDoubleEventTimeText();
            yield return new WaitForSeconds(0.5f);
        }
    }
    void SetEnableDoubleEvent(bool _show)
    {
        DoubleEventObj.SetActive(_show);
    }
    void SetDoubleEventTimeText()
    {
        // The remaining time comes from TimeManager.TimeLeftString and is combined with the
        // total-hour unit label through the StatInfoText[0] format.
        TxtDoubleEventTime.text = string.Format(TextData.StatInfoText[0], TimeManager.instance.TimeLeftString(doubleEventEtime), TextData.TimeText[(int)TIME_FORMAT_INDEX.TOTALHOUR]);
    }

    IEnumerator updateStoneDoubleEventTime()
    {
        while (true)
        {
            if (TimeManager.instance.Now > stoneDoubleEventEtime)
            {
                SetEnableStoneDoubleEvent(false);
                break;
            }

            SetStoneDoubleEventTimeText();
            yield return new WaitForSeconds(0.5f);
        }
    }
    void SetEnableStoneDoubleEvent(bool _show)
    {
        StoneDoubleUpObj.SetActive(_show);
    }
    void SetStoneDoubleEventTimeText()
    {
        string Time = string.Format(TextData.StatInfoText[0], TimeManager.instance.TimeLeftString(stoneDoubleEventEtime), TextData.TimeText[(int)TIME_FORMAT_INDEX.TOTALHOUR]);
        TxtStoneDoubleEventTime.text = string.Format("{0}", Time);
    }

    /// <summary>
    /// While the reveal is running (Run state), the back key is consumed and nothing happens. When
    /// results are on screen (mask and OK button both visible), it acts like pressing OK and is
    /// consumed. Otherwise it returns true and leaves the key to the default handling.
    /// </summary>
    public override bool Check_BackKeyEvent()
    {
        if (uiAniState == UIAniState.Run)
        {
            return false;
        }
        else if (m_Mask.activeSelf && m_OKBtn.gameObject.activeSelf)
        {
            OkTouchEvent();
            return false;
        }
        return true;
    }

    /// <summary>
    /// The first time in, it builds the whole UI and shows the four-star countdown if its end time
    /// is still ahead. On later entries it restarts the countdown if it was active, and replays the
    /// opening book clip. Each time, it shows the premium event marker if the event data exists.
    /// </summary>
    public override void BringIn()
    {
        UIManager.instance.hide_BotBtn(true);

        base.BringIn();

        UIManager.instance.set_AllUI();

        if (!m_bInit)
        {
            m_bInit = true;
            set_GachaUI();

            if(TimeManager.instance.Now < UserMain.instance.MonEv4GageTm)
            {
                // Recording the current end time here keeps EndAnimation from treating an event
                // that was already running as newly started.
                m_PreMonEv4Time = UserMain.instance.MonEv4GageTm;
                set_ActiveMonEv4Obj(true);
            }
            else
            {
                set_ActiveMonEv4Obj(false);
            }
        }
        else
        {
            if (m_bMonEv4Active)
            {
                // Clearing the flag first makes set_ActiveMonEv4Obj see a false-to-true change, so
                // the countdown coroutine is started again.
                m_bMonEv4Active = false;
                set_ActiveMonEv4Obj(true);
            }
            else
            {
                set_ActiveMonEv4Obj(false);
            }
            set_AniState(GachaAniState.Start);
        }

        if (EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SELDRAWCNT) == null)
        {
            PrmEventObj.SetActive(false);
        }
        else
        {
            PrmEventObj.SetActive(true);
        }
    }

    public override void backPopUp()
    {
        base.backPopUp();
    }

    /// <summary>
    /// Runs five jobs each frame: moves finished one-shot clips to idle, lerps the gauge bar,
    /// schedules the bonus reveal, schedules the next normal reveal, and rewrites the gold, GoBell
    /// and premium draw labels from the current balances and times.
    /// </summary>
    void Update()
    {
        switch(aniState)
        {
            case GachaAniState.Start:
                if(!m_GachaAni.isPlaying)
                {
                    set_AniState(GachaAniState.IDLE);
                }
                break;
            case GachaAniState.DiaOpen:
                if (!m_GachaAni.isPlaying)
                {
                    set_AniState(GachaAniState.DiaOpenIDLE);
                }
                break;
            case GachaAniState.GoldOpen:
                if(!m_GachaAni.isPlaying)
                {
                    set_AniState(GachaAniState.GoldOpenIDLE);
                }
                break;
        }

        // Lerps from the bar's current value toward CurrentGauge / GACHA_MAXGAGECOUNT. The update
        // stops only once RunTime reaches 1 and the value equals the target exactly. Gold draws do
        // not move the bar.
        if (GaugeUpdate && m_GachaType == MoneyType.GoBell)
        {
            RunTime += (Time.deltaTime) / 1f;
            m_MileageBar.Value = Mathf.Lerp(m_MileageBar.Value, ((float)CurrentGauge / (float)DefineClass.GACHA_MAXGAGECOUNT), RunTime);

            if (m_MileageBar.Value == ((float)CurrentGauge / (float)DefineClass.GACHA_MAXGAGECOUNT))
            {
                GaugeUpdate = false;
            }
        }

        // m_nMileage counts GoBell reveals on top of the saved gauge. When it reaches the maximum,
        // the bonus icon is scheduled once and the count resets to 0, so this branch cannot fire
        // again in the same pass. A unit bonus also pauses reveals until its popup closes.
        if (UpdateAnimation && m_nMileage == DefineClass.GACHA_MAXGAGECOUNT && m_GachaType == MoneyType.GoBell)
        {
            if (m_GachaBonusUnit.isUnit)
            {
                UpdateAnimation = false;
                GetUnit = true;
            }

            // Adds a full second to the shared stagger, so the bonus starts well after the icons
            // already scheduled and the icons that follow are pushed back too.
            delay++;
            m_GachaBonusUnitObj.SetActive(true);
            AnimateScale.Do(m_GachaBonusUnitObj, EZAnimation.ANIM_MODE.FromTo, new Vector3(0f, 0f, 1f), new Vector3(2f, 2f, 1f), EZAnimation.linear, 0.15f, 0.2f + delay);
            AnimateScale.Do(m_GachaBonusUnitObj, EZAnimation.ANIM_MODE.FromTo, new Vector3(2f, 2f, 1f), new Vector3(1.5f, 1.5f, 1f), EZAnimation.linear, 0.35f, 0.35f + delay);

            AnimateRotationEuler.Do(m_GachaBonusUnitObj, EZAnimation.ANIM_MODE.FromTo,
                                new Vector3(0, 180, 0), new Vector3(0, 180, 360), EZAnimation.linear, 0.45f, delay, null, PlayGachaBonusPosEffect);
            // Flies the bonus from the upper right to the bonus slot from get_Position(-1). The
            // start callback plays the bonus effect, and the end callback starts the flip-open
            // that ends in EndAnimation.
            AnimatePosition.Do(m_GachaBonusUnitObj, EZAnimation.ANIM_MODE.FromTo, new Vector3(455f, 175f, -1000f), get_Position(-1), EZAnimation.expInOut, 0.7f, delay, BonusItemGachaEffect, OpenBonusAnimation);

            // Spawns the touch effect when the bonus animation starts, after the same delay.
            Invoke("CreateBonusUnifEff", delay);

            m_nMileage = 0;
            m_bBonusGacha = true;
        }

        // Schedules at most one icon per frame. Each icon scales up, spins, flies from the book to
        // its slot, then flips open. Example: a ten-draw starting at delay 1.8 gives start times
        // of 1.9, 2.0, up to 2.8 seconds.
        if (UpdateAnimation && idx < m_GachaList.Count)
        {
            // A unit stops further scheduling after this icon. GetUnitPopEndDel sets
            // UpdateAnimation again once the unit popup closes.
            if (m_GachaList[idx].isUnit)
            {
                UpdateAnimation = false;
                GetUnit = true;
            }

            // A single result goes to slot 2, which is x = -240 + 2 × 120 = 0, the centre of the
            // row. It starts without the extra 0.1 s step.
            if (m_GachaList.Count <= 1)
            {
                m_GachaObjList[idx].SetActive(true);
                AnimateScale.Do(m_GachaObjList[idx], EZAnimation.ANIM_MODE.FromTo, new Vector3(0f, 0f, 1f), new Vector3(1.2f, 1.2f, 1f), EZAnimation.linear, 0.15f, 0.2f + delay);
                AnimateScale.Do(m_GachaObjList[idx], EZAnimation.ANIM_MODE.FromTo, new Vector3(1.2f, 1.2f, 1f), Vector3.one, EZAnimation.linear, 0.35f, 0.35f + delay);

                AnimateRotationEuler.Do(m_GachaObjList[idx], EZAnimation.ANIM_MODE.FromTo,
                                new Vector3(0, 180, 0), new Vector3(0, 180, 360), EZAnimation.linear, 0.45f, delay, null, PlayGachaListPosEffect);
                AnimatePosition.Do(m_GachaObjList[idx], EZAnimation.ANIM_MODE.FromTo, new Vector3(20, -260, -1000f), get_Position(2), EZAnimation.expInOut, 0.7f, delay, null, OpenAnimation);
            }
            else
            {
                delay += 0.1f;
                m_GachaObjList[idx].SetActive(true);

                AnimateScale.Do(m_GachaObjList[idx], EZAnimation.ANIM_MODE.FromTo, new Vector3(0f, 0f, 1f), new Vector3(1.2f, 1.2f, 1f), EZAnimation.linear, 0.15f, 0.2f + delay);
                AnimateScale.Do(m_GachaObjList[idx], EZAnimation.ANIM_MODE.FromTo, new Vector3(1.2f, 1.2f, 1f), Vector3.one, EZAnimation.linear, 0.35f, 0.35f + delay);

                AnimateRotationEuler.Do(m_GachaObjList[idx], EZAnimation.ANIM_MODE.FromTo,
                                        new Vector3(0, 180, 0), new Vector3(0, 180, 360), EZAnimation.linear, 0.45f, delay, null, PlayGachaListPosEffect);
                AnimatePosition.Do(m_GachaObjList[idx], EZAnimation.ANIM_MODE.FromTo, new Vector3(20, -260, -1000f), get_Position(idx, m_GachaList.Count == 10), EZAnimation.expInOut, 0.7f, delay, null, OpenAnimation);
            }
            idx++;
            // Only GoBell reveals advance the count that triggers the bonus reveal.
            if (m_GachaType == MoneyType.GoBell)
                m_nMileage++;
        }

        //골드 프리 셋팅
        GoldTime = UserMain.instance.GoldGachaTime;

        // Gold single-draw state. With no tickets, the draw is never free. With the free time
        // reached or at least 5 tickets, it is free and shows the ticket count out of 5. Otherwise
        // it shows a countdown. Example: 3 tickets before GoldTime shows the countdown, and 3
        // tickets after GoldTime shows free.
        if (UserMain.instance.playerPoint(MoneyType.DwTk) <= 0)
        {
            m_GoldGachaTime_1.text = TextData.GachaUIText[1];
            m_FreeGoldGacha = false;
            setGold10(false);
        }
        else if (TimeManager.instance.Now >= GoldTime || UserMain.instance.playerPoint(MoneyType.DwTk) >= 5)
        {
            ticketString = TextData.FormatText(TextData.StatInfoText[11], UserMain.instance.playerPoint(MoneyType.DwTk), 5);
            m_GoldGachaTime_1.text = TextData.FormatText(TextData.StatInfoText[0], TextData.GachaUIText[0], ticketString);
            // Price labels are rewritten only when the free state changes, not on every frame.
            if (!m_FreeGoldGacha)
            {
                m_NeedGold_1.text = TextData.GachaUIText[7];
                setGold10(UserMain.instance.playerPoint(MoneyType.DwTk) >= 14);
            }
            m_FreeGoldGacha = true;
        }
        else
        {
            TimeSpan Time = GoldTime - TimeManager.instance.Now;
            m_GoldGachaTime_1.text = TextData.FormatText(TextData.NewGachaUIText[2], Time.Hours, Time.Minutes, Time.Seconds);
            if (m_FreeGoldGacha)
            {
                m_NeedGold_1.text = DefineClass.GACHA_GOLD.ToString();
                setGold10(false);
            }
            m_FreeGoldGacha = false;
        }

        //다이아 프리 시간
        DateTime DiaTime = UserMain.instance.GoBellGachaTime;
        // GoBell tickets take priority. When the free time has also been reached, one extra draw
        // is added to the count shown. Example: 2 tickets after GoBellGachaTime shows 3.
        if (UserMain.instance.playerPoint(MoneyType.DiaDwTk) >= 1)
        {
            int timeTicket = TimeManager.instance.Now >= DiaTime ? 1 : 0;
            m_DiaGachaTime_1.text = TextData.FormatText(TextData.StatInfoText[0], TextData.GachaUIText[0], UserMain.instance.playerPoint(MoneyType.DiaDwTk) + timeTicket);
            m_NeedDiamond_1.text = TextData.GachaUIText[7];
            m_GoBellDrawSaleIcon.SetActive(false);
            SetDia10();
        }
        else if (TimeManager.instance.Now >= DiaTime)
        {
            m_DiaGachaTime_1.text = TextData.GachaUIText[0];
            if (!m_FreeDiaGacha)
            {
                m_NeedDiamond_1.text = TextData.GachaUIText[7];
                m_GoBellDrawSaleIcon.SetActive(false);
            }
            SetDia10();
            m_FreeDiaGacha = true;
            m_FirstGobellObj.SetActive(false);
        }
        else
        {
            TimeSpan Time = DiaTime - TimeManager.instance.Now;
            // Uses whole total hours, so a span of 26 hours is shown as 26 rather than being cut
            // to the hour part.
            m_DiaGachaTime_1.text = TextData.FormatText(TextData.NewGachaUIText[2], (int)Time.TotalHours, Time.Minutes, Time.Seconds);
            if (m_FreeDiaGacha)
                m_NeedDiamond_1.text = DefineClass.GACHA_DIA.ToString();
            SetDia10();
            m_FreeDiaGacha = false;
        }
        //프리미엄 뽑기 시간
        if (UserMain.instance.playerPoint(MoneyType.PrmSelCnt) >= 1)
        {
            // Premium draw: a positive PrmSelCnt shows the count, with extra markup while the
            // SELDRAWCNT event is on. With no count, it shows the cooldown until PrmDrawItemTm, or
            // hides the text and moves the button down 15 once the cooldown is over.
            m_PremiumTextObj.SetActive(true);

            if (EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.SELDRAWCNT) != null)
            {
                TxtPremiumCoolTime.text = string.Format(TextData.NewGachaUIText[4], string.Format("<color=#fff58900><size=28>{0}</size></color>", UserMain.instance.playerPoint(MoneyType.PrmSelCnt)));
            }
            else
            {
                TxtPremiumCoolTime.text = string.Format(TextData.NewGachaUIText[4], UserMain.instance.playerPoint(MoneyType.PrmSelCnt));
            }
            NoExistCoolTimePremiumMoveOjb.localPosition = Vector3.zero;
        }
        else
        {
            if (UserMain.instance.PrmDrawItemTm < TimeManager.instance.Now)
            {
                m_PremiumTextObj.SetActive(false);
                NoExistCoolTimePremiumMoveOjb.localPosition = new Vector3(0f, -15f, 0f);
            }
            else
            {
                TimeSpan Time = UserMain.instance.PrmDrawItemTm - TimeManager.instance.Now;
                m_PremiumTextObj.SetActive(true);
                TxtPremiumCoolTime.text = string.Format(TextData.NewGachaUIText[5], (int)Time.TotalHours, Time.Minutes, Time.Seconds);
                NoExistCoolTimePremiumMoveOjb.localPosition = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Loads and creates a new touch effect under BonusUnitEffTr on each call, at z -2000 and scale
    /// 1.5.
    /// </summary>
    void CreateBonusUnifEff()
    {
        GameObject _Effect;
        _Effect = Instantiate((GameObject)Resources.Load("Effect/UI/UI_Touch")) as GameObject;
        _Effect.transform.parent = BonusUnitEffTr;
        _Effect.transform.localPosition = new Vector3(0f, 0f, -2000f);
        _Effect.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
    }

    /// <summary>
    /// Resets the screen to its idle state. It loads the saved gauge into m_nMileage, CurrentGauge
    /// and the bar, writes all button titles and prices, clears both free flags, and resets the
    /// reveal counters. delay returns to 1.8 so the next button draw waits for the book clip.
    /// </summary>
    void set_GachaUI()
    {
        m_TitleObject.transform.localPosition = TitlePosNormal;
        // One chained assignment sets m_nMileage and CurrentGauge to the saved gauge before
        // dividing by the maximum to get the bar value.
        m_MileageBar.Value = (float)(m_nMileage = CurrentGauge = UserMain.instance.GachaMileageGauge) / (float)DefineClass.GACHA_MAXGAGECOUNT;
        m_MileageText.text = string.Format(TextData.StatInfoText[9], UserMain.instance.GachaMileageGauge, DefineClass.GACHA_MAXGAGECOUNT);
        bool _bFirstGobellGachaCheck = ((UserMain.instance.FirstDrawItem >> 1) & 1) != 0;
        // Bit 0 of FirstDrawItem decides whether the first-GoBell marker is shown. The marker is
        // hidden during the tutorial.
        bool _bOpenMark = ((UserMain.instance.FirstDrawItem >> 0) & 1) != 0;
        m_FirstGobellObj.SetActive(_bOpenMark && !TutoManager.instance.IsPlay);

        //====== 이벤트 가차 용 =====
        TxtGoldGachaTitle_1.text = string.Format(TextData.NewGachaUIText[1], 1);
        m_NeedGold_1.text = DefineClass.GACHA_GOLD.ToString();
        TxtGoldGachaTitle_10.text = string.Format(TextData.NewGachaUIText[1], 10);
        m_NeedGold_10.text = DefineClass.GACHA_GOLD_MULTI.ToString();

        TxtDiaGachaTitle_1.text = string.Format(TextData.NewGachaUIText[0], 1);
        // A nonzero sale flag halves the single GoBell price using integer division, which rounds
        // down for odd prices.
        m_NeedDiamond_1.text = (UserMain.instance.SaleGoBellDrawItem == 0) ? DefineClass.GACHA_DIA.ToString() : (DefineClass.GACHA_DIA / 2).ToString();
        TxtDiaGachaTitle_10.text = string.Format(TextData.NewGachaUIText[0], 10);
        m_NeedDiamond_10.text = (UserMain.instance.playerPoint(MoneyType.DiaDwTk) >= 10) ? TextData.GachaUIText[7] : DefineClass.GACHA_DIA_MULTI.ToString();

        TxtPremiumTitle.text = TextData.NewGachaUIText[3];
        TxtPremiumPrice.text = DefineClass.PRM_DRAWITEM_PRICE.ToString();
        //========================
        m_GoBellDrawSaleIcon.SetActive(UserMain.instance.SaleGoBellDrawItem == 1);

        m_FreeGoldGacha = false;
        m_FreeDiaGacha = false;

        // Plays the opening clip only the first time, when the state is still None. Later
        // refreshes go straight to the idle loop.
        set_AniState(aniState == GachaAniState.None ? GachaAniState.Start : GachaAniState.IDLE);
        UpdateAnimation = false;
        idx = 0;
        delay = 1.8f;
        EndCheckCnt = 0;
    }

    /// <summary>
    /// With ten or more GoBell tickets, the ten-draw is shown as free, with the number of possible
    /// ten-draws. Example: 23 tickets shows 2.
    /// </summary>
    void SetDia10()
    {
        if (UserMain.instance.playerPoint(MoneyType.DiaDwTk) >= 10)
        {
            m_NeedDiamond_10.text = TextData.GachaUIText[7];
            m_DiaGachaTime_10.gameObject.SetActive(true);
            m_DiaGachaTime_10.text = TextData.FormatText(TextData.StatInfoText[0], TextData.GachaUIText[0], UserMain.instance.playerPoint(MoneyType.DiaDwTk) / 10);
        }
        else
        {
            m_NeedDiamond_10.text = DefineClass.GACHA_DIA_MULTI.ToString();
            m_DiaGachaTime_10.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches the gold ten-draw label between the ticket price and the gold price. The count
    /// shown is tickets / 14 with integer division. Example: 30 tickets shows 2.
    /// </summary>
    void setGold10(bool isFree)
    {
        m_goldSaleMark.SetActive(!isFree);
        m_NeedGold_10.text = isFree ? TextData.GachaUIText[7] : DefineClass.GACHA_GOLD_MULTI.ToString();
        m_GoldGachaTime_10.gameObject.SetActive(isFree);
        if (isFree) m_GoldGachaTime_10.text = TextData.FormatText(TextData.StatInfoText[0], TextData.GachaUIText[0], UserMain.instance.playerPoint(MoneyType.DwTk) / 14);
    }

    /// <summary>
    /// Picks the money type, count and price from the clicked button, then chooses a request in
    /// this order: GoBell tickets, free or tutorial draw, gold ten-draw with 14 or more tickets,
    /// then a paid draw if the balance check passes. A paid GoBell ten-draw first asks for
    /// confirmation. If no branch matches, nothing is sent.
    /// </summary>
    void Gacha(tk2dUIItem _Btn)
    {
        if (_Btn == m_GoldGacha_1)
        {
            m_GachaType = MoneyType.Gold;
            m_GachaCount = 1;
            m_CheckPoint = DefineClass.GACHA_GOLD;
        }
        else if (_Btn == m_GoldGacha_10)
        {
            m_GachaType = MoneyType.Gold;
            m_GachaCount = 10;
            m_CheckPoint = DefineClass.GACHA_GOLD_MULTI;
        }
        else if (_Btn == m_DiaGacha_1)
        {
            m_GachaType = MoneyType.GoBell;
            m_GachaCount = 1;
            m_CheckPoint = UserMain.instance.SaleGoBellDrawItem == 0 ? DefineClass.GACHA_DIA : DefineClass.GACHA_DIA / 2;
        }
        else if (_Btn == m_DiaGacha_10)
        {
            m_GachaType = MoneyType.GoBell;
            m_GachaCount = 10;
            m_CheckPoint = DefineClass.GACHA_DIA_MULTI;
        }

        // Ticket-paid GoBell draws are sent with the free flag false and a GoBell money type, no
        // matter which free timers are active.
        if (m_GachaType == MoneyType.GoBell && UserMain.instance.playerPoint(MoneyType.DiaDwTk) >= m_GachaCount)
        {
            NetManager.instance.SendDrawItem(m_GachaCount, false, MoneyType.GoBell, 0, FirstDrawItemReceiveDel);
            return;
        }
        else
        {
            // Only single draws can use the free timer. A ten-draw always falls through to the
            // ticket or paid branches.
            freeGacha = (m_GachaType == MoneyType.Gold ? m_FreeGoldGacha : m_FreeDiaGacha) && m_GachaCount == 1;

            if (freeGacha || TutoManager.instance.IsPlay)
            {
                NetManager.instance.SendDrawItem(m_GachaCount, freeGacha, m_GachaType, 0, FirstDrawItemReceiveDel);
            }
            else if (m_GachaType == MoneyType.Gold && m_GachaCount == 10 && UserMain.instance.playerPoint(MoneyType.DwTk) >= 14)
            {
                NetManager.instance.SendDrawItem(m_GachaCount, true, m_GachaType, 0, FirstDrawItemReceiveDel);
            }
            else if (UserMain.instance.checkPlayerPoint(m_GachaType, m_CheckPoint))
            {
                if (_Btn == m_DiaGacha_10)
                {
                    // The confirmation text includes the price, and the request is sent only if
                    // the player answers Yes in ReulstPopupGacha.
                    PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.FormatText(TextData.PopUpText[(int)PopupTextIndex.GACHA_10_DIAMOND_CHK], m_CheckPoint), ReulstPopupGacha));
                }
                else
                {
                    NetManager.instance.SendDrawItem(m_GachaCount, freeGacha, m_GachaType, 0, FirstDrawItemReceiveDel);
                }
            }
        }
    }

    void ReulstPopupGacha(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            NetManager.instance.SendDrawItem(m_GachaCount, freeGacha, m_GachaType, 0, FirstDrawItemReceiveDel);
        }
    }

    /// <summary>
    /// The response must be stored first, because DrawItemReceiveDel builds the icons that the
    /// reveal loop indexes. The coroutine then starts the reveals once the open clip has begun.
    /// </summary>
    void FirstDrawItemReceiveDel(Dictionary<string, object> data)
    {
        DrawItemReceiveDel(data);

        //뽑기 시작
        set_AniState(m_GachaType == MoneyType.Gold ? GachaAniState.GoldOpen : GachaAniState.DiaOpen);

        StartCoroutine(GachaAnimationStart());
    }

    /// <summary>
    /// Shows a premium draw result without a server response. It builds one stone icon at index 0,
    /// so it lands in m_GachaList because the count is 1. MoneyType.None keeps the gauge and bonus
    /// branches idle and hides the redraw button in EndAnimation.
    /// </summary>
    public void set_PrmDrwaItemResult(int _tableID, int _cnt)
    {
        m_GachaCount = 1;
        freeGacha = false;
        m_GachaType = MoneyType.None;

        make_GachaItemIcon(0, new ItemIconData(MoneyType.SoStn, _tableID, 0), _cnt, false);

        set_AniState(GachaAniState.DiaOpen);
        StartCoroutine(GachaAnimationStart());
    }

    /// <summary>
    /// Handles a redraw response. The previous icons were already destroyed by OKBtnEvent(true).
    /// Reveals start at once with delay 0, skipping the book clip and the 0.5 s wait in
    /// GachaAnimationStart.
    /// </summary>
    void ReDrawItemReceiveDel(Dictionary<string, object> data)
    {
        DrawItemReceiveDel(data);

        m_OKBtn.gameObject.SetActive(false);
        m_ReGachaBtn.gameObject.SetActive(false);

        m_UIAniState = UIAniState.Run;
        UpdateAnimation = true;

        SoundManager.instance.playFxSound(SoundIndex.Gacha_start);
        idx = 0;
        delay = 0;
    }

    /// <summary>
    /// Copies balances, free times, gauge and sale flag from the response into UserMain. It builds
    /// one icon per log entry, then applies each optional reward list. Keys that are always read
    /// (Gold, GoBell, Gage, Log and others) are expected in every response, while the optional
    /// lists are read only when their keys exist.
    /// </summary>
    void DrawItemReceiveDel(Dictionary<string, object> data)
    {
        if (TutoManager.instance.IsPlay)
        {
            TutoManager.instance.TutoNext();
        }

        UserMain.instance.updateSeverPoint(MoneyType.Gold, JsonDecode.toLong(JsonKey.Gold, data));
        UserMain.instance.updateSeverPoint(MoneyType.GoBell, JsonDecode.toInt(JsonKey.GoBell, data));
        UserMain.instance.updateSeverPoint(MoneyType.DiaDwTk, JsonDecode.toInt(JsonKey.DiaDwTk, data));
        //용병 뽑기 진행 상황
        JsonDecode.CheckDecode(ref UserMain.instance.m_TtlFlg, JsonKey.TtlFlg, data);

        if (data.ContainsKey(JsonKey.FirstDrawItem))
        {
            UserMain.instance.FirstDrawItem = JsonDecode.toInt(JsonKey.FirstDrawItem, data);
        }
        //골드 다음 뽑기가능 시간
        if (data.ContainsKey(JsonKey.GoldFreeTime))
        {
            UserMain.instance.GoldGachaTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.GoldFreeTime, data));
        }
        //대천사 석판 다음 뽑기 가능 시간
        if (data.ContainsKey(JsonKey.GoBellFreeTime))
        {
            UserMain.instance.GoBellGachaTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.GoBellFreeTime, data));
        }
        //4성 게이지
        if (data.ContainsKey(JsonKey.MonEv4GageTm))
        {
            // Keeps the old end time before overwriting it, so EndAnimation can tell that this
            // draw started a new four-star period.
            m_PreMonEv4Time = UserMain.instance.MonEv4GageTm;
            UserMain.instance.MonEv4GageTm = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.MonEv4GageTm, data));
        }
        //게이지
        UserMain.instance.GachaMileageGauge = JsonDecode.toInt(JsonKey.Gage, data);
        UserMain.instance.updateSeverPoint(MoneyType.DwTk, JsonDecode.toInt(JsonKey.GoldTwTk, data));
        //용병뽑기 할인 아이콘 처리
        UserMain.instance.SaleGoBellDrawItem = JsonDecode.toInt(JsonKey.SaleDrawGoBell, data);

        // Each log entry is [type, subType, tableID, count], and unit entries add an evolution
        // value at index 4. The entry index decides whether the icon is a normal result or the
        // bonus in make_GachaItemIcon.
        List<object> logList = JsonDecode.toList(JsonKey.Log, data);
        bNoticeFlg = false;

        for (int i = 0; i < logList.Count; ++i)
        {
            List<object> item = (List<object>)logList[i];

            MoneyType type = (MoneyType)Convert.ToInt32(item[0]);
            MoneyType subType = (MoneyType)Convert.ToInt32(item[1]);
            int tableID = Convert.ToInt32(item[2]);
            int cnt = Convert.ToInt32(item[3]);
            ItemIconData iconData = null;

            // Non-unit rewards use the type and table id. Only AnySoStn rewards are also sent as a
            // card message.
            if (type != MoneyType.Mon)
            {
                iconData = new ItemIconData(type, tableID, 0);
                if (type == MoneyType.AnySoStn)
                {
                    NetSockets.instance.CardBuyMessageSend(type, tableID, cnt);
                }
            }
            else
            {
                // For a unit, the count slot is not used for the message, which sends the
                // evolution value instead. The table id is also stored for the tutorial.
                int evol = Convert.ToInt32(item[4]);
                iconData = new ItemIconData(tableID, subType, evol);
                TutoManager.instance.DrawItemMonIdx = tableID;
                NetSockets.instance.CardBuyMessageSend(MoneyType.Mon, tableID, evol);
            }
            make_GachaItemIcon(i, iconData, cnt, type == MoneyType.Mon);
        }

        if (data.ContainsKey(JsonKey.PmtMtrLst))
        {
            List<object> list = JsonDecode.toList(JsonKey.PmtMtrLst, data);

            for (int i = 0; i < list.Count; ++i)
            {
                List<object> item = (List<object>)list[i];
                UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, Convert.ToInt32(item[0]), Convert.ToInt32(item[1]));
            }
        }

        if (data.ContainsKey(JsonKey.EtcItLst))
        {
            List<object> list = JsonDecode.toList(JsonKey.EtcItLst, data);

            for (int i = 0; i < list.Count; ++i)
            {
                List<object> item = (List<object>)list[i];
                UserMain.instance.updateSeverPoint(MoneyType.EtcIt, Convert.ToInt32(item[0]), Convert.ToInt32(item[1]));
            }
        }

        if (data.ContainsKey(JsonKey.UpMtrLst))
        {
            List<object> list = JsonDecode.toList(JsonKey.UpMtrLst, data);

            for (int i = 0; i < list.Count; ++i)
            {
                List<object> item = (List<object>)list[i];
                UserMain.instance.updateSeverPoint(MoneyType.UpMtr, Convert.ToInt32(item[0]), Convert.ToInt32(item[1]));
            }
        }

        if (data.ContainsKey(JsonKey.MonLst))
        {
            List<object> monLst = JsonDecode.toList(JsonKey.MonLst, data);

            for (int i = 0; i < monLst.Count; ++i)
            {
                List<object> item = (List<object>)monLst[i];
                int tableID = Convert.ToInt32(item[0]);
                UserMain.instance.set_NewUnit(tableID, Convert.ToInt32(item[1]));

                // Keeps each new unit id in the list only once, even when the same unit comes up
                // more than once.
                if (!GameData.GetGatchaNewUnit.Contains(tableID))
                {
                    GameData.GetGatchaNewUnit.Add(tableID);
                }

                ThirdPartyManager.instance.sendUnitEvolution(tableID, Convert.ToInt32(item[1]));
            }
        }

        if (data.ContainsKey(JsonKey.SoStn))
        {
            List<object> list = JsonDecode.toList(JsonKey.SoStn, data);

            for (int i = 0; i < list.Count; ++i)
            {
                List<object> item = (List<object>)list[i];
                UserMain.instance.updateSeverPoint(MoneyType.SoStn, Convert.ToInt32(item[0]), Convert.ToInt32(item[1]));
            }
        }

        if (data.ContainsKey(JsonKey.Goods))
        {
            List<object> goodsLst = JsonDecode.toList(JsonKey.Goods, data);

            for (int i = 0; i < goodsLst.Count; ++i)
            {
                List<object> item = (List<object>)goodsLst[i];
                UserMain.instance.updateSeverPoint((MoneyType)Convert.ToInt32(item[0]), Convert.ToInt64(item[1]));
            }
        }

        // A gauge flag of 1 reports the first-time event to ThirdPartyManager.
        if (data.ContainsKey(JsonKey.GageFlag))
        {
            if (JsonDecode.toInt(JsonKey.GageFlag, data) == 1)
            {
                ThirdPartyManager.instance.sendFirstTimeExperience((int)FirstTimeType.FIrSTGEAR);
            }
        }
    }

    /// <summary>
    /// Builds a hidden, zero-scaled icon under m_GachaListTr. Indices below m_GachaCount become
    /// normal results, and any later index becomes the bonus icon. Example: a ten-draw log with 11
    /// entries puts entry 10 in the bonus slot. Unit icons hide their count.
    /// </summary>
    void make_GachaItemIcon(int _idx, ItemIconData _data, int _cnt, bool _isUnit)
    {
        Item_IconObj _Item = UIManager.instance.MakeItemIconObj(m_GachaListTr, Vector3.zero);
        _Item.transform.localScale = Vector3.zero;
        _Item.set_IconData(_data, null, _isUnit);
        _Item.set_HaveNum(_cnt);

        if (_data.type == MoneyType.Mon)
        {
            _Item.hide_HaveNum(true);
        }

        _Item.gameObject.SetActive(false);
        if (_idx < m_GachaCount)
        {
            m_GachaList.Add(_Item);
            m_GachaObjList.Add(_Item.gameObject);
        }
        else
        {
            m_GachaBonusUnit = _Item;
            m_GachaBonusUnitObj = m_GachaBonusUnit.gameObject;
        }
    }

    /// <summary>
    /// Switches between the idle screen and the reveal screen by showing the mask and hiding
    /// m_HideObj, or the reverse.
    /// </summary>
    void set_StartAniObject(bool _bAni)
    {
        m_HideObj.SetActive(!_bAni);
        m_Mask.SetActive(_bAni);
    }

    //뽑기 시작
    IEnumerator GachaAnimationStart()
    {
        // Marks the UI as running, so the back key is ignored. It hides the result buttons, waits
        // 0.5 s, plays the sound and book effect, and only then lets Update start scheduling
        // reveals.
        m_UIAniState = UIAniState.Run;
        if (m_GachaType == MoneyType.GoBell)
        {
            m_TitleObject.transform.localPosition = TitlePosFront;
        }

        m_OKBtn.gameObject.SetActive(false);
        m_ReGachaBtn.gameObject.SetActive(false);

        set_StartAniObject(true);

        yield return new WaitForSeconds(0.5f);
        SoundManager.instance.playFxSound(SoundIndex.Gacha_start);
        EffectManager.instance.addUIOneShotEffect("Book_00", m_Mask.transform, BookEffectPos);

        UpdateAnimation = true;
    }

    /// <summary>
    /// Called when an icon's spin ends. Each revealed icon adds one to the displayed gauge,
    /// whatever the money type.
    /// </summary>
    void PlayGachaListPosEffect(EZAnimation _anim)
    {
        EffectManager.instance.addUIOneShotEffect("mix_GachaPosEffect", (_anim.GetSubject() as GameObject).transform, new Vector3(0, 0, -10));
        GageBarStartAnimation();
    }

    /// <summary>
    /// After the fly-in, it flips the icon back to face front with a spring. EndAnimation runs when
    /// the flip finishes.
    /// </summary>
    void OpenAnimation(EZAnimation _anim)
    {
        AnimateRotationEuler.Do(_anim.GetSubject() as GameObject, EZAnimation.ANIM_MODE.FromTo,
                                new Vector3(0, 180, 0), Vector3.zero, EZAnimation.spring, 0.5f, 0.5f, null, EndAnimation);
    }

    void PlayGachaBonusPosEffect(EZAnimation _anim)
    {
        EffectManager.instance.addUIOneShotEffect("mix_GachaPosEffect", (_anim.GetSubject() as GameObject).transform, new Vector3(0, 0, -10));
    }

    void OpenBonusAnimation(EZAnimation _anim)
    {
        AnimateRotationEuler.Do(_anim.GetSubject() as GameObject, EZAnimation.ANIM_MODE.FromTo,
                                new Vector3(0, 180, 0), Vector3.zero, EZAnimation.spring, 0.5f, 0.5f, BonusItemOpenEffect, EndAnimation);
    }

    void BonusItemGachaEffect(EZAnimation _anim)
    {
        EffectManager.instance.addUIOneShotEffect("BonusUnitEffect", m_Mask.transform, new Vector3(15, -235, -500f));
    }

    void BonusItemOpenEffect(EZAnimation _anim)
    {
        if (m_GachaBonusUnit != null)
        {
            EffectManager.instance.addUIOneShotEffect("HorizonEffect", m_GachaBonusUnit.transform, new Vector3(0, 0, -10));
        }
    }


    /// <summary>
    /// Also resets RunTime, so each increment gets a fresh one-second lerp. The count text changes
    /// for every type except gold.
    /// </summary>
    void GageBarStartAnimation()
    {
        CurrentGauge += 1;

        // Gold draws leave the count text unchanged.
        if (m_GachaType != MoneyType.Gold)
        {
            m_MileageText.text = string.Format(TextData.StatInfoText[9], CurrentGauge, DefineClass.GACHA_MAXGAGECOUNT);
        }

        RunTime = 0f;
        GaugeUpdate = true;
    }

    /// <summary>
    /// Called once per finished flip-open. It labels the icon and adds its frame effect. When the
    /// count reaches the number of results plus the bonus, it shows the result buttons with prices
    /// for a redraw and ends the Run state. Example: a ten-draw with a bonus finishes on the 11th
    /// call.
    /// </summary>
    void EndAnimation(EZAnimation _anim)
    {
        Item_IconObj _Obj = null;

        if (_anim != null && _anim.GetSubject() != null)
        {
            _Obj = (_anim.GetSubject() as GameObject).GetComponent<Item_IconObj>();
            _Obj.set_GachaName(_Obj == m_GachaBonusUnit);
            _Obj.set_FrameEffect();
        }
        //마지막 애니에 대한 체크
        if (++EndCheckCnt >= (m_GachaList.Count + (m_bBonusGacha ? 1 : 0)))
        {
            // True only when the event was not running before this draw but is running now. The
            // popup's Yes answer closes the results the same way as OK.
            if (m_PreMonEv4Time < TimeManager.instance.Now && UserMain.instance.MonEv4GageTm > TimeManager.instance.Now)
            {
                set_ActiveMonEv4Obj(true);
                m_PreMonEv4Time = UserMain.instance.MonEv4GageTm;
                PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.PopUpText[(int)PopupTextIndex.MONEV4_PRE_AVEVTCHK], MonEv4GageTmPopResult));
            }
            EndCheckCnt = 0;
            m_bBonusGacha = false;
            SoundManager.instance.playFxSound(SoundIndex.Gacha_result);
            m_OKBtn.gameObject.SetActive(true);

            // The redraw button stays hidden for premium results, which use MoneyType.None.
            if (m_GachaType != MoneyType.None)
            {
                m_ReGachaBtn.gameObject.SetActive(true);
            }

            if (m_GachaCount == 10)
            {
                m_ReGachaText.SetSprite(TextData.getSpriteName(TextData.ButtonText, (int)ButtonTextIndex.TEN_REGACHA));
            }
            else
            {
                m_ReGachaText.SetSprite(TextData.getSpriteName(TextData.ButtonText, (int)ButtonTextIndex.ONE_REGACHA));
            }

            // The redraw price follows the same rules as the buttons. Gold singles are free with 5
            // or more tickets, and gold tens with 14 or more. GoBell draws are free with enough
            // tickets or an elapsed free timer, and otherwise show the full price, the sale price
            // or the ten-draw price.
            if (m_GachaType == MoneyType.Gold)
            {
                m_ReGachaIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, (int)CommonIconIndex.GOLD));

                if (m_GachaList.Count == 1)
                {
                    if (UserMain.instance.playerPoint(MoneyType.DwTk) >= 5)
                    {
                        m_ReGachaPrice.text = TextData.GachaUIText[7];
                    }
                    else
                    {
                        m_ReGachaPrice.text = DefineClass.GACHA_GOLD.ToString();
                    }

                    m_ReGachaSaleMark.gameObject.SetActive(false);
                }
                else
                {
                    m_ReGachaSaleMark.gameObject.SetActive(UserMain.instance.playerPoint(MoneyType.DwTk) < 14);

                    if (UserMain.instance.playerPoint(MoneyType.DwTk) >= 14)
                    {
                        m_ReGachaPrice.text = TextData.GachaUIText[7];
                    }
                    else
                    {
                        m_ReGachaPrice.text = DefineClass.GACHA_GOLD_MULTI.ToString();
                        m_ReGachaSaleMark.SetSprite(TextData.getSpriteName(TextData.CommonIcon, (int)CommonIconIndex.GOLD_10_SALE));
                    }
                }
            }
            else if (m_GachaType == MoneyType.GoBell)
            {
                m_ReGachaIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, (int)CommonIconIndex.DIAMOND));

                if (m_GachaList.Count == 1)
                {
                    if (UserMain.instance.playerPoint(MoneyType.DiaDwTk) >= 1)
                    {
                        m_ReGachaPrice.text = TextData.GachaUIText[7];
                        m_ReGachaSaleMark.gameObject.SetActive(false);
                    }
                    else if (TimeManager.instance.Now >= UserMain.instance.GoBellGachaTime)
                    {
                        m_ReGachaPrice.text = TextData.GachaUIText[7];
                        m_ReGachaSaleMark.gameObject.SetActive(false);
                    }
                    else
                    {
                        bool isSale = (UserMain.instance.SaleGoBellDrawItem == 1);
                        m_ReGachaPrice.text = isSale ? (DefineClass.GACHA_DIA / 2).ToString() : DefineClass.GACHA_DIA.ToString();
                        m_ReGachaSaleMark.gameObject.SetActive(isSale);

                        if (isSale)
                            m_ReGachaSaleMark.SetSprite(TextData.getSpriteName(TextData.CommonIcon, (int)CommonIconIndex.CRYSTAL_SALE));
                    }
                }
                else
                {
                    if (UserMain.instance.playerPoint(MoneyType.DiaDwTk) >= m_GachaCount)
                    {
                        m_ReGachaPrice.text = TextData.GachaUIText[7];
                        m_ReGachaSaleMark.gameObject.SetActive(false);
                    }
                    else
                    {
                        m_ReGachaPrice.text = DefineClass.GACHA_DIA_MULTI.ToString();
                        m_ReGachaSaleMark.gameObject.SetActive(true);
                    }

                    // Both ten-draw branches set the sale sprite. In the ticket branch the mark is
                    // already hidden, so only the visible case shows it.
                    m_ReGachaSaleMark.SetSprite(TextData.getSpriteName(TextData.CommonIcon, (int)CommonIconIndex.GOLD_10_SALE));
                }
            }
            // The back key works normally again from this point.
            m_UIAniState = UIAniState.End;
        }

        //영웅일 경우 팝업 다시 띄우기
        if (GetUnit && _Obj != null && _Obj.isUnit)
        {
            // The unit popup pauses the reveals. GetUnitPopEndDel resumes them when it closes, and
            // GetUnit is cleared so the same reveal does not open a second popup.
            SoundManager.instance.playFxSound(SoundIndex.Gacha_hero);
            PopupData popData = new PopupData(string.Empty, GetUnitPopEndDel);
            popData.set_Object(new List<object> { _Obj.tableID, _Obj.evolNum, _Obj.have });
            PopUpManager.instance.addPopDialog(PopUpUI.GetUnitPopUp, popData);

            GetUnit = false;

            // Units with three or more evolutions trigger the notice, at most once per draw
            // response.
            if (_Obj.evolNum >= 3 && !bNoticeFlg)
            {
                UIManager.instance.NoticeUiCont.DrawMyUnitNotice();
                bNoticeFlg = true;
            }
        }
    }

    /// <summary>
    /// A Yes answer to the new four-star event popup closes the results as if OK were pressed.
    /// </summary>
    void MonEv4GageTmPopResult(PopResult _res, object o)
    {
        if (_res == PopResult.Yes)
        {
            OkTouchEvent();
        }
    }

    /// <summary>
    /// Runs when the unit popup closes. A full gauge is emptied before the remaining reveals go on,
    /// and the reveals resume with delay 0 so the next icon starts immediately.
    /// </summary>
    void GetUnitPopEndDel(PopResult _result, object _param)
    {
        //뽑기 게이지 초기화
        if (CurrentGauge == DefineClass.GACHA_MAXGAGECOUNT)
        {
            CurrentGauge = 0;
            m_MileageBar.Value = 0f;
        }

        m_MileageText.text = string.Format(TextData.StatInfoText[9], CurrentGauge, DefineClass.GACHA_MAXGAGECOUNT);

        UpdateAnimation = true;
        delay = 0;
    }

    /// <summary>
    /// Repeats the last draw with the same decision order as Gacha. Each path calls
    /// OKBtnEvent(true) before sending, so the old icons are removed but the mask stays up. The
    /// response goes to ReDrawItemReceiveDel, which skips the book clip.
    /// </summary>
    void ReGacha()
    {
        if (m_GachaType == MoneyType.GoBell && m_GachaCount == 1)
        {
            // Reads the single GoBell price again, because the sale flag may have changed with the
            // previous response.
            m_CheckPoint = UserMain.instance.SaleGoBellDrawItem == 0 ? DefineClass.GACHA_DIA : DefineClass.GACHA_DIA / 2;
        }
        if (m_GachaType == MoneyType.GoBell && UserMain.instance.playerPoint(MoneyType.DiaDwTk) >= m_GachaCount)
        {
            OKBtnEvent(true);
            NetManager.instance.SendDrawItem(m_GachaCount, false, MoneyType.GoBell, 0, ReDrawItemReceiveDel);
            return;
        }
        else
        {
            bool free = (m_GachaType == MoneyType.Gold ? m_FreeGoldGacha : m_FreeDiaGacha) && m_GachaCount == 1;

            if (free || TutoManager.instance.IsPlay)
            {
                OKBtnEvent(true);
                NetManager.instance.SendDrawItem(m_GachaCount, free, m_GachaType, 0, ReDrawItemReceiveDel);
            }
            else if (m_GachaType == MoneyType.Gold && m_GachaCount == 10 && UserMain.instance.playerPoint(MoneyType.DwTk) >= 14)
            {
                OKBtnEvent(true);
                NetManager.instance.SendDrawItem(m_GachaCount, true, m_GachaType, 0, ReDrawItemReceiveDel);
            }
            else if (UserMain.instance.checkPlayerPoint(m_GachaType, m_CheckPoint))
            {
                if (m_GachaType == MoneyType.GoBell && m_GachaCount == 10)
                {
                    PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.FormatText(TextData.PopUpText[(int)PopupTextIndex.GACHA_10_DIAMOND_CHK], m_CheckPoint), ResultReGachPopup));
                }
                else
                {
                    OKBtnEvent(true);
                    NetManager.instance.SendDrawItem(m_GachaCount, free, m_GachaType, 0, ReDrawItemReceiveDel);
                }
            }
        }
    }

    void ResultReGachPopup(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            OKBtnEvent(true);
            NetManager.instance.SendDrawItem(m_GachaCount, freeGacha, m_GachaType, 0, ReDrawItemReceiveDel);
        }
    }

    /// <summary>
    /// Releases and destroys every result icon and the bonus icon, then empties both lists. With
    /// isRe false, it also leaves the reveal screen and rebuilds the idle UI through set_GachaUI.
    /// </summary>
    void OKBtnEvent(bool isRe)
    {
        for (int i = 0; i < m_GachaList.Count; ++i)
        {
            m_GachaList[i].Release();
            Destroy(m_GachaList[i].gameObject);
        }
        m_GachaObjList.Clear();
        m_GachaList.Clear();

        if (m_GachaBonusUnit != null)
        {
            m_GachaBonusUnit.Release();
            Destroy(m_GachaBonusUnit.gameObject);
            m_GachaBonusUnit = null;
        }

        if (!isRe)
        {
            set_StartAniObject(false);
            set_GachaUI();
        }
    }

    /// <summary>
    /// Closes the results, then gives the tutorial and mission managers a chance to show what they
    /// have waiting.
    /// </summary>
    void OkTouchEvent()
    {
        OKBtnEvent(false);

        TutoManager.instance.LevelLvUpTutoPlayCheck();
        TutoManager.instance.Check_UnitFirstEvolution();
        MissionManager.instance.showUIEndAlertPop();
    }

    /// <summary>
    /// Opens the premium draw menu. Its result comes back through set_PrmDrwaItemResult.
    /// </summary>
    void PrmDrawItemPopOpen()
    {
        UIManager.instance.addUIMenu(UI_InfoType.PrmDrawItemUI);
    }

    /// <summary>
    /// Each click creates a new instance of the product-info prefab from Resources as a child of
    /// this UI.
    /// </summary>
    void OnClick_GachaProductInfo()
    {
        Debug.LogWarning("===== OnClick_GachaProductInfo()");
        GameObject o = (GameObject)Instantiate(Resources.Load("UI_RH/GachaUI/UI_GachaProductInfo"));
        o.transform.parent = transform;
    }
}
