/*
 * Drives one unit card in an experience-item screen, where each press spends the window's selected
 * etc item on this unit. A tap uses one item; a long press without vertical drag repeats faster
 * over time; the max button uses items in a loop until the unit hits its level cap. Each use
 * raises the local level and exp, animates the bar across any level-ups and updates a fading
 * "used" counter. The items spent in one gesture are sent together in a single request, and the
 * unit is synced from the server's reply. The freeze and unfreeze delegates wrap that request, and
 * m_UpdateDel is called after every use.
 */
using UnityEngine;
using System.Collections.Generic;   // Dictionary class 참조용

public class UseExpItemUnit_CardObj : MonoBehaviour {
    public tk2dUIItem m_UnitCardObj;
    public tk2dUIItem m_ExpMaxUpBtn;

    private int m_nCurrentLv;
    private int m_nCurrentExp;

    private UseExpItem_Window expWindow;

    public UnitData m_Data;
    private Unit_IconObj m_UnitIcon;
    public Transform m_UnitIconTr;

    public TextMesh m_UnitName;
    public tk2dSprite m_UnitNameBack;
    public tk2dSprite m_UnitType;
    public TextMesh m_UnitLevel;
    public tk2dUIProgressBar m_ExpBar;
    public TextMesh m_ExpMaxText;
    public tk2dTextMesh m_UseItemCntText;

    public GameObject TranscendCntObj;
    public TextMesh TxtTranscendCnt;
    /// <summary>
    /// Delegates from the owning window: the update delegate runs after each use, freezing runs
    /// when a press starts, and unfreezing runs when nothing is sent or once the server replies.
    /// </summary>
    voidDel m_UpdateDel;
    voidDel m_FreezingDel;
    voidDel m_UnFreezingDel;
    public GameObject m_Mask;

    public UnitTableData m_TableData;

    /// <summary>
    /// Bar animation state: PreExp and TargetExp are in bar units, where each whole 1 is one
    /// level-up still to show, and RunTime moves from 0 to 1 at RunSpeed per second.
    /// </summary>
    float RunTime;
    float RunSpeed;
    float TargetExp;
    float PreExp;
    float CurrentExp;
    bool UpdateFlag = false;
    bool HideTextFlag = false;
    Color m_aniColor;
    bool notHave = false;
    bool MaxLv = false;
    bool bTouch;
    Vector3 touchStartPos;
    /// <summary>
    /// m_UseItemCnt is the on-card total since Init; nContinueUseCnt is the number of uses waiting
    /// to be sent in the next request.
    /// </summary>
    int m_UseItemCnt;
    int nContinueUseCnt;
    bool bContinueUseCntUpdate;

    /// <summary>
    /// Long-press timing: m_Time marks the press start, m_DelayTime marks the last repeat, and
    /// m_Delay is the current repeat gap in milliseconds.
    /// </summary>
    System.DateTime m_Time;
    System.DateTime m_DelayTime;
    int m_Delay;
    bool bUpdate_Break;

    void Start() {
        m_UnitCardObj.OnDown += Touch_Down;
        m_UnitCardObj.OnRelease += Touch_Release;
        m_ExpMaxUpBtn.OnClick += increse_UnitExpMaxUp;
        m_UnitCardObj.OnClick += pop_HaveCountLackAlert;
        m_UnitCardObj.OnClick += pop_ExpMaxAlert;

        if (TutoManager.instance.IsPlay) {
            m_UnitCardObj.OnClick += Touch_TutoNextClick;
        }
    }

    /// <summary>
    /// Lerps the bar from PreExp toward TargetExp. Each time it fills, the bar restarts at 0 and
    /// one pending level is taken off TargetExp. For example, going from 0.8 to 1.3 fills the bar
    /// once and then continues toward 0.3 from 0.
    /// </summary>
    void Update() {
        if (UpdateFlag == true) {
            RunTime += Time.deltaTime * RunSpeed;

            CurrentExp = Mathf.Lerp(PreExp, TargetExp, RunTime);
            m_ExpBar.Value = CurrentExp;

            if (CurrentExp >= 1f) {
                m_ExpBar.Value = 0f;
                PreExp = 0f;
                TargetExp--;
            }
            else if (CurrentExp < 0.01f) {
                m_ExpBar.slicedSpriteBar.gameObject.SetActive(false);
            }
            else {
                m_ExpBar.slicedSpriteBar.gameObject.SetActive(true);
            }
        }
        // The animation stops once RunTime reaches 1, even if the whole target has not been shown.
        if (RunTime >= 1.0f)
            UpdateFlag = false;


        if (HideTextFlag == true) {
            // Alpha falls by 0.5 per second, so the yellow counter fades out over about two
            // seconds.
            m_aniColor.a = m_aniColor.a - Time.deltaTime * 1f / 2f;
            m_UseItemCntText.color = m_aniColor;

            if (m_aniColor.a == 0) {
                HideTextFlag = false;
            }
        }
    }


