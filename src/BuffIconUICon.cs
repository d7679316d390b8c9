/*
 * Shows one icon per active buff type on this object, laid out in a grid that wraps rows.
 * set_BuffIconUICon must run after Awake: it hands make_BuffIcon and remove_BuffIcon to the
 * BuffController as callbacks. Icons are kept in a dictionary keyed by buff type, so the
 * dictionary's count is the grid slot for the next icon. Removing an icon moves the rest back into
 * slots 0, 1, 2 and so on.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffIconUICon : MonoBehaviour
{
	private Object 		m_BuffObj;
	public Transform	m_tStartTr;
	public float m_fWidGap;
	public float m_fHeiGap;
	public int m_nLineFeedCount;

	private Vector3	m_vStartPos;
	
	private BuffController m_BuffCon;
	private BuffController buffCon { get { return m_BuffCon; } }

	/// <summary>
	/// One icon per buff type; Count is also the number of grid slots in use.
	/// </summary>
	private Dictionary<BuffSkillType, InGameBuffIcon> m_BuffIconDic = new Dictionary<BuffSkillType, InGameBuffIcon>();

	void Awake()
	{
		m_BuffObj = Resources.Load("UI_RH/InGameUI/InGameBuffIcon");
		// Every icon position is an offset from this local start point, read once.
		m_vStartPos = m_tStartTr.localPosition;
	}
	public void set_BuffIconUICon(ComponentController _con)
	{
		m_BuffCon = (BuffController)_con.get_Component(ComponentType.BuffControllerComponent);

		// Without a BuffController, no callbacks are registered and icons never appear.
		if(buffCon == null)
			return;

		m_BuffCon.set_BuffIconDel(make_BuffIcon, remove_BuffIcon);
	}

	public void make_BuffIcon(BuffSkillType _buffSkillType)
	{
		if(_buffSkillType == BuffSkillType.DeBuff_BuffCutoff)
			return;

		GameObject _iconObj = Instantiate(m_BuffObj) as GameObject;
		_iconObj.transform.parent = transform;
		_iconObj.transform.localScale = Vector3.zero;
		_iconObj.transform.localRotation = Quaternion.identity;
		
		// The new icon takes the slot after the last one, e.g. with 3 icons it goes to slot 3.
		_iconObj.transform.localPosition = get_IconPos(m_BuffIconDic.Count);

		UtilMain.ChangeLayersRecursively(_iconObj.transform, gameObject.layer);
		InGameBuffIcon _buffIcon = _iconObj.GetComponent<InGameBuffIcon>();
		
		_buffIcon.set_BuffIcon(_buffSkillType, m_BuffIconDic.Count);

		// A second request for a type already shown destroys the new copy, so the first icon stays
		// in place.
		if(m_BuffIconDic.ContainsKey(_buffSkillType))
		{
			Destroy(_iconObj);
			return;
		}

		m_BuffIconDic.Add(_buffSkillType, _buffIcon);
		
		// Icons start at zero scale and spring up to full size over 0.3 seconds.
		TransAni.Scale(_iconObj).set(Vector3.one, 0.3f, 0, new EasingFunction(TransType.spring));
	}
	
	public void remove_BuffIcon(BuffSkillType _buffSkillType)
	{
		if(!m_BuffIconDic.ContainsKey(_buffSkillType))
			return;

		Destroy(m_BuffIconDic[_buffSkillType].gameObject);
		m_BuffIconDic.Remove(_buffSkillType);

		int startIndex = 0;

		// The remaining icons slide over 0.5 seconds into slots 0, 1, 2, in the order the
		// dictionary lists them.
		foreach (var iter in m_BuffIconDic)
		{
			TransAni.position(iter.Value.gameObject).set(get_IconPos(startIndex++), 0.5f, new EasingFunction(TransType.linear));
		}
	}

	private Vector3 get_IconPos(int _index)
	{
		// m_nLineFeedCount must be positive, or this division throws. With 4 per row, index 5
		// gives column 1, row 1: x = start.x + WidGap, y = start.y + HeiGap.
		int _nCurrentLine = _index%m_nLineFeedCount;
		int _nFeedLine = _index/m_nLineFeedCount;
		
		float _fPosX = m_vStartPos.x + _nCurrentLine*m_fWidGap;
		float _fPosY = m_vStartPos.y + _nFeedLine*m_fHeiGap;
		
		return new Vector3(_fPosX, _fPosY, 0);
	}
}
