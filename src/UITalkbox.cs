using UnityEngine;

/// <summary>
/// The talk balloon: the speaker's portrait and the line, which a tap closes.
/// </summary>
public class UITalkbox : MonoBehaviour
{
	public TextLabel m_TalkText;
	public Transform m_UnitIconTr;
	public tk2dUIItem m_NextBtn;

	Unit_IconObj m_UnitIcon;

	void Start()
	{
		m_NextBtn.OnClick += UITalkManager.instance.Next;
	}

	public void set_Talk(TalkData _talk)
	{
		gameObject.SetActive(true);
		m_TalkText.text = _talk.text;
		if (_talk.unitIndex == 0)
		{
			if (m_UnitIcon != null)
				m_UnitIcon.gameObject.SetActive(false);
			return;
		}
		if (m_UnitIcon == null)
			m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero);
		m_UnitIcon.gameObject.SetActive(true);
		m_UnitIcon.set_UnitData(_talk.unitIndex);
	}

	/// <summary>
	/// How often _key occurs in _text (used to balance color tags).
	/// </summary>
	public static int StringCnt(string _text, string _key)
	{
		if (string.IsNullOrEmpty(_text) || string.IsNullOrEmpty(_key))
			return 0;
		int cnt = 0;
		int idx = _text.IndexOf(_key);
		while (idx >= 0)
		{
			cnt++;
			idx = _text.IndexOf(_key, idx + _key.Length);
		}
		return cnt;
	}
}
