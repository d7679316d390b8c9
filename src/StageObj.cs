/*
 * Configures one stage marker on the world map from stage, unit and user data, and turns clicks on
 * it into a callback. set_StageIcon is the entry point: it stores the callback, index and star
 * count, shows the boss or normal body, picks sprites by dungeon and stage type, starts an
 * asynchronous sprite-collection load whose completion callback fills the unit icon, and may
 * attach an extra-reward marker. The loaded collection name is kept in m_sImgName so that
 * release_Icon, reached from Release or set_WorldBoss, can free it. Start wires the buttons to
 * stage_ClickUI, which reports the stage index and dungeon type.
 */
using UnityEngine;

public class StageObj : MonoBehaviour 
{
	public int m_nStageIndex = 0; // 스테이지 인덱스 입니다.
	int m_nStarNum = 0;
	DungeonType m_DungeonType;

    public GameObject m_WorldBossMarkObj;
    public Transform   m_StarObjTr;

	public StageEventDel m_StageEventDel;
	public tk2dSprite m_OutLineImg;
	public tk2dSprite[] m_StarImg;
    public tk2dSprite m_UnitIconImg;
    public GameObject m_BossStageObj;
    public GameObject m_NormalStageObj;
    public tk2dSprite m_NormalStageBackImg;
    public tk2dUIItem m_NormalStageBtn;
    public tk2dUIItem m_BossStageBtn;

    string       m_sImgName = null;
    UnitTableData m_MonTable;
    StageType    m_StageType;

    StageExtraRewardTable m_ExtraRewardTable;
    StageExtraRewardObj   m_ExtraRewardObj;

    public int starNum
    {
        get { return m_nStarNum; }
        set { m_nStarNum = value; }
    }

