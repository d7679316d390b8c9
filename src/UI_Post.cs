/*
 * Lists the player's mail as scrollable rows and claims their rewards. BringIn wires the buttons
 * and requests the list once. ReceivePostDataDel rebuilds every row from the response, and
 * set_PostList sorts the rows and lays them out. Reading or deleting a row reruns that layout.
 * Claim-all sends one request; its response becomes per-type gain amounts for a summary popup,
 * queues received units for a chain of popups, and then the list is fetched again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_Post : UIBase
{
	private const float START_Y = 120f;
	private const float TERM = 140f;

	public tk2dUIScrollableArea m_Scroll;

	public Transform m_PostListTr;

	public TextMesh m_NullText;

	public tk2dUIItem m_AllPostGetItemBtn;

	public tk2dUIItem m_BtnClose;

	private List<PostListItem_Obj> m_PostList = new List<PostListItem_Obj>();

	/// <summary>
	/// Set on each BringIn and cleared after a claim-all response, so pressing claim-all again in
	/// the same showing only shows the notice popup.
	/// </summary>
	private bool bGetAllPostFlag;

	/// <summary>
	/// Rows waiting to be shown as unit popups. GetUnitListIDX points at the next one, and both
	/// keep their values across claim responses.
	/// </summary>
	private List<List<object>> GetUnitList = new List<List<object>>();

	private int GetUnitListIDX;

	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.hide_BotBtn(true);
		this.bGetAllPostFlag = true;
		if (!this.m_bInit)
		{
			this.m_bInit = true;
			this.m_AllPostGetItemBtn.OnClick += new Action(this.AllPostGetItem);
			this.m_BtnClose.OnClick += new Action(this.TouchOutBtn);
			this.m_NullText.text = TextData.PostUIText[3];
			this.GetPostData();
		}
	}

	public override void backPopUp()
	{
		base.backPopUp();
		// Leaving the post screen stores the post time and refreshes all of the top bar's player
		// info.
		UserMain.instance.savePostTime();
		UIManager.instance.updatePlayerInfo(TopUIControl.UpdateUserInfo.All);
	}

	private void TouchOutBtn()
	{
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}

	private void GetPostData()
	{
		NetManager.instance.GetPostData(new netReceiveDataDel(this.ReceivePostDataDel));
	}

	private void ReceivePostDataDel(Dictionary<string, object> _data)
	{
		// Old row objects are destroyed before rebuilding, so a refetch after claiming replaces
		// the rows instead of adding to them.
		for (int i = 0; i < this.m_PostList.Count; i++)
		{
			UnityEngine.Object.Destroy(this.m_PostList[i].gameObject);
		}
		this.m_PostList.Clear();
		UserMain.instance.set_PostData(_data);
		List<PostData> list = UserMain.instance.get_PostDataList();
		for (int j = 0; j < list.Count; j++)
		{
			this.make_PostListItem(list[j]);
		}
		this.set_PostList();
	}

	private void set_PostList()
	{
		// Sorting comes before positioning, so on-screen order follows PostListCompare. The first
		// sorted row is the one registered with the tutorial.
		this.m_PostList.Sort(new PostListCompare(true));
		this.m_NullText.gameObject.SetActive(this.m_PostList.Count == 0);
		int line = 0;
		for (int i = 0; i < this.m_PostList.Count; i++)
		{
			// Rows step 140 units down from y = 120: row 0 sits at 120 and row 2 at -160.
			this.m_PostList[i].transform.localPosition = this.get_Position(line++);
		}
		if (this.m_PostList.Count > 0)
		{
			TutoManager.instance.BtnAdd(0x4E, this.m_PostList[0].m_Obj.gameObject);
		}
		// Scroll length grows by 140 per row, so three rows give 420.
		this.m_Scroll.ContentLength = 140f * (float)line;
	}

	private void make_PostListItem(PostData _data)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(Resources.Load("UI_RH/PostUI/PostListItem_Obj")) as GameObject;
		PostListItem_Obj component = gameObject.GetComponent<PostListItem_Obj>();
		component.transform.parent = this.m_PostListTr;
		component.set_PostData(_data, new PostReadDel(this.PostReadDel));
		this.m_PostList.Add(component);
	}

	private Vector3 get_Position(int _line)
	{
		float y = 120f - 140f * (float)_line;
		return new Vector3(0f, y, -10f);
	}

	private void PostReadDel(PostListItem_Obj _item, bool _delete)
	{
		// Called back by a row. In either case the list is laid out again, which closes the gap a
		// deleted row leaves.
		if (_delete)
		{
			this.m_PostList.Remove(_item);
			UnityEngine.Object.Destroy(_item.gameObject);
		}
		else
		{
			_item.postData.isRead = true;
			_item.Refresh();
		}
		this.set_PostList();
	}

	private void AllPostGetItem()
	{
		// Posts holding any FixedGatchaTicket item are left out. Claim-all goes ahead only if some
		// other post still has an item.
		bool hasClaimable = false;
		for (int i = 0; i < this.m_PostList.Count; i++)
		{
			bool hasTicket = false;
			// Loops over itemIDX's length while indexing itemType, so both arrays must have the
			// same length.
			for (int j = 0; j < this.m_PostList[i].postData.itemIDX.Length; j++)
			{
				if (this.m_PostList[i].postData.itemType[j] == MoneyType.FixedGatchaTicket)
				{
					hasTicket = true;
					break;
				}
			}
			if (!hasTicket && this.m_PostList[i].postData.bHaveItem)
			{
				hasClaimable = true;
				break;
			}
		}
		if (hasClaimable && this.bGetAllPostFlag)
		{
			NetManager.instance.GetAddedItem("-1", 0, new netReceiveDataDel(this.ReceiveGetAddedItem), 0);
		}
		else
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[0x25]);
		}
	}

	private void ReceiveGetAddedItem(Dictionary<string, object> data)
	{
		List<GetItemData> gotItems = new List<GetItemData>();
		int idx = 0;
		long total = 0L;
		long value = 0L;
		// Each reward list arrives as rows of [id, new total]. The gain is the new total minus the
		// count held locally, read before updateSeverPoint overwrites it. Holding 5 with a server
		// total of 12 gives a gain of 7.
		if (data.ContainsKey(JsonKey.SoStn))
		{
			List<object> rows = JsonDecode.toList(JsonKey.SoStn, data);
			for (int i = 0; i < rows.Count; i++)
			{
				List<object> row = (List<object>)rows[i];
				idx = Convert.ToInt32(row[0]);
				// These totals pass through Convert.ToInt32, so they must fit in an int. Only the
				// Goods list reads a 64-bit total.
				total = (long)Convert.ToInt32(row[1]);
				value = total - UserMain.instance.get_UnitPiece(idx);
				UserMain.instance.updateSeverPoint(MoneyType.SoStn, idx, total);
				GetItemData item = new GetItemData(MoneyType.SoStn, idx, value, -1);
				gotItems.Add(item);
			}
		}
		if (data.ContainsKey(JsonKey.PmtMtrLst))
		{
			List<object> rows = JsonDecode.toList(JsonKey.PmtMtrLst, data);
			for (int j = 0; j < rows.Count; j++)
			{
				List<object> row = (List<object>)rows[j];
				idx = Convert.ToInt32(row[0]);
				total = (long)Convert.ToInt32(row[1]);
				value = total - UserMain.instance.get_UpgradeUnitMatCount(idx);
				UserMain.instance.updateSeverPoint(MoneyType.PmtMtr, idx, total);
				GetItemData item = new GetItemData(MoneyType.PmtMtr, idx, value, -1);
				gotItems.Add(item);
			}
		}
		if (data.ContainsKey(JsonKey.UpMtrLst))
		{
			List<object> rows = JsonDecode.toList(JsonKey.UpMtrLst, data);
			for (int k = 0; k < rows.Count; k++)
			{
				List<object> row = (List<object>)rows[k];
				idx = Convert.ToInt32(row[0]);
				total = (long)Convert.ToInt32(row[1]);
				value = total - UserMain.instance.get_EquipmentMatCount(idx);
				UserMain.instance.updateSeverPoint(MoneyType.UpMtr, idx, total);
				GetItemData item = new GetItemData(MoneyType.UpMtr, idx, value, -1);
				gotItems.Add(item);
			}
		}
		if (data.ContainsKey(JsonKey.EtcItLst))
		{
			List<object> rows = JsonDecode.toList(JsonKey.EtcItLst, data);
			for (int l = 0; l < rows.Count; l++)
			{
				List<object> row = (List<object>)rows[l];
				idx = Convert.ToInt32(row[0]);
				total = (long)Convert.ToInt32(row[1]);
				value = total - (long)UserMain.instance.get_EtcItemCount(idx);
				UserMain.instance.updateSeverPoint(MoneyType.EtcIt, idx, total);
				GetItemData item = new GetItemData(MoneyType.EtcIt, idx, value, -1);
				gotItems.Add(item);
			}
		}
		if (data.ContainsKey(JsonKey.Goods))
		{
			List<object> rows = JsonDecode.toList(JsonKey.Goods, data);
			for (int m = 0; m < rows.Count; m++)
			{
				List<object> row = (List<object>)rows[m];
				idx = Convert.ToInt32(row[0]);
				total = Convert.ToInt64(row[1]);
				// A Goods row's id is used as the MoneyType itself, and its GetItemData index is
				// 0.
				value = total - UserMain.instance.playerPoint((MoneyType)idx);
				UserMain.instance.updateSeverPoint((MoneyType)idx, total);
				gotItems.Add(new GetItemData((MoneyType)idx, 0, value, -1));
			}
		}
		if (data.ContainsKey(JsonKey.Alchemys))
		{
			List<object> rows = JsonDecode.toList(JsonKey.Alchemys, data);
			for (int n = 0; n < rows.Count; n++)
			{
				AlchemyData alchemyData = new AlchemyData((List<object>)rows[n], true);
				UserMain.instance.AddBagAlchemy((List<object>)rows[n]);
				gotItems.Add(new GetItemData(alchemyData, true));
			}
		}
		if (data.ContainsKey(JsonKey.VIPP))
		{
			int viPLv = UserMain.instance.VIPLv;
			UserMain.instance.setUserVipData(data);
			// One level-up popup is queued for each level gained, highest first: going from 3 to 5
			// queues 5, then 4.
			if (UserMain.instance.VIPLv > viPLv)
			{
				for (int level = UserMain.instance.VIPLv; level > viPLv; level--)
				{
					PopupData popupData = new PopupData(string.Empty);
					popupData.set_Object(level);
					PopUpManager.instance.addPopDialog(PopUpUI.VipLevelUpPopup, popupData);
				}
			}
		}
		if (data.ContainsKey(JsonKey.MonLst))
		{
			List<object> rows = JsonDecode.toList(JsonKey.MonLst, data);
			for (int i = 0; i < rows.Count; i++)
			{
				List<object> row = (List<object>)rows[i];
				UserMain.instance.set_NewUnit(Convert.ToInt32(row[0]), Convert.ToInt32(row[1]));
				Debug.Log("MonLst : " + i);
				// A 0 is appended to each unit row before it joins the popup queue. SoStnLog rows
				// are queued unchanged.
				row.Add(0);
				this.GetUnitList.Add(row);
				// Each unit id is added to GameData.GetGatchaNewUnit only once, even when several
				// rows carry it.
				if (!GameData.GetGatchaNewUnit.Contains(Convert.ToInt32(row[0])))
				{
					GameData.GetGatchaNewUnit.Add(Convert.ToInt32(row[0]));
				}
			}
		}
		if (data.ContainsKey(JsonKey.SoStnLog))
		{
			List<object> rows = JsonDecode.toList(JsonKey.SoStnLog, data);
			for (int i = 0; i < rows.Count; i++)
			{
				this.GetUnitList.Add((List<object>)rows[i]);
				Debug.Log("SoStnLog : " + i);
			}
		}
		// The unit popup chain starts before the summary popup is added.
		this.GetUnitPopup();
		if (gotItems.Count > 0)
		{
			PopupData popupData = new PopupData(string.Empty);
			popupData.set_Object(gotItems);
			PopUpManager.instance.addPopDialog(PopUpUI.PostGetItemPop, popupData);
		}
		else
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[0x25]);
		}
		this.bGetAllPostFlag = false;
		this.GetPostData();
	}

	private void GetUnitPopup()
	{
		// Shows one queued row per call and advances the index. GetUnitPopEndDel calls back here
		// when that popup closes, so rows appear one after another until the queue runs out.
		if (this.GetUnitListIDX < this.GetUnitList.Count)
		{
			SoundManager.instance.playFxSound(SoundIndex.Gacha_result);
			List<object> data = this.GetUnitList[this.GetUnitListIDX];
			PopupData popupData = new PopupData(string.Empty, new PopupResultDelegate(this.GetUnitPopEndDel));
			popupData.set_Object(data);
			PopUpManager.instance.addPopDialog(PopUpUI.GetUnitPopUp, popupData);
			this.GetUnitListIDX++;
		}
	}

	private void GetUnitPopEndDel(PopResult _result, object _param)
	{
		this.GetUnitPopup();
	}
}
