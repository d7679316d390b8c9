/*
 * Runs the double-or-nothing card minigame shown after a result. A state machine in set_UIState
 * and Update drives it: Init builds the cards, InitAni flips the card for one second, and
 * WaitChoice takes a color pick or a collect press. SuccessAni and FailAni each play for two
 * seconds, after which play either loops back or ends. Each win doubles the reward multiplier, and
 * the reward is collected automatically after three wins. Whether a pick wins is decided ahead of
 * time by the server-given maxGambleNum. The outcome is sent with the color history string, and
 * End hands the received items, or null, back to the caller's delegate.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Carries the round's limits and past colors from GameData into the minigame, and later receives
/// the items the server returned.
/// </summary>
public class GambleData
{
    private int m_nMaxGambleNum = 0;
    private List<CardColor> m_ColorHistoryList = null;

    private GetItemData m_GetItemData = null;

    private bool m_bSuccess = false;
    private List<GetItemData> m_ResultItemData = null;

    public GambleData(int _maxGambleNum, List<CardColor> _colorHistoryList, GetItemData _getItemData)
    {
        this.m_nMaxGambleNum = _maxGambleNum;
        this.m_ColorHistoryList = _colorHistoryList;
        this.m_GetItemData = _getItemData;
        m_bSuccess = false;
        m_ResultItemData = null;
    }

    public bool bSuccess
    {
        get
        {
            return m_bSuccess;
        }
    }

    public List<GetItemData> resultItemData
    {
        get
        {
            return m_ResultItemData;
        }
        set
        {
            m_ResultItemData = value;
        }
    }

    public int maxGambleNum
    {
        get
        {
            return m_nMaxGambleNum;
        }
    }

    public List<CardColor> colorHistoryList
    {
        get
        {
            return m_ColorHistoryList;
        }
    }

    public GetItemData getItemData
    {
        get
        {
            return m_GetItemData;
        }
    }
}
public class Result_Gamble : MonoBehaviour
{
    /// <summary>
    /// Builds up as "B" or "R" per flip, joined by underscores. For example, two blue flips then a
    /// red flip give "B_B_R". The whole string is sent to the server.
    /// </summary>
    private string m_sColorHistory;
    /// <summary>
    /// Counts the wins in the current run. It is reset to 0 on a loss or a failed receive, and 0
    /// tells end_Del to return null.
    /// </summary>
    private int m_nGambleNum;
    public GetItemDataDel m_GetItemDataDel;
    private GetItemData m_BonusItemData;

    public GameObject m_BackEffect;

    public TextMesh m_GambleInfoText;

    public tk2dUIItem m_BlueColorBtn;
    public tk2dUIItem m_RedColorBtn;
    public tk2dUIItem m_ComBtn;

    private ColorCard m_GambleCard;
    public Transform m_RandomColorTr;

    public Transform m_HistoryCardTr;
    private List<ColorCard> m_ColorCardList = new List<ColorCard>();

    public Transform[] m_RewardCardTr;
    private RandomChoiceListItem[] m_RewardCard;

    private UIState m_UIState = UIState.Init;

    private GambleData m_GambleData;

    private float m_fRunTime = 0;

    private GameObject m_ResultObj;

    /// <summary>
    /// Up to 6 history cards are kept. Each newer card sits 5 units nearer on z.
    /// </summary>
    private int MAX_HISTORY = 6;
    private float HISTORY_ZGAP = -5;
    private enum UIState
    {
        Init = 0,
        InitAni,
        WaitChoice,
        OpenCardAni,
        SuccessAni,
        FailAni,
        SendGamble,
        End
    }

    private UIState uiState
    {
        get
        {
            return m_UIState;
        }
        set
        {
            m_UIState = value;
        }
    }

    private float runTime
    {
        get
        {
            return m_fRunTime;
        }
        set
        {
            m_fRunTime = value;
        }
    }

    private GambleData gambleData
    {
        get
        {
            return m_GambleData;
        }
        set
        {
            m_GambleData = value;
        }
    }

    private void set_UIState(UIState _uiState)
    {
        // Resetting runTime here makes every timed wait in Update count from the moment its state
        // is entered.
        m_fRunTime = 0;
        this.uiState = _uiState;
        switch (uiState)
        {
            case UIState.Init:
                set_Init();
                break;
            case UIState.InitAni:
                set_InitAni();
                break;
            case UIState.End:
                set_End();
                break;
            case UIState.WaitChoice:
                set_WaitChoice();
                break;
            case UIState.SuccessAni:
                SoundManager.instance.playFxSound(SoundIndex.successSound);
                break;
            case UIState.FailAni:
                SoundManager.instance.playFxSound(SoundIndex.failSound);
                break;
        }
    }

    void add_ColorHistory(CardColor _color)
    {
        // When the history is full, the oldest card object is recolored and moved to the end
        // instead of a new one being made.
        if (m_ColorCardList.Count >= MAX_HISTORY)
        {
            ColorCard card = m_ColorCardList[0];
            m_ColorCardList.RemoveAt(0);
            card.set_CardColor(_color);
            card.transform.localPosition = new Vector3(0, 0, (MAX_HISTORY - 1) * HISTORY_ZGAP);
            m_ColorCardList.Add(card);
        }
        else
        {
            GameObject obj = Instantiate(Resources.Load("UI_RH/ResultUI/GambleUI/ColorCard")) as GameObject;
            ColorCard card = obj.GetComponent<ColorCard>();
            card.set_CardColor(_color);
            card.gameObject.transform.parent = m_HistoryCardTr;
            card.gameObject.transform.localScale = Vector3.one;
            card.gameObject.transform.localPosition = new Vector3(0, 0, (MAX_HISTORY - 1) * HISTORY_ZGAP);
            m_ColorCardList.Add(card);
        }

        for (int i = 0; i < m_ColorCardList.Count; i++)
        {

            // Newest cards sit at x = 0 and older ones step right by 28. With 6 cards, the oldest
            // slides to x = 140 and z = 0, and the newest to x = 0 and z = -25.
            TransAni.position(m_ColorCardList[i].gameObject).set(new Vector3((m_ColorCardList.Count - 1 - i) * 28, 0, i * HISTORY_ZGAP), 0.5f, 0, TransType.linear, null, null, null);
        }
    }

    void Start()
    {
        m_BlueColorBtn.OnClick += BlueColorBtnUI;
        m_RedColorBtn.OnClick += RedColorBtnUI;
        m_ComBtn.OnClick += ComBtnUI;

        m_GambleInfoText.text = TextData.StageUIText[23];
    }

    void set_Init()
    {
        // This reads GameData.GambleData, so that data must be set before Init runs.
        m_GambleData = GameData.GambleData;

        if (gambleData.colorHistoryList.Count > 0)
        {
            Object ColorCardRes = Resources.Load("UI_RH/ResultUI/GambleUI/ColorCard");

            // Trims the shared history list in place to its last 6 entries. For example, 9 entries
            // lose the first 3.
            if (MAX_HISTORY < gambleData.colorHistoryList.Count)
                gambleData.colorHistoryList.RemoveRange(0, (gambleData.colorHistoryList.Count - MAX_HISTORY));

            for (int i = 0; i < gambleData.colorHistoryList.Count; i++)
            {
                GameObject obj = Instantiate(ColorCardRes) as GameObject;
                ColorCard card = obj.GetComponent<ColorCard>();
                card.set_CardColor(gambleData.colorHistoryList[i]);
                card.gameObject.transform.parent = m_HistoryCardTr;
                card.gameObject.transform.localScale = Vector3.one;
                card.gameObject.transform.localPosition = new Vector3(0, 0, -i);
                TransAni.position(card.gameObject).set(new Vector3((gambleData.colorHistoryList.Count - 1 - i) * 28, 0, i * HISTORY_ZGAP), 0.7f, 0, TransType.linear, null, null, null);
                m_ColorCardList.Add(card);
            }
        }

        GameObject gambleObj = Instantiate(Resources.Load("UI_RH/ResultUI/GambleUI/ColorCard")) as GameObject;
        gambleObj.transform.parent = m_RandomColorTr;
        gambleObj.transform.localPosition = Vector3.zero;
        gambleObj.transform.localScale = Vector3.one;
        m_GambleCard = gambleObj.GetComponent<ColorCard>();

        EventManager.instance.set_SysOpEventIcon(Con_Nomal_Idx.ELITE_RDCHO, null, this.transform, new Vector3(123, 205, -30), 1f);

        Object RandomChoiceItemRes = Resources.Load("UI_RH/ResultUI/RandomChoiceListItem");
        m_RewardCard = new RandomChoiceListItem[2];

        for (int i = 0; i < 2; i++)
        {
            m_RewardCard[i] = (Instantiate(RandomChoiceItemRes) as GameObject).GetComponent<RandomChoiceListItem>();
			m_RewardCard[i].transform.parent = m_RewardCardTr[i];
			m_RewardCard[i].transform.localScale = Vector3.one;
            m_RewardCard[i].transform.localPosition = Vector3.zero;

            // Uses m_BonusItemData, which set_ResultGamble assigns before it enters Init. Both
            // reward cards start with multipliers 1 and 2.
            m_RewardCard[i].set_IconData(RandomChoiceState.None, m_BonusItemData.itemIconType, m_BonusItemData.itemID, (int)m_BonusItemData.itemCount, null);
            m_RewardCard[i].set_MultipleNum(i+1);
        }

        // Collect stays hidden until at least one win.
        set_ActiveBtn(false);

        set_UIState(UIState.InitAni);
    }

    void set_InitAni()
    {
        // Rotates the card to 180 degrees over one second. Update waits that same second before it
        // accepts input.
        TransAni.Rotate(m_GambleCard.gameObject).set(new Vector3(0, 180, 0), 1, TransType.linear, 0);
    }

    /// <summary>
    /// Entry point: it stores the bonus item and the completion callback, then starts the state
    /// machine.
    /// </summary>
    public void set_ResultGamble(GetItemData _bonusItemData, GetItemDataDel _getItemDel)
    {
        m_GetItemDataDel = _getItemDel;
        m_BonusItemData = _bonusItemData;
        set_UIState(UIState.Init);
    }

    bool check_BtnEvent()
    {

        // Input counts only in WaitChoice, so presses during animations or a pending send are
        // ignored.
        switch (uiState)
        {
            case UIState.WaitChoice:
                return true;
        }

        return false;
    }

    void BlueColorBtnUI()
    {
        if (check_BtnEvent() == false)
            return;

        set_SelectEvent(CardColor.Blue);
    }

    void RedColorBtnUI()
    {
        if (check_BtnEvent() == false)
            return;
        set_SelectEvent(CardColor.Red);
    }

    void set_SelectEvent(CardColor _selectColor)
    {
        set_UIState(UIState.OpenCardAni);

        m_nGambleNum++;
        // The outcome is fixed by maxGambleNum. The pick wins while maxGambleNum ≥ 2^wins. For
        // example, with maxGambleNum 4 the first pick wins (4 ≥ 2), the second wins (4 ≥ 4) and
        // the third loses (4 < 8).
        if (GameData.GambleData.maxGambleNum >= Mathf.Pow(2, m_nGambleNum))
        {
            set_GambleCard(_selectColor, _selectColor == CardColor.Blue ? CardColor.Blue : CardColor.Red);
        }
        else
        {
            set_GambleCard(_selectColor, _selectColor == CardColor.Blue ? CardColor.Red : CardColor.Blue);
        }
    }

    void set_GambleCard(CardColor _selectColor, CardColor _color)
    {
        m_GambleCard.set_CardColor(_color);

        if (m_sColorHistory == null)
        {
            m_sColorHistory = _color == CardColor.Blue ? "B" : "R";
        }
        else
        {
            m_sColorHistory += _color == CardColor.Blue ? "_B" : "_R";
        }

        // Rotates back to 0 degrees to reveal the card's color.
        TransAni.Rotate(m_GambleCard.gameObject).set(new Vector3(0, 0, 0), 1, 0, TransType.linear, null, null, null);

        if (_selectColor == _color)
        {
            set_Success();
        }
        else
        {
            set_Fail();
        }
    }

    void set_Success()
    {
        set_UIState(UIState.SuccessAni);

        EffectManager.instance.addUIOneShotEffect("crapshoot_00", m_RandomColorTr, Vector3.zero);

        m_ResultObj = Instantiate(Resources.Load("UI_RH/ResultUI/GambleUI/WinUIEffect")) as GameObject;
        m_ResultObj.transform.parent = m_RandomColorTr;
        m_ResultObj.transform.localPosition = new Vector3(0, 0, -20);

        for (int i = 0; i < 2; i++)
        {
            // Shows the current and next multipliers, capped at 8. After 1 win they are 2 and 4,
            // after 2 wins 4 and 8, and after 3 wins 8 and 8.
            int multipleNum = (int)Mathf.Pow(2, m_nGambleNum + i);
            multipleNum = multipleNum > 8 ? 8 : multipleNum;
            m_RewardCard[i].set_MultipleNum(multipleNum);

            EffectManager.instance.addUIOneShotEffect("mix_01", m_RewardCard[i].transform, new Vector3(0, 0, -10));
            EffectManager.instance.addUIOneShotEffect("mix_02", m_RewardCard[i].transform, new Vector3(0, 0, -10));
        }
    }

    void set_Fail()
    {
        set_UIState(UIState.FailAni);

        EffectManager.instance.addUIOneShotEffect("crapshoot_01", m_RandomColorTr, Vector3.zero);

        m_ResultObj = Instantiate(Resources.Load("UI_RH/ResultUI/GambleUI/LoseUIEffect")) as GameObject;
        m_ResultObj.transform.parent = m_RandomColorTr;
        m_ResultObj.transform.localPosition = new Vector3(0, 0, -20);

            // A loss reports multiplier 0 with the history and sets no callback. Update then sends
            // the UI to End.
            NetManager.instance.Send_RdCho(GameData.SelectStage.stageIndex, 0, m_sColorHistory, null);
    }

    void ComBtnUI()
    {
        if (check_BtnEvent() == false)
            return;

        send_GambleCom();
    }

    void send_GambleCom()
    {
        set_UIState(UIState.SendGamble);

        // Claims 2^wins, so 1, 2 or 3 wins send 2, 4 or 8.
        NetManager.instance.Send_RdCho(GameData.SelectStage.stageIndex, (int)Mathf.Pow(2, m_nGambleNum), m_sColorHistory,
                               new netReceiveDataDel(Receive_RdCho));
    }

    void Receive_RdCho(Dictionary<string, object> _data)
    {
        List<GetItemData> pGetInfo = new List<GetItemData>();
        try
        {
            UserMain.instance.Receive_CommonGetItem(_data, pGetInfo);
            gambleData.resultItemData = pGetInfo;
        }
        catch
        {
            // If the item data cannot be handled, the win count is cleared so end_Del passes null.
            m_nGambleNum = 0;
        }

        set_UIState(UIState.End);
    }

    void Update()
    {
        runTime += Time.deltaTime;

        if (uiState == UIState.InitAni)
        {
            if (runTime >= 1)
                set_UIState(UIState.WaitChoice);
        }
        else if(uiState == UIState.SuccessAni)
        {
            if (runTime >= 2)
            {
                Destroy(m_ResultObj);

                add_ColorHistory(m_GambleCard.cardColor);

                // After the third win the reward is sent at once. Otherwise play returns to
                // InitAni for another flip.
                if (m_nGambleNum >= 3)
                {
                    send_GambleCom();
                }
                else
                {
                    set_UIState(UIState.InitAni);
                }
            }
        }
        else if (uiState == UIState.FailAni)
        {
            if (runTime >= 2)
            {
                Destroy(m_ResultObj);
                m_nGambleNum = 0;
                set_UIState(UIState.End);
            }
        }
    }

    void set_WaitChoice()
    {
        if (GameData.bAutoRetry == true)
        {
            if (m_nGambleNum <= 0)
            {
                // In auto-retry mode the first pick is random: red when the roll is below 50, blue
                // otherwise. After any win it collects straight away.
                if (Random.Range(1, 100) < 50)
                {
                    RedColorBtnUI();
                }
                else
                {
                    BlueColorBtnUI();
                }
            }
            else
            {
                ComBtnUI();
            }

        }
        else
        {
            if (m_nGambleNum > 0)
            set_ActiveBtn(true);
        }
    }

    void set_End()
    {
        m_BackEffect.SetActive(false);
        // Shrinks the panel to zero over 0.3 seconds and then calls end_Del.
        TransAni.Scale(this.gameObject).set(Vector3.zero, 0.3f, 0f, TransType.easeInOutSine, null, null, end_Del);
    }

    void end_Del(Trans tr)
    {
        Release();
        Destroy(this.gameObject);

        // Zero wins, from a loss or a failed receive, return null. Otherwise the server's item
        // list is returned.
        if (m_nGambleNum == 0)
        {
            m_GetItemDataDel(null);
        }
        else
        {
            m_GetItemDataDel(gambleData.resultItemData);
        }
    }

    void Release()
    {
        if (m_RewardCard != null)
        {
            for (int i = 0; i < m_RewardCard.Length; i++)
            {
                m_RewardCard[i].Release();
            }
        }
    }

    void set_ActiveBtn(bool _bActive)
    {
        m_ComBtn.gameObject.SetActive(_bActive);
    }
}
