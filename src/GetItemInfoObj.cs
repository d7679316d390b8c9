/*
 * Pops up a short-lived panel of acquired item icons. set_InfoObj replaces any previous icons,
 * lays the new ones out in rows of up to six and sizes the background to fit. It then punches the
 * scale and tweens the panel 650 units upward. Update counts elapsed time and, once past
 * m_fEndTime (2 seconds), releases the icons and destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetItemInfoObj : MonoBehaviour {

    #region UI
    public Transform	m_ItemIconTr;
    public TextLabel    m_InfoText;
    public tk2dSlicedSprite m_BackImg;
    #endregion

    const float minWid = 400f;

    List<Item_IconObj> m_ItemIconObjList = new List<Item_IconObj>();
    float m_fEndTime = 2f;
    float m_fRunTime = 0f;
    float runTime {
        get {
            return m_fRunTime;
        }

        set {
            m_fRunTime = value;
        }
    }

    public void set_InfoObj(List<GetItemData> _getItemDataList, float _z) {
        m_InfoText.text = TextData.ElbaText[4];

        if (m_ItemIconObjList.Count > 0) {
            Release();
        }

        for (int i = 0; i < _getItemDataList.Count; i++) {
            Item_IconObj objItem = UIManager.instance.MakeItemIconObj(m_ItemIconTr, get_Pos(i, _getItemDataList.Count));
            objItem.transform.localScale = Vector3.one;
            objItem.set_IconData(_getItemDataList[i].itemIconType, _getItemDataList[i].itemID);
            objItem.set_HaveNum((int)_getItemDataList[i].itemCount);
            m_ItemIconObjList.Add(objItem);
        }
        m_BackImg.dimensions = new Vector2(get_WidSize(_getItemDataList.Count), get_HeiSize(_getItemDataList.Count));
        transform.position = new Vector3(transform.position.x, transform.position.y, _z);
        PunchScale.Do(gameObject, Vector3.one, 0.5f, 0f);

        Vector3 vTargtPos = transform.localPosition;
        vTargtPos.y += 650f;
        TransAni.position(gameObject).set(vTargtPos, 1f, new EasingFunction(TransType.easeInQuint), 0.5f);
    }

    /// <summary>
    /// Columns are 100 apart and centred on the first row's width. For 3 items fx = -100, giving x
    /// = -100, 0 and 100. With 8 items the row is capped at 6, so fx = -250 and index 7 lands at
    /// (-150, -100).
    /// </summary>
    Vector3 get_Pos(int _index, int _totalCount) {
        int nCnt = _totalCount > 6 ? 6 : _totalCount;
        float fx = nCnt * -100 / 2f + 50f;

        int nw = _index / 6;
        int nh = _index % 6;
        return new Vector3(fx + nh * 100, nw * -100, 0f);
    }

    /// <summary>
    /// Width grows by 100 per item plus 20 and never drops below minWid. For example, 3 items give
    /// 320, which is raised to 400, and 5 items give 520.
    /// </summary>
    float get_WidSize(int _totalCount) {
        float fMaXWid = _totalCount * 100 + 20;

        if (fMaXWid < minWid) fMaXWid = minWid;

        return fMaXWid;
    }

    /// <summary>
    /// Height is a base of 170 plus 100 for each extra row of six. Zero items are clamped so the
    /// result is still 170, and 7 items give 270.
    /// </summary>
    float get_HeiSize(int _totalCount) {
        _totalCount = _totalCount - 1 < 0 ? 0 : _totalCount - 1;

        int nw = _totalCount / 6;

        return 170 + nw * 100;
    }

    void Update() {
        runTime += Time.deltaTime;

        if (runTime > m_fEndTime) {
            Release();
            Destroy(gameObject);
        }
    }

    public void Release() {
        for (int i = 0; i < m_ItemIconObjList.Count; i++) {
            if (m_ItemIconObjList[i] != null) {
                m_ItemIconObjList[i].Release();
            }
        }
        m_ItemIconObjList.Clear();
    }
}
