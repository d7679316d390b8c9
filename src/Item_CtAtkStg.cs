/*
 * Draws one stage entry in a stage list: the boss thumbnail, stage name, entry point cost, star
 * count, info text and a scrollable row of drop reward icons. set_Data fills the entry and builds
 * the icons only when none exist yet, so Release must run before the entry is refilled with new
 * icons. A press and release counts as a selection only when the pointer moved less than 20 units
 * vertically, which separates a tap from a drag of the scroll list.
 */
using UnityEngine;
using System.Collections.Generic;

public class Item_CtAtkStg : MonoBehaviour
{
    private const string OnImgName      = "CommonBG_52";
    private const string OffImgName     = "CommonButton_nOff";

    public StageTableData   StgData;
    public TextChkReLine    TxtStgName;
    public TextMesh         TxtEnterPoint;
    public TextMesh         TxtRewardText;
    public TextMesh         m_EnemyInfoText;
    public TextLabel        TxtTltInfoText;
    public StageExtraRewardObj    StgExtRwd;
    public GameObject       InfoParentObj;

    public tk2dUIItem       BtnStg;
    public tk2dUIItem       BtnEnemyLstPop;
    public tk2dSlicedSprite ImgBtnStg;

    public GameObject[]     StarLst;

    /// <summary>
    /// Callback given the stage index when the entry is tapped.
    /// </summary>
    private Del_voidselect  delSelect;

    //보상 아이콘 위치 조정,
    public tk2dSprite BossOutLine;
    public Transform  TrRewardObjLst;
    Item_IconObj BossThumIcon = null;

    public List<Item_IconObj>  RewardObjLst;
    public Transform BottomDecoTrans;
    public Transform[] LeftRightImg;
    public tk2dUIScrollableArea m_ScrollArea;
    public float BottomYPos;

    bool m_binit = false;

    #region SelfCodes
    /// <summary>
    /// Stays true while a press may still count as a tap; Touch_Move clears it when the pointer
    /// drags.
    /// </summary>
    bool bTouch = false;
    Vector3 touchStartPos;
    #endregion

    public void set_Data(StageTableData _StgData, Del_voidselect _delSelect)
    {
        StgData = _StgData;
        delSelect = _delSelect;

        // The button handlers are added only on the first call, so repeated set_Data calls do not
        // stack them.
        if (m_binit == false)
        {
            BtnStg.OnDown += Touch_Down;
            BtnStg.OnRelease += Touch_Release;
            BtnEnemyLstPop.OnClick += Touch_CtAtkEnemyMonLst;
        }

        int nStgIndex = StgData.stageIndex;

        #region 보상 아이템 테이블에서 찾아서 보상 아이템을 표시한다.
        // The boss icon is built only while none exists; Release clears it so the next set_Data
        // builds it again.
        if (BossThumIcon == null)
        {
            BossThumIcon = UIManager.instance.MakeItemIconObj(this.transform, new Vector3(-182.3f, -1f, -1f));
            BossThumIcon.transform.localScale = Vector3.one * 0.9f;
            BossThumIcon.set_IconData(MoneyType.Mon, StgData.bossMonIndex);
            BossThumIcon.set_BossIcon(false);

            UnitTableData UnitData = TableDataManager.instance.get_UnitTable(StgData.bossMonIndex);
            if (UnitData != null)
            {
                if (UnitData.monGroupType == MonGroupType.CTBoss)   BossOutLine.SetSprite("Storymode_4");
                else                                                BossOutLine.SetSprite("Storymode_3");

                BossThumIcon.set_BossIcon(UnitData.monGroupType == MonGroupType.CTBoss);
                if(UnitData.monGroupType == MonGroupType.CTBoss)
                    BossThumIcon.transform.localScale = Vector3.one * 0.85f;
            }
        }

        #endregion

        // 추가보상
        TxtRewardText   .text = TextData.NewStageUIText[10];
        m_EnemyInfoText .text = TextData.StageUIText[46];
        TxtTltInfoText  .text = StgData.stageInfo;

        // Every line after the first is indented by four spaces.
        string[] infoLst = TxtTltInfoText.text.Split('\n');
        string infoStrs = infoLst[0];
        for (int i = 1; i < infoLst.Length; ++i)
            infoStrs += ("\n    " + infoLst[i]);

        TxtTltInfoText.textMesh.text = infoStrs;

        // At least three lines are assumed for layout. Example: 2 lines give BottomYPos = -270 + 3
        // * -24 = -342, and the side images move to y = (-342 + 120) / 2 - 120 = -231.
        int InfoTextCnt = infoLst.Length;
        if (InfoTextCnt < 3)    InfoTextCnt = 3;

        BottomYPos = (-270f + InfoTextCnt * (-24));
        BottomDecoTrans.transform.localPosition = new Vector3(0, BottomYPos, 0);

        for (int i = 0; i < LeftRightImg.Length; ++i)
        {
            Transform LeftRightTr = LeftRightImg[i];

            Vector3 ImgPos = LeftRightTr.localPosition;
            ImgPos.y = (BottomYPos + 120f) / 2f - 120f;
            LeftRightTr.localPosition = ImgPos;
        }

        TxtEnterPoint   .text = StgData.needPoint.ToString();
        StgExtRwd       .set_IconPos(nStgIndex);

        // Without the extra reward icon, the stage name gets a wider limit of 250.
        if (StgExtRwd.gameObject.activeSelf == false)
            TxtStgName.m_nMaxWidth = 250;

        TxtStgName.text = StgData.stageName;

        int nStarNum = UserMain.instance.get_StageStarNum(nStgIndex);
        // Only the first nStarNum stars are switched on; none are switched off here.
        for (int i = 0; i < nStarNum; ++i)
            StarLst[i].SetActive(true);

        #region 아이템 보상 UI표시
        // Reward icons are built only while the list is empty, so Release must clear it before
        // another stage's rewards can show.
        if (RewardObjLst.Count == 0)
        {
            if (TableDataManager.instance.Dic_ctAtkDropTableData.ContainsKey(nStgIndex) == true)
            {
                List<CtAtkDropData> m_rewardData = TableDataManager.instance.Dic_ctAtkDropTableData[nStgIndex];

                Dictionary<MoneyType, Dictionary<int,int>> _mergeDropList = new Dictionary<MoneyType, Dictionary<int, int>>();

                for (int i = 0; i < m_rewardData.Count; ++i)
                {
                    // Currency drops appear once per currency type whatever the drop count; other
                    // drop types get one icon per row.
                    switch ((MoneyType)m_rewardData[i].ItTp)
                    {
                        case MoneyType.Alchemy:
                        case MoneyType.Gold:
                        case MoneyType.GoBell:
                        case MoneyType.ClrTk:
                        case MoneyType.WtBell:
                            {
                                if (_mergeDropList.ContainsKey((MoneyType)m_rewardData[i].ItTp) == false)
                                {
                                    // 재화별로 한번만 추가한다
                                    _mergeDropList[(MoneyType)m_rewardData[i].ItTp] = null;

                                    make_RewardIconObj(m_rewardData[i]);
                                }
                            }
                            break;
                        default:
                            {
                                make_RewardIconObj(m_rewardData[i]);
                            }
                            break;
                    }
                }

                // 드랍 아이템 총 개수
                m_ScrollArea.ContentLength = 85f * RewardObjLst.Count;
            }
        }

        #endregion

        set_select(false);

        m_binit = true;
    }

