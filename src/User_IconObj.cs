using UnityEngine;

public delegate void UserIconSelectDel(int _tableID, bool _isLock, bool _isOn);

/// <summary>
/// A player's portrait: the chosen unit's picture (TextData.UserThumbnailSprite) in the player's
/// frame; locked portraits are masked. Pressing and releasing report to the select delegate.
/// </summary>
public class User_IconObj : MonoBehaviour
{
	public tk2dSprite m_UserIcon;
	public tk2dSprite m_UserBorder;
	public GameObject m_LockMask;
	public tk2dUIItem m_IconBtn;

	int m_nTableID;
	int m_nBorderID;
	bool m_bLock;
	UserIconSelectDel m_SelectDel;

	public int tableID { get { return m_nTableID; } }
	public int borderID { get { return m_nBorderID; } }

	void Start()
	{
		m_IconBtn.OnDown += Touch_Down;
		m_IconBtn.OnRelease += Touch_Release;
	}

	public void set_UserIcon(int _tableID, int _borderID, float _scale = 1f, bool _isLock = false, UserIconSelectDel _del = null)
	{
		m_nTableID = _tableID;
		m_nBorderID = _borderID;
		m_bLock = _isLock;
		m_SelectDel = _del;

		transform.localScale = Vector3.one * _scale;
		m_UserIcon.SetSprite(TextData.getSpriteName(TextData.UserThumbnailSprite, _tableID));
		m_LockMask.SetActive(_isLock);
	}

	public void Release_Asset()
	{
		m_SelectDel = null;
	}

	void Touch_Down()
	{
		if (m_SelectDel != null)
			m_SelectDel(m_nTableID, m_bLock, true);
	}

	void Touch_Release()
	{
		if (m_SelectDel != null)
			m_SelectDel(m_nTableID, m_bLock, false);
	}
}
