/*
 * Represents one tab button in the event list. Each set_EventData overload records the event type,
 * title code and selection callback, sets the title sprite and alarm, and greys the button.
 * Refresh recomputes the alarm in a way that depends on the event type. Touch handling separates
 * taps from drags. Touch_Down subscribes Touch_Move to tk2d input updates, any vertical movement
 * cancels the tap, and Touch_Release unsubscribes and calls the callback only if the press stayed
 * a tap.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventBtnListItem : MonoBehaviour 
{
	public tk2dUIItem m_Button;
	public tk2dSlicedSprite m_BtnImg;
	public tk2dSprite m_BtnTitle;
	public GameObject m_Alarm;
	private KEventType m_EventType = KEventType.None;
	private string m_MissionEventDataKey = null;
	private BuyCashEventData m_BuyCashEventData = null;
	private BuffEventData m_BuffEventData = null;
	private int m_nTitleCode;
	private EventUISettingDel m_Del;
	private bool bTouch = false;

	public KEventType eventType { get { return m_EventType; } }
	/// <summary>
	/// Returns data only for cash and buff events. Every other type yields null.
	/// </summary>
	public object eventData { get {
			switch (m_EventType) {
				case KEventType.BuyCashEvent:
					return m_BuyCashEventData;
				case KEventType.BuffEvent:
					return m_BuffEventData;
			}

			return null;
	} }
	public int titleCode { get { return m_nTitleCode; } }
	public string missionEventKey { get { return m_MissionEventDataKey; } }

	void Start()
	{
			m_Button.OnDown += Touch_Down;
			m_Button.OnRelease += Touch_Release;
	}

	public void Refresh()
	{
		switch (m_EventType)
		{
		case KEventType.LoginEvent:
			set_Alarm(EventManager.instance.check_LoginEventAlram(m_nTitleCode));
			break;
		case KEventType.MissionEvent:
			set_MissionEventAlarm();
			break;
		case KEventType.BuyCashEvent:
			// These cases read the data objects that only their own set_EventData overloads store.
			set_Alarm(m_BuyCashEventData.getEventState() == KEventComSta.Complete);
			break;
        case KEventType.ShopEvent:
            set_Alarm(EventManager.instance.check_ShopEventAlram(m_nTitleCode));
            break;
        case KEventType.TradeEvent:
            set_Alarm(EventManager.instance.check_TradeEventAlram(m_nTitleCode));
            break;
        case KEventType.BuffEvent:
            set_Alarm(m_BuffEventData.getEventState() == KEventComSta.Complete);
			break;
		}
	}




	private void setBtnTitle(KEventType _type)
	{
		// The title sprite name is formatted from the event type's int value.
		m_BtnTitle.SetSprite(TextData.FormatText(TextData.EventText, (int)_type));
	}

	public void set_EventData(MissionEventData _data, EventUISettingDel _del)
	{
		// The key is what set_MissionEventAlarm compares against the manager's mission event list.
		m_MissionEventDataKey = _data.get_MissionEventKey();
		m_nTitleCode = _data.nTitleCode;
		m_EventType = KEventType.MissionEvent;
		m_Del = _del;

		Refresh();
		setBtnTitle(KEventType.MissionEvent);
		set_Active(false);
	}

	public void set_EventData(BuyCashEventData _data, EventUISettingDel _del)
	{
		m_BuyCashEventData = _data;
		m_nTitleCode = _data.nTitleCode;
		m_EventType = KEventType.BuyCashEvent;
		m_Del = _del;

		set_Alarm(_data.getEventState() == KEventComSta.Complete);
		setBtnTitle(KEventType.BuyCashEvent);
		set_Active(false);
	}

	public void set_EventData(KEventType _type, int _nTitleCode, EventUISettingDel _del)
	{
		m_nTitleCode = _nTitleCode;
		m_EventType = _type;
		m_Del = _del;

		setBtnTitle(m_EventType);
		Refresh();
		set_Active(false);
	}

	public void set_EventData(BuffEventData _data, EventUISettingDel _del)
	{
		m_BuffEventData = _data;
		m_nTitleCode = _data.nTitleCode;
		m_EventType = KEventType.BuffEvent;
		m_Del = _del;

		set_Alarm(_data.getEventState() == KEventComSta.Complete);
		setBtnTitle(KEventType.BuffEvent);
		set_Active(false);
	}

	public void set_Active(bool _isActive)
	{
		// An inactive button is tinted with DisableColor, and an active one returns to white.
		m_BtnImg.color = _isActive ? Color.white : DefineClass.DisableColor;
		m_BtnTitle.color = _isActive ? Color.white : DefineClass.DisableColor;
	}

	public void set_Alarm(bool _isActive)
	{
		m_Alarm.SetActive(_isActive);
	}

	private void set_MissionEventAlarm()
	{
		if (m_EventType == KEventType.MissionEvent)
		{
				//missionEventList를 문자열 비교해서, 같으면 하트 알림을 설정해 준다.
				List<MissionEventData> list = EventManager.instance.missionEventList;
				// Several mission events can share one key. The alarm turns on if any of them is
				// Complete.
				List<MissionEventData> m_EqualList = new List<MissionEventData>();
				for (int i = 0; i < list.Count; i++)
				{
						if (list[i].get_MissionEventKey().Equals(m_MissionEventDataKey))
						{
								m_EqualList.Add(list[i]);
						}
				}

				for (int i = 0; i < m_EqualList.Count; i++)
				{
						if (m_EqualList[i].getEventState() == KEventComSta.Complete)
						{
								m_Alarm.SetActive(true);
								return;
						}
				}
				m_Alarm.SetActive(false);
		}
	}

	private void Touch_Down()
	{
		bTouch = true;
		// The shared move timer restarts with each press.
		UIManager.instance.touchMoveTime = 0f;
		tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
	}

	private void Touch_Move()
	{
		if (bTouch)
		{
			float yDelta = 0f;
			// On touch devices, vertical delta counts only after more than 0.2 seconds of
			// continuous movement, which is about 13 frames at 60 fps. A non-moving frame resets
			// the timer. Without touches, any movement on the mouse axis counts at once.
			if (Input.touchCount > 0)
			{
				if (Input.touches[0].phase == TouchPhase.Moved)
				{
					UIManager.instance.touchMoveTime += Time.deltaTime;
					if (UIManager.instance.touchMoveTime > 0.2f)
					{
						yDelta = -Input.touches[0].deltaPosition.y;
					}
				}
				else
				{
					UIManager.instance.touchMoveTime = 0f;
				}
			}
			else
			{
				yDelta = -Input.GetAxis(TextData.MouseY);
			}
			// Once cancelled, the press stays a drag until the next Touch_Down.
			if (yDelta != 0f)
				bTouch = false;
		}
	}

	private void Touch_Release()
	{
		// Unsubscribes first, so Touch_Move stops running whether or not the tap fires.
		tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;
		if (bTouch)
			m_Del(this, true);
	}
}
