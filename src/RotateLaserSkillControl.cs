/*
 * A laser that spins m_RotateTr about its y axis and hits objects with the target tag, each at
 * most once per m_nCheckLoopTime seconds, until the end time. The first skill entry supplies the
 * spin time, end time and total angle. hitObjDic stores, for each object, the run time from which
 * it may be hit again.
 */
using UnityEngine;
using System.Collections.Generic;

public class RotateLaserSkillControl : BaseSkillControl
{
    public float m_nCheckLoopTime = 1.0f;
    public Transform m_RotateTr;
    float m_rotateTime;
    float m_fEndTime;
    Dictionary<GameObject, float> hitObjDic = new Dictionary<GameObject, float>();


    float endTime
    {
        get { return m_fEndTime; }
        set { m_fEndTime = value; }
    }



    Vector3 m_vRotateAngle;

    Vector3 rotateAngle
    {
        get { return m_vRotateAngle; }
        set { m_vRotateAngle = value; }
    }
    float m_fTotalRotateAngle;
    float totalRotateAngle
    {
        get { return m_fTotalRotateAngle; }
        set { m_fTotalRotateAngle = value; }
    }

    Quaternion m_qStartQuat;
    Quaternion startQuat
    {
        get { return m_qStartQuat; }
        set { m_qStartQuat = value; }
    }

    Quaternion m_qEndQuat;
    Quaternion endQuat
    {
        get { return m_qEndQuat; }
        set { m_qEndQuat = value; }
    }


    public override void InitSkill(UnitSkillCmdData _data)
    {
        base.InitSkill(_data);

        // Values 0 and 1 are in tenths of a second, so 20 becomes 2 seconds; value 2 is in
        // degrees.
        m_rotateTime = _data.unitSkillDataList[0].get_SkillValue(0) * 0.1f;
        m_fEndTime = _data.unitSkillDataList[0].get_SkillValue(1) * 0.1f;
        totalRotateAngle = _data.unitSkillDataList[0].get_SkillValue(2);

        startQuat = transform.rotation;
        endQuat = startQuat * Quaternion.Euler(0, totalRotateAngle, 0);

        rotateAngle = new Vector3(0, 0, 0);
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();
        if (!m_bDestroy)
        {
            m_nRunTime += Time.deltaTime;

            // The step spreads totalRotateAngle over m_rotateTime: 180 degrees over 2 seconds is
            // 90 degrees per second, or 1.5 degrees in a 1/60-second frame. If the end time is
            // later, spinning goes on at that rate.
            tempR = Time.deltaTime / m_rotateTime * totalRotateAngle;
            m_vRotateAngle.y = tempR;

            m_RotateTr.Rotate(rotateAngle);

            if (m_fEndTime <= m_nRunTime)
            {
                Release();
            }
        }
    }

    public override void Release()
    {
        hitObjDic.Clear();
        hitObjDic = null;
        base.Release();
    }

    float tempR;

    void OnTriggerStay(Collider col)
    {
        string target = SkillManager.instance.get_TargetTagName( m_pUnitSkillData.unitSkillDataList[0].target, m_pUnitSkillData.m_bHeroSkill);
        if (col.gameObject.CompareTag(target))
        {
            if (!hitObjDic.ContainsKey(col.gameObject) )
            {
                set_Damage(col.gameObject);
            }
            else
            {
                // An object hit at 0.4 seconds with a 1-second loop can be hit again from 1.4.
                if (hitObjDic[col.gameObject] <= m_nRunTime)
                {
                    // Dictionary.Add throws on an existing key, so the old entry is removed before
                    // set_Damage adds the new one.
                    hitObjDic.Remove(col.gameObject);
                    set_Damage(col.gameObject);
                }
            }
        }
    }

    void set_Damage(GameObject obj)
    {
        hitObjDic.Add(obj, m_nRunTime + m_nCheckLoopTime);
        sendSkillEventUnit(obj);
    }

}
