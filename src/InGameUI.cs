/*
 * Runs the battle HUD pieces for each unit and for the guild-battle screen. InGameBotUnitIconObj
 * binds to one ComponentController and polls its skill gauge every 0.1 s to drive the fill,
 * countdown and ready state. It turns taps into skill casts and turns a 0.1 s hold into an info
 * callback. InGameGuildBattleUI extends InGameUI and builds hero, left, backup and monster icons
 * in index-based slots. When a hero dies it rebinds the icons to the replacement and removes that
 * replacement's backup icon. Kill notices are queued in two paired lists and played one at a time
 * from a 0.5 s throttled Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// 봇 게임 표시 UI 정보
public class InGameBotUnitIconObj : MonoBehaviour {
    public tk2dSprite m_UnitIcon;           //유닛의 아이콘 이미지
    public tk2dSpriteFromTexture m_SkillIcon;   //유닛의 스킬 아이콘 이미지
    public tk2dSprite m_DieImg;             //죽음 표시 이미지
    public tk2dUIItem m_SkillBtn;           //스킬 발동 버튼
    public SkillCondiFailUI m_CondiFailUI;
    public GameObject m_ReadyImgObj;        //스킬 실행 가능 표시 이미지
    public BuffIconUICon m_BuffIconUICon;
    public tk2dTextMesh m_coolTiemText;     //스킬 실행 시간 (초)	
    public tk2dTextMesh m_KillCount;        //유닛이 처치한 수
    public GameObject m_KillInfoObj;        //유닛이 처치한 수 표시 UI

    /// <summary>
    /// Bound unit, set only by set_InGameUnitIcon; it stays null until then, and the con property
    /// returns it as is.
    /// </summary>
    ComponentController m_pComponentCon;

    /// <summary>
    /// Gates manual skill casts in skillBtnUI; it is changed only through set_ReadySkill, which
    /// keeps the ready image and the gauge background in step with it.
    /// </summary>
    private bool m_bReadySkill = true; //시작할 때 스킬 설정
    private bool m_bDie = false;
    /// <summary>
    /// Last gauge value copied from the unit. It starts at 0, so a unit whose gauge is already 0
    /// never looks like a change to updateCoolTime.
    /// </summary>
    private float m_nSkillCoolGauge;
    private string m_sImgName;
    /// <summary>
    /// Sprite ID inside the loaded collection, from integer division of the table's assetID by 10,
    /// e.g. 1234 becomes 123.
    /// </summary>
    private int iconSpriteID;
    private string m_sSkImgName;
    public GameObject m_gaugeBack;
    public Image m_gauge;

    public Transform m_selectMoveTrans;
    private bool m_bSelect;
    private Vector3 m_backPos;
    public ParticleSize m_particelSize;
    private Vector3 magnitude = new Vector3(0.3f, 0.3f, 0.3f);
    private InGameSkillIcon_EvtDel m_skInfoDel;
    /// <summary>
    /// Hold countdown for the skill button; skillBtnDown sets it to 0.1 s and Touch_Update drains
    /// it.
    /// </summary>
    private float m_nSkBtnDownTime;

    public ComponentController con
    {
        get { return m_pComponentCon; }
    }

    /// <summary>
    /// Runs on the first frame after instantiation, which is after the synchronous
    /// set_InGameUnitIcon call made right after Instantiate. It therefore clears the gauge and text
    /// that call may have prepared, and the coroutine refills them on its next change.
    /// </summary>
    void Start()
    {
        //Skill Btn 클릭했을 때 UI 처리	
        m_SkillBtn.OnClick += skillBtnUI;
        m_SkillBtn.OnDown += skillBtnDown;
        m_SkillBtn.OnRelease += skillBtnRelease;

        //아이콘 게이지의 위치를 셋팅
        Vector3 gaugeTrPos = base.transform.position;
        m_gauge.rectTransform.position = gaugeTrPos;
        RectTransform rt = m_gauge.rectTransform;
        // Moves the gauge one unit toward the camera in local z so it draws over the icon it was
        // just placed on.
        rt.localPosition += new Vector3(0f, 0f, -1f);

        m_gauge.fillAmount = 0;

        m_coolTiemText.text = string.Empty;
    }

    /// <summary>
    /// Polls forever at 0.1 s intervals. It ends only when Unity stops coroutines on this object,
    /// for example when the object is disabled or destroyed. While dead, the display is left
    /// untouched.
    /// </summary>
    private IEnumerator updateCoolTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (!m_bDie)
            {
                // Exact float comparison; the fill, the text and readiness are touched only when
                // the unit reports a different value.
                if (m_nSkillCoolGauge != m_pComponentCon.get_SkillCoolTimeGaugeValue())
                {
                    m_nSkillCoolGauge = m_pComponentCon.get_SkillCoolTimeGaugeValue();
                    m_gauge.fillAmount = m_nSkillCoolGauge;
                    // Truncates the remaining seconds and adds one, so 2.3 s shows "3" and 0.4 s
                    // shows "1".
                    m_coolTiemText.text = ((int)m_pComponentCon.get_SkillCoolTime(false) + 1).ToString();

                    // Flips readiness only on a transition. For example, a gauge going from 0.2 to
                    // 0 while not ready calls set_ReadySkill(true) once, and later ticks at 0 do
                    // nothing.
                    if (m_nSkillCoolGauge <= 0 && !m_bReadySkill) // 스킬 사용가능
                        set_ReadySkill(true);
                    else if (m_nSkillCoolGauge > 0 && m_bReadySkill) // 사용불가능
                        set_ReadySkill(false);
                }
            }
        }
    }

    /// <summary>
    /// Binds the icon to a unit, stores the hold-info delegate (null turns hold handling off) and
    /// sets whether the button's collider takes input. It then starts asynchronous loads for the
    /// portrait and the skill texture. Both sprites stay hidden until their load callbacks run, and
    /// the returned asset names are kept for Release.
    /// </summary>
    public void set_InGameUnitIcon(ComponentController _unitCon, InGameSkillIcon_EvtDel skInfoDel, bool _isInputOn)
    {
        m_pComponentCon = _unitCon;
        m_skInfoDel = skInfoDel;

        //Input On/Off 
        m_SkillBtn.GetComponent<Collider>().enabled = _isInputOn;
        // m_bSelect is still false unless set_selectHero already ran, so a fresh icon gets the
        // smaller 0.8 particle size.
        m_particelSize.SetSize(m_bSelect ? 1.0f : 0.8f);

        //버프 아이콘 생성
        m_BuffIconUICon.set_BuffIconUICon(this.con);

        //캐릭터 아이콘
        m_UnitIcon.gameObject.SetActive(false);
        iconSpriteID = con.get_UnitTable().assetID / 10;
        // Picks the collection by sprite ID, e.g. assetID 1225 gives 122 and Unit_2, while 1219
        // gives 121 and Unit_1.
        var unitResType = iconSpriteID > 121 ? MoneyType.Unit_2 : MoneyType.Unit_1;
        m_sImgName = AssetManager.instance.LoadSpriteCollection(unitResType, new assetLoadCompleteDel(imageLoadComDel));

        // A no-op on a fresh icon because m_bDie starts false; on a reused icon that was dead it
        // clears the death mark and restores readiness.
        set_Die(false);

        //캐릭터 스킬 아이콘
        m_SkillIcon.gameObject.SetActive(false);
        m_sSkImgName = AssetManager.instance.LoadSkillTex(con.get_UnitTable().aSkill[0], new assetLoadCompleteDel(skillImageLoadComDel));

        // Registers the skill button with the tutorial under the key 9000 plus the unit's tableID.
        TutoManager.instance.BtnAdd(9000 + con.get_UnitTable().tableID, m_SkillBtn.gameObject);

        // Needed because a gauge that starts at 0 matches m_nSkillCoolGauge's initial 0, so the
        // coroutine would never see a change and never mark the skill ready.
        if (BattleManager.instance.battleState == BattleState.InitElbaBattle
			&& m_pComponentCon.get_SkillCoolTimeGaugeValue() <= 0f)
            set_ReadySkill(true);

        StartCoroutine(updateCoolTime());
    }

    /// <summary>
    /// Portrait load callback: shows the sprite, selects iconSpriteID inside the loaded collection,
    /// then applies the circle icon scale.
    /// </summary>
    private void imageLoadComDel(string _imgName)
    {
        m_UnitIcon.gameObject.SetActive(true);
        AssetManager.instance.setAssetSprite(_imgName, m_UnitIcon, iconSpriteID.ToString());
        m_UnitIcon.transform.localScale = DefineClass.gUnitIconCirCleScale;
    }
    /// <summary>
    /// Skill texture callback: builds a middle-anchored sprite from the loaded texture, parented to
    /// this icon's transform.
    /// </summary>
    private void skillImageLoadComDel(string _imgName)
    {
        m_SkillIcon.gameObject.SetActive(true);
        m_SkillIcon.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), AssetManager.instance.getAssetTexture(_imgName),
            tk2dBaseSprite.Anchor.MiddleCenter, transform);
        m_SkillIcon.transform.localScale = DefineClass.gJJumOVector;
    }

    //Die 표기
    public void set_Die(bool _bDie)
    {
        // Acts only on a change, so repeated calls with the same value do not respawn effects or
        // revival icons.
        if (m_bDie != _bDie)
        {
            m_bDie = _bDie;
            m_DieImg.gameObject.SetActive(m_bDie);

            //봇유닛일 경우
            if (m_KillInfoObj != null)
                m_KillInfoObj.SetActive(false);

            // m_bDie is updated first, so on revival set_ReadySkill's "not while dead" guard
            // passes, and on death readiness is cleared.
            set_ReadySkill(!m_bDie);

            //PVPMidBattle에서 죽어있을 경우, 몇라운드에 부활하는지 표시
            if (m_bDie && BattleManager.instance.battleState == BattleState.ThreeBattle)
            {
                // In ThreeBattle each death creates a new revival icon under the death image and
                // passes it the unit and ThreeBattleRevival_COOL + 1.
                GameObject revivalObj = Instantiate(Resources.Load("UI_RH/InGameUI/PvpRevivalIcon")) as GameObject;
                revivalObj.transform.parent = m_DieImg.transform;
                revivalObj.transform.localPosition = DefineClass.gUIZFrontPos;
                revivalObj.GetComponent<PvpRevivalIcon>().setUnit(m_pComponentCon, DefineClass.ThreeBattleRevival_COOL + 1);
            }
        }
    }


    public void skillCoolTimeEvent()
    {
        //이미 완료 되었다면 리턴 시킨다.
        if (gameObject == null)
            return;

        // Snaps to 0.8 scale and then punches by 0.3 on each axis over 0.5 s, with a star effect
        // placed 5 units toward the camera and a sound.
        gameObject.transform.localScale = DefineClass.g0_8Vectro;
        PunchScale.Do(gameObject, magnitude, 0.5f, 0f, null, null);
        EffectManager.instance.addUIOneShotEffect("star_ui_Eff", transform, new Vector3(0f, 0f, -5f));
        SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
    }

    /// <summary>
    /// Frees each loaded asset at most once; nulling the names makes a second call a no-op, which
    /// the guild battle relies on before it rebinds icons.
    /// </summary>
    public void Release()
    {
        if (!string.IsNullOrEmpty(m_sImgName))
        {
            AssetManager.instance.ReleaseAsset(m_sImgName);
            m_sImgName = null;
        }

        if (!string.IsNullOrEmpty(m_sSkImgName))
        {
            AssetManager.instance.ReleaseAsset(m_sSkImgName);
            m_sSkImgName = null;
        }
    }

    private void skillBtnDown()
    {
        // Holds are tracked only when an info delegate was given, and the input-update hook is
        // added per press.
        if (this.m_skInfoDel != null)
        {
            m_nSkBtnDownTime = 0.1f;
            tk2dUIManager.Instance.OnInputUpdate += Touch_Update;
        }
    }

    void Touch_Update()
    {
        // Fires the delegate with true once, when the 0.1 s countdown first reaches zero.
        // Afterwards the timer stays at or below zero, so later updates do nothing, e.g. about
        // seven 16 ms frames pass before it fires.
        if (m_nSkBtnDownTime > 0f)
        {
            m_nSkBtnDownTime -= Time.deltaTime;
            if (m_nSkBtnDownTime <= 0f)
                m_skInfoDel(true, m_pComponentCon);
        }
    }

    private void skillBtnRelease()
    {
        // Unhooks the per-input update and always reports false, whether or not the hold ever
        // fired.
        if (this.m_skInfoDel != null)
        {
            tk2dUIManager.Instance.OnInputUpdate -= Touch_Update;
            m_skInfoDel(false, m_pComponentCon);
        }
    }
    //Skill Btn 클릭했을 때 UI 처리
    public void skillBtnUI()
    {
        if (TutoManager.instance.IsPlay)
        {
            if (TutoManager.instance.TutoNowData.DelUpdateIndex == 42)
                return;
        }

        if (BattleManager.instance.battleState == BattleState.ColosseumOfBloodBattle)
        {
            //인게임에서 수동으로 스킬이 동작하지 않는다.
            return;

        }
        if (BattleManager.instance.isBattleState() && m_bReadySkill)
        {
            if (BattleManager.instance.battleState == BattleState.RealRaidBattle && con.netUnitKey != RaidManager.instance.MyUnitIndex)
            {
                //인게임에서 수동으로 스킬이 동작하지 않는다.
                return;
            }

            // If the cast is refused and the unit's skill condition is also unmet, the
            // condition-failure popup is shown. A refusal for any other reason shows nothing.
            if (!m_pComponentCon.run_MainSkill(false))
            {
                if (!m_pComponentCon.check_SkillCondi())
                {
                    active_Condifail(true);
                }
            }
        }
    }

    public void active_Condifail(bool bActive)
    {
        m_CondiFailUI.active_SkillCondi(bActive);
    }

    public void set_ReadySkill(bool _bReady)
    {
        // Refuses to mark a dead unit ready. Not-ready shows the gauge background and hides the
        // ready image, and ready does the reverse.
        if (_bReady && m_bDie)
            return;
        
        m_bReadySkill = _bReady;
        m_ReadyImgObj.SetActive(m_bReadySkill);
        m_gaugeBack.SetActive(!m_bReadySkill);
    }

    public void set_KillCount(int killCount)
    {
        m_KillInfoObj.SetActive(true);
        // Resets the scale to one before the punch, so repeated kills do not stack scale offsets.
        m_KillInfoObj.transform.localScale = Vector3.one;
        m_KillCount.text = killCount.ToString();

        PunchScale.Do(m_KillInfoObj, Vector3.one, 1.0f, 0f, null, null);
    }

    /// <summary>
    /// Highlights the icon whose unit equals _pCon, so passing null deselects it. The selected icon
    /// lifts 10 units, gets particle size 1.0 and scales to one in 0.1 s; a deselected icon returns
    /// to 0 and 0.8.
    /// </summary>
    public void set_selectHero(ComponentController _pCon)
    {
        bool bSelect = (con == _pCon);

        if (m_bSelect != bSelect)
        {
            m_bSelect = bSelect;
            // Only y of m_backPos is ever written, so x and z stay at zero.
            m_backPos.y = m_bSelect ? 10 : 0;
            m_selectMoveTrans.localPosition = m_backPos;
            m_particelSize.SetSize(m_bSelect ? 1.0f : 0.8f);
            TransAni.Scale(gameObject).set(m_bSelect ? Vector3.one : DefineClass.g0_8Vectro, 0.1f);
        }


    }
}


public class InGameBuffIcon : MonoBehaviour
{
    public tk2dSprite m_BuffImgSp;

    private BuffSkillType m_BuffSkillType;
    private int m_nIconIndex = 0;

    public BuffSkillType buffSkillType { get { return m_BuffSkillType; } }
    public int iconIndex { get { return m_nIconIndex; } set { m_nIconIndex = value; } }

    /// <summary>
    /// The sprite name comes from the enum's integer value, e.g. a value of 3 selects
    /// "BuffSkillType_3".
    /// </summary>
    public void set_BuffIcon(BuffSkillType _buffSkillType, int _iconIndex)
    {
        m_BuffSkillType = _buffSkillType;
        m_nIconIndex = _iconIndex;

        string imgStr = "BuffSkillType_" + (int)_buffSkillType;
        m_BuffImgSp.SetSprite(imgStr);
    }

    public void reset_IconPos(int _iconIndex)
    {
        if (m_nIconIndex == _iconIndex)
            return;
    }
}
public class InGameColosseumUI : MonoBehaviour
{
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
/// <summary>
/// Guild-battle HUD layered on InGameUI; Awake registers it with the game UI as soon as it is
/// created.
/// </summary>
public class InGameGuildBattleUI : InGameUI
{
    public tk2dTextMesh m_LeftTimeText;                 //남은 시간 정보 텍스트

    public Transform m_BackUpUnitTr;
    public Transform m_MonUnitTr;
    public Transform m_AttackHeroTr;
    public Transform m_DeathMonTr;
    public tk2dTextMesh m_KillCount;
    public GameObject m_KillInfoObj;

    public GameObject m_TimeBuffIconObj;                //버스, 머직 업 팀 - 스킬 쿨타임 (특수 - 버프)
    public tk2dTextMesh m_TimeBuffPerText;              //시간 버프 퍼센트 텍스
    public tk2dSlicedSprite m_TimeBuffInfoBack;
    public TextLabel m_TimeBuffInfoText;

    /// <summary>
    /// True while a kill notice animates. Update starts the next queued notice only when it is
    /// false, and killObjSmallEndDel clears it.
    /// </summary>
    private bool m_bKillInfoAni = false;
    private InGameUnitIcon m_AttackHeroIcon = null;
    private InGameUnitIcon m_DeathMonIcon = null;

    /// <summary>
    /// Paired queues with the killed unit and its attacker at the same index; index 0 is the notice
    /// showing or the next one to show.
    /// </summary>
    List<ComponentController> m_WaitKillMonList = new List<ComponentController>();
    List<ComponentController> m_WaitAttackMonList = new List<ComponentController>();

    /// <summary>
    /// Reused position vectors whose untouched components stay zero; get_IconLocalPos writes only x
    /// and get_LeftIconLocalPos writes only y.
    /// </summary>
    Vector3 unitIconPos;
    Vector3 leftUnitIconPos;
    float m_fUnitGap = 45f;
    /// <summary>
    /// Countdown that throttles Update's work to once every 0.5 s.
    /// </summary>
    float m_nUpdate = 0f;
    private List<ComponentController> backupHeroConList { get { return m_BackupHeroConList; } }
    private List<InGameBackupUnitIconObj> backupHeroIconObjList { get { return m_BackupHeroIconObjList; } }
    List<ComponentController> m_BackupHeroConList = new List<ComponentController>();
    private List<InGameBackupUnitIconObj> m_BackupHeroIconObjList = new List<InGameBackupUnitIconObj>();

    private float unitGap { get { return m_fUnitGap; } }
    private float monUnitGap { get { return m_fMonUnitGap; } }
    private List<ComponentController> monConList { get { return m_MonConList; } }
    private List<InGameBackupUnitIconObj> monIconObjList { get { return m_MonIconObjList; } }
    List<ComponentController> m_MonConList = new List<ComponentController>();
    List<InGameBackupUnitIconObj> m_MonIconObjList = new List<InGameBackupUnitIconObj>();
    float m_fMonUnitGap = 40f;

    /// <summary>
    /// For a hero, the bottom icon of the dead unit is rebound to _changeCon and shrunk to zero
    /// over 0.3 s, then restored by ChangeInGameIconEndDel. Each matching left icon is rebound, and
    /// the backup icon of the replacement is removed so the rest slide left. For a monster, the
    /// matching icon shrinks away and enemyIconEndDel destroys it.
    /// </summary>
    public override void set_GuildBattleUnitDie(ComponentController _dieCon, ComponentController _changeCon, bool _bHero)
    {
        if (_bHero)
        {
            for (int i = 0; i < m_HeroInfoObjUI.heroIconObjList.Count; i++)
            {
                if (m_HeroInfoObjUI.heroIconObjList[i].con == _dieCon)
                {
                    // The null delegate means the rebound hero icon takes no hold-to-show-info
                    // input.
                    m_HeroInfoObjUI.heroIconObjList[i].set_InGameUnitIcon(_changeCon, null, true);
                    m_HeroInfoObjUI.heroIconObjList[i].set_Die(false);
                    m_HeroInfoObjUI.heroIconObjList[i].set_ReadySkill(false);
                    m_HeroInfoObjUI.heroIconObjList[i].active_Condifail(false);
                    m_HeroInfoObjUI.update_Hp(_changeCon.get_UnitData().maxHp, _changeCon);
                    TransAni.Scale(m_HeroInfoObjUI.heroIconObjList[i].gameObject).set(Vector3.zero, 0.3f, 0f, new EasingFunction(TransType.linear),
                        null, null, ChangeInGameIconEndDel);
                    EffectManager.instance.addUIOneShotEffect("GuildBattleDieUnitIcon", m_HeroInfoObjUI.heroIconObjList[i].transform.parent, new Vector3(0f, 0f, -5f));
                    break;
                }
            }

            // There is no break here, so every left icon bound to the dead unit is rebound.
            for (int i = 0; i < m_HeroInfoObjUI.leftHeroIconObjList.Count; i++)
            {
                if (m_HeroInfoObjUI.leftHeroIconObjList[i].con == _dieCon)
                {
                    m_HeroInfoObjUI.leftHeroIconObjList[i].Release();
                    m_HeroInfoObjUI.leftHeroIconObjList[i].set_InGameUnitIcon(_changeCon, true);
                    m_HeroInfoObjUI.leftHeroIconObjList[i].set_Die(false);
                    m_HeroInfoObjUI.leftHeroIconObjList[i].set_selectHero(null);
                    m_HeroInfoObjUI.leftHeroIconObjList[i].update_Hp(_changeCon.get_UnitData().maxHp);
                    Vector3 tempPos = get_LeftIconLocalPos(i);
                    tempPos.z = -5f;
                    EffectManager.instance.addUIOneShotEffect("GuildBattleDieLeftUnitIcon", m_HeroInfoObjUI.leftHeroIconObjList[i].transform.parent, tempPos);
                }
            }

            for (int i = 0; i < m_BackupHeroIconObjList.Count; i++)
            {
                // Matches on the replacement's tableID, so with duplicates only the first backup
                // icon with that ID is removed.
                if (m_BackupHeroIconObjList[i].tableID == _changeCon.get_UnitTable().tableID)
                {
                    EffectManager.instance.addUIOneShotEffect("GuildBattleDieBackUpUnitIcon", m_BackupHeroIconObjList[i].transform.parent, new Vector3(0f, 0f, -5f));

                    m_BackupHeroIconObjList[i].bMoveChange = true;
                    m_BackupHeroIconObjList[i].Release();
                    Destroy(m_BackupHeroIconObjList[i].gameObject);
                    // The icon leaves the list before the reflow, so the remaining icons take over
                    // the freed slot indices.
                    m_BackupHeroIconObjList.RemoveAt(i);

                    reset_BackupUnitIconPos();
                    break;
                }
            }

        }
        else
        {
            for (int i = 0; i < m_MonIconObjList.Count; i++)
            {
                // Matching is by tableID, so with several monsters sharing a table row the first
                // icon with that ID shrinks.
                if (monIconObjList[i].tableID == _dieCon.get_UnitTable().tableID)
                {
                    // Marked as moving so reset_MonUnitIconPos leaves it alone while it shrinks.
                    m_MonIconObjList[i].bMoveChange = true;
                    TransAni.Scale(m_MonIconObjList[i].gameObject).set(Vector3.zero, 0.3f, 0f, new EasingFunction(TransType.linear),
                        null, null, enemyIconEndDel);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Destroys the monster icon whose shrink has finished, first matching its game object. If no
    /// object matches, it falls back to the tableID of the finished object's icon component, and
    /// then reflows the remaining icons.
    /// </summary>
    private void enemyIconEndDel(Trans _tr)
    {
        bool bFind = false;
        for (int i = 0; i < m_MonIconObjList.Count; i++)
        {

            if (_tr.Obj == m_MonIconObjList[i].gameObject)
            {
                m_MonIconObjList[i].Release();
                Destroy(m_MonIconObjList[i].gameObject);
                m_MonIconObjList.RemoveAt(i);
                bFind = true;
                break;
            }
        }

        if (!bFind)
        {
            InGameBackupUnitIconObj iconObj = _tr.Obj.GetComponent<InGameBackupUnitIconObj>();
            if (iconObj != null)
            {
                for (int i = 0; i < monIconObjList.Count; i++)
                {
                    if (monIconObjList[i].tableID == iconObj.tableID)
                    {
                        monIconObjList[i].Release();
                        Destroy(monIconObjList[i].gameObject);
                        monIconObjList.RemoveAt(i);
                        bFind = true;
                        break;
                    }
                }
            }
        }

        reset_MonUnitIconPos();
    }

    /// <summary>
    /// Slides every icon not marked as moving to its slot, staggering each by 0.05 s per index,
    /// e.g. index 2 starts after 0.1 s toward x = 90.
    /// </summary>
    private void reset_BackupUnitIconPos()
    {
        for (int i = 0; i < m_BackupHeroIconObjList.Count; i++)
        {
            if (!m_BackupHeroIconObjList[i].bMoveChange)
            {
                TransAni.position(m_BackupHeroIconObjList[i].gameObject).set(get_BackUpIconLocalPos(i),
                    m_fResetIconPosTime, 0.05f * i, new EasingFunction(TransType.linear), null, null, null);
            }
        }
    }

    private void reset_MonUnitIconPos()
    {
        for (int i = 0; i < m_MonIconObjList.Count; i++)
        {
            if (!m_MonIconObjList[i].bMoveChange)
            {
                TransAni.position(m_MonIconObjList[i].gameObject).set(get_MonIconLocalPos(i),
                    m_fResetIconPosTime, 0.05f * i, new EasingFunction(TransType.linear), null, null, null);
            }
        }
    }

    private void ChangeInGameIconMoveEndDel(Trans _tr)
    {
        InGameBackupUnitIconObj iconObj = _tr.Obj.GetComponent<InGameBackupUnitIconObj>();
        if (iconObj == null)
            Debug.LogError("Not Get InGameBackupUnitIconObj");

        for (int i = 0; i < m_BackupHeroIconObjList.Count; i++)
        {
            if (_tr.Obj == m_BackupHeroIconObjList[i].gameObject)
            {
                m_BackupHeroIconObjList[i].Release();
                Destroy(m_BackupHeroIconObjList[i].gameObject);
                m_BackupHeroIconObjList.RemoveAt(i);
                break;
            }
        }
        reset_BackupUnitIconPos();
    }

    /// <summary>
    /// Runs when the shrink to zero ends and snaps the icon straight back to 0.8 scale instead of
    /// animating a regrow.
    /// </summary>
    private void ChangeInGameIconEndDel(Trans _tr)
    {
        _tr.Obj.gameObject.SetActive(true);
        _tr.Obj.transform.localScale = DefineClass.g0_8Vectro;
    }

    private void ChangeInGameIconLeftEndDel(Trans _tr)
    {
        _tr.Obj.gameObject.SetActive(true);
    }
    /// <summary>
    /// Only queues the pair here; Update shows it on a later throttled tick.
    /// </summary>
    public override void set_GuildBattleKillInfo(ComponentController _killUnit, ComponentController _attackUnit)
    {
        base.set_GuildBattleKillInfo(_killUnit, _attackUnit);
        m_WaitKillMonList.Add(_killUnit);
        m_WaitAttackMonList.Add(_attackUnit);
    }

    void run_GuildBattleKillInfo(ComponentController _killUnit, ComponentController _attackUnit)
    {
        // A null unit returns before the animation flag is set, so nothing is shown for this call.
        if (_killUnit == null || _attackUnit == null)
        {
            return;
        }

        m_bKillInfoAni = true;

        // Both icons are created together on first use from one loaded prefab and reused for every
        // later notice.
        if (m_DeathMonIcon == null || m_AttackHeroIcon == null)
        {
            UnityEngine.Object resourceObj = Resources.Load("UI_RH/InGameUI/InGameUnitIcon");
            GameObject killUnitObj = Instantiate(resourceObj) as GameObject;
            m_DeathMonIcon = killUnitObj.GetComponent<InGameUnitIcon>();
            m_DeathMonIcon.transform.parent = m_DeathMonTr;
            m_DeathMonIcon.transform.localPosition = Vector3.zero;
            m_DeathMonIcon.transform.localScale = Vector3.one;

            GameObject attackUnitObj = Instantiate(resourceObj) as GameObject;
            m_AttackHeroIcon = attackUnitObj.GetComponent<InGameUnitIcon>();
            m_AttackHeroIcon.transform.parent = m_AttackHeroTr;
            m_AttackHeroIcon.transform.localPosition = Vector3.zero;
            m_AttackHeroIcon.transform.localScale = Vector3.one;
        }

        // Releases the previous unit's assets before the icon is rebound.
        m_DeathMonIcon.Release();
        m_DeathMonIcon.set_UnitIcon(_killUnit.get_UnitTable().tableID, _killUnit.get_UnitData().upgradeNum);
        m_AttackHeroIcon.Release();
        m_AttackHeroIcon.set_UnitIcon(_attackUnit.get_UnitTable().tableID, _attackUnit.get_UnitData().upgradeNum);

        m_KillCount.text = _killUnit.guildBattleHeroTeamKillCount.ToString();

        m_KillInfoObj.SetActive(true);
        m_KillInfoObj.transform.localScale = Vector3.zero;

        SoundManager.instance.playFxSound(SoundIndex.SoldOut);
        EffectManager.instance.addUIOneShotEffect("GuildBattleKillEffect", m_KillInfoObj.transform, new Vector3(0f, 0f, -10f));

        // Grows from zero to full size in 0.1 s with a spring ease, then killObjBigEndDel
        // schedules the shrink.
        TransAni.Scale(m_KillInfoObj).set(Vector3.one, 0.1f, 0f, new EasingFunction(TransType.spring),
            null, null, killObjBigEndDel);
    }

    void killObjBigEndDel(Trans _tr)
    {
        float fDelay = 1f;
        // The count includes the notice showing now, so when any notice is waiting the hold drops
        // from 1 s to 0.2 s to let the queue catch up.
        if (m_WaitKillMonList.Count > 1)
        {
            fDelay = 0.2f;
        }
        TransAni.Scale(m_KillInfoObj).set(Vector3.zero, 0.2f, fDelay, new EasingFunction(TransType.easeInCirc),
            null, null, killObjSmallEndDel);
    }

    /// <summary>
    /// Removes the shown pair from the head of both queues and frees the flag. The next notice
    /// starts on a later throttled Update, up to 0.5 s away.
    /// </summary>
    void killObjSmallEndDel(Trans _tr)
    {
        m_KillInfoObj.SetActive(false);
        m_WaitAttackMonList.RemoveAt(0);
        m_WaitKillMonList.RemoveAt(0);
        m_bKillInfoAni = false;
    }

    /// <summary>
    /// Appends monster icons at slots numbered by their index in the given list, spaced leftward by
    /// get_MonIconLocalPos.
    /// </summary>
    public override void set_MonUnitIcon(List<ComponentController> _monConList)
    {
        for (int i = 0; i < _monConList.Count; i++)
        {
            m_MonConList.Add(_monConList[i]);
            Transform parentTr = m_MonUnitTr;

            GameObject unitIconObj = Instantiate(Resources.Load("UI_RH/InGameUI/InGameMonUnitIconObj")) as GameObject;
            unitIconObj.name += i;
            unitIconObj.transform.parent = parentTr;
            unitIconObj.transform.localScale = Vector3.one;
            unitIconObj.transform.localPosition = get_MonIconLocalPos(i);

            InGameBackupUnitIconObj iconObj = unitIconObj.GetComponent<InGameBackupUnitIconObj>();
            iconObj.set_InGameBackupUnitIcon(_monConList[i]);
            monIconObjList.Add(iconObj);
        }
    }

    Vector3 get_IconLocalPos(int _index)
    {
        // Slot x is -100 per index, e.g. index 3 gives -300.
        unitIconPos.x = -(_index * 100f);
        return unitIconPos;
    }

    Vector3 get_LeftIconLocalPos(int _index)
    {
        // Slot y is -70 per index, e.g. index 2 gives -140.
        leftUnitIconPos.y = -(_index * 70f);
        return leftUnitIconPos;
    }

    /// <summary>
    /// The first five units at most become active heroes, each with a bottom bot icon and a
    /// left-column icon. The rest become backup icons numbered from 0, e.g. with 7 units, units 5
    /// and 6 take backup slots 0 and 1 at x = 0 and x = 45.
    /// </summary>
    public override void set_HeroUnitIcon(List<ComponentController> _conList)
    {
        int maxCount = _conList.Count > 5 ? 5 : _conList.Count;
        // Both prefabs are loaded once, before the loop, and instantiated once per active hero.
        UnityEngine.Object botIconRes = Resources.Load("UI_RH/InGameUI/InGameBotUnitIconObj");
        UnityEngine.Object leftIconObj = Resources.Load("UI_RH/InGameUI/InGameLeftUnitIconObj");

        Transform parentTr = m_HeroInfoObjUI.m_HeroIconObjTr[2];
        for (int i = 0; i < maxCount; i++)
        {
            m_HeroInfoObjUI.heroConList.Add(_conList[i]);

            GameObject unitIconObj = Instantiate(botIconRes) as GameObject;
            unitIconObj.name += i;
            unitIconObj.transform.parent = parentTr;
            unitIconObj.transform.localScale = DefineClass.g0_8Vectro;
            unitIconObj.transform.localPosition = get_IconLocalPos(i);

            InGameBotUnitIconObj iconObj = unitIconObj.GetComponent<InGameBotUnitIconObj>();
            iconObj.set_InGameUnitIcon(m_HeroInfoObjUI.heroConList[i], null, true);
            m_HeroInfoObjUI.heroIconObjList.Add(iconObj);

            unitIconObj = Instantiate(leftIconObj) as GameObject;
            unitIconObj.name += i;
            unitIconObj.transform.parent = m_HeroInfoObjUI.m_lefrHeroIconTr;
            unitIconObj.transform.localScale = DefineClass.g0_8Vectro;
            unitIconObj.transform.localPosition = get_LeftIconLocalPos(i);
            InGameLeftUnitIconObj leftIconObject = unitIconObj.GetComponent<InGameLeftUnitIconObj>();
            leftIconObject.set_InGameUnitIcon(_conList[i], true);
            m_HeroInfoObjUI.leftHeroIconObjList.Add(leftIconObject);

        }

        for (int i = maxCount; i < _conList.Count; i++)
        {
            m_BackupHeroConList.Add(_conList[i]);
            parentTr = m_BackUpUnitTr;

            GameObject unitIconObj = Instantiate(Resources.Load("UI_RH/InGameUI/InGameBackupUnitIconObj")) as GameObject;
            unitIconObj.name += i;
            unitIconObj.transform.parent = parentTr;
            unitIconObj.transform.localScale = Vector3.one;
            unitIconObj.transform.localPosition = get_BackUpIconLocalPos(i - maxCount);

            InGameBackupUnitIconObj iconObj = unitIconObj.GetComponent<InGameBackupUnitIconObj>();
            iconObj.set_InGameBackupUnitIcon(_conList[i]);
            backupHeroIconObjList.Add(iconObj);
        }
    }

    /// <summary>
    /// All of this work, base.Update included, runs once per 0.5 s tick. The timer shows mm:ss from
    /// truncated roundPlayTime, e.g. 125.7 gives "02" and "05".
    /// </summary>
    public override void Update()
    {
        m_nUpdate -= Time.deltaTime;
        if (m_nUpdate <= 0f)
        {
            m_nUpdate = 0.5f;

            var timer = (int)BattleManager.instance.roundPlayTime;
            m_LeftTimeText.text = string.Format(TextData.StatInfoText[12], UtilMain.NumFrontAddZero(2, timer / 60),
                UtilMain.NumFrontAddZero(2, timer % 60));


            // Starts a queued notice only when none is animating, which keeps notices one at a
            // time.
            if (!m_bKillInfoAni && m_WaitKillMonList.Count > 0 && m_WaitAttackMonList.Count > 0)
            {
                run_GuildBattleKillInfo(m_WaitKillMonList[0], m_WaitAttackMonList[0]);
            }
            base.Update();
        }

    }

    Vector3 get_BackUpIconLocalPos(int _index)
    {
        // Backup slots step right by 45, and each one is 5 units closer to the camera, e.g. index
        // 2 gives (90, 0, -10).
        return new Vector3(_index * unitGap, 0f, -(_index * 5));
    }
    Vector3 get_MonIconLocalPos(int _index)
    {
        // Monster slots step left by 40 with the same z layering, e.g. index 2 gives (-80, 0,
        // -10).
        return new Vector3(_index * -monUnitGap, 0f, -_index * 5);
    }

    void Awake()
    {
        UIManager.instance.m_pGameUI.set_InGameUI(this);
    }

    /// <summary>
    /// Shows the attack-up icon with its percent, springing it in over 0.5 s. The info panel
    /// springs in the same way, and GuildBattleAtkUpInfoEndDel shrinks it after a 1 s hold.
    /// </summary>
    public override void set_GuildBattleAtkUp(int _addPer)
    {
        m_TimeBuffIconObj.SetActive(true);
        m_TimeBuffPerText.text = TextData.FormatText(TextData.StatInfoText[3], _addPer);

        m_TimeBuffIconObj.transform.localScale = Vector3.zero;
        TransAni.Scale(m_TimeBuffIconObj).set(Vector3.one, 0.5f, new EasingFunction(TransType.spring));

        m_TimeBuffInfoBack.gameObject.SetActive(true);
        m_TimeBuffInfoBack.transform.localScale = Vector3.one;
        m_TimeBuffInfoText.text = TextData.FormatText(TextData.GuildUIText[114], _addPer);

        m_TimeBuffInfoBack.transform.localScale = Vector3.zero;
        TransAni.Scale(m_TimeBuffInfoBack.gameObject).set(Vector3.one, 0.5f, 0f, new EasingFunction(TransType.spring),
            null, null, GuildBattleAtkUpInfoEndDel);

    }

    /// <summary>
    /// Shrinks the panel to zero scale but leaves it active.
    /// </summary>
    void GuildBattleAtkUpInfoEndDel(Trans _tr)
    {
        float fDelay = 1f;
        TransAni.Scale(m_TimeBuffInfoBack.gameObject).set(Vector3.zero, 0.2f, fDelay, new EasingFunction(TransType.easeInCirc),
            null, null, null);

    }
}

public class InGameGuildBuffIcon : MonoBehaviour
{
    public tk2dSprite m_BuffIcon;
    public tk2dTextMesh m_BuffValueText;
    public void set_GuildBuffIcon(StageEventType _type, float _value)
    {
        // The sprite name is built from the GuildBuffIcon format with the enum's integer value,
        // and the value text uses the same StatInfoText[3] format as the attack-up percent.
        m_BuffIcon.SetSprite(TextData.FormatText(TextData.GuildBuffIcon, (int)_type));          //버프 아이콘
        m_BuffValueText.text = TextData.FormatText(TextData.StatInfoText[3], _value);
    }



}