    /// <summary>
    /// Must run before any touch. It copies level and exp into local fields that later uses change
    /// ahead of the server.
    /// </summary>
    public void set_UnitData(UnitData _data, UseExpItem_Window _expWin, voidDel _updateDel, voidDel _freezingDel, voidDel _unFreezingDel) {
        m_Data = _data;
        m_TableData = m_Data.unitTableData;

        m_UpdateDel = _updateDel;
        m_FreezingDel = _freezingDel;
        m_UnFreezingDel = _unFreezingDel;
        expWindow = _expWin;

        m_nCurrentLv = m_Data.level;
        m_nCurrentExp = m_Data.exp;
        RunSpeed = 2f;
        set_UnitCard();
    }

    private void SetEtcIdx() {

    }

    void set_UnitCard() {   //셋팅
        make_UnitIcon();
        m_UnitName.text = m_Data.unitTableData.name;

        TextData.commonStringBuilder.Length = 0;
        TextData.commonStringBuilder.AppendFormat(TextData.JobTypeIcon, (int)m_Data.unitTableData.attackType);
        m_UnitType.SetSprite( TextData.commonStringBuilder.ToString() );

        TextData.commonStringBuilder.Length = 0;
        TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[16], m_nCurrentLv);
        m_UnitLevel.text = TextData.commonStringBuilder.ToString();

        TranscendCntObj.SetActive(m_Data.TranscendCount > 0 ? true : false);
        if (m_Data.TranscendCount > 0) {
            TxtTranscendCnt.text = "+" + m_Data.TranscendCount;

            if (m_Data.TranscendCount > 0)

                m_UnitLevel.color = Color.red;
            else
                m_UnitLevel.color = Color.black;
        }
        else
            m_UnitLevel.color = Color.black;


        // Tints the name plate by upgrade number; any value outside 1..12 leaves the current
        // color.
        switch (m_Data.upgradeNum) {
            case 1: m_UnitNameBack.color = new Color(191f / 255f, 192f / 255f, 215f / 255f); break;
            case 2:
            case 3: m_UnitNameBack.color = new Color(70f / 255f, 199f / 255f, 40f / 255f); break;
            case 4:
            case 5: m_UnitNameBack.color = new Color(71f / 255f, 184f / 255f, 1f); break;
            case 6:
            case 7:
            case 8: m_UnitNameBack.color = new Color(185f / 255f, 94f / 255f, 1f); break;
            case 9:
            case 10:
            case 11: m_UnitNameBack.color = new Color(1f, 200f / 255f, 31f / 255f); break;
            case 12: m_UnitNameBack.color = new Color(224f / 255f, 52f / 255f, 52f / 255f); break;
        }

        // Fractions under 0.01 hide the fill sprite instead of drawing a sliver.
        float PerExp = TableDataManager.instance.get_ExpTableData(m_Data.level).get_UnitExpPer(m_Data.exp);
        if (PerExp >= 0.01f) {
            m_ExpBar.Value = PerExp;
        }
        else {
            m_ExpBar.slicedSpriteBar.gameObject.SetActive(false);
        }

