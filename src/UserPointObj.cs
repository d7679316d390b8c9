/*
 * Shows one currency icon and its amount, and hides itself for MoneyType.None.
 */
using UnityEngine;

public class UserPointObj : MonoBehaviour
{
    public tk2dSprite m_MoneyType;
    public TextMesh m_MoneyCountNum;

    MoneyType m_Type;
    long m_lCountNum;

    /// <summary>
    /// The icon and the text are rewritten only when the type or count differs from the cached
    /// values, including the field defaults before the first call.
    /// </summary>
    public void set_MoneyType(MoneyType _type, long _count)
    {
        if (_type == MoneyType.None)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);

            if (_type != m_Type)
            {
                m_Type = _type;
                UIManager.set_UserPointIconType(m_MoneyType, m_Type);
            }
            if (_count != m_lCountNum)
            {
                m_lCountNum = _count;
                m_MoneyCountNum.text = m_lCountNum.ToString();
            }
        }
    }    
}
