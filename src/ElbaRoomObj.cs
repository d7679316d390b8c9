/*
 * Builds and drives one room of the tower view. set_ElbaRoom stores the room's data and type,
 * dresses it as a monster, reward or holy-place room, and keeps the click callback that ElbaBtnUI
 * forwards to. Monster rooms hand their unit list to ElbaRoomUnitCon, so load_ElbaUnit has to come
 * after set_ElbaRoom. Reward and holy-place rooms instead spawn an object and cache its Animation
 * in m_ObjAni, which set_EndAni, reset_Ani and set_Open play. set_Com marks the stored data
 * cleared and pops in the clear mark.
 */
using UnityEngine;

/// <summary>
/// Receives the clicked room itself, so one handler can serve every room.
/// </summary>
public delegate void ElbaRoomClickDel(ElbaRoomObj _elbaRoomObj);

public class ElbaRoomObj : MonoBehaviour
{
//====================================================================================================
// Variable.
//====================================================================================================
	[SerializeField] public tk2dUIItem		m_ElbaBtn;
	/// <summary>
	/// Parent for the reward box or holy-place object spawned in set_ElbaRoom.
	/// </summary>
	[SerializeField] public Transform		m_CenterTr;
	/// <summary>
	/// Besides showing the background, its transform is the parent that monster units are placed
	/// under.
	/// </summary>
	[SerializeField] public tk2dSprite		m_RoomBackImg;
	[SerializeField] public TextLabel		m_FloorText;
	
	[SerializeField] public GameObject		m_UserInfoObj;
	[SerializeField] public TextMesh		m_NickNameText;
	[SerializeField] public TextMesh		m_BattlePointText;
	
	/// <summary>
	/// Filled only for monster rooms, but Release and set_DieAll call into it for any room type.
	/// </summary>
	[SerializeField] public ElbaRoomUnitCon m_ElbaRoomUnitCon;
	
	[SerializeField] public GameObject		m_ClearImgObj;



	/// <summary>
	/// Set only by set_ElbaRoom; set_Com, reset_Ani and set_Open read it and need that call to have
	/// happened first.
	/// </summary>
	private ElbaData	  m_ElbaData;
	public ElbaData elbaData
	{
		get { return m_ElbaData; }
	}

	private ElbaType	  m_ElbaType;
	public ElbaType elbaType
	{
		get { return m_ElbaType; }
	}

	/// <summary>
	/// Stays null for monster rooms, so set_EndAni and set_Open return early for them.
	/// </summary>
	private Animation	  m_ObjAni;
	public Animation objAni
	{
		get { return m_ObjAni; }
	}

	/// <summary>
	/// Null unless set_ElbaRoom is passed a handler; ElbaBtnUI then ignores clicks.
	/// </summary>
	private ElbaRoomClickDel m_ClickDel;
    private EventIconObj evtIconObj;

//====================================================================================================
// MonoBehaviour.
//====================================================================================================
	void Start()
	{
		// The handler reads m_ClickDel at click time, so a callback set later by set_ElbaRoom
		// still takes effect.
		m_ElbaBtn.OnClick += ElbaBtnUI;
	}

//====================================================================================================
// Setting
//====================================================================================================
	public void set_Com(bool _bCom)
	{
		// Writes into the shared ElbaData object, so anything else holding the same instance sees
		// the room as cleared.
		elbaData.bCom = _bCom;

		// Starting from zero scale lets the spring tween grow the mark to full size over 0.5
		// seconds.
		m_ClearImgObj.transform.localScale = Vector3.zero;
		m_ClearImgObj.SetActive(true);
		TransAni.Scale(m_ClearImgObj).set(Vector3.one, 0.5f, new EasingFunction(TransType.spring), 0f);
	}

