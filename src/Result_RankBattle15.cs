/*
 * Shows the outcome of a ranked match: a win or lose banner, a result per round, the point change
 * and the dropped items. BringIn builds this only on the first call, guarded by m_isBroughtIn. OK
 * and back both end the battle, and backPopUp releases the item icons.
 */
using UnityEngine;
using System.Collections.Generic;

public class Result_RankBattle15 : UIBase
{
    public tk2dSprite m_resultSprite;
    public GameObject[] m_winShowObjs;

    public tk2dSprite[] m_RoundResult;

    public TextMesh m_getPoint;

    public tk2dSprite m_rankPointSprite;

    public Transform m_DropItemTr;
    public tk2dUIItem m_Btn_Ok;

    List<Item_IconObj> m_GetItemList = new List<Item_IconObj>();
    /// <summary>
    /// This is one shared vector. Only x is changed, so y and z stay 0 for every item.
    /// </summary>
    Vector3 listItemPos = Vector3.zero;
    float listGap = 95;
    bool m_isBroughtIn = false;

    public override void BringIn()
    {
        base.BringIn();

        if (m_isBroughtIn)
            return;
        m_isBroughtIn = true;

        m_resultSprite.SetSprite(this.uiInfoType == UI_InfoType.RankBattle15_Win ? TextData.WinTextImg : TextData.LoseTextImg);

        set_RoundResult();

        int prePoint = RankBattle15Manager.instance.myRankData.point;
        int diffPoint = RankBattle15Manager.instance.getPoint;

        // Gains use one format with the old points and the gain. Zero or a loss uses a nested
        // format built around the diff.
        if (diffPoint > 0)
        {
            m_getPoint.text = string.Format(TextData.StatInfoText[14], prePoint, diffPoint);
        }
        else
        {
            m_getPoint.text = TextData.FormatText(TextData.StatInfoText[7], prePoint, TextData.FormatText(TextData.StatInfoText[22], diffPoint));
        }

        // A point loss flips the first win object upside down and hides the second.
        if (diffPoint < 0)
        {
            m_winShowObjs[0].transform.localScale = new Vector3(m_winShowObjs[0].transform.localScale.x, -m_winShowObjs[0].transform.localScale.y, m_winShowObjs[0].transform.localScale.z);
            m_winShowObjs[1].gameObject.SetActive(false);
        }

        for (int i = 0; i < RankBattle15Manager.instance.getItemDataList.Count; i++)
        {
            Item_IconObj obj = UIManager.instance.MakeItemIconObj(m_DropItemTr, Vector3.zero);
            obj.set_IconData(RankBattle15Manager.instance.getItemDataList[i].itemIconType, 0);
            obj.set_HaveNum(RankBattle15Manager.instance.getItemDataList[i].itemCount);
            obj.transform.localPosition = get_ListItemPos(i, RankBattle15Manager.instance.getItemDataList.Count);
            m_GetItemList.Add(obj);
        } 

        m_Btn_Ok.OnClick += OkBtnUI;
        SoundManager.instance.playFxSound(SoundIndex.Gacha_result);
        MissionManager.instance.showUIEndAlertPop();

    }

    Vector3 get_ListItemPos(int _index, int _maxCount)
    {
        // Centers n items around x = 0. For example, with n = 3 and gap 95 the items sit at -95, 0
        // and 95.
        listItemPos.x = (-listGap * _maxCount / 2f) + listGap / 2f + (_index * listGap);

        return listItemPos;
    }

    public override bool Check_BackKeyEvent()
    {
        OkBtnUI();

        return false;
    }

    public override void backPopUp()
    {
        base.backPopUp();
        for (int i = 0; i < m_GetItemList.Count; i++)
        {
            m_GetItemList[i].Release();
        }
    }

    void set_RoundResult()
    {
        for (int i = 0; i < m_RoundResult.Length; i++)
        {
            // Each round sprite reads the flag at the same index, so bRoundResult must have at
            // least as many entries as there are sprites.
            m_RoundResult[i].SetSprite(RankBattle15Manager.instance.bRoundResult[i] ? TextData.WinTextImg : TextData.LoseTextImg);
        }
    }

    void OkBtnUI()
    {
        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
        Main.instance.set_State(MainState.EndGame);
    }

}
