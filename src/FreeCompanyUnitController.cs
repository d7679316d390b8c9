/*
 * Wraps one unit on the free-company battle screen: a hero or the boss monster. init_Hero and
 * init_Monster set stats and start an asset load. The matching callback instantiates the prefab,
 * takes its Animation and sets up the unit, and only then sets bLoadCom; until that, the Update
 * and damage methods do nothing. A hero builds a FreeCompanyAttack and, in UpdateBattleHero,
 * starts an attack each time its attackFrame timer passes attackSpeed; every hit passes
 * attackDamage to FreeCompanyManager_2. The monster takes hits through set_Damage, reports its HP
 * to that manager and plays hit, knockdown and death animations. set_AniState decides which state
 * changes are allowed.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class FreeCompanyUnitController
{
    const float bossScale = 1.78f;

    /// <summary>
    /// Serves as a hero's attack interval, as the delay handed to FreeCompanyAttack and as the
    /// divisor for DPS.
    /// </summary>
    private static ObscuredFloat defaultAttackSpeed = 3f;

    private TeamType m_TeamType;
    private int m_nMonIndex;
    private int m_nFreeCompanyIndex;
    private ObscuredBool m_bDie;
    private UnitEventHandler m_EventHandler;
    private UnitTableData m_UnitTable;

    private FreeCompanyAttack m_Attack;

    private GameObject m_Obj;
    private UnitData m_UnitData;
    private Animation m_Ani;
    private AniState m_AniState;
    /// <summary>
    /// Reset on every accepted state change; it grows in UpdateAni.
    /// </summary>
    private float m_fAniPlayTime;
    private ObscuredInt m_nAttackDamage;
    private ObscuredInt m_nTapDamage;
    private ObscuredFloat m_fAttackSpeed;
    private ObscuredFloat m_fAttackFrame;
    private ObscuredInt m_nHp;
    private ObscuredInt m_nMaxHp;
    private int m_nListIndex;
    private string m_sAssetName;
    private bool m_bLoadCom;
    private Vector3 m_UnitPos;
    private float m_fDPS;

	public GameObject obj
    {
        get
        {
            return m_Obj;
        }
    }

    public UnitData unitData
    {
        get
        {
            return m_UnitData;
        }
    }

    public Animation ani
    {
        get
        {
            return m_Ani;
        }
    }

    public AniState aniState
    {
        get
        {
            return m_AniState;
        }
    }

    public float aniPlayTime
    {
        get
        {
            return m_fAniPlayTime;
        }
    }

    public int attackDamage
    {
        get
        {
            return m_nAttackDamage;
        }
        set
        {
            m_nAttackDamage = value;
        }
    }

    public int tapDamage
    {
        get
        {
            return m_nTapDamage;
        }
    }

    public float attackSpeed
    {
        get
        {
            return m_fAttackSpeed;
        }
    }

    public Vector2 unitPos
    {
        get
        {
            return m_UnitPos;
        }
    }

    public TeamType teamType
    {
        get
        {
            return m_TeamType;
        }
    }

    public UnitEventHandler eventHandler
    {
        get
        {
            return m_EventHandler;
        }
    }

    public int freeCompanyIndex
    {
        get
        {
            return m_nFreeCompanyIndex;
        }
    }

    public int monIndex
    {
        get
        {
            return m_nMonIndex;
        }
    }

    public float DPS
    {
        get
        {
            return m_fDPS;
        }
    }

    public float attackFrame
    {
        get
        {
            return m_fAttackFrame;
        }
        set
        {
            m_fAttackFrame = value;
        }
    }

    public int hp
    {
        get
        {
            return m_nHp;
        }
    }

    public int maxHp
    {
        get
        {
            return m_nMaxHp;
        }
    }

    public int listIndex
    {
        get
        {
            return m_nListIndex;
        }
    }

    public string assetName
    {
        get
        {
            return m_sAssetName;
        }
    }

    public bool bLoadCom
    {
        get
        {
            return m_bLoadCom;
        }
    }

    public FreeCompanyAttack attack
    {
        get
        {
            return m_Attack;
        }
    }

    private UnitTableData unitTable
    {
        get
        {
            return m_UnitTable;
        }
    }

    public void release_Hero()
    {
        // The object is destroyed and the asset released only while an asset name is set, so a
        // second call skips that block.
        if (!string.IsNullOrEmpty(assetName))
        {
            if (obj != null)
                GameObject.Destroy(obj);
            AssetManager.instance.ReleaseAsset(assetName);
            m_sAssetName = null;
        }

        m_UnitData = null;

        m_nListIndex = 0;
        m_Ani = null;
        m_bLoadCom = false;
    }

    public void release_Monster()
    {
        if (!string.IsNullOrEmpty(assetName))
        {
            if (obj != null)
                GameObject.Destroy(obj);
            AssetManager.instance.ReleaseAsset(assetName);
            m_sAssetName = null;
        }

        m_UnitData = null;

        m_nListIndex = 0;
        m_Ani = null;
        m_bLoadCom = false;
        m_bDie = false;
        m_nMonIndex = 0;
        m_nFreeCompanyIndex = 0;
        m_EventHandler = null;
    }

    public void init_Hero(UnitData _data, int _index)
    {
        if (_data == null)
            return;

        // Passing the UnitData already held is ignored, which avoids reloading the same hero.
        if(_data == m_UnitData)
            return;

        if(assetName != null)
        {
            if (obj != null)
                GameObject.Destroy(obj);
            AssetManager.instance.ReleaseAsset(assetName);
            m_sAssetName = null;
        }

        m_UnitData = _data;

        m_nListIndex = _index;

        m_fAttackSpeed = defaultAttackSpeed;


        // tapDamage keeps the unmultiplied STR. multipleNum is truncated before the
        // multiplication: STR 50 with multipleNum 2.7 gives 100. DPS is then 100 / 3 ≈ 33.3.
        // FreeCompanyAttack.init later divides attackDamage for multi-hit attacks, but DPS is
        // already set by then.
        m_nAttackDamage = unitData.STR;
        m_nTapDamage = m_nAttackDamage;

        m_nAttackDamage = m_nAttackDamage * (int)FreeCompanyManager_2.instance.multipleNum;

        m_fDPS =  m_nAttackDamage / (float)defaultAttackSpeed;

        m_TeamType = TeamType.Hero;

        m_bLoadCom = false;
        m_Ani = null;

        m_UnitPos = get_Pos(listIndex);

        // Kept at zero while loading; the load callback sets the staggered start.
        attackFrame = 0f;

        m_sAssetName = unitData.assetID.ToString();
        // Setup continues in unitLoadComDel once the asset has loaded.
        AssetManager.instance.LoadUnit(assetName, unitLoadComDel);
    }

    private void unitLoadComDel(string _name)
    {
        Object _asset = AssetManager.instance.getAssetPrefab(_name);

        if(_asset == null)
        {
            Debug_Jy.Log("Load Asset is Failed");
            return;
        }

        GameObject _hero = Object.Instantiate(_asset) as GameObject;
        _hero.transform.parent = UnitManager.instance.heroParent;
        // The hero is placed in the slot for its listIndex and turned toward the origin, where the
        // monster is placed.
        _hero.transform.position = get_Pos(listIndex);

        m_Obj = _hero;
        m_Ani = _hero.GetComponentInChildren<Animation>();

        _hero.transform.LookAt(Vector3.zero);

        // 대표 캐릭터 이펙트.
        if(listIndex == 0)
        {
			// Only slot 0 gets this effect. It is scaled by the inverse of the hero's x scale so
			// that it shows at its own size: a hero scaled 2 gives the effect 0.5.
			float scale = 1 / _hero.transform.localScale.x;

            GameObject effectobj = EffectManager.instance.addUIOneShotEffect("MainHeroEffect", _hero.transform, Vector3.zero);
			effectobj.transform.localScale = Vector3.one * scale;
        }

        ((Collider)_hero.GetComponent<CharacterController>()).enabled = false;
        
        // The attack is created only after the object exists, because its init reads
        // UnitAttackData from the object and the attack clip from ani.
        m_Attack = new FreeCompanyAttack(this, obj, defaultAttackSpeed, unitData.unitTableID);
        m_Attack.init();
		m_Attack.InitRound ();

        // This staggers the heroes' first attacks. Slot 2 starts at 1.2, so with an interval of 3
        // it first attacks after more than 1.8 s.
        attackFrame = 0.6f * listIndex;

        set_AniState(AniState.IDLE);

        m_bLoadCom = true;
    }

    private Vector3 get_Pos(int _index)
    {
        Vector3 _Pos = Vector3.zero;

        // Indexes 0 to 4 get fixed slots; any other index stays at the origin.
        switch(_index)
        {
            case 0:
                _Pos = new Vector3(0, 0, 38f);
                break;
            case 1:
                _Pos = new Vector3(32, 0, 29f);
                break;
            case 2:
                _Pos = new Vector3(-32, 0, 29f);
                break;
            case 3:
                _Pos = new Vector3(48, 0, 3f);
                break;
            case 4:
                _Pos = new Vector3(-48, 0, 3f);
                break;
        }

        return _Pos;
    }

    /// <summary> Free Com 이니셜라이즈. </summary>
    public void init_Monster(int _freeCompanyIndex, int _monIndex, int _currentHp, int _maxHp)
    {
        m_nFreeCompanyIndex = _freeCompanyIndex;
        m_nMonIndex = _monIndex;

        if (assetName != null)
        {
            if (obj != null)
                GameObject.Destroy(obj);
            AssetManager.instance.ReleaseAsset(assetName);
            m_sAssetName = null;
        }

        m_nHp = _currentHp;
        m_nMaxHp = _maxHp;

        m_TeamType = TeamType.Monster;
        m_Ani = null;
        m_bDie = false;

        m_bLoadCom = false;

        // The tens give the unit table id. The asset name rebuilds monIndex from its parts: 153
        // gives table 15 and the name "153".
        int unitIndex = (monIndex / 10);

        m_UnitTable = TableDataManager.instance.get_UnitTable(unitIndex);

        m_sAssetName = (unitIndex * 10 + monIndex % 10).ToString();

        AssetManager.instance.LoadUnit(assetName, monUnitLoadComDel);
    }

    private void monUnitLoadComDel(string _name)
    {
        Object _asset = AssetManager.instance.getAssetPrefab(_name);

        if (_asset == null)
        {
            Debug_Jy.Log("Load Asset is Failed");
            return;
        }

        GameObject _mon = Object.Instantiate(_asset) as GameObject;

        m_Obj = _mon;
        // m_Obj must be assigned first, because obj reads it. The prefab's own scale is multiplied
        // by bossScale.
        obj.transform.localScale = m_Obj.transform.localScale * bossScale;
        obj.transform.parent = UnitManager.instance.monsterParent;
        obj.transform.position = Vector3.zero;
        m_Ani = obj.GetComponentInChildren<Animation>();
        m_EventHandler = obj.GetComponentInChildren<UnitEventHandler>();
        // The state is forced to IDLE because set_AniState ignores every call while the state is
        // DIE, which would block a boss left dead from before.
        m_AniState = AniState.IDLE;

        set_AniState(AniState.IDLE);

        m_bLoadCom = true;
        m_bDie = false;

        ((Collider)obj.GetComponent<CharacterController>()).enabled = false;

        // A boss loaded with no HP is marked dead, so set_Damage ignores it, and its death clip is
        // moved 10 s in.
        if(m_nHp <= 0)
        {
            set_AniState(AniState.DIE);
            m_bDie = true;
            ani[get_AniName(AniState.DIE)].time = 10f;
        }

		// The creation effect appears only at full HP. Its scale is the inverse of the boss scale
		// on each axis, which cancels the enlargement.
		if (hp == maxHp) {
			var effectobj = EffectManager.instance.addUIOneShotEffect ("Boss_Creation", m_Obj.transform, Vector3.zero);
			effectobj.transform.localScale = new Vector3 (1 / m_Obj.transform.localScale.x, 1 / m_Obj.transform.localScale.y, 1 / m_Obj.transform.localScale.z);
		}
    }

    public void set_Attack()
    {
        FreeCompanyManager_2.instance.set_HeroDamage(attackDamage);
    }

    public Vector3 get_EffectPos()
    {
        // eventHandler의 위치와 카메라의 위치를 보고, 맞는 각도로 이펙트가 나타나게 한다

        if (eventHandler == null) return Vector3.zero;

        // The effect point lies 20 units from the damage transform, in the direction of the
        // camera.
        Vector3 looking_direction = CameraManager.instance.mainCamera.transform.position - eventHandler.damageEffTrans.position;
        Vector3 makingEffect_position = looking_direction.normalized * 20f;

        return makingEffect_position + eventHandler.damageEffTrans.position;
    }

    public int set_Damage(int _damage)
    {
        return set_Damage(_damage, false, false);
    }

    public int set_Damage(int _damage, bool _bCri, bool _bTouch)
    {
        // Before loading finishes or after death, a hit changes nothing and returns 0.
        if (m_bLoadCom == false) return 0;

        int _result = 0;

        if (m_bDie) return _result;

		if (_bCri) {
			FreeCompanyManager_2.instance.freeCompanyUI.m_LeftTimeText.transform.localScale = Vector3.one;
			PunchScale.Do (FreeCompanyManager_2.instance.freeCompanyUI.m_LeftTimeText.gameObject, Vector3.one, 0.5f, 0f);
		}



        // The return value is the HP before the hit when the hit kills, otherwise the full damage.
        // With hp 30 and damage 50, the call returns 30 and HP ends at 0.
        _result = m_nHp;
        m_nHp = m_nHp - _damage;

        Vector3 temEff_pos1 = get_EffectPos();
        Vector3 temEff_pos2 = get_EffectPos();
        
        // 여기 있으면 대형 히트체크.
        GameObject hitEffect = EffectManager.instance.set_FreeCompnayMonHItEffect(
            temEff_pos1,
            temEff_pos2,
            Quaternion.identity,
            _damage,
            _bCri);

        if(m_nHp <= 0)
        {
            m_bDie = true;
            m_nHp = 0;
        }
        else
        {
            _result = _damage;
        }

        // HP is reported on every hit, including the killing one.
        FreeCompanyManager_2.instance.reset_Hp(freeCompanyIndex, hp, maxHp);

        if (m_bDie)
        {
            set_AniState(AniState.DIE);
        }
        else
            set_AniState(_bCri ? AniState.KnockDown : AniState.HIT, _bTouch);

        return _result;
    }

    public void set_AniState(AniState _aniState)
    {
        set_AniState(_aniState, false);
    }

    public void set_AniState(AniState _aniState, bool _bCancel)
    {
        // DIE is final. KnockDown cannot be replaced by HIT, and HIT replaces HIT only when
        // _bCancel is true.
        if(m_AniState == AniState.DIE)
        {
            return;
        }

        if (m_AniState == AniState.KnockDown && _aniState == AniState.HIT)
            return;

        // 캔슬 불가. 사망 > HIT > DIE
        if (!_bCancel && m_AniState == AniState.HIT && _aniState == AniState.HIT)
            return;

        m_fAniPlayTime = 0f;

        m_AniState = _aniState;

        if (ani == null)
        {
            Debug_Jy.LogError("애니 없음");
        }

        // Once is set before Play; IDLE and WIN switch to Loop afterwards.
        ani.wrapMode = WrapMode.Once;

        ani.Stop();

        ani.Play(get_AniName(aniState));

        switch (aniState)
        {
            case AniState.IDLE:
                ani.wrapMode = WrapMode.Loop;
                break;
            case AniState.HIT:
                break;
            case AniState.ATTACK:
                break;
            case AniState.DIE:
				var _effect = EffectManager.instance.addUIOneShotEffect ("Boss_Die", m_Obj.transform, Vector3.zero);
				// The death effect is also scaled to cancel the unit's scale.
				_effect.transform.localScale = new Vector3 (1 / m_Obj.transform.localScale.x, 1 / m_Obj.transform.localScale.y, 1 / m_Obj.transform.localScale.z);
                break;
            case AniState.KnockDown:
                if (unitTable != null) SoundManager.instance.playUnitFxSound(unitTable.dieSnd, 0.5f);
                break;
			case AniState.WIN:
				ani.wrapMode = WrapMode.Loop;
				break;
        }
    }

    public string get_AniName(AniState _state)
    {
        // The state's integer value indexes TextData.Unit_AniName, so that table must follow the
        // order of AniState.
        return TextData.Unit_AniName[(int)_state];
    }

    public void UpdateAni()
    {
        m_fAniPlayTime += Time.deltaTime;

        switch (aniState)
        {
            case AniState.IDLE:
			case AniState.WIN:
                break;
            case AniState.ATTACK:
                if(!ani.isPlaying)
                    set_AniState(AniState.IDLE);
                break;
            case AniState.DIE:
                if(!ani.isPlaying)
                {
					// While the state stays DIE, this call repeats on every update after the death
					// clip has stopped.
					FreeCompanyManager_2.instance.set_BossDie ();
                }
                break;
            case AniState.HIT:
            case AniState.KnockDown:
                if (!ani.isPlaying)
                    set_AniState(AniState.IDLE);
                break;
        }
    }

    public void UpdateBattleMon()
    {
        if (m_bLoadCom == false)
            return;

        UpdateAni();
    }

    public void UpdateBattleHero()
    {
        if (m_bLoadCom == false)
            return;

        //update Ani && Attack!
        UpdateAni();

        // Attack timing runs before the interval timer, so a new cycle starts on the update after
        // the interval passes.
        m_Attack.Update();

        attackFrame += Time.deltaTime;

        // The interval is strictly exceeded before a new cycle starts. reset_Attack clears the
        // counters, the attack clip starts, and set_Attack(true) lets the hits send damage.
        if(attackSpeed < attackFrame)
        {
            attackFrame = 0;
            m_Attack.reset_Attack();
            // 이벤트가 아직없음.
            set_AniState(AniState.ATTACK);
            m_Attack.set_Attack(true);
        }
    }
}
