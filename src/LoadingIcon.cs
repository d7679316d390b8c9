using UnityEngine;

public class LoadingIcon : MonoBehaviour {

    Vector3 m_EndRoateAngle = new Vector3(0, 0, -360);
    Vector3 m_RoateAngle = Vector3.zero;

    //이동할 거리, 걸리는 시간
    float m_fRunTime = 0;
    float m_fEndTime = 1;

    float m_fAniValue = 0;		//얼마나 움직일지

    bool m_bOne = false;
	// Update is called once per frame
	void Update () {
        //목표 * (현제 시간 * 현제 시간) 어느 정도 움직여줄지
        m_fAniValue = (m_fEndTime * (m_fRunTime * m_fRunTime));

        m_RoateAngle = m_fAniValue * m_EndRoateAngle;

        transform.rotation = Quaternion.Euler(m_RoateAngle);

        //현제 시간 증가
        m_fRunTime += Time.deltaTime;
        if (m_fEndTime < m_fRunTime)
        {
            // Subtracting rather than zeroing keeps the overshoot, so the cycle restarts without
            // dropping frame time.
            m_fRunTime -= m_fEndTime;
        }

    }
}
