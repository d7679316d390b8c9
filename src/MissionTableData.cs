/*
 * Parses one mission table row and splits its index into type, main category and sub category by
 * bit ranges. Goal and reward fields are exposed read-only, while the level and experience
 * properties are set from outside the constructor. The display text is built lazily from the
 * mission code table and then cached.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionTableData
{    
	//미션아이디
    private int m_nMsnIdx;
	//미션코드
    private int m_nMsnCd;
	//이전 미션 아이디
    private int m_nBfMsnIdx;
	//목표카운트
    private int m_nGlCnt;
	//보상타입
    private MoneyType m_nItTp;
	//보상아이템
    private int m_nItIdx;
	//보상수량
    private int m_nItNum;

    private MissionType     m_type;
    private int             m_nMainCategory;
    private int             m_nSubCategory;

    private int             m_nDoubleVipLv;

    public bool             m_bUIShow;

    private string          m_infoText = null;

    /// <summary>
    /// Expects nine values: index, code, previous index, goal count, reward type, reward index,
    /// reward count, a UI flag where only 1 means true, and the double VIP level.
    /// </summary>
    public MissionTableData(List<object> values)
    {
		int i = 0;
		
        this.m_nMsnIdx  = System.Convert.ToInt32(values[i++]);

        // Bits 13 and up give the type, bits 7 to 12 the main category and bits 0 to 6 the sub
        // category; e.g. 16514 gives type 2, main 1, sub 2.
        m_type = (MissionType)(m_nMsnIdx >> 13);
        m_nMainCategory = (m_nMsnIdx - ((int)m_type << 13)) >> 7;
        m_nSubCategory = (m_nMsnIdx - ((int)m_type << 13)) - (m_nMainCategory << 7);


        this.m_nMsnCd   = System.Convert.ToInt32(values[i++]);

        this.m_nBfMsnIdx= System.Convert.ToInt32(values[i++]);

        this.m_nGlCnt   = System.Convert.ToInt32(values[i++]);

        this.m_nItTp    = (MoneyType)System.Convert.ToInt32(values[i++]);

        this.m_nItIdx   = System.Convert.ToInt32(values[i++]);

        this.m_nItNum   = System.Convert.ToInt32(values[i++]);

        this.m_bUIShow   = System.Convert.ToInt32(values[i++]) == 1;

        this.m_nDoubleVipLv = System.Convert.ToInt32(values[i++]);
    }

    /// <summary>
    /// The constructor does not fill this, so it stays 0 until set; with 0, isLvLock returns false
    /// for any non-negative player level.
    /// </summary>
    public int openLv
    {
        get;
        set;
    }

    public int closeLv
    {
        get;
        set;
    }

    public int getExp
    {
        get;
        set;
    }

    public int idx
    {
        get { return m_nMsnIdx; }
    }

    public int BfMsnIdx
    {
        get { return m_nBfMsnIdx; }
    }
    public int GlCount
    {
        get { return m_nGlCnt; }
    }
    public MoneyType moneyType
    {
        get { return m_nItTp; }
    }
    public int rewardIdx
    {
        get { return m_nItIdx; }
    }
    public int rewardNum
    {
        get { return m_nItNum; }
    }

    public MissionType type
    {
        get { return m_type; }
    }

    public int mainCategory
    {
        get { return m_nMainCategory; }
    }

    public int subCategory
    {
        get { return m_nSubCategory; }
    }

    public int code
    {
        get { return m_nMsnCd; }
    }

    public bool uiShow
    {
        get { return m_bUIShow; }
    }

    public int doubleVipLv
    {
        get { return m_nDoubleVipLv; }
    }

    public string missionText
    {
        get
        {
            // If no code table row exists the text stays null, so the lookup is tried again on the
            // next read.
            if (m_infoText == null)
            {
                MissionCodeTable mCodeTable = TableDataManager.instance.get_MissionCodeTable(m_nMsnCd);

                if (mCodeTable != null)
                {
                    m_infoText = TextData.getMissionText(mCodeTable.text, mCodeTable.replaceIndex, m_nGlCnt);
                }
            }

            return m_infoText;
        }
    }

    public bool isLvLock(int _nPlayerLv)
    {
        return openLv > _nPlayerLv;
    }

    public bool isLoginMissionType(LoginMissionType _type)
    {
        // Compares the main category bits of the index with the enum's integer value.
        return m_nMainCategory == (int)_type;
    }
}
