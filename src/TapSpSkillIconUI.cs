/*
 * A skill icon that treats a press as a tap only if the finger stays nearly still. Touch_Down
 * records the position and hooks Touch_Move into tk2d's per-frame input update. Touch_Release
 * unhooks it and passes the table data to the click delegate.
 */
using UnityEngine;

//TapSkillIconUI
// 인게임에서 드래그 한 스킬에 대해서 처리하는 객체
public class TapSpSkillIconUI : MonoBehaviour
{
    public GameObject m_SelectSprite;
    public tk2dSprite m_skillIcon;
    public tk2dUIItem m_btn;

    private TapSpSkillTableData m_pTabledata;
    private TapSpSkillIconDel TouchClickDel;

    private bool m_bSelect;

    void Start()
    {
        m_btn.OnDown += Touch_Down;
        m_btn.OnRelease += Touch_Release; 
    }

    public TapSpSkillTableData tableData
    {
        get { return m_pTabledata; }
    }
    public void setData(TapSpSkillTableData _pData, TapSpSkillIconDel _del, bool bSelect)
    {
        m_pTabledata = _pData;
        TouchClickDel = _del;
        m_skillIcon.SetSprite(TextData.getSpriteName(TextData.TapSkill,m_pTabledata.TapIdx -1 ));

        // The property setter also shows or hides the selection sprite.
        selectIcon = bSelect;
    }

    public bool selectIcon
    {
        get { return m_bSelect; }
        set { m_bSelect = value;
        m_SelectSprite.SetActive(value);
        }
    }

    private bool bTouch;

    private Vector3 touchStartPos;    // 터치다운 되었을 때
    private void Touch_Down()
    {
        bTouch = true;
        touchStartPos = Input.mousePosition;
        // Touch_Move is added on each press and removed on each release, so it runs only while the
        // icon is held.
        tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
        Debug.Log("Touch_Down() : " + touchStartPos);

    }

    // 드래그 중에 움직여 버리면 취소 시키기 
    private void Touch_Move()
    {
        if (bTouch)
        {
            // Only horizontal movement counts. For example, a press at x 100 is cancelled at x 116
            // (diff 16) but still counts as a tap at x 115.
            float diff = Mathf.Abs(touchStartPos.x - Input.mousePosition.x) ;
            if (diff >= 16f)
            {
                bTouch = false;
            }
        }
    }
    private void Touch_Release()
    {
        tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;
        Debug.Log("Touch_Release()");
        // Touch_Move has already been unhooked above, so an early return for a selected icon
        // leaves nothing subscribed.
        if (selectIcon) return; 
        if(bTouch && TouchClickDel != null)
        {
            TouchClickDel(m_pTabledata);
        }
    }
}
