/*
 * Base class for one reward row in the event popup. It holds the event data and completion state,
 * refreshes the remaining-time text once per second, lays out reward icons in a row, and styles
 * the claim button from m_ComSta. Subclasses override set_MissionData, TouchCmdBtn, Refresh and
 * Release. Refresh re-runs set_MissionData with the stored data and alarm delegate, and
 * RewardReceive handles the server reply to a claim.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventListItem : MonoBehaviour
{
    protected GSEventData m_pEventData;
    protected KEventComSta m_ComSta;
	public Transform m_ItemIconTr;
	public TextMesh m_EventTimeText;
	public TextMesh m_EventText;
    public tk2dUIItem m_CmdBtn;
    public tk2dSprite m_CmdBtnText;
	public tk2dSlicedSprite m_GetRewardBtnSprite;
	protected List<Item_IconObj> m_ItemList = new List<Item_IconObj>();
	/// <summary>
	/// Starts at zero, so the first Update after data is set writes the time text immediately.
	/// </summary>
	private float m_nUpdateTime = 0f;
	public voidDel m_EventBtnAlarmDel;
	protected GameObject m_GetRewardBtnEffect = null;

	void Start()
	{
		m_CmdBtn.OnClick		+= TouchCmdBtn;
	}

    void Update()
    {
        if (m_EventTimeText != null && m_pEventData != null)
        {
            // Counts down by frame time and refreshes the text each time it reaches zero, then
            // waits another second.
            m_nUpdateTime -= Time.deltaTime;
            if (m_nUpdateTime <= 0)
            {
                m_EventTimeText.text = TimeManager.instance.GetEventTimeString(m_pEventData.StartTime, m_pEventData.EndTime);
                m_nUpdateTime = 1f;
            }
        }
    }

	public GSEventData eventData
	{
		get { return m_pEventData; }
	}

	public virtual void set_MissionData(GSEventData _data, voidDel _del)
	{
		m_pEventData = _data;
		m_EventBtnAlarmDel = _del;
	}



    /// <summary>
    /// Only x is ever written, so icons line up on one row. For example, index 2 sits at x=150.
    /// </summary>
    private Vector3 listPos = Vector3.zero;
    protected void make_ItemIconObj(EventRewardData _data, int _idx)
    {
		Item_IconObj temp = UIManager.instance.MakeItemIconObj(m_ItemIconTr, get_Position(_idx));
		temp.transform.localScale = DefineClass.g0_75Vector;
		temp.set_IconData((MoneyType)_data.ItTp, _data.ItIdx);
        temp.set_HaveNum(_data.ItNum);
		m_ItemList.Add(temp);
	}

    protected Vector3 get_Position(int _idx)
    {
		listPos.x = _idx * 75;
		return listPos;
	}



    public virtual void set_GetRewardBtn()
    {
		// Run disables the button and removes its effect. Complete enables it and adds the effect
		// once. RewardCom and Closed disable it. Any other state leaves the button as it was.
		switch (m_ComSta)
        {
            case KEventComSta.Run:
				m_GetRewardBtnSprite.SetSprite(TextData.CommonButton_Disable);
                m_CmdBtnText.SetSprite(TextData.getSpriteName(TextData.ButtonText, 25));
                m_CmdBtn.enabled = false;
                if(m_GetRewardBtnEffect != null)
                {
					Destroy(m_GetRewardBtnEffect);
                    m_GetRewardBtnEffect = null;
                }
                break;
            case KEventComSta.Complete:
                m_GetRewardBtnSprite.SetSprite(TextData.CommonButton_nOn);
				// Trade events use a different label on the enabled button.
				if (m_pEventData != null && m_pEventData.evtType == KEventType.TradeEvent)
				{
                    m_CmdBtnText.SetSprite(TextData.getSpriteName(TextData.ButtonText, 97));

				}
				else
				{
                    m_CmdBtnText.SetSprite(TextData.getSpriteName(TextData.ButtonText, 51));
                }
				m_CmdBtn.enabled = true;
                if(m_GetRewardBtnEffect == null)
                {
                    m_GetRewardBtnEffect = EffectManager.instance.addUIOneShotEffect("hero_ui_03", m_CmdBtn.transform, new Vector3 (0f, 0f, -10f) );
                }
                break;
            case KEventComSta.RewardCom:
            case KEventComSta.Closed:
				m_GetRewardBtnSprite.SetSprite(TextData.CommonButton_nOff);
                m_CmdBtnText.SetSprite(TextData.getSpriteName(TextData.ButtonText, 125));
                m_CmdBtn.enabled = false;
                if(m_GetRewardBtnEffect != null)
                {
                    Destroy(m_GetRewardBtnEffect);
                    m_GetRewardBtnEffect = null;
                }
                break;
        }
    }

	public virtual void TouchCmdBtn()
	{
	}

	public virtual void Refresh() 
	{
		if (m_pEventData != null)
		{
			set_MissionData(m_pEventData, m_EventBtnAlarmDel);
		}
	}

	public virtual void Release()
    {
	}

	public virtual void RewardReceive(Dictionary<string, object> data)
    {
		SoundManager.instance.playFxSound(SoundIndex.Star_result);
		List<GetItemData> getItemList = new List<GetItemData>();
		UserMain.instance.Receive_CommonGetItem(data, getItemList);
        // When nothing was received and the event's only reward has ItTp 66, a timed dialog is
        // shown instead of the item popup.
        if (getItemList.Count <= 0 && m_pEventData.rewardItemList.Count == 1 && m_pEventData.rewardItemList[0].ItTp == 66)
        {
            PopUpManager.instance.addTimePopDialog(TextData.PopUpText[59]);
        }
        else
        {
		    UIManager.instance.make_GetItemPopup(getItemList);
        }
		// The manager and the local state are both marked RewardCom. The button only reflects this
		// after set_GetRewardBtn runs.
		EventManager.instance.update_EventDataComState(m_pEventData.evtType, m_pEventData.nIDX, KEventComSta.RewardCom);
        m_ComSta = KEventComSta.RewardCom;
    }
}
