/*
 * Shows one mission reward slot. set_ListItem fills it from a MissionData, update_MissionState
 * restyles it as that mission's status changes, and touches on the slot either pass its index to
 * the owner's delegate or open an item info panel. set_ListItem stores the mission, index and
 * delegate that the touch handlers and update_MissionState read, so it must run before either is
 * used. Start only wires the touch handlers.
 */
using UnityEngine;

public class Challenge7ListItemRH : MonoBehaviour
{
	public EasyFontTextMesh	m_DayText;
	public EasyFontTextMesh	m_ItemCountText;
	public tk2dSprite		m_ItemTypeIcon;
	public Transform		m_ItemTr;
	public tk2dUIItem		m_ItemTouchEvent;
	public GameObject		m_CheckIcon;
	public tk2dSprite ArrowImg;
    public tk2dSprite TriaActiveImg;
    public tk2dSprite GetbackImg;
	/// <summary>
	/// Only created for the item-type rewards picked in set_ListItem. Release frees it.
	/// </summary>
	Item_IconObj			m_ItemIcon		= null;
	MissionData				m_pData			= null;
	/// <summary>
	/// Kept so the highlight effect is spawned once while this slot is the current cleared mission,
	/// and destroyed when it stops being so.
	/// </summary>
	GameObject				m_MyEffect		= null;
	/// <summary>
	/// Only set for non-item rewards. DownBtnUI uses it to decide whether to show an info panel.
	/// </summary>
	GetItemData				m_InfoItemData	= null;
	Delegate_Int			m_Del			= null;
	int						m_nIndex;
	[Header("[지급 아이템 정보]")]
	public TextLabel TxtItemName;

	public MissionData missionData { get { return m_pData; } }
	
	void Start ()
	{
		m_ItemTouchEvent.OnClick		+= TouchBtnUI;
		m_ItemTouchEvent.OnDown			+= DownBtnUI;
		m_ItemTouchEvent.OnRelease		+= ReleaseBtnUI;
	}

	//-----------------------------------------------------
	public void set_ListItem(MissionData _pData, int _index, bool _bLast, Delegate_Int _del)
	{
		m_pData			= _pData;
		m_nIndex		= _index;
		m_Del			= _del;

		// Six money types are drawn with a full item icon. Every other type shows a sprite looked
		// up by the enum's int value and gets info data for press-and-hold.
		bool bItemIcon = false;
		switch(m_pData.table.moneyType)
		{
			case MoneyType.SoStn:
			case MoneyType.PmtMtr:
			case MoneyType.UpMtr:
			case MoneyType.MTRPMTMTR:
			case MoneyType.EtcIt:
			case MoneyType.FixedGatchaTicket:
				bItemIcon		= true;
				break;
		}

		if( bItemIcon == true )
		{
			m_ItemIcon      = UIManager.instance.MakeItemIconObj(m_ItemTr, Vector3.zero);
			m_ItemIcon.transform.localScale	= Vector3.one;
			m_ItemIcon.set_IconData(m_pData.table.moneyType, m_pData.table.rewardIdx);
			m_ItemIcon.set_HaveNum(0);
			m_ItemTypeIcon.gameObject.SetActive(false);
			m_InfoItemData	= null;
		}
		else
		{
			m_ItemTypeIcon.SetSprite(TextData.UserPointSpriteName[(int)m_pData.table.moneyType]);
			// The info entry uses a count of 1 and -1 for its last argument, so it describes the
			// reward kind rather than the reward amount.
			m_InfoItemData	= new GetItemData( m_pData.table.moneyType, m_pData.table.rewardIdx, 1, -1 );
		}

		m_ItemCountText.Text	= m_pData.table.rewardNum.ToString();
		// Large amounts are shrunk to fit. For example, 250000 uses g0_8Vectro and 1500000 uses
		// g0_7Vector. Amounts below 100000 keep the prefab's scale.
		if (m_pData.table.rewardNum >= 100000)
		{
			m_ItemCountText.transform.localScale	= (m_pData.table.rewardNum >= 1000000) ? DefineClass.g0_7Vector : DefineClass.g0_8Vectro;
		}

		m_DayText.Text	= TextData.FormatText(TextData.EventUIText[4], m_pData.table.mainCategory);
		// The last slot hides its day label.
		if (_bLast == true)
		{
			m_DayText.gameObject.SetActive(false);
		}

		if( TxtItemName != null )
		{
			// The label index is offset by the main category. For example, mainCategory 2 reads
			// EventUIText[20].
			TxtItemName.text = TextData.EventUIText[ 18 + m_pData.table.mainCategory ];
		}
	}

	//-----------------------------------------------------
	public void update_MissionState(int _currentIndex)
	{
		bool bCheck = m_pData.sta == MissionSta.Complete;
		m_CheckIcon.SetActive(bCheck);
		if (bCheck == true)
		{
			if (ArrowImg != null)
			{
				// The arrow keeps its variant. If it currently shows Event_12_1 or Event_12 it
				// switches to Event_12, and any other sprite becomes Event_13.
				bool isOddNum = ArrowImg.GetSpriteIdByName("Event_12_1") == ArrowImg.spriteId || ArrowImg.GetSpriteIdByName("Event_12") == ArrowImg.spriteId;
				ArrowImg.SetSprite(isOddNum ? "Event_12" : "Event_13");
			}
			
			if (TriaActiveImg != null)
				TriaActiveImg.gameObject.SetActive(true);
			
			if (GetbackImg != null)
				GetbackImg.SetSprite("Event_11");
		}
		// The effect belongs only to a cleared mission at the caller's current index. Every other
		// state destroys any effect still alive.
		if (m_pData.sta == MissionSta.Clear && _currentIndex == m_nIndex)
		{
			if (m_MyEffect == null)
			{
				m_MyEffect = EffectManager.instance.addUIOneShotEffect("UI_Ch_Line_6", m_ItemTr, new Vector3(0.0f, 0.0f, -2.0f));
			}
		}
		else if (m_MyEffect != null)
		{
			Destroy(m_MyEffect);
			m_MyEffect = null;
		}
	}

	//-----------------------------------------------------
	public void Release()
	{
		if( m_ItemIcon != null )
			m_ItemIcon.Release();
		// The reference is cleared even when no icon was made, so a second Release is harmless.
		m_ItemIcon	= null;
	}

	//-----------------------------------------------------
	void TouchBtnUI()
	{
		// 클리어가 아니면 나와라
		if( m_pData.sta != MissionSta.Clear )
			return;

		// Hands this slot's index to the owner, which decides what claiming means.
		if( m_Del != null )
			m_Del(m_nIndex);
	}

	//-----------------------------------------------------
	void DownBtnUI()
	{
		// Item-type rewards have no info data, so pressing them shows nothing here.
		if( m_InfoItemData != null )
			UIManager.instance.make_ItemInfo( m_InfoItemData, this.transform );
	}

	//-----------------------------------------------------
	void ReleaseBtnUI()
	{
		// Called on every release, even when DownBtnUI showed no panel.
		UIManager.instance.release_ItemInfo();
	}
}
