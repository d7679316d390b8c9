/*
 * Guide panel whose title, text and image are picked by offsetting the guide type's integer value;
 * the link button passes the type to the caller's delegate.
 */
using UnityEngine;

public class ResultGuideObj : MonoBehaviour
{
    public TextMesh m_TitleText;
    public tk2dSprite m_GuideImg;
    public TextLabel m_GuideText;
    public tk2dUIItem m_LinkBtn;

    private GuideObjType m_Type;
    private GuideLinkDel m_Del = null;

    public void set_Data(GuideObjType _type, GuideLinkDel _del)
    {
        // The handler is added on every call, so calling set_Data twice fires LinkBtn twice per
        // click.
        m_LinkBtn.OnClick += LinkBtn;

        m_Type = _type;
        // Title and body come from offsets 33 and 37, so type 1 reads entries 34 and 38.
        m_TitleText.text = TextData.StageUIText[33 + (int)_type];
        m_GuideText.text = TextData.StageUIText[37 + (int)_type];

        m_GuideImg.SetSprite("" + "Guide_" + (int)_type);

        if (m_Type == GuideObjType.TouchControl)
        {
            m_LinkBtn.gameObject.SetActive(false);
            m_GuideImg.transform.localPosition = new Vector3(0, 30, -10);
        }


        m_Del = _del;
    }

    public void LinkBtn()
    {
        if (m_Del != null)
        {
            m_Del(m_Type);
        }
    }
}
