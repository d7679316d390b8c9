/*
 * Holds a unit's combat stats and hit points for its component controller, and answers stat
 * queries by StatType. init binds the unit's CharacterController and derives its scaled radius and
 * centre offset. set_UnitData must then copy the base values from UnitData before any query that
 * reads unitData. Damage, healing and network packets change current HP, while
 * reset_InGameUnitData overwrites the working stats that get_UnitData reports. get_OriData ignores
 * those changes and reads the base UnitData again. Running totals for damage, PvP damage, healing
 * and the damage meter are kept alongside, and InitRound clears only the attack count and total
 * damage.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// HP 수치, 방어력, 공격력 등 기록
/// </summary>
public class DataComponent : ComponentBase
{
    /// <summary>
    /// Base stats source, set by set_UnitData. get_UnitData still reads it live for values not
    /// copied into fields, such as range and the per-type bonus damage.
    /// </summary>
    private UnitData m_UnitData = null;

    /// <summary>
    /// Table row used to map skill-level stat types to skill ids. It may stay null, and those stats
    /// then report 1.
    /// </summary>
    private UnitTableData m_UnitTable = null;

    /// <summary>
    /// Collider bound in init or replaced by set_CharacterCon, and tagged with the team tag in both
    /// places.
    /// </summary>
    private CharacterController m_CharCon = null;

    /// <summary>
    /// Collider radius multiplied by the unit's local x scale: radius 0.5 at scale 2 gives 1.0. It
    /// is reported as StatType.UnitRadius.
    /// </summary>
    private float m_nUnitRadius = 0;



    //변하는 수치
    private int m_nCurrentHp =  0;//현재 HP



    //----------------------------------------------------------------

    //변하지 않는 수치
    private int m_nMaxHp = 0;   //최대 HP
    
    private float m_fMoveSpeed = 0;//이동속도

    private float m_fAttackDelay = 0;//유닛 공격 딜레이..

    private float m_fAttackSpeed = 0;//1초에 몇번 공격할것인가 4 고정.. 4 이상으로 하고 Attackdelay로 공속 조절... 스킬 공속은 다르게적용 특히 왕국전 보스.

    private float m_fAD = 0;    //공격력

    private float m_fAP = 0;    //마법 공격력 알고른도 아직 사용 안함 하지만 스킬 테이블에 세팅은 필요함 0세팅

    private float m_fAdDefence  = 0;//방어력
    private float m_fApDefence = 0;//마법 방어력

    private float m_fReduceAdDefence  = 0; //방어력 감소
    private float m_fReduceApDefence = 0;// 마법 방어력 감소

    private float m_fReflect = 0;//반사 데미지 

    private float m_fLifeSteal = 0;//생명 도벽

    private int m_nRegenHp = 0; //초당 회복량

    private float m_fReduceDmg = 0;///데미지 감감 Player 전용

    private float m_fIncreaseHitDamage = 0;//일반 공격에 데미지 가감 ,Enemy 전용..


    //----------------------------------------------------------------

    //변하지 않는 수치 퍼센트
    private float m_fAdAvoidPer = 0;//물리 회피율

    private float m_fApAvoidPer = 0;//마법 회피율

    private float m_fReduceAdDefencePer = 0;//방어구관통 물리

    private float m_fReduceApDefencePer = 0;//방어구관통 마법

    private float m_fCriPer  = 0;//크리티컬 확률


    //----------------------------------------------------------------


    private int m_nAtkCnt = 0;     //몇개로 몇개를 때릴것인가...

    /// <summary>
    /// Separate from m_nTotalDmg: only set_AddDamageMeter raises it, and InitRound does not clear
    /// it.
    /// </summary>
    private ObscuredInt m_nDamageMeter = 0;  //누적데미지





    /// <summary>
    /// Raised by each positive hit passed to set_MinHp, even in UI battles, and cleared by
    /// InitRound.
    /// </summary>
    private int m_nTotalDmg = 0;//누적데미지

    /// <summary>
    /// Last total damage seen in a PvP packet; ReceivePvpHpData treats a change in it as the cue to
    /// apply the packet's HP.
    /// </summary>
    private int m_nPvpTotalDmg = 0;//pvp counter  누적데미지


    /// <summary>
    /// Counts only the healing that actually raised HP on Player-owned units; overflow above max HP
    /// is not counted.
    /// </summary>
    public int TotalHeal = 0;

    public DataComponent(ComponentController _con) : base(_con)
    {


    }

    UnitData unitData { get { return m_UnitData; } }

    UnitTableData unitTable { get { return m_UnitTable; } }

    int MaxHp { set { m_nMaxHp = value; } get { return m_nMaxHp; } }             //최대 HP

    float AttackDelay { set { m_fAttackDelay = value; } get { return m_fAttackDelay; } }     //유닛 공격 딜레이..

    float AttackSpeed { set { m_fAttackSpeed = value; } get { return m_fAttackSpeed; } }     //1초에 몇번 공격할것인가 4 고정.. 4 이상으로 하고 Attackdelay로 공속 조절... 스킬 공속은 다르게적용 특히 왕국전 보스.

    float AD { set { m_fAD = value; } get { return m_fAD; } }           //물리 공격력

    float AP { set { m_fAP = value; } get { return m_fAP; } }           //마법 공격력 알고른도 아직 사용 안함 하지만 스킬 테이블에 세팅은 필요함 0세팅

    float AdDefence { set { m_fAdDefence = value; } get { return m_fAdDefence; } }     //물리 방어력

    float ApDefence { set { m_fApDefence = value; } get { return m_fApDefence; } }     //마법 방어력

    float ReduceAdDefence { set { m_fReduceAdDefence = value; } get { return m_fReduceAdDefence; } }   //물리 방어력 감소

    float ReduceApDefence { set { m_fReduceApDefence = value; } get { return m_fReduceApDefence; } }   //마법 방어력 감소

    float Reflect { set { m_fReflect = value; } get { return m_fReflect; } }        //반사 데미지 

    float LifeSteal { set { m_fLifeSteal = value; } get { return m_fLifeSteal; } }  //생명 도벽

    float ReduceDmg { set { m_fReduceDmg = value; } get { return m_fReduceDmg; } }//데미지 감감 Player 전용

    float IncreaseHitDamage { set { m_fIncreaseHitDamage = value; } get { return m_fIncreaseHitDamage; } }//일반 공격에 데미지 가감 ,Enemy 전용..

    /// <summary>
    /// 물리 회피율
    /// </summary>
    float AdAvoidPer { set { m_fAdAvoidPer = value; } get { return m_fAdAvoidPer; } }

    /// <summary>
    /// 마법 회피율
    /// </summary>
    float ApAvoidPer { set { m_fApAvoidPer = value; } get { return m_fApAvoidPer; } }

    /// <summary>
    /// 물리 관통 데미지 감소
    /// </summary>
    float ReduceAdDefencePer { set { m_fReduceAdDefencePer = value; } get { return m_fReduceAdDefencePer; } }

    /// <summary>
    /// 마법 관통 데미지 감소
    /// </summary>
    float ReduceApDefencePer { set { m_fReduceApDefencePer = value; } get { return m_fReduceApDefencePer; } }

    /// <summary>
    /// 크리티컬 확률
    /// </summary>
    float CriPer { set { m_fCriPer = value; } get { return m_fCriPer; } }


    int RegenHp { set { m_nRegenHp = value; } get { return m_nRegenHp; } }      //초당 회복량





    public override void init()
    {
        comType = ComponentType.DataComponent;
        // srcCon must exist, since both branches below dereference it.
        CharacterController srcCon = controller.get_Obj().GetComponentInChildren<CharacterController>();
        LostPolygon.SwiftShadows.SwiftShadow shadow = controller.get_Obj().GetComponentInChildren<LostPolygon.SwiftShadows.SwiftShadow>();
        // When the unit has a SwiftShadow and the controller is not directly under it, the
        // controller is copied onto the shadow object and the original is destroyed. Later radius
        // and centre reads then use the copy.
        if(shadow != null && srcCon.transform.parent != shadow.transform)
        {
            m_CharCon = UtilMain.CopyCharacter(srcCon, shadow.gameObject);
            m_CharCon.gameObject.tag = (controller.get_TeamType() == TeamType.Hero) ? TextData.HERO : TextData.MONSTER;
            GameObject.Destroy(srcCon);
        }
        else
        {
            m_CharCon = srcCon;
            m_CharCon.gameObject.tag = (controller.get_TeamType() == TeamType.Hero) ? TextData.HERO : TextData.MONSTER;
        }

        // Scaled into world units: x scale is used for the radius, and y scale for the centre
        // offset below.
        m_nUnitRadius = m_CharCon.radius * controller.get_transform.localScale.x;


        controller.CenterAddPos = m_CharCon.center * controller.get_transform.localScale.y;


        // Attack count starts at 1; set_AddAtkCnt raises it and InitRound restores it.
        m_nAtkCnt = 1;

    }

    public override void destroy()
    {
    }

    public override void Update()
    {

    }


    /// <summary>
    /// 유닛 데이타를 받아서 각종 유닛 데이타를 세팅한다
    /// </summary>
    public void set_UnitData(UnitData _unit, UnitTableData _table)
    {
        // Must be called before any stat query. unitData is dereferenced by many get_UnitData
        // cases, by get_OriData, set_GuildRaidBossData and get_DropItem.
        m_UnitData = _unit;
        m_UnitTable = _table;


        m_nMaxHp = unitData.maxHp;
        // Current HP starts full.
        m_nCurrentHp = MaxHp;
        m_fMoveSpeed = unitData.moveSpeed;
        m_fAttackDelay = unitData.attackDelay;
        m_fAttackSpeed = unitData.attackSpeed;
        m_fAD = (unitData.AD);
        m_fAP = (unitData.AP);
        m_fAdDefence = unitData.AdDefence;
        m_fApDefence = unitData.ApDefence;
		// These must be assigned before the penetration percentages below, which read them back
		// through the ReduceAdDefence and ReduceApDefence properties.
		m_fReduceAdDefence = unitData.reduceAdDefence;
		m_fReduceApDefence = unitData.reduceApDefence;
        m_fReflect = unitData.reflectDamage;
        m_fLifeSteal = unitData.lifeSteal;

        


        // Each rate adds a rating converted by UtilMain to a flat percentage bonus. get_OriData
        // repeats the same formulas, so both report matching base values.
        m_fAdAvoidPer = UtilMain.get_PerData(unitData.adAvoid) + unitData.adAvoidPer;
        m_fApAvoidPer = UtilMain.get_PerData(unitData.apAvoid) + unitData.apAvoidPer;
        m_fCriPer = UtilMain.get_CriPerData(unitData.cri) + unitData.criPer;
        m_fReduceAdDefencePer = UtilMain.get_ReducePerData(ReduceAdDefence);
        m_fReduceApDefencePer = UtilMain.get_ReducePerData(ReduceApDefence);


        m_nRegenHp = unitData.regenHp;
        m_fReduceDmg = unitData.reduceDmg;
        m_fIncreaseHitDamage = unitData.increaseHitDamage;


    }

    /// <summary>
    /// 레이드 보스 유닛 데이타 초기화
    /// </summary>
    public void set_GuildRaidBossData(int _nMaxHP, int _nNowHP)
    {
        // Requires set_UnitData first. The current HP is taken as given and not compared with the
        // new maximum.
        unitData.setRaidBossHP(_nMaxHP);
        m_nMaxHp = _nMaxHP;
        m_nCurrentHp = _nNowHP;
    }




    //실제 넘어온 데미지 최소치만가 가능하고 
    public int set_MinHp(int _nDamage)
    {
        // Only positive damage is added to the total. This happens before the UI-battle check, so
        // UI battles still accumulate damage without losing HP.
        if(_nDamage > 0)
        {
            m_nTotalDmg += _nDamage;
        }

        

        if(BattleManager.instance.isUIBattle)
        {
            return m_nCurrentHp;
        }

        // Clamped at zero: 30 HP hit for 50 returns 0.
        m_nCurrentHp -= _nDamage;

        if (m_nCurrentHp < 0)
            m_nCurrentHp = 0;
 

        return m_nCurrentHp;
    }

    //실제 넘어온 회복치에 MaxHp로 제한을 둠
    public int set_AddHp(int _nAdd)
    {
        // Healing is counted before HP changes so the gap to the maximum is still known. With max
        // 100, current 90 and 25 healed, TotalHeal rises by 10 and HP becomes 100.
        if (controller.unitOwnerType == UNIT_OWNER.Player)
        {
            if (m_nCurrentHp + _nAdd > m_nMaxHp)
                TotalHeal += m_nMaxHp - m_nCurrentHp;
            else
                TotalHeal += _nAdd;
        }

            // Other owners change HP the same way but add nothing to TotalHeal.
            m_nCurrentHp += _nAdd;
        if (m_nCurrentHp > m_nMaxHp)
            m_nCurrentHp = m_nMaxHp;
        return m_nCurrentHp;
    }

    public void set_AddAtkCnt(int nCnt)
    {
        // No upper bound; InitRound resets the count to 1.
        m_nAtkCnt += nCnt;
    }

    /// <summary>
    /// 기존 유닛 영구 싱태 변경
    /// </summary>
    /// <param name="_con"></param>
    public void set_CharacterCon(CharacterController _con)
    {
        // Re-tags and recomputes the radius like init, but leaves the controller's CenterAddPos as
        // it was.
        m_CharCon = _con;
        m_CharCon.gameObject.tag = (controller.get_TeamType() == TeamType.Hero) ? TextData.HERO : TextData.MONSTER;

        m_nUnitRadius = m_CharCon.radius * controller.get_transform.localScale.x;
    }

    public CharacterController get_CharacterCon()
    {
        return m_CharCon;
    }

    public UnitTableData get_UnitTable()
    {
        return unitTable;
    }


    //외부에서 UnitData를 받을때 쓰임
    public override UnitData get_UnitData()
    {
        return unitData;
    }

    /// <summary>
    /// 아이템 떨궈야 하는 경우 얻음
    /// </summary>
    public List<GetItemData> get_DropItem()
    {
        // Returns a new list and empties the unit's own list, so a second call returns nothing
        // until items are added again.
        List<GetItemData> tmpData = new List<GetItemData>();
        tmpData.AddRange(unitData.dropItemDataList);
        unitData.dropItemDataList.Clear();

        return tmpData;
    }



    //옵션창에서 % 바나 info 창에 HP 바를 위해서 ㅠㅠㅠ
    public override int get_UnitHpInt()
    {
        return m_nCurrentHp;
    }


    //옵션에 데미지를 계싼할때 팅기지 않게 하기 위해 
    public override SubDamageData get_SubDamageData()
    {

        // Built from the working values through get_UnitData, so active changes from
        // reset_InGameUnitData are included.
        return new SubDamageData(get_UnitData(StatType.ReduceAdDefence), get_UnitData(StatType.ReduceApDefence), get_UnitData(StatType.AdAvoidPer), get_UnitData(StatType.ApAvoidPer),get_UnitData(StatType.CriPer));
    }


    //攻略アシスト用ターゲットHP一番多い，DPS一番高い
    public override float get_OriData(StatType _type)
    {
        // Reads the base UnitData rather than the working fields, so values changed by
        // reset_InGameUnitData are not seen. Types with no case return 0.
        float fData = 0;


        switch (_type)
        {

            case StatType.AD:
                fData = unitData.AD;
                break;
            case StatType.AP:
                fData = unitData.AP;
                break;
            case StatType.AdDefence:
                fData = unitData.AdDefence;
                break;
            case StatType.ApDefence:
                fData = unitData.ApDefence;
                break;
            case StatType.AttackSpeed:
                fData = unitData.attackSpeed;
                break;
            case StatType.AttackDelay:
                fData = unitData.attackDelay;
                break;
            case StatType.CriPer:
                // Same formula as in set_UnitData.
                fData = UtilMain.get_CriPerData(unitData.cri) + unitData.criPer;
                break;
            case StatType.AdAvoidPer:
                fData = UtilMain.get_PerData(unitData.adAvoid) + unitData.adAvoidPer;
                break;
            case StatType.ApAvoidPer:
                fData = UtilMain.get_PerData(unitData.apAvoid) + unitData.apAvoidPer;
                break;
            case StatType.MoveSpeed:
                fData = unitData.moveSpeed;
                break;
            case StatType.ReduceAdDefence:
                fData = unitData.reduceAdDefence;
                break;
            case StatType.ReduceApDefence:
                fData = unitData.reduceApDefence;
                break;
            case StatType.MaxHp:
                fData = unitData.maxHp;
                break;
            case StatType.LifeSteal:
                fData = unitData.lifeSteal;
                break;
            case StatType.Reflect:
                fData = unitData.reflectDamage;
                break;
            case StatType.ReduceDmg:
                fData = unitData.reduceDmg;
                break;
            case StatType.IncreaseHitDamage:
                fData = unitData.increaseHitDamage;
                break;
        }


        return fData;
    }
    public override float get_UnitData(StatType type)
    {
        // Types with no case return 0.
        float fData = 0;


        switch (type)
        {

            case StatType.AD:
                fData = AD;
                break;
            case StatType.AP:
                fData = AP;
                break;
            case StatType.AdDefence:
                fData = AdDefence;
                break;
            case StatType.ApDefence:
                fData = ApDefence;
                break;
            case StatType.AttackSpeed:
                fData = AttackSpeed;
                break;
            case StatType.MoveSpeed:
                fData = m_fMoveSpeed;
                break;

            case StatType.AttackDelay:
                fData = AttackDelay;
                break;

            case StatType.Hp:
                fData = m_nCurrentHp;
                break;

            case StatType.MaxHp:
                fData = m_nMaxHp;
                break;

            case StatType.Range:
                // Range and several later cases are read live from unitData instead of a copied
                // field, so reset_InGameUnitData does not change them.
                fData = unitData.attackRange;
                break;

            case StatType.AtkCount:
                fData = m_nAtkCnt;
                break;


            case StatType.ReduceAdDefence:
                fData = ReduceAdDefence;
                break;

            case StatType.ReduceApDefence:
                fData = ReduceApDefence;
                break;


            case StatType.MainSkillDelay:
                fData = unitData.mainSkillDelay;
                break;

            case StatType.LifeSteal:
                fData = LifeSteal;
                break;

            case StatType.Reflect:
                fData = Reflect;
                break;


            //회피율
            case StatType.AdAvoidPer:
                fData = AdAvoidPer;
                break;
            case StatType.ApAvoidPer:
                fData = ApAvoidPer;
                break;

            //방어구 관통
            case StatType.ReduceAdDefencePer:
                fData = ReduceAdDefencePer;
                break;
            case StatType.ReduceApDefencePer:
                fData = ReduceApDefencePer;
                break;
            case StatType.CriPer:
                fData = CriPer;
                break;

            case StatType.RegenHp:
                fData = RegenHp;
                break;

            case StatType.UnitRadius:
                fData = m_nUnitRadius;
                break;

            case StatType.HpPer:
                // Current HP as a percentage of maximum: 45 of 60 gives 75.
                fData = (float)m_nCurrentHp / (float)m_nMaxHp * 100f;
                break;

            case StatType.TotalDmg:
                fData = m_nTotalDmg;
                break;



            case StatType.StunUnitAdDmg:
                fData = unitData.stunUnitAddDmg;
                break;

            case StatType.ReduceDmg:
                fData = ReduceDmg;
                break;

            case StatType.IncreaseHitDamage:
                fData = IncreaseHitDamage;
                break;

            case StatType.ManAddDmg:
                fData = unitData.ManAddDmg;
                break;

            case StatType.WomanAddDmg:
                fData = unitData.WomanAddDmg;
                break;

            case StatType.DevilAddDmg:
                fData = unitData.DevilAddDmg;
                break;

            case StatType.MonAddDmg:
                fData = unitData.MonAddDmg;
                break;

            case StatType.ManAddDef:
                fData = unitData.ManAddDef;
                break;

            case StatType.WomanAddDef:
                fData = unitData.WomanAddDef;
                break;

            case StatType.DevilAddDef:
                fData = unitData.DevilAddDef;
                break;

            case StatType.MonAddDef:
                fData = unitData.MonAddDef;
                break;

            case StatType.BleedingAddReduceDef:
                fData = unitData.BleedingAddReduceDef;
                break;

            case StatType.BleedingAddReduceDefTime:
                fData = unitData.BleedingAddReduceDefTime;
                break;

            case StatType.IncapacitationTime:
                fData = unitData.IncapacitationTime;
                break;

            case StatType.Incapacitation:
                fData = unitData.Incapacitation;
                break;

            case StatType.BuffAtkSpeedMaxPer:
                fData = unitData.BuffAtkSpeedMaxPer;
                break;

            case StatType.BuffAtkSpeedMaxPerMax:
                fData = unitData.BuffAtkSpeedMaxPerMax;
                break;
            case StatType.BuffAdAtkMaxTime:
                fData = unitData.BuffAdAtkMaxTime;
                break;
            case StatType.BuffAdAtkMaxPer:
                fData = unitData.BuffAdAtkMaxPer;
                break;
            case StatType.BuffAdAtkMaxPerMax:
                fData = unitData.BuffAdAtkMaxPerMax;
                break;
            case StatType.CounterDamageUp:
                fData = unitData.counterDamageUp;
                break;
            case StatType.ReversCounterDamageUp:
                fData = unitData.reversCounterDamageUp;
                break;
            case StatType.CounterReduceDamage:
                fData = unitData.counterReduceDamage;
                break;
            case StatType.ReversCounterReduceDamage:
                fData = unitData.reversCounterReduceDamage;
                break;
            case StatType.SkillLevel1:
            case StatType.SkillLevel2:
            case StatType.SkillLevel3:
            case StatType.SkillLevel4:
            case StatType.SkillLevel5:
            case StatType.SkillLevel6:
                // Stays 1 when there is no table or the index is past the end of aSkill.
                fData = 1f;

                if (unitTable != null)
                {
					// The index is the enum's integer value minus 32. It picks a skill id from
					// aSkill, whose level UnitData then reports.
					int tmpIdx = ((int)type) - 32;
					if (tmpIdx < unitTable.aSkill.Length) {
						fData = unitData.getSkillLv (unitTable.aSkill [tmpIdx]);
					}

                   
                }
                break;
        }


        return fData;
    }



    //Mod (버프류)
    /// <summary>
    /// 모드 변경으로 순간적으로 특성이 변경 되었다가 끝나면 다시 원복 된다
    /// </summary>
    public void reset_InGameUnitData(StatType _statType, float _data)
    {
        // Types without a case are ignored, so current HP, regeneration and range cannot be set
        // here.
        switch (_statType)
        {
            case StatType.AD:
                AD = _data;
                break;
            case StatType.AP:
                AP = _data;
                break;
            case StatType.AdDefence:
                AdDefence = _data;
                break;
            case StatType.ApDefence:
                ApDefence = _data;
                break;
            case StatType.AttackSpeed:
                AttackSpeed = _data;
                // Capped at 4000: passing 5000 stores 4000.
                if(AttackSpeed > 4000)
                {
                    AttackSpeed = 4000;
                }
                // The recursive call sends the derived delay to controller.set_AttackDelay through
                // the AttackDelay case.
                reset_InGameUnitData(StatType.AttackDelay,m_UnitData.get_AttackDelay(AttackSpeed));
                break;
            case StatType.AttackDelay:
                AttackDelay = _data;
                controller.set_AttackDelay(AttackDelay);
                break;
            case StatType.MoveSpeed:
                // Compared before storing, so the controller re-applies speed only when it
                // changes.
                if (m_fMoveSpeed != _data)
                    controller.reset_MoveSpeed(_data);

                m_fMoveSpeed = _data;
                break;
            case StatType.ReduceAdDefence:
                ReduceAdDefence = _data;
                // The penetration rate is recomputed from the new value to keep the pair in step,
                // as set_UnitData does.
                ReduceAdDefencePer = UtilMain.get_ReducePerData(ReduceAdDefence);
                break;
            case StatType.ReduceApDefence:
                ReduceApDefence = _data;
                ReduceApDefencePer = UtilMain.get_ReducePerData(ReduceApDefence);
                break;

            case StatType.MaxHp:
                // The cast drops any fraction, and current HP is not adjusted to the new maximum.
                MaxHp = (int)_data;
                break;
            case StatType.LifeSteal:
                LifeSteal = _data;
                break;
            case StatType.Reflect:
                Reflect = _data;
                break;
            case StatType.ReduceDmg:
                ReduceDmg = _data;
                break;


            case StatType.IncreaseHitDamage:
                IncreaseHitDamage = _data;
                break;
            case StatType.CriPer:
                // Percent stats are stored directly here, unlike set_UnitData, which converts
                // ratings through UtilMain.
                CriPer = _data;
                break;
            case StatType.AdAvoidPer:
                AdAvoidPer = _data;
                break;
            case StatType.ApAvoidPer:
                ApAvoidPer = _data;
                break;
        }
    }




    /// <summary>
    ///노드 타면 공격력 횟수 복구
    /// </summary>
    public override void InitRound()
    {
        // TotalHeal, the damage meter and current HP are not reset here.
        m_nAtkCnt = 1;
        m_nTotalDmg = 0;
    }


    public void ReceiveRaidData(RaidPacketData data)
    {
        // The server value replaces local HP without clamping, and the HP gauge is refreshed.
        m_nCurrentHp = data.currentHp;
        controller.Update_HpGauge(m_nCurrentHp);
            
    }
    public void ReceiveRaidBossData(RaidBossPacket data)
    {
        m_nCurrentHp = data.Hp;
        controller.Update_HpGauge(m_nCurrentHp);
    }
    public void set_Hp(int _hp)
    {
        m_nCurrentHp = _hp;
        controller.Update_HpGauge(m_nCurrentHp);
    }
    public void add_CheckData(int _maxTargetHp, int _maxTargetDamage)
    {
        // Skipped until set_UnitData has supplied unit data.
        if(m_UnitData != null)
        {
            m_UnitData.add_CheckData(_maxTargetHp, _maxTargetDamage);
        }
    }

    public void ReceivePvpHpData(PvpEnemyInfoPacket data)
    {
        // A changed total damage signals that the packet carries new hits. Identical totals leave
        // HP untouched even if the HP differs.
        if(m_nPvpTotalDmg != data.totalDmg)
        {
            m_nPvpTotalDmg = data.totalDmg;

            if(m_nCurrentHp != data.currentHp)
            {
                // Liveness is read before HP changes, so set_UnitDie runs only on the transition.
                // A total going from 120 to 150, with HP dropping to 0 on a living unit, kills it
                // once.
                bool bLive = controller.check_UnitLive();

                m_nCurrentHp = data.currentHp;
                controller.Update_HpGauge(m_nCurrentHp);
                

                if(m_nCurrentHp <= 0 && bLive)
                {
                    controller.set_UnitDie();
                }
            }
            
        }
    }
    public ObscuredInt damageMeter
    {
        // ObscuredInt keeps the value encoded in memory and converts implicitly to and from int.
        get { return m_nDamageMeter; }
    }
    public void set_AddDamageMeter(int _nDmg)
    {
        m_nDamageMeter += _nDmg;
        // Also raises GameData.bDamageInfo on every call, even for a zero amount.
        GameData.bDamageInfo = true;
    }
}
