/*
 * Shows the guild battle rank reward table as a scrolling list. BringIn loads the list item prefab
 * once and creates one item per reward row from TableDataManager, stepping down 108 units from y
 * 148 and alternating the background decoration. Start hooks the out button to the shared back
 * handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_GuildBattleRankReward : UIBase 
{
    public Transform m_Tr;

    public tk2dUIScrollableArea m_ScrollArea;

    public tk2dUIItem m_OutBtn;

    //------------------------------------------

    Object m_ListObj;

    //------------------------------------------

    int START_Y = 148;
    int GAP_Y = 108;

    //------------------------------------------

    //개발 편의를 위해 Start로.
    void Start () 
    {
        m_OutBtn.OnClick += UIManager.instance.TouchBackUIBtn;
    }

    public override void BringIn()
    {
        base.BringIn();
        if (!m_bInit)
        {
            m_bInit = true;
            // The prefab must load before set_List, which instantiates it once per row.
            m_ListObj = (UnityEngine.Object)Resources.Load("UI_RH/ListItem/GuildBattleRewardListItem");

            set_List();
        }
    }

    private void set_List()
    {
        List<GuildBattleRewardData> gbDatas = TableDataManager.instance.get_GuildBattleRewardList();

        GuildBattleRewardListItem obj_Slot;
        Vector3 posVec = Vector3.zero;

        for (int i = 0; i < gbDatas.Count; i++)
        {
            obj_Slot = ((GameObject)GameObject.Instantiate(m_ListObj)).GetComponent<GuildBattleRewardListItem>();

            obj_Slot.transform.parent = m_Tr;
            obj_Slot.transform.localScale = Vector3.one;

            // Rows step downward from 148; three rows sit at 148, 40 and -68.
            posVec.y = START_Y + i * -GAP_Y;
            obj_Slot.transform.localPosition = posVec;

            obj_Slot.set_ListItem(gbDatas[i]);
            obj_Slot.set_BackDeco(i % 2 == 0);
        }

        // Content length is 40 + 108 per row + 10, so three rows give 374.
        m_ScrollArea.ContentLength = 40 + (GAP_Y * gbDatas.Count) + 10;
    }
}