    public void set_StageIcon(DungeonType _dungeonType, StageType _stageType, int _stageIndex, int _starNum, StageEventDel _del)
	{
        m_StageEventDel = _del;
		m_nStarNum = _starNum; // 클리어 개수
		m_DungeonType = _dungeonType;
        m_nStageIndex = _stageIndex;

        // A Boss or Normal stage type shows exactly one body; any other stage type hides both.
        m_BossStageObj.SetActive(_stageType == StageType.Boss);
        m_NormalStageObj.SetActive(_stageType == StageType.Normal);
        m_StageType = _stageType;


        MonGroupType TempMonGroupType = MonGroupType.Monster;
        // If the unit table returns null for the stage's boss index, the group stays Monster, so
        // the later scale and boss checks treat the stage as an ordinary one.
        m_MonTable = TableDataManager.instance.get_UnitTable(TableDataManager.instance.get_StageTableData(m_nStageIndex).bossMonIndex);

        if (m_MonTable != null )
            TempMonGroupType = m_MonTable.monGroupType;

		if (_dungeonType == DungeonType.Normal) 
		{
			if (_stageType == StageType.Normal) 
            {
				m_NormalStageBackImg.SetSprite(TextData.getSpriteName(TextData.Storymode, (starNum <= 0) ? TextData.StoryBGM_S_N : TextData.StoryBGM_C_N));

                // A normal stage that already has stars loses its collider, tween and button and
                // so can't be clicked, unless it is the stage right after the user's
                // normalStageIndex. For example, with normalStageIndex 4, stage 5 stays clickable
                // even with stars, while stage 3 with 2 stars is disabled.
                if (starNum > 0 && UserMain.instance.normalStageIndex + 1 != _stageIndex)
                {
                    Destroy(m_NormalStageObj.collider);
                    Destroy(m_NormalStageObj.GetComponent<tk2dUITweenItem>());
                    Destroy(m_NormalStageBtn);
                    
                }

			}
			else 
			{
				m_UnitIconImg.gameObject.SetActive(false);
				int nMonID = TableDataManager.instance.get_StageTableData(_stageIndex).bossMonIndex;
				if (nMonID > 0) 
				{
					// The asset ID divided by 10 picks the collection. For example, assetID 1230
					// gives 123, which is above 121, so Unit_2 is used, while 1210 gives 121 and
					// Unit_1.
					int nAssetAuxNum = TableDataManager.instance.get_UnitTable(nMonID).assetID/10;
					MoneyType type =  nAssetAuxNum > 121 ? MoneyType.Unit_2 : MoneyType.Unit_1;

                    // Raid-boss groups skip this load because set_WorldBoss loads a boss icon
                    // collection instead.
                    if (!UtilMain.Check_RaidBossType(TempMonGroupType))
                    {
					    m_sImgName = AssetManager.instance.LoadSpriteCollection(type, unitIconImgLoadComDel);
                    }
				}

				// Shows one star per earned star, so starNum 2 shows stars 0 and 1 and hides star
				// 2. m_StarImg must have at least three entries.
				for (int i = 0; i < 3; i++ ) {
					m_StarImg[i].gameObject.SetActive((starNum > i));
				}

                m_OutLineImg.SetSprite(TextData.getSpriteName(TextData.Storymode, (starNum > 0) ? TextData.StoryOutLine_C_S : TextData.StoryOutLine_S_S));
			}

            // This runs for both stage types in the Normal dungeon, after either branch above.
            m_NormalStageBackImg.SetSprite(TextData.getSpriteName(TextData.Storymode, (starNum <= 0) ? TextData.StoryBGM_S_N : TextData.StoryBGM_C_N));
		}
        
        else if (_dungeonType == DungeonType.Elite || _dungeonType == DungeonType.TribeDungeon || _dungeonType == DungeonType.CaptureDungeon)
        {
			if (_stageType == StageType.Normal) 
			{
				m_NormalStageBackImg.SetSprite(TextData.getSpriteName(TextData.Storymode, (_dungeonType == DungeonType.TribeDungeon) ? TextData.StoryBGM_C_N : TextData.StoryBGM_E_N));
				// In these dungeons, a normal stage is made unclickable whatever its star count.
				// Dungeon types not listed here get no sprite setup at all.
				Destroy(m_NormalStageObj.collider);
                Destroy(m_NormalStageObj.GetComponent<tk2dUITweenItem>());
                Destroy(m_NormalStageBtn);
			}
            else
            {
                m_UnitIconImg.gameObject.SetActive(false);
				int nMonID = TableDataManager.instance.get_StageTableData(_stageIndex).bossMonIndex;
				if (nMonID > 0) 
				{
					int nAssetAuxNum = TableDataManager.instance.get_UnitTable(nMonID).assetID/10;
					MoneyType type =  nAssetAuxNum > 121 ? MoneyType.Unit_2 : MoneyType.Unit_1;

                    if (!UtilMain.Check_RaidBossType(TempMonGroupType))
                    {
					    m_sImgName = AssetManager.instance.LoadSpriteCollection(type, unitIconImgLoadComDel);
                    }
				}
                
                m_OutLineImg.SetSprite(TextData.getSpriteName(TextData.Storymode, TextData.StoryOutLine_CE_S));

                for (int i = 0; i < 3; i++)
                {
                    m_StarImg[i].gameObject.SetActive((starNum > i));
                }
			}
        }

        // The WorldBoss group is checked first, so it gets the middle-boss look and a 0.7 scale
        // even if Check_RaidBossType would also accept it. Raid bosses keep their current scale,
        // and every other group is scaled to 0.7.
        if (TempMonGroupType == MonGroupType.WorldBoss)
        {
            set_MiddleBoss();
            transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
        }
        else if (UtilMain.Check_RaidBossType(TempMonGroupType))
            set_WorldBoss();
        else
        {
            transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
        }

        // The extra-reward marker is considered for every stage except normal stages of the Elite,
        // Tribe and Capture dungeons.
        bool bExtraReward = true;

        // 일반전은 별 별개 해금에 표시하지 않음
        if (_dungeonType == DungeonType.Elite || 
            _dungeonType == DungeonType.TribeDungeon || _dungeonType == DungeonType.CaptureDungeon)
        {
            if (_stageType == StageType.Normal)
            {
                bExtraReward = false;
            }
        }

        if(bExtraReward)
        {
            m_ExtraRewardTable = TableDataManager.instance.get_StageExtraReward(m_nStageIndex);

            if (m_ExtraRewardTable != null)
            {
                // The marker prefab is created only when the stage has a reward table entry and
                // the user's flag for that stage is false. It is then parented under this icon and
                // placed by stage index.
                if (UserMain.instance.get_StageExtraReward(m_nStageIndex) == false )
                {
                    var obj = Instantiate(Resources.Load("UI_RH/WorldMapUI/StageExtraReward")) as GameObject;
                    m_ExtraRewardObj = obj.GetComponent<StageExtraRewardObj>();
                    m_ExtraRewardObj.transform.parent = this.transform;
                    m_ExtraRewardObj.set_IconPos(m_nStageIndex);
                }
            }
        }
	}

    void set_MiddleBoss()
    {
        m_OutLineImg.SetSprite("Grade_4");
        m_OutLineImg.transform.localPosition = new Vector3(m_OutLineImg.transform.localPosition.x, 16.0f, m_OutLineImg.transform.localPosition.z);
    }

