/*
 * Popup listing a history row for each free company entry whose reward was taken. BringIn
 * subscribes the back button and builds the rows only while m_bInit is false. backPopUp and the
 * device back button route back through UIManager, and backPopUp also releases the rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeCompanyGetItemPopup : UIBase {
    public tk2dUIItem m_BackBtn;

    public tk2dUIScrollableArea m_ScrollArea;
    public Transform m_Tr;
    List<FreeCompanyData> m_FreeCompanyList;
    UnityEngine.Object m_ListObj;
    float START_X = -300f;
    float GAP_X = 350f;
    Vector3 m_ItemPos = Vector3.zero;
    List<FreeCompanyGetItemHis> m_FreeCompanyGetItemHis = new List<FreeCompanyGetItemHis>();

    List<FreeCompanyData> freeCompanyList
    {
        get { return m_FreeCompanyList;  }
        set { m_FreeCompanyList = value; }
    }

    public override void BringIn()
    {
        base.BringIn();

        if (!m_bInit)
        {
            m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;

            init();
        }
    }

    public override void backPopUp()
    {
        base.backPopUp();
        Release();
    }

    public override void DeviceBackBtn()
    {
        base.DeviceBackBtn();
        UIManager.instance.TouchBackUIBtn();
    }

    void init()
    {
        freeCompanyList = FreeCompanyManager_2.instance.freeCompanyList;

        if (m_ListObj == null)
        {
            m_ListObj = Resources.Load("UI_RH/ListItem/FreeCompanyGetItemHis");
        }

        // Entry 0 is skipped, and the scan stops at the first entry with bGetItem false, so only a
        // leading run of taken rewards is listed.
        for (int i = 1; i < freeCompanyList.Count; i++)
        {
            // Row positions use i - 1, so entry 1 sits at START_X -300 and entry 2 at 50.
            if (freeCompanyList[i].bGetItem)
                make_ListItem(freeCompanyList[i], i - 1);
            else
                break;
        }
        
        // Each row takes 350 units, plus a 10 margin, so three rows give 1060.
        m_ScrollArea.ContentLength = m_FreeCompanyGetItemHis.Count * GAP_X + 10;
    }

    void make_ListItem(FreeCompanyData _data, int _index)
    {
        GameObject obj = Instantiate(m_ListObj) as GameObject;
        obj.transform.parent = m_Tr;
        obj.transform.localScale = Vector3.one;
        
        m_ItemPos.x = START_X + (GAP_X * _index);
        obj.transform.localPosition = m_ItemPos;
        FreeCompanyGetItemHis hisObj = obj.GetComponent<FreeCompanyGetItemHis>();
        hisObj.set_List(_data);

        m_FreeCompanyGetItemHis.Add(hisObj);
    }

    void Release()
    {
        for (int i = 0; i < m_FreeCompanyGetItemHis.Count; i++)
        {
            m_FreeCompanyGetItemHis[i].Release();
        }
    }
}
