/*
 * Runs heal-over-time entries for one unit. Each DotData adds frame time and calls its callback
 * with its DamageData once per second, until a tick count taken from its duration is reached.
 * DotHealComponent keeps a list of these entries and steps them only while its state is Run. It
 * drops entries that have finished and asks its controller to remove the component once the list
 * is empty. Every tick heals the unit by AD + AP and shows that amount near the unit's damage-text
 * position. All entries share one effect object.
 */
using UnityEngine;
using System.Collections.Generic;

public delegate void OnDotUpdateEvent(DamageData _pData);

public class DotData
{
    private enum State
    {
        Run = 0,
        End,
    };

    private float m_fCheckTime = 1f;

    private OnDotUpdateEvent m_pDel;
    private DamageData m_pDamage;
    private int m_nRunCnt;
    private int m_nEndCnt;
    private float m_fDamageTime;

    private State state;

    public DotData(OnDotUpdateEvent _del, DamageData _pDmgData, float endTime)
    {
        m_pDel = _del;
        m_pDamage = _pDmgData;
        // The tick count is truncated: an endTime of 3.5 gives 3 ticks. An endTime under 1 gives
        // 0, but the first tick still fires before the count check ends the entry.
        m_nEndCnt = (int)(endTime / m_fCheckTime);
        state = State.Run;
    }

    public bool Update()
    {
        if (state == State.End) return false;
        m_fDamageTime += Time.deltaTime;
        if (m_fDamageTime >= m_fCheckTime)
        {
            if (m_pDel != null)
                m_pDel(m_pDamage);

            // The timer goes back to zero and is not reduced by one period, so any time past the
            // second is dropped and ticks run slightly later than exact one-second steps.
            m_fDamageTime = 0;

            ++m_nRunCnt;

            if (m_nRunCnt >= m_nEndCnt)
            {
                state = State.End;
                return false;
            }
        }

        return true;
    }
}

public class DotHealComponent : ComponentBase {
    private List<DotData> dotList = new List<DotData>();

    GameObject m_pEffect;

    public DotHealComponent(ComponentController _con, DamageData _pDmgData, float endTime) : base(_con) {
        comType = ComponentType.DotHealComponent;

        add_DotHeal(_pDmgData, endTime);
        m_State = CompState.Run;
    }

    public override void InitRound() {}
    public override void init() {}
    /// <summary> 해제되는 물품많으면 호출. </summary>
    public void updateDispell() {
        destroy();
    }

    public override void pauseUnit(bool isPause) {
        m_State = isPause ? CompState.Pause : CompState.Run;
    }

    public override void Update() {
        if (m_State == CompState.Run) {
            // The loop runs backwards so that RemoveAt does not shift entries that have not been
            // visited yet.
            for (int i = dotList.Count - 1; i >= 0; --i) {
                if (dotList[i].Update() == false) {
                    dotList.RemoveAt(i);
                }
            }

            if (dotList.Count == 0) {
                // Reached on the same Update in which the last entry finished, so the component
                // asks for its own removal.
                controller.remove_ComponentInGame(ComponentType.DotHealComponent);
            }
        }
    }

    public override void destroy() {
        dotList.Clear();

        if (m_pEffect != null) {
            // The effect is destroyed with a one-second delay.
            GameObject.Destroy(m_pEffect, 1f);
        }
        m_pEffect = null;
    }

    public void add_DotHeal(DamageData _pDmgData, float endTime) {
        // In TargetMaxHpPer data, AD + AP is read as a percentage of the unit's max HP and moved
        // into AD. For example, AD 5, AP 0 and MaxHp 2000 give AD 100 and AP 0. The DamageData
        // passed in is changed in place.
        if (_pDmgData.damageType == DamageData.DamageType.TargetMaxHpPer) {// 드문 경우라 예외처리
            if (controller != null) {
                int nBase = _pDmgData.AD + _pDmgData.AP;
                _pDmgData.AP = 0;
                _pDmgData.AD = (int)(controller.get_UnitData(StatType.MaxHp) * nBase / 100f);
            }
        }

        dotList.Add(new DotData(dotUpdateEvent, _pDmgData, endTime));

        // A single effect serves all entries, so it is made only when none exists.
        if (m_pEffect == null) {
            m_pEffect = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Dot_Heal, controller, UnitEffPos.Center);
        }
    }

    //틱당 치유량. 단일 AD 로 처리.
    void dotUpdateEvent(DamageData _pData) {
        if (_pData == null) return;
        controller.set_Heal(_pData.AD + _pData.AP, false, false);
        EffectManager.instance.showHitDamageEffect(controller.get_DamageTextPos() + Random.insideUnitSphere * 5f, false, _pData.AD + _pData.AP);
    }
}
