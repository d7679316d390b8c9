using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tutorial talk: lines are queued (Add) and shown one at a time in the talk box; a tap shows the
/// next, and a line's EndDel runs when it is closed. DeleteTuto drops the queue and the box.
/// </summary>
public class UITalkManager : MonoBehaviour
{
	static UITalkManager m_Instance;
	public static UITalkManager instance
	{
		get
		{
			if (m_Instance == null)
			{
				GameObject obj = new GameObject("UITalkManager");
				m_Instance = obj.AddComponent<UITalkManager>();
				DontDestroyOnLoad(obj);
			}
			return m_Instance;
		}
	}

	Queue<TalkData> m_TalkQueue = new Queue<TalkData>();
	TalkData m_NowTalk;
	UITalkbox m_Talkbox;

	void Awake()
	{
		if (m_Instance == null)
			m_Instance = this;
	}

	public TalkData Add(string _text, int _unitIndex)
	{
		TalkData talk = new TalkData(_text, _unitIndex);
		m_TalkQueue.Enqueue(talk);
		if (m_NowTalk == null)
			Next();
		return talk;
	}

	/// <summary>
	/// Closes the line shown (running its EndDel) and shows the next one.
	/// </summary>
	public void Next()
	{
		TalkData end = m_NowTalk;
		m_NowTalk = (m_TalkQueue.Count > 0) ? m_TalkQueue.Dequeue() : null;

		if (m_NowTalk != null)
		{
			if (m_Talkbox == null)
			{
				GameObject obj = Instantiate(Resources.Load("UI_RH/Tutorial/UITalkbox")) as GameObject;
				obj.transform.parent = transform;
				m_Talkbox = obj.GetComponent<UITalkbox>();
			}
			m_Talkbox.set_Talk(m_NowTalk);
		}
		else if (m_Talkbox != null)
		{
			m_Talkbox.gameObject.SetActive(false);
		}

		if (end != null && end.EndDel != null)
			end.EndDel();
	}

	public TalkData nowTalk { get { return m_NowTalk; } }

	public void DeleteTuto()
	{
		m_TalkQueue.Clear();
		m_NowTalk = null;
		if (m_Talkbox != null)
		{
			Destroy(m_Talkbox.gameObject);
			m_Talkbox = null;
		}
	}
}
