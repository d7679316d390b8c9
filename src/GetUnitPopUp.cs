/*
 * Presents a newly gained unit. initPopUp expects the popup data to be a list of table ID, star
 * level and piece count; it shows the guide text only when the piece count is non-zero and starts
 * loading the unit asset. UnitLoadComDel then builds the model, and UnitPoseDel plays its pose.
 * Closing by the mask or the device back goes through OutEvent, which releases the loaded asset
 * and advances the tutorial when one is playing. The board button fetches the unit's board data
 * before closing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GetUnitPopUp : PopupControl
{
    public TextLabel m_GuideText;
    public tk2dUIItem m_Mask;
    public TextMesh   m_unitName;
    public Transform  m_uiStarEffTrans;

    private string m_UnitAssetName;
    private GameObject m_UnitObj;
    private Animation m_UnitAni;

    private GetUnitEndDel m_EndDel;
    private int m_nTableID = 0;

    public Transform m_UnitTr;

    public tk2dUIItem m_boardBtn;

    private UnitStarEffUI m_pUnitStarEff;

    public override void initPopUp(PopupData _popupData)
    {
        base.initPopUp(_popupData);

        // With no popup data, nothing is wired or loaded, so the mask and the board button do
        // nothing.
        if (m_pPopupData.popupObj == null) return;

        List<object> pDataList = (List<object>)m_pPopupData.popupObj;

        m_nTableID = System.Convert.ToInt32( pDataList[0] );

        int nStarLv = System.Convert.ToInt32( pDataList[1] );
        int nPieces = System.Convert.ToInt32( pDataList[2] );

        m_Mask.OnClick += OutEvent;
        m_boardBtn.OnClick += TouchUnitBoard;

        if ( 0 != nPieces )
        {
            m_GuideText.gameObject.SetActive( true );

            m_GuideText.text = string.Format(TextData.GachaUIText[6], nStarLv, nPieces);
        }
        else
        {
            m_GuideText.gameObject.SetActive(false);
        }

        m_unitName.text = TableDataManager.instance.get_UnitTable( m_nTableID ).name;

        m_UnitAssetName = TableDataManager.instance.get_UnitTable(m_nTableID).assetID.ToString();
        AssetManager.instance.LoadUnit(m_UnitAssetName, UnitLoadComDel);

        // The star effect is created once per popup instance; later calls only give it a new star
        // level.
        if ( m_pUnitStarEff == null )
        {
            m_pUnitStarEff = EffectManager.instance.addUIOneShotEffect( "UI_StarTrans1", m_uiStarEffTrans, Vector3.zero ).GetComponent<UnitStarEffUI>();
        }

        m_pUnitStarEff.SetStar( nStarLv );

        // Hidden during a tutorial, so only the mask closes the popup there.
        m_boardBtn.gameObject.SetActive(!TutoManager.instance.IsPlay);
    }

    private void UnitLoadComDel(string _name)
    {
        m_UnitObj = UnitManager.instance.make_GUIUnit(_name, Vector3.zero, new Vector3(0.0f, 180.0f, 0.0f), m_UnitTr, TextData.GUILayer, false);

        if (m_UnitObj != null)
        {
            // The model is turned 180 degrees about Y and scaled by 80, and its idle animation
            // loops until UnitPoseDel plays the pose.
            m_UnitObj.transform.localScale = new Vector3(80.0f, 80.0f, 80.0f);

            m_UnitAni = m_UnitObj.GetComponentInChildren<Animation>();

            m_UnitAni.wrapMode = WrapMode.Loop;

            m_UnitAni.Play( TextData.Unit_AniName[(int)Unit_Ani.IDLE_RTTON] );

            StartCoroutine( UnitPoseDel() );
        }
    }

    /// <summary>
    /// After 0.5 s of idle, cross-fades once into the restrict animation, adds the get-unit effect
    /// 0.35 s later, and queues idle to resume when that animation ends.
    /// </summary>
    private IEnumerator UnitPoseDel()
    {
        yield return new WaitForSeconds( 0.5f );

        m_UnitAni[TextData.Unit_AniName[(int)Unit_Ani.RESTRICT]].wrapMode = WrapMode.Once;

        m_UnitAni.CrossFade( TextData.Unit_AniName[(int)Unit_Ani.RESTRICT] );

        yield return new WaitForSeconds( 0.35f );

        EffectManager.instance.addUIOneShotEffect( "promotion_GetUnit", m_UnitTr, Vector3.zero );

        m_UnitAni.CrossFadeQueued( TextData.Unit_AniName[(int)Unit_Ani.IDLE_RTTON] );
    }

    private void OutEvent()
    {
        AssetManager.instance.ReleaseAsset( m_UnitAssetName );

        TouchOkButton();
        // 튜토리얼 획득일때 다음으로.
        if(TutoManager.instance.IsPlay)
            TutoManager.instance.TutoNext();
    }

    // The device back closes it as its mask does.
    public override void TouchBackButton()
    {
        OutEvent();
    }

    // 도감 정보 받기.
    private void TouchUnitBoard()
    {
        // The table ID is stored on UnitBoardMain before the request; the reply handler passes the
        // data there and then closes this popup.
        UnitBoardMain.instance.nTableID = m_nTableID;
        NetManager.instance.Send_UnitBoardList( UnitBoardMain.instance.nTableID, reciveBoardData );
    }
    private void reciveBoardData( Dictionary<string, object> _pData )
    {
        UnitBoardMain.instance.reciveBoardData( _pData );
        OutEvent();
    }
}
