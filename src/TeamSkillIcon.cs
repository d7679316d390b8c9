/*
 * A tappable team-skill icon. set_TeamSkillIcon stores the row index, type, level, on state,
 * position and click delegate, then picks the sprite from the type number and level. Start hooks
 * the button's press and release. A press records the mouse position and subscribes Touch_Move to
 * tk2dUIManager's input update, where a horizontal drag cancels the tap. Release unsubscribes and,
 * if the tap survived, hands this icon to the stored delegate.
 */
using UnityEngine;

/// <summary>
/// 팀 스킬 아이콘
/// </summary>
public class TeamSkillIcon : MonoBehaviour
{
	public tk2dSprite m_TeamSkillIcon;
	public tk2dUIItem m_TeamSkillIconBtn;


	StageEventType m_TeamSkillType;		// 스킬타입
	int m_SkillLevel;					// 스킬레벨
	bool m_bSkillOn;					// 스킬 적용 여부
	TeamSkillClickDel m_Del;			// 스킬클릭 델리게이트

	public int listIndex { get; private set; }
	public TeamSkillPosType skillPosType { get; private set; }
	/// <summary>
	/// Read-only view of m_bSkillOn, so that a click receiver can see whether this icon was already
	/// on.
	/// </summary>
	public bool bSkillOn { get { return m_bSkillOn; } }

    public GameObject m_PossibleLearnEffect;

	// Use this for initialization
	void Start ()
	{
		// Touch_Down and Touch_Release form a pair: the first subscribes Touch_Move and the second
		// removes it.
		m_TeamSkillIconBtn.OnDown += new System.Action(Touch_Down);
		m_TeamSkillIconBtn.OnRelease += new System.Action(Touch_Release);
	}

	/// <summary>
	/// 팀 스킬 셋팅
	/// </summary>
	/// <param name="_type"></param>
	/// <param name="_level"></param>
	/// <param name="_bOn"></param>
	/// <param name="_posType"></param>
	public void set_TeamSkillIcon ( int _index, StageEventType _type, int _level, bool _bOn, TeamSkillPosType _posType, TeamSkillClickDel _del, bool _bPossibleLearn )
	{
		listIndex = _index;
		m_TeamSkillType = _type;
		m_SkillLevel = _level;
		m_bSkillOn = _bOn;
		skillPosType = _posType;

		// The sprite name comes from TeamSkillIconText, filled with the enum's integer value and
		// the level, so each type and level pair has its own sprite.
		m_TeamSkillIcon.SetSprite( TextData.FormatText(TextData.TeamSkillIconText, (int)_type, _level) );
		// On icons show their normal white tint; off icons are tinted with gTeamSkillOffColor.
		m_TeamSkillIcon.color = m_bSkillOn ? Color.white : DefineClass.gTeamSkillOffColor;

		m_Del = _del;
        m_PossibleLearnEffect.SetActive(_bPossibleLearn);
	}

	public void set_OnTeamSkillIcon( bool _bOn )
	{
		// Switching an icon on or off always hides the learn effect as well.
		m_bSkillOn = _bOn;
        if (m_PossibleLearnEffect != null)
        {
            m_PossibleLearnEffect.SetActive(false);
        }

		m_TeamSkillIcon.color = m_bSkillOn ? Color.white : DefineClass.gTeamSkillOffColor;
	}

	/// <summary>
	/// 팀스킬 팝업 아이콘 셋팅
	/// </summary>
	public void set_TeamSkillPopupIcon( TeamSkillTableData _table, TeamSkillPosType _posType )
	{
		// A Bottom icon reads the second buff entry (index 1), while Top and Center read the
		// first, matching the order TeamSkillListItem uses.
		int _index = _posType == TeamSkillPosType.Bottom ? 1 : 0;

        m_TeamSkillIcon.SetSprite( TextData.FormatText(TextData.TeamSkillIconText, (int)_table.buffType[_index], _table.buffLevel[_index]) );

		// Popup icons keep their colour and get no click delegate; only the sprite changes and the
		// learn effect is hidden.
		m_PossibleLearnEffect.gameObject.SetActive( false );
	}

	Vector3 touchStartPos;
	bool bTouch = false;

	void Touch_Down()
	{
		bTouch = true;
		touchStartPos = Input.mousePosition;
		tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
	}

	void Touch_Move()
	{
		if (bTouch)
		{
			float _xMove = Mathf.Abs(touchStartPos.x - Input.mousePosition.x);
			// Only horizontal movement counts: a start x of 100 and a current x of 125 give 25,
			// which is at least 20, so the release is not a click. Vertical drags never cancel.
			if (_xMove >= 20.0f)
			{
				bTouch = false;
			}
		}
	}

	void Touch_Release()
	{
		// Unsubscribing on every release keeps the handlers from piling up across repeated
		// presses.
		tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;

		if (bTouch)
		{
			SkillIconClick();
		}
	}

	void SkillIconClick()
	{
		if (m_Del != null)
		{
			// The icon passes itself, so the receiver can read listIndex, skillPosType and
			// bSkillOn.
			m_Del(this);
		}
	}

	public void Release()
	{

	}
}
