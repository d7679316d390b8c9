using UnityEngine;

/// <summary>
/// Overlay while auto polishing runs: how many rolls so far and the tickets left from the start
/// count; its cancel button stops the run.
/// </summary>
public class AutoPolishingUI : MonoBehaviour
{
	public TextMesh m_CountText;
	public TextMesh m_TicketText;
	public tk2dUIItem m_CancelBtn;

	Delegate_Void m_CancelDel;

	public void init(int _count, int _startTicket, Delegate_Void _cancelDel)
	{
		m_CancelDel = _cancelDel;
		m_CancelBtn.OnClick += TouchCancel;
		set_Count(_count, _startTicket);
	}

	public void set_Count(int _count, int _startTicket)
	{
		m_CountText.text = _count.ToString();
		m_TicketText.text = (_startTicket - _count).ToString();
	}

	void TouchCancel()
	{
		if (m_CancelDel != null)
			m_CancelDel();
	}
}
