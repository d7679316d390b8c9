/*
 * Passes enter events from its own collider, trigger or solid, to the delegate set by init; events
 * that arrive before init are dropped.
 */
using UnityEngine;

public class MultiWideEnterCol : MonoBehaviour
{
    private Delegate_Collider m_ColliderDel;

    public void init(Delegate_Collider _del)
    {
        m_ColliderDel = _del;
    }

    void OnTriggerEnter(Collider col)
    {
        if (null != m_ColliderDel)
        {
            m_ColliderDel(col);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        OnTriggerEnter(col.collider);
    }
}
