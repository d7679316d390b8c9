/*
 * Runs a standalone preview of one skill. It loads a map and unit assets, spawns the skill's hero
 * (plus an optional second hero and some enemies), and lets the player replay the skill on demand.
 * BringIn calls initUnitSkillView, which fills the info panel and queues the loads. Update then
 * drives m_sta from LoadRes to Init once the map and pool are ready, and from Play through Play2
 * to EndWait as the units' AI states change. TouchPlayBtn starts each run after initUnitPos stages
 * the units, and leaving goes through releaseView, which empties the shared managers this view
 * filled.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_UnitSkillView : UIBase {

    /// <summary>
    /// The state is only changed through setViewState, which does each state's entry work before
    /// storing it; Update reads it every frame.
    /// </summary>
    enum SkillViewSta : int
    {
        LoadRes,    //리소스 로딩
        Init,       //유닛 초기화, 액션진행 중
        Play,       //실행
        Play2,      //동료 스킬 진행
        EndWait,    //연출 종료 대기
        Release,    //나가기
    };

    SkillViewSta m_sta   = SkillViewSta.LoadRes;

    /// <summary>
    /// m_nUnitTableID is m_nSkillID with its low four bits dropped, so each unit's skills share one
    /// block of sixteen IDs.
    /// </summary>
    int         m_nSkillID      ;
    int         m_nUnitTableID  ;
    int         m_nUnitAssetID  ;
    SkillTableData m_pSkillTable = null;

	public tk2dSpriteFromTexture m_SkillIcon;

	public TextMesh m_skName;
	public TextLabel m_skInfo;
	public tk2dSlicedSprite m_skInfoBack;

	public tk2dUIItem m_btnPlay;
	public tk2dUIItem m_btnBack;

	public tk2dUIScrollableArea m_ScrollArea;

	string m_sIconAssetName;

    /// <summary>
    /// m_nRunSkillID is the skill actually cast in the preview; for some main types it differs from
    /// m_nSkillID (see initUnitSkillView).
    /// </summary>
    SkillViewData m_pSkillViewData;
    int m_nRunSkillID;

    /// <summary>
    /// m_pUnitCon is the main hero; m_pPlay2CheckCon is the unit whose return to IDLE ends the
    /// Play2 phase.
    /// </summary>
    ComponentController m_pUnitCon;
    ComponentController m_pPlay2CheckCon;

    /// <summary>
    /// Seconds left in EndWait before the play button comes back; set to 2 on entering EndWait.
    /// </summary>
    float m_nEndWaitTime;

    /// <summary>
    /// The hero sits at negative z and the enemies at positive z. initUnitPos offsets only the
    /// transforms, so these base values are reused each run; UnitMake is the one place that shifts
    /// enemyPos in place.
    /// </summary>
    Vector3 heroPos     = new Vector3(0, 0, -25);
    Vector3 heroSubPos  = new Vector3(15, 0, -30);
    Vector3[] enemyPos  = new Vector3[] { new Vector3(0, 0, 10), new Vector3(10, 0, 15), new Vector3(-10, 0, 15) };

    /// <summary>
    /// The table ID and asset ID used for every extra unit: the second hero and all enemies.
    /// </summary>
    int         m_nOtherUnitID = 129;
	int monAssetID = 1290;

    /// <summary>
    /// Clears the icon sprite when the view object is destroyed; the icon asset itself is released
    /// by name in releaseView.
    /// </summary>
    void OnDestroy()
    {
        if (m_SkillIcon != null)
        {
            m_SkillIcon.Clear();
            m_SkillIcon = null;
        }
    }

	// Use this for initialization
    public override void BringIn()
    {
        base.BringIn();

        // Handlers are attached only on the first BringIn, so bringing the view in again does not
        // add the same handler a second time.
        if (!m_bInit)
        {
            m_btnPlay.OnClick += TouchPlayBtn;
            m_btnBack.OnClick += TouchBackBtn;

            m_bInit = true;
        }

        // The loading indicator stays up until setViewState(Init) hides it, after the map and unit
        // assets have loaded.
        UIManager.instance.hide_TopUI(true);
        UIManager.instance.hide_BotBtn(true);

        UIManager.instance.showLoading(true);

        // The skill comes from GameData.SelectedSkillIDX, and the info text always uses level 1.
        initUnitSkillView(GameData.SelectedSkillIDX, 1);
    }

    public override void backPopUp()
    {
        base.backPopUp();

        releaseView();
    }

    /// <summary>
    /// Undoes what the preview set up in the shared camera, unit, map, pool, effect, sound and
    /// skill managers, releases the icon asset, destroys this view and brings the regular UI back.
    /// </summary>
    void releaseView()
    {
        CameraManager.instance.LookAtFinish();
        CameraManager.instance.cancleFocusing();
        CameraManager.instance.endBattle();
        UnitManager.instance.release_Unit();
        CastleManager.instance.releaseMap();
        UnitPoolManager.instance.releasePool();
        AssetManager.instance.releaseAllFxSound();
        EffectManager.instance.release_InGameEffect();
		SkillManager.instance.remove_SkillList();

		AssetManager.instance.ReleaseAsset(m_sIconAssetName);

		Destroy(this.gameObject);
		
        UIManager.instance.BringIn_UI();
    }

    void initUnitSkillView(int nSkillID, int nSkillLv)
    {
        m_nSkillID = nSkillID;
        m_pSkillTable = TableDataManager.instance.get_SkillTableData(nSkillID);

        if (m_pSkillTable != null)
        {
            m_pSkillViewData = m_pSkillTable.getSkillViewData();
        }

        // Without view data the preview cannot run, so the else branch destroys the view at once
        // and restores the UI instead of entering the state machine.
        if (m_pSkillViewData != null)
        {
            m_sta = SkillViewSta.LoadRes;

            // Example: skill ID 100 gives unit table 100 >> 4 = 6.
            m_nUnitTableID = m_nSkillID >> 4;

            set_UI(nSkillLv);

            CastleManager.instance.LoadMap(501);
            UnitPoolManager.instance.init_UnitAsset();

            // The selected unit's asset is reused when it is the same unit; otherwise the asset ID
            // is the table ID times ten, e.g. table 6 gives asset 60.
            if (GameData.SelectedUnit != null && GameData.SelectedUnit.unitTableID == m_nUnitTableID)
            {
                m_nUnitAssetID = GameData.SelectedUnit.assetID;
            }
            else
            {
                m_nUnitAssetID = m_nUnitTableID * 10;
            }

            // Both assets are pooled before loadUnitAsset, and Update waits on loadComplete before
            // any unit is spawned from them.
            UnitPoolManager.instance.makePool(m_nUnitAssetID);
            UnitPoolManager.instance.makePool(monAssetID);
            UnitPoolManager.instance.loadUnitAsset();

            EffectManager.instance.load_InGameEffect();

            m_nRunSkillID = m_nSkillID;

            // For these main types the cast skill is the unit's slot 1 skill rather than the
            // viewed one: table 6 gives (6 << 4) + 1 = 97.
            if (m_pSkillTable.mainType == SkillMainType.AddType ||
                m_pSkillTable.mainType == SkillMainType.Main_Together ||
                m_pSkillTable.mainType == SkillMainType.Main_SkillUp)
            {
                m_nRunSkillID = (m_nUnitTableID << 4) + 1;
            }

            // Sub_Add takes the slot from mainRefValue instead: table 6 with mainRefValue 3 runs
            // (6 << 4) + 3 = 99.
            if (m_pSkillTable.mainType == SkillMainType.Sub_Add)
            {
                m_nRunSkillID = (m_nUnitTableID << 4) + m_pSkillTable.mainRefValue;
                Debug.LogError("Sub_Add RunSkillID:" + m_nRunSkillID);
            }
        }
        else
        {
            UIManager.instance.showLoading(false);
            DestroyImmediate(this.gameObject);

            UIManager.instance.BringIn_UI();
        }
    }

	void set_UI(int nSkillLv)
	{
		// The icon loads asynchronously; the returned name is kept so releaseView can release it,
		// and skillTextureCompDel builds the sprite once the load finishes.
		m_sIconAssetName = AssetManager.instance.LoadSkillTex(m_pSkillTable.idx, 
		                                                      new assetLoadCompleteDel(skillTextureCompDel));
		
		m_skName.text = string.Format(TextData.StatInfoText[2], m_pSkillTable.skillName, nSkillLv);

		if(GameData.SelectedUnit == null) 
		{
			// With no selected unit, the slot index is read from the skill's own unit table.
			UnitTableData pUnitTable = TableDataManager.instance.get_UnitTable(m_nSkillID >> 4);
			m_skInfo.text = m_pSkillTable.get_InfoText(nSkillLv, pUnitTable.getSkSlotIdx(m_nSkillID), nSkillLv);
		}
		else
		{
            m_skInfo.text = m_pSkillTable.get_InfoText(nSkillLv, GameData.SelectedUnit.unitTableData.getSkSlotIdx(m_nSkillID), nSkillLv);
        }

        // The scroll length is the rendered height of the info text plus fixed margins, so the
        // text must be assigned before its bounds are read.
        m_ScrollArea.ContentLength = 55 + m_skInfo.renderer.bounds.size.y + 5;
    }

	/// <summary>
	/// Does nothing once OnDestroy has set m_SkillIcon to null, so a load that finishes after the
	/// view is gone leaves the icon alone.
	/// </summary>
	void skillTextureCompDel(string _name)
	{
		if (m_SkillIcon != null)
		{
			m_SkillIcon.Clear();
			m_SkillIcon.Create(tk2dSpriteCollectionSize.ForTk2dCamera(),
			                   AssetManager.instance.getAssetTexture(_name), 
			                   tk2dBaseSprite.Anchor.MiddleCenter, 
			                   this.transform);
			
			m_SkillIcon.transform.localScale = new Vector3(1.35f, 1.35f, 0);
		}
	}

    void setViewState(SkillViewSta _nextSta)
    {
        switch (_nextSta)
        {
            // Init sets up the camera from the map, spawns and stages the units, and hides
            // loading; TouchPlayBtn accepts presses from this state for the first run.
            case SkillViewSta.Init:

                CameraManager.instance.initBattle(CastleManager.instance.MapCameraTrans(GameData.MapCameraTransNo));            
                UnitMake();

                UIManager.instance.loadingCancle();
                UIManager.instance.showLoading(false);
            break;

            case SkillViewSta.Play:

                // Units are restaged at the start of every run; TouchPlayBtn casts the skill right
                // after this.
                initUnitPos();
            break;

            case SkillViewSta.Play2:

                // With view type 1 the hero follows up with a normal attack and is the unit
                // watched. With type 2 every enemy attacks the hero, except that under Traite the
                // first enemy attacks the second, and the last enemy in the list is the one
                // watched.
                if (m_pSkillViewData.type == 1)
                {
                    m_pUnitCon.set_NormalAttack();
                    m_pPlay2CheckCon = m_pUnitCon;
                }
                else if (m_pSkillViewData.type == 2)
                {
                    for (int i = 0; i < UnitManager.instance.monUnitList.Count; i++)
                    {
                        if (m_pSkillTable.cmdType == SkillCommandType.Traite && i == 0)
                        {
                            UnitManager.instance.monUnitList[i].set_Target(UnitManager.instance.monUnitList[1]);
                        }
                        else
                        {
                            UnitManager.instance.monUnitList[i].set_Target(m_pUnitCon);
                        }
                        
                        UnitManager.instance.monUnitList[i].set_NormalAttack();
                        m_pPlay2CheckCon = UnitManager.instance.monUnitList[i];
                    }
                }
            break;

            case SkillViewSta.EndWait:

                m_nEndWaitTime = 2;

            break;
        }
        
        m_sta = _nextSta;
    }

    // Update is called once per frame
    void Update()
    {
        switch (m_sta)
        {
            case SkillViewSta.LoadRes:

		        // Polls every frame until both the map info and the pooled unit assets are ready.
		        if(CastleManager.instance.isMapInfo() && UnitPoolManager.instance.loadComplete)
                {
                    setViewState(SkillViewSta.Init);                    
                }

            break;

            case SkillViewSta.Play:

                UpdateBattle();

                // Play ends when the hero leaves the SKILL AI state; view type 0 has no follow-up
                // phase and goes straight to EndWait.
                if (m_pUnitCon.get_AIState() != AIState.SKILL)
                {
                    setViewState(m_pSkillViewData.type == 0 ? SkillViewSta.EndWait : SkillViewSta.Play2);   
                }

            break;

            case SkillViewSta.Play2:

                UpdateBattle();

                if (m_pPlay2CheckCon.get_AIState() == AIState.IDLE)
                {
                    setViewState(SkillViewSta.EndWait);   
                }

            break;

            case SkillViewSta.EndWait:

                UpdateBattle();
                
                // The units keep being updated while the timer runs, and once it reaches zero the
                // view stays in EndWait until Play or Back is pressed.
                m_nEndWaitTime -= Time.deltaTime;
                
                if (m_nEndWaitTime <= 0)
                {
                    m_btnPlay.gameObject.SetActive(true);
                }

            break;

            case SkillViewSta.Release:

                UIManager.instance.release_UI();

			    // If a tutorial is running, it is ended, and its story check runs with its key
			    // when that key is not empty.
			    if (TutoManager.instance.IsPlay)
			    {
				    TutoManager.instance.TutoEnd();

                    if (!string.IsNullOrEmpty(TutoManager.instance.TutoKey))
                    {
                        TutoManager.instance.TutoStoryStartCheck(TutoManager.instance.TutoKey);
                    }
			    }

            break;
        }
    }

    void UpdateBattle()
    {
        UnitManager.instance.Update_Hero();
        UnitManager.instance.Update_Monster();
    }

    void TouchPlayBtn()
    {
        // Presses count only in Init (first run) or EndWait (replay); presses during Play or Play2
        // are ignored. A replay first resets every unit through initComponent, then Play restages
        // them before the skill is cast by its run ID.
        if (m_sta == SkillViewSta.Init || m_sta == SkillViewSta.EndWait)
        {
            m_btnPlay.gameObject.SetActive(false);

            if (m_sta == SkillViewSta.EndWait)
            {
                initComponent();
            }

            setViewState(SkillViewSta.Play);

            m_pUnitCon.run_UIBattleSkill(m_nRunSkillID);
        }
    }

    void TouchBackBtn()
    {
        setViewState(SkillViewSta.Release);
    }

    // The device's back key leaves as Back does, through the Release state, not under the Update
    // that still runs on the preview's units.
    public override bool Check_BackKeyEvent()
    {
        TouchBackBtn();
        return false;
    }
    
    /// <summary>
    /// Takes a pooled object for the asset and raises its skinning quality to four bones unless low
    /// mode is on. It then wraps the object in a new controller built with _unitPos and _targetPos,
    /// starting in IDLE.
    /// </summary>
    ComponentController  makeUnit(int _nAssetID, TeamType _team, UnitData _pUnitData, 
                                  Vector3 _unitPos, Vector3 _targetPos)
    {
        GameObject pUnit = UnitPoolManager.instance.getUnit(_nAssetID);

        if (!Main.instance.isLowModeOption)
        {
            
            var pMesh = pUnit.GetComponentInChildren<SkinnedMeshRenderer>();

            if (pMesh != null)
            {
                pMesh.quality = SkinQuality.Bone4;
            }
        }

        ComponentController pUnitCon = new ComponentController();

        pUnitCon.makeUIUnit(true,
                            pUnit, 
                            _team, 
                            _pUnitData, 
                            _unitPos, 
                            _targetPos);

        pUnitCon.set_AIState(AIState.IDLE);

        return pUnitCon;
    }

    void UnitMake()
    {
        // The unit manager is reset before the hero and enemy lists are filled.
        UnitManager.instance.init_UnitManager();

        int nSkillLv = 1;
        UnitTableData pUnitTable = TableDataManager.instance.get_UnitTable(m_nUnitTableID);

        // The hero's skill level is one above the open level of the slot that holds the skill:
        // with SKILL_OPEN_LV[i] = 4 it gets level 5. If no slot matches, it stays at 1.
        for (int i = 0; i < pUnitTable.aSkill.Length; i++)
        {
            if (m_nSkillID == pUnitTable.aSkill[i])
            { 
                nSkillLv = DefineClass.SKILL_OPEN_LV[i] + 1;
                break;
            }
        }

        m_pUnitCon = makeUnit(m_nUnitAssetID, 
                              TeamType.Hero, 
                              new UnitData(m_nUnitTableID, 5, nSkillLv, 0, 1), 
                              heroPos, 
                              enemyPos[0]);

        UnitManager.instance.heroUnitList.Add(m_pUnitCon);

        // The second hero is created only when the view data asks for more than one; Revival,
        // Summon and Clean staging act on it.
        if (m_pSkillViewData.heroCnt > 1)
        {
			UnitManager.instance.heroUnitList.Add(makeUnit(monAssetID,
			                                               TeamType.Hero, 
			                                               new UnitData(m_nOtherUnitID, 
			                                                            1, 
			                                                            1, 
			                                                            0, 
			                                                            1),
			                                               heroSubPos, 
			                                               enemyPos[0]));
        }

        // enemyPos holds three positions, so an enemyCnt above 3 would index past it.
        for (int i = 0; i < m_pSkillViewData.enemyCnt; i++)
        {
			// For this one skill ID each enemy position is pushed 10 further along z in place, so
			// every later run of initUnitPos uses the shifted values too.
			if (m_nSkillID == 1169)
			{
				enemyPos[i] = enemyPos[i] + new Vector3(0, 0, 10);
			}

            UnitManager.instance.monUnitList.Add(makeUnit(monAssetID,
                                                          TeamType.Monster,
                                                          new UnitData(m_nOtherUnitID,
                                                                        1,
                                                                        1,
                                                                        0,
                                                                        1),																		
                                                          enemyPos[i], 
                                                          heroPos));
        }

        initUnitPos();
    }

    /// <summary>
    /// Calls init_UIBattleUnit on every hero and enemy so a replay starts from the same condition
    /// as the first run.
    /// </summary>
    void initComponent()
    {
        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
        {        
            UnitManager.instance.heroUnitList[i].init_UIBattleUnit();
        }

        for (int i = 0; i < UnitManager.instance.monUnitList.Count; i++)
        {        
            UnitManager.instance.monUnitList[i].init_UIBattleUnit();
        }
    }

    /// <summary>
    /// Lowers each hero's HP by 30% of max HP, truncated: max 1000 and current 800 give damage 300
    /// and set_MinHp(500). Heal-type staging uses this so the healing can be seen.
    /// </summary>
    void setUnitHpLow()
    {
        int nDmg = 0;
        float nHp = 0;

        for (int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
        {
            nHp = UnitManager.instance.heroUnitList[i].get_UnitData(StatType.Hp);
            nDmg = (int)(UnitManager.instance.heroUnitList[i].get_UnitData(StatType.MaxHp) * 0.3f);

            UnitManager.instance.heroUnitList[i].set_MinHp((int)(nHp - nDmg));
            UnitManager.instance.heroUnitList[i].Update_HpGauge();
        }
    }

    void initUnitPos()
    {
        // The battle state stays UIBattleInit while the units are placed and prepared, and it
        // becomes UIBattle only after the pre-conditions are applied.
        BattleManager.instance.set_BattleState(BattleState.UIBattleInit);
        SkillTableData pTable = TableDataManager.instance.get_SkillTableData(m_nRunSkillID);

        m_pUnitCon.get_transform.position = heroPos;

        for (int i = 0; i < m_pSkillViewData.enemyCnt; i++)
        {
            UnitManager.instance.monUnitList[i].get_transform.position = enemyPos[i];
            UnitManager.instance.monUnitList[i].set_Target(m_pUnitCon);
        }

        // Except for FirstSkill, if the hero is out of range of the first enemy, each side moves
        // 40% of the gap toward the other. From z -25 and 10 (distance 35) with range 10, the gap
        // is 25, each side moves 10, and the distance becomes 15.
        if (pTable.mainType != SkillMainType.FirstSkill)
        {
            float fDist         = Mathf.Abs(Vector3.Distance(m_pUnitCon.get_Pos(), UnitManager.instance.monUnitList[0].get_Pos()));
            float fUntRange     = m_pUnitCon.get_UnitData(StatType.Range);

            if (fDist  > fUntRange)
            {
                Vector3 v3Move      = new Vector3(0, 0, (fDist - fUntRange) * 0.4f);

                m_pUnitCon.get_transform.position = heroPos + v3Move;

                for (int i = 0; i < m_pSkillViewData.enemyCnt; i++)
                {
                    UnitManager.instance.monUnitList[i].get_transform.position = enemyPos[i] - v3Move;                    
                }
            }            
        }

        ComponentController pTarget = UnitManager.instance.monUnitList[0];
        SkillComponent pComp        = (SkillComponent)m_pUnitCon.get_Component(ComponentType.SkillComponent);

        // If the hero has sub-together skills tied to the slot being run, their pre-conditions are
        // applied too. nCurIdx is that slot: run ID 97 on table 6 gives 97 - 96 = 1.
        if (pComp.subTogetherIdx.Count > 0)
        {
            int nCurIdx = m_nRunSkillID - (m_pUnitCon.get_UnitTable().tableID << 4);

            foreach (KeyValuePair<int, int> item in pComp.subTogetherIdx)
            {
                if (nCurIdx == item.Value)
                {
                    SkillTableData pSubTal = TableDataManager.instance.get_SkillTableData(item.Key);
                    add_SkillCmdTypeAction(pTarget, pSubTal.cmdType, pSubTal.skillDamage);        
                }
            }
        }

        add_SkillCmdTypeAction(pTarget, pTable.cmdType, pTable.skillDamage);
        BattleManager.instance.set_BattleState(BattleState.UIBattle);

        m_pUnitCon.set_Target(pTarget);
        m_pUnitCon.set_LookAtTarget(pTarget.get_Pos());

        // Round-start buffs are sent through the skill manager's round-start path, using the
        // hero's own level for that skill.
        if (pTable.mainType == SkillMainType.RoundStartBuff)
        {
            List<UnitSkillData> RoundStartBuff = new List<UnitSkillData>();
            RoundStartBuff.Add(new UnitSkillData(pTable.idx, m_pUnitCon.get_UnitData().getSkillLv(pTable.idx)));

            UnitSkillCmdData pCmdData = new UnitSkillCmdData(m_pUnitCon,
                                                             RoundStartBuff,
                                                             m_pUnitCon.get_NormalAttackData(),
                                                             false, false, 0);
            pCmdData.m_bHeroSkill = m_pUnitCon.get_TeamType() == TeamType.Hero;

            SkillManager.instance.runRoundStartBuffSkill(pCmdData);
        }
    }

    /// <summary>
    /// Puts the stage into a condition the given command type can visibly act on; other command
    /// types leave it unchanged.
    /// </summary>
    void add_SkillCmdTypeAction(ComponentController pTarget, SkillCommandType _type, int _skillDamage)
    {
        switch (_type)
        {
        case SkillCommandType.Unbeatable_Shild:
        case SkillCommandType.AntiMagic_Shild:
        case SkillCommandType.Heal:                       
        case SkillCommandType.Dot_Heal:
        case SkillCommandType.TargetHpPerHeal:
        case SkillCommandType.Buff_Atk_Unbeatable_Shild:
        case SkillCommandType.ChainHeal:
        
            setUnitHpLow();

        break;

        // Revival and Summon need a second hero: it is set to full HP and put in the TombStone AI
        // state.
        case SkillCommandType.Revival:
        case SkillCommandType.Summon:
        
            if (UnitManager.instance.heroUnitList.Count > 1)
            {
                UnitManager.instance.heroUnitList[1].set_MinHp((int)UnitManager.instance.heroUnitList[1].get_UnitData(StatType.MaxHp));                                
                UnitManager.instance.heroUnitList[1].set_AIState(AIState.TombStone);                

                pTarget = UnitManager.instance.heroUnitList[1];
            }
            
            break;

        case SkillCommandType.Clean:
        case SkillCommandType.Totem_Clean:
            
            // Clean lowers hero HP only when the skill also deals damage, and it gives the second
            // hero a 10 second Fear from pTarget.
            if (_skillDamage > 0)
            {
                setUnitHpLow();
            }

            if (UnitManager.instance.heroUnitList.Count > 1)
            {
                UnitManager.instance.heroUnitList[1].addMez(MezType.Fear, 10f, pTarget);
            }

            break;

        case SkillCommandType.Dispel:
        
            // Each enemy gets a 5 second Buff_AdUp buff with a per-enemy first argument of i + 1,
            // e.g. 1, 2, 3.
            for (int i = 0; i < UnitManager.instance.monUnitList.Count; i++)
            {             
                UnitManager.instance.monUnitList[i].add_Buff((i + 1),
                                                             BuffSkillType.Buff_AdUp, 
                                                             BuffType.Buff, 
                                                             BuffStatType.Per, 
                                                             10, 
                                                             5f);
            }

            break;

        case SkillCommandType.Frozen_Removeshield:
        case SkillCommandType.RemoveShield:
        
            // Each enemy gets a 5 second AntiMagicComponent.
            for (int i = 0; i < UnitManager.instance.monUnitList.Count; i++)
            {                
                UnitManager.instance.monUnitList[i].add_ComponentInGame(new AntiMagicComponent(UnitManager.instance.monUnitList[i], 5f, false));
            }

            break;
        }
    }
}