    private void make_RewardIconObj(CtAtkDropData _data)
    {
        // Icons are laid left to right from the current count: the first at x = -177, the second
        // at -92.
        Item_IconObj RwdIcon = UIManager.instance.MakeItemIconObj(TrRewardObjLst, new Vector3(85f * RewardObjLst.Count - 177f, 0, 0f));
        RwdIcon.transform.localScale = Vector3.one * 0.8f;

        switch ((MoneyType)_data.ItTp)
        {
            // Alchemy icons are built with index 0 instead of the drop's item index.
            case MoneyType.Alchemy:
                RwdIcon.set_IconData((MoneyType)_data.ItTp, 0);
                break;
            default:
                RwdIcon.set_IconData((MoneyType)_data.ItTp, _data.ItIdx);
                break;
        }

        RwdIcon.hide_HaveNum(true);

        RewardObjLst.Add(RwdIcon);
    }

    private void Touch_Down()
    {
        bTouch = true;

        // Touch_Move is hooked to the per-frame input update for as long as the press lasts.
        touchStartPos = Input.mousePosition;
        tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
    }

    private void Touch_Move()
    {
        if (bTouch)
        {
            float temp = Mathf.Abs(touchStartPos.y - Input.mousePosition.y);
            // A vertical drag of 20 units or more cancels the tap.
            if (temp >= 20f)
            {
                bTouch = false;
            }
        }
    }

    private void Touch_Release()
    {
        // Unhooks the move check before deciding whether the press was a tap.
        tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;
        if (bTouch)
        {
            if (StgData == null)
                return;

            if (delSelect != null)
                delSelect(StgData.stageIndex);
        }
    }

    public void set_select(bool _select)
    {
        // Deselecting hides the info panel, but selecting does not show it here.
        if (_select == false)   InfoParentObj.SetActive(_select);

        if (_select)    ImgBtnStg.SetSprite(OnImgName);
        else            ImgBtnStg.SetSprite(OffImgName);
    }

    /// <summary>
    /// Clearing both the list and the boss reference lets the next set_Data rebuild them.
    /// </summary>
    public void Release()
    {
        for (int i = 0; i < RewardObjLst.Count; ++i)
            RewardObjLst[i].Release();
        RewardObjLst.Clear();

        if (BossThumIcon != null)
        {
            BossThumIcon.Release();
            BossThumIcon = null;
        }
    }

	#region CbtAttack EnemyLst
	public void Touch_CtAtkEnemyMonLst()
	{
		PopupData popData = new PopupData(string.Empty);
		// The popup is given only the stage index.
		popData.set_Object(StgData.stageIndex);
		
		PopUpManager.instance.addPopDialog(PopUpUI.StgEnemyLstPopup, popData);
	}
	#endregion
}
