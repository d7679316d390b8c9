/*
 * Shows one unit's portrait card. The card can be filled from a player's UnitData, from table data
 * or from a bare ID, and each path sets the border by upgrade grade, the level text, the masks and
 * a transcend badge before the portrait sprite is loaded asynchronously. Particle effects based on
 * evolution are created and replaced as child objects, and are removed through set_Effect,
 * set_GetPopUpUnit or hide_Effect. A press that does not drift 20 units vertically before release
 * counts as a tap. A tap sets GameData.PartySelectUnit to m_Data and calls whichever click
 * delegates are registered.
 */
using UnityEngine;

public delegate void UnitIcon_ClickDel(Unit_IconObj _obj);
public delegate void PartyIcon_ClickDel();

public class Unit_IconObj : MonoBehaviour
{	
	[Header("[Transcend Count]")]
	public UnityEngine.GameObject	TranscendCntObj	= null;
	public UnityEngine.TextMesh		TxtTranscendCnt	= null;
	
	/// <summary>
	/// Only the UnitData overloads assign this; set_Effect, SetTranscendCnt and setAtkType skip
	/// their unit-specific work while it is null.
	/// </summary>
	public	UnitData				m_Data		= null;

	private	    int                 m_TableID	= 0;
	/// <summary>
	/// Holds the asset ID divided by 10 with integer division, so an asset ID of 1234 gives 123. It
	/// names the sprite inside the collection and picks which collection set_LoadImg loads.
	/// </summary>
	private	    int                 m_AssetID	= 0;
	public	    bool                m_bIsSelect	= false;

	public		tk2dSprite			m_UnitIcon		= null;
	public		tk2dSprite			m_Border		= null;

	public		tk2dTextMesh		m_Level			= null;

	public		GameObject			m_Mask			= null;

	public		GameObject			m_Mask2			= null;

	private		GameObject			m_StarEffect	= null;
	private		GameObject			m_GlowEffect	= null;
	private		GameObject			m_EvolEffect	= null;

	public		TextLabel			m_UnitName		= null;

	public		int					m_GradeCompare	= 0;

	public tk2dUIItem	m_UnitIconObj		= null;
	private UnitIcon_ClickDel	m_UnitDel	= null;
	private PartyIcon_ClickDel	m_PartyDel	= null;

	public GuildTeamTypeIcon	m_GuildTeamTypeIcon = null;

	public tk2dSprite			m_KillIcon		= null;

	/// <summary>
	/// Name returned by the asset manager for the loaded collection; Release hands it back and
	/// clears it.
	/// </summary>
	private string				m_sAssetTexName	= null;

	public tk2dSprite			m_upDownArrow	= null;	// up : down
	public tk2dSprite			m_atkTypeIcon	= null;	// main : wizard

	public tk2dSprite			m_TribeIcon		= null;

	public int tableID	{ get { return m_TableID; } set { m_TableID = value; } }

	private  int				m_nLevel			=	0;

	public int levelNum { get { return m_nLevel; } }

	void Start()
	{
		m_UnitIconObj.OnDown	+= Touch_Down;
		m_UnitIconObj.OnRelease	+= Touch_Release;
	}
	
	public void Release()
	{
		if(!string.IsNullOrEmpty(m_sAssetTexName))
		{
			AssetManager.instance.ReleaseAsset(m_sAssetTexName);
		}

		m_sAssetTexName		= null;
	}

	public void Refresh(UnitData _data)
	{
		set_Effect();
	}
	
	public void set_UnitData(int _index)
	{	
		// Only the portrait is set here; the table ID and m_Data keep their current values.
		m_AssetID = _index/10;
		set_CheckSelect(false);
		
		m_Level.gameObject.SetActive(false);
		m_Mask2.SetActive(true);

		SetTranscendCnt(false);
		
		set_LoadImg();
	}

	public void set_ClickDel(UnitIcon_ClickDel _del)
	{	
		m_UnitDel = _del;	
	}
	
