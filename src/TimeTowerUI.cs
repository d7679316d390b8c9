/*
 * Shows the six time-tower dungeons and keeps them refreshed once a second. The first BringIn asks
 * the server for the dungeon list. The response stores the data, builds the six items, fills them
 * from the table data and starts a coroutine that refills them every second. Dismiss sets
 * m_bDismiss so the next BringIn starts that coroutine again. Call_Coroutine defers the start to
 * OnEnable while the object is inactive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TimeTowerUI : UIBase
{

    public Transform[] m_listTrans;
    public GameObject m_listObj;

    List<TowerListItem> m_TowerList = new List<TowerListItem>();

    public override void Save_UI()
    {
        // Saves only the UI type with default values; Load_UI restores nothing.
        m_SaveFormData = new UISaveForm(m_uiInfoType, 0, SortType.Max, null, null, Vector3.zero);
        GameData.UISaveQueue.Add(m_uiInfoType, m_SaveFormData);
    }
    public override void Load_UI()
    {
    }
    public override void refreshValue()
    {
        // 돌아오면 갱신
        set_Data();
    }

    /// <summary>
    /// Set by Dismiss so that the next BringIn starts update_CheckTime again.
    /// </summary>
    bool m_bDismiss;
    Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

    public override void BringIn()
    {
        base.BringIn();
        UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
        UIManager.instance.hide_BotBtn(true);

        if (m_bInit == false)
        {
            m_bInit = true;
            NetManager.instance.Send_GetDgnLst(DungeonType.TimeTower, recive_GetDgnLst);
        }
        else
        {
            if (m_bDismiss)
            {
                Call_Coroutine();
                m_bDismiss = false;
            }
        }

		// Runs on every BringIn, placing icons for three time-tower system events at an offset
		// from the upper-left anchor.
		EventManager.instance.set_SysOpEventDicIcon(
			new Con_Nomal_Idx[] { Con_Nomal_Idx.TIMETOWER_DGN_REWARD, Con_Nomal_Idx.TIMETOWER_ENTERCNT, Con_Nomal_Idx.TIMETOWER_ALLOPEN },
			dic_evtIconObj, transform, new Vector3(19, -85, -5), tk2dBaseSprite.Anchor.UpperLeft, 1f);
    }

    /// <summary>
    /// StartCoroutine needs an active object, so for an inactive one the start is deferred to OnEnable.
    /// </summary>
    void Call_Coroutine()
    {
        // 비활성 그룹에서는 코루틴을 실행하지 않고 활성화될 때 실행한다(재우기 옵션도 끈다)
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(update_CheckTime());
        }
        else
        {
            m_bPendingCoroutine = true;
        }
    }

    /// <summary>
    /// Set when a start is requested while inactive. OnEnable consumes it and also clears
    /// m_bDismiss, so a following BringIn doesn't start a second loop.
    /// </summary>
    bool m_bPendingCoroutine;

    void OnEnable()
    {
        if (m_bPendingCoroutine)
        {
            m_bPendingCoroutine = false;
            m_bDismiss = false;
            StartCoroutine(update_CheckTime());
        }
    }

    void recive_GetDgnLst(Dictionary<string, object> _pData)
    {
        UserMain.instance.set_DungeonData(_pData);
        set_Data();

        //서버 타임체크 시작
        Call_Coroutine();
		
		//현재 LobbyMenu의 붉은 이펙트를 다시 체크함.
		UIManager.instance.refreshMenuControl();
    }

    IEnumerator update_CheckTime()
    {
        // The loop never ends on its own; it runs until its coroutines are stopped.
        while (true)
        {
            // TimeTower 의 시간은 클라이언트만 체크
            check_Time();

            yield return new WaitForSeconds(1.0f);
        }
    }

    public override void Dismiss()
    {
        base.Dismiss();

        m_bDismiss = true;
    }

    public override void backPopUp()
    {
        base.backPopUp();
    }




    void makeDungeonList()
    {
        GameObject itemObj = null;
        TowerListItem tItem = null;
        // Needs at least six entries in m_listTrans; each item is given its index through
        // initItem.
        for (int i = 0; i < 6; ++i)
        {
            itemObj = UnityEngine.GameObject.Instantiate(m_listObj) as GameObject;
            itemObj.transform.parent = m_listTrans[i];
            itemObj.transform.localPosition = Vector3.zero;

            tItem = itemObj.GetComponent<TowerListItem>();
            tItem.initItem(i);

            m_TowerList.Add(tItem);
        }
    }

    void set_Data()
    {
        if (m_TowerList.Count == 0)
        {
            // 최초 표시일 땐 만들기
            makeDungeonList();
        }

        WorldTableData tTableData;
        int arridx = 0;
        StageData srcData;
        int tableIdx;
        for (int i = 0; i < 6; ++i)
        {
            // Tower i uses stage index i*8+1, so towers 0 to 5 use 1, 9, 17, 25, 33 and 41;
            // StageData turns this into the world table index.
            arridx = i * 8 + 1;

            srcData = new StageData(DungeonType.TimeTower, arridx, 0);
            tableIdx = srcData.worldIndex;
            tTableData = TableDataManager.instance.get_WorldTableData(tableIdx);
            m_TowerList[i].set_DungeonData(tTableData);
        }
    }

    /// <summary>
    /// Indexes m_TowerList directly, so set_Data must have built the six items first;
    /// recive_GetDgnLst calls set_Data before starting the loop.
    /// </summary>
    void check_Time()
    {
        WorldTableData tTableData;
        int arridx = 0;
        StageData srcData;
        int tableIdx;
        for (int i = 0; i < 6; ++i)
        {
            arridx = i * 8 + 1;

            srcData = new StageData(DungeonType.TimeTower, arridx, 0);
            tableIdx = srcData.worldIndex;
            tTableData = TableDataManager.instance.get_WorldTableData(tableIdx);
            m_TowerList[i].set_DungeonData(tTableData);
        }
    }
}
