/*
 * Builds one row of the team-skill list. It shows the row's open level in red while the player's
 * level is below it. It also instantiates up to two TeamSkillIcon prefabs from Resources, one for
 * each nonzero buff, and places them either centred or stacked top and bottom. set_OnTeamSkill
 * later marks which icon of the row is active and rotates the connecting line toward it. Release
 * forwards to each created icon.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 팀 스킬 하나의 줄을 구성하는 스킬리스트 아이템
/// </summary>
public class TeamSkillListItem : MonoBehaviour
{
	public TextMesh m_LearnLevel;
	public Transform m_TeamSkillIconTr;
	public GameObject m_LineObj;
    public tk2dSlicedSprite m_FirstCenterLine;

	TeamSkillTableData m_TeamSkillTable;
	int m_nListIndex;
	/// <summary>
	/// Icons are added in buff order, so index 0 is the Top or Center icon and index 1 is the
	/// Bottom icon.
	/// </summary>
	List<TeamSkillIcon> m_TeamSkillIconList = new List<TeamSkillIcon>();

	/// <summary>
	/// Only y is ever written, so x and z stay 0 for every position returned.
	/// </summary>
	Vector3 m_ListItemPos = Vector3.zero;

	/// <summary>
	/// 팀 스킬 리스트 셋팅
	/// </summary>
	public void set_TeamSkillList( int _listIndex, TeamSkillTableData _tableData, TeamSkillClickDel _clickDel, bool _bPossibleLearn )
	{
		m_TeamSkillTable = _tableData;
		m_nListIndex = _listIndex;

		// 개방 레벨 표시
		m_LearnLevel.text = TextData.FormatText(TextData.StatInfoText[16], m_TeamSkillTable.openLevel);
		m_LearnLevel.color = UserMain.instance.playerLv < m_TeamSkillTable.openLevel ? Color.red : Color.white;

		// 스킬 아이콘 셋팅
		Object _rsc = Resources.Load("UI_RH/ListItem/TeamSkillIcon");

		GameObject _iconObj;
		TeamSkillIcon _skillIcon;
		bool _bOn = false;

        bool _bLearn = _bPossibleLearn;

		// There are at most two buffs. A zero first entry stops the loop, so the row gets no icons
		// at all.
		for (int i = 0; i < 2; i++)
		{
			if (System.Convert.ToInt32(m_TeamSkillTable.buffType[i]) == 0)
			{
				break;
			}
			_iconObj = Instantiate( _rsc ) as GameObject;
			_skillIcon = _iconObj.GetComponent<TeamSkillIcon>();

			TeamSkillPosType _type = TeamSkillPosType.Center;

			// 두번째 스킬이 없을때는 가운데 아이콘
			if (System.Convert.ToInt32(m_TeamSkillTable.buffType[1]) == 0)
			{
				_type = TeamSkillPosType.Center;
			}
			else
			{
				_type = i == 0 ? TeamSkillPosType.Top : TeamSkillPosType.Bottom;
			}

			// The on state comes from UserMain, looked up by row index and icon position.
			_bOn = UserMain.instance.get_TeamSkillOn( m_nListIndex, _type );

			_skillIcon.set_TeamSkillIcon(m_nListIndex, m_TeamSkillTable.buffType[i], m_TeamSkillTable.buffLevel[i], _bOn, _type, _clickDel, _bLearn);
			_iconObj.transform.parent = m_TeamSkillIconTr;
			_iconObj.transform.localPosition = get_TeamSkillIconPos( _type );

			m_TeamSkillIconList.Add( _skillIcon );
		}
	}

	/// <summary>
	/// 팀 스킬 On
	/// </summary>
	public void set_OnTeamSkill( TeamSkillPosType _posType )
	{
		switch (_posType)
		{
		case TeamSkillPosType.Center:
			// A Center row has only one icon, so the line between two icons is hidden.
			m_TeamSkillIconList[0].set_OnTeamSkillIcon( true );
			m_LineObj.SetActive( false );
			break;
		case TeamSkillPosType.Top:
		case TeamSkillPosType.Bottom:
			// Exactly one of the two icons is turned on. This case needs two icons in the list,
			// which only happens when the second buff is nonzero.
			m_TeamSkillIconList[0].set_OnTeamSkillIcon( _posType == TeamSkillPosType.Top );
            m_TeamSkillIconList[1].set_OnTeamSkillIcon( _posType == TeamSkillPosType.Bottom );

			m_LineObj.SetActive( true );
			// The line turns to 90 degrees for Top and 270 for Bottom, pointing at the chosen
			// icon.
			m_LineObj.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, _posType == TeamSkillPosType.Bottom ? 270 : 90));
			break;
		}
	}

	Vector3 get_TeamSkillIconPos(TeamSkillPosType _pos)
	{
		switch (_pos)
		{
		case TeamSkillPosType.Center:
			return Vector3.zero;
		case TeamSkillPosType.Top:
			// Top icons sit at y = 52 and Bottom icons at y = -52, relative to m_TeamSkillIconTr.
			m_ListItemPos.y = 52;
			return m_ListItemPos;
		case TeamSkillPosType.Bottom:
			m_ListItemPos.y = -52;
			return m_ListItemPos;
		}

		// 이건 있으면 안됨
		return Vector3.zero;
	}

	public void Release()
	{
		// Icons are released but stay in the list and under the row's transform.
		for (int i = 0; i < m_TeamSkillIconList.Count; i++)
		{
			m_TeamSkillIconList[i].Release();
		}
	}
}
