using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

#if false // one copy is built: RaidEnums.cs
public enum RaidAIType
{
    None,
    MyCharacter,
    HeroAI,
    RaidBoss,
}
#endif

public class ComponentController
{
    //rebirth
    public bool m_bRevival = false;

    //To prevent the attack and skill run
    private ObscuredBool m_bNoTouch = false;

    //To prevent movement
    private ObscuredBool noMove = false;

    //To prevent hidegage
    private ObscuredBool m_bNoHide = false;

    //raid battle mode velue
    private int m_nNetUnitKey = 0;

    private int m_nRealRaidSkillIndex = 0;

    private int m_nRealSpSkillIndex = 0;

    private int m_nNetDamage;

    //PVP Copy Unit Visible Sec
    public int PvpCopyUnitSec = 0;

    private bool m_bInit = false;

    private int m_nGuildUnitListIndex = -1;

    public bool m_bUpdateOn = false;

    private int m_nSkillCondiFailCount; // check Failing Skill Condition
    private int m_nMoveCondiFailCount; // check Failing Move Condition

    GameObject m_pObj;
    Transform m_transform;
    Vector3 m_oriScale;
    Transform m_centerTrans;
    Vector3 m_centerAddPos;
    public Vector3 CenterAddPos = new Vector3(0f, 9f, 0f);

    private Dictionary<ComponentType, ComponentBase> componentDic = null;

    [HideInInspector]
    public bool bDestroy = false;

    UNIT_OWNER m_UnitOwner = UNIT_OWNER.Player;
    ComponentController m_SummonOwner = null;

    List<ComponentChangeClass> comChangeList = null;

    UnitEventHandler m_evtHandle = null;
    int m_nUniqueID = 0;
    int m_nStartPosIndex;

    TargetUnitLine m_pTargetLineRender;
    UnitAttackData m_pUnitAtkData;

    TeamType m_TeamType = TeamType.Hero;

    GameObject m_RunDust = null;
    ParticleSystem m_runDustParticle = null;

    GameObject m_HeroShadow = null;

    bool m_bRaidBossUnit;
    bool m_bCtBossUnit;
    bool m_bTowerUnit;
    bool m_bStunState;
    bool m_bFirstTeam;
    bool m_bWait;

    bool m_bGuildBattleDie;
    ComponentController m_LastAttacker = null;
    int m_nGuildBattleKillCount;
    int m_nGuildBattleHeroTeamKillCount;

    Vector3 m_headPos;

    public Transform m_DamageEffectTr;
    public Transform m_DamageTextTr;
    public Vector3 m_RndPos;
    float DmgNorRan = 4f;
    float DmgBossRan = 10f;

    public int netDamage
    {
        get { return m_nNetDamage; }
        set { m_nNetDamage = value; }
    }

    ObscuredFloat addBuffAtkSpeedValue = 0f;
    public float AddBuffAtkSpeedValue
    {
        get { return addBuffAtkSpeedValue; }
        set { addBuffAtkSpeedValue = value; }
    }

    ObscuredFloat addBuffAdAtkValue = 0f;
    public float AddBuffAdAtkValue
    {
        get { return addBuffAdAtkValue; }
        set { addBuffAdAtkValue = value; }
    }
    
    float addBuffAdAtkValueInitTime = -1f;

    public bool bNoHide
    {
        get { return m_bNoHide; }
        set { m_bNoHide = value; }
    }

    ChallengeTowerWaveData challengeWaveData = null;
    public ChallengeTowerWaveData ChallengeWaveData { get { return challengeWaveData; } set { challengeWaveData = value; } }

    public bool bNoTouch
    {
        get { return m_bNoTouch; }
        set { m_bNoTouch = value; }
    }
    public bool NoMove
    {
        get { return noMove; }
        set { noMove = value; }
    }
    public int netUnitKey
    {
        get { return m_nNetUnitKey; }
        set { m_nNetUnitKey = value; }
    }

    public bool bFirstTeam
    {
        get { return m_bFirstTeam; }
        set { m_bFirstTeam = value;}
    }
    public bool bWait
    {
        get { return m_bWait; }
        set { m_bWait = value; }
    }
    public int guildUnitListIndex
    {
        get { return m_nGuildUnitListIndex; }
        set { m_nGuildUnitListIndex = value; }
    }

    public bool bInit
    {
        get { return m_bInit; }
    }
    public UNIT_OWNER unitOwnerType
    {
        get { return m_UnitOwner; }
    }

    public ComponentController summonOwner
    {
        get { return m_SummonOwner; }
    }
    public Vector3 headPos
    {
        get { return m_headPos; }
    }
    public int roundStartPos
    {
        get { return m_nStartPosIndex; }
    }

    public bool isRaidBoss
    {
        get { return m_bRaidBossUnit; }
    }
    public bool isCtBoss
    {
        get { return m_bCtBossUnit; }
    }
    public bool isTowerUnit
    {
        get { return m_bTowerUnit; }
    }

    public int guildBattleKillCnt { get { return m_nGuildBattleKillCount; } set { m_nGuildBattleKillCount = value; } }
    public int guildBattleHeroTeamKillCount { get { return m_nGuildBattleHeroTeamKillCount; } set { m_nGuildBattleHeroTeamKillCount = value; } }
    public ComponentController lastAttacker { get { return m_LastAttacker; } }
    public int realRaidSkillIndex { get { return m_nRealRaidSkillIndex; } set { m_nRealRaidSkillIndex = value; } }
    public int realSpSkillIndex { get { return m_nRealSpSkillIndex; } set { m_nRealSpSkillIndex = value; } }

    void makeUnit(TeamType _teamType, UnitData pData, Vector3 _startPos, Vector3 _targetPos, int _nStartPosIndex, ChallengeTowerWaveData _chlTwWaveData)
    {
        m_bUpdateOn = false;
        m_nStartPosIndex = _nStartPosIndex;
        GameObject temp = UnitPoolManager.instance.getUnit(pData.assetID);
        if (temp == null)
        {
            return;
        }
        // Extra scale for boss types, on top of the pooled model's scale. init later stores this
        // as the original scale.
        if (pData.unitTableData.monGroupType == MonGroupType.StgBoss)
        {
            temp.transform.localScale = temp.transform.localScale * 1.3f;
        }
        else if (pData.unitTableData.monGroupType == MonGroupType.WorldBoss)
        {
            temp.transform.localScale = temp.transform.localScale * 2f;
        }
        else if (pData.unitTableData.monGroupType == MonGroupType.RealRaidBoss)
        {
            if (pData.unitTableID == 900 && pData.unitTableData.tableID == 900)
            {
                temp.transform.localScale = temp.transform.localScale * 1f;
            }
            else
            {
                temp.transform.localScale = temp.transform.localScale * 2f;
            }            
        }

        ChallengeTowerConceptData tempConcept = ChallengeTowerManager.instance.GetSelectConceptData();
        if (BattleManager.instance.battleState == BattleState.LoadChallengeTowerBattleUnit && _chlTwWaveData != null &&
            _chlTwWaveData.ChallengeTowerTeam == ChallengeTowerTeam.BOSS &&
            tempConcept != null && tempConcept.Mode == ChallengeTowerMode.AVOID)
        {
            temp.transform.localScale = temp.transform.localScale * 2f;
        }

        // Units that cannot be targeted go under a separate parent.
        if (bNoTouch)
        {
            temp.transform.parent = UnitManager.instance.noTouchMonParent;
        }
        else
        {
            temp.transform.parent = _teamType == TeamType.Monster ? UnitManager.instance.monsterParent : UnitManager.instance.heroParent;
        }

        // Components are created here. NavMesh is enabled only after the unit has been placed.
        initUnit(false, temp, _teamType, pData, _startPos, _targetPos);
        if (temp.GetComponent<NavMeshAgent>() != null)
        {
            temp.GetComponent<NavMeshAgent>().enabled = true;
        }

        if (_teamType != TeamType.Monster)
        {
            if (!Main.instance.isLowModeOption)
            {
                CharacterController dataCon = get_Obj().GetComponentInChildren<CharacterController>();
                m_HeroShadow = EffectManager.instance.make_HeroUnitEffect(this, dataCon.radius * temp.transform.lossyScale.x);
            }
        }
        else if (pData.unitTableData.monGroupType <= MonGroupType.IceCaveRaid)
        {
            // Monster groups up to IceCaveRaid use the shared monster texture.
            Texture texture = Resources.Load(TextData.UnitTexMonsterName) as Texture;
            UtilMain.ChangeMaterialTexture(temp, TextData.UnitTexChangeName, texture);
        }        
    }

    public void makePlayUnit(TeamType _teamType, UnitData pData, Vector3 _startPos, Vector3 _targetPos, int _nStartPosIndex, ChallengeTowerWaveData _waveData)
    {
        makeUnit(_teamType, pData, _startPos, _targetPos, _nStartPosIndex, _waveData);
        init_Component(UNIT_OWNER.Player);
        m_bUpdateOn = true;
    }

    public void makeSummonUnit(ComponentController _pOwner, UnitData pData, Vector3 _startPos, Vector3 _targetPos, float _summonTime)
    {
        // Summons join their owner's side. Owners on any non-Monster team give Hero.
        TeamType teamType = _pOwner.get_TeamType() == TeamType.Monster ? TeamType.Monster : TeamType.Hero;
        makeUnit(teamType, pData, _startPos, _targetPos, 0, null);
        if(_summonTime > 0f)
        {
            add_Component(ComponentType.SummonTimeComponent, new SummonTimeComponent(this, _pOwner, _summonTime));
        }
        init_Component(UNIT_OWNER.SummonUnit);
        m_SummonOwner = _pOwner;
        m_bUpdateOn = true;
    }

    public void makeCopyUnit(ComponentController _pOwner, bool bHero, UnitData pData, Vector3 _startPos, Vector3 _targetPos, float _nRunTime)
    {
        makeUnit(bHero ? TeamType.Hero : TeamType.Monster, pData, _startPos, _targetPos, 0, null);
        m_SummonOwner = _pOwner;
        // Copies live for the given time. PvP also gets the time as whole seconds.
        add_Component(ComponentType.CopyComponent, new CopyComponent(this, _pOwner, _nRunTime));
        init_Component(UNIT_OWNER.CopyUnit);
        PvpCopyUnitSec = (int)_nRunTime;
        m_bUpdateOn = true;
    }

    public void makeUIUnit(bool isUIView, GameObject tempObj, TeamType teamType, UnitData pData, Vector3 _startPos, Vector3 _targetPos)
    {
        initUnit(isUIView, tempObj, teamType, pData, _startPos, _targetPos);
        if (tempObj.GetComponent<NavMeshAgent>() != null)
        {
            tempObj.GetComponent<NavMeshAgent>().enabled = true;
        }
        init_Component(UNIT_OWNER.Player);
        m_bUpdateOn = true;
    }

    void init(GameObject _obj, Vector3 pos)
    {
        // Resets the per-unit ID counter and the component tables. This must run before any
        // add_Component.
        m_nUniqueID = 0;
        componentDic = new Dictionary<ComponentType, ComponentBase>();
        comChangeList = new List<ComponentChangeClass>();

        m_pObj = _obj;
        m_transform = m_pObj.transform;
        m_oriScale = m_transform.localScale;
        m_transform.position = pos;
    }

    void initUnit(bool bUIUnit, GameObject _obj, TeamType _team, UnitData pData, Vector3 _startPos, Vector3 _targetPos)
    {
        init(_obj, _startPos);
        m_bRaidBossUnit = UtilMain.Check_RaidBossType(pData.unitTableData.monGroupType);
        m_bCtBossUnit = pData.unitTableData.monGroupType == MonGroupType.CTBoss;
        m_bTowerUnit = pData.unitTableData.monGroupType == MonGroupType.Tower || pData.unitTableData.monGroupType == MonGroupType.Breaker;
        if (pData.unitTableID == DefineClass.STYX_BOOM_ID)
        {
            m_bTowerUnit = true;
        }

        // Towers keep their placed rotation, except for the one table ID listed.
        if (!isTowerUnit || pData.unitTableData.tableID == 785)
        {
            m_transform.LookAt(_targetPos);
        }

        add_Component(ComponentType.DataComponent, new DataComponent(this));
        add_Component(ComponentType.AniComponent, new AnimationComponent(this));

        // In PvP, human-controlled enemies use a movement viewer driven by network data.
        if (BattleManager.instance.isPvpBattle() && _team == TeamType.Monster && !ThreeBattleManager.instance.aiEnemy)
        {
            add_Component(ComponentType.MoveComponent, new MoveViwerComponent(this));
        }
        else
        {
            add_Component(ComponentType.MoveComponent, new MoveComponent(this));
        }

        add_Component(ComponentType.AttackComponent, new AttackComponent(this));
        add_Component(ComponentType.SkillComponent, new SkillComponent(this));
        add_Component(ComponentType.SpSkillComponent, new SpSkillComponent(this));
        add_Component(ComponentType.BuffControllerComponent, new BuffController(this));
        add_Component(ComponentType.KnockBackComponent, new KnockBackComponent(this));
        add_Component(ComponentType.AuraComponent, new AuraComponent(this));
        if (!bUIUnit)
        {
            if (BattleManager.instance.battleState == BattleState.InitRealRaidBattle)
            {
                if (_team == TeamType.Hero)
                {
                    // Only the unit matching the local player's index is played locally. Other
                    // raid heroes run as AI.
                    add_Component(ComponentType.AIComponent, new RaidHeroAIComponent(this, RaidManager.instance.MyUnitIndex == netUnitKey ? RaidAIType.My : RaidAIType.HeroAI));
                }
                else if (_team == TeamType.HeroAI)
                {
                    // HeroAI units are tagged and teamed as Hero once their AI is chosen.
                    _team = TeamType.Hero;
                    add_Component(ComponentType.AIComponent, new RaidHeroAIComponent(this, RaidAIType.HeroAI));
                }
                else
                {
                    add_Component(ComponentType.AIComponent, new RaidMonAIComponent(this));
                    // The raid boss HP comes from the raid manager, not the table.
                    pData.setRaidBossHP(RaidManager.instance.BossMaxHp);
                }
            }
            else if (BattleManager.instance.isPvpBattle())
            {
                if (_team == TeamType.Hero || ThreeBattleManager.instance.aiEnemy)
                {
                    add_Component(ComponentType.AIComponent, new ThreeBattleAIComponent(this));
                }
                else
                {
                    add_Component(ComponentType.AIComponent, new PvpUnitAIComponent(this));
                }
            }
            else if (BattleManager.instance.battleState == BattleState.initChallengeTowerBattle)
            {
                bool isBossUnit = false;
                if (_team != TeamType.Hero && _team != TeamType.HeroAI && ChallengeTowerManager.instance.GetSelectConceptData().Mode == ChallengeTowerMode.AVOID)
                {
                    ChallengeTowerWaveData waveData = ChallengeTowerManager.instance.LoadingEnemyWaveData();
                    if (waveData.ChallengeTowerTeam == ChallengeTowerTeam.BOSS)
                    {
                        isBossUnit = true;
                    }
                }

                if (isBossUnit)
                {
                    add_Component(ComponentType.AIComponent, new RaidMonAIComponent(this));
                }
                else
                {
                    add_Component(ComponentType.AIComponent, new AIComponent(this));
                }
            }
            else
            {
                add_Component(ComponentType.AIComponent, new AIComponent(this));
            }
        }
        else
        {
            add_Component(ComponentType.AIComponent, new UI_AIComponent(this));
        }
        // HeroAI is mapped to Hero above only in real raid setup. Elsewhere any non-Hero team is
        // tagged as monster.
        _obj.tag = _team == TeamType.Hero ? TextData.HERO : TextData.MONSTER;
        m_TeamType = _team;

        (componentDic[ComponentType.DataComponent] as DataComponent).set_UnitData(pData, pData.unitTableData);
        (componentDic[ComponentType.AIComponent] as AIComponent).set_TargetPos(_targetPos);

        if (pData.unitTableID == DefineClass.STYX_BOOM_ID)
        {
            add_Component(ComponentType.InvisibleComponent, new InvisibleComponent(this, 9999f));
        }

        int[] haveActiveSkBuffArr = get_UnitTable().aSkill;
        int haveActiveSkBuffNum = get_UnitData().haveSkillNum;
        for (int i = 0; i < haveActiveSkBuffArr.Length; i++)
        {
            if (haveActiveSkBuffArr[i] <= 0)
                continue;

            SkillTableData tdata = TableDataManager.instance.get_SkillTableData(haveActiveSkBuffArr[i]);
            if (tdata == null)
                continue;

            // i counts from 0 while haveSkillNum is inclusive, so slots 0 to haveSkillNum get AP
            // charge.
            if ((i <= haveActiveSkBuffNum) && tdata.cmdType == SkillCommandType.ChargeMagicDmg)
            {
                // The charge amount reads the ActiveSkillBuff stat that matches the slot index.
                add_Component(ComponentType.APChargeComponent, new APChargeComponent(this, tdata.get_SkillValue(0, (int)get_UnitData(StatType.ActiveSkillBuff01 + i))));
            }
        }
    }

    public void destroy_Unit()
    {
        UtilMain.ChangeLayersRecursively(this, get_transform, TextData.DefaultLayer);
        m_bUpdateOn = false;
        // Components are destroyed before the object returns to the pool. Later calls see
        // componentDic as null, and the null-safe getters return defaults.
        release_Component();
        componentDic = null;
        if (m_RunDust != null)
        {
            MonoBehaviour.Destroy(m_RunDust);
            m_RunDust = null;
            m_runDustParticle = null;
        }

        if(m_HeroShadow != null)
        {
            MonoBehaviour.Destroy(m_HeroShadow);
            m_HeroShadow = null;
        }

        UnitPoolManager.instance.releaseUnit(m_pObj);
    }

    public void release_IngameComponent()
    {
        // Queues the removal of every in-battle component type. The removal happens on the next
        // Update.
        for (ComponentType i = ComponentType.InGameComponent; i < ComponentType.Max; i++)
        {
            remove_ComponentInGame(i);
        }
    }

