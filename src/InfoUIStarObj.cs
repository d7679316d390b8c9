/*
 * Shows a row of star icons centered under m_StarTr. The first call to set_Start loads the star
 * prefab and builds a pool of MAX_UNIT_EVOLUTION_NUM instances. Later calls reposition the pool
 * and show the first _starNum stars, and Release destroys the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class InfoUIStarObj : MonoBehaviour {

    public Transform m_StarTr;
    Object m_StarObj;
    List<GameObject> m_StarObjList = new List<GameObject>();
    int m_nStarNum;

    float m_fStarGap = 50;
    bool m_bInit;

    public void set_Start(int _starNum)
    {
        if(!m_bInit)
        {
            m_bInit = true;
            //최초설명시 생성.
            if( m_StarObj == null ) m_StarObj = Resources.Load(TextData.UIEffectPath("UI_StarTrans_00"));
              
            //각부분별 생성.
            for ( int i = 0; i < DefineClass.MAX_UNIT_EVOLUTION_NUM; i++ ) { GameObject obj = Instantiate(m_StarObj) as GameObject; m_StarObjList.Add(obj); }
        }

        m_nStarNum = _starNum;

        if (m_nStarNum <= 0) return;
      
        //너비 계산 
        float _size = (m_nStarNum - 1) * m_fStarGap / -2;
     
        //UI
        for ( int i = 0; i < m_StarObjList.Count; i++ )
        {
            m_StarObjList[i].transform.parent = m_StarTr;
            m_StarObjList[i].transform.localPosition = new Vector3(_size + (i * m_fStarGap), 0, 0 );
            m_StarObjList[i].SetActive( i < m_nStarNum );
        }
    }

    public void Release()
    {
        m_StarObj = null;

        for(int i = 0 ; i < m_StarObjList.Count ; i++)
        {
            Destroy(m_StarObjList[i]);
        }
        m_StarObjList.Clear();
    }
}
