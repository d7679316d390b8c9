/*
 * Shows a boss's name, grade text, grade star and icon, plus one reward icon per slot in
 * m_GetItemIconTr, and can animate those rewards. set_Unit builds the boss icon once and creates
 * reward icons only for slots not yet filled, reading item IDs from DefineClass.BoxGradeItemIndex
 * by grade and slot. When animation is requested, each icon shrinks in turn. itemEffectEndDel runs
 * at the end of each shrink, reloads that icon's data for the current grade and bounces it back.
 * Release hands the icons back and empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeCompanyBossInfoWindow : MonoBehaviour {
    public TextLabel m_BossNameText;
    public Transform m_BossIconTr;
    public TextMesh m_BossGradeText;
    public tk2dSprite m_BossGradeStarImg;
    public TextMesh m_GetItemTitleText;
    public Transform[] m_GetItemIconTr;

    private FreeCompanyMonIcon m_FreeMonIcon;
    private UnitTableData m_UnitTable;
    private int m_nBossTableID;
    private List<Item_IconObj> m_GetItemList = new List<Item_IconObj>();
    
    /// <summary>
    /// Starts at -1 so the first set_Unit call, whatever its grade, counts as a grade change.
    /// </summary>
    private int m_nGradeNum = -1;
    private int gradeNum
    {
        get { return m_nGradeNum; }
    }

    public void set_Unit(int _tableID, int _grade, bool _bAni)
    {
        m_nBossTableID = _tableID;
        m_UnitTable = TableDataManager.instance.get_UnitTable(m_nBossTableID);
        
        if (m_UnitTable != null)
        {
            m_BossNameText.text = m_UnitTable.name;
            m_BossGradeText.text = TextData.FreeCompanyText[_grade];
        }

        // The star sprite is looked up with the grade plus one, so grade 0 asks for index 1.
        m_BossGradeStarImg.SetSprite(TextData.getSpriteName(TextData.Star, _grade + 1));

        // Moves the star right by half its rendered width and keeps its y and z, so a star 120
        // wide ends at local x 60.
        float x = m_BossGradeStarImg.renderer.bounds.size.x / 2f;
        m_BossGradeStarImg.transform.localPosition = new Vector3(x, m_BossGradeStarImg.transform.localPosition.y, m_BossGradeStarImg.transform.localPosition.z);
        
        if(m_FreeMonIcon == null)
        {
            GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/FreeCompanyMonIcon")) as GameObject;
            m_FreeMonIcon = obj.GetComponent<FreeCompanyMonIcon>();
            m_FreeMonIcon.transform.parent = m_BossIconTr;
            m_FreeMonIcon.transform.localScale = Vector3.one;
            m_FreeMonIcon.transform.localPosition = Vector3.zero;
        }

        m_FreeMonIcon.set_UnitData(_tableID, _grade);

        if (m_nGradeNum != _grade)
        {
            m_nGradeNum = _grade;

            for (int i = 0; i < m_GetItemIconTr.Length; i++)
            {
                // Only slots beyond the icons already made are created here; existing icons get
                // their data in itemEffectEndDel.
                if (m_GetItemList.Count <= i)
                {
                    Item_IconObj obj = UIManager.instance.MakeItemIconObj(m_GetItemIconTr[i], Vector3.zero);
                    obj.transform.localScale = Vector3.one;
                    m_GetItemList.Add(obj);

                    MoneyType itemType = MoneyType.EtcIt;
                    int itemID = DefineClass.BoxGradeItemIndex[gradeNum, i];
                    m_GetItemList[i].set_IconData(itemType, itemID);
                    m_GetItemList[i].hide_HaveNum(true);
                }
            }
        }

        if (_bAni)
        {
            for (int i = 0; i < m_GetItemList.Count; i++)
            {
                m_GetItemList[i].gameObject.transform.localScale = Vector3.one;

                // Each icon shrinks to zero over 0.3 seconds, delayed 0.2 seconds per index, so
                // the third icon starts at 0.4 seconds.
                TransAni.Scale(m_GetItemList[i].gameObject).set(Vector3.zero, 0.3f, i * 0.2f,
                                                new EasingFunction(TransType.easeInOutElastic), null, null, itemEffectEndDel);
            }

            EffectManager.instance.addUIOneShotEffect("mix_00", m_BossIconTr, new Vector3(0, 0, -5f));
        }
    }

    void itemEffectEndDel(Trans tr)
    {
        for (int i = 0; i < m_GetItemList.Count; i++)
        {
            // Finds which list entry the finished animation belongs to, so its slot index can pick
            // the item ID.
            if (m_GetItemList[i].gameObject == tr.Obj)
            {
                MoneyType itemType = MoneyType.EtcIt;
                int itemID = DefineClass.BoxGradeItemIndex[gradeNum, i];
                m_GetItemList[i].set_IconData(itemType, itemID);
                m_GetItemList[i].hide_HaveNum(true);
                TransAni.Scale(tr.Obj).set(Vector3.one, 0.3f, 0, new EasingFunction(TransType.easeInBounce), null, null, null);

                EffectManager.instance.addUIOneShotEffect("mix_02", tr.Obj.transform, new Vector3(0, 0, -5f));
                break;
            }
        }
    }

    public void Release()
    {
        if (m_FreeMonIcon != null)
            m_FreeMonIcon.Release();

        for (int i = 0; i < m_GetItemList.Count; i++)
            m_GetItemList[i].Release();

        m_GetItemList.Clear();
    }
}
