/*
 * Navigation hint whose text is StageUIText at 50 plus the guide type's value; clicking its button
 * passes the type to the delegate given in set_Data.
 */
using UnityEngine;

public class ResultNavigationObj : MonoBehaviour
{
    public TextLabel m_GuideText;
    public tk2dUIItem m_LinkBtn;

    private NavitaionGuideType m_Type;
    public NavitaionGuideType type
    {
        get { return m_Type; }
    }

    private GuideNavigationLinkDel m_LinkDel = null;

    public void set_Data(NavitaionGuideType _type, GuideNavigationLinkDel _del)
    {
        m_Type = _type;
        m_LinkDel = _del;

        m_LinkBtn.OnClick += LinkBtn;
        m_GuideText.text = TextData.StageUIText[50 + (int)_type];
    }

    public void LinkBtn()
    {
        if (m_LinkDel != null)
        {
            m_LinkDel(m_Type);
        }
    }
}
