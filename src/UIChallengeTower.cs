/*
 * Main challenge tower screen. Every BringIn clears the selected portal, sets the top bar and
 * rebuilds three portal items with list indices 1 to 3. LateUpdate polls the list reset time and
 * sends one list request, whose response is stored in ChallengeTowerManager. Clicking a portal
 * stores its index and opens the enter UI. The reset button costs one ChallegePortalReset and
 * rebuilds the portals, and the shop button fetches the buy list before the shop opens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIChallengeTower : UIBase {
	[Header("[List Tr]")]
	public CustomGrid PortalListGrid;

	[Header("[Btns]")]
	public TextLabel TxtBtnPortalResetCnt;
	public tk2dUIItem BtnPortalReset;
	public tk2dUIItem BtnRule;
	public TextLabel TxtBtnShop;
	public tk2dUIItem BtnShop;

	public override void BringIn()
	{
		base.BringIn();

		// -1 means no portal is selected until OnClick_Portal sets one.
		ChallengeTowerManager.instance.SelectListIndex = -1;
		UIManager.instance.SetTopUserKind(TopUIType.ChallengeTower);
		UIManager.instance.hide_BotBtn(true);

		if(m_bInit == false)
		{
			TxtBtnShop.text = TextData.ChallengeTowerUIText[15];
			TxtBtnPortalResetCnt.text = "1";

			BtnPortalReset.OnClick += OnClick_PortalReset;
			BtnRule.OnClick += OnClick_Rule;
			BtnShop.OnClick += OnClick_Shop;

			m_bInit = true;
		}

		MakePortalListItem();
	}

	List<ChallengeTowerPortalListItem> portalList = new List<ChallengeTowerPortalListItem>();
	void MakePortalListItem()
	{
		// Previous items are destroyed first, so repeated BringIn or reset calls do not stack
		// duplicates.
		for(int i=portalList.Count-1;i>=0;i--)
			DestroyImmediate(portalList[i].gameObject);
		portalList.Clear();

		for(int i=0;i<3;i++)
		{
			GameObject obj = Instantiate(Resources.Load("UI_RH/ChallengeTowerUI/ChallengeTowerPortalListItem")) as GameObject;
			obj.transform.parent = PortalListGrid.transform;
			obj.transform.localPosition = Vector3.zero;
			ChallengeTowerPortalListItem script = obj.GetComponent<ChallengeTowerPortalListItem>();
			// Portal list indices start at 1, so the three items use indices 1, 2 and 3.
			script.SetData(i+1, OnClick_Portal);
			portalList.Add(script);
		}

		PortalListGrid.Reposition();
	}

	void LateUpdate()
	{
		CheckChallengeStnCharge();
	}

	bool checkResetList = true;
	void CheckChallengeStnCharge()
	{
		// This flag is false while a list request is pending, so only one request is sent until
		// ReceiveChlTwGetLst sets it back to true.
		if(checkResetList == false)	return;
		
		DateTime tempDate2 = TimeManager.instance.Now;
		if(tempDate2 >= ChallengeTowerManager.instance.NextListResetTime)
		{
			checkResetList = false;
			NetManager.instance.SendChlTwGetLst(ReceiveChlTwGetLst);
		}
	}

	void ReceiveChlTwGetLst(Dictionary<string, object> _data)
	{
		ChallengeTowerManager.instance.ChallengeTowerData(_data);
		checkResetList = true;
	}

	// PortalListItem 클릭
	void OnClick_Portal(int _index)
	{
		ChallengeTowerManager.instance.SelectListIndex = _index;

		// The current UI is dismissed before the enter UI is added, and the enter UI reads
		// SelectListIndex.
		UIManager.instance.Dismiss_UI();
		UIManager.instance.addUIMenu(UI_InfoType.ChallengeTowerEnter, null);
	}

	// BtnPortalReset 클릭
	void OnClick_PortalReset()
	{
		// If checkPlayerPoint fails, no reset request is sent.
		if(UserMain.instance.checkPlayerPoint(MoneyType.ChallegePortalReset, 1) == false)
			return;
		
		NetManager.instance.SendChlTwReset(ReceiveChlTwReset);
	}

	// BtnRule 클릭
	void OnClick_Rule()
	{
		UIManager.instance.addUIMenu(UI_InfoType.ChallengeTowerRule, null);
	}

	void ReceiveChlTwReset(Dictionary<string, object> _data)
	{
		ChallengeTowerManager.instance.ChallengeTowerResetData(_data);
		MakePortalListItem();
	}

	// BtnShop 클릭
	void OnClick_Shop()
	{
		NetManager.instance.SendChlTwShopBuyLst(ReceiveChlTwShopBuyLst);
	}

	void ReceiveChlTwShopBuyLst(Dictionary<string, object> _data)
	{
		// The buy list is stored before the shop opens, so its items show the correct purchase
		// state on their first build.
		ChallengeTowerManager.instance.SetShopBuyList(_data);
		UIManager.instance.addUIMenu(UI_InfoType.ChallengeTowerShop, null);
	}
}
