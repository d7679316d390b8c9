/*
 * Lists sweepable worlds for one dungeon type, switched between Elite and TribeDungeon by two tab
 * buttons. The first BringIn wires the buttons, computes the row start and builds the Elite list;
 * later calls only refresh the existing items and the ticket count. Each tab change goes through
 * init_List, which destroys the old items and instantiates one prefab per matching world.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuickSweepUI : UIBase {

	public tk2dUIItem	m_BackBtn;
	public tk2dUIScrollableArea m_ScrollArea;
	public Transform	m_ListTr;
	public TextMesh		m_TitleText;
	public TextMesh		m_SweepTicketNumText;
	
	public tk2dUIItem	m_EliteBtn;
	public tk2dUIItem	m_TribeBtn;
	
	public tk2dSprite	m_EliteBtnImg;
	public tk2dSprite	m_TribeBtnImg;
	
	private float START_X;
	private float GAP_X = 290f;
	private float SE_GAP = 5f;
	private Object m_ListObj;
	private DungeonType		m_DungeonType;
	private List<QuickSweepWorldListItem>	m_SweepWorldList = new List<QuickSweepWorldListItem>();

	public override void BringIn()
	{
		base.BringIn();
		UIManager.instance.hide_TopUI(true);
		UIManager.instance.hide_BotBtn(true);

		if(!m_bInit)
		{
			m_bInit = true;
			
			// First item's centre: for a visible length of 1000, -500 + 5 + 145 = -360.
			START_X = -m_ScrollArea.VisibleAreaLength/2f + SE_GAP + GAP_X/2f;
			m_TitleText.text = TextData.StageUIText[10];
			
			m_BackBtn.OnClick += backBtnUI;
			
			m_EliteBtn.OnClick += EliteBtnUI;
			m_TribeBtn.OnClick += TribeBtnUI;
			

			set_DungeonTypeBtn(DungeonType.Elite);
			
		}
		else
		{
			refreshValue();
		}
	}
	
	private void set_DungeonTypeBtn(DungeonType _type)
	{
		m_DungeonType = _type;
		
		switch(m_DungeonType)
		{
			case DungeonType.Elite:
				m_EliteBtnImg.SetSprite(TextData.CommonButton_nOn);
				m_TribeBtnImg.SetSprite(TextData.CommonButton_nOff);
				break;
			case DungeonType.TribeDungeon:
				m_EliteBtnImg.SetSprite(TextData.CommonButton_nOff);
				m_TribeBtnImg.SetSprite(TextData.CommonButton_nOn);
				break;
		}
		
		init_List(m_DungeonType);
	}
	
	public override void backPopUp()
	{
		base.backPopUp();
		Release();
	}

	/// <summary>
	/// Called on leaving the screen and before every rebuild.
	/// </summary>
	void Release()
	{
		for(int i = 0; i < m_SweepWorldList.Count; i++)
		{
			m_SweepWorldList[i].Release();
			Destroy(m_SweepWorldList[i].gameObject);
		}
		
		m_SweepWorldList.Clear();
	}

	public override void refreshValue ()
	{
		base.refreshValue ();
		
		for(int i = 0; i < m_SweepWorldList.Count; i++)
		{
			m_SweepWorldList[i].Refresh();
		}
		
		m_SweepTicketNumText.text = TextData.FormatText(TextData.X_Num, UserMain.instance.playerPoint(MoneyType.ClrTk));
	}
	
#region Call Function
	void backBtnUI()
	{
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}
	
	void EliteBtnUI()
	{
		// Re-clicking the active tab skips the rebuild.
		if(m_DungeonType == DungeonType.Elite)
		{
			return;
		}
		set_DungeonTypeBtn(DungeonType.Elite);
	}
	
	void TribeBtnUI()
	{
		if(m_DungeonType == DungeonType.TribeDungeon)
		{
			return;
		}
		set_DungeonTypeBtn(DungeonType.TribeDungeon);
	}
	
#endregion

	/// <summary>
	/// Filters on m_DungeonType. Positions use a counter of matched worlds only, so items sit 290
	/// apart without gaps. The prefab is loaded once and cached.
	/// </summary>
	void init_List(DungeonType _dungeonType)
	{
		Release();

		if(m_ListObj == null)
		{
			m_ListObj = Resources.Load("UI_RH/ListItem/QuickSweepWorldListItem");
		}
		
		Dictionary<int, WorldTableData>.Enumerator iter_world = TableDataManager.instance.get_WorldTableDic().GetEnumerator();
		WorldTableData item_world = null;
		int i = 0;
		while(iter_world.MoveNext())
		{
			item_world = iter_world.Current.Value;
			if(item_world.dungeonType != m_DungeonType)
				continue;
			
			GameObject listDungeonObj = Instantiate(m_ListObj) as GameObject;
			listDungeonObj.transform.parent = m_ListTr;
			listDungeonObj.transform.localScale = Vector3.one;
			listDungeonObj.transform.localPosition = new Vector3(START_X + i*GAP_X, 0f, 0f);
			
			QuickSweepWorldListItem listItem = listDungeonObj.GetComponent<QuickSweepWorldListItem>();
			listItem.set_ListItem(item_world);
			
			m_SweepWorldList.Add(listItem);
			
			i++;
		}

		
		// For example, 4 items give 4*290 + 10 = 1170.
		m_ScrollArea.ContentLength = m_SweepWorldList.Count * GAP_X + SE_GAP*2f;

		m_SweepTicketNumText.text = TextData.FormatText(TextData.X_Num, UserMain.instance.playerPoint(MoneyType.ClrTk));
	}
	
}
