/*
 * Shows one member slot in a raid waiting room: nickname, level, room-master and ready marks, and
 * either a loaded 3D unit model with its level and job icon or an empty-slot text. set_ListItem
 * compares the slot index with RaidManager's room-master and own-unit indexes to mark the master,
 * color the own name and decide whether the unit change button shows. The current asset ID and
 * name are cached, so the model is reloaded only when the asset changes, and Release destroys the
 * model and frees the asset. Both buttons pass the slot index to the delegates given to
 * set_ListItem.
 */
using UnityEngine;

public class RealRaidEnterListItem : MonoBehaviour 
{


	public GameObject 		m_UnitInfoObj;
	public tk2dTextMesh 	m_UnitLevelText;
	public tk2dSprite 		m_JobTypeSp;
	public Transform 		m_UnitObjTr;
	private GameObject  	m_UnitObj;
	public GameObject 		m_Effect;
	public TextMesh 		m_UserLevelText;
	public TextReSize		m_UserNickName;
	public EasyFontTextMesh m_UserStateText;
	public GameObject		m_UserStateObj;
	public GameObject		m_RoomMasterMark;
	public GameObject		m_ReadyMark;
	public tk2dUIItem 		m_KickoutBtn;
	public tk2dUIItem		m_UnitChangeBtn;

	private RaidUserData 	m_RaidUserData;
	private int 			m_nRaidIndex;
	private bool 			m_bRoomMaster;
	private bool			m_bMy;
	private bool			m_bReady;
	
	/// <summary>
	/// Asset ID of the model currently shown or loading; 0 means none, which forces the next load.
	/// </summary>
	private int 			m_nUnitAssetID;
	private string 			m_UnitAssetName;
	
	private Delegate_Int 	m_UnitChangeDel;
	private Delegate_Int  	m_KickoutDel;
	
	RaidUserData raidUserData {
		get { return m_RaidUserData; 	}
	}
	
	int raidIndex {
		get { return m_nRaidIndex;		}
	}
	
	bool bRoomMaster {
		get { return m_bRoomMaster; 	}
	}
	
	bool bMy {
		get { return m_bMy; 			}
	}

	public void Start ()
	{
		m_UnitChangeBtn.OnClick += UnitChangeBtnUI;
		m_KickoutBtn.OnClick += KickoutBtnUI;

	}

	public void set_ListItem(RaidUserData _data, int _index, Delegate_Int _unitChangeDel, Delegate_Int _kickoutDel)
	{
		
		m_UnitChangeDel = _unitChangeDel;
		m_KickoutDel = _kickoutDel;
		
		m_RaidUserData = _data;
		m_nRaidIndex = _index;
		
		m_bRoomMaster = (RaidManager.instance.RoomMasterIdx == raidIndex);
		m_RoomMasterMark.SetActive(bRoomMaster);
		m_bMy = RaidManager.instance.MyUnitIndex == raidIndex;
		m_UserNickName.color = m_bMy ? Color.yellow : Color.white;
		
		m_UserLevelText.text = raidUserData.UserLevel.ToString();
		m_UserNickName.text =  raidUserData.NickName;	

		// A missing unit or a table ID of 0 counts as an empty slot, and any model shown before is
		// released.
		if( raidUserData.unit == null || raidUserData.unit.unitTableID == 0 ){
			Release();
			m_UnitInfoObj.SetActive(false);
			m_UserStateText.gameObject.SetActive(true);
			m_UserStateText.Text = TextData.RaidText[0];
			m_Effect.SetActive(false);
		} else {
			m_UserStateText.gameObject.SetActive(false);
			m_UnitInfoObj.SetActive(true);
			m_UnitLevelText.text = TextData.FormatText(TextData.StatInfoText[16], raidUserData.unit.level );
			m_JobTypeSp.SetSprite( TextData.FormatText( TextData.JobTypeIcon, 
			                                            (int)raidUserData.unit.unitTableData.attackType ) );
			m_Effect.SetActive( true );
			
			load_UnitObj();
		}
		
		m_bReady = _data.ReadyFlg;
		// A ready flag without a unit is only logged; the row is still drawn.
		if(m_bReady && raidUserData.unit == null)
		{
			Debug.LogError("Ready Error : m_bReady == true && raidUserData.unit == null");
		}

		m_ReadyMark.SetActive(m_bReady);
		
		// Only the own slot can show the change button, and only while not ready; other slots hide
		// it here.
		if( m_nRaidIndex != RaidManager.instance.MyUnitIndex) {
			m_UnitChangeBtn.gameObject.SetActive(false);				
		} else {
			m_UnitChangeBtn.gameObject.SetActive(!m_bReady);
		}
	}
	
	

	public void set_ActiveKickoutBtn(bool _bActive)
	{
		m_KickoutBtn.gameObject.SetActive(_bActive);
	}

	public void set_ActiveHeroChangeBtn(bool _bActive)
	{
		m_UnitChangeBtn.gameObject.SetActive(_bActive);
	}

	/// <summary>
	/// Called when AssetManager finishes loading; spawns the model turned 180 degrees under
	/// m_UnitObjTr on the GUI layer and queues the idle animation.
	/// </summary>
	private void unitLoadComDel(string _name)
	{
		m_UnitObj = UnitManager.instance.make_GUIUnit( _name, Vector3.zero, new Vector3(0,180,0), m_UnitObjTr, TextData.GUILayer, false );
		if( m_UnitObj != null )
		{
			Animation _UnitAni = m_UnitObj.GetComponentInChildren<Animation>();
			if( _UnitAni != null )
			{
				_UnitAni.CrossFadeQueued( TextData.Unit_AniName[(int)global::AniState.IDLE] );
			}
		}
	}
	
	private void load_UnitObj()
	{
		// An unchanged asset ID means the model is already shown or loading, so nothing reloads
		// and no sound plays; a new ID releases the old model first.
		if( m_nUnitAssetID != raidUserData.unit.assetID )
		{
			SoundManager.instance.playFxSound(SoundIndex.equip);
			Release();
			
			m_nUnitAssetID = raidUserData.unit.assetID;
			m_UnitAssetName = raidUserData.unit.assetID.ToString();
			AssetManager.instance.LoadUnit( m_UnitAssetName, unitLoadComDel);
		}
	}
	
	public void Release()
	{
		if( m_UnitObj != null ) Destroy(m_UnitObj);
		// Resetting the ID makes the next load_UnitObj reload even the same asset.
		m_nUnitAssetID = 0;
		if(!string.IsNullOrEmpty(m_UnitAssetName))
		{
			AssetManager.instance.ReleaseAsset(m_UnitAssetName);
			m_UnitAssetName = null;
		}
	}
	
	private void UnitChangeBtnUI()
	{
		if( m_UnitChangeDel != null )
		{
			m_UnitChangeDel(raidIndex);
		}
	}
	
	private void KickoutBtnUI()
	{
		if( m_KickoutDel != null )
		{
			m_KickoutDel(raidIndex);
		}
	}

}
