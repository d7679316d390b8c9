/*
 * Lists the stages of the CtAtk dungeon type and lets the player sweep the selected stage with
 * clear tickets or start a normal battle on it. On the first bring-in it builds one list item for
 * every CtAtk stage in the stage table and selects one. set_selectStgBtn lays the items out
 * vertically, expands the selected one, scrolls the list to it and updates the ticket count, the
 * star tint and whether the start button is shown. While auto-retry is on, Update calls
 * Touch_gameStart on every frame; that method stops auto-retry when a check fails and leaves the
 * screen when all checks pass.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_CtAtkStgEnterList : UIBase
{

    public tk2dUIItem BtnClTk1;  //클리어 티켓 토글버튼
    public tk2dUIItem BtnClTk10; //클리어 티켓 토글버튼
    public tk2dUIItem ExtBtn;    //나가기버튼

    public tk2dUIItem BattleStartBtn;

    public TextChkReLine TxtClrTkTlt;
    public TextMesh TxtClrTkHavePoint; //가진 클리어 티켓 개수
    public EasyFontTextMesh TxtClrTkCount; //클리어 티켓 스위프 개수

    int m_EnterSweepCount;

    public Transform TrStgList; //스테이지 리스트

    public tk2dSprite[] ClrTkImgLst; //원하는 것 이미지 변경
    public tk2dUIScrollableArea m_ScrollArea;

    Item_CtAtkStg selectStgBtn;

    const string ReStgItemPath = "UI_RH/ListItem/CtAtkStgListItem";

    public const float STG_ITEM_YSIZE = 120;


    List<Item_CtAtkStg> StgBtnLst = new List<Item_CtAtkStg>();

    /// <summary>
    /// Start runs once for the component, so the click handlers are attached only once.
    /// </summary>
    void Start()
    {
        BtnClTk1.OnClick += Touch_ClrTk1;
        BtnClTk10.OnClick += Touch_ClrTk10;
        BattleStartBtn.OnClick += Touch_gameStart;
        ExtBtn.OnClick += Touch_OutEvent;
    }

    public override void BringIn()
    {
        base.BringIn();

        UIManager.instance.hide_BotBtn(true);
        // The first bring-in builds the items; later visits re-apply the current selection so the
        // layout is redone.
        if (!m_bInit)
        {
            set_TextData();

            make_StgItem();

            m_bInit = true;
        }

        else if (selectStgBtn != null)
        {
            set_selectStgBtn(selectStgBtn.StgData.stageIndex);
        }
    }

    /// <summary>
    /// Redraws each item's reward state, the selection layout and the held ticket count.
    /// </summary>
    public override void refreshValue()
    {
        base.refreshValue();

        for (int i = 0; i < StgBtnLst.Count; i++)
        {
            StgBtnLst[i].StgExtRwd.refresh_State();
        }

        if (selectStgBtn != null)
        {
            set_selectStgBtn(selectStgBtn.StgData.stageIndex);
        }
        set_TextData();

    }

    public override void backPopUp()
    {
        base.backPopUp();
        for (int i = 0; i < StgBtnLst.Count; i++)
        {
            StgBtnLst[i].Release();
        }
    }

    /// <summary>
    /// Retries on every frame while auto-retry is on; a failed point or bag check stops auto-retry,
    /// which ends the loop.
    /// </summary>
    void Update()
    {
        if (GameData.bAutoRetry)
        {
            Touch_gameStart();
        }
    }


    void make_StgItem()
    {
        Dictionary<int, StageTableData>.Enumerator StgEnum = TableDataManager.instance.Dic_StageTableData.GetEnumerator();

        if (StgBtnLst.Count == 0)
        {
            int selStgIdx = 0;
            // The selection comes from the current stage if it is a CtAtk stage, otherwise from
            // the user's saved CtAtk stage index.
            if(GameData.SelectStage != null && GameData.SelectStage.dungeonType == DungeonType.CtAtk)
            {
                selStgIdx = GameData.SelectStage.stageIndex;
            }
            else
            {
                selStgIdx = UserMain.instance.ctAtkStageIndex;
            }

            Object reStgItem = Resources.Load(ReStgItemPath);

            while (StgEnum.MoveNext())
            {
                if (StgEnum.Current.Value.stageData.dungeonType != DungeonType.CtAtk)continue;

                // If no index was found, the first CtAtk stage in the dictionary's enumeration
                // order is selected.
                if (selStgIdx == 0)
                {

                    selStgIdx = StgEnum.Current.Value.stageIndex;

                }

                GameObject obj = Instantiate(reStgItem) as GameObject;
                Transform t_rans = obj.transform;


                Item_CtAtkStg StgItemBtn = obj.GetComponent<Item_CtAtkStg>();
                //스테이지 타겟 행 트랜스폼 부모 지정
                t_rans.parent = TrStgList;

                //행 스테이지 데이타 셋팅
                StgItemBtn.set_Data(StgEnum.Current.Value,set_selectStgBtn);
                //리스트 안에다가 넣기
                StgBtnLst.Add(StgItemBtn);
            }
            // This runs while m_bInit is still false, because BringIn sets it only after
            // make_StgItem, so positions are set instantly and the selected info panel opens
            // directly.
            set_selectStgBtn(selStgIdx);
        }

    }

    void set_TextData()
    {
        TxtClrTkTlt.text = TextData.UserPointText[(int)MoneyType.ClrTk]; //클리어 티켓 타이틀

        TxtClrTkHavePoint.text = UserMain.instance.playerPoint(MoneyType.ClrTk).ToString();

    }

    void set_selectStgBtn(int _stgIdx)
    {
        if (selectStgBtn != null && selectStgBtn.StgData.stageIndex != _stgIdx)
        {
            selectStgBtn.set_select(false);
        }

        // Rows start at y 149 and step down 120 each, so 3 collapsed rows sit at 149, 29 and -91
        // and leave startY at -211, which gives a scroll length of 211 + 149 = 360.
        float startY = 149.0f;

        for (int i = 0; i < StgBtnLst.Count; i++)
        {
            Vector3 pos = new Vector3(-131, startY, -1);
            if (!m_bInit)
            {
                StgBtnLst[i].transform.localPosition = pos;
            
            }
            else
            {
                // After the first layout, rows move over 0.2 seconds; check_OpenEvent runs as each
                // move ends and opens only the selected row's info panel.
                TransManager.instance.Get(StgBtnLst[i].gameObject, true).position.set(pos, 0.2f, check_OpenEvent);
			}
            startY -= STG_ITEM_YSIZE;
            if (_stgIdx == StgBtnLst[i].StgData.stageIndex)
            {
                selectStgBtn = StgBtnLst[i];
                // The selected row adds its expanded height to the offset of every row below it.
                startY += selectStgBtn.BottomYPos + 80;
                // The list is moved so that the selected row lands where the first row sits; for
                // example, with i = 2 the row is at y -91 and the list at y 240, which sums to
                // 149.
                pos = new Vector3(131, STG_ITEM_YSIZE * i, 0);
                if (!m_bInit)
                    selectStgBtn.InfoParentObj.SetActive(true);
                TransManager.instance.Get(TrStgList.gameObject, true).position.set(pos, 0.2f);
            }

        }
        m_ScrollArea.ContentLength = (startY * -1) + 149.0f;

        if (selectStgBtn != null)
        {
            selectStgBtn.set_select(true);

            m_EnterSweepCount = selectStgBtn.StgData.get_clrtkCnt();
            TxtClrTkCount.Text = string.Format(TextData.StageUIText[60], m_EnterSweepCount);

            int starNum = UserMain.instance.get_StageStarNum(selectStgBtn.StgData.stageIndex);

            // Only 3-star stages can be swept, so the sweep count is shown and the ticket icons
            // are drawn at full colour only then; otherwise the icons are grey.
            Color starSideColor = starNum == 3 ? Color.white : new Color(0.6f, 0.6f, 0.6f);

            TxtClrTkCount.gameObject.SetActive(starNum >= 3);
            for (int i = 0; i < ClrTkImgLst.Length; i++)
            {
                ClrTkImgLst[i].color = starSideColor;
            }

            // The start button shows if the stage with the previous index has at least one star,
            // or if this is stage number 1.
            starNum = UserMain.instance.get_StageStarNum(selectStgBtn.StgData.stageIndex - 1);

            BattleStartBtn.gameObject.SetActive(starNum != 0 || selectStgBtn.StgData.stageData.stageNum == 1);

        }
    }

    void check_OpenEvent(Trans _trans)
    {
        if (selectStgBtn.gameObject == _trans.Obj.gameObject)
        {
            selectStgBtn.InfoParentObj.SetActive(true);
        }
    }

    void Touch_ClrTk1()
    {
        set_ClrTk(1);
    }
    void Touch_ClrTk10()
    {
        // Uses the stage's own sweep count, and falls back to 1 when that count is 0.
        set_ClrTk(m_EnterSweepCount == 0 ? 1 : m_EnterSweepCount);
    }


    /// <summary>
    /// Opens the sweep result only if the stage has 3 stars, the player holds enough tickets and
    /// enough WtBell (needPoint times the ticket count, so 6 × 10 = 60) and the alchemy bag is not
    /// full; a full bag offers a jump to the inventory.
    /// </summary>
    void set_ClrTk(int _clrtk)
    {

        if (selectStgBtn == null) return;

        if (selectStgBtn.StgData == null) return;

        int starType = UserMain.instance.get_StageStarNum(selectStgBtn.StgData.stageIndex);
        if (starType < 3) return;

        if (!UserMain.instance.checkPlayerPoint(MoneyType.ClrTk, _clrtk)) return;

        if (!UserMain.instance.checkPlayerPoint(MoneyType.WtBell, selectStgBtn.StgData.needPoint * _clrtk)) return;

        int max = (int)UserMain.instance.playerPoint(MoneyType.AlchemyBagSize);

        if (UserMain.instance.GetBagAlchemyDic().Count >= max)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.AlchemyUIText[35], ResultGoInven));
            return;
        }

        // The chosen stage and ticket count are handed to the sweep screen through GameData.
        GameData.SelRequestData = null; //셋팅했던 요청데이타는 없앤다.

        GameData.SelectStage = selectStgBtn.StgData.stageData;
        GameData.UseTicketNum = _clrtk;
		UIManager.instance.addUIMenu(UI_InfoType.ResultSweep);
    }

    void Touch_gameStart()
    {
        if (!UserMain.instance.checkPlayerPoint(MoneyType.WtBell, selectStgBtn.StgData.needPoint))
        {
            if (GameData.bAutoRetry == true)
            {
                UIManager.instance.stop_AutoRetry();
            }
            return;
        }

        // A full alchemy bag blocks the start, shows the inventory prompt and stops auto-retry.
        int max = (int)UserMain.instance.playerPoint(MoneyType.AlchemyBagSize);

        if (UserMain.instance.GetBagAlchemyDic().Count >= max)
        {
            PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, TextData.AlchemyUIText[35], ResultGoInven));
            if (GameData.bAutoRetry == true)
            {
                UIManager.instance.stop_AutoRetry();
            }
            return;
        }

        GameData.SelRequestData = null;         //셋팅했던 요청데이타는 없앤다.

        GameData.SelectStage = selectStgBtn.StgData.stageData;

        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.NormalStageSetPartyEnter);
    }

    void ResultGoInven(PopResult _result, object _param)
    {
        if (_result == PopResult.Yes)
        {
            UIManager.instance.Dismiss_UI();
            UIManager.instance.addUIMenu(UI_InfoType.Inventory_Main);

            // After switching screens, the alchemy tab is opened only if the inventory really
            // became the current UI.
            UIBase temp = UIManager.instance.NowUiBase();
            if (temp.uiInfoType == UI_InfoType.Inventory_Main)
                (temp as UI_Inventory).SetOnClickAlchemyTab();
        }
    }



    void Touch_OutEvent()
    {
        UIManager.instance.release_UI();

        UIManager.instance.BringIn_UI();
    }
}
