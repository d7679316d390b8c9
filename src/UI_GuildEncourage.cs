/*
 * Guild encourage screen that lists guild members so the player can encourage them one at a time
 * or all at once, and claims the points earned from being encouraged. BringIn builds the screen
 * only once: it reads the daily limit from the VIP table, takes off today's uses, and then creates
 * the member rows. Each row reports back through EncourageCountDel, which recomputes the remaining
 * count and the state of the encourage-all button. Encourage-all sends one batch request after a
 * confirm popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_GuildEncourage : UIBase
{
	public TextMesh		m_EncourageCntText;
	public tk2dTextMesh	m_RewardCntText;

	public tk2dUIScrollableArea m_Scroll;
	public Transform m_ListTr;

	public tk2dUIItem m_RewardBtn;
	public tk2dUIItem m_RewardHisBtn;

	GuildData m_GuildData;
	/// <summary>
	/// Daily encourage limit for the player's VIP level.
	/// </summary>
	int maxEncourageCnt;
	/// <summary>
	/// Encourages left today. It is forced to 0 on the day the player joined the guild.
	/// </summary>
	int currentEncourageCnt;
	List<EncourageListItem> m_EncourageList = new List<EncourageListItem>();

	/// <summary>
	/// Y of the first row; each later row sits TERM lower.
	/// </summary>
	const float START_Y			= 137;
	const float TERM			= 120;


	[Header("[Encourage All]")]
	public TextMesh		TxtEncourage;
	public tk2dUIItem	BtnEncourageAll;
	public tk2dSlicedSprite ImgBtnEncourageAll;


	void Start()
	{
		m_RewardBtn.OnClick			+= get_EncourageReward;
		m_RewardHisBtn.OnClick		+= EncourageRewardHisUI;

		BtnEncourageAll.OnClick		+= OnClick_EncourageAll;
	}

	public override void BringIn ()
	{
		base.BringIn();

		// The list is built only once, so reopening the screen keeps the rows already created.
		if(!m_bInit)
		{
			m_bInit	= true;

			m_GuildData					= GuildManager.instance.myGuildData;
			maxEncourageCnt				= TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).worshipCnt;
			currentEncourageCnt			= maxEncourageCnt - m_GuildData.encourageUseCnt;
			CheckCurrentEncourageCnt();
			
			m_EncourageCntText.text		= string.Format(TextData.StatInfoText[9], currentEncourageCnt, maxEncourageCnt);
			m_RewardCntText.text		= m_GuildData.encouragePoint.ToString();
			
			set_EncourageList();
			
			SetEncourageAll();
		}
	}

	public void CheckCurrentEncourageCnt()				
	{
		// Players who joined today cannot encourage, whatever the VIP limit says.
		if(m_GuildData.IsTodayJoinGuild)
		{
			currentEncourageCnt = 0;
		}
	}

	void set_EncourageList()
	{
		List<GuildUserData> user_list = m_GuildData.guildUserList;
		// Sorting changes the shared guild member list in place, not a copy.
		user_list.Sort(new GuildMemberCompare());

		int count = 0;
		for(int i = 0 ; i < user_list.Count ; i++)
		{
			if(user_list[i].guildUnitData.unitData.unitTableID != 0 && !user_list[i].bMyUnit)	// 유닛이 없는건 표시x
			{
				make_EncourageListItem(user_list[i], count++);
			}
		}

		// Scroll length counts only the rows created, plus 20 units of padding.
		m_Scroll.ContentLength = TERM*count + 20;

		for(int i = 0 ; i < m_EncourageList.Count ; i++)
		{
			// 길드를 오늘 가입했을 경우
			if(m_GuildData.IsTodayJoinGuild)
			{
				m_EncourageList[i].possible_Encourage(false);
			}
			else
			{
				// Members already encouraged today, listed by user ID in the guild data, get their
				// button disabled.
				for(int j = 0 ; j < m_GuildData.encourageList.Count ; j++)
				{
					if(m_EncourageList[i].userData.userID == m_GuildData.encourageList[j])
					{
						m_EncourageList[i].possible_Encourage(false);
						break;
					}
				}
			}
		}
	}

	void make_EncourageListItem(GuildUserData _data, int _idx)
	{
		GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/EncourageListItem")) as GameObject;
		EncourageListItem _item = obj.GetComponent<EncourageListItem>();
		_item.transform.parent = m_ListTr;
		_item.transform.localPosition = get_Position(_idx);

		_item.set_Data(_data, EncourageCountDel);

		m_EncourageList.Add(_item);
	}

	Vector3 get_Position(int _idx)
	{
		// Rows go downward: index 2 gives y = 137 - 240 = -103.
		float _y = START_Y - TERM*_idx;

		return new Vector3(0, _y, 0);
	}

	/// <summary>
	/// Rows call this after an encourage. It reads the use count from the guild data again rather
	/// than subtracting locally.
	/// </summary>
	void EncourageCountDel()
	{
		currentEncourageCnt = maxEncourageCnt - m_GuildData.encourageUseCnt;
		CheckCurrentEncourageCnt();
		
		m_EncourageCntText.text = string.Format(TextData.StatInfoText[9], currentEncourageCnt, maxEncourageCnt);

		RefreshBtnEncourageAll();
	}

	void Auto_Mission()
	{

	}

	public override void backPopUp ()
	{
		base.backPopUp();
	}

	void get_EncourageReward()
	{
		// With no points to claim, a timed message is shown and no request is sent.
		if(m_GuildData.encouragePoint == 0)
		{
			PopUpManager.instance.addTimePopDialog(TextData.BroUIText[23]);
		}
		else
		{
			NetManager.instance.SendGuildGetEncouragePoint(GetEncouragePointReceive);
		}
	}

	void EncourageRewardHisUI()
	{
		UIManager.instance.addUIMenu(UI_InfoType.GuildEncourageHis);
	}

	void GetEncouragePointReceive(Dictionary<string, object> data)
	{
		UserMain.instance.updateSeverPoint(MoneyType.WtBell, JsonDecode.toLong(JsonKey.WtBell, data));
		GuildManager.instance.myGuildData.update_EncouragePoint(JsonDecode.toInt(JsonKey.GudWspP, data));
		
		// Shows the point total that update_EncouragePoint stored from the server reply.
		m_RewardCntText.text = m_GuildData.encouragePoint.ToString();
	}

	void SetEncourageAll()
	{
		TxtEncourage.text = get_EncourageWtBell(DefineClass.ENCOURAGE_GOLD_WTBELL).ToString();
		RefreshBtnEncourageAll();
	}

	void RefreshBtnEncourageAll()
	{
		// The button uses the active sprite only when there are encourages left and at least one
		// member can be encouraged and paid for.
		if(currentEncourageCnt > 0 && GetEncouragePossibleCount() > 0)
		{
			ImgBtnEncourageAll.SetSprite("CommonButton_02_off");
		}
		else
		{
			ImgBtnEncourageAll.SetSprite("CommonButton_Disable");
		}
	}

	int get_EncourageWtBell(int _wtBell)
	{
		GuildLevelTableData guildLevelData = TableDataManager.instance.GetGuildLevelData(GuildManager.instance.myGuildData.Level);

		if(guildLevelData == null)
		{
			return _wtBell;
		}
		
		// Scales the base reward by the guild level's bonus percent, e.g. bonus 10 and base 100
		// gives 110*100/100 = 110. Without table data the base amount is returned unchanged.
		return (int)((guildLevelData.GldEncourangement+100f)*_wtBell/100f);
	}

	int GetEncouragePossibleCount()
	{
		int nPossibleCount = 0;

		for(int i =0;i < m_EncourageList.Count; i++)
		{
			// A member counts as encourageable while its row's encourage button is active.
			if(m_EncourageList[i].m_EncourageBtn.gameObject.activeSelf == true)
			{
				++nPossibleCount;
			}
		}
		
		long nCurrentGold = UserMain.instance.playerPoint(MoneyType.Gold);
		
		// The count is capped first by encourages left, then by how many ENCOURAGE_GOLD payments
		// the current gold covers. For example, 5 visible members, 3 left and gold for 2 gives 2.
		if(currentEncourageCnt < nPossibleCount)
		{
			nPossibleCount = currentEncourageCnt;
		}

		if(nPossibleCount*DefineClass.ENCOURAGE_GOLD > nCurrentGold)
		{
			nPossibleCount = (int)nCurrentGold/DefineClass.ENCOURAGE_GOLD;
		}

		return nPossibleCount;
	}

	void OnClick_EncourageAll()
	{
		int nPossibleCount = GetEncouragePossibleCount();
		
		if(nPossibleCount <= 0)
		{
			return;
		}
		
		// The confirm text shows the number of members and the total gold cost.
		string QuestText = string.Format(TextData.GuildUIText[122], nPossibleCount, nPossibleCount*DefineClass.ENCOURAGE_GOLD);
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, QuestText, Result_AskBuyPopup));
	}

	void Result_AskBuyPopup(PopResult res, object param)
	{
		if (res != PopResult.Yes)
			return;

		// Counted again after the popup, since gold or button states may have changed while it was
		// open.
		int nPossibleCount = GetEncouragePossibleCount();
		
		long[] aleadyEncList = new long[nPossibleCount];

		int count = 0;
		// Takes the first nPossibleCount members with an active button, in row order.
		for(int i =0;i < m_EncourageList.Count; i++)
		{
			if(m_EncourageList[i].m_EncourageBtn.gameObject.activeSelf == true)
			{
				aleadyEncList[count] = m_EncourageList[i].userData.userID;
				++count;
			}
			
			if(count >= nPossibleCount)
			{
				break;
			}
		}

		NetManager.instance.SendGuildEncourage(aleadyEncList, 1, EncourageReceive);
	}
	
	void EncourageReceive(Dictionary<string, object> data)
	{
		UserMain.instance.updateSeverPoint(MoneyType.Gold, JsonDecode.toLong(JsonKey.Gold, data));
		UserMain.instance.updateSeverPoint(MoneyType.GoBell, JsonDecode.toInt(JsonKey.GoBell, data));
		UserMain.instance.updateSeverPoint(MoneyType.WtBell, JsonDecode.toInt(JsonKey.WtBell, data));
	
		// The server returns the updated encouraged list, and rows found in it are disabled below.
		GuildManager.instance.myGuildData.update_EncourageList(JsonDecode.toList(JsonKey.EncgLst, data));
		
		PopUpManager.instance.addTimePopDialog(TextData.PopUpText[77]);
		
		for(int i = 0 ; i < m_EncourageList.Count ; i++)
		{
			for(int j = 0 ; j < m_GuildData.encourageList.Count ; j++)
			{
				if(m_EncourageList[i].userData.userID == m_GuildData.encourageList[j])
				{
					m_EncourageList[i].possible_Encourage(false);
					break;
				}
			}
		}

		SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
	}
}
