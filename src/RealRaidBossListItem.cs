/*
 * Builds one entry of a raid boss list from a table row: grade decorations, boss image, entry
 * level or free-entry marker, experience reward, a grade effect and the first drop item. The
 * required level both labels the entry and gates the click, which passes the list index to the
 * stored delegate. The selection effect is hidden while pressed and shown again on release only if
 * set_SelectIcon marked the entry as selected.
 */
using UnityEngine;

public class RealRaidBossListItem : MonoBehaviour {

	public tk2dSprite					m_BossBackImg;
	public tk2dSprite 					m_TopGradeDeco;
	public tk2dSprite 					m_BottomGradeDeco;
	public Transform					m_DropItemTr;
	public tk2dTextMesh 				m_TeamExpText;
	public tk2dTextMesh 				m_EnterLevel;
	public GameObject					m_LevelObj;
	public GameObject					m_FreeEnterObj;
	public Transform					m_SelectEffectTr;
	
	public tk2dUIItem					m_BtnSelect;

	private Item_IconObj				m_DropItemObj;
	private RealRaidTableData			m_RealRaidTableData;
		
	private Delegate_Int				m_Del;

	private int							m_nListIndex;
	private int							m_nEnterLevel;
	private int 						m_nDungeonGrade;
	private bool 						m_bSelect;

	/// <summary>
	/// Format patterns filled with a grade number to build sprite and resource names.
	/// </summary>
	private string TopDecoName = "NetDungeon_{0}-1"; 
	private string BottomDecoName = "NetDungeon_{0}-2"; 
	private string bossName = "NetDungeonBoss_{0}";
	private string effectName = "Effect/UI/RealRaidGrade_{0}";

	public RealRaidTableData realRaidTableData {
		get { return m_RealRaidTableData; }
	}

	public void set_ListItem(RealRaidTableData _raidTableData, int _listIndex, Delegate_Int _del )
	{
		m_Del = _del;
		m_nListIndex = _listIndex;
		m_RealRaidTableData = _raidTableData;

		// Grade 4 is folded into 3 for the decorations and the effect, so all levels from 50 up
		// share them; level 75 gives grade 4, m_nDungeonGrade 3, sprite number 5 and boss image 3.
		int _gradeNum = get_DungeonGrade( m_RealRaidTableData.enterUserLevel );

		if( _gradeNum >= 4 ){
			m_nDungeonGrade = _gradeNum - 1;
		} else {
			m_nDungeonGrade = _gradeNum;
		}
		
		int _spriteNum = 2 + m_nDungeonGrade;
		m_TopGradeDeco.SetSprite( TextData.FormatText( TopDecoName, _spriteNum ) );
		m_BottomGradeDeco.SetSprite( TextData.FormatText( BottomDecoName, _spriteNum ) );

		m_BossBackImg.SetSprite( TextData.FormatText( bossName, _gradeNum - 1 ) );

		// Levels up to 28 show the free-entry marker and leave m_nEnterLevel as it was, which is 0
		// on a fresh item, so the level check on click does not block.
		if( m_RealRaidTableData.enterUserLevel <= 28 ){
			m_EnterLevel.gameObject.SetActive( false );
			m_LevelObj.SetActive( false );
			m_FreeEnterObj.SetActive( true );			
		} else {
			m_EnterLevel.gameObject.SetActive( true );
			m_LevelObj.SetActive( true );
			m_FreeEnterObj.SetActive( false );

			m_EnterLevel.text = m_RealRaidTableData.enterUserLevel.ToString();
			m_nEnterLevel = m_RealRaidTableData.enterUserLevel;
		}
		m_TeamExpText.text = m_RealRaidTableData.userExp.ToString();

		m_BtnSelect.OnClick += Select_BossListItem;
		m_BtnSelect.OnDown += OnDownEvent;
		m_BtnSelect.OnRelease += OnReleaseEvent;

		// The grade effect is placed under the selection transform, so turning that object on or
		// off shows or hides it.
		GameObject eff = GameObject.Instantiate(Resources.Load( TextData.FormatText(effectName, m_nDungeonGrade) )) as GameObject;
		eff.transform.parent = m_SelectEffectTr ;
		eff.transform.localPosition = Vector3.zero;

		m_SelectEffectTr.gameObject.SetActive( false );

		// Only the first drop item is shown, with its count; the icon is kept so Release can free
		// it.
		if( m_RealRaidTableData.getItemList.Count > 0 ){
			m_DropItemObj = UIManager.instance.MakeItemIconObj(m_DropItemTr,Vector3.zero);
			m_DropItemObj.set_IconData(m_RealRaidTableData.getItemList[0]);
			m_DropItemObj.set_HaveNum( m_RealRaidTableData.getItemList[0].count );
		}
	}

	private int get_DungeonGrade(int _enterLevel)
	{
		// 70 and above gives 4, 50 to 69 gives 3, 30 to 49 gives 2, anything lower gives 1.
		if( _enterLevel >= 70 ) return 4; 
		if( _enterLevel >= 50 ) return 3;
		if( _enterLevel >= 30 ) return 2;
		return 1;
	}



	void Select_BossListItem()
	{
		// A player below the stored entry level gets a timed popup, and the delegate is not
		// called.
		if( UserMain.instance.playerLv < m_nEnterLevel )
		{
			PopUpManager.instance.addTimePopDialog( TextData.UnitUIText[19] );
			return;
		}

		if( m_Del != null ) m_Del( m_nListIndex );
	}

	void OnDownEvent()
	{
		m_SelectEffectTr.gameObject.SetActive( false );
	}

	void OnReleaseEvent()
	{
		if( m_bSelect ) m_SelectEffectTr.gameObject.SetActive( true );
	}

	public void set_SelectIcon( bool _bSelect )
	{
		m_bSelect = _bSelect;
		m_SelectEffectTr.gameObject.SetActive( _bSelect );
	}

	public void Release()
	{
		if( m_DropItemObj != null ) m_DropItemObj.Release();
	}
	
}
