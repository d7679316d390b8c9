/*
 * Runs the boss entrance sequence: UI input is disabled, monster HP gauges hidden, a camera anchor
 * planted on the boss, the entrance clip and a sound played, and once the camera finishes, input
 * returns and everything the sequence made is destroyed. Update steps through states 0, 1 and 2,
 * each on its own condition. Awake reads the boss controller from BattleManager, so it must exist
 * before this component wakes.
 */
using UnityEngine;

public class BossEffect : MonoBehaviour
{
    public Transform m_EffectTr;
    
    GameObject m_bossObj;
    
    Animation m_ani;
    bool m_playAni = false;
    
    GameObject m_BossEffect;
    
    UnitData m_pData;
    
    GameObject CameraDummy;

    int m_nState = 0;

    UnitTableData m_pUnitTable;

	void Awake()
	{
	    m_pUnitTable    = BattleManager.instance.m_pBossCon.get_UnitTable();
	}

    // Use this for initialization
    void Start ()
    {
        unitLoadComDel();
        
        // Integer division drops the asset ID's last digit to pick the warning effect.
        m_BossEffect    = EffectManager.instance.make_BossWarningEffect(m_pUnitTable.assetID / 10);
        m_BossEffect.transform.parent   = m_EffectTr;
        m_BossEffect.transform.localPosition    = Vector3.zero;
        
        tk2dUIManager.Instance.inputEnabled = false;
    }

    // Update is called once per frame
    void Update ()
    {
        if(m_playAni)
        {
            // State 0 waits until nothing is playing, so both the entrance clip and the queued
            // clip finish before the idle clip loops and the camera is told to finish.
            if(m_nState == 0 && (m_ani == null || m_ani.isPlaying == false))
            {
                m_nState    = 1;
                if(m_ani != null)
                {
                    m_ani.CrossFade(TextData.Unit_AniName[1]);
                    m_ani.wrapMode = WrapMode.Loop;
                }
                
                CameraManager.instance.LookAtFinish();
            }
            else if(m_nState == 1 && CameraManager.instance.focusState == CameraManager.FocusState.None)
            {
                // Reached once the camera reports no focus; state 2 matches neither branch, so
                // release runs once.
                m_nState    = 2;
                release();
            }
        }
    }

    void release()
    {
        tk2dUIManager.Instance.inputEnabled = true;
        UnitManager.instance.hideTeamHpGauge(TeamType.Monster, false);
        BattleManager.instance.endBossEffect();
        
        Destroy(CameraDummy);
        Destroy(m_BossEffect);
        Destroy(gameObject);
    }

    void unitLoadComDel()
    {
        UnitManager.instance.hideMonsterTeam(false);
        UnitManager.instance.hideTeamHpGauge(TeamType.Monster, true);
        
        m_bossObj   = BattleManager.instance.m_pBossCon.get_Obj();
        
        // The anchor sits 2.8 units in front of the boss and 2.36 up, turned 180 degrees to face
        // it and tilted 10.5 degrees down; its world position goes to CameraManager.
        CameraDummy             = new GameObject("CameraDummy");
        Transform tr            = CameraDummy.transform;
        tr.parent               = m_bossObj.transform;
        tr.localPosition        = new Vector3(0, 2.36f, 2.8f);
        tr.localRotation        = Quaternion.Euler(new Vector3(10.5f, 180, 0));

        // 보스 소환 Effect
        GameObject obj  = Instantiate(Resources.Load("Effect/Etc/Boss_recall"), m_bossObj.transform.position, Quaternion.identity) as GameObject;
        obj.transform.parent = m_bossObj.transform;

        CameraManager.instance.moveMainCameraBossSpwanPos(BattleManager.instance.m_pBossCon, tr.position);
        
        m_ani   = m_bossObj.GetComponentInChildren<Animation>();

        // Without an Animation component no entrance clip plays; Update still returns the camera
        // and calls release.
        if(m_ani != null)
        {
            string aniName = TextData.Unit_AniName[12];

            m_ani.wrapMode = WrapMode.Once;
            m_ani.Play(aniName);
                
            m_ani.PlayQueued(TextData.Unit_AniName[7]);
                
            m_playAni = true;
        }
        else
        {
            m_playAni = true;
        }
        // Korean plays the boss entry sound; every other language plays the sound tied to the
        // first skill.
        if(Main.instance.supportLanguage == SupportLanguage.ko)
        {
            SoundManager.instance.playUnitFxSound(m_pUnitTable.bossEnterSnd);
        }
        else
        {
            SoundManager.instance.playUnitFxSound(m_pUnitTable.mainSkillAddSnd(m_pUnitTable.aSkill[0]));
        }
    }
}
