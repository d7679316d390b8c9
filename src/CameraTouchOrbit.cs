/*
 * Turns the object around a target point on the vertical axis from touch drags or mouse movement,
 * and can separately ease its local pose back to a base rotation and the origin over a set time.
 */
using UnityEngine;

public class CameraTouchOrbit : MonoBehaviour
{
    float xSpeed = 25.0f;

    bool isUpdate       = false;
    Vector3 targetPos;
    
    bool m_bMoveOriPos;
    float m_fMoveTime;
    float m_fMoveEndTime;
    
    Vector3 m_vStartPos;
    Quaternion  m_qStartQuat;

    /// <summary>
    /// Records the current local pose as the start, so the return interpolates between fixed ends
    /// and finishes after _moveEndTime seconds.
    /// </summary>
    public void set_MoveOriPos( float _moveEndTime )
    {
        m_fMoveEndTime      = _moveEndTime;
        m_bMoveOriPos       = true;
        m_fMoveTime         = 0.0f;
        m_vStartPos         = transform.localPosition;
        m_qStartQuat        = transform.localRotation;
    }

    public void setTarget(bool isOn, Vector3 _target)
    {
        isUpdate = isOn;
        targetPos = _target;
    }

    void LateUpdate()
    {
        if(m_bMoveOriPos)
        {
            m_fMoveTime += Time.deltaTime;
            
            if(m_fMoveTime >= m_fMoveEndTime)
                m_bMoveOriPos   = false;
                
            // The fraction can exceed 1 on the last frame; Lerp and Slerp clamp it, so the pose
            // lands on the base.
            transform.localRotation = Quaternion.Slerp( m_qStartQuat, DefineClass.Rotate180 , (m_fMoveTime / m_fMoveEndTime));
            transform.localPosition = Vector3.Lerp( m_vStartPos, Vector3.zero , (m_fMoveTime / m_fMoveEndTime));
        }
        
        if(isUpdate)
        {
            if (Input.touchCount > 0)
            {
                if(Input.touches[0].phase == TouchPhase.Moved)
                {
                    // Turn in degrees equals horizontal drag in pixels times 25 times frame time.
                    transform.RotateAround(targetPos, Vector3.up, Input.touches[0].deltaPosition.x * xSpeed * Time.deltaTime);
                }
            }
            else
            {
                // With no touches, horizontal mouse movement drives the same orbit.
                transform.RotateAround(targetPos, Vector3.up, Input.GetAxis(TextData.MouseX) * xSpeed * Time.deltaTime);
            }        
        }
    }
}
