/*
 * Shows a unit's current special skill and rolled special skill for one slot, with the choice to
 * commit, cancel or retry. Commit sends the choice to the server, and the reply updates the unit,
 * closes with Yes and refreshes the unit main screen. Retry checks GoBell funds and closes with OK
 * and value 2. The static RetryFlag is read and cleared on first init; when set, it applies a 10%
 * discount and skips the unit icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitSpSkillComitPopup : PopupControl
{
    int Price = 0;
    bool SaleFlag = false;

    public GameObject RandAniParent;
    public GameObject RandResultParent;

    int m_nSpcSkIdx = 0;
    UnitData m_nUnitData;
    public GameObject PrefabSkillInfo;

    public tk2dUIItem StopBtn;
    public tk2dUIItem RetryBtn;
    public tk2dUIItem ComitBtn;
    public tk2dUIItem CancleBtn;

    public TextMesh ChangeAskText;

    public ParticleSystem resultEffect;

	public TextMesh MainTitleText;
    public TextMesh[] TitleLst;
    public GameObject SaleObject;
    public TextMesh PriceText;

    public Transform UnitIconParent;
    Unit_IconObj m_unitIcon;

    public Transform[] ResultSkilParent;
    UnitSpSkillBookListItem[] SkillIcon = new UnitSpSkillBookListItem[2];

    #region Override_Func
    /// <summary>
    /// Being static, the flag outlives popup instances and is consumed by the next first init.
    /// </summary>
    public static bool RetryFlag = false;
    public override void initPopUp(PopupData _popupData)
    {
        base.initPopUp(_popupData);

        // popupObj carries the UnitData and popupObj2 carries the special skill slot index.
        m_nUnitData = ( UnitData )_popupData.popupObj;

        m_nSpcSkIdx = ( int )_popupData.popupObj2;

        ChangeAskText.text = TextData.PopUpText[109];

        if (m_bInit == false)
        {
            m_bInit = true;

            SaleFlag = RetryFlag;
            RetryFlag = false;

            MainTitleText.text = TextData.PopUpText[113];

            // With the sale, the price is 90% truncated to int; for example 1005 becomes 904.
            Price = (int)(SaleFlag ? DefineClass.get_SPC_SK_PRICE( m_nSpcSkIdx ) * 0.9 : DefineClass.get_SPC_SK_PRICE( m_nSpcSkIdx ));
            PriceText.text = Price.ToString();
            SaleObject.SetActive(SaleFlag);

            RetryBtn.OnClick += Touch_RetryRandSkill;
            ComitBtn.OnClick += Touch_YesSkill;
            CancleBtn.OnClick += Touch_NoSkill;

            TitleLst[0].text = TextData.PopUpText[111];
            TitleLst[1].text = TextData.PopUpText[112];

            InitResultUI();

            SetChangeUI(true);

            if (SaleFlag == false)
            {
                m_unitIcon = UIManager.instance.MakeUnitIconObj(UnitIconParent, Vector3.zero);
                m_unitIcon.set_UnitData(m_nUnitData);
            }
        }
    }

    /// <summary>
    /// Releases both skill rows and the unit icon and nulls them before the base release.
    /// </summary>
    public override void Release()
    {
        for (int i = 0; i < SkillIcon.Length; i++)
        {
            if (SkillIcon[i] != null)
            {
                SkillIcon[i].Release();
            }
            SkillIcon[i] = null;
        }

        if (m_unitIcon != null)
        {
            m_unitIcon.Release();
        }
        m_unitIcon = null;

        base.Release();
    }

    #endregion
    
    #region GameSet_Func
    void SetChangeUI(bool _resultShow)
    {
        // Switches between the roll animation and the result view; the result effect plays only
        // when results are shown.
        RandAniParent.SetActive(_resultShow == false);
        RandResultParent.SetActive(_resultShow);

        if (_resultShow == true)
        {
            resultEffect.Play();
        }
    }

    void InitResultUI()
    {
        // Row 0 shows the current skill from spSkillIdx and row 1 the rolled skill from
        // SvSpSkillIdx; SkillIcon holds two entries.
        for (int i = 0; i < ResultSkilParent.Length; i++)
        {
            SkillIcon[i] = ResultDetailInfo(ResultSkilParent[i]);

            int tempIdx = 0;

            if (i == 0)
                tempIdx = ( int )m_nUnitData.spSkillIdx[ m_nSpcSkIdx ];
            else
                tempIdx = ( int )m_nUnitData.SvSpSkillIdx[ m_nSpcSkIdx ];
            
            SkillTableData skTable = null;
            // An index of 0 means no skill, and that row gets null data.
            if( tempIdx != 0 )
            {
                skTable = TableDataManager.instance.get_SkillTableData( tempIdx );
            }
            // With no current skill, the cancel button is hidden and commit moves to the centre.
            if( i == 0 && tempIdx == 0 )
            {
                CancleBtn.gameObject.SetActive( false );

                Vector3 pos = ComitBtn.transform.localPosition;
                pos.x = 0;
                ComitBtn.transform.localPosition = pos;
            }
            SkillIcon[i].setData( skTable );
        }
    }

    UnitSpSkillBookListItem ResultDetailInfo(Transform _parent)
    {
        GameObject tempObj = ( GameObject )Instantiate( PrefabSkillInfo );
        Transform spObj = tempObj.transform;
        spObj.parent = _parent;
        spObj.localScale = Vector3.one;
        spObj.localPosition = Vector3.zero;

        return tempObj.GetComponent<UnitSpSkillBookListItem>();
    }
    #endregion


    #region Touch_Func
    // The rolled skill waits for the player's choice: the device back doesn't answer it.
    public override void TouchBackButton()
    {
    }

    void Touch_YesSkill()
    {
        // Sends the unit table ID and slot; Recv_CmtSpcIdx runs on the reply.
        NetManager.instance.Send_CmtSpcIdx(m_nUnitData.unitTableID, m_nSpcSkIdx, Recv_CmtSpcIdx );
    }

    void Recv_CmtSpcIdx(Dictionary<string, object> _data)
    {
		m_nUnitData.SetSvSpcLst( _data );

        sendPopResult(PopResult.Yes);

        UIBase tempBase = UIManager.instance.NowUiBase();
        if (tempBase != null && tempBase.uiInfoType == UI_InfoType.Unit_Main)
        {
            UI_UnitMain tempUI = tempBase.GetComponent<UI_UnitMain>();
            tempUI.RefreshUnitStat();
        }
    }

    void Touch_NoSkill()
    {
        sendPopResult(PopResult.No, 0);
    }

    void Touch_RetryRandSkill()
    {
        // Returns without closing when checkPlayerPoint rejects the price.
        if (!UserMain.instance.checkPlayerPoint(MoneyType.GoBell, Price)) return;

        sendPopResult(PopResult.OK, 2);
    }
    #endregion
}