        set_Event(false);
    }

    /// <summary>
    /// Creates the unit icon only once, so calling set_UnitCard again reuses it.
    /// </summary>
    void make_UnitIcon() {
        if (m_UnitIcon != null)
            return;

        m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, DefineClass.gUIZFrontPos);
        m_UnitIcon.set_UnitData(m_Data);
        m_UnitIcon.hide_Level(true);
        m_UnitIcon.collider.enabled = false;
    }

    /// <summary>
    /// Clears the blocked flags and the on-card use counter so the card accepts input again.
    /// </summary>
    public void Init() {
        notHave = false;
        MaxLv = false;
        bUpdate_Break = false;
        m_UseItemCnt = 0;
    }

    /// <summary>
    /// With true, the card is marked as lacking items. With false, it checks the level cap and, if
    /// reached, masks the card and blocks further use.
    /// </summary>
    public void set_Event(bool _release) {
        if (_release) {
            bUpdate_Break = true;
            notHave = true;
        }
        else {
            bool isMaxLv = false;

            // The cap rises by 5 per transcend; for example, a base cap of 60 with 2 transcends
            // gives 70.
            int nCurrentMaxLevel = UserMain.instance.unitMaxLv + (m_Data.TranscendCount * 5);

            // Max means the cap level plus exp one short of that level's requirement, which is the
            // value increase_UnitExp clamps to.
            if (nCurrentMaxLevel <= m_nCurrentLv && m_nCurrentExp >= TableDataManager.instance.get_ExpTableData(m_nCurrentLv).unitExp - 1)
                isMaxLv = true;

            if (isMaxLv) {
                bUpdate_Break = true;
                bContinueUseCntUpdate = false;
                m_Mask.SetActive(true);
                m_ExpMaxText.text = TextData.InventoryText[3];
                MaxLv = true;
            }
        }
    }

    /// <summary>
    /// Applies one item's exp locally without waiting for the server and queues the bar animation.
    /// </summary>
    void increase_UnitExp() {
        m_UseItemCnt++;
        m_nCurrentExp += TableDataManager.instance.get_EtcItemTableData(expWindow.SelectTableID).val;

        PreExp = m_ExpBar.Value;
        TargetExp = 0f;

        RunTime = 0f;
        // Each pass through the loop is one level-up while exp covers the current level's
        // requirement; TargetExp gains a full bar per level.
        while (m_nCurrentExp >= TableDataManager.instance.get_ExpTableData(m_nCurrentLv).unitExp) {
            int nCurrentLvMaxLv = GetUnitMaxLevel();
            if (m_nCurrentLv < nCurrentLvMaxLv) {
                m_nCurrentLv += 1;
                m_UnitLevel.text = string.Format(TextData.StatInfoText[16], m_nCurrentLv);
                TargetExp += 1f;
            }
            else {
                // At the cap, exp is pinned just below the requirement, which ends the loop and
                // lets set_Event detect max level.
                m_nCurrentExp = TableDataManager.instance.get_ExpTableData(m_nCurrentLv).unitExp - 1;
                break;
            }
        }
        TargetExp += TableDataManager.instance.get_ExpTableData(m_nCurrentLv).get_UnitExpPer(m_nCurrentExp);

        UpdateFlag = true;

        set_Event(false);

        // Runs on every single use, including each pass of the max-up loop.
        m_UpdateDel();
    }

    int GetUnitMaxLevel() {
        int CurrentLvMaxLv = UserMain.instance.unitMaxLv + (m_Data.TranscendCount * 5);
        return CurrentLvMaxLv;
    }

    /// <summary>
    /// The max button spends items one at a time until set_Event sets bUpdate_Break at max level,
    /// then sends them all in one request.
    /// </summary>
    void increse_UnitExpMaxUp() {
        if (notHave || MaxLv) {
            if (notHave) {
                pop_HaveCountLackAlert();
            }
            if (MaxLv) {
                pop_ExpMaxAlert();
            }
            return;
        }

        int nCurrentLvMaxLv = GetUnitMaxLevel();
        if (m_nCurrentLv >= nCurrentLvMaxLv) {
            // Already at the cap level, but not flagged max because exp is not yet full, so a
            // popup is shown instead.
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[9]);
            return;
        }

        nContinueUseCnt = 0;
        bContinueUseCntUpdate = true;

        // Each pass counts one item to send; bContinueUseCntUpdate is cleared when max is reached,
        // so no later pass adds to the count.
        while (bUpdate_Break == false) {
            if (m_nCurrentLv >= nCurrentLvMaxLv)
                break;

            if (bContinueUseCntUpdate)
                nContinueUseCnt++;

            increase_UnitExp();
        }

        set_UseItemCount();
        HideTextFlag = true;

        UseExpItem();
    }

    //아이템 소모
    void Touch_Down()
    {
        // Rejects the press when the card is blocked, when the selected item type does not match,
        // or when none of the selected item is held.
        if (notHave || MaxLv) { return; }

        if (GameData.SelectedItemType != MoneyType.EtcIt && expWindow.SelectTableID >> 4 != 0) {
            PopUpManager.instance.addTimePopDialog("Item Type Error");
            return;
        }

        if (UserMain.instance.get_EtcItemCount(expWindow.SelectTableID) <= 0) {
            Debug.Log("expWindow.SelectTableID : " + expWindow.SelectTableID);
            PopUpManager.instance.addTimePopDialog(TextData.InventoryText[5]);
            return;
        }

        bTouch = true;
        nContinueUseCnt = 0;
        // The owner is frozen for the whole gesture, and unfreezing happens only through
        // UseExpItem or the server reply.
        m_FreezingDel();
        m_Time = System.DateTime.Now;   //마지막 입력시간 기록
        m_DelayTime = System.DateTime.Now;
        m_Delay = 200;
        bUpdate_Break = false;      //브레이크 No
        touchStartPos = Input.mousePosition;
        // From here Touch_Update runs every input frame until Touch_Release unsubscribes it.
        tk2dUIManager.Instance.OnInputUpdate += Touch_Update;
    }



    /// <summary>
    /// Handles the long press. It stops when max is reached, cancels when the finger drags, and
    /// repeats uses with a shrinking gap.
    /// </summary>
    void Touch_Update() {
        if (bUpdate_Break) {
            Touch_Release();
            return;
        }

        if (bTouch == true) {
            float moveAreaY = Mathf.Abs(touchStartPos.y - Input.mousePosition.y);
            // A vertical move of 20 px or more counts as a drag, so neither the repeat nor the tap
            // on release will fire.
            if (moveAreaY >= 20f) {
                bTouch = false;
            }
        }

        System.TimeSpan minus = System.DateTime.Now - m_Time;

        // After the first second, each frame divides the gap by the elapsed whole seconds, with a
        // floor of 50 ms. For example, 200 ms stays 200 during the first second, then drops to 100
        // and 50 once two seconds have passed.
        if (minus.Seconds >= 1 && bTouch) {
            m_Delay = m_Delay / minus.Seconds;
            if (m_Delay < 50)
                m_Delay = 50;

            System.TimeSpan minus2 = System.DateTime.Now - m_DelayTime;
            // Only the millisecond part of the time since the last repeat is compared against the
            // gap.
            if (minus2.Milliseconds > m_Delay) {
                m_DelayTime = System.DateTime.Now;
                increase_UnitExp();
                set_UseItemCount();
                nContinueUseCnt++;
            }
        }
    }

    /// <summary>
    /// Ends the gesture. A tap that made no repeat and did not drag spends exactly one item before
    /// the request is sent.
    /// </summary>
    void Touch_Release() {
        tk2dUIManager.Instance.OnInputUpdate -= Touch_Update;

        if (!MaxLv && !notHave && nContinueUseCnt == 0 && bTouch == true) {
            increase_UnitExp();
            set_UseItemCount();
            nContinueUseCnt++;
        }
        bTouch = false;
        HideTextFlag = true;
        UseExpItem();
    }

    /// <summary>
    /// Sends the pending count under the unit's ID, or unfreezes at once when the count is zero;
    /// the count is cleared either way.
    /// </summary>
    private void UseExpItem() {
        if (nContinueUseCnt != 0)
            NetManager.instance.Send_UseEtcIt(0, expWindow.SelectTableID, nContinueUseCnt, m_Data.unitTableID, 0, recieve_UseExpItem);
        else
            m_UnFreezingDel();

        nContinueUseCnt = 0;
    }

    /// <summary>
    /// Overwrites the locally predicted level and exp with the server's values and stores the item
    /// count it returns.
    /// </summary>
    private void recieve_UseExpItem(Dictionary<string, object> _pData) {
        int tarGrade = JsonDecode.toInt(JsonKey.TarGrd, _pData);
        int tarExp = JsonDecode.toInt(JsonKey.TarExp, _pData);
        int EtcItIdx = JsonDecode.toInt(JsonKey.EtcItIdx, _pData);
        int EtcItcnt = JsonDecode.toInt(JsonKey.EtcItCnt, _pData);
        m_Data.setUpdateExp(tarGrade, tarExp);
        m_nCurrentLv = m_Data.level;
        m_nCurrentExp = m_Data.exp;

        UserMain.instance.updateSeverPoint(MoneyType.EtcIt, EtcItIdx, EtcItcnt);

        m_UnFreezingDel();
    }

    /// <summary>
    /// Shows the running total in yellow at full alpha; setting HideTextFlag afterwards starts the
    /// fade.
    /// </summary>
    void set_UseItemCount() {
        m_UseItemCntText.gameObject.SetActive(true);
        m_UseItemCntText.text = string.Format(TextData.StatInfoText[6], m_UseItemCnt);
        m_aniColor = Color.yellow;
        m_UseItemCntText.color = m_aniColor;
    }

    //만렙메세지 팝업
    void pop_ExpMaxAlert() {
        // Also attached to the card's click, so it does nothing unless the card has been flagged
        // max.
        if (!MaxLv)
            return;

        PopUpManager.instance.addTimePopDialog(TextData.InventoryText[3]);
    }
    //보유수량 부적 메세지 팝업
    void pop_HaveCountLackAlert() {
        if (!notHave)
            return;

        PopUpManager.instance.addTimePopDialog(TextData.InventoryText[5]);
    }

    /// <summary>
    /// During the tutorial, a click on a card that has used nothing is treated as a tap, which
    /// spends one item.
    /// </summary>
    void Touch_TutoNextClick() {
        if (TutoManager.instance.IsPlay && m_UseItemCnt == 0) {
            bTouch = true;
            Touch_Release();
        }
    }

    /// <summary>
    /// Disables both touch targets, so the owner can stop input while a request is pending.
    /// </summary>
    public void Freeze() {
        m_UnitCardObj.enabled = false;
        m_ExpMaxUpBtn.enabled = false;
    }

    public void UnFreeze() {
        m_UnitCardObj.enabled = true;
        m_ExpMaxUpBtn.enabled = true;
    }

    /// <summary>
    /// Frees only the unit icon made by make_UnitIcon.
    /// </summary>
    public void Release() {
        m_UnitIcon.Release();
    }
}