	public void set_UnitData(UnitData _data)
	{		
		m_Data = _data;
		m_TableID = _data.unitTableID;
		m_AssetID = _data.assetID/10;
		
		set_CheckSelect(false);

		// A nonzero upgrade grade gets its matching border, a visible level and no dimming mask.
		// Grade 0 uses the fixed border 13, hides the level and turns the mask on.
		if(m_Data.upgradeNum != 0) 
		{
			string _str = TextData.getSpriteName(TextData.Hero_thumbnail, m_Data.upgradeNum);

			m_Border.SetSprite(_str);					
			m_Level.gameObject.SetActive(true);
			m_Level.text	= m_Data.level.ToString();
			m_Mask2.SetActive(false);

			SetTranscendCnt(true);
		}
		else
		{	
			m_Border.SetSprite(TextData.getSpriteName(TextData.Hero_thumbnail, 13));
			m_Level.gameObject.SetActive(false);
			m_Mask2.SetActive(true);

			SetTranscendCnt(false);
		}

		// Effects are applied before the portrait load starts; the load completes later in
		// unitTextureCompDel.
		set_Effect();
		
		set_LoadImg();		
	}

	public void set_GetPopUpUnit(UnitData _data)
	{
		// The full setup runs first, then the level, badge, glow and line effects are stripped,
		// leaving only the star effect from set_Effect.
		set_UnitData(_data);
		m_Level.gameObject.SetActive(false);
		SetTranscendCnt(false);

		if(m_GlowEffect != null)
		{
			GameObject.Destroy(m_GlowEffect);
			m_GlowEffect = null;
		}
		
		if(m_EvolEffect != null)
		{
			GameObject.Destroy(m_EvolEffect);
			m_EvolEffect = null;
		}
	}

