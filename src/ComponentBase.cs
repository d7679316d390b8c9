/*
 * Shared base for the per-unit components that a ComponentController drives. Each component keeps
 * its owning controller, that controller's unique ID and its own ComponentType. The four abstract
 * methods are the lifecycle every component must supply. The virtual query and command methods
 * default to zero, null, false, None or doing nothing, so a caller can call them on any component
 * and only those that override them answer.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class ComponentBase {

    /// <summary>
    /// Run/Pause/End are set by subclasses, for example BuffController, to gate their Update.
    /// </summary>
    protected enum CompState
    {
        Init = 0,
        Run,
        Pause,
        End,        
    }

    private ComponentController m_Controller;
    private ComponentType m_ComponentType;
    private int m_nUniqueID;
    protected CompState m_State;
    protected CompState m_pauseState;

    public abstract void Update();
    public abstract void init();
    public abstract void destroy();
    public abstract void InitRound();

    /// <summary>
    /// The unique ID is copied from the controller once, at construction, so control must be
    /// non-null and a later change to the controller's ID is not seen here.
    /// </summary>
    public ComponentBase(ComponentController control)
    {
        m_Controller = control;
        m_nUniqueID = m_Controller.get_UniqueID();
    }

    public int uniqueID
    {
        get { return m_nUniqueID; }
    }

    public ComponentController controller
    {
        get{ return m_Controller; }
    }

    /// <summary>
    /// Settable, because the type is assigned by the subclass, for example in init, not by this
    /// constructor.
    /// </summary>
    public ComponentType comType
    {
        get { return m_ComponentType; }
        set { m_ComponentType = value; }
    }

    public virtual void cleanUnit() 
    {
    }

    //Pause Uint
    public virtual void pauseUnit(bool bPause)
    {

    }

    public virtual void CheckDataValidation()
    {

    }

    /// <summary>
    /// Overridable stat lookup; the base returns 0 for every stat.
    /// </summary>
    public virtual float get_UnitData(StatType _type)
    {
        return 0f;
    }

    public virtual int get_UnitHpInt()
    {
        return 0;
    }

    public virtual float get_OriData(StatType _type)
    {
        return 0f;
    }

    public virtual float get_SkillCoolGaugeValue()
    {
        return 0f;
    }

    /// <summary>
    /// Null for components that don't supply these objects; callers have to handle null.
    /// </summary>
    public virtual SubDamageData get_SubDamageData()
    {
        return null;
    }

    /// <summary>
    /// Defaults to false, so a component without movement reports it can't move.
    /// </summary>
    public virtual bool check_AvailableMove()
    {
        return false;
    }

    public virtual AIState get_AIState()
    {
        return AIState.None;
    }

    public virtual AniState get_AniState()
    {
        return AniState.None;
    }

    public virtual void set_Animation(AniState state)
    {

    }
    
    public virtual ComponentController get_TargetUnit()
    {
        return null;
    }

    public virtual float get_SkillCoolTime(bool bMax)
    {
        return 0f;
    }

    public virtual float get_SkillCoolTimeGaugeValue()
    {
        return 0f;
    }    

    public virtual UnitData get_UnitData()
    {
        return null;
    }

    public virtual void set_Move(Vector3 _targetPos, float _nMoveSpeed)
    {
    }

    // 현재 이동중일떄 속도만 변경
    public virtual void reset_MoveSpeed(float _nMoveSpeed)
    {
    }

    public virtual void stop_Move()
    {
    }    

    public virtual void set_AuraData(AuraData _data, ComponentController _owner)
    {
    }

    public virtual void reset_AuraDataDic()
    {
    }

    public virtual AuraData get_MyAuraData()
    {
        return null;
    }

    public virtual ComponentController get_ReplaceDmgCon()
    {
        return null;
    }

    /// <summary>
    /// Null by default; only components that hold aura buff data return a dictionary.
    /// </summary>
    public virtual Dictionary<BuffSkillType, float> get_AuraBuffDataDic()
    {
        return null;
    }

    public virtual void update_BuffConAuraDic(Dictionary<BuffSkillType, float> _data)
    {

    }

    public virtual void add_ApChargeDmg(int _addDmg)
    {
    }
}
