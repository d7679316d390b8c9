/*
 * Places a tooltip for a team skill icon. set_TeamSkillInfoWindow picks the buff text, sizes the
 * backgrounds to fit it, caches the size, and centers the window above the icon. It then clamps x
 * to a fixed band, flips the window below the icon if it would go past the top, and caps z at
 * -1100.
 */
using UnityEngine;

public class TeamSkillInfoWindow : MonoBehaviour
{
    public TextReSize m_TitleText;
    public TextLabel m_InfoText;
    public tk2dSlicedSprite m_BackImg;
    public tk2dSlicedSprite m_InfoBackImg;
    TeamSkillTableData m_TeamSkillTable;
    int m_nTableListIndex;
    float m_fTotalWid;
    float m_fTotalHei;
    public float wid {
        get {
            return m_fTotalWid;
        }
    }
    public float hei {
        get {
            return m_fTotalHei;
        }
    }

    public void set_TeamSkillInfoWindow(TeamSkillIcon _icon)
    {
        m_TeamSkillTable = TableDataManager.instance.List_TeamSkillTableData[_icon.listIndex];
        // buffName and buffInfo hold two entries each: index 1 is for bottom icons and index 0 for
        // every other position.
        m_nTableListIndex = _icon.skillPosType == TeamSkillPosType.Bottom ? 1 : 0;

        m_TitleText.text = m_TeamSkillTable.buffName[m_nTableListIndex];
        m_InfoText.text = m_TeamSkillTable.buffInfo[m_nTableListIndex];
        
        // The resize must happen before dimensions are read below, or wid and hei would hold the
        // previous text's size.
        set_BackImgSize();
        
        m_fTotalWid = m_BackImg.dimensions.x;
        m_fTotalHei = m_BackImg.dimensions.y;

        Vector3 pivotPos = _icon.transform.position;

        float xPos = pivotPos.x - (wid / 2);
        float zPos = pivotPos.z - 150f;
        float yPos = pivotPos.y + (45f + hei);

        ///// GUI 영역을 확정시킴
        float halfGuiWid = 492f;
        // The allowed band is -2492 to -1508. For example, a 300-wide window with xPos -1700 would
        // end at -1400, so it is moved back to -1808.
        float maxEnableXposR = -2000f + halfGuiWid;
        float minEnableXposR = -2000f - halfGuiWid;
        float screenYPosMax = (DefineClass.SCREEN_HEI - 40) / 2;

        // x pos Over
        if (xPos < minEnableXposR)
        {
            xPos = minEnableXposR;
        }
        else if (xPos + wid > maxEnableXposR)
        {
            xPos = maxEnableXposR - wid;
        }
        // Y pos Over
        if (yPos > screenYPosMax)
        {
            // If the window would rise past the top, it is placed 45 below the icon instead.
            yPos = pivotPos.y - 45f;
        }
        if (zPos > -1100f)
        {
            // This sets zPos to exactly -1100; for example, -1000 becomes -1100.
            zPos += -1100f - zPos;
        }
        this.transform.position = new Vector3(xPos, yPos, zPos);

    }

    void set_BackImgSize()
    {
        float height = m_InfoText.GetHeightSize();
        // The text height gets 60 of padding for the outer back and 12 for the inner back, so a
        // text height of 100 gives 160 and 112.
        m_BackImg.dimensions = new Vector2(m_BackImg.dimensions.x, height + 60);
        m_InfoBackImg.dimensions = new Vector2(m_InfoBackImg.dimensions.x, height + 12);
    }
}
