/*
 * Result screen for rank battles, Colosseum battles and Challenge Tower battles, chosen by
 * BattleManager's battle state when it is brought in. BringIn fills the win or lose image, party
 * icons, rank or league text and reward icons in one pass, and backPopUp releases the icons and
 * empties both lists that BringIn fills. The OK button and back key release the battle, end the
 * game state and, for a Challenge Tower run, reopen the tower menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvpResult_Clear : UIBase
{
	public tk2dSprite m_resultSprite;

	public GameObject[] m_winShowObjs;

	public Transform RankInfoTr;

	public TextMesh m_getExp;
	public TextReSize TxtConsecutive;
    // 투기장 리그 승급 표시
    public TextReSize TxtColosseumLeagueUp;

    public tk2dSprite m_rankPointSprite;

	public tk2dUIScrollableArea UnitListScroll;
	public Transform m_UnitListTr;
	public Transform m_DropItemTr;
	public tk2dUIItem m_Btn_Ok;
    public tk2dUIItem m_BtnDamageInfo;

    public tk2dSprite IconChallengeTowerMode;

    private List<StageClear_IconObj> m_aUnitList = new List<StageClear_IconObj>();
	private List<Item_IconObj> m_GetItemList = new List<Item_IconObj>();

    /// <summary>
    /// Format for the Challenge Tower mode icon sprite; the mode's integer value fills the
    /// placeholder, so mode 2 gives "Challenge_2".
    /// </summary>
    private string MODE_STR = "Challenge_{0}";


    public override void BringIn()
    {
        base.BringIn();

        m_resultSprite.SetSprite(uiInfoType == UI_InfoType.RankBattle_Win ? TextData.WinTextImg : TextData.LoseTextImg);
        set_PartyUnitList();

        TxtConsecutive.gameObject.SetActive(false);
        TxtColosseumLeagueUp.gameObject.SetActive(false);
        RankInfoTr.gameObject.SetActive(true);

        IconChallengeTowerMode.gameObject.SetActive(false);

        // Both stay 0 unless the Colosseum non-league-up branch or the rank battle branch sets
        // them, and upDownRank later decides whether the first win object is shown.
        int rankScore = 0;
        int upDownRank = 0;

        // 투기장 
        if (BattleManager.instance.battleState == BattleState.ColosseumOfBloodBattleResult)
        {
            if (ColosseumOfBloodManager.instance.LeagueUp == true)
            {
                TxtColosseumLeagueUp.gameObject.SetActive(true);
                RankInfoTr.gameObject.SetActive(false);

                string strResult = string.Empty;
                // Results 0, 1 and 2 become the symbols below, and a separator follows only
                // indexes 0 and 1, which fits three results; for example [1, 2, 0] gives "O / X /
                // ─".
                for (int i = 0; i < ColosseumOfBloodManager.instance.LeagueUpResult.Count; ++i)
                {
                    if (ColosseumOfBloodManager.instance.LeagueUpResult[i] == 0)
                    {
                        strResult += "─";
                    }
                    else if (ColosseumOfBloodManager.instance.LeagueUpResult[i] == 1)
                    {
                        strResult += "O";
                    }
                    else if (ColosseumOfBloodManager.instance.LeagueUpResult[i] == 2)
                    {
                        strResult += "X";
                    }

                    if (i < 2)
                    {
                        strResult += " / ";
                    }
                }

                // The league-up line uses StatInfoText[55] with a label from
                // CounterAttackUIText[21] and the result string; the rank panel is hidden in this
                // case.
                TxtColosseumLeagueUp.text = string.Format(TextData.StatInfoText[55], TextData.CounterAttackUIText[21], strResult);
            }
            else
            {
                // 랭킹 부분의 UI 위치가 연승 표시에 따라서 달라진다.
                if (ColosseumOfBloodManager.instance.Consecutive <= 1)
                {
                    RankInfoTr.localPosition = new Vector3(-80, 49, 0);
                }
                else
                {
                    RankInfoTr.localPosition = new Vector3(-145, 49, 0);

                    TxtConsecutive.gameObject.SetActive(true);
                    TxtConsecutive.text = string.Format(TextData.CounterAttackUIText[32], ColosseumOfBloodManager.instance.Consecutive, ColosseumOfBloodManager.instance.ConsecutivePoint);
                }

                rankScore = ColosseumOfBloodManager.instance.LeagueRankScore;
                // Change in league score, new minus old: 1200 after 1150 gives 50 and uses
                // StatInfoText[14], while 1120 after 1150 gives -30 and uses StatInfoText[55].
                upDownRank = rankScore - ColosseumOfBloodManager.instance.BeforeLeagueRankScore;

                if (upDownRank >= 0)
                {
                    m_getExp.text = string.Format(TextData.StatInfoText[14], rankScore, upDownRank);
                }
                else
                {
                    m_getExp.text = string.Format(TextData.StatInfoText[55], rankScore, upDownRank);
                }
            }
        }
        // 도전의 탑
        else if (BattleManager.instance.battleState == BattleState.ChallengeTowerBattleResult)
        {
            RankInfoTr.gameObject.SetActive(false);
            TxtColosseumLeagueUp.gameObject.SetActive(true);

            // 전투 모드 아이콘
            IconChallengeTowerMode.gameObject.SetActive(true);

            ChallengeTowerConceptData selectConceptData = ChallengeTowerManager.instance.GetSelectConceptData();

            TxtColosseumLeagueUp.text = selectConceptData.StgName;

            IconChallengeTowerMode.SetSprite(string.Format(MODE_STR, (int)selectConceptData.Mode));
        }
        else
        {
            RankInfoTr.localPosition = new Vector3(-80, 49, 0);

            rankScore = RankBattleManager.instance.myRankData.RkNum;
            // Rank numbers count down as the player climbs, so the change is old minus new: moving
            // from rank 50 to rank 42 gives 8.
            upDownRank = RankBattleManager.instance.m_nBeforRankNum - rankScore;
            m_getExp.text = string.Format(TextData.StatInfoText[14], rankScore, upDownRank);
        }

        // The best-rank popup is checked only for the plain rank battle, not for Colosseum or
        // Challenge Tower results.
        if (BattleManager.instance.battleState != BattleState.ColosseumOfBloodBattleResult
            && BattleManager.instance.battleState != BattleState.ChallengeTowerBattleResult)
        {
            if (RankBattleManager.instance.isBestRank == true)
            {
                PopUpManager.instance.addPopDialog(PopUpUI.RankBestPopUp, null);
            }
        }

        // A loss hides every win object; a win hides only the first one when upDownRank is 0 or
        // less, which always happens after a Challenge Tower battle since that branch leaves it at
        // 0.
        if (uiInfoType == UI_InfoType.RankBattle_Lose)
        {
            for (int i = 0; i < m_winShowObjs.Length; ++i)
                m_winShowObjs[i].SetActive(false);
        }
        else
        {
            if (upDownRank <= 0)
            {
                m_winShowObjs[0].SetActive(false);
            }
        }

        // Colosseum shows two rewards side by side at x -50 and 50; Challenge Tower shows one
        // centred icon only when an item count above 0 came back; a rank battle shows an
        // action-power icon only when the reward is positive, left at the position MakeItemIconObj
        // gave it.
        if (BattleManager.instance.battleState == BattleState.ColosseumOfBloodBattleResult)
        {
            Item_IconObj getIcon = UIManager.instance.MakeItemIconObj(m_DropItemTr, Vector3.zero);
            getIcon.set_IconData(MoneyType.EtcIt, 65);
            getIcon.set_HaveNum(ColosseumOfBloodManager.instance.RewardPol);
            getIcon.gameObject.transform.localPosition = new Vector3(-50, 0, 0);
            m_GetItemList.Add(getIcon);

            getIcon = UIManager.instance.MakeItemIconObj(m_DropItemTr, Vector3.zero);
            getIcon.set_IconData(MoneyType.WtBell, 0);
            getIcon.set_HaveNum(ColosseumOfBloodManager.instance.RewardWtBell);
            getIcon.gameObject.transform.localPosition = new Vector3(50, 0, 0);
            m_GetItemList.Add(getIcon);
        }
        else if (BattleManager.instance.battleState == BattleState.ChallengeTowerBattleResult)
        {
            // 아이템 갯수가 0보다 크면 보상을 받은 것이다.
            if (ChallengeTowerManager.instance.RewardItemNum > 0)
            {
                Item_IconObj getIcon = UIManager.instance.MakeItemIconObj(m_DropItemTr, Vector3.zero);
                getIcon.set_IconData(MoneyType.EternityStone, ChallengeTowerManager.instance.RewardItemIndex);
                getIcon.set_HaveNum(ChallengeTowerManager.instance.RewardItemNum);
                getIcon.gameObject.transform.localPosition = Vector3.zero;
                m_GetItemList.Add(getIcon);
            }
        }
        else
        {
            if (RankBattleManager.instance.m_nRewardActPw > 0)
            {
                Item_IconObj getIcon = UIManager.instance.MakeItemIconObj(m_DropItemTr, Vector3.zero);
                getIcon.set_IconData(MoneyType.ActPw, 0);
                getIcon.set_HaveNum(RankBattleManager.instance.m_nRewardActPw);
                m_GetItemList.Add(getIcon);
            }
        }

        // These handlers are removed before being added, so each BringIn leaves one of each.
        m_Btn_Ok.OnClick -= OkBtnUI;
        m_Btn_Ok.OnClick += OkBtnUI;
        SoundManager.instance.playFxSound(SoundIndex.Gacha_result);

        // 미션 완료 팝업 받는 부분
        MissionManager.instance.showUIEndAlertPop();

        m_BtnDamageInfo.OnClick -= TouchDamageInfo;
        m_BtnDamageInfo.OnClick += TouchDamageInfo;

        // The damage-info button is always hidden for Challenge Tower results; otherwise
        // GameData.bDamageInfo decides.
        if(BattleManager.instance.battleState == BattleState.ChallengeTowerBattleResult)
        {
            m_BtnDamageInfo.gameObject.SetActive(false);
        }
        else
        {
            m_BtnDamageInfo.gameObject.SetActive(GameData.bDamageInfo);
        }
    }

    public override bool Check_BackKeyEvent()
	{
        OkBtnUI();

        return false;
	}

    /// <summary>
    /// Releases the icons created in BringIn and clears the lists.
    /// </summary>
    public override void backPopUp()
    {
        base.backPopUp();

        for (int i = 0; i < m_aUnitList.Count; ++i)
        {
            m_aUnitList[i].Release();
        }

        for (int i = 0; i < m_GetItemList.Count; ++i)
        {
            m_GetItemList[i].Release();
        }

        // BringIn appends to these lists without clearing them, so this clear is what keeps icons
        // from piling up across visits.
        m_aUnitList.Clear();
        m_GetItemList.Clear();
    }

    void set_PartyUnitList()
    {
        Object _pIconObj = Resources.Load("UI_RH/ResultUI/" + "StageClear_IconObj");

		int count = 0;
        for (int i = 0; i < GameData.battlePartyList.Count; ++i)
        {
			// Entries of 0 or less are skipped, and count tracks only placed icons so the row has
			// no gaps: a party of [5, 0, 8] places icons at -240 and -120.
			if(GameData.battlePartyList[i] <= 0)
				continue;

            GameObject _pObj = Instantiate(_pIconObj) as GameObject;
            StageClear_IconObj _pIcon = _pObj.GetComponent<StageClear_IconObj>();

            _pIcon.set_Data(GameData.battlePartyList[i], false);
            _pObj.transform.parent = m_UnitListTr;
            _pIcon.transform.localPosition = get_PartyListItemPos(count);
            m_aUnitList.Add(_pIcon);

			count++;
        }

		// The scroll length grows 120 per placed icon plus a margin of 20, so four icons give 500.
		UnitListScroll.ContentLength = (count * 120) + 20;
    }

    Vector3 get_PartyListItemPos(int _index)
    {
        return new Vector3(-240 + (_index * 120), 0, 0);
    }

    void OkBtnUI()
    {
        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
        Main.instance.set_State(MainState.EndGame);

        // 도전의 탑에서 경기를 하였고 아직 남아 있다면 도전의 탑으로 돌아가자
        UIBase pUiBase = UIManager.instance.NowUiBase();
        // This check runs after set_State, so it reads whichever UI is current after the state
        // change; the tower menu reopens only when that UI is CounterAttack, no stage is selected
        // and the dungeon type is ChallengeTower.
        if (pUiBase != null && GameData.SelectStage == null && pUiBase.uiInfoType == UI_InfoType.CounterAttack && GameData.SelectedDungeonType == DungeonType.ChallengeTower)
        {
            // 데이터 갱신 했으니 다시 표시
            UIManager.instance.addUIMenu(UI_InfoType.ChallengeTower, null);
        }
    }

    void TouchDamageInfo()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.DamageRankingVSPopUp, null);
    }
}