	public void set_GuildBattleUnitData(UnitData _data, bool _bDie)
	{
		set_UnitData(_data);
		if(_bDie)
		{
			m_Mask2.SetActive(true);
			m_KillIcon.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// With no grade given, the border for grade 13 is used.
	/// </summary>
	public void set_UnitData(UnitTableData _data) { set_UnitData( _data, 13 ); }

	public void set_UnitData(UnitTableData _data, int nUpgrade)
	{
		m_TableID = _data.tableID;
		m_AssetID = _data.assetID/10;
			
		set_CheckSelect(false);

		m_Border.SetSprite( TextData.getSpriteName(TextData.Hero_thumbnail, nUpgrade) );
		
		if(m_StarEffect != null)
		{
			GameObject.Destroy(m_StarEffect);
			m_StarEffect = null;
		}
				
		m_Level.gameObject.SetActive(false);
		m_Mask2.SetActive(true);

		SetTranscendCnt(false);

		set_LoadImg();		
	}

	public void set_UnitData(UnitData _data, UnitIcon_ClickDel _del)
	{	
		// The delegate is stored before set_UnitData(UnitData) runs, and that call recomputes the
		// same asset ID and clears the selection mask.
		m_UnitDel		= _del;
		m_AssetID		= _data.assetID/10;
		set_UnitData(_data);		
	}
	
	public void set_UnitData(UnitData _data, PartyIcon_ClickDel _del)
	{
		m_PartyDel		= _del;
		m_AssetID		= _data.assetID/10;
		set_UnitData(_data);		
	}
	
	public void set_UnitData(int _tableID, int _Upgrade)
	{
		m_TableID		= _tableID;
		m_AssetID		= TableDataManager.instance.get_UnitTable(_tableID).assetID/10;
		m_GradeCompare	= _Upgrade;
		
		m_Border.SetSprite( TextData.getSpriteName(TextData.Hero_thumbnail, _Upgrade) );
		
		m_UnitName.gameObject.SetActive(true);
		m_UnitName.text = TableDataManager.instance.get_UnitTable(m_TableID).name;
		
		m_Level.gameObject.SetActive(false);
		SetTranscendCnt(false);
		
		if(m_StarEffect != null)
		{
			GameObject.Destroy(m_StarEffect);
			m_StarEffect = null;
		}
		
		set_LoadImg();
	}
	
	public void set_CheckGuildBattleSelect(bool _chk, bool bFirst)
	{
		m_Mask2.SetActive(_chk);
		m_bIsSelect = _chk;
		
		m_GuildTeamTypeIcon.set_CheckGuildBattleSelect(_chk, bFirst);
	}

	public void set_CheckBattle15Select(bool _chk, int _round)
	{
		m_Mask2.SetActive(_chk);
		m_bIsSelect = _chk;
		
		m_GuildTeamTypeIcon.set_CheckBattle15Select(_chk, _round);
	}

	public void SetServerWorldBossUse( bool _isUse )
	{
		m_Mask2.SetActive( _isUse );
	}

	public void set_CheckSelect(bool _chk)
	{
		m_Mask.SetActive(_chk);	
		m_bIsSelect = _chk;
	}

	public void set_Lock(bool _bLock)
	{
		m_Mask2.SetActive(_bLock);	
		// Locking drops both click delegates, so taps reach nothing until a delegate is set again.
		m_UnitDel		= null;
		m_PartyDel		= null;
		m_bIsSelect		= _bLock;
	}

	public	void set_MonthOutLine()
	{
		m_Border.SetSprite( TextData.getSpriteName(TextData.Item_Piece, 5) );
	}

	public void set_Level(int _lv)
	{
		m_Level.text = _lv.ToString();
		m_nLevel = _lv;
		// The transcend badge follows whatever visibility the level text already has.
		SetTranscendCnt(m_Level.gameObject.activeSelf);
	}

	public void hide_Level(bool _isHide)
	{
		m_Level.gameObject.SetActive(!_isHide);
		SetTranscendCnt(!_isHide);
	}
	
	private void set_Effect()
	{
		// Cards filled without a UnitData keep whatever effects they already have.
		if(m_Data == null)
			return;
		
		if(m_Data.evolutionNum > 0)
		{
			// For evolutionNum 4 this builds UI_StarCard_4, adds the glow (from 3) and adds
			// UI_Ch_Line_4 (from 4); glow and line are skipped in low mode.
			string _povFx = "UI_StarCard_" + m_Data.evolutionNum;
			if(m_StarEffect != null)
			{
				GameObject.Destroy(m_StarEffect);
				m_StarEffect = null;
			}
			
			m_StarEffect = EffectManager.instance.addUIOneShotEffect( _povFx, transform, new Vector3(0f, -40f, -6f) );
			
			ParticleSize _size ;
			if(m_Data.evolutionNum >= 3 && !Main.instance.isLowModeOption)
			{
				// The glow is created only when missing, so repeated refreshes keep a single glow.
				if(m_GlowEffect == null)
				{
					m_GlowEffect = EffectManager.instance.addUIOneShotEffect("UI_glow_00", transform, new Vector3(0f, 0f, -4f) );
					_size = m_GlowEffect.GetComponent<ParticleSize>();
					// ParticleSize receives the effect's world X scale, so the particles follow
					// the card's scaling.
					_size.SetSize(m_GlowEffect.transform.lossyScale.x);
				}
			}
			else
			{
				if(m_GlowEffect != null)
				{
					GameObject.Destroy(m_GlowEffect);
					m_GlowEffect = null;
				}
			}
			
			if(m_Data.evolutionNum >= 4 && !Main.instance.isLowModeOption)
			{
				string _evolFx = "UI_Ch_Line_" + m_Data.evolutionNum;
				
				// The previous line effect is removed before the new one is added.
				if(m_EvolEffect != null)
				{
					GameObject.Destroy(m_EvolEffect);
					m_EvolEffect = null;
				}
				m_EvolEffect = EffectManager.instance.addUIOneShotEffect( _evolFx, transform, new Vector3(0f, 0f, -5f) );
				
				_size = m_EvolEffect.GetComponent<ParticleSize>();
				_size.SetSize(m_EvolEffect.transform.lossyScale.x);
			}
			else
			{
				if(m_EvolEffect != null)
				{
					GameObject.Destroy(m_EvolEffect);
					m_EvolEffect = null;
				}
			}
		}
		else
		{
			if(m_StarEffect != null)
			{
				GameObject.Destroy(m_StarEffect);
				m_StarEffect = null;
			}
			if(m_GlowEffect != null)
			{
				GameObject.Destroy(m_GlowEffect);
				m_GlowEffect = null;
			}
			if(m_EvolEffect != null)
			{
				GameObject.Destroy(m_EvolEffect);
				m_EvolEffect = null;
			}
		}
	}
	
	public void hide_Effect()
	{
		if(m_StarEffect != null)
		{
			GameObject.Destroy(m_StarEffect);
		}
		
		if(m_EvolEffect != null)
		{
			GameObject.Destroy(m_EvolEffect);
		}
		
		if(m_GlowEffect != null)
		{
			GameObject.Destroy(m_GlowEffect);
		}
	}
	
	
	private void set_LoadImg()
	{
		if(m_UnitIcon != null)
		{
			// Asset IDs above 121 are looked up in the Unit_2 collection, and all others in
			// Unit_1.
			MoneyType typ = (m_AssetID > 121) ? MoneyType.Unit_2 : MoneyType.Unit_1;

			m_sAssetTexName = AssetManager.instance.LoadSpriteCollection( typ, unitTextureCompDel );
		}
	}

	void unitTextureCompDel( string _name )
	{
		// Runs when the collection finishes loading and sets the sprite named by the asset ID text
		// on the portrait.
		AssetManager.instance.setAssetSprite( _name, m_UnitIcon, m_AssetID.ToString() );
	}
	
	private bool bTouch = false;
	private Vector3 touchStartPos = Vector3.zero;
	
	private void Touch_Down()
	{
		bTouch = true;
		touchStartPos = Input.mousePosition;
		
		// Touch_Move is subscribed only while a press lasts and is removed again in Touch_Release.
		tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
	}
	
	private void Touch_Move()
	{
		if(bTouch == true)
		{
			float _touchMoveY = Mathf.Abs(touchStartPos.y - Input.mousePosition.y);
			// A vertical move of 20 or more, such as from y 300 to 278, turns the press into a
			// drag, so the release fires nothing.
			if(_touchMoveY >= 20f)
			{
				bTouch = false;
			}
		}
	}
	
	private void Touch_Release()
	{
		tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;
		
		if(bTouch == true)
		{
			// If both delegates are set, both fire in turn.
			if(m_UnitDel != null)
			{
				GameData.PartySelectUnit = m_Data;
				m_UnitDel(this);
			}

			if(m_PartyDel != null)
			{
				GameData.PartySelectUnit = m_Data;
				m_PartyDel();
			}
		}
	}
	
	
	/// <summary>
	/// Uses the same dispatch as a tap, but without the touch test.
	/// </summary>
	public void PartyAddRemove()
	{
		if(m_UnitDel != null)
		{
			GameData.PartySelectUnit = m_Data;
			m_UnitDel(this);
		}
		
		if(m_PartyDel != null)
		{
			GameData.PartySelectUnit = m_Data;
			m_PartyDel();
		}
	}

	public void set_TribeIcon(bool bShow, TribeType _type)
	{
		if(m_TribeIcon != null)
		{
			// TribeType.None hides the icon even when bShow is true.
			if(_type == TribeType.None)
			{
				m_TribeIcon.gameObject.SetActive(false);
				return;
			}
			
			m_TribeIcon.gameObject.SetActive(bShow);
			if(bShow) m_TribeIcon.SetSprite( TextData.FormatText(TextData.TribeIcon, (int)_type) );
		}
	}
	
	public void setUpDownArrow(bool bShow, bool isUp)
	{
		m_upDownArrow.gameObject.SetActive(bShow);

		if(bShow)
		{
			m_upDownArrow.SetSprite( TextData.getSpriteName(TextData.CommonIcon, isUp ? 22 : 21 ));
			// The down arrow uses sprite 21 turned by DefineClass.RotateReverse, and the sign of
			// its bob frequency flips with it.
			m_upDownArrow.transform.localRotation = isUp ? Quaternion.identity : DefineClass.RotateReverse;
			m_upDownArrow.gameObject.GetComponent<MoveYSin>().Frequency = (isUp ? -5f : 5f);
		}
	}
	
	public void setAtkType(bool bShow, TimeDungeonType _type)
	{
		// Only the Main and Wizard types may show the icon, and never without m_Data.
		if((bShow && _type != TimeDungeonType.Main && _type != TimeDungeonType.Wizard) || m_Data == null)
		{
			bShow = false;
		}
		m_atkTypeIcon.gameObject.SetActive(bShow);

		if(bShow)
		{
			// The sprite follows the unit's own heroType rather than _type: 121 for Main and 122
			// otherwise.
			m_atkTypeIcon.SetSprite( TextData.getSpriteName(TextData.CommonIcon, (m_Data.unitTableData.heroType == TimeDungeonType.Main) ?  121 : 122 ));
		}
	}

	private void SetTranscendCnt(bool _view = true)
	{
		// The badge is hidden first, so every path leaves it off unless a positive count turns it
		// on.
		TranscendCntObj.SetActive(false);
		if(m_Data == null || !_view)
		{
			// 폰트 컬러는 흰색으로 바꿈;
			m_Level.color = Color.white;
			return;
		}

		if(m_Data.TranscendCount > 0)
		{
			TranscendCntObj.SetActive(true);
			// A TranscendCount of 2 shows +2 and turns the level text red.
			TxtTranscendCnt.text = "+" + m_Data.TranscendCount;
			if(m_Data.TranscendCount > 0) m_Level.color = Color.red;
			else	m_Level.color = Color.white;
		}
		else
		{
			// 폰트 컬러는 흰색으로 바꿈;
			m_Level.color = Color.white;
		}
	}
}
