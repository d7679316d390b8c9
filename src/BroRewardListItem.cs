/*
 * A selectable row for one linked player that tells a tap from a drag. On press it stores the
 * pointer position and subscribes Touch_Move to tk2d's per-frame input update. A vertical move of
 * 20 units or more cancels the tap. On release it unsubscribes and, if the tap still stands,
 * passes this row to the delegate given to Initialize. The alarm object mirrors the player's
 * CheckReward flag.
 */
using UnityEngine;

public class BroRewardListItem : MonoBehaviour
{
    public BroData m_BroData;
    public BroInfo m_BroInfo;
    public tk2dUIItem m_RewardViewBtn;
    public GameObject m_RewardAlarm;
    public GameObject m_SelectObj;

    Delegate_Object m_Del;

    bool bTouch;
    Vector3 touchStartPos;
    void Start()
    {
        m_RewardViewBtn.OnDown += this.Touch_Down;
        m_RewardViewBtn.OnRelease += this.Touch_Release;
    }

    void Touch_Down()
    {
        bTouch = true;
        touchStartPos = Input.mousePosition;
        // The subscription is added on each press and removed in Touch_Release.
        tk2dUIManager.Instance.OnInputUpdate += this.Touch_Move;
    }

    void Touch_Move()
    {
        if (bTouch)
        {
            float absY = Mathf.Abs(touchStartPos.y - Input.mousePosition.y);

            // Only vertical movement counts. Example: a press at y 100 and a pointer now at y 125
            // gives 25, which is at least 20 and cancels the tap.
            if (absY >= 20f)
            {                
                bTouch = false;
            }
        }
    }

    void Touch_Release()
    {
        tk2dUIManager.Instance.OnInputUpdate -= this.Touch_Move;
        if (bTouch)
        {
            RewardViewWindow();
        }
    }

    public void Initialize(ref BroData _data, int _listIndex, Delegate_Object _del)
    {
        m_BroData = _data;
        m_BroInfo.set_Data(m_BroData);
        m_Del = _del;

        check_RewardAlarm();
    }

    public void set_Select(bool _bSelect)
    {
        m_SelectObj.SetActive(_bSelect);
    }

    void RewardViewWindow()
    {
        // If no delegate was passed to Initialize, a tap does nothing.
        if (m_Del != null)
        {
            m_Del(this);
        }
    }

    public void Release()
    {
        m_BroInfo.Release();
    }

    public void check_RewardAlarm()
    {
        m_RewardAlarm.SetActive(m_BroData.CheckReward);
    }
}