    /// <summary>
    /// 월드 보스 용 미니 오브젝트
    /// </summary>
    void set_WorldBoss()
    {
        // Frees any collection this icon still holds first, so m_sImgName never loses track of an
        // earlier load when the boss icon load replaces it.
        release_Icon();

        m_OutLineImg.transform.localPosition = new Vector3(m_OutLineImg.transform.localPosition.x, m_OutLineImg.transform.localPosition.y, -0.1f);

        m_OutLineImg.SetSprite(string.Format(TextData.Storymode, TextData.StoryOutLine_WB));
        m_UnitIconImg.gameObject.SetActive(false);
        
        // The returned name is kept for release_Icon, and imageLoadComDel shows the icon once the
        // load finishes.
        m_sImgName = AssetManager.instance.LoadBossIconSpriteCollection(imageLoadComDel);

        m_UnitIconImg.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
        m_UnitIconImg.gameObject.transform.localPosition = new Vector3(m_UnitIconImg.gameObject.transform.localPosition.x, 12.0f, -5.0f);

        if (m_MonTable != null )
        {
            // The listed asset IDs override the position set just above, and some also rotate the
            // icon. Unlisted IDs and the empty group keep that default position.
            switch (m_MonTable.assetID)
            {
                case 6410:  // 월드 보스 버프린 1
                case 6450:  // 월드 보스 버프린 2
                case 6490:  // 월드 보스 버프린 3
                    {
                        m_UnitIconImg.gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 12.0f));
                        m_UnitIconImg.gameObject.transform.localPosition = new Vector3(14.0f, 12.0f, m_UnitIconImg.gameObject.transform.localPosition.z);
                    } break;

                case 6420:
                case 6460:
                case 6500:
                    {
                        m_UnitIconImg.gameObject.transform.localPosition = new Vector3(0.0f, 24.0f, m_UnitIconImg.gameObject.transform.localPosition.z);
                    } break;

                case 6430:
                case 6470:
                case 6510:
                    {
                        m_UnitIconImg.gameObject.transform.localPosition = new Vector3(4.5f, 21.0f, m_UnitIconImg.gameObject.transform.localPosition.z);
                    } break;

                case 6440:
                case 6480:
                case 6520:
                    {
                        m_UnitIconImg.gameObject.transform.localPosition = new Vector3(13.3f, 16.87f, m_UnitIconImg.gameObject.transform.localPosition.z);
                    } break;

                case 6610:      // 불멸자
                case 6640:      // 불멸자
                case 6670:      // 불멸자
                    {

                    } break;
            }
        }

        m_WorldBossMarkObj.SetActive(true);
        // The stars are moved to y -110 for the world-boss layout.
        m_StarObjTr.localPosition = new Vector3(m_StarObjTr.localPosition.x, -110.0f, m_StarObjTr.localPosition.z);
    }

    /// <summary>
    /// Completion callback for the boss icon load: the sprite name is the asset ID divided by 10,
    /// so 6410 gives "641", and a null m_MonTable gives "0". The null check skips the work if the
    /// sprite has been destroyed before the load finishes.
    /// </summary>
    void imageLoadComDel(string _imgName)
    {
        if (m_UnitIconImg != null)
        {
            m_UnitIconImg.gameObject.SetActive(true);
            int monAssetID = 0;

            if (m_MonTable != null)
                monAssetID = m_MonTable.assetID;

            AssetManager.instance.setAssetSprite(_imgName, m_UnitIconImg, (monAssetID / 10).ToString());
        }
    }

    // 몹 이미지 셋팅
	void unitIconImgLoadComDel(string _imgName)
	{
		if(m_UnitIconImg != null)
		{
			m_UnitIconImg.gameObject.SetActive(true);
			int nMonID = TableDataManager.instance.get_StageTableData(m_nStageIndex).bossMonIndex;
			int asset = TableDataManager.instance.get_UnitTable(nMonID).assetID / 10;
			AssetManager.instance.setAssetSprite(_imgName, m_UnitIconImg, asset.ToString());
		}
	}

    /// <summary>
    /// Has no effect when no reward marker was created in set_StageIcon.
    /// </summary>
    public void Refresh_ExtraReward()
    {
        if (m_ExtraRewardObj != null)
            m_ExtraRewardObj.refresh_State();
    }

    public void Release()
    {
        // release_Icon clears the name after releasing it, so a second call does not release the
        // same asset again.
        release_Icon();

        if (m_ExtraRewardObj != null)
            m_ExtraRewardObj.Release();
    }

    void release_Icon()
    {
        if (!string.IsNullOrEmpty(m_sImgName))
        {
            AssetManager.instance.ReleaseAsset(m_sImgName);
        }

        m_sImgName = null;
    }

	// Use this for initialization
	void Start () {
		m_BossStageBtn.OnClick += stage_ClickUI;

		// set_StageIcon may already have destroyed this button, and Unity's equality reports a
		// destroyed component as null, so the handler is then not attached.
		if(m_NormalStageBtn != null)
			m_NormalStageBtn.OnClick += stage_ClickUI;
	}

	void stage_ClickUI()
	{
		// Relies on set_StageIcon having stored the delegate before any click.
		m_StageEventDel(m_nStageIndex ,m_DungeonType);
	}

	public GameObject GetStageObject()
	{
        // Returns whichever body set_StageIcon activated, with any non-Boss type mapped to the
        // normal body.
        return m_StageType == StageType.Boss ? m_BossStageObj : m_NormalStageObj;
	}
}