    public void init_Component()
    {
        var enumerator = componentDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.InitRound();
        }
    }

    public void init_Round(BattleRound _round)
    {
        if (check_Component(ComponentType.UndyingComponet))
        {
            (componentDic[ComponentType.UndyingComponet] as UndyingComponet).setRelease();
        }

        init_Component();
        if (check_UnitLive())
        {
            // Returns to the round start point at 1.5 times move speed.
            set_Move(CastleManager.instance.getHeroStartPos(_round, m_nStartPosIndex), get_UnitData(StatType.MoveSpeed) * 1.5f);
            set_AIState(AIState.MovePoint);

            if (_round == BattleRound.Round2 || _round == BattleRound.Round3)
            {
                // 라운드 2, 3 HP 5% 회복, 액션스킬 쿨타임 10초 차감
                set_TapHeal((int)(get_UnitData(StatType.MaxHp) * 0.05f));
                add_SkillCoolTime(10f);
            }

            AddBuffAtkSpeedValue = 0f;
            AddBuffAdAtkValue = 0f;
            addBuffAdAtkValueInitTime = -1f;
        }
    }

    public void Init_ServerWorldBossUnit()
    {
        (componentDic[ComponentType.DataComponent] as DataComponent).set_GuildRaidBossData(DefineClass.RaidBossHp, DefineClass.RaidBossHp);
    }

    public void init_GuildRaidUnit()
    {
        (componentDic[ComponentType.DataComponent] as DataComponent).set_GuildRaidBossData(DefineClass.RaidBossHp, DefineClass.RaidBossHp);
        // The stage index's upper bits, shifted by 12, select the variant texture when they equal
        // 7.
        if(GuildManager.instance.guildRaidData.OpenStgIdx >> 12 == 7)
        {
            UtilMain.ChangeMaterialTexture(m_pObj, TextData.UnitMainText, get_Obj().GetComponent<RaidBossData>().JinTexture);
        }
    }

    public void init_UIBattleUnit()
    {
        if (BattleManager.instance.battleState == BattleState.UIBattle)
        {
            if (check_Component(ComponentType.UndyingComponet))
            {
                (componentDic[ComponentType.UndyingComponet] as UndyingComponet).setRelease();
            }

            init_Component();
            set_AIState(AIState.IDLE);
        }
    }

    /// <summary>
    /// Runs after all base components exist. It caches scene parts, initialises every component,
    /// then sets up HP and effect anchors.
    /// </summary>
    void init_Component(UNIT_OWNER _ownerType)
    {
        m_UnitOwner = _ownerType;
        m_evtHandle = m_pObj.GetComponent<UnitEventHandler>();
        m_pUnitAtkData = m_pObj.GetComponent<UnitAttackData>();
        var enumerator = componentDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.init();
        }

        get_UnitEventHandler().setEventDel(eventDelegate);
        AttackType attackType = get_UnitTable().attackType;
        TribeType tribeType = get_UnitTable().tribeType;
        // Plain monsters use AttackType.Max for the HP bar.
        if( get_UnitTable().monGroupType == MonGroupType.Monster)
        {
            attackType = AttackType.Max;
        }

        int selTableId = (componentDic[ComponentType.DataComponent] as DataComponent).get_UnitData().unitTableID;
        // These table IDs get no HP bar.
        if (selTableId != 1155 &&
            selTableId != 1156 &&
            selTableId != 1157 &&
            selTableId != 1158 &&
            selTableId != 1159)
        {
            get_UnitEventHandler().initHp(get_TeamType() == TeamType.Hero, attackType, tribeType, (int)get_UnitData(StatType.MaxHp));
        }

        get_UnitEventHandler().init_BuffIconCon(this);
        m_DamageEffectTr = get_UnitEventHandler().damageEffTrans;
        m_centerTrans = get_UnitEventHandler().centerEffTrans;
        // Raid bosses use fixed anchors from the model and hide the standard HP bar. Others build
        // anchors from nav height.
        if (m_bRaidBossUnit)
        {
            m_transform.localRotation = Quaternion.identity;
            m_headPos = get_UnitEventHandler().hpBarTransform.position;
            m_centerAddPos = get_UnitEventHandler().centerEffTrans.position;
            m_DamageTextTr = get_Obj().GetComponent<RaidBossData>().DamageTextTrans;
            if(m_DamageTextTr == null)
            {
                m_DamageTextTr = m_DamageEffectTr;
            }
            get_UnitEventHandler().hpHide(true);
        }
        else
        {
            m_headPos = new Vector3(0f, get_NavHeight(), 0f);
            // Effect centre at 40% of nav height, scaled by world height.
            m_centerAddPos = new Vector3(0f, get_NavHeight() * 0.4f * m_transform.lossyScale.y, 0f);
            m_DamageTextTr = get_UnitEventHandler().DamageTextTrans;
            if (m_DamageTextTr == null)
            {
                m_DamageTextTr = m_centerTrans;
            }
        }
        m_bInit = true;
    }

    public void InitTarget()
    {
        get_UnitEventHandler().initChallengeTowerTarget();
    }

    //Set skill Condition Failed
    public void set_SkillCondiFail(bool _bSkillCondiFail)
    {
        // Only player can Set
        if (unitOwnerType != UNIT_OWNER.Player)
            return;

        // Fail flags are counted, so set and clear calls must be paired. The UI changes only when
        // the count goes from 0 to 1 and back.
        if (_bSkillCondiFail)
        {
            if (m_nSkillCondiFailCount == 0)
            {
                UIManager.instance.m_pGameUI.set_SkillCondiFailActive(true, this);
            }
            m_nSkillCondiFailCount++;
        }
        else
        {
            m_nSkillCondiFailCount--;
            if (m_nSkillCondiFailCount == 0)
            {
                UIManager.instance.m_pGameUI.set_SkillCondiFailActive(false, this);
            }
        }
    }

    //Set Moving skill Condition Failed
    public void set_MoveCondiFail(bool _bMoveCondiFail)
    {
        // Only player can Set
        if (unitOwnerType != UNIT_OWNER.Player)
            return;

        // Counted like the skill flag, so calls must be paired.
        if (_bMoveCondiFail)
        {
            m_nMoveCondiFailCount++;
        }
        else
        {
            m_nMoveCondiFailCount--;
        }
    }

    //Check skill Condition
    public bool check_SkillCondi()
    {
        if (m_nSkillCondiFailCount > 0)
        {
            return false;
        }
        return true;
    }

    //Check Moving skill Condition
    public bool check_MoveCondi()
    {
        if (m_nMoveCondiFailCount > 0)
        {
            return false;
        }
        return true;
    }

    public bool check_AntiMagic()
    {
        if (!check_Component(ComponentType.AntiMagicComponent))
            return false;

        if ((componentDic[ComponentType.AntiMagicComponent] as AntiMagicComponent).isEndAntiMagic())
            return false;

        return true;
    }
    public bool check_Component(ComponentType type)
    {
        if(componentDic == null)
        {
            return false;
        }
        if ( componentDic.ContainsKey(type))
        {
            return true;
        }
        return false;
    }

    void add_Component(ComponentType type, ComponentBase com)
    {
        if (!check_Component(type))
        {
            componentDic.Add(type, com);
        }
    }

    public void add_ComponentInGame(ComponentBase com)
    {
        comChangeList.Add(new ComponentChangeClass(ComponentChangeType.Add, com));
    }

    public void remove_ComponentInGame(ComponentType type)
    {
        if (check_Component(type))
        {
            comChangeList.Add(new ComponentChangeClass(ComponentChangeType.Remove, componentDic[type]));
        }
    }

    void release_Component()
    {
        bDestroy = true;
        var enumerator = componentDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.destroy();
        }
        componentDic.Clear();
        comChangeList.Clear();
    }

    private bool check_SkillImmune(SkillCommandType _type)
    {
        AIState tempAIState = get_AIState();
        switch(_type)
        {
            case SkillCommandType.Fear:
            case SkillCommandType.Aggressive:
            case SkillCommandType.Traite:
                {
                    if(tempAIState == AIState.ChageMez ||
                        tempAIState == AIState.Attach)
                    {
                        return true;
                    }
                }
                break;
        }

        return false;
    }

    public bool check_BattleImpossible()
    {
        // Zhonya and spawn check count as out of combat and also make the unit invincible.
        return get_AIState() == AIState.Zhonya || get_AIState() == AIState.SPAWNCheck;
    }

    public bool check_NoControl()
    {
        if (check_Component(ComponentType.StunComponent) ||
            check_Component(ComponentType.AttachMonComponent) ||
            check_Component(ComponentType.SilenceComponent) ||
            check_Component(ComponentType.BlindComponent) ||
            check_Component(ComponentType.MezComponent) ||
            check_Component(ComponentType.AngryComponent) ||
            check_Component(ComponentType.ChangeComponent) ||
            check_Component(ComponentType.TimeBombComponent) ||
            check_Component(ComponentType.InterruptComponent) ||
            (componentDic[ComponentType.BuffControllerComponent] as BuffController).isBindingState)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// bCheckUnbeatableComponent true counts any unbeatable component. False counts only
    /// non-dispellable ones.
    /// </summary>
    public bool check_Unbeatable(bool bCheckUnbeatableComponent)
    {
        if (check_BattleImpossible())
        {
            return true;
        }

        if(componentDic.ContainsKey(ComponentType.UnbeatableComponent))
        {
            if(bCheckUnbeatableComponent ||
                (!(componentDic[ComponentType.UnbeatableComponent] as UnbeatableShildComponent).isDispelEnable()))
            {
                return true;
            }
        }

        // The main towers in the 3-user battle get their invincibility from the battle manager.
        if (isTowerUnit && Main.instance.mainState == MainState.ThreeUserBattle &&
            (ThreeBattleManager.instance.myMainTower == this || ThreeBattleManager.instance.enemyMainTower == this))
        {
            return ThreeBattleManager.instance.check_Unbeatable(get_TeamType());
        }
        return false;
    }

    public bool check_AllDodge()
    {
        if (componentDic.ContainsKey(ComponentType.AllDodgeComponent))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Entry point for a skill command landing on this unit. Dead units accept only Revival and
    /// Summon.
    /// </summary>
    void eventDelegate(UnitSkillCmdData cmd, int _nSkIdx, EventLimitType _eventLimitType)
    {
        SkillCommandType type = cmd.unitSkillDataList[_nSkIdx].cmdType;

        if (get_UnitData(StatType.Hp) <= 0f)
        {
            if (type != SkillCommandType.Revival &&
                type != SkillCommandType.Summon)
                return;
        }
        else if (check_UnitLive() == false)
            return;

        // True when the skill comes from this unit's own side. Allied skills skip the dodge and
        // hit checks.
        bool tempTeamSkill = cmd.m_bHeroSkill == (get_TeamType() == TeamType.Hero);
        if (!tempTeamSkill && check_AllDodge())
        {
            set_StateImgEffect(StateTextType.Avoid);
            return;
        }

        // A failed hit still applies the skill's damage part. Only the status effect is resisted.
        if( !tempTeamSkill && !getSkillHit(cmd.unitSkillDataList[_nSkIdx]))
        {
            if( !isTowerUnit && !m_bRaidBossUnit )
            {
                set_StateImgEffect(StateTextType.Resist);
            }
            set_Damage(cmd.unitSkillDataList[_nSkIdx]);
            return;
        }

        switch (type)
        {
            case SkillCommandType.ChargeMagicDmg:
            case SkillCommandType.Damage:
            case SkillCommandType.Damage_Zone:
            case SkillCommandType.HpPerDmg:
            case SkillCommandType.Totem_Dmg:
                set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.UseNowHp:
                set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Styx_Damage:
                if (tempTeamSkill)
                {
                    //bomb only main Unit
                    if(get_UnitTable().tableID == DefineClass.STYX_BOOM_ID)
                    {
                        run_MainSkill(false);
                    }
                    return;
                }

                set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                break;

            case SkillCommandType.Chain_Damage:
                set_ChainDamage(cmd.unitSkillDataList[_nSkIdx], cmd.boundCount);
                break;
            case SkillCommandType.Dot_Damage:
                add_Dot(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.AllDmgAllHeal:
                if (cmd.con.get_TeamType() == get_TeamType())
                {
                    set_Heal(cmd.unitSkillDataList[_nSkIdx].get_Damage(), true, true);
                }
                else
                {
                    set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                }
                break;
            case SkillCommandType.DotBleeding_DamageVamp:
                add_Dot(cmd.unitSkillDataList[_nSkIdx]);
                // Life steal is raised on the caster only for this one hit, then restored. Keep
                // set_Damage between the two resets.
                float lifeSteal = cmd.unitSkillDataList[_nSkIdx].get_SkillValue(2);
                DataComponent dataCom = cmd.con.get_Component(ComponentType.DataComponent) as DataComponent;
                float prevLifeSteal = dataCom.get_UnitData(StatType.LifeSteal);
                dataCom.reset_InGameUnitData(StatType.LifeSteal, lifeSteal + prevLifeSteal);
                set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                dataCom.reset_InGameUnitData(StatType.LifeSteal, prevLifeSteal);
                break;
            case SkillCommandType.Heal:
            case SkillCommandType.Totem_Heal:
                UnitSkillData tempData = cmd.unitSkillDataList[_nSkIdx];
                int nHealNum = 0;
                if (tempData != null && tempData.damageType == SkillDamageType.TargetMaxHpPer)
                {
                    ComponentController targetCon = null;
                    if (tempData.targetCondi == SkillTargetCondi.CurrentTarget)
                    {
                        if (tempData.target == SkillTarget.MyTeam)
                        {
                            targetCon = cmd.con;
                        }
                        else
                        {
                            targetCon = cmd.con.get_TargetUnit();
                        }
                    }
                    else
                    {
                        // Heal based on percent of max HP: the max HP of the chosen unit decides
                        // the amount, not the healer's.
                        TeamType tempTeam = UnitManager.instance.get_SkillSendTeamType(cmd.m_bHeroSkill, tempData.target);
                        targetCon = UnitManager.instance.get_SkillTypeCondiUnit(tempTeam, tempData.targetCondi, Vector3.zero);
                    }

                    if (targetCon != null)
                    {
                        nHealNum = (int)(targetCon.get_UnitData(StatType.MaxHp) * tempData.skilTable.get_SkillPowerPer(tempData.skillLv) * 0.01f);
                    }
                }
                else
                {
                    nHealNum = tempData.get_Damage();
                }
                set_Heal(nHealNum, true, true);
                break;
            case SkillCommandType.ChainHeal:                
                // Each chain bounce cuts the heal by 10%, and integer division rounds down.
                // Example: 1000 after 2 bounces heals 800.
                int nBoundGap = (cmd.boundCount * 10);

                //  본연의 HP 회복량 = [계산 HP 회복량 - ( 계산 HP 회복량 * ( 치유 연쇄 횟수 * 10 ) / 100 )] 버림
                int nMyOwnHealNum = (cmd.unitSkillDataList[_nSkIdx].get_Damage()) - ( (cmd.unitSkillDataList[_nSkIdx].get_Damage() * nBoundGap) / 100  );
                set_Heal(nMyOwnHealNum, true, true);
                break;
            case SkillCommandType.Dot_Heal:
                add_DotHeal(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.DotHeal_AtkSpeed:
                add_DotHeal(cmd.unitSkillDataList[_nSkIdx]);
                add_Buff(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Damage_Vamp:
                float damageVampt = cmd.unitSkillDataList[_nSkIdx].get_SkillValue(1);
                DataComponent damageVamptaDataCom = cmd.con.get_Component(ComponentType.DataComponent) as DataComponent;
                float damageVamptaPrevLifeSteal = damageVamptaDataCom.get_UnitData(StatType.LifeSteal);
                damageVamptaDataCom.reset_InGameUnitData(StatType.LifeSteal, damageVampt + damageVamptaPrevLifeSteal);
                set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                damageVamptaDataCom.reset_InGameUnitData(StatType.LifeSteal, damageVamptaPrevLifeSteal);
                break;
            case SkillCommandType.Tei_Dash:
                Vector3 centerPos = cmd.skillPos;
                if (centerPos == Vector3.zero)
                {
                    centerPos = cmd.con.get_Pos();
                }
                Vector3 tempKnockBickDir = Vector3.zero;
                DamageData tei_Dash_Dmg = new DamageData(cmd.unitSkillDataList[_nSkIdx].damageData, cmd.unitSkillDataList[_nSkIdx].damageData.skillTableID);
                if (cmd.con.get_TargetUnit() == this)
                {
                    set_Damage(tei_Dash_Dmg, false);
                    if (m_transform != null)    { tempKnockBickDir = -(centerPos - m_transform.position);    }         
                }
                else
                {
                    //Dash power 50% down
                    tei_Dash_Dmg.AD = (int)(tei_Dash_Dmg.AD * 0.5f);
                    tei_Dash_Dmg.AP = (int)(tei_Dash_Dmg.AP * 0.5f);
                    set_Damage(tei_Dash_Dmg, false);
                    if (cmd.con != null && cmd.con.m_transform != null)
                    {
                        tempKnockBickDir = get_Pos() - cmd.skillPos;
                        // Cross-product sign picks which side of the caster's facing the unit is
                        // on, so it is pushed left or right away from the line.
                        if(Vector3.Cross(cmd.con.m_transform.forward, tempKnockBickDir).y <= 0f)
                        {
                            tempKnockBickDir = Quaternion.AngleAxis(-90f, Vector3.up) * cmd.con.m_transform.forward;
                        }
                        else
                        {
                            tempKnockBickDir = Quaternion.AngleAxis(90f, Vector3.up) * cmd.con.m_transform.forward;
                        }
                    }
                }                
                tempKnockBickDir.Normalize();
                // Knockback stays horizontal, so y is zeroed after normalising.
                tempKnockBickDir.y = 0;

                if (check_Component(ComponentType.KnockBackComponent))
                {
                    (componentDic[ComponentType.KnockBackComponent] as KnockBackComponent).set_KnockBack(tempKnockBickDir);
                }
                break;
            case SkillCommandType.KnockBack:
                Vector3 knocCenterPos = cmd.skillPos;
                if (knocCenterPos == Vector3.zero)
                {
                    knocCenterPos = cmd.con.get_Pos();                    
                }
                PushType pushtype = (PushType)cmd.unitSkillDataList[_nSkIdx].get_SkillValue(2);
                Vector3 knockBickDir = Vector3.zero;
                if (pushtype == PushType.LeftRight && cmd.con != null && cmd.con.m_transform != null)
                {
                    knockBickDir = get_Pos() - cmd.skillPos;
                    if (Vector3.Cross(cmd.con.m_transform.forward, knockBickDir).y <= 0f)
                    {
                        knockBickDir = Quaternion.AngleAxis(-90f, Vector3.up) * cmd.con.m_transform.forward;
                    }
                    else
                    {
                        knockBickDir = Quaternion.AngleAxis(90f, Vector3.up) * cmd.con.m_transform.forward;
                    }
                }                
                else if (m_transform != null)     {   knockBickDir = -(knocCenterPos - m_transform.position);    }
                knockBickDir.Normalize();
                knockBickDir.y = 0;
                
                set_KnockBack(cmd.unitSkillDataList[_nSkIdx], knockBickDir);
                break;
            case SkillCommandType.Grab:
            case SkillCommandType.Push:
            case SkillCommandType.PushEndStun:
            case SkillCommandType.GrabStun:
            case SkillCommandType.GrabBinding:
            case SkillCommandType.GrabKnockBack:
                add_Interrupt(type, cmd, cmd.unitSkillDataList[_nSkIdx]);                
                break;
            case SkillCommandType.GrabSilence:
                add_Silence(cmd.unitSkillDataList[_nSkIdx]);
                add_Interrupt(type, cmd, cmd.unitSkillDataList[_nSkIdx], false);
                break;
            case SkillCommandType.Binding:
                set_Binding(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Fear:
            case SkillCommandType.Traite:
                add_Mez(cmd.con, cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Aggressive:
                add_Angry(cmd.con, cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Silence:
                add_Silence(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.SwampMon_Attache:
                set_AttacheMon(cmd.unitSkillDataList[_nSkIdx], cmd.con, cmd.unitSkillDataList[_nSkIdx].get_SkillValue(1));
                break;
            case SkillCommandType.Stun:
            case SkillCommandType.Airborn:
            case SkillCommandType.Frozen:
            case SkillCommandType.AirbornStun:
                set_StunOrAirBone(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Blind:
                set_Blind(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.NorAtkChange:
                set_norAtkChange(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Buff_Cri:
            case SkillCommandType.Buff_AtkSpeed:
            case SkillCommandType.Buff_Dodge:
            case SkillCommandType.Buff_Move:
            case SkillCommandType.Buff_MaxHp:
            case SkillCommandType.Buff_Atk:
            case SkillCommandType.Buff_Def:
            case SkillCommandType.Buff_AtkVamp:
            case SkillCommandType.Buff_Dual_AP:
            case SkillCommandType.Buff_Dual_Util:
            case SkillCommandType.Buff_ReduceDef:
            case SkillCommandType.Buff_Dual_AD:
            case SkillCommandType.buff_ReduceDmg:
            case SkillCommandType.Buff_Atk_ReduceDmg:
            case SkillCommandType.Buff_Move_ReduceDmg:
                add_Buff(cmd.unitSkillDataList[_nSkIdx]);
                break;

            case SkillCommandType.Buff_AntiMagicShield_MaxHpUp:
                add_Buff(cmd.unitSkillDataList[_nSkIdx]);
                add_antiMagicShild(cmd.unitSkillDataList[_nSkIdx]);
                break;

            case SkillCommandType.Overheating:
                add_Buff(cmd.unitSkillDataList[_nSkIdx]);
                set_TextureChange(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Debuff_Cri:
            case SkillCommandType.Debuff_AtkSpeed:
            case SkillCommandType.Debuff_Dodge:
            case SkillCommandType.Debuff_Move:
            case SkillCommandType.Debuff_Atk:
            case SkillCommandType.Debuff_Def:
            case SkillCommandType.DeBuff_ReduceDef:
            case SkillCommandType.Totem_debuff:
            case SkillCommandType.Debuff_Dual:
            case SkillCommandType.Debuff_AtkMoveSpd:
            case SkillCommandType.Debuff_DefAll:
            case SkillCommandType.Debuff_IncreaseHitDamage:
                add_deBuff(cmd.con, cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Swamp:
                add_deBuff(cmd.con, cmd.unitSkillDataList[_nSkIdx], false);
                break;
            case SkillCommandType.ShildTogether:
                UnitSkillData tempShildTogether = cmd.unitSkillDataList[_nSkIdx];
                int shildTogether = tempShildTogether.shildDamage;
                // shildDamage is read before the null test, so tempShildTogether must not be null
                // here.
                if (tempShildTogether != null && tempShildTogether.damageType == SkillDamageType.TargetMaxHpPer)
                {
                    ComponentController targetCon = null;
                    if (tempShildTogether.targetCondi == SkillTargetCondi.CurrentTarget)
                    {
                        if (tempShildTogether.target == SkillTarget.MyTeam)
                        {
                            targetCon = cmd.con;
                        }
                        else
                        {
                            targetCon = cmd.con.get_TargetUnit();
                        }
                    }
                    else
                    {
                        TeamType tempTeam = UnitManager.instance.get_SkillSendTeamType(cmd.m_bHeroSkill, tempShildTogether.target);
                        targetCon = UnitManager.instance.get_SkillTypeCondiUnit(tempTeam, tempShildTogether.targetCondi, Vector3.zero);
                    }

                    if (targetCon != null)
                    {
                        shildTogether = (int)(targetCon.get_UnitData(StatType.MaxHp) * tempShildTogether.skilTable.get_SkillValue(0, tempShildTogether.skillLv) * 0.01f);
                    }
                }
               
                add_Shield(SkillCommandType.AllDmg_Shild, shildTogether, 0f);
                // The shield is given to the caster too, once, when the caster is a different
                // living unit.
                if (cmd.con != this && cmd.con.check_UnitLive())
                {
                    cmd.con.add_Shield(SkillCommandType.AllDmg_Shild, shildTogether, 0f);
                }
                break;
            case SkillCommandType.AD_Shild:
            case SkillCommandType.AP_Shild:
            case SkillCommandType.AllDmg_Shild:
            case SkillCommandType.Recovery_Shild:
                UnitSkillData shildData = cmd.unitSkillDataList[_nSkIdx];
                int shildDmg = shildData.shildDamage;
                if (shildData != null && shildData.damageType == SkillDamageType.TargetMaxHpPer)
                {
                    ComponentController targetCon = null;
                    if( shildData.targetCondi == SkillTargetCondi.CurrentTarget)
                    {
                        if (shildData.target == SkillTarget.MyTeam)
                        {
                            targetCon = cmd.con;
                        }
                        else
                        {
                            targetCon = cmd.con.get_TargetUnit();
                        }
                    }
                    else
                    {
                        TeamType tempTeam = UnitManager.instance.get_SkillSendTeamType(cmd.m_bHeroSkill, shildData.target);
                        targetCon = UnitManager.instance.get_SkillTypeCondiUnit(tempTeam, shildData.targetCondi, Vector3.zero);
                    }

                    if(targetCon != null)
                    {
                        shildDmg = (int)(targetCon.get_UnitData(StatType.MaxHp) * shildData.skilTable.get_SkillValue(0, shildData.skillLv) * 0.01f);
                    }
                }
                add_Shield(shildData.cmdType, shildDmg, 0f);
                break;
            case SkillCommandType.AntiMagic_Shild:
                add_antiMagicShild(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Return_Dmg:
                add_returnDamage(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Unbeatable_Gold:
            case SkillCommandType.Unbeatable_Shild:
                set_StateImgEffect(StateTextType.Unbeatable);
                set_Heal(cmd.unitSkillDataList[_nSkIdx].get_Damage(), true, true);
                add_Unbeatable(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.All_Dodge:
                add_AllDodge(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Buff_Atk_Unbeatable_Shild:
                set_StateImgEffect(StateTextType.Unbeatable);
                add_Unbeatable(cmd.unitSkillDataList[_nSkIdx]);
                add_Buff(cmd.unitSkillDataList[_nSkIdx]);
                break;

            case SkillCommandType.Blood_Shild:
                if (!check_Component(ComponentType.BloodShieldComponent))
                {
                    add_ComponentInGame(new BloodShieldComponent(this,
                        cmd.unitSkillDataList[_nSkIdx].get_SkillValue(0),
                        (int)cmd.unitSkillDataList[_nSkIdx].get_SkillValue(1)));
                }
                break;
            case SkillCommandType.immolation:
                add_Immolation(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Hax:
                add_ChangeUnit(cmd.unitSkillDataList[_nSkIdx], ChangeType.Frog);
                break;
            case SkillCommandType.Jangsi:
                add_ChangeUnit(cmd.unitSkillDataList[_nSkIdx], ChangeType.Jangsi);
                break;
            case SkillCommandType.Copy:
                set_CopyUnit(cmd.skillPos, cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Summon:
            case SkillCommandType.Summon_Various:
            case SkillCommandType.Summon_RaidMap:
            case SkillCommandType.Summon_Time:
                makeSummonUnit(cmd.unitSkillDataList[_nSkIdx], cmd.skillPos);
                break;
            case SkillCommandType.DuranSatellite:
                add_Satellite(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Change_Pos:
                set_changePosition(cmd.m_bHeroSkill, cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Reduce_CoolTime:
            case SkillCommandType.Add_CoolTime:
                set_StateImgEffect(type == SkillCommandType.Reduce_CoolTime ? StateTextType.ReduceCool : StateTextType.AddCool);
                add_SkillCoolTime(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Revival:
                set_SelfRevial(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Berserk:
                set_Berserk(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Dispel:
                set_Dispell();
                set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.RemoveShield:
                set_RemoveShield();
                set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Dispel_Stun:
                set_Dispell();
                set_StunOrAirBone(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Zhonya:
                if (cmd.con == this)
                {
                    setZhonya(cmd.unitSkillDataList[_nSkIdx]);
                }
                else if (cmd.con.get_TeamType() != get_TeamType())
                {
                    add_Angry(cmd.con, cmd.unitSkillDataList[_nSkIdx]);
                }
                break;
            case SkillCommandType.Petrifying:
                set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                setPetrifying(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Invisibility:
                set_StateImgEffect(StateTextType.Invisibility);
                add_InvisibleBuff(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.BossShield:
                add_Shild(cmd.unitSkillDataList[_nSkIdx]);
                set_TextureChange(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Clean:
            case SkillCommandType.Totem_Clean:
                set_CleanUnit(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.DmgAfterSec:
                add_TimeBombController(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Share_Damage:
                add_ShareShield(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Buff_EnemyKillApUp:
                if (!check_Component(ComponentType.EnemyKillGiantComponet))
                {
                    add_ComponentInGame(new EnemyKillGiantComponet(this, cmd.unitSkillDataList[_nSkIdx].tableID, cmd.unitSkillDataList[_nSkIdx].damageType, cmd.unitSkillDataList[_nSkIdx].get_SkillValue(1), cmd.unitSkillDataList[_nSkIdx].get_SkillValue(2)));
                }
                break;
            case SkillCommandType.Aggressive_ReduceDmg:
                UnitManager.instance.setEnemyTeamAllAngry(this, cmd.unitSkillDataList[_nSkIdx].timeValue);
                add_Buff(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Aggressive_AllDmgShild:
                UnitManager.instance.setEnemyTeamAllAngry(this, cmd.unitSkillDataList[_nSkIdx].timeValue);
                add_Shild(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.Asura_Shild:
                set_StateImgEffect(StateTextType.Unbeatable);
                add_Unbeatable(cmd.unitSkillDataList[_nSkIdx]);
                (componentDic[ComponentType.AniComponent] as AnimationComponent).setAniLoopTime(cmd.unitSkillDataList[_nSkIdx].timeValue);
                break;
            case SkillCommandType.Suicide_AddCool:
                if (cmd.con == this)
                {
                    set_Suicide();
                }                
                else if(cmd.con.get_TeamType() != get_TeamType())
                {
                    set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                }
                break;
            case SkillCommandType.Aggressive_Unbeatable_Shild:
                // The angry duration comes from skill value 1 scaled by 0.1. Example: 30 gives 3
                // seconds.
                UnitManager.instance.setEnemyTeamAllAngry(this, cmd.unitSkillDataList[_nSkIdx].get_SkillValue(1)*0.1f);
                set_StateImgEffect(StateTextType.Unbeatable);
                add_Unbeatable(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.DamageAndDot:
                // EventLimitType splits the hit into its damage part and its DoT part, so one can
                // be sent without the other.
                if (_eventLimitType != EventLimitType.OnlyDot)
                    set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                if (_eventLimitType != EventLimitType.OnlyDamage)
                    add_DamageAndDot(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.LR_KnockBack_DamageAndDot:
                if (_eventLimitType != EventLimitType.OnlyDot)
                    set_Damage(cmd.unitSkillDataList[_nSkIdx]);
                if (_eventLimitType != EventLimitType.OnlyDamage)
                    add_DamageAndDot(cmd.unitSkillDataList[_nSkIdx]);

                Vector3 lrCenterPos = cmd.skillPos;
                if (lrCenterPos == Vector3.zero)
                {
                    lrCenterPos = cmd.con.get_Pos();
                }

                Vector3 lrKnockBackDir = Vector3.zero;
                if (cmd.con != null && cmd.con.m_transform != null)
                {
                    lrKnockBackDir = get_Pos() - cmd.skillPos;
                    if (Vector3.Cross(cmd.con.m_transform.forward, lrKnockBackDir).y <= 0f)
                    {
                        lrKnockBackDir = Quaternion.AngleAxis(-90f, Vector3.up) * cmd.con.m_transform.forward;
                    }
                    else
                    {
                        lrKnockBackDir = Quaternion.AngleAxis(90f, Vector3.up) * cmd.con.m_transform.forward;
                    }
                }
                lrKnockBackDir.Normalize();
                lrKnockBackDir.y = 0;

                if (check_Component(ComponentType.KnockBackComponent))
                {
                    (componentDic[ComponentType.KnockBackComponent] as KnockBackComponent).set_KnockBack(lrKnockBackDir);
                }
                break;
            case SkillCommandType.Frozen_Removeshield:
                set_RemoveShield();
                set_StunOrAirBone(cmd.unitSkillDataList[_nSkIdx]);
                break;
            case SkillCommandType.ReplaceDamage:
                {
                    float tempTime = cmd.unitSkillDataList[_nSkIdx].timeValue;
                    int tempRange = (int)cmd.unitSkillDataList[_nSkIdx].get_SkillValue(2);
                    int tempSkillID = cmd.unitSkillDataList[_nSkIdx].tableID;
                    // Sets up an aura on this unit using skill value 2 as the range, with a fixed
                    // value of 100.
                    set_InGameMyAuraData(tempSkillID, SkillCommandType.ReplaceDamage, 100f, tempRange, tempTime);                    
                }
                break;
            default: break;
        }
    }

    /// <summary>
    /// Decides whether a status skill lands. Only command types flagged 1 in the hit-check table
    /// are tested, and all others always hit.
    /// </summary>
    private bool getSkillHit(UnitSkillData _pData)
    {
        int nCmdIdx = (int)_pData.cmdType;
        if (nCmdIdx < DefineClass.gSkillTypeHitCheck.Length && DefineClass.gSkillTypeHitCheck[nCmdIdx] == 1)
        {
            // Dispel always lands on the server world boss.
            if( get_UnitTable().monGroupType == MonGroupType.ServerWorldBoss && _pData.cmdType == SkillCommandType.Dispel)
            {
                return true;
            }

            // Raid bosses, towers and invincible units resist flagged skills. Dispel and shield
            // removal test only non-dispellable invincibility.
            if (m_bRaidBossUnit || isTowerUnit || check_Unbeatable(!(_pData.cmdType == SkillCommandType.Dispel || _pData.cmdType == SkillCommandType.Frozen_Removeshield || _pData.cmdType == SkillCommandType.RemoveShield)))
            {
                return false;
            }

            // aiCCType gives immunity to one family of crowd control.
            if (get_UnitTable().aiCCType != AICCType.All)
            {
                switch (get_UnitTable().aiCCType)
                {
                    case AICCType.Stun:
                        if (nCmdIdx == (int)SkillCommandType.Stun) { return false; }
                        break;
                    case AICCType.AngryBlind:
                        if (nCmdIdx == (int)SkillCommandType.Blind || nCmdIdx == (int)SkillCommandType.Silence) { return false; }
                        break;
                    case AICCType.FearTraite:
                        if (nCmdIdx == (int)SkillCommandType.Fear || nCmdIdx == (int)SkillCommandType.Traite) { return false; }
                        break;
                }
            }
            // Final roll, based on this unit's level.
            return _pData.checkSkillHit(get_UnitData().level);
        }
        return true;
    }

    /// <summary>
    /// Heal 적용 효과 처리
    /// </summary>
    public void set_Heal(int _addHpNum, bool _bEffRun, bool _bShowNumText)
    {
        // Dead units and zero heals are ignored, with no effects.
        if (check_UnitLive() == false || _addHpNum == 0)
            return;

        if (_bEffRun == true)
        {
            EffectManager.instance.make_SkCmdEffect(SkillCommandType.Heal, this, UnitEffPos.Ground);
        }

        if (_bShowNumText == true)
        {
            EffectManager.instance.showHitDamageEffect(get_DamageTextPos() + Random.insideUnitSphere * 5, false, _addHpNum, false, true, false, TribeDamageType.None);
        }

        // In the 3-user battle, heals are booked as negative network damage.
        if (Main.instance.mainState == MainState.ThreeUserBattle)
        {
            netDamage -= _addHpNum;
        }
        
        // In PvP, enemy HP is not changed locally unless the enemy is AI.
        if (!BattleManager.instance.isPvpBattle() || ThreeBattleManager.instance.aiEnemy || m_TeamType == TeamType.Hero)
        {
            set_AddHp(_addHpNum);
            Update_HpGauge();
        }
    }

    public void set_TapHeal(float nHeal)
    {
        EffectManager.instance.showHitDamageEffect(get_DamageTextPos() + Random.insideUnitSphere * 5, false, (int)nHeal, false, true, false, TribeDamageType.None);
        // Tap heal shows its own text and effect, then heals with those flags off to avoid showing
        // them twice.
        MonoBehaviour.Instantiate(EffectManager.instance.getEffect(TextData.HitEffectPath(false, EffectManager.Tap_Heal)), m_DamageEffectTr.position + Random.insideUnitSphere * 5, Quaternion.identity);
        set_Heal((int)nHeal, false, false);
    }

    /// <summary>
    /// 디스펠 적용 효과 처리
    /// </summary>
    private void set_CleanUnit(UnitSkillData _pData)
    {
        if( _pData.isDmgHeal )
        {
            set_Heal(_pData.get_Damage(), true, true);
        }
        set_CleanUnit();
    }

    public void set_CleanUnit()
    {
        // Cleansing only runs while some control effect is active.
        if (check_NoControl())
        {
            EffectManager.instance.make_SkCmdEffect(SkillCommandType.Clean, this, UnitEffPos.Head);

            var enumerator = componentDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.Value.cleanUnit();
            }
        }
    }

    public void add_TimeBombController(UnitSkillData _pData)
    {
        if( _pData.damageData != null )
        {
            add_ComponentInGame(new TimeBombComponent(this, _pData));
        }
    }

    /// <summary>
    /// 넉백 적용 효과 처리
    /// </summary>
    public void set_KnockBack(UnitSkillData _pData, Vector3 _nockBackDir )
    {
        if(_pData != null)
        {
            set_Damage(_pData);
        }

        if (check_Component(ComponentType.KnockBackComponent))
        {
            (componentDic[ComponentType.KnockBackComponent] as KnockBackComponent).set_KnockBack(_nockBackDir);
        }
    }

    /// <summary>
    /// 몬스터 부착 효과 처리
    /// </summary>
    private void set_AttacheMon(UnitSkillData _pData, ComponentController _attachCon, float _debuffValue)
    {
        set_Damage(_pData);
        if (check_SkillImmune(_pData.cmdType))
            return;

        if (check_AntiMagic())
        {
            set_StateImgEffect(StateTextType.Resist);
            return;
        }

        SetAddBuffAdAtk();
        // Runs the on-control passives even when an attach is already present, but never stacks a
        // second attach.
        if (componentDic.ContainsKey(ComponentType.AttachMonComponent))
            return;

        add_ComponentInGame(new AttachMonComponent(this, _attachCon, _debuffValue, _pData.tableID));
    }

    /// <summary>
    /// Passive fired whenever this unit is controlled. The AD buff is granted only while the
    /// tracker is below its cap and starts the timer that clears the tracker in Update. The other
    /// passive always fires.
    /// </summary>
    private void SetAddBuffAdAtk()
    {
        if (get_UnitData(StatType.BuffAdAtkMaxTime) > 0 && AddBuffAdAtkValue < get_UnitData(StatType.BuffAdAtkMaxPerMax))
        {
            (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(get_UnitData().buffAdAtkSkillID, BuffSkillType.Buff_AdUp, BuffType.Buff, BuffStatType.Per, get_UnitData(StatType.BuffAdAtkMaxPer), get_UnitData(StatType.BuffAdAtkMaxTime));
            AddBuffAdAtkValue = get_UnitData(StatType.BuffAdAtkMaxPerMax);
            addBuffAdAtkValueInitTime = 0;
        }

        if(get_UnitData().SpPassiveType == SkillCommandType.Passive_MezReduceDmgBuff)
        {
            add_Buff(get_UnitData().SpPassiveSkillID, BuffSkillType.Buff_ReduceDmg, BuffType.Buff, BuffStatType.Per, get_UnitData().SpPassiveValue, get_UnitData().SpPassiveTime);
        }        
    }

    private void InitBuffAdAtkMaxTime()
    {
        AddBuffAdAtkValue = 0f;
    }

    /// <summary>
    /// 스턴/공중부양 적용 효과 처리
    /// </summary>
    private void set_StunOrAirBone(UnitSkillData _pData)
    {
        set_Damage(_pData);
        set_StunOrAirBone(_pData.cmdType, _pData.timeValue);
    }

    public void set_StunOrAirBone(SkillCommandType _cmdType, float _nTime)
    {
        if (check_SkillImmune(_cmdType))
            return;

        if (check_AntiMagic())
        {
            set_StateImgEffect(StateTextType.Resist);
            return;
        }

        SetAddBuffAdAtk();

        // AirbornStun applies both the airborne and the stun effect with the same duration on one
        // component.
        if (_cmdType == SkillCommandType.AirbornStun)
        {
            if (componentDic.ContainsKey(ComponentType.StunComponent))
            {
                (componentDic[ComponentType.StunComponent] as StunComponent).applyCommand(SkillCommandType.Airborn, _nTime);
                (componentDic[ComponentType.StunComponent] as StunComponent).applyCommand(SkillCommandType.Stun, _nTime);
            }
            else
            {
                StunComponent tempStunCom = new StunComponent(this, SkillCommandType.Airborn, _nTime);
                tempStunCom.applyCommand(SkillCommandType.Stun, _nTime);
                add_ComponentInGame(tempStunCom);
            }
        }
        else if (componentDic.ContainsKey(ComponentType.StunComponent))
        {
            (componentDic[ComponentType.StunComponent] as StunComponent).applyCommand(_cmdType, _nTime);
        }
        else
        {
            add_ComponentInGame(new StunComponent(this, _cmdType, _nTime));
        }
    }

    /// <summary>
    /// 실명 적용 효과 처리
    /// </summary>
    private void set_Blind(UnitSkillData _pData)
    {
        set_Damage(_pData);
        if (check_SkillImmune(_pData.cmdType))
            return;

        if (check_AntiMagic())
        {
            set_StateImgEffect(StateTextType.Resist);
            return;
        }

        SetAddBuffAdAtk();
        set_StateImgEffect(StateTextType.Blind);
        if (check_Component(ComponentType.BlindComponent))
        {
            (componentDic[ComponentType.BlindComponent] as BlindComponent).reset_EndTime(_pData.timeValue);
        }
        else
        {
            add_ComponentInGame(new BlindComponent(this, _pData.timeValue));
        }
    }

    public void addMez(MezType mezType, float _nTime, ComponentController _skillOwner)
    {
        switch (mezType)
        {
            case MezType.Charm:
                set_StateImgEffect(StateTextType.Charm);
                break;
        }

        if (get_ControlTargetUnit != null)
        {
            set_ControlAtk(null);
        }

        // Refreshing the same mez only extends its time. A different mez clears the target and
        // replaces the mez, and taunt is removed.
        if(componentDic.ContainsKey(ComponentType.MezComponent))
        {
            MezComponent tempMezCom = componentDic[ComponentType.MezComponent] as MezComponent;
            if(tempMezCom.mezType == mezType)
            {
                tempMezCom.reset_EndTime(_nTime);
                return;
            }            
        }

        resetTargetUnit();

        // Mez and taunt exclude each other.
        if (check_Component(ComponentType.AngryComponent))
        {
            remove_ComponentInGame(ComponentType.AngryComponent);
        }

        add_ComponentInGame(make_MadgeCom(_skillOwner, mezType, _nTime));
    }

    /// <summary>
    /// 공포, 매혹 효과 처리
    /// </summary>
    private void add_Mez(ComponentController _skillOwner, UnitSkillData _pSkillData)
    {
        set_Damage(_pSkillData);
        if (check_SkillImmune(_pSkillData.cmdType))
            return;

        if (check_AntiMagic())
        {
            set_StateImgEffect(StateTextType.Resist);
            return;
        }

        if(isPetrifyingState)
        {
            return;
        }

        SetAddBuffAdAtk();
        MezType mezType = MezType.None;
        switch (_pSkillData.cmdType)
        {
            case SkillCommandType.Fear:
                mezType = MezType.Fear;
                break;
            case SkillCommandType.Traite:
                mezType = MezType.Charm;
                break;
            default:
                return;
        }

        addMez(mezType, _pSkillData.timeValue, _skillOwner);
    }

    ComponentBase make_MadgeCom(ComponentController _skillOwner, MezType _mezType, float _timeValue)
    {
        switch (_mezType)
        {
            case MezType.Fear:
                return new FearComponent(this, _timeValue);
            case MezType.Charm:
                return new CharmComponent(this, _timeValue);
        }
        return null;

    }

    /// <summary>
    /// 도발 효과 처리
    /// </summary>
    private void add_Angry(ComponentController _skillOwner, UnitSkillData _pSkillData)
    {
        set_Damage(_pSkillData);
        add_Angry(_skillOwner, _pSkillData.timeValue);
    }

    public void add_Angry(ComponentController _skillOwner, float _nTime)
    {
        set_StateImgEffect(StateTextType.Angry);
        
        SetAddBuffAdAtk();
        if (check_Component(ComponentType.MezComponent))
        {
            remove_ComponentInGame(ComponentType.MezComponent);
        }

        if (componentDic.ContainsKey(ComponentType.AngryComponent))
        {
            AngryComponent tempAngryCom = componentDic[ComponentType.AngryComponent] as AngryComponent;
            tempAngryCom.update_Angry(_skillOwner, _nTime);
        }
        else
        {
            add_ComponentInGame(new AngryComponent(this, _skillOwner, _nTime));
        }

        // In real raids, a taunt on the boss by the local player is sent to the network.
        if (Main.instance != null && Main.instance.mainState == MainState.RealRaid)
        {
            if (get_TeamType() == TeamType.Monster)
            {
                if (_skillOwner.netUnitKey == RaidManager.instance.MyUnitIndex)
                {
                    NetSockets.instance.RaidBossTargetChange(_nTime);
                }
            }
        }
    }

    public void set_AngryTarget(ComponentController _pCon)
    {
        (componentDic[ComponentType.AIComponent] as AIComponent).set_bAngry(_pCon);
    }

    public void set_Target(ComponentController _pCon, bool bIgnoreAngry = false)
    {
        if (_pCon != null)
        {                        
            if (bIgnoreAngry || !isAngry())
            {
                (componentDic[ComponentType.AIComponent] as AIComponent).set_TargetUnit(_pCon);
            }   
        }
    }

    public void set_RaidBossTarget(ComponentController _pCon)
    {
        if (_pCon != null)
        {
            (componentDic[ComponentType.AIComponent] as RaidMonAIComponent).set_RaidBossTarget(_pCon);
        }
    }

    public bool isAngry()
    {
        return (componentDic[ComponentType.AIComponent] as AIComponent).get_bAngry();
    }

    public void find_Target()
    {
        (componentDic[ComponentType.AIComponent] as AIComponent).find_Target();
    }

    /// <summary>
    /// 쉴드 적용 효과 처리
    /// </summary>
    private void add_Shild(UnitSkillData _pData)
    {
        SkillCommandType type = _pData.cmdType;
        if(type == SkillCommandType.Aggressive_AllDmgShild)
        {
            type = SkillCommandType.AllDmg_Shild;
        }
        add_Shield(type, _pData.shildDamage, _pData.timeValue);
    }

    /// <summary>
    /// Shield values are merged into an existing shield component instead of stacking components.
    /// </summary>
    public void add_Shield(SkillCommandType _type, int _nShield, float _timeValue)
    {
        if (componentDic.ContainsKey(ComponentType.DamageShildComponent))
        {
            DamageShildComponent tempDamageShildCom = componentDic[ComponentType.DamageShildComponent] as DamageShildComponent;
            tempDamageShildCom.update_ShildDamage(_type, _nShield, _timeValue);
        }
        else
        {
            add_ComponentInGame(new DamageShildComponent(this, _type, _nShield, _timeValue));
        }
    }

    public void remove_BossShield()
    {
        if (componentDic.ContainsKey(ComponentType.TextureChangeComponent))
        {
            TextureChangeComponent tempTextureChangeCom = componentDic[ComponentType.TextureChangeComponent] as TextureChangeComponent;
            if (tempTextureChangeCom != null)
            {
                tempTextureChangeCom.removeBossShield();
            }
        }
    }

    private void add_ShareShield(UnitSkillData _pData)
    {
        if (componentDic.ContainsKey(ComponentType.ShareShieldComponent))
        {
            ShareShieldComponent tempShareShieldCom = componentDic[ComponentType.ShareShieldComponent] as ShareShieldComponent;
            tempShareShieldCom.update_Shild(_pData);
        }
        else
        {
            add_ComponentInGame(new ShareShieldComponent(this, _pData));
        }
    }

    /// <summary>
    /// 정신 보호 적용 효과 처리
    /// </summary>
    private void add_antiMagicShild(UnitSkillData _pData)
    {
        if( _pData.isDmgHeal)
        {
            set_Heal(_pData.get_Damage(), true, true);
        }

        if (componentDic.ContainsKey(ComponentType.AntiMagicComponent))
        {
            AntiMagicComponent tempAntiMagicCom = componentDic[ComponentType.AntiMagicComponent] as AntiMagicComponent;
            tempAntiMagicCom.update_Shild(_pData.timeValue, false);
        }
        else
        {
            add_ComponentInGame(new AntiMagicComponent(this, _pData.timeValue, false));
        }
    }

    private void add_returnDamage(UnitSkillData _pData)
    {
        add_ComponentInGame(new ReturnDamageComponent(this, _pData.timeValue, _pData.get_SkillValue(1)));
    }

    private void add_AllDodge(UnitSkillData _pData)
    {
        add_ComponentInGame(new AllDodgeComponent(this, _pData.cmdType, _pData.timeValue));
    }

    private void add_Unbeatable(UnitSkillData _pData)
    {
        add_ComponentInGame(new UnbeatableShildComponent(this, _pData.cmdType, _pData.timeValue));
        if (_pData.cmdType == SkillCommandType.Unbeatable_Gold)
        {
            set_TextureChange(_pData);
        }
        else if (_pData.cmdType == SkillCommandType.Asura_Shild)
        {
            set_TextureChange(_pData);
        }
    }

    public void add_guildChangeUnbeatable(float _nTimeValue)
    {
        add_ComponentInGame(new UnbeatableShildComponent(this, SkillCommandType.Unbeatable_Shild, _nTimeValue));
    }

    /// <summary>
    /// 광분 효과 처리
    /// </summary>
    private void set_Berserk(UnitSkillData _pData)
    {
        set_StateImgEffect(StateTextType.Berserk);
        add_deBuff(null, _pData, false);
        add_Buff(_pData, false);
        (componentDic[ComponentType.BuffControllerComponent] as BuffController).addBerserkEffect(_pData.timeValue);
    }

    private void set_Binding(UnitSkillData _pData)
    {
        if(check_AntiMagic())
        {
            set_Damage(_pData);
            set_StateImgEffect(StateTextType.Resist);
            return;
        }

        // add_deBuff deals the skill damage, so damage is applied in both branches.
        add_deBuff(null, _pData);
        (componentDic[ComponentType.BuffControllerComponent] as BuffController).addBindingEffect(_pData.timeValue);
    }

    public void set_Binding(float _nTimeValue, int _skillID)
    {
        if (isTowerUnit == false)
        {
            (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_MoveSpeedDown, BuffType.Debuff, BuffStatType.Per, 1000f, _nTimeValue);
            (componentDic[ComponentType.BuffControllerComponent] as BuffController).addBindingEffect(_nTimeValue);
        }
    }

    /// <summary>
    /// 지연 효과 처리
    /// </summary>
    private void setZhonya(UnitSkillData _pData)
    {
        set_TextureChange(_pData);
    }

    public bool isZhonyaState
    {
        get
        {
            // The ternary wraps the whole && expression, so the result is false when no component
            // exists.
            return check_Component(ComponentType.TextureChangeComponent) &&
            (componentDic[ComponentType.TextureChangeComponent] as TextureChangeComponent).isZhonyaState ? true : false;
        }
    }

    /// <summary>
    /// 석화 효과 처리
    /// </summary>
    private void setPetrifying(UnitSkillData _pData)
    {
        if (check_AntiMagic())
        {
            set_StateImgEffect(StateTextType.Resist);
            return;
        }

        SetAddBuffAdAtk();
        if (check_Component(ComponentType.MezComponent))
        {
            remove_ComponentInGame(ComponentType.MezComponent);
        }

        if (componentDic.ContainsKey(ComponentType.InvisibleComponent))
        {
            (componentDic[ComponentType.InvisibleComponent] as InvisibleComponent).setRelease();
        }
        set_TextureChange(_pData);
    }

    public bool isPetrifyingState
    {
        get
        {
            return check_Component(ComponentType.TextureChangeComponent) &&
                (componentDic[ComponentType.TextureChangeComponent] as TextureChangeComponent).isPetrifyingState ? true : false;
        }
    }

    public void init_BuffCon()
    {
        (componentDic[ComponentType.BuffControllerComponent] as BuffController).init();
    }

    public BuffStatType get_BuffStatType(SkillDamageType _type)
    {
        // Fixed-type damage flags make fixed-value buffs. Anything else is a percentage.
        if ((_type & SkillDamageType.ADFixed) != 0 || (_type & SkillDamageType.APFixed) != 0)
            return BuffStatType.Fixed;

        return BuffStatType.Per;
    }

    public bool IsExistBuffCutoff()
    {
        if(check_Component(ComponentType.BuffControllerComponent) &&
            (componentDic[ComponentType.BuffControllerComponent] as BuffController).IsExistBuffCutoff())
        {
            return true;
        }
        return false;
    }

    public bool add_Buff(int _skillID, BuffSkillType _buffSkillType, BuffType _type, BuffStatType _statType, float _nValue, float _nTime)
    {
        // Buff-blocking debuffs reject new buffs but not debuffs. Returns false when rejected.
        if (_type == BuffType.Buff && IsExistBuffCutoff())
        {
            return false;
        }

        if (isTowerUnit == false)
        {
            (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, _buffSkillType, _type, _statType, _nValue, _nTime);
        }
        return true;
    }

    void add_Buff(UnitSkillData _pData)
    {
        add_Buff(_pData, true);
    }

    void add_Buff(UnitSkillData _pData, bool _bShowText)
    {
        if (check_SkillImmune(_pData.cmdType) || isTowerUnit)
        {
            return;
        }
        SkillDamageType type = _pData.damageType;
        BuffStatType tempStatType = get_BuffStatType(type);
        float tempTime = _pData.timeValue;
        float tempValue1 = _pData.get_SkillValue(1);
        float tempValue2 = _pData.get_SkillValue(2);

        add_Buff(_pData.tableID, _pData.cmdType, type, tempStatType, tempTime, tempValue1, tempValue2);
    }

    void add_Buff(int _skillID, SkillCommandType _cmdType, SkillDamageType tempDamageType, BuffStatType buffStatType, float buffTime, float value1, float value2)
    {
        ChallengeTowerConceptData tempData = ChallengeTowerManager.instance.GetSelectConceptData();
        // The escort target in Challenge Tower never receives buffs.
        if (BattleManager.instance.battleState == BattleState.ChallengeTowerBattle && tempData != null &&
            tempData.Mode == ChallengeTowerMode.ESCORT && ChallengeWaveData != null && ChallengeWaveData.IsModeTarget == true)
        {
            return;
        }

        EffectManager.instance.make_SkCmdEffect(_cmdType, this, UnitEffPos.Ground);
        switch (_cmdType)
        {
            case SkillCommandType.Buff_Atk:
            case SkillCommandType.Overheating:
                {
                    if ((tempDamageType & SkillDamageType.ADPer) != 0 || (tempDamageType & SkillDamageType.ADFixed) != 0)
                    {
                        add_Buff(_skillID, BuffSkillType.Buff_AdUp, BuffType.Buff, buffStatType, value1, buffTime);
                    }
                    if ((tempDamageType & SkillDamageType.APPer) != 0 || (tempDamageType & SkillDamageType.APFixed) != 0)
                    {
                        add_Buff(_skillID, BuffSkillType.Buff_ApUp, BuffType.Buff, buffStatType, value1, buffTime);
                    }
                }
                break;
            case SkillCommandType.Buff_AtkSpeed:
            case SkillCommandType.DotHeal_AtkSpeed:
                add_Buff(_skillID, BuffSkillType.Buff_AttackSpeedUp, BuffType.Buff, buffStatType, value1, buffTime);
                break;
            case SkillCommandType.Buff_AtkVamp:
                add_Buff(_skillID, BuffSkillType.Buff_LifeSteal, BuffType.Buff, buffStatType, value1, buffTime);
                break;
            case SkillCommandType.Buff_Cri:
                add_Buff(_skillID, BuffSkillType.Buff_CriUp, BuffType.Buff, buffStatType, value1, buffTime);
                break;
            case SkillCommandType.Buff_Def:
                {
                    if ((tempDamageType & SkillDamageType.ADPer) != 0 || (tempDamageType & SkillDamageType.ADFixed) != 0)
                    {
                        add_Buff(_skillID, BuffSkillType.Buff_AdDefenseUp, BuffType.Buff, buffStatType, value1, buffTime);
                    }
                    if ((tempDamageType & SkillDamageType.APPer) != 0 || (tempDamageType & SkillDamageType.APFixed) != 0)
                    {
                        add_Buff(_skillID, BuffSkillType.Buff_ApDefenseUp, BuffType.Buff, buffStatType, value1, buffTime);
                    }
                }
                break;
            case SkillCommandType.Buff_Dodge:
                {
                    if ((tempDamageType & SkillDamageType.ADPer) != 0 || (tempDamageType & SkillDamageType.ADFixed) != 0)
                    {
                        add_Buff(_skillID, BuffSkillType.Buff_AdAvoidUp, BuffType.Buff, buffStatType, value1, buffTime);
                    }
                    if ((tempDamageType & SkillDamageType.APPer) != 0 || (tempDamageType & SkillDamageType.APFixed) != 0)
                    {
                        add_Buff(_skillID, BuffSkillType.Buff_ApAvoidUp, BuffType.Buff, buffStatType, value1, buffTime);
                    }
                }
                break;
            case SkillCommandType.Buff_Dual_AP:
                {
                    add_Buff(_skillID, BuffSkillType.Buff_ApUp, BuffType.Buff, buffStatType, value2, buffTime);
                    add_Buff(_skillID, BuffSkillType.Buff_ApAvoidUp, BuffType.Buff, buffStatType, value1, buffTime);
                }
                break;
            case SkillCommandType.Buff_Dual_AD:
                {
                    add_Buff(_skillID, BuffSkillType.Buff_AdUp, BuffType.Buff, buffStatType, value2, buffTime);
                    add_Buff(_skillID, BuffSkillType.Buff_AttackSpeedUp, BuffType.Buff, buffStatType, value1, buffTime);
                }
                break;
            case SkillCommandType.Buff_Dual_Util:
                {
                    add_Buff(_skillID, BuffSkillType.Buff_AttackSpeedUp, BuffType.Buff, buffStatType, value2, buffTime);
                    add_Buff(_skillID, BuffSkillType.Buff_MoveSpeedUp, BuffType.Buff, buffStatType, value1, buffTime);
                }
                break;
            case SkillCommandType.Buff_MaxHp:
                // A MaxHp buff also heals by the increase, so HP keeps its absolute gap to the new
                // max.
                int tempLowHp = (int)get_UnitData(StatType.MaxHp);
                add_Buff(_skillID, BuffSkillType.Buff_MaxHpUp, BuffType.Buff, buffStatType, value1, buffTime);
                int tempHighHp = (int)get_UnitData(StatType.MaxHp);
                if (tempHighHp - tempLowHp > 0)
                {
                    set_Heal(tempHighHp - tempLowHp, false, false);
                }
                break;
            case SkillCommandType.Buff_AntiMagicShield_MaxHpUp:
                int tempLowHp2 = (int)get_UnitData(StatType.MaxHp);
                add_Buff(_skillID, BuffSkillType.Buff_MaxHpUp, BuffType.Buff, buffStatType, value2, buffTime);
                int tempHighHp2 = (int)get_UnitData(StatType.MaxHp);
                if (tempHighHp2 - tempLowHp2 > 0)
                {
                    set_Heal(tempHighHp2 - tempLowHp2, false, false);
                }
                break;
            case SkillCommandType.Buff_Move:
                add_Buff(_skillID, BuffSkillType.Buff_MoveSpeedUp, BuffType.Buff, buffStatType, value1, buffTime);
                break;
            case SkillCommandType.Buff_ReduceDef:
                if (tempDamageType == SkillDamageType.ADPer || tempDamageType == SkillDamageType.ADFixed)
                {
                    add_Buff(_skillID, BuffSkillType.Buff_ReduceAdDefUp, BuffType.Buff, buffStatType, value1, buffTime);
                }
                else
                {
                    add_Buff(_skillID, BuffSkillType.Buff_ReduceApDefUp, BuffType.Buff, buffStatType, value1, buffTime);
                }
                break;
            case SkillCommandType.Berserk:
                add_Buff(_skillID, BuffSkillType.Buff_AttackSpeedUp, BuffType.Buff, BuffStatType.Per, value2, buffTime);
                add_Buff(_skillID, BuffSkillType.Buff_MoveSpeedUp, BuffType.Buff, BuffStatType.Per, value2, buffTime);
                break;
            case SkillCommandType.buff_ReduceDmg:
            case SkillCommandType.Aggressive_ReduceDmg:
                add_Buff(_skillID, BuffSkillType.Buff_ReduceDmg, BuffType.Buff, BuffStatType.Per, value1, buffTime);
                break;
            case SkillCommandType.Buff_Atk_ReduceDmg:
                {
                    if ((tempDamageType & SkillDamageType.ADPer) != 0 || (tempDamageType & SkillDamageType.ADFixed) != 0)
                    {
                        add_Buff(_skillID, BuffSkillType.Buff_AdUp, BuffType.Buff, buffStatType, value1, buffTime);
                    }
                    if ((tempDamageType & SkillDamageType.APPer) != 0 || (tempDamageType & SkillDamageType.APFixed) != 0)
                    {
                        add_Buff(_skillID, BuffSkillType.Buff_ApUp, BuffType.Buff, buffStatType, value1, buffTime);
                    }
                    add_Buff(_skillID, BuffSkillType.Buff_ReduceDmg, BuffType.Buff, BuffStatType.Per, value2, buffTime);
                }
                break;
            case SkillCommandType.Buff_Move_ReduceDmg:
                add_Buff(_skillID, BuffSkillType.Buff_MoveSpeedUp, BuffType.Buff, BuffStatType.Per, value1, buffTime);
                add_Buff(_skillID, BuffSkillType.Buff_ReduceDmg, BuffType.Buff, BuffStatType.Per, value2, buffTime);
                break;
            case SkillCommandType.Buff_Atk_Unbeatable_Shild:
                {
                    if ((tempDamageType & SkillDamageType.ADPer) != 0 || (tempDamageType & SkillDamageType.ADFixed) != 0)
                    {
                        add_Buff(_skillID, BuffSkillType.Buff_AdUp, BuffType.Buff, buffStatType, value1, buffTime);
                    }
                    if ((tempDamageType & SkillDamageType.APPer) != 0 || (tempDamageType & SkillDamageType.APFixed) != 0)
                    {
                        add_Buff(_skillID, BuffSkillType.Buff_ApUp, BuffType.Buff, buffStatType, value1, buffTime);
                    }
                }
                break;
            default: break;
        }
    }

    private void set_TextureChange(UnitSkillData _pData)
    {
        if (componentDic.ContainsKey(ComponentType.TextureChangeComponent))
        {
            TextureChangeComponent tempOHComp = componentDic[ComponentType.TextureChangeComponent] as TextureChangeComponent;
            tempOHComp.add_Cmd(_pData.cmdType, _pData.timeValue, _pData.get_SkillValue(2));
        }
        else
        {
            add_ComponentInGame(new TextureChangeComponent(this, _pData.cmdType, _pData.timeValue, _pData.get_SkillValue(2)));
        }
    }

    public void setMonsetSelect(bool bSelectMode)
    {
        if (!isRaidBoss && check_UnitLive())
        {
            if (!componentDic.ContainsKey(ComponentType.TextureChangeComponent))
            {
                if (bSelectMode)
                {
                    add_ComponentInGame(new TextureChangeComponent(this, SkillCommandType.MonSelect, 99f, 0f));
                }
            }
            else if (!bSelectMode)
            {
                TextureChangeComponent tempOHComp = componentDic[ComponentType.TextureChangeComponent] as TextureChangeComponent;
                tempOHComp.releaseMonSelect();
            }
        }
    }

    void set_RemoveShield()
    {
        if (componentDic.ContainsKey(ComponentType.DamageShildComponent))
        {
            (componentDic[ComponentType.DamageShildComponent] as DamageShildComponent).updateRemoveShield();
        }

        if (componentDic.ContainsKey(ComponentType.UnbeatableComponent))
        {
            (componentDic[ComponentType.UnbeatableComponent] as UnbeatableShildComponent).updateRemoveShield();
        }

        if (check_AntiMagic())
        {
            (componentDic[ComponentType.AntiMagicComponent] as AntiMagicComponent).updateRemoveShield();
        }

        if (check_Component(ComponentType.BloodShieldComponent))
        {
            (componentDic[ComponentType.BloodShieldComponent] as BloodShieldComponent).updateRemoveShield();
        }
    }

    void set_Dispell()
    {
        //BUFF
        (componentDic[ComponentType.BuffControllerComponent] as BuffController).updateDispell();

        //DE_BUFF(OverHeating)
        if (componentDic.ContainsKey(ComponentType.TextureChangeComponent))
        {
            (componentDic[ComponentType.TextureChangeComponent] as TextureChangeComponent).checkRemoveOverheating(true);
        }

        //DE_BUFF(Bomb)
        if (componentDic.ContainsKey(ComponentType.EnemyKillGiantComponet))
        {
            (componentDic[ComponentType.EnemyKillGiantComponet] as EnemyKillGiantComponet).setRelease();
        }

        //Shield(Gold or Unbeatable)
        if (componentDic.ContainsKey(ComponentType.UnbeatableComponent))
        {
            (componentDic[ComponentType.UnbeatableComponent] as UnbeatableShildComponent).updateDispell();
        }

        //Shield
        if (componentDic.ContainsKey(ComponentType.DamageShildComponent))
        {
            (componentDic[ComponentType.DamageShildComponent] as DamageShildComponent).updateDispell();
        }

        //DE_BUFF(Dot Heal)
        if (componentDic.ContainsKey(ComponentType.DotHealComponent))
        {
            (componentDic[ComponentType.DotHealComponent] as DotHealComponent).updateDispell();
        }

        //AuraComponent
        if (componentDic.ContainsKey(ComponentType.AuraComponent))
        {
            (componentDic[ComponentType.AuraComponent] as AuraComponent).updateDispell();
        }

        // Dispel also resets the passive stack trackers, so they can build up again.
        addBuffAtkSpeedValue = 0;

        addBuffAdAtkValue = 0;
        addBuffAdAtkValueInitTime = -1;
    }

    void add_deBuff(ComponentController _pSender, UnitSkillData _pData)
    {
        add_deBuff(_pSender, _pData, true);
    }

    void add_deBuff(ComponentController _pSender, UnitSkillData _pData, bool _bShowText)
    {
        set_Damage(_pData);

        if (check_SkillImmune(_pData.cmdType) || isTowerUnit || m_bRaidBossUnit)
        {
            return;
        }

        if(get_UnitTable().aiCCType == AICCType.Debuff)
        {
            return;
        }

        SkillDamageType type = _pData.damageType;
        
        BuffType tempBuffType = BuffType.Debuff;
        // Swamp debuffs and debuffs from towers use the Tower type, which is tracked apart from
        // normal debuffs.
        if (_pData.cmdType == SkillCommandType.Swamp || (_pSender != null && _pSender.isTowerUnit))
        {
            tempBuffType = BuffType.Tower;
        }
        
        BuffStatType tempStatType = get_BuffStatType(type);
        float tempTime = _pData.timeValue;
        float tempValue1 = _pData.get_SkillValue(1);
        float tempValue2 = _pData.get_SkillValue(2);

        if (_bShowText == true)
        {
            if (_pData.cmdType != SkillCommandType.Binding)
                EffectManager.instance.make_SkCmdEffect(_pData.cmdType, this, UnitEffPos.Ground);
        }

        int nTableID = _pData.tableID;

        // With value 2 set, Debuff_Def scales by the sender's stat. Example: AD 400 and value 10
        // reduce defence by 40.
        if (_pData.cmdType == SkillCommandType.Debuff_Def && _pSender != null && (int)tempValue2 > 0)
        {
            SkillDamageType Temptype = (SkillDamageType)(int)tempValue2;
            if ((Temptype & SkillDamageType.ADPer) != 0 || (Temptype & SkillDamageType.ADFixed) != 0)
            {
                tempValue1 = _pSender.get_UnitData(StatType.AD) * tempValue1 * 0.01f;
            }
            else if ((Temptype & SkillDamageType.APPer) != 0 || (Temptype & SkillDamageType.APFixed) != 0)
            {
                tempValue1 = _pSender.get_UnitData(StatType.AP) * tempValue1 * 0.01f;
            }

        }

        add_deBuff(nTableID, _pData.cmdType, type, tempBuffType, tempStatType, tempTime, tempValue1, tempValue2);
    }

    public void add_deBuff(int _skillID, SkillCommandType _cmdType, SkillDamageType _dmgType, BuffType _buffType, BuffStatType _buffStatType, float _buffTime, float _value1, float _value2)
    {
        switch (_cmdType)
        {
            case SkillCommandType.Debuff_Atk:
            case SkillCommandType.Totem_debuff:
                {
                    if ((_dmgType & SkillDamageType.ADPer) != 0 || (_dmgType & SkillDamageType.ADFixed) != 0)
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_AdDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                    if ((_dmgType & SkillDamageType.APPer) != 0 || (_dmgType & SkillDamageType.APFixed) != 0)
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_ApDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                }
                break;
            case SkillCommandType.Debuff_AtkSpeed:
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_AttackSpeedDown, _buffType, _buffStatType, _value1, _buffTime);
                break;
            case SkillCommandType.Debuff_Cri:
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_CriDown, _buffType, _buffStatType, _value1, _buffTime);
                break;
            case SkillCommandType.Debuff_DefAll:
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_AdDefenseDown, _buffType, _buffStatType, _value1, _buffTime);
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_ApDefenseDown, _buffType, _buffStatType, _value1, _buffTime);
                break;
            case SkillCommandType.Debuff_Def:
                {
                    if ((_dmgType & SkillDamageType.ADPer) != 0 || (_dmgType & SkillDamageType.ADFixed) != 0)
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_AdDefenseDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                    if ((_dmgType & SkillDamageType.APPer) != 0 || (_dmgType & SkillDamageType.APFixed) != 0)
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_ApDefenseDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                }
                break;
            case SkillCommandType.Debuff_Dodge:
                {
                    if (_dmgType == SkillDamageType.ADPer || _dmgType == SkillDamageType.ADFixed)
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_AdAvoidDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                    else
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_ApAvoidDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                }
                break;
            case SkillCommandType.Debuff_Move:
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_MoveSpeedDown, _buffType, _buffStatType, _value1, _buffTime);
                break;
            case SkillCommandType.DeBuff_ReduceDef:
                {
                    if (_dmgType == SkillDamageType.ADPer || _dmgType == SkillDamageType.ADFixed)
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_ReduceAdDefDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                    else
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_ReduceApDefDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                }
                break;
            case SkillCommandType.Berserk:
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_AdDefenseDown, BuffType.Buff, _buffStatType, _value1, _buffTime);
                break;
            case SkillCommandType.Binding:
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_MoveSpeedDown, BuffType.Debuff, _buffStatType, 1000f, _buffTime);
                break;
            case SkillCommandType.Debuff_IncreaseHitDamage:
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_IncreaseHitDamage, BuffType.Debuff, _buffStatType, _value1, _buffTime);
                break;
            case SkillCommandType.Debuff_Dual:
                {
                    if (_dmgType == SkillDamageType.ADPer || _dmgType == SkillDamageType.ADFixed)
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_AdDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                    else
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_ApDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                    if (_dmgType == SkillDamageType.ADPer || _dmgType == SkillDamageType.ADFixed)
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_AdDefenseDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                    else
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_ApDefenseDown, _buffType, _buffStatType, _value1, _buffTime);
                    }
                }
                break;
            case SkillCommandType.Debuff_AtkMoveSpd:
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_AttackSpeedDown, _buffType, _buffStatType, _value1, _buffTime);
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_MoveSpeedDown, _buffType, _buffStatType, _value1, _buffTime);
                break;
            case SkillCommandType.Swamp:
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_AttackSpeedDown, _buffType, _buffStatType, _value1, _buffTime);
                (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_skillID, BuffSkillType.Debuff_MoveSpeedDown, _buffType, _buffStatType, _value2, _buffTime);
                break;
        }
    }

    void add_Immolation(UnitSkillData _pData)
    {
        if (check_SkillImmune(_pData.cmdType))
            return;

        if (_pData.damageData != null)
        {
            add_ComponentInGame(new ImmolComponent(this, _pData));
        }
    }

    private void add_DamageAndDot(UnitSkillData _pData)
    {
        DotType tempdotType = (DotType)_pData.get_SkillValue(1);
        int tempDmg = (int)_pData.get_SkillValue(2);
         
        DamageData tempDotDamageData = new DamageData(_pData.damageData, _pData.tableID);
        if (tempDotDamageData.AD > 0)
        {
             // The DoT amount is a percentage of the attacker's current AD, or AP if AD is 0.
             tempDotDamageData.AD = (int)(tempDotDamageData.attaker.get_UnitData(StatType.AD) * tempDmg / 100.0f);
        }
        else if (tempDotDamageData.AP > 0)
        {            
             tempDotDamageData.AP = (int)(tempDotDamageData.attaker.get_UnitData(StatType.AP) * tempDmg / 100.0f);
        }

        if (componentDic.ContainsKey(ComponentType.DotComponent))
        {
            DotComponent tempDotCom = componentDic[ComponentType.DotComponent] as DotComponent;
            tempDotCom.add_Dot(tempdotType, tempDotDamageData, _pData.timeValue);
        }
        else
        {
            add_ComponentInGame(new DotComponent(this, tempdotType, tempDotDamageData, _pData.timeValue));
        }
    }

    private void add_Dot(UnitSkillData _pData)
    {
        DotType tempdotType = (DotType)_pData.get_SkillValue(1);
        if (componentDic.ContainsKey(ComponentType.DotComponent))
        {
            DotComponent tempDotCom = componentDic[ComponentType.DotComponent] as DotComponent;
            tempDotCom.add_Dot(tempdotType, _pData.damageData, _pData.timeValue);
        }
        else
        {
            add_ComponentInGame(new DotComponent(this, tempdotType, _pData.damageData, _pData.timeValue));
        }
    }

    void remove_Dot(DotType _dotType)
    {
        if (componentDic.ContainsKey(ComponentType.DotComponent))
        {
            (componentDic[ComponentType.DotComponent] as DotComponent).destroy(DotType.Burn);
        }
    }

    private void add_DotHeal(UnitSkillData _pData)
    {
        if (componentDic.ContainsKey(ComponentType.DotHealComponent))
        {
            DotHealComponent tempDotHealCom = componentDic[ComponentType.DotHealComponent] as DotHealComponent;
            tempDotHealCom.add_DotHeal(_pData.damageData, _pData.timeValue);
        }
        else
        {
            add_ComponentInGame(new DotHealComponent(this, _pData.damageData, _pData.timeValue));
        }
    }

    void add_Silence(UnitSkillData _pData)
    {
        set_Damage(_pData);
        if (check_SkillImmune(_pData.cmdType))
            return;

        if (check_AntiMagic())
        {
            set_StateImgEffect(StateTextType.Resist);
            return;
        }

        SetAddBuffAdAtk();
        set_StateImgEffect(StateTextType.Silence);
        if (componentDic.ContainsKey(ComponentType.SilenceComponent))
        {
            SilenceComponent tempSilenceCom = componentDic[ComponentType.SilenceComponent] as SilenceComponent;
            tempSilenceCom.update_Time(_pData.timeValue);
        }
        else
        {
            add_ComponentInGame(new SilenceComponent(this, _pData.timeValue));
        }
    }

    private void set_changePosition(bool _bHeroSkill, UnitSkillData _pData)
    {
        if (check_AntiMagic())
        {
            set_StateImgEffect(StateTextType.Resist);
            return;
        }

        SkillTargetCondi SkillUseType = (SkillTargetCondi)_pData.get_SkillValue(1);
        SkillTarget tempTarget = (SkillTarget)_pData.get_SkillValue(0);
        TeamType tempSendTeamType = UnitManager.instance.get_SkillSendTeamType(_bHeroSkill, tempTarget);

        if (SkillUseType == SkillTargetCondi.All)
        {
            if (unitOwnerType == UNIT_OWNER.Player)
            {
                if (tempSendTeamType == TeamType.Monster)
                {
                    setTeleportMove(CastleManager.instance.getMonsterStartPos(BattleManager.instance.battleRound, m_nStartPosIndex));
                }
                else
                {
                    setTeleportMove(CastleManager.instance.getHeroStartPos(BattleManager.instance.battleRound, m_nStartPosIndex));
                }
            }
        }
        else
        {
            ComponentController temp = UnitManager.instance.get_SkillTypeCondiUnit(tempSendTeamType, SkillUseType, get_Pos());
            // Swaps positions with the chosen unit. The current position is saved before the move.
            if (temp != null && temp != this)
            {
                Vector3 curPos = get_transform.position;
                setTeleportMove(temp.get_Pos());
                temp.setTeleportMove(curPos);
            }
        }

        set_Damage(_pData);
    }

    /// <summary>
    /// Teleport cancels the skill, the attack and movement, so no action resumes from the old spot.
    /// </summary>
    public void setTeleportMove(Vector3 _pos)
    {
        get_transform.position = _pos;
        Reset_Skill(true);
        reset_Attack();
        reset_AttackDelay();
        set_MoveStop();
        EffectManager.instance.make_SkCmdEffect(SkillCommandType.Change_Pos, this, UnitEffPos.None);
    }

    private void add_ChangeUnit(UnitSkillData _pData, ChangeType _type)
    {
        set_Damage(_pData);

        if (!check_UnitLive())
            return;

        if (check_SkillImmune(_pData.cmdType))
            return;

        if (check_AntiMagic())
        {
            set_StateImgEffect(StateTextType.Resist);
            return;
        }

        SetAddBuffAdAtk();
        if (componentDic.ContainsKey(ComponentType.ChangeComponent))
        {
            ChangeComponent tempChangeUnit = componentDic[ComponentType.ChangeComponent] as ChangeComponent;
            tempChangeUnit.reset_EndTime(_type, _pData.timeValue);
        }
        else
        {
           add_ComponentInGame(new ChangeComponent(this, _type, _pData.timeValue));
        }
    }

    public void set_UnitChange(GameObject _pObj)
    {
        (componentDic[ComponentType.AniComponent] as AnimationComponent).set_UnitChange(_pObj);
        if (_pObj != null)
        {
            remove_ComponentInGame(ComponentType.MezComponent);
        }
        set_AIState(_pObj != null ? AIState.ChageMez : AIState.IDLE);
    }

    void add_InvisibleBuff(UnitSkillData _pData)
    {
        if (componentDic.ContainsKey(ComponentType.InvisibleComponent))
        {
            (componentDic[ComponentType.InvisibleComponent] as InvisibleComponent).add_Time(_pData.timeValue);
        }
        else
        {
            add_ComponentInGame(new InvisibleComponent(this, _pData.timeValue));
        }
        add_Buff(_pData.tableID, BuffSkillType.Buff_AdUp, BuffType.Buff, BuffStatType.Per, _pData.get_SkillValue(1), _pData.timeValue);

        UnitManager.instance.resetAggro(this);

        (componentDic[ComponentType.AttackComponent] as AttackComponent).ready_AttackDelay();
    }

    void add_Interrupt(SkillCommandType _cmdType, UnitSkillCmdData cmd, UnitSkillData _pSkillData, bool _useDamage = true)
    {
        if (_useDamage)
        {
            set_Damage(_pSkillData);
        }

        if (isTowerUnit || isRaidBoss)
        {
            return;
        }
        
        if (check_AntiMagic())
        {
            set_StateImgEffect(StateTextType.Resist);
            return;
        }

        SetAddBuffAdAtk();
        (componentDic[ComponentType.KnockBackComponent] as KnockBackComponent).end_KnockBack();

        switch (_cmdType)
        {
            case SkillCommandType.GrabStun:
            case SkillCommandType.GrabBinding:
            case SkillCommandType.Grab:
            case SkillCommandType.GrabSilence:
            case SkillCommandType.GrabKnockBack:
                {
                    Vector3 tempGrabPos = cmd.skillPos;

                    if (_cmdType == SkillCommandType.GrabKnockBack &&
                        cmd != null && cmd.con != null)
                    {
                        // GrabKnockBack pulls the target behind the caster, 10 units past its
                        // radius.
                        tempGrabPos = cmd.con.get_Pos() + -(cmd.con.get_transform.forward) * (cmd.con.get_Radius() + 10f);
                    }

                    tempGrabPos.y = get_Pos().y;

                    // Keeps the grab point at least the sum of the two radii from a non-boss
                    // caster, so the units do not overlap.
                    if(!cmd.con.isRaidBoss)
                    {
                        float minDist = get_Radius() + cmd.con.get_Radius();
                        if (Vector3.Distance(cmd.con.get_Pos(), tempGrabPos) < minDist)
                        {
                            Vector3 dir = get_Pos() - tempGrabPos;
                            tempGrabPos = dir.normalized * minDist + tempGrabPos;
                        }
                    }
                    
                    add_ComponentInGame(new GrabComponent(this, tempGrabPos, _pSkillData.timeValue, _cmdType, _pSkillData.tableID));
                }
                break;
            case SkillCommandType.PushEndStun:
            case SkillCommandType.Push:
                {
                    PushType tupe = (PushType)_pSkillData.get_SkillValue(2);
                    Vector3 knockBickDir = Vector3.zero;
                    if (tupe == PushType.LeftRight &&
                        cmd.con != null && cmd.con.m_transform != null)
                    {
                        knockBickDir = get_Pos() - cmd.skillPos;
                        if (Vector3.Cross(cmd.con.m_transform.forward, knockBickDir).y <= 0f)
                        {
                            knockBickDir = Quaternion.AngleAxis(-90f, Vector3.up) * cmd.con.m_transform.forward;
                        }
                        else
                        {
                            knockBickDir = Quaternion.AngleAxis(90f, Vector3.up) * cmd.con.m_transform.forward;
                        }
                    }

                    // Raid bosses push from the skill position. Others push from the caster's
                    // position.
                    if (cmd.con.isRaidBoss)
                    {
                        Vector3 tempPos = cmd.skillPos;
                        tempPos.y = get_Pos().y;
                        add_ComponentInGame(new PushComponent(this, _pSkillData.timeValue, (_pSkillData.get_SkillValue(1) * 0.01f), tempPos, _cmdType == SkillCommandType.PushEndStun, knockBickDir));
                    }
                    else
                    {
                        add_ComponentInGame(new PushComponent(this, _pSkillData.timeValue, (_pSkillData.get_SkillValue(1) * 0.01f), cmd.con.get_Pos(), _cmdType == SkillCommandType.PushEndStun, knockBickDir));
                    }
                }
                break;
        }
    }

    void set_CopyUnit(Vector3 _pos, UnitSkillData _pSkillData)
    {
        // A count of 0 in the table means one copy. Copies are scattered up to 10 units on x.
        int tempCnt = (int)_pSkillData.get_SkillValue(2);
        if (tempCnt == 0)
        {
            tempCnt = 1;
        }

        Vector3 tempTargetPos = Vector3.zero;
        if (get_TargetUnit() != null)
        {
            tempTargetPos = get_TargetUnit().get_Pos();
        }

        for (int i = 0; i < tempCnt; i++)
        {
            UnitManager.instance.make_CopyUnit(this, get_TeamType(),
            new UnitData(get_UnitData().unitTableID, get_UnitData().evolutionNum, get_UnitData().level, get_UnitData().TranscendCount, _pSkillData.get_SkillValue(1), get_UnitData().upgradeNum, get_UnitData().skillLevelArr),
                _pos + new Vector3(Random.Range(-10f, 10f), 0, 0), tempTargetPos, _pSkillData.timeValue);
        }
    }

    public ComponentController get_unitOwner()
    {
        if (summonOwner != null)
        {
            return summonOwner;
        }
        return this;
    }

    public void makeSummonUnit(UnitSkillData _pSkillData, Vector3 _skillPos)
    {
        DamageData desDamageData = null;
        float mSummonTIme = 0f;
        if ((int)_pSkillData.get_SkillValue(0) == DefineClass.STYX_BOOM_ID)
        {
            desDamageData = _pSkillData.damageData;
        }

        if(_pSkillData.cmdType == SkillCommandType.Summon_Time)
        {
            // Summon duration in seconds is the skill damage times 0.1. Example: 50 gives 5
            // seconds.
            mSummonTIme = TableDataManager.instance.get_SkillTableData(_pSkillData.tableID).skillDamage * 0.1f;
        }

        if (_pSkillData.cmdType == SkillCommandType.Summon || _pSkillData.cmdType == SkillCommandType.Summon_Time)
        {
            BattleManager.instance.makeSummonUnit((SummonType)_pSkillData.get_SkillValue(2), this, (int)_pSkillData.get_SkillValue(0), (int)_pSkillData.get_SkillValue(1), 0, _skillPos, desDamageData, mSummonTIme);
        }
        else
        {
            // Only the first slot, the skill level, is filled. The rest stay at 0.
            ObscuredInt[] changeValue = new ObscuredInt[7];
            changeValue[0] = _pSkillData.skillLv;
            BattleManager.instance.makeVariousSummonUnit(_pSkillData.cmdType, this, (int)_pSkillData.get_SkillValue(0), (int)_pSkillData.get_SkillValue(1), 0, (int)_pSkillData.get_SkillValue(2), changeValue);
        }
    }

    public void add_Satellite(UnitSkillData _pSkillData)
    {
        add_ComponentInGame(new SatelliteComponet(this, _pSkillData));
    }

    void set_SelfRevial(UnitSkillData _pSkillData)
    {
        float nHp = _pSkillData.get_SkillValue(1);
        // A value of 1 or more revives now with that percentage of HP. Otherwise a positive time
        // grants undying.
        if (nHp >= 1f)
        {
            revival_Unit(nHp);
        }
        else if (_pSkillData.timeValue > 0f)
        {
            add_ComponentInGame(new UndyingComponet(this, _pSkillData.timeValue));
        }
    }

    void set_norAtkChange(UnitSkillData _pSkillData)
    {
        if (check_SkillImmune(_pSkillData.cmdType))
            return;

        set_StateImgEffect(StateTextType.NorAtkChange);
        set_ChangeNormalAttackData(_pSkillData.timeValue, _pSkillData.skillLv);
    }

    /// <summary>
    /// Updates run first. Component adds and removes are applied afterwards, so the dictionary
    /// never changes while it is being enumerated.
    /// </summary>
    public void Update()
    {
        var enumerator = componentDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            enumerator.Current.Value.Update();
        }
        for (int i = 0; i < comChangeList.Count; i++)
        {
            ComponentType tempType = comChangeList[i].componentType;
            if (comChangeList[i].changeType == ComponentChangeType.Add)
            {
                // An add replaces an existing component of the same type. An infinite anti-magic
                // and an existing taunt are kept, and the new instance is dropped.
                if (check_Component(tempType))
                {
                    if(tempType == ComponentType.AntiMagicComponent)
                    {
                        AntiMagicComponent tempAntiMagicCom = componentDic[tempType] as AntiMagicComponent;
                        if(tempAntiMagicCom.get_IsInfinite())
                        {
                            continue;
                        }
                    }

                    if (tempType != ComponentType.AngryComponent)
                    {
                        componentDic[tempType].destroy();
                        componentDic.Remove(tempType);
                        componentDic.Add(tempType, comChangeList[i].comBase);
                    }
                }                    
                else
                    componentDic.Add(tempType, comChangeList[i].comBase);
            }
            else if (comChangeList[i].changeType == ComponentChangeType.Remove)
            {
                // A remove applies only when the queued instance is still the current one. A
                // remove queued before a replacement leaves the new component in place.
                if (check_Component(tempType) && comChangeList[i].uniqueID == componentDic[tempType].uniqueID)
                {
                    componentDic[tempType].destroy();
                    componentDic.Remove(tempType);
                }
            }
        }

        comChangeList.Clear();

        // A negative value means the timer is off. When it runs out it clears the AD stack tracker
        // so the passive can fire again.
        if(addBuffAdAtkValueInitTime >= 0f)
        {
            addBuffAdAtkValueInitTime += Time.deltaTime;
            if(addBuffAdAtkValueInitTime >= get_UnitData(StatType.BuffAdAtkMaxTime))
            {
                addBuffAdAtkValueInitTime = -1f;
                addBuffAdAtkValue = 0f;
            }
        }
    }

    public void Update_Ani()
    {
        if (check_Component(ComponentType.AniComponent))
        {
            componentDic[ComponentType.AniComponent].Update();
        }
    }

    public void Update_HpGauge(int _nCurrentHp)
    {
        get_UnitEventHandler().upDateHp(_nCurrentHp);
        UIManager.instance.m_pGameUI.update_Hp(_nCurrentHp, this);
    }

    public void Update_HpGauge()
    {
        Update_HpGauge((int)get_UnitData(StatType.Hp));
    }

    public void play_Ani(AniState state)
    {
        (componentDic[ComponentType.AniComponent] as AnimationComponent).set_Animation(state);
    }

    public float get_AniTime(AniState state)
    {
        return (componentDic[ComponentType.AniComponent] as AnimationComponent).get_AniPlayTime(state);
    }

    public AniState get_AniState()
    {
        return componentDic[ComponentType.AniComponent].get_AniState();
    }

    public float get_AniSpeed(AniState _aniState)
    {
        return (componentDic[ComponentType.AniComponent] as AnimationComponent).get_AniSpeed(_aniState);
    }
    public void pause_Ani(bool bPause)
    {
        (componentDic[ComponentType.AniComponent] as AnimationComponent).pauseUnit(bPause);
    }

    public bool isAvailable_DeathSkill()
    {
        return (componentDic[ComponentType.SkillComponent] as SkillComponent).isAvailable_DeathSkill();
    }

    public bool check_AvailableAttack()
    {
        if (!check_Component(ComponentType.AttackComponent))
        {
            return false;
        }

        return (componentDic[ComponentType.AttackComponent] as AttackComponent).check_AvailableAttack();
    }

    public void add_AttackCount(int nCnt)
    {
        (componentDic[ComponentType.DataComponent] as DataComponent).set_AddAtkCnt(nCnt);
    }

    public void run_UnitAttack()
    {
        if (!run_UnitSkill())
        {
            set_NormalAttack();
        }

        add_AttackCount(1);
    }

    public bool check_UnitStateSkill()
    {
        if( run_UnitStateSkill())
        {
            add_AttackCount(1);
            return true;
        }
        return false;
    }

    public void set_NormalAttack()
    {
        //negative skill id then not normal attack
        if (get_NormalAttackData() != null && get_NormalAttackData().skillID < 0)
        {
            return;
        }

        (componentDic[ComponentType.AttackComponent] as AttackComponent).set_Attack();
        (componentDic[ComponentType.AIComponent] as AIComponent).set_AIState(AIState.ATTACK );
    }

    /// <summary>
    /// UI apply
    /// CheckAvailableSkill문이 false 리턴이 나오면 이 문이 적용이 되지 않는
    /// </summary>
    public int run_AvailableSkillID(bool bStateCheckSkill)
    {
        int tempRunSkillID = 0;
        if (check_SkillCondi())
        {
            tempRunSkillID = (componentDic[ComponentType.SkillComponent] as SkillComponent).run_AvailableSkillID(bStateCheckSkill);
        }
        return tempRunSkillID;
    }

    public bool run_UnitSkill()
    {
        if (BattleManager.instance.battleResult != BattleResult.None)
        {
            return false;
        }

        int nSkillID = run_AvailableSkillID(false);
        if (nSkillID == 0)
            return false;

        (componentDic[ComponentType.AIComponent] as AIComponent).set_AIState(AIState.SKILL);
        return true;
    }

    public bool run_UnitStateSkill()
    {
        if (BattleManager.instance.battleResult != BattleResult.None)
        {
            return false;
        }

        int nSkillID = run_AvailableSkillID(true);
        if (nSkillID == 0)
            return false;

        (componentDic[ComponentType.AIComponent] as AIComponent).set_AIState(AIState.SKILL);
        return true;
    }

    public bool run_RoundFirstSkill()
    {
        run_PassiveBuffSkill();

        (componentDic[ComponentType.SpSkillComponent] as SpSkillComponent).run_FirstSkill();
        bool result = (componentDic[ComponentType.SkillComponent] as SkillComponent).run_FirstSkill();
        if (result)
        {
            (componentDic[ComponentType.AIComponent] as AIComponent).set_AIState(AIState.SKILL);
        }       
        return result;
    }

    void run_PassiveBuffSkill()
    {
        List<ObscuredInt> passiveBuffSkillIdList = get_UnitData().PassiveBuffSkillList;
        for (int i = 0; i < passiveBuffSkillIdList.Count; i++)
        {
            SkillTableData tempData = TableDataManager.instance.get_SkillTableData(passiveBuffSkillIdList[i]);
            if (tempData.cmdType == SkillCommandType.Buff_AntiMagicShield_MaxHpUp ||
                tempData.cmdType == SkillCommandType.Buff_AntiMagicShield_buff_ReduceDmg)
            {
                if (componentDic.ContainsKey(ComponentType.AntiMagicComponent))
                {
                    AntiMagicComponent tempAntiMagicCom = componentDic[ComponentType.AntiMagicComponent] as AntiMagicComponent;
                    tempAntiMagicCom.update_Shild(0, true);
                }
                else
                {
                    add_ComponentInGame(new AntiMagicComponent(this, 0, true));
                }
            }
        }
    }
    
    /// <summary>
    /// 일반공격 추가 효과
    /// </summary>
    public void run_NorSpSkill(ComponentController _target)
    {
        (componentDic[ComponentType.SpSkillComponent] as SpSkillComponent).run_NorAtkAddSkill(_target);
    }

    public bool run_MainSkill(bool _bGuildBattleChange)
    {
        bool bSuccess = check_SkillCondi();
        if (bSuccess)
        {            
            bSuccess = (componentDic[ComponentType.SkillComponent] as SkillComponent).run_MainSkill(_bGuildBattleChange);
            if (bSuccess == true)
            {
                (componentDic[ComponentType.AIComponent] as AIComponent).set_AIState(AIState.SKILL); 
            }
        }
        return bSuccess;
    }

    public void run_UIBattleSkill(int nSkillID)
    {
        if (BattleManager.instance.battleState == BattleState.UIBattle)
        {
            bool bSuccess = (componentDic[ComponentType.SkillComponent] as SkillComponent).run_UIBattleSkill(nSkillID);
            if (bSuccess == true)
            {
                (componentDic[ComponentType.AIComponent] as AIComponent).set_AIState(AIState.SKILL);                
            }
        }
    }

    public bool run_DeathSkill()
    {
        bool bresult = (componentDic[ComponentType.SkillComponent] as SkillComponent).run_DeathSkill();
        if (bresult == true)
        {
            (componentDic[ComponentType.AIComponent] as AIComponent).set_AIState(AIState.SKILL);
        }

        return bresult;
    }

    public BaseSkillControl use_Skill(AttackData _pAtkData, List<UnitSkillData>  _skillDataList, bool _bNormalAttack, int _nAtkCnt, int _rndSeed)
    {      
        //check is Blind?
        bool bBlind = false;
        // Blind only affects normal attacks.
        if (_bNormalAttack)
        {
            bBlind = check_Component(ComponentType.BlindComponent);
        }

        //default attack cool time count
        add_SkillCoolTime(get_UnitTable().DefAtkCool);

        if (_pAtkData.skillID > 0)
        {
            UnitSkillCmdData temp_cmdData = new UnitSkillCmdData(this, _skillDataList, _pAtkData, _bNormalAttack, bBlind, _nAtkCnt);
            temp_cmdData.m_bHeroSkill = get_TeamType() == TeamType.Hero;            
            temp_cmdData.rndSeed = _rndSeed;

            //charmed unit sends its skill to its own team
            if (check_Component(ComponentType.MezComponent) && (componentDic[ComponentType.MezComponent] as MezComponent).mezType == MezType.Charm)
            {
                temp_cmdData.m_bHeroSkill = !(get_TeamType() == TeamType.Hero);
            }
            
            temp_cmdData.m_target = get_TargetUnit();
            return SkillManager.instance.runUnitSkill(_pAtkData, temp_cmdData);
        }
        else
        {
            setNormalAttack(get_NormalDamage(StatType.AD),
                            bBlind,
                            _bNormalAttack,
                            get_SubDamageData(),
                            _pAtkData.damageEffect,
                            _pAtkData.m_pNNumAtk == null ? 1 : _pAtkData.m_pNNumAtk.attackFrame.Length,   // 기본공격의 총 공격 횟수
                            _nAtkCnt);
        }
        return null;    
    }

    /// <summary>
    /// 스킬 리셋
    /// </summary>
    public void Reset_Skill(bool isCancel)
    {
        realRaidSkillIndex = 0;
        (componentDic[ComponentType.SkillComponent] as SkillComponent).reset_Skill(isCancel);
        find_Target();
    }

    public void resetTargetUnit()
    {
        if (!isAngry())
        {
            (componentDic[ComponentType.AIComponent] as AIComponent).set_TargetUnit(null);
        }
    }

    public void setNormalAttack(int _nAD, bool _bBlind, bool _bNormalAttack, SubDamageData _subDamageData,
                                    string _effType, int _nMaxAtkCnt, int _nAtkCnt)
    {
        if (get_TargetUnit() != null)
        {
            // Ranged normal attacks are blocked by a live enemy breaker on the line to the target.
            if (!isShortRange(get_UnitTable()) && Check_Breaker(get_TargetUnit()))
            {
                return;
            }

            get_TargetUnit().set_Damage(new DamageData(this, _nAD, 0, _bBlind, _bNormalAttack, _subDamageData,
                                        _effType, _nMaxAtkCnt, DamageData.DamageType.Normal, _nAtkCnt));
        }
    }

    RaycastHit[] m_RayCastHitArr;
    BreakerControl tempBreakerCon;
    bool Check_Breaker(ComponentController _targetCon)
    {
        Vector3 diff = _targetCon.get_Pos() - get_Pos();
        float dist = Vector3.Distance(_targetCon.get_Pos(), get_Pos());
        // Keeps the raycast length above zero when the units overlap.
        if (dist <= 0f)
        {
            dist = 0.0001f;
        }
        m_RayCastHitArr = Physics.RaycastAll(get_Pos(), diff.normalized, dist);
        for (int i = 0; i < m_RayCastHitArr.Length; i++)
        {
            if (m_RayCastHitArr[i].collider.tag == TextData.BREAKER)
            {
                tempBreakerCon = m_RayCastHitArr[i].collider.gameObject.GetComponent<BreakerControl>();
                if (tempBreakerCon != null && tempBreakerCon.teamType != get_TeamType() && tempBreakerCon.isLive)
                {
                    return true;
                }
            }
        }
        
        return false;
    }

    public void reset_AttackDelay()
    {
        if (check_Component(ComponentType.AttackComponent))
        {
            (componentDic[ComponentType.AttackComponent] as AttackComponent).reset_AttackDelay();
        }
    }

    float m_unitAniSpeed = 0f;
    public float UnitAniSpeed { get { return m_unitAniSpeed; } }
    public void set_AttackDelay(float attackDelay)
    {
        AniState state = AniState.ATTACK;
        float AniTime = (componentDic[ComponentType.AniComponent] as AnimationComponent).get_AniPlayTime(state);
        m_unitAniSpeed = 0f;
        // Animation speeds up to fit the delay but never slows down. Example: a 1.0 s clip with a
        // 0.5 s delay plays at 2x.
        if (attackDelay >= AniTime)
        {
            m_unitAniSpeed = 1f;
        }
        else
        {
            m_unitAniSpeed = AniTime / attackDelay;
        }

        (componentDic[ComponentType.AniComponent] as AnimationComponent).set_AniSpeed(state, m_unitAniSpeed);
        (componentDic[ComponentType.AttackComponent] as AttackComponent).set_AttackSpeed(m_unitAniSpeed, attackDelay);

        if (componentDic.ContainsKey(ComponentType.SPAComponent))
        {
            (componentDic[ComponentType.SPAComponent] as SPAComponent).set_SPASpeed(m_unitAniSpeed);
        }
    }

    public void reset_Attack()
    {
        if (check_Component(ComponentType.AttackComponent))
        {
            (componentDic[ComponentType.AttackComponent] as AttackComponent).reset_Attack();
        }
    }

    public void showDamage(int damage, bool _bCri, string _effType, TribeDamageType _tribeDamageType)
    {
        if( bDestroy)
        {
            return;
        }

        // Damage number jitter is wider on raid bosses. The jitter is flat on z.
        m_RndPos = Random.insideUnitSphere * (m_bRaidBossUnit ? DmgBossRan : DmgNorRan);
        m_RndPos.z = 0;
        EffectManager.instance.set_UnitHitEffect(m_DamageEffectTr.position + m_RndPos, get_DamageTextPos(), get_transform.rotation, get_TeamType() == TeamType.Hero, damage, _bCri, _effType, m_bRaidBossUnit, _tribeDamageType);
    }

    private void set_Damage(UnitSkillData _pData)
    {
        if (_pData.damageData != null)
        {
            set_Damage(new DamageData(_pData.damageData, _pData.tableID), false);
        }
    }

    private void set_ChainDamage(UnitSkillData _pData, int _nBoundCnt)
    {
        if (_pData.damageData != null)
        {
            set_Damage(new DamageData(_pData.damageData, _nBoundCnt, _pData.tableID), false);
        }
    }

    public void set_Damage(DamageData _damage)
    {
        set_Damage(_damage, false);
    }

    bool check_BreakerDamageReturn(DamageData _pDamage)
    {
        if( _pDamage.attaker == null)
        {
            return true;
        }

        if (isShortRange(_pDamage.attaker.get_UnitTable()) && _pDamage.bNormalAttack)
        {
            return false;
        }
        return true;
    }

    bool isShortRange(UnitTableData _unitTable)
    {
        if (_unitTable == null)
            return false;

        // Attack range 29 or less counts as short range.
        return _unitTable.attackRange <= 29;
    }

    public void set_Damage(DamageData _pDamage, bool isPoisonDamage)
    {        
        if (_pDamage == null)
            return;

        // A hit with no AD and no AP is ignored entirely: no effect, no cooldown, no death check.
        if ((_pDamage.AD + _pDamage.AP) == 0)
            return;

        if (check_UnitLive() == false)
        {
            return;
        }

        if (check_AllDodge())
        {
            set_StateImgEffect(StateTextType.Avoid);
            return;
        }

        // Redirects the whole hit to an aura's substitute unit and stops here. The substitute runs
        // its own full damage pipeline.
        ComponentController tempReplaceDmgCon = get_ReplaceDmgCon();
        if (tempReplaceDmgCon != null && tempReplaceDmgCon != this)
        {
            tempReplaceDmgCon.set_Damage(_pDamage, isPoisonDamage);
            return;
        }

        // Breakers only take damage from short-range normal attacks. Everything else is ignored.
        if(get_UnitTable().monGroupType == MonGroupType.Breaker)
        {
            if ( check_BreakerDamageReturn (_pDamage))
            {
                return;
            }            
        }

        if (Main.instance.mainState == MainState.GuildBattle &&
            BattleManager.instance.battleState == BattleState.GuildBattle)
        {
            if (BattleManager.instance.guildBattleTimeBuffAtkPer > 0)
            {
                // Timed attack buff as a multiplier. Example: 20 gives 1.2x, so 500 AD becomes
                // 600.
                float TSrare = (float)(BattleManager.instance.guildBattleTimeBuffAtkPer + 100) * 0.01f;
                _pDamage.AD = (int)((float)_pDamage.AD * TSrare);
                _pDamage.AP = (int)((float)_pDamage.AP * TSrare);
            }
        }
        else if (Main.instance.mainState == MainState.ServerWorldBossBattle &&
            BattleManager.instance.battleState == BattleState.ServerWorldBossBattle)
        {
            // In this mode the boost applies only to damage taken by non-Monster units.
            if (BattleManager.instance.guildBattleTimeBuffAtkPer > 0 && get_TeamType() != TeamType.Monster)
            {
                float TSrare = (float)(BattleManager.instance.guildBattleTimeBuffAtkPer + 100) * 0.01f;
                _pDamage.AD = (int)((float)_pDamage.AD * TSrare);
                _pDamage.AP = (int)((float)_pDamage.AP * TSrare);
            }
        }       

        // A unit with a required tribe takes 0 damage from any other tribe.
        if (get_UnitTable().aiDmgType != TribeType.None &&
            _pDamage.attaker != null && get_UnitTable().aiDmgType != _pDamage.attaker.get_UnitTable().tribeType)
        {
            showDamage(0, false, _pDamage.effectType, TribeDamageType.None);
            return;
        }

        // Invincibility counts the unbeatable component even when it could be dispelled.
        if (check_Unbeatable(true))
        {
            showDamage(0, false, _pDamage.effectType, TribeDamageType.None);
            return;
        }

        // 일반공격 명중 실패 처리
        if (_pDamage.bBlind)
        {
            set_StateImgEffect(StateTextType.Miss);
            return;
        }

        int Damage = 0;
        // Roll from 1 to 100 inclusive, shared by the dodge check and the crit check below, so one
        // roll decides both.
        int random_100 = UnityEngine.Random.Range(1, 101);

        // Forces the roll to 0 for this tutorial stage. This keeps the boss from dodging and also
        // rules out crits there.
        if (TutoManager.instance.IsPlay && GameData.SelectStage != null && GameData.SelectStage.stageIndex == 36993)
        {
            // 튜토리얼 보스 1번 회피율 방지
            random_100 = 0;
        }

        bool bHpPerDamage = false;
        // Converts percentages into absolute damage, rounding up. Example: MaxHp 10000 and AD 5
        // give 500.
        if (_pDamage.damageType == DamageData.DamageType.TargetHpPer || _pDamage.damageType == DamageData.DamageType.TargetMaxHpPer)
        {
            bHpPerDamage = true;
            if (_pDamage.damageType == DamageData.DamageType.TargetMaxHpPer)
            {
                _pDamage.AD = Mathf.CeilToInt(get_UnitData(StatType.MaxHp) * _pDamage.AD * 0.01f);
                _pDamage.AP = Mathf.CeilToInt(get_UnitData(StatType.MaxHp) * _pDamage.AP * 0.01f);
            }
            else
            {
                _pDamage.AD = Mathf.CeilToInt(get_UnitData(StatType.Hp) * _pDamage.AD * 0.01f);
                _pDamage.AP = Mathf.CeilToInt(get_UnitData(StatType.Hp) * _pDamage.AP * 0.01f);
            }
            
            // In raid boss battles, percent-of-HP hits on the boss are capped at 5 times the
            // attacker's own AD or AP. Example: AD 300 caps at 1500.
            if (isRaidBoss && BattleManager.instance.isRaidBossBattle == true)
            {
                if (_pDamage.AD > _pDamage.attaker.get_UnitData(StatType.AD) * 5)
                {
                    _pDamage.AD = (int)(_pDamage.attaker.get_UnitData(StatType.AD)) * 5;
                }
                if (_pDamage.AP > _pDamage.attaker.get_UnitData(StatType.AP) * 5)
                {
                    _pDamage.AP = (int)(_pDamage.attaker.get_UnitData(StatType.AP)) * 5;
                }
            }
        }


        if (_pDamage.attaker != null && _pDamage.attaker.check_UnitLive())
        {
            //Damage stun bonues = percent up
            if (check_Component(ComponentType.StunComponent) &&
                m_bStunState &&
                _pDamage.attaker.get_UnitData(StatType.StunUnitAdDmg) > 0f)
            {
                float stunBonuesPer = _pDamage.attaker.get_UnitData(StatType.StunUnitAdDmg);
                if (_pDamage.AD > 0)
                {
                    _pDamage.AD += Mathf.CeilToInt(_pDamage.AD * stunBonuesPer * 0.01f);
                }

                if (_pDamage.AP > 0)
                {
                    _pDamage.AP += Mathf.CeilToInt(_pDamage.AP * stunBonuesPer * 0.01f);
                }
            }

            //Damage Plus About Bleeding
            if (check_Component(ComponentType.DotComponent))
            {
                if( (componentDic[ComponentType.DotComponent] as DotComponent).isExistDotType(DotType.Bleeding) &&
                    _pDamage.attaker.get_UnitData(StatType.BleedingAddReduceDef) > 0f)
                {
                    bool tempBuff = true;
                    if (check_SkillImmune(SkillCommandType.Debuff_Def) || isTowerUnit || m_bRaidBossUnit)
                    {
                        tempBuff = false;
                    }
                    if (get_UnitTable().aiCCType == AICCType.Debuff)
                    {
                        tempBuff = false;
                    }
                    if (tempBuff == true)
                    {
                        (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_pDamage.attaker.get_UnitData().bleedingAddReduceDefSkillID, BuffSkillType.Debuff_AdDefenseDown, BuffType.Debuff, BuffStatType.Fixed, _pDamage.attaker.get_UnitData(StatType.BleedingAddReduceDef), _pDamage.attaker.get_UnitData(StatType.BleedingAddReduceDefTime));
                    }
                }
            }

            //Cutoff All.
            if (_pDamage.attaker.get_UnitData() != null &&
                _pDamage.attaker.get_UnitData().SpPassiveType == SkillCommandType.Incapacitation_Buff_Cutoff)
            {
                bool tempBuff = true;
                if (check_SkillImmune(SkillCommandType.Debuff_Def) || isTowerUnit || m_bRaidBossUnit)
                {
                    tempBuff = false;
                }
                if (get_UnitTable().aiCCType == AICCType.Debuff)
                {
                    tempBuff = false;
                }
                if (get_UnitData(StatType.HpPer) > _pDamage.attaker.get_UnitData().SpPassiveValue)
                {
                    tempBuff = false;
                }

                if (tempBuff == true)
                {
                    (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(_pDamage.attaker.get_UnitData().SpPassiveSkillID, BuffSkillType.DeBuff_BuffCutoff, BuffType.Debuff, BuffStatType.Per, 0f, _pDamage.attaker.get_UnitData().SpPassiveTime);
                }
            }

            //감소
            float Incapacitation = _pDamage.attaker.get_UnitData(StatType.Incapacitation);
            if (_pDamage.attaker.get_UnitData(StatType.Incapacitation) > 0)
            {
                bool tempBuff = true;
                if (check_SkillImmune(SkillCommandType.Debuff_Def) || isTowerUnit || m_bRaidBossUnit)
                {
                    tempBuff = false;
                }
                if (get_UnitTable().aiCCType == AICCType.Debuff)
                {
                    tempBuff = false;
                }

                if (tempBuff == true)
                {
                    int tempSkillID = 0;
                    if (_pDamage.attaker.get_UnitData() != null)
                    {
                        tempSkillID = _pDamage.attaker.get_UnitData().incapacitationSkillID;
                    }
                    (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(tempSkillID, BuffSkillType.Debuff_AdDefenseDown, BuffType.Debuff, BuffStatType.Per, _pDamage.attaker.get_UnitData(StatType.Incapacitation), _pDamage.attaker.get_UnitData(StatType.IncapacitationTime));
                    (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(tempSkillID, BuffSkillType.Debuff_ApDefenseDown, BuffType.Debuff, BuffStatType.Per, _pDamage.attaker.get_UnitData(StatType.Incapacitation), _pDamage.attaker.get_UnitData(StatType.IncapacitationTime));
                    (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(tempSkillID, BuffSkillType.DeBuff_BuffCutoff, BuffType.Debuff, BuffStatType.Per, 0, _pDamage.attaker.get_UnitData(StatType.IncapacitationTime));
                }
            }
        }

        // Tower units never dodge.
        if (isTowerUnit == false)
        {
            if (_pDamage.AD > 0)
            {
                // Dodge test: target dodge minus attacker accuracy plus the roll must pass 90.
                // Example: dodge 20 and accuracy 0 dodges on rolls 71 to 100, which is 30%.
                if (get_UnitData(StatType.AdAvoidPer) - _pDamage.subDamageData.adAvoidPer + random_100 > 90)
                {
                    set_StateImgEffect(StateTextType.Avoid);
                    return;
                }
            }
            else
            {
                // Magic hits use the AP dodge and AP accuracy stats. The threshold of 90 is the
                // same as for AD.
                if ((get_UnitData(StatType.ApAvoidPer) - _pDamage.subDamageData.apAvoidPer) + random_100 > 90)
                {
                    set_StateImgEffect(StateTextType.Avoid);
                    return;
                }
            }
        }

        // Shared shields never split reflected damage or poison ticks, so damage cannot bounce
        // between sharers.
        if (_pDamage.damageType != DamageData.DamageType.ReflectDamage && isPoisonDamage == false)
        {
            if (check_Component(ComponentType.ShareShieldComponent))
            {
                _pDamage = (componentDic[ComponentType.ShareShieldComponent] as ShareShieldComponent).shareDamageData(_pDamage);
            }
        }

        //Damage bleeding heal
        if (check_Component(ComponentType.BloodShieldComponent))
        {
            _pDamage = (componentDic[ComponentType.BloodShieldComponent] as BloodShieldComponent).getDamageData(_pDamage);
        }

        // Order matters: blood shield, then damage shield, then the zero check. A fully absorbed
        // hit ends here with no hit cooldown and no reaction.
        if (check_Component(ComponentType.DamageShildComponent))
        {
            _pDamage = (componentDic[ComponentType.DamageShildComponent] as DamageShildComponent).getDamageData(_pDamage);
        }

        if (_pDamage.AD + _pDamage.AP == 0)
            return;

        // Taking a hit takes the hit cooldown time off the skill cooldown. Reflected damage, towers and
        // CT bosses are excluded.
        if (_pDamage.damageType != DamageData.DamageType.ReflectDamage && !isTowerUnit && get_UnitTable().monGroupType != MonGroupType.CTBoss)
            add_SkillCoolTime(DefineClass.UnitHitCoolTime);

        // Percent-of-HP damage skips crit and defence. Only the AD or the AP part is applied, not
        // both.
        if( bHpPerDamage )
        {
            Damage = _pDamage.AD > 0 ? _pDamage.AD : _pDamage.AP;
            applyDamage(Damage, false, isPoisonDamage, _pDamage);
            return;
        }

        bool bCri = false;
        // Crit test: attacker crit minus target crit resistance plus the roll must pass 90.
        // Example: crit 10 against resistance 0 crits on rolls 81 to 100, which is 20%. Poison,
        // reflected and true damage never crit.
        if (!isPoisonDamage && _pDamage.damageType != DamageData.DamageType.ReflectDamage && _pDamage.damageType != DamageData.DamageType.True &&
            (_pDamage.subDamageData.criPer - this.get_UnitData(StatType.CriPer) + random_100) > 90)
        {
            _pDamage.AD = (int)((float)DefineClass.CRI_DAMAGE * _pDamage.AD);
            _pDamage.AP = (int)((float)DefineClass.CRI_DAMAGE * _pDamage.AP);
            bCri = true;
        }        

        Damage = (_pDamage.AD + _pDamage.AP);
        // True and reflected damage skip defence.
        if (_pDamage.damageType == DamageData.DamageType.True ||
            _pDamage.damageType == DamageData.DamageType.ReflectDamage)
        {
            applyDamage(Damage, bCri, isPoisonDamage, _pDamage);
            return;
        }

        // Defence curve. The reduction is 1 - 3000 / (2.5 * def + 3000) and approaches 100%
        // without reaching it. Example: def 1200 gives 0.5, so 1000 AD becomes 500. The
        // armour-pierce fraction is taken off defence first.
        if (_pDamage.AD > 0)
        {
            // When AD > 0 only AD is reduced and any AP in the same hit is dropped. The AP branch
            // works the same way in reverse.
            float Def = get_UnitData(StatType.AdDefence);
            float defTemp = (Def - Def * _pDamage.subDamageData.reduceAdDefencePer);
            float afterDef = 1.0f - (3000f / ((defTemp * 2.5f) + 3000f));
            Damage = (int)(_pDamage.AD - (float)_pDamage.AD * afterDef);            
        }
        else
        {
            float Def = get_UnitData(StatType.ApDefence);
            float defTemp = (Def - Def * _pDamage.subDamageData.reduceApDefencePer);
            float afterDef = 1.0f - (3000f / ((defTemp * 2.5f) + 3000f));
            Damage = (int)(_pDamage.AP - (float)_pDamage.AP * afterDef);            
        }

        applyDamage(Damage, bCri, isPoisonDamage, _pDamage);
        // Normal-attack add-on skills fire only after damage is applied, and only on the
        // defence-reduced path, never after a dodge, immunity or shield absorb.
        if (_pDamage.attaker != null && _pDamage.bNormalAttack)
        {
            _pDamage.attaker.run_NorSpSkill(this);
        }
    }

    public void CheckPassiveAtkSpeedUp()
    {
        //Atk Speed Up Per Attack        
        if (get_UnitData(StatType.BuffAtkSpeedMaxPer) > 0f && AddBuffAtkSpeedValue < get_UnitData(StatType.BuffAtkSpeedMaxPerMax))
        {
            AddBuffAtkSpeedValue = AddBuffAtkSpeedValue + get_UnitData(StatType.BuffAtkSpeedMaxPer);
            // UnitSpeed Amplification            
            (componentDic[ComponentType.BuffControllerComponent] as BuffController).add_BuffData(get_UnitData().buffAtkSpeedSkillID, BuffSkillType.Buff_AttackSpeedUp, BuffType.Buff, BuffStatType.Per, get_UnitData(StatType.BuffAtkSpeedMaxPer), 9999f);
        }
    }

    public int GetUnitAlchemyAddDef(TribeType _tribeType)
    {
        float damage = 0f;

        StatType resultType = StatType.None;

        if (_tribeType == TribeType.HumanMale)
        {
            resultType = StatType.ManAddDef;
        }
        else if (_tribeType == TribeType.HumanFemale)
        {
            resultType = StatType.WomanAddDef;
        }
        else if (_tribeType == TribeType.Devil)
        {
            resultType = StatType.DevilAddDef;
        }
        else if (_tribeType == TribeType.Monster)
        {
            resultType = StatType.MonAddDef;
        }

        if( resultType != StatType.None)
        {
            damage = (componentDic[ComponentType.DataComponent] as DataComponent).get_UnitData(resultType);
        }

        return (int)damage;
    }

    public int GetUnitAlchemyAddDmg(TribeType _tribeType)
    {
        float damage = 0;

        StatType resultType = StatType.None;

        if (_tribeType == TribeType.HumanMale)
        {
            resultType = StatType.ManAddDmg;
        }
        else if (_tribeType == TribeType.HumanFemale)
        {
            resultType = StatType.WomanAddDmg;
        }
        else if (_tribeType == TribeType.Devil)
        {
            resultType = StatType.DevilAddDmg;
        }
        else if (_tribeType == TribeType.Monster)
        {
            resultType = StatType.MonAddDmg;
        }

        if (resultType != StatType.None)
        {
            damage = (componentDic[ComponentType.DataComponent] as DataComponent).get_UnitData(resultType);
        }
        return (int)damage;
    }

    bool isExistDotType(DotType _dotType)
    {
        if (!componentDic.ContainsKey(ComponentType.DotComponent))
            return false;

        return (componentDic[ComponentType.DotComponent] as DotComponent).isExistDotType(_dotType);
    }

    /// <summary>
    /// Final modifiers in fixed order: incoming-damage increase, damage reduction, split per attack
    /// frame, passives, tribe advantage, clamp to 1, alchemy. Example: 1000 with +10% then -20%
    /// gives 1100, then 880. Over 2 frames each frame deals 440.
    /// </summary>
    private void applyDamage(int _nDmg, bool bCri, bool isPoisonDamage, DamageData _pDamage)
    {
        if(get_UnitData(StatType.IncreaseHitDamage) > 0f)
        {
            _nDmg += (int)(_nDmg * get_UnitData(StatType.IncreaseHitDamage) * 0.01f);
        }

        if(get_UnitData(StatType.ReduceDmg) > 0f)
        {
            _nDmg -= (int)(_nDmg * get_UnitData(StatType.ReduceDmg) * 0.01f);
        }

        // The damage is spread over the attack's frames, since each frame calls this separately.
        // maxAtkCnt must be at least 1.
        _nDmg /= _pDamage.maxAtkCnt;

        if (_pDamage.attaker != null && _pDamage.bNormalAttack)
        {
            UnitData tempAttUnitData = _pDamage.attaker.get_UnitData();

            // Burn explosion consumes the burn, adds a percentage, and fears the target. It
            // applies to normal attacks only.
            if (tempAttUnitData.SpPassiveType == SkillCommandType.BurnExplosion && isExistDotType(DotType.Burn))
            {
                remove_Dot(DotType.Burn);
                _nDmg += (int)(_nDmg * tempAttUnitData.SpPassiveValue * 0.01f);
                addMez(MezType.Fear, tempAttUnitData.SpPassiveTime, _pDamage.attaker);
                EffectManager.instance.attachUnitEffect(MonoBehaviour.Instantiate(EffectManager.instance.getEffect(TextData.BurnExplosionPath), Vector3.zero, Quaternion.identity) as GameObject, this, UnitEffPos.Head);
            }
            else if(tempAttUnitData.SpPassiveType == SkillCommandType.Debuff_IncreaseHitDamage)
            {
                bool tempBuff = true;
                if (check_SkillImmune(tempAttUnitData.SpPassiveType) || isTowerUnit || m_bRaidBossUnit)
                {
                    tempBuff = false;
                }
                if (get_UnitTable().aiCCType == AICCType.Debuff)
                {
                    tempBuff = false;
                }

                if (tempBuff == true)
                {
                    add_deBuff(tempAttUnitData.SpPassiveSkillID, tempAttUnitData.SpPassiveType, SkillDamageType.ADPer, BuffType.Debuff, BuffStatType.Per, tempAttUnitData.SpPassiveTime, tempAttUnitData.SpPassiveValue, 0f);
                }
            }
        }

        TribeType tempOriTribeType = TribeType.None;
        TribeType tempTargetTribeType = get_UnitTable().tribeType;

        if (_pDamage.attaker != null)
        {
            tempOriTribeType = _pDamage.attaker.get_UnitTable().tribeType;
        }

        TribeDamageType tempTribeDamageType = TribeDamageType.None;
        // Tribe advantage is a cycle. HumanMale beats Devil, Devil beats HumanFemale, HumanFemale
        // beats Monster, Monster beats HumanMale. The reverse pairs take reduced damage, and other
        // pairs are neutral.
        if (tempOriTribeType != TribeType.None && tempTargetTribeType != TribeType.None)
        {
            if (tempOriTribeType == TribeType.HumanMale &&
                tempTargetTribeType == TribeType.Devil)
            {
                tempTribeDamageType = TribeDamageType.Add;
            }

            if (tempOriTribeType == TribeType.Devil &&
                tempTargetTribeType == TribeType.HumanFemale)
            {
                tempTribeDamageType = TribeDamageType.Add;
            }

            if (tempOriTribeType == TribeType.HumanFemale &&
                tempTargetTribeType == TribeType.Monster)
            {
                tempTribeDamageType = TribeDamageType.Add;
            }

            if (tempOriTribeType == TribeType.Monster &&
                tempTargetTribeType == TribeType.HumanMale)
            {
                tempTribeDamageType = TribeDamageType.Add;
            }

            if (tempOriTribeType == TribeType.Devil &&
                tempTargetTribeType == TribeType.HumanMale)
            {
                tempTribeDamageType = TribeDamageType.Min;
            }

            if (tempOriTribeType == TribeType.HumanFemale &&
                tempTargetTribeType == TribeType.Devil)
            {
                tempTribeDamageType = TribeDamageType.Min;
            }

            if (tempOriTribeType == TribeType.Monster &&
                tempTargetTribeType == TribeType.HumanFemale)
            {
                tempTribeDamageType = TribeDamageType.Min;
            }

            if (tempOriTribeType == TribeType.HumanMale &&
                tempTargetTribeType == TribeType.Monster)
            {
                tempTribeDamageType = TribeDamageType.Min;
            }

            if (tempTribeDamageType == TribeDamageType.Add)
            {
                float tempValue = (_pDamage.attaker.get_UnitData(StatType.CounterDamageUp) - get_UnitData(StatType.ReversCounterReduceDamage)) * 0.01f;
                // Advantage multiplier is the base bonus plus the attacker's counter stat minus
                // the target's resist, with both stats in percent.
                _nDmg += (int)((float)_nDmg * ((float)DefineClass.TRIBE_TYPE_ADD_DMG + tempValue));
            }
            else if (tempTribeDamageType == TribeDamageType.Min)
            {
                float tempValue = (_pDamage.attaker.get_UnitData(StatType.ReversCounterDamageUp) - get_UnitData(StatType.CounterReduceDamage)) * 0.01f;
                // Disadvantage subtracts the base penalty, then adds the attacker's stat minus the
                // target's resist.
                _nDmg += (int)((float)_nDmg * ((-((float)DefineClass.TRIBE_TYPE_MIN_DMG)) + (float)tempValue));
            }
        }

        // Every hit that reaches here deals at least 1 damage.
        if (_nDmg <= 0)
        {
            _nDmg = 1;
        }

        // 데미지 -> 알케미
        ObscuredFloat tempAlchemyAddTypePlusDefValue = 0;
        ObscuredFloat tempAlchemyAddTypePlusDmgValue = 0;

        if (_pDamage.bNormalAttack)
        {
            //DmgValue
            if (_pDamage.attaker != null)
            {
                tempOriTribeType = _pDamage.attaker.get_UnitTable().tribeType;
                tempAlchemyAddTypePlusDmgValue = _pDamage.attaker.GetUnitAlchemyAddDmg(tempTargetTribeType);
            }
            //DefValue
            tempAlchemyAddTypePlusDefValue = GetUnitAlchemyAddDef(tempOriTribeType);

            // Flat alchemy bonuses are spread over the attack frames like the damage. Example: +30
            // over 3 frames adds 10 per frame.
            if (_pDamage.maxAtkCnt >= 1)
            {
                tempAlchemyAddTypePlusDmgValue = (float)tempAlchemyAddTypePlusDmgValue / _pDamage.maxAtkCnt;
                tempAlchemyAddTypePlusDefValue = (float)tempAlchemyAddTypePlusDefValue / _pDamage.maxAtkCnt;
            }
        }

        // Alchemy is added after the minimum clamp, so it can push damage back to 0 or below. The
        // clamp after life steal restores the minimum of 1.
        _nDmg += (int)((float)tempAlchemyAddTypePlusDmgValue - (float)tempAlchemyAddTypePlusDefValue);

        if (_pDamage.attaker != null &&
            _pDamage.damageType != DamageData.DamageType.ReflectDamage &&
            isPoisonDamage == false)
        {
            int reflectDamage = 0;
            if (get_UnitData(StatType.Reflect) > 0)
            {
                // Reflect is a percentage of the final damage and is sent back as AP of the
                // ReflectDamage type. That type cannot reflect again, which stops loops.
                reflectDamage += (int)(_nDmg * get_UnitData(StatType.Reflect) / 100.0f);
            }

            if (check_Component(ComponentType.ReturnDmgComponent))
            {
                reflectDamage += (componentDic[ComponentType.ReturnDmgComponent] as ReturnDamageComponent).setDamageData(_nDmg);
            }

            if (reflectDamage > 0)
            {
                _pDamage.attaker.set_Damage(new DamageData(this, 0, reflectDamage, false, false, get_SubDamageData(), null, 1,
                    DamageData.DamageType.ReflectDamage, 0));
            }        
        }

        if (_pDamage.damageType != DamageData.DamageType.ReflectDamage &&
            _pDamage.attaker != null && _pDamage.attaker.check_UnitLive())
        {
            if (_pDamage.attaker.get_UnitData(StatType.LifeSteal) > 0f)
            {
                // Life steal heal is a percentage of dealt damage, with a minimum of 1. Example:
                // 500 damage at 10% heals 50.
                int nHeal = (int)((_nDmg * _pDamage.attaker.get_UnitData(StatType.LifeSteal) / 100.0f));
                if (nHeal <= 0)
                {
                    nHeal = 1;
                }

                _pDamage.attaker.set_Heal(nHeal, false, true);
            }            
        }

        if (_nDmg <= 0)
        {
            _nDmg = 1;
        }

        // Magic damage between opposing teams feeds the team's AP charge gauge. Damage flagged
        // bNoCharge is excluded.
        if (BattleManager.instance.isBattleState() && _pDamage.AP > 0 && _pDamage.bNoCharge == false &&
            _pDamage.attaker != null && _pDamage.attaker.get_TeamType() != get_TeamType())
        {
            //New SP Attack
            UnitManager.instance.add_APChargeDmg(get_TeamType(), _nDmg); //Mag Dmg
        }

        if (_pDamage.attaker != null)
        {
            if (get_TeamType() == TeamType.Monster)
            {
                if (_pDamage.attaker.netUnitKey == RaidManager.instance.MyUnitIndex)
                {
                    RaidManager.instance.myDamage += _nDmg;
                }
                else if(_pDamage.attaker.get_RaidAIType() == RaidAIType.HeroAI)
                {
                    _pDamage.attaker.netDamage += _nDmg;
                }
            }
            // Damage dealt by summons and copies is credited to the damage meter of their Player
            // owner.
            if (_pDamage.attaker.unitOwnerType != UNIT_OWNER.Player && _pDamage.attaker.summonOwner != null)
            {
                if (_pDamage.attaker.summonOwner.unitOwnerType == UNIT_OWNER.Player)
                {
                    _pDamage.attaker.summonOwner.setAtkDamgae(_nDmg);
                }
            }
            else
            {
                _pDamage.attaker.setAtkDamgae(_nDmg);
            }
        }

        showDamage(_nDmg, bCri, _pDamage.effectType, tempTribeDamageType);

        if (_pDamage.bNormalAttack && _pDamage.damageType != DamageData.DamageType.ReflectDamage && _pDamage.attaker != null)
            SoundManager.instance.playUnitFxSound(_pDamage.attaker.get_UnitTable().hitSnd, 0.2f);
        int n = 0;
        bool tempHpGaugeBool = true;

        // In networked modes only the authoritative client lowers HP here. n = 1 keeps other
        // copies out of the death branch.
        if (Main.instance.mainState == MainState.RealRaid)
        {
            if (get_TeamType() == TeamType.Monster)
            {
                tempHpGaugeBool = false;
                n = 1;
            }
            else if (get_RaidAIType() == RaidAIType.HeroAI && RaidManager.instance.MyUnitIndex == RaidManager.instance.RoomMasterIdx)
            {
                tempHpGaugeBool = true;
            }
            else if (RaidManager.instance.MyUnitIndex != netUnitKey)
            {
                tempHpGaugeBool = false;
                n = 1;
            }
        }
        else if (Main.instance.mainState == MainState.ThreeUserBattle)
        {
            if (!ThreeBattleManager.instance.aiEnemy && get_TeamType() == TeamType.Hero)
            {
                tempHpGaugeBool = false;
                // PvP heroes take HP from the network. n is the current HP so that death follows
                // the synced value.
                n = (int)get_UnitData(StatType.Hp);
            }
            else
            {
                netDamage += _nDmg;
            }
        }

        if (tempHpGaugeBool)
        {
            n = set_MinHp(_nDmg);
            Update_HpGauge();
        }

        //last player then to add dmg
        if (_pDamage.attaker != null)
        {
            _pDamage.attaker.add_CheckData(n, _nDmg);
        }
        // Death
        if ( n <= 0)
        {
            // 죽으면서 실행되는 스킬
            (componentDic[ComponentType.SpSkillComponent] as SpSkillComponent).run_DeathSkill(_pDamage.attaker);
            set_AIState(AIState.DIE);
            if (get_TeamType() == TeamType.Monster &&
                unitOwnerType == UNIT_OWNER.Player)
            {                
                TapManager.instance.setUnitKill();

                if (_pDamage.attaker != null)
                {
                    EffectManager.instance.make_SkillCoolTimeOrb(get_Pos(), _pDamage.attaker.get_unitOwner());
                    m_LastAttacker = _pDamage.attaker;
                }
            }
            set_UnitDie();

            // The corpse flies away from the attacker. Without an attacker it moves 10 units
            // forward.
            if (!isTowerUnit && !isRaidBoss && unitOwnerType != UNIT_OWNER.SummonUnit && !check_Component(ComponentType.DieKnockBackComponent))
            {
                if (_pDamage.attaker == null)
                {
                    add_ComponentInGame(new DieComponent(this, get_Pos() + get_transform.forward * 10));
                }
                else
                {
                    add_ComponentInGame(new DieComponent(this, _pDamage.attaker.get_Pos()));
                } 
            }            
        }
        else
        {
            set_AIState(AIState.HIT);
        }
    }

    private int get_NormalDamage(StatType _type)
    {
        return (int)get_UnitData(_type);
    }

    public void set_StateImgEffect(StateTextType _stateType)
    {
        EffectManager.instance.set_StateImgEffect(get_DamageTextPos(), _stateType, get_TeamType());
    }

    public void set_ControlAtk(ComponentController _target)
    {
        show_TargetLineRenderer(_target, Color.red);
        if (_target != null)
        {
            EffectManager.instance.make_ExclamationMark(this);
        }
        (componentDic[ComponentType.AIComponent] as AIComponent).set_ControlTargetUnit(_target);
    }

    public ComponentController get_ControlTargetUnit
    {
        get
        {
            return (componentDic[ComponentType.AIComponent] as AIComponent).get_ControlTargetUnit;
        }
    }

    public void set_AIState(AIState aiState)
    {
        (componentDic[ComponentType.AIComponent] as AIComponent).set_AIState(aiState);
    }

    public void set_EndAni()
    {
        (componentDic[ComponentType.AniComponent] as AnimationComponent).set_EndAni();
    }

    public void set_ControllPos(bool _bControllPos)
    {
        (componentDic[ComponentType.AIComponent] as AIComponent).set_ControllPos(_bControllPos);
        if (_bControllPos == false)
        {
            if (((AIComponent)(componentDic[ComponentType.AIComponent])).get_AIState() == AIState.CONTROLPOS)
                ((AIComponent)(componentDic[ComponentType.AIComponent])).set_AIState(AIState.IDLE);
        }
    }

    public void set_ControllPosVec(Vector3 _vec)
    {
        (componentDic[ComponentType.AIComponent] as AIComponent).set_ControllPosVec(_vec);
    }

    public void set_AIState(AIState aiState, Vector3 _pos)
    {
        (componentDic[ComponentType.AIComponent] as AIComponent).set_AIState(aiState, _pos);
    }

    public void set_LookAtTarget(Vector3 pos)
    {
        (componentDic[ComponentType.AIComponent] as AIComponent).LookAtTarget(pos);
    }

    public AIState get_AIState()
    {
        return (componentDic[ComponentType.AIComponent] as AIComponent).get_AIState();
    }

    public AuraData get_MyAura()
    {
        return (componentDic[ComponentType.AuraComponent] as AuraComponent).get_MyAuraData();
    }

    public ComponentController get_ReplaceDmgCon()
    {
        if (!check_UnitLive())
            return null;

        if (componentDic != null && componentDic.ContainsKey(ComponentType.AuraComponent))
        {
            return (componentDic[ComponentType.AuraComponent] as AuraComponent).get_ReplaceDmgCon();
        }

        return null;
    }

    public void reset_AuraDataDic()
    {
        (componentDic[ComponentType.AuraComponent] as AuraComponent).reset_AuraDataDic();
    }

    public void set_AuraData(AuraData _auraData, ComponentController _owner)
    {
        (componentDic[ComponentType.AuraComponent] as AuraComponent).set_AuraData(_auraData, _owner);
    }

    public void set_InGameMyAuraData(int _skillID, SkillCommandType _auraType, float _value, int _range, float _time)
    {
        (componentDic[ComponentType.AuraComponent] as AuraComponent).set_InGameMyAuraData(_skillID, _auraType, _value, _range, _time);
    }

    public void set_AuraDataInBuffCon()
    {
        (componentDic[ComponentType.BuffControllerComponent] as BuffController).update_BuffConAuraDic((componentDic[ComponentType.AuraComponent] as AuraComponent).get_AuraBuffDataDic());
    }

    public bool tagetCheckOn()
    {
        if (componentDic.ContainsKey(ComponentType.InvisibleComponent))
        {
            return false;
        }

        return !check_BattleImpossible();
    }

    public bool check_UnitLive()
    {
        if(componentDic == null)
        {
            return false;
        }
        // Alive means HP above zero and an AI state outside spawn, tombstone and destroy.
        bool checkHp = get_UnitData(StatType.Hp) > 0 ? true : false;
        bool checkAi = check_AILive();
        return checkAi && checkHp;
    }

    bool check_AILive()
    {
        switch (get_AIState())
        {
            case AIState.None:
            case AIState.SPAWN:
            case AIState.TombStone:
            case AIState.DESTROY:
                return false;
            default:
                return true;
        }
    }

    public void set_HideHpGage(bool bHide)
    {
        m_evtHandle.hpHide(bHide);
    }

    public void set_TouchDamage(float _nDmg)
    {
        MonoBehaviour.Instantiate(EffectManager.instance.getEffect(TextData.HitEffectPath(false, EffectManager.Tap_fx)), m_DamageEffectTr.position + Random.insideUnitSphere * 5, Quaternion.identity);
        EffectManager.instance.showHitDamageEffect(get_DamageTextPos() + Random.insideUnitSphere * 5, false, (int)_nDmg, true, false, m_bRaidBossUnit, TribeDamageType.None);
        int x = set_MinHp((int)_nDmg);
        Update_HpGauge();

        if (x <= 0)
        {
            TapManager.instance.setUnitKill();
            set_UnitDie();
        }
    }
    
    public Vector3 get_DamageTextPos()
    {
        if (m_DamageTextTr == null)
        {
            return Vector3.zero;
        }

        if(m_bRaidBossUnit && get_UnitTable() != null && get_UnitTable().monGroupType == MonGroupType.ServerWorldBoss)
        {
            // For the server world boss the text position is rebuilt from unit position plus
            // scaled local offset.
            return get_Pos() + m_DamageTextTr.localPosition * m_DamageTextTr.lossyScale.x;
        }

        return m_DamageTextTr.position;
    }

    public void set_ElbaHpGauge(float _hpPer)
    {
        // HP gauge sync: the damage is the missing share of max HP. Example: MaxHp 1000 at 0.75
        // gives 250.
        int Dmg = (int)((((DataComponent)componentDic[ComponentType.DataComponent]).get_UnitData(StatType.MaxHp) * (1f - _hpPer)));
        (componentDic[ComponentType.DataComponent] as DataComponent).set_MinHp(Dmg);
        Update_HpGauge();
    }

    public void set_ElbaSkillGauge(float _skillPer)
    {
        // Adds a share of the max cooldown. Example: 20 s at 0.5 adds 10.
        float playerGetTime = get_SkillCoolTime(true) * _skillPer;
        add_SkillCoolTime(playerGetTime);
    }
    
    public int set_MinHp(int damage)
    {
        return (componentDic[ComponentType.DataComponent] as DataComponent).set_MinHp(damage);
    }

    public void set_AddHpPerSec()
    {
        int HpAdd = (int)get_UnitData(StatType.RegenHp);

        // Regeneration stops within 1 HP of max.
        if (HpAdd > 0 && get_UnitData(StatType.Hp) + 1f < get_UnitData(StatType.MaxHp))
        {
            set_Heal(HpAdd, false, !Main.instance.isLowModeOption);
        }            
    }

    public int set_AddHp(int add)
    {
        return (componentDic[ComponentType.DataComponent] as DataComponent).set_AddHp(add);
    }

    public void setAtkDamgae(int _nDmg)
    {
        (componentDic[ComponentType.DataComponent] as DataComponent).set_AddDamageMeter(_nDmg);
        //Burning
        if (check_Component(ComponentType.BloodShieldComponent))
        {
            (componentDic[ComponentType.BloodShieldComponent] as BloodShieldComponent).update_ShildDamage(_nDmg);
        }
    }

    public ObscuredInt damageMeter
    {
        get { return (componentDic[ComponentType.DataComponent] as DataComponent).damageMeter; }
    }
    
    public int TotalHeal
    {
        get { return (componentDic[ComponentType.DataComponent] as DataComponent).TotalHeal; }
    }

    void add_SkillCoolTime(UnitSkillData _pData)
    {
        if (check_SkillImmune(_pData.cmdType))
            return;

        set_Damage(_pData);
        float tempCoolTime = _pData.timeValue;
        // Add_CoolTime passes a negative time to the same gauge method.
        if (_pData.cmdType == SkillCommandType.Add_CoolTime)
        {
            tempCoolTime *= -1f;
        }
        add_SkillCoolTime(tempCoolTime);
    }

    public void add_SkillCoolTime(float _nTime)
    {
        if (check_Component(ComponentType.SkillComponent))
        {
            (componentDic[ComponentType.SkillComponent] as SkillComponent).add_skillCoolTime(_nTime);
        }
    }

    public void set_Stun(SkillCommandType _stunType)
    {
        // Stun bonus damage counts only true stuns and swamp attach, not airborne or frozen.
        m_bStunState = _stunType == SkillCommandType.Stun || _stunType == SkillCommandType.SwampMon_Attache;
        reset_Attack();
        reset_AttackDelay();
        Reset_Skill(true);
        set_AIState(AIState.IDLE);
    }

    public void set_Hp(int _hp)
    {
        (componentDic[ComponentType.DataComponent] as DataComponent).set_Hp(_hp);
    }

    public void set_Suicide()
    {
        if (unitOwnerType == UNIT_OWNER.Player)
        {
            List<GetItemData> tempDropList = get_DropItemList();

            for (int i = 0; i < tempDropList.Count; i++)
            {
                if (tempDropList[i].itemIconType == MoneyType.Gold)
                {
                    InGameItemManager.instance.get_Item(tempDropList[i]);
                    UIManager.instance.m_pGameUI.getItemEffect(tempDropList[i].itemIconType);
                }
                else
                {
                    for (int j = 0; j < tempDropList[i].itemCount; j++)
                    {
                        InGameItemManager.instance.make_InGameItem(DefineClass.gDropStartPos, DefineClass.gDropEndPos, get_Pos(), DefineClass.gDropTime, new GetItemData(tempDropList[i].itemIconType, tempDropList[i].itemID, 1, -1));
                    }
                }
            }
        }
         
        // DIE then TombStone in a row skips the death animation.
        set_AIState(AIState.DIE);
        set_AIState(AIState.TombStone);
    }

    public void remove_DeathSkill()
    {
        (componentDic[ComponentType.SkillComponent] as SkillComponent).remove_DeathSkill();
    }

    public void set_UnitDie()
    {
        if (unitOwnerType == UNIT_OWNER.Player)
        {
            SoundManager.instance.playUnitFxSound(get_UnitTable().dieSnd, isRaidBoss ? 1f : 0.5f);

            if (get_TeamType() == TeamType.Monster)
            {
                List<GetItemData> tempDropList = get_DropItemList();

                for (int i = 0; i < tempDropList.Count; i++)
                {
                    if (tempDropList[i].itemIconType == MoneyType.Gold)
                    {
                        InGameItemManager.instance.get_Item(tempDropList[i]);
                        UIManager.instance.m_pGameUI.getItemEffect(tempDropList[i].itemIconType);
                    }
                    else
                    {
                        for (int j = 0; j < tempDropList[i].itemCount; j++)
                        {
                            InGameItemManager.instance.make_InGameItem(DefineClass.gDropStartPos, DefineClass.gDropEndPos, get_Pos(), DefineClass.gDropTime, new GetItemData(tempDropList[i].itemIconType, tempDropList[i].itemID, 1, -1));
                        }
                    }
                }
            }

            if (Main.instance.mainState == MainState.ThreeUserBattle &&
                isTowerUnit == true)
            {
                EffectManager.instance.addUIOneShotEffect(string.Format(TextData.EtcEffectPathForm, get_UnitTable().tableID) , get_Pos());
            }
        }

        set_AIState(AIState.DIE);
    }

    public void set_UnitTombStone()
    {
        // A death skill keeps the unit on the field, so tombstone handling stops here.
        if (run_DeathSkill() == true)
        {
            set_NavEnabled(true);
            return;
        }

        // Summons and copies are hidden and end here. Only Player units report the death to the
        // battle.
        if (unitOwnerType != UNIT_OWNER.Player)
        {
            if (unitOwnerType == UNIT_OWNER.SummonUnit)
            {
                BattleManager.instance.setSummonUnitDie(get_TeamType());
            }

            m_pObj.SetActive(false);
            return;
        }
        
        if (! m_bRaidBossUnit && ! bNoHide)
        {
            m_pObj.SetActive(false);
        }

        if (get_UnitTable().monGroupType != MonGroupType.Breaker)
            BattleManager.instance.setUnitDie(get_TeamType(), m_bRevival);

        if (BattleManager.instance.battleState == BattleState.GuildBattle)
        {
            // Guild battle deaths are reported once per unit.
            if (!m_bGuildBattleDie)
            {
                m_bGuildBattleDie = true;
                guildBattleHeroTeamKillCount = BattleManager.instance.m_nGuildBattleKillCount;
                BattleManager.instance.setGuildBattleUnitDie(this);
            }
        }
    }

    public void revival_Unit(float _nHpPer)
    {
        m_pObj.SetActive(true);
        set_NavEnabled(true);
        // HP percentage is 0 to 100. Example: 100 restores full HP.
        set_AddHp((int)(get_UnitData(StatType.MaxHp) * _nHpPer * 0.01f));
        set_HideHpGage(false);
        Update_HpGauge();
        EffectManager.instance.make_SkCmdEffect(SkillCommandType.Revival, this);
        set_StateImgEffect(StateTextType.Revival);

        // Revival Special Skill Run
        if (componentDic.ContainsKey(ComponentType.SpSkillComponent))
        {
            (componentDic[ComponentType.SpSkillComponent] as SpSkillComponent).run_RevivalSpSkill();
        }

        //Revival Passive Skill Run
        run_PassiveBuffSkill();

        // An active skill animation is not interrupted by the revival state.
        if (get_AIState() != AIState.SKILL)
        {
            set_AIState(AIState.Revival);
        }
    }

    public void reset_MoveSpeed(float _MoveSpeed)
    {
        (componentDic[ComponentType.MoveComponent] as MoveComponent).reset_MoveSpeed(_MoveSpeed);
    }

    public void set_Move(Vector3 targetPos)
    {
        set_Move(targetPos, get_UnitData(StatType.MoveSpeed));
    }

    public void set_Move(Vector3 targetPos, float _nMoveSpeed)
    {
        (componentDic[ComponentType.MoveComponent] as MoveComponent).set_Move(targetPos, _nMoveSpeed);
    }

    public void set_MoveStop()
    {
        (componentDic[ComponentType.MoveComponent] as MoveComponent).stop_Move();
    }

    public void SetTargetPosJump(BattleRound _battleRound)
    {
        if (BattleManager.instance.battleState == BattleState.Move_CTBoss)
        {
            get_transform.position = CastleManager.instance.getHeroStartPos(_battleRound, roundStartPos);
        }
        else
        {
            get_transform.position = get_TargetPos();
        }

        set_EndAni();
        set_AIState(AIState.IDLE);
    }

    public void set_NavEnabled(bool use)
    {
        (componentDic[ComponentType.MoveComponent] as MoveComponent).set_NavEnabled(use);
    }

    public bool checkMoveArrived(bool isRoundMove)
    {
        if (check_Component(ComponentType.MoveComponent))
        {
            return (componentDic[ComponentType.MoveComponent] as MoveComponent).checkMoveArrived(isRoundMove);
        }
        return true;
    }

    public void reset_InGameUnitData(StatType _statType, float _buffData)
    {
        (componentDic[ComponentType.DataComponent] as DataComponent).reset_InGameUnitData(_statType, _buffData);
    }

    public int get_UniqueID()
    {
        // Post-increment, so the first ID is 0.
        return m_nUniqueID++;
    }

    public GameObject get_Obj()
    {
        return m_pObj;
    }

    public Transform get_transform
    {
        get { return m_transform; }
    }

    public Vector3 get_OriScale
    {
        get { return m_oriScale; }
    }

    public UnitEventHandler get_UnitEventHandler()
    {
        return m_evtHandle;
    }

    public UnitAttackData get_UnitAtkData()
    {
        return m_pUnitAtkData;
    }

    public Vector3 get_Pos()
    {
        if (m_pObj == null)
        {
            return Vector3.zero;
        }
        return m_transform.position;
    }
    public Vector3 get_BackPos()
    {
        return get_Pos() + m_transform.forward * (-(get_Radius() + 5f));
    }

    public void set_Pos(Vector3 _pos)
    {
        if (m_pObj != null)
        {
            m_transform.position = _pos;
        }
    }

    public Vector3 get_ViewPortPos()
    {
        if (m_TeamType == TeamType.Monster)
        {
            return m_transform.position + m_centerAddPos;
        }
        else
        {
            return m_transform.position;
        }
    }

    public Vector3 get_UnitCenterPos()
    {
        return get_Pos() + CenterAddPos;
    }

    public Transform get_UnitCenterTrans()
    {
        return m_centerTrans;
    }

    public ComponentBase get_Component(ComponentType _type)
    {
        if (!componentDic.ContainsKey(_type))
        {
            return null;
        }
        return componentDic[_type];
    }

    public CharacterController get_CharacterController()
    {
        return (componentDic[ComponentType.DataComponent] as DataComponent).get_CharacterCon();
    }

    public void set_CharacterController(CharacterController _con)
    {
        (componentDic[ComponentType.DataComponent] as DataComponent).set_CharacterCon(_con);
    }

    public float get_NavHeight()
    {
        if(check_Component(ComponentType.MoveComponent))
        {
            return (componentDic[ComponentType.MoveComponent] as MoveComponent).get_NavHeight();
        }

        return get_CharacterController().height;
    }

    public NavMeshAgent get_NavMeshAgent()
    {
        if (check_Component(ComponentType.MoveComponent))
        {
            return (componentDic[ComponentType.MoveComponent] as MoveComponent).get_NavMeshAgent();
        }
        return null;
    }

    public AttackData get_NormalAttackData()
    {
        return (componentDic[ComponentType.AttackComponent] as AttackComponent).get_NormalAttackData();
    }

    public void set_ChangeNormalAttackData(float _nTime, int _nSkillLv)
    {
        (componentDic[ComponentType.AttackComponent] as AttackComponent).change_AttackData(_nTime, _nSkillLv);
    }

    public AttackData get_RunSkillAttackData()
    {
        return (componentDic[ComponentType.SkillComponent] as SkillComponent).runSkillAttackData();
    }

    public float get_SkillCoolTime(bool bMax)
    {
        if (componentDic == null)
        {
            return 0f;
        }
        return componentDic[ComponentType.SkillComponent].get_SkillCoolTime(bMax);
    }

    public float get_SkillCoolTimeGaugeValue()
    {
        if(componentDic == null)
        {
            return 0f;
        }
        return componentDic[ComponentType.SkillComponent].get_SkillCoolGaugeValue();
    }

    public AttackData  get_SkillAttackData(int _nSkillID)
    {
        return (componentDic[ComponentType.SkillComponent] as SkillComponent).get_SkillAttackData(_nSkillID);
    }

    public ComponentController get_TargetUnit()
    {
        return componentDic[ComponentType.AIComponent].get_TargetUnit();
    }

    public TeamType get_TeamType()
    {
        return m_TeamType;
    }

    public UnitTableData get_UnitTable()
    {
        return (componentDic[ComponentType.DataComponent] as DataComponent).get_UnitTable();
    }

    public float get_OriData(StatType _type)
    {
        return componentDic[ComponentType.DataComponent].get_OriData(_type);
    }

    public float get_UnitData(StatType type)
    {
        if (componentDic == null)
        {
            return 0f;
        }
        return componentDic[ComponentType.DataComponent].get_UnitData(type);
    }

    public int get_UnitHpInt()
    {
        if (componentDic == null)
        {
            return 0;
        }
        return componentDic[ComponentType.DataComponent].get_UnitHpInt();
    }

    public SubDamageData get_SubDamageData()
    {
        return componentDic[ComponentType.DataComponent].get_SubDamageData();
    }

    public UnitData get_UnitData()
    {
        if (!check_Component(ComponentType.DataComponent))
            return null;

        return componentDic[ComponentType.DataComponent].get_UnitData();
    }

    public List<GetItemData> get_DropItemList()
    {
        return (componentDic[ComponentType.DataComponent] as DataComponent).get_DropItem();
    }

    public float get_Radius()
    {
        if (get_NavMeshAgent() == null)
        {
            return get_UnitData(StatType.UnitRadius);
        }
        return get_NavMeshAgent().radius * get_Obj().transform.localScale.x;
    }

    public void pauseUnit(bool bPause)
    {
        // Acts only on an actual state change, so repeated calls do not pause components twice.
        if (m_bUpdateOn != !bPause)
        {
            m_bUpdateOn = !bPause;
            var enumerator = componentDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                enumerator.Current.Value.pauseUnit(bPause);
            }            
        }
    }

    public void hideUnit(bool bHide)
    {
        if (bHide)
        {
            set_NavEnabled(false);
        }

        // Dead or destroyed units stay inactive.
        if(get_AIState() != AIState.TombStone && get_AIState() != AIState.DESTROY)
        {
            m_pObj.SetActive(!bHide);
        }        
    }

    public void Check_DataComponent()
    {
        componentDic[ComponentType.DataComponent].CheckDataValidation();
    }

    public bool check_AvailableMove()
    {
        if (!check_MoveCondi())
        {
            return false;
        }

        return componentDic[ComponentType.AIComponent].check_AvailableMove();
    }

    string m_sCurrentShader = TextData.ShaderBase;
    public void set_ChangeShader(string _shaderName, Color _tintColor)
    {
        if (m_sCurrentShader != _shaderName)
        {
            m_sCurrentShader = _shaderName;
            if (_shaderName == TextData.ShaderSkill)
            {
                UtilMain.ChangeMaterialShaderToonShader(m_pObj, _shaderName, _tintColor);
            }
            else
            {
                UtilMain.ChangeMaterialShader(m_pObj, _shaderName, _tintColor);
            }
        }
    }

    public void set_BaseShader()
    {
        if (m_sCurrentShader != TextData.ShaderBase && m_pObj != null)
        {
            UtilMain.ChangeMaterialShader(m_pObj, TextData.ShaderBase, Color.clear);
        }
        m_sCurrentShader = TextData.ShaderBase;
    }

    public void show_TargetLineRenderer(ComponentController _target, Color _color)
    {
        if (m_pTargetLineRender == null)
        {
            m_pTargetLineRender = EffectManager.instance.make_TargetLine(this);
        }
        m_pTargetLineRender.set_LineRender(TargetLineMode.Target, this, _target, _color);
    }

    public void show_SelectHero(TargetLineMode _mode)
    {
        if (m_pTargetLineRender == null)
        {
            m_pTargetLineRender = EffectManager.instance.make_TargetLine(this);
        }
        m_pTargetLineRender.set_LineRender(_mode, this);
    }

    public void show_MoveLineRenderer(Vector3 _Pos)
    {
        if (m_pTargetLineRender == null)
        {
            m_pTargetLineRender = EffectManager.instance.make_TargetLine(this);
        }
        m_pTargetLineRender.set_LineRender(TargetLineMode.Move, this, _Pos);
    }

    public void show_TouchMoveLineRenderer(Vector3 _Pos, ComponentController _target)
    {
        if (m_pTargetLineRender == null)
        {
            m_pTargetLineRender = EffectManager.instance.make_TargetLine(this);
        }
        m_pTargetLineRender.set_LineRender(TargetLineMode.MoveLine, this, _Pos, _target);
    }

    public void showRunParticle(bool bShow)
    {
        if (!Main.instance.isLowModeOption)
        {
            if (m_RunDust != null)
            {
                m_runDustParticle.enableEmission = bShow;
            }
            else
            {
                if (bShow)
                {
                    m_RunDust = EffectManager.instance.make_RunDust(this);
                    if ((bool)m_RunDust)
                    {
                        m_runDustParticle = m_RunDust.GetComponentInChildren<ParticleSystem>();
                    }
                }
            }
        }
    }

    public void add_CheckData(int _maxTargetHp, int _maxTargetDamage)
    {
        if (componentDic.ContainsKey(ComponentType.DataComponent))
        {
            (componentDic[ComponentType.DataComponent] as DataComponent).add_CheckData(_maxTargetHp, _maxTargetDamage);
        }
    }

    public void ReceiveRaidData(RaidPacketData data)
    {
        (componentDic[ComponentType.AIComponent] as AIComponent).ReceiveGameData(data);
        (componentDic[ComponentType.DataComponent] as DataComponent).ReceiveRaidData(data);
    }

    public void ReceiveRaidBossData(bool _bRoomMaster, int _raidTargetIndex, RaidBossPacket _data)
    {
        (componentDic[ComponentType.DataComponent] as DataComponent).ReceiveRaidBossData(_data);
        if (get_AniState() != AniState.ATTACK && get_AniState() != AniState.ATTACK2)
        {
            set_RaidBossTarget(UnitManager.instance.get_NetHero(TeamType.Hero, _raidTargetIndex));
        }

        // Clients other than the room master follow the boss's network position and state. The
        // room master simulates it.
        if(!_bRoomMaster)
        {
            float moveTime = 0.35f;

            _data.RotationCheck(m_pObj);
            m_pObj.transform.localEulerAngles = _data.localEulerAngles;            
            TransAni.position(m_pObj).set(_data.localPosition, moveTime);

            if (_data.skillIndex != 0 && get_AIState() != AIState.SKILL)
            {
                run_SkillRaidView(_data.skillIndex);             
                set_AIState(AIState.SKILL);
            }
            else if (_data.AiState != get_AIState())
            {
                // SKILL from the network is handled only through skillIndex.
                if(_data.AiState == AIState.SKILL)
                {
                    return;
                }

                if(get_AIState() == AIState.SKILL)
                {
                    Reset_Skill(false);
                }

                if(_data.AiState == AIState.ATTACK)
                {
                    set_NormalAttack();
                }
                else
                {
                    set_AIState(_data.AiState);
                }                
            }
        }        
    }

    public void run_SkillRaidView(int _skillIndex)
    {
        m_nRealRaidSkillIndex = _skillIndex;
        (componentDic[ComponentType.SkillComponent] as SkillComponent).run_Skill(realRaidSkillIndex);
    }

    public RaidAIType get_RaidAIType()
    {
        return (componentDic[ComponentType.AIComponent] as AIComponent).get_RaidAIType();
    }

    public float get_AniPlayCnt()
    {
        return (componentDic[ComponentType.AniComponent] as AnimationComponent).get_AniPlayCnt();
    }

    public Vector3 get_TargetPos()
    {
        return (componentDic[ComponentType.MoveComponent] as MoveComponent).targetPos;
    }

    public void ReceivePvpData(RaidPacketData data)
    {
        // Only IDs below 32 can be revived from PvP data, when the remote side shows the unit
        // alive.
        if (data.uniqueID < 32)
        {
            if (!check_UnitLive() && get_AIState() == AIState.TombStone && data.currentHp > 0 &&
                data.AiState != AIState.TombStone && data.AiState != AIState.Revival)
            {
                revival_Unit(100);
                return;
            }
        }
        (componentDic[ComponentType.AIComponent] as AIComponent).ReceiveGameData(data);
    }

    public void ReceivePvpHpData(PvpEnemyInfoPacket data)
    {
        (componentDic[ComponentType.DataComponent] as DataComponent).ReceivePvpHpData(data);
    }

    public void set_AttachCon(ComponentController _attachCon)
    {
        (componentDic[ComponentType.AIComponent] as AIComponent).set_AttachUnit(_attachCon);
        if (_attachCon != null)
        {
            set_AIState(AIState.Attach);
        }
    }

    public void add_ApChargeDmg(int _addDmg)
    {
        if (componentDic.ContainsKey(ComponentType.APChargeComponent))
        {
            componentDic[ComponentType.APChargeComponent].add_ApChargeDmg(_addDmg);
        }
    }

    public int get_ApChargeDmg()
    {
        if (componentDic.ContainsKey(ComponentType.APChargeComponent))
        {
            return (componentDic[ComponentType.APChargeComponent] as APChargeComponent).get_ApChargeDmg();
        }
        return 0;
    }

    public void reset_ApChargeDmg()
    {
        if (componentDic.ContainsKey(ComponentType.APChargeComponent))
        {
            (componentDic[ComponentType.APChargeComponent] as APChargeComponent).reset_ApChargeDmg();
        }
    }
}
