/*
 * Tracks the timed stat buffs and debuffs on one unit, and keeps that unit's in-game stats in line
 * with them. add_BuffData and destroy_Buff are the only paths that change the list and the
 * per-type counters. Both recompute the affected stat through reset_BuffData from the controller's
 * original value, and both fire the registered icon delegates when a type's count leaves or
 * returns to zero. Update ticks every buff plus the separate binding and berserk timers, but only
 * during battle while the component is running. init must run before anything else, because it
 * creates the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Buff s
/// </summary>

public class BuffController : ComponentBase
{
    /// <summary>
    /// Created by the first init call and null until then; every method other than init and
    /// InitRound indexes it without a null check.
    /// </summary>
    private List<BuffData> m_BuffList;

    private List<GameObject> m_pBerserkEffects;
    private float m_nBerserkTime;

    private GameObject m_pBindingEffect;
    private float m_fBindingTime;

    /// <summary>
    /// Live count of entries per BuffSkillType, indexed by the enum's integer value, so every type
    /// used here must be below 28.
    /// </summary>
    private int[] m_BuffEffectNum = new int[28];

    //이펙트필요한 오라버프
    private bool[] m_AuraBuffEffect = new bool[28];

    /// <summary>
    /// Parallel delegate lists filled only by set_BuffIconDel; each registered pair gets a type
    /// when its first entry arrives or its last entry leaves.
    /// </summary>
    private List<buffIconDel> make_BuffIconDelList = new List<buffIconDel>();
    private List<buffIconDel> destroy_BuffIconDelList = new List<buffIconDel>();

    //버프 미적용
    private Dictionary<BuffSkillType, float> m_AuraBuffDic = new Dictionary<BuffSkillType, float>();

    public BuffController(ComponentController _con)
        : base(_con)
    {
        m_State = CompState.Run;
    }

    private List<BuffData> buffList
    {
        get { return m_BuffList; }
        set { m_BuffList = value; }
    }

    public int[] buffEffectNum
    {
        get { return m_BuffEffectNum; }
        set { m_BuffEffectNum = value; }
    }

    public bool[] auraBuffEffect
    {
        get { return m_AuraBuffEffect; }
        set { m_AuraBuffEffect = value; }
    }

    public void set_BuffIconDel(buffIconDel _makeDel, buffIconDel _destroyDel)
    {
        make_BuffIconDelList.Add(_makeDel);
        destroy_BuffIconDelList.Add(_destroyDel);
    }

    //Pause Uint
    public override void pauseUnit(bool bPause)
    {
        // Resuming always sets Run; while paused, Update neither ticks buffs nor counts down the
        // binding or berserk timers.
        m_State = bPause ? CompState.Pause : CompState.Run;
    }
    public override void init()
    {
        // On a re-init, each buff goes through destroy_Buff, so counters drop and icons are
        // removed properly. The loop runs backwards because destroy_Buff removes the entry from
        // the list.
        if (buffList != null)
        {
            for (int i = buffList.Count - 1; i >= 0; i--)
            {
                destroy_Buff(buffList[i]);
            }
        }
        else
        {
            buffList = new List<BuffData>();
            buffEffectNum = new int[28];
            for (int i = 0; i < buffEffectNum.Length; i++)
            {
                buffEffectNum[i] = 0;
            }
        }
        
        // Reset on every init, unlike buffEffectNum, which is only recreated the first time.
        auraBuffEffect = new bool[28];

        comType = ComponentType.BuffControllerComponent;

    }

    //라운드 바뀔때 버프 디버프를 정리한
    public override void InitRound()
    {
        if (buffList != null)
        {
            for (int i = buffList.Count - 1; i >= 0; i--)
            {
                // Stage buffs survive a round change; every other buff type is destroyed, and the
                // binding and berserk effects are cleared too.
                if (buffList[i].buffType != BuffType.Stage)
                {
                    destroy_Buff(buffList[i]);
                }
                
            }
        }
        removeBerserkEffect();
        removeBindingEffect();
    }

    public override void cleanUnit()
    {
        // Move-speed debuffs get a tiny positive updateSec rather than 0, since the note on
        // reset_BuffData says 0 marks a buff that lasts to the end of the battle.
        for (int i = buffList.Count - 1; i >= 0; i--) 
        {
            if(buffList[i].buffSkillType== BuffSkillType.Debuff_MoveSpeedDown)
            {
                if (buffList[i].buffType==BuffType.Debuff)
                {
                    buffList[i].updateSec = 0.001f;
                }
            }
        } 

        // Drops below the 0.1 threshold of isBindingState at once; the next running battle frame
        // takes it to zero or less, and Update then removes the effect.
        m_fBindingTime = 0.001f;
    }
    //해제 스킬 
    public void updateDispell()
    {
        if (buffList != null)
        {
            for (int i = buffList.Count - 1; i >= 0; i--)
            {
                // Only BuffType.Buff entries are dispelled; debuffs, Tower and Stage entries stay,
                // and so does any binding.
                if (buffList[i].buffType == BuffType.Buff)
                {
                    destroy_Buff(buffList[i]);    
                }
            }

            removeBerserkEffect();
        }
    }

    public void addBindingEffect(float _nTime)
    {
        // Only one binding effect object exists at a time; a repeat call reuses it.
        if (m_pBindingEffect==null)
        {
            m_pBindingEffect = EffectManager.instance.make_SkCmdEffect(SkillCommandType.Binding, controller, UnitEffPos.Ground);
            m_pBindingEffect.transform.localPosition = Vector3.zero;
            m_pBindingEffect.transform.localScale = Vector3.one;
        }
        // Keeps the longer of the remaining and new durations: 2 s left plus a 1 s call leaves 2
        // s, while a 3 s call raises it to 3 s.
        if(m_fBindingTime < _nTime)
        {
            m_fBindingTime = _nTime;
        }
    }
    public bool isBindingState
    {
        get
        {
            // Binding counts as active only while more than 0.1 s remain, so the last 0.1 s before
            // removal already reads as unbound.
            return m_fBindingTime > 0.1f;
        }
    }
    private void removeBindingEffect()
    {
        if(m_pBindingEffect != null)
        {
            GameObject.Destroy(m_pBindingEffect);
            m_pBindingEffect = null;
        }
        m_fBindingTime = 0;
    }

    public void addBerserkEffect(float _nTime)
    {
        // Effect objects are made only when none exist. The duration is overwritten every time,
        // even by a shorter value, unlike addBindingEffect.
        if (m_pBerserkEffects == null || m_pBerserkEffects.Count == 0)
        {
            m_pBerserkEffects = EffectManager.instance.addBerserkEffect(controller);
        }
        m_nBerserkTime = _nTime;
    }

    private void removeBerserkEffect()
    {
        if(m_pBerserkEffects != null)
        {
            // Every berserk effect object is destroyed and the list is dropped, so the next
            // addBerserkEffect makes new ones.
            for (int i = m_pBerserkEffects.Count - 1; i >= 0; --i)
            {
                GameObject.Destroy(m_pBerserkEffects[i]);
            }
            m_pBerserkEffects = null;
        }

        m_nBerserkTime = 0;
    }

    public void add_BuffData(int _skillID, BuffSkillType _buffSkilltype, BuffType _bufftype, BuffStatType _buffStatType, float value, float endTime)
    {       
        // The make-icon delegates fire whenever this type's count is zero on entry, before the
        // Tower and no-overlap checks decide whether an entry is actually added.
        if (buffEffectNum[(int)_buffSkilltype] == 0)
        {
            for (int i = 0;i < make_BuffIconDelList.Count;i++)
            {
                 make_BuffIconDelList[i](_buffSkilltype);             
            }            
        }

        // A new Tower effect of the same type as an active Tower effect is never stacked: only
        // the active one's timer is refreshed, and its count and stat are left as they are.
        int listIndex = getTowerBuffIndex(_buffSkilltype);
        if (listIndex >= 0 && _bufftype == BuffType.Tower)
        {
            buffList[listIndex].updateSec = endTime;
        }
        else
        {
            // 같은 스킬에 의한 버프 디버프 중첩 제한
            if (DefineClass.NoOverlapBuff.Contains(_skillID))
            {
                // For a skill in DefineClass.NoOverlapBuff, any existing entry from the same skill
                // ID only has its timer reset to endTime. The count, value and stat are unchanged,
                // and a new entry is added only when none exists.
                bool bExist = false;

                for(int i = 0; i < buffList.Count; i++)
                {
                    if(buffList[i].buffSkillID == _skillID)
                    {
                        bExist = true;
                        buffList[i].updateSec = endTime;
                    }
                }

                if(bExist == false)
                {
                    buffEffectNum[(int)_buffSkilltype]++;
                    buffList.Add(new BuffData(_skillID, _buffSkilltype, _bufftype, _buffStatType, value, endTime, destroy_Buff));
                    reset_BuffData(_buffSkilltype);
                }
            }
            else
            {
                // Counts first, then adds, then recomputes the stat from the full list including
                // the new entry.
                buffEffectNum[(int)_buffSkilltype]++;
                buffList.Add(new BuffData(_skillID, _buffSkilltype, _bufftype, _buffStatType, value, endTime, destroy_Buff));
                reset_BuffData(_buffSkilltype);
            }
        }
    }
    public override void destroy()
    {
        removeBerserkEffect();
        removeBindingEffect();
        m_State = CompState.End;
    }

    public void destroy_Buff(BuffData data)
    {
        // A null entry is logged and ignored, leaving counters and list untouched.
        if (data == null)
        {
            Debug.LogError("destroy_Buff Data is Null");
            return;
        }

        BuffSkillType type = data.buffSkillType;

        int deIconListCount = destroy_BuffIconDelList.Count;

        // The icon removal fires at zero or below, so a counter that has gone negative also
        // triggers it.
        buffEffectNum[(int)type]--;

        if (buffEffectNum[(int)type] <= 0)
        {            
            for (int i = 0; i < deIconListCount; i++)
            {
                destroy_BuffIconDelList[i](type);                
            }
        }
        // The entry is removed before reset_BuffData, so the recomputed stat no longer includes
        // its value.
        data.Destroy();
        buffList.Remove(data);
        reset_BuffData(type);
    }

    public override void Update()
    {
        // Buff timers, binding and berserk all freeze outside battle state or when the component
        // isn't Run.
        if (BattleManager.instance.isBattleState() && m_State == CompState.Run)
        {
            // Walks backwards, so if an entry is removed during its own Update, entries not yet
            // visited don't shift.
            for (int i = buffList.Count - 1; i >= 0; i--)
            {
                buffList[i].Update();
            }

            if(m_fBindingTime > 0)
            {
                m_fBindingTime -= Time.deltaTime;
                if(m_fBindingTime <= 0)
                {
                    removeBindingEffect();
                }
            }

            if (m_nBerserkTime > 0)
            {
                m_nBerserkTime -= Time.deltaTime;
                if (m_nBerserkTime <= 0)
                {
                    removeBerserkEffect();
                }
            }
        }
    }

    //BuffData 다시 세팅
    //updateSec 값이 0일 경우는 라운드 시작때 부여되어서 배틀이 끝까지 가는 버프

    private void reset_BuffData(BuffSkillType buffSkillType)
    {
        // Types with no mapped stat, such as the buff cutoff, leave all stats untouched.
        StatType controllstatType = get_StatType(buffSkillType);

        if (controllstatType == StatType.None)
        {
            return;
        }

        // Always recomputed from the controller's original stat and every matching entry in the
        // list, never from the current value, so repeated calls don't compound.
        float basevalue = (float)controller.get_OriData(controllstatType);
        float calcValue = basevalue;

        BuffSkillType addType = get_AddBuffType(buffSkillType);
        BuffSkillType minType = get_MinBuffType(buffSkillType);

        float addBuffPer = 0f;
        float minBuffPer = 0f;
        float addBuffValue = 0f;
        float minBuffValue = 0f;

        // For attack speed, increase percents are summed and applied once, while each decrease
        // multiplies on its own. buffStatType is ignored here. Example: base 10 with increases 20
        // and 30 gives 15, and one 20 decrease then gives 15 × 0.8 = 12.
        if (buffSkillType == BuffSkillType.Buff_AttackSpeedUp || buffSkillType == BuffSkillType.Debuff_AttackSpeedDown)
        {
            for (int i = 0; i < buffList.Count; i++)
            {
                if (buffList[i].buffSkillType == addType)
                {
                    addBuffPer += buffList[i].buffValue;
                }
            }
            calcValue += calcValue * addBuffPer / 100;

            for (int i = 0; i < buffList.Count; i++)
            {
                if (buffList[i].buffSkillType == minType)
                {
                    calcValue *= (100f - buffList[i].buffValue) / 100f;
                }
            }
        }
        else
        {
            for (int i = 0; i < buffList.Count; i++)
            {
                // 퍼센트만 버프있는 스탯
                if (controllstatType == StatType.LifeSteal || controllstatType == StatType.ReduceDmg || controllstatType == StatType.IncreaseHitDamage || controllstatType == StatType.CriPer || controllstatType == StatType.AdAvoidPer || controllstatType == StatType.ApAvoidPer )
                {
                    if (buffList[i].buffSkillType == addType)
                    {
                        addBuffValue += buffList[i].buffValue;
                    }
                    else if (buffList[i].buffSkillType == minType)
                    {
                        minBuffValue += buffList[i].buffValue;
                    }
                }
                else
                {
                    if (buffList[i].buffSkillType == addType)
                    {
                        if (buffList[i].buffStatType == BuffStatType.Per)
                        {
                            addBuffPer += buffList[i].buffValue;
                        }
                        else
                        {
                            addBuffValue += buffList[i].buffValue;
                        }
                    }
                    else if (buffList[i].buffSkillType == minType)
                    {
                        if (buffList[i].buffStatType == BuffStatType.Per)
                        {
                            minBuffPer += buffList[i].buffValue;
                        }
                        else
                        {
                            minBuffValue += buffList[i].buffValue;
                        }
                    }
                }
            }

            // Flat amounts are applied before percents. Example: base AD 100, flat +20, Per +30
            // and a Per debuff of 50 give 120, then net −20%, so 120 × 0.8 = 96.
            float totalBuffValue = addBuffValue - minBuffValue;
            calcValue += totalBuffValue;

            float totalBuffPer = addBuffPer - minBuffPer;
            if (totalBuffPer > 0)
            {
                calcValue *= (totalBuffPer + 100f) * 0.01f;
            }
            else
            {
                // The net percent is floored at −100, so a large debuff brings the value to zero,
                // never to a sign flip; −130% gives 120 × 0 = 0.
                if (-100f > totalBuffPer)
                {
                    totalBuffPer = -100f;
                }

                calcValue *= (100f + totalBuffPer) * 0.01f;
            }
        }

        switch (controllstatType)
        {
            // After the calculation, only these four stats are clamped at zero; the others can
            // still end up negative through flat debuffs.
            case StatType.AD:
            case StatType.AP:
            case StatType.AdDefence:
            case StatType.ApDefence:
                // 음수 방지
                if (calcValue < 0)
                    calcValue = 0;
                break;
        }

        controller.reset_InGameUnitData(controllstatType, calcValue);
    }

    //스탯 기준으로 버프 디버프 스탯 값 다시 재설정
    private StatType get_StatType(BuffSkillType buffType)
    {
        // Pairs each increase and decrease type with the single stat that reset_BuffData
        // recomputes; any type not listed maps to None, which makes reset_BuffData return early.
        switch (buffType)
        {
            case BuffSkillType.Buff_AdUp:
            case BuffSkillType.Debuff_AdDown:
                return StatType.AD;

            case BuffSkillType.Buff_ApUp:
            case BuffSkillType.Debuff_ApDown:
                return StatType.AP;

            case BuffSkillType.Buff_AdDefenseUp:
            case BuffSkillType.Debuff_AdDefenseDown:
                return StatType.AdDefence;

            case BuffSkillType.Buff_ApDefenseUp:
            case BuffSkillType.Debuff_ApDefenseDown:
                return StatType.ApDefence;

            case BuffSkillType.Buff_AttackSpeedUp:
            case BuffSkillType.Debuff_AttackSpeedDown:
                return StatType.AttackSpeed;

            case BuffSkillType.Buff_CriUp:
            case BuffSkillType.Debuff_CriDown:
                return StatType.CriPer;

            case BuffSkillType.Buff_AdAvoidUp:
            case BuffSkillType.Debuff_AdAvoidDown:
                return StatType.AdAvoidPer;

            case BuffSkillType.Buff_ApAvoidUp:
            case BuffSkillType.Debuff_ApAvoidDown:
                return StatType.ApAvoidPer;

            case BuffSkillType.Buff_MoveSpeedUp:
            case BuffSkillType.Debuff_MoveSpeedDown:
                return StatType.MoveSpeed;

            case BuffSkillType.Buff_ReduceAdDefUp:
            case BuffSkillType.Debuff_ReduceAdDefDown:
                return StatType.ReduceAdDefence;

            case BuffSkillType.Buff_ReduceApDefUp:
            case BuffSkillType.Debuff_ReduceApDefDown:
                return StatType.ReduceApDefence;

            case BuffSkillType.Buff_MaxHpUp:
                return StatType.MaxHp;

            case BuffSkillType.Buff_LifeSteal:
                return StatType.LifeSteal;

			case BuffSkillType.Buff_ReduceDmg:
				return StatType.ReduceDmg;
			
			case BuffSkillType.Debuff_IncreaseHitDamage:
				return StatType.IncreaseHitDamage;

            case BuffSkillType.DeBuff_BuffCutoff:
                return StatType.None;

            default:
                return StatType.None;
        }
    }

    private BuffSkillType get_AddBuffType(BuffSkillType type)
    {
        // Gives the increase type whose entries are added for that stat. The End default is never
        // reached from reset_BuffData, because every type that falls through here maps to
        // StatType.None and returns before this is used.
        switch (type)
        {
            case BuffSkillType.Buff_AdUp:
            case BuffSkillType.Debuff_AdDown:
                return BuffSkillType.Buff_AdUp;

            case BuffSkillType.Buff_ApUp:
            case BuffSkillType.Debuff_ApDown:
                return BuffSkillType.Buff_ApUp;

            case BuffSkillType.Buff_AdDefenseUp:
            case BuffSkillType.Debuff_AdDefenseDown:
                return BuffSkillType.Buff_AdDefenseUp;

            case BuffSkillType.Buff_ApDefenseUp:
            case BuffSkillType.Debuff_ApDefenseDown:
                return BuffSkillType.Buff_ApDefenseUp;

            case BuffSkillType.Buff_AttackSpeedUp:
            case BuffSkillType.Debuff_AttackSpeedDown:
                return BuffSkillType.Buff_AttackSpeedUp;

            case BuffSkillType.Buff_CriUp:
            case BuffSkillType.Debuff_CriDown:
                return BuffSkillType.Buff_CriUp;

            case BuffSkillType.Buff_AdAvoidUp:
            case BuffSkillType.Debuff_AdAvoidDown:
                return BuffSkillType.Buff_AdAvoidUp;

            case BuffSkillType.Buff_ApAvoidUp:
            case BuffSkillType.Debuff_ApAvoidDown:
                return BuffSkillType.Buff_ApAvoidUp;

            case BuffSkillType.Buff_MoveSpeedUp:
            case BuffSkillType.Debuff_MoveSpeedDown:
                return BuffSkillType.Buff_MoveSpeedUp;

            case BuffSkillType.Buff_ReduceAdDefUp:
            case BuffSkillType.Debuff_ReduceAdDefDown:
                return BuffSkillType.Buff_ReduceAdDefUp;

            case BuffSkillType.Buff_ReduceApDefUp:
            case BuffSkillType.Debuff_ReduceApDefDown:
                return BuffSkillType.Buff_ReduceApDefUp;

            case BuffSkillType.Buff_MaxHpUp:
                return BuffSkillType.Buff_MaxHpUp;

            case BuffSkillType.Buff_LifeSteal:
                return BuffSkillType.Buff_LifeSteal;

			case BuffSkillType.Buff_ReduceDmg:
				return BuffSkillType.Buff_ReduceDmg;
			
			case BuffSkillType.Debuff_IncreaseHitDamage:
				return BuffSkillType.Debuff_IncreaseHitDamage;
            default:
                return BuffSkillType.End;
        }
    }

    private BuffSkillType get_MinBuffType(BuffSkillType type)
    {
        // Gives the decrease type whose entries are subtracted; stats with no paired debuff return
        // None.
        switch (type)
        {
            case BuffSkillType.Buff_AdUp:
            case BuffSkillType.Debuff_AdDown:
                return BuffSkillType.Debuff_AdDown;

            case BuffSkillType.Buff_ApUp:
            case BuffSkillType.Debuff_ApDown:
                return BuffSkillType.Debuff_ApDown;

            case BuffSkillType.Buff_AdDefenseUp:
            case BuffSkillType.Debuff_AdDefenseDown:
                return BuffSkillType.Debuff_AdDefenseDown;

            case BuffSkillType.Buff_ApDefenseUp:
            case BuffSkillType.Debuff_ApDefenseDown:
                return BuffSkillType.Debuff_ApDefenseDown;

            case BuffSkillType.Buff_AttackSpeedUp:
            case BuffSkillType.Debuff_AttackSpeedDown:
                return BuffSkillType.Debuff_AttackSpeedDown;

            case BuffSkillType.Buff_CriUp:
            case BuffSkillType.Debuff_CriDown:
                return BuffSkillType.Debuff_CriDown;

            case BuffSkillType.Buff_AdAvoidUp:
            case BuffSkillType.Debuff_AdAvoidDown:
                return BuffSkillType.Debuff_AdAvoidDown;

            case BuffSkillType.Buff_ApAvoidUp:
            case BuffSkillType.Debuff_ApAvoidDown:
                return BuffSkillType.Debuff_ApAvoidDown;

            case BuffSkillType.Buff_MoveSpeedUp:
            case BuffSkillType.Debuff_MoveSpeedDown:
                return BuffSkillType.Debuff_MoveSpeedDown;

            case BuffSkillType.Buff_ReduceAdDefUp:
            case BuffSkillType.Debuff_ReduceAdDefDown:
                return BuffSkillType.Debuff_ReduceAdDefDown;

            case BuffSkillType.Buff_ReduceApDefUp:
            case BuffSkillType.Debuff_ReduceApDefDown:
                return BuffSkillType.Debuff_ReduceApDefDown;

            case BuffSkillType.Buff_MaxHpUp:
                return BuffSkillType.None;

            case BuffSkillType.Buff_LifeSteal:
                return BuffSkillType.None;
			
			case BuffSkillType.Buff_ReduceDmg:
			return BuffSkillType.None;
			
			case BuffSkillType.Debuff_IncreaseHitDamage:
				return BuffSkillType.None;
            default:
                return BuffSkillType.End;
        }
    }

    public int getTowerBuffIndex(BuffSkillType _buffSkillType)
    {
        // Returns the last Tower entry of the given type, or −1 if there is none; other buff types
        // with the same skill type are ignored.
        for (int i = buffList.Count - 1; i >= 0; --i)
        {
            if(buffList[i].buffSkillType == _buffSkillType && buffList[i].buffType == BuffType.Tower)
            {
                return i;
            }
        }
        return -1;
    }

    public bool IsExistBuffCutoff()
    {
        // True if any entry of the buff cutoff type is present, whatever its BuffType.
        for (int i = 0; i < buffList.Count; i++)
        {
            if(buffList[i].buffSkillType == BuffSkillType.DeBuff_BuffCutoff)
            {
                return true;
            }
        }

        return false;
    }

    private void add_AuraBuffIcon(BuffSkillType _type)
    {
        // Indexed by the enum's integer value, like buffEffectNum, so the type must be below 28.
        m_AuraBuffEffect[(int)_type] = true;
    }

    private void remove_AuraBuffIcon(BuffSkillType _type)
    {
        m_AuraBuffEffect[(int)_type] = false;
    }

    public override void update_BuffConAuraDic(Dictionary<BuffSkillType, float> _data)
    {
        
    }
}