	public void set_ElbaRoom(ElbaType _elbaType, ElbaData _data, ElbaRoomClickDel _del)
	{
		const bool stat = true;
		m_ElbaData = _data;
		m_ElbaType = _elbaType;

		switch (elbaType) {
		case ElbaType.Monster:
			// Monster rooms require the data to be an ElbaMonsterData; the cast throws otherwise.
			ElbaMonsterData eData = (ElbaMonsterData)elbaData;
			m_UserInfoObj.SetActive(true);

			set_UserInfo(((ElbaMonsterData)elbaData).userLevel, ((ElbaMonsterData)elbaData).userNick, ((ElbaMonsterData)elbaData).battlePoint);

			// A cleared monster room shows only the clear mark and never receives a unit list, so
			// a later load_ElbaUnit finds nothing to load.
			if (eData.bCom) {
				m_ClearImgObj.SetActive(true);
			}
			else {
				m_ClearImgObj.SetActive(false);
				m_ElbaRoomUnitCon.set_ElbaUnit(eData.monsterDataList, m_RoomBackImg.transform);
			}
			break;
		case ElbaType.Reward:
			m_UserInfoObj.SetActive(false);

			// The box is loaded from Resources, parented under m_CenterTr with a fixed offset and
			// tilt, and moved to the GUI layer with all its children.
			GameObject m_BoxObj = Instantiate(Resources.Load("Effect/Etc/Tresure_Box_01")) as GameObject;
			m_BoxObj.transform.parent = m_CenterTr;
			m_BoxObj.transform.localPosition = new Vector3(0, -0.5f, 0f);
			m_BoxObj.transform.localScale = Vector3.one;
			m_BoxObj.transform.localRotation = Quaternion.Euler(new Vector3(10f, 20f, 0f));
			UtilMain.ChangeLayersRecursively(null, m_BoxObj.transform, TextData.GUILayer);

			m_ObjAni = m_BoxObj.GetComponentInChildren<Animation>();

			// Only these stage indexes swap the box material to texture variant 2; if that texture
			// fails to load, the default stays.
			if (elbaData.elbaStageIndex == 3 || elbaData.elbaStageIndex == 6 || elbaData.elbaStageIndex == 9 || elbaData.elbaStageIndex == 12 || elbaData.elbaStageIndex == 13) {
				string boxTex = string.Format(TextData.StatInfoText[7], TextData.BoxTexName, 2);
				Texture rBoxTex = Resources.Load(boxTex) as Texture;
				if (rBoxTex != null) {
					UtilMain.ChangeMaterialTexture(m_BoxObj, TextData.UnitMainText, rBoxTex);
				}
			}

			// Snaps the box to its opened or closed pose to match whether the room is already
			// cleared.
			set_EndAni(elbaData.bCom == stat);

            evtIconObj = EventManager.instance.set_SysOpEventIcon(Con_Nomal_Idx.ELBA_REWARD, evtIconObj, gameObject.transform, new Vector3(67, 174, -401), 1.5f);
            break;
		case ElbaType.HolyPlace:
			m_UserInfoObj.SetActive(false);

			GameObject objParent = EffectManager.instance.addUIOneShotEffect("HolyPlaceObj", m_CenterTr, new Vector3(0, -1.2f, 0f));
			objParent.transform.localRotation = Quaternion.identity;

			GameObject shadowObj = EffectManager.instance.addUIOneShotEffect("UIShadow", objParent.transform, Vector3.zero);
			shadowObj.transform.localRotation = Quaternion.Euler(new Vector3(280f, 0f, 0f));

			GameObject effectObj = EffectManager.instance.addUIOneShotEffect("HolyPlaceObj_Effect_Idle", objParent.transform, Vector3.zero);
			// Dividing by the parent's world scale cancels it, so the idle effect keeps unit world
			// scale; a lossy scale of 2 gives a local scale of 0.5.
			effectObj.transform.localScale = new Vector3(1f / objParent.transform.lossyScale.x, 1f / objParent.transform.lossyScale.y, 1f / objParent.transform.lossyScale.z);
			effectObj.transform.localRotation = DefineClass.Rotate180;

			m_ObjAni = objParent.GetComponentInChildren<Animation>();
			break;
		// Any other type leaves here, before the background, floor text and click callback are
		// set.
		default:
			return;
		}

		// The background sprite number is 4 plus the enum value, so each room type picks its own
		// sprite.
		int roomType = 4 + (int)elbaType;
		string texName = string.Format(TextData.StatInfoText[7], "Elba_0", roomType);
		m_RoomBackImg.SetSprite(texName);

		m_FloorText.text = string.Format(TextData.ElbaText[0], elbaData.floorNum);

		this.m_ClickDel = _del;
	}

	public void load_ElbaUnit(bool _bNowBattle)
	{
		m_ElbaRoomUnitCon.load_ElbaUnit(_bNowBattle);
	}

//====================================================================================================
// Logic.
//====================================================================================================
	public void reset_Ani()
	{
		const bool stat = true;
		// Monster units restart their random states, while a reward box snaps back to the pose its
		// cleared flag calls for.
		if (elbaType == ElbaType.Monster) {
			m_ElbaRoomUnitCon.reset_Ani();
		}
		else if (elbaType == ElbaType.Reward) {
			set_EndAni(elbaData.bCom == stat);
		}
	}

	public void set_EndAni(bool _bOpen)
	{
		if (m_ObjAni == null) {
			return;
		}

		if (_bOpen) {
			// The Open clip starts 5 seconds in, so the box shows its later pose instead of
			// playing the opening from the start.
			m_ObjAni["Open"].time = 5f;
			m_ObjAni.Play("Open");
		}
		else {
			m_ObjAni.Play("Close");
		}
	}

	private void set_UserInfo(int _userLevel, string _nickName, int _battlePoint)
	{
		// Both labels use the same two-part format: the first with a level label built from the
		// user level, the second with a battle-point label.
		m_NickNameText.text = string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[16], _userLevel), _nickName);
		m_BattlePointText.text = string.Format(TextData.StatInfoText[0], TextData.RankBattleUIText[7], _battlePoint);
	}

	private void ElbaBtnUI()
	{
		if (m_ClickDel != null) {
			m_ClickDel(this);
		}
	}

	public void set_Open()
	{
		if (m_ObjAni == null) {
			return;
		}

		// Switches on the data's own type rather than m_ElbaType. Unlike set_EndAni, it plays the
		// full opening, and the holy place queues Idle to follow Action1.
		switch (elbaData.elbaType) {
		case ElbaType.Reward:
			m_ObjAni.Play("Open");
			break;
		case ElbaType.HolyPlace:
			m_ObjAni.Play("Action1");
			m_ObjAni.PlayQueued("Idle");
			break;
		}
	}

	public void set_DieAll()
	{
		if (m_ElbaRoomUnitCon != null) {
			m_ElbaRoomUnitCon.set_DieAll();
		}
	}

	public void Release()
	{
		// Frees the unit assets this room requested; ElbaUI calls it both when leaving the screen
		// and before destroying rooms.
		m_ElbaRoomUnitCon.Release();
	}
}
