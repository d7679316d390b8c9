/*
 * Shows one navigation entry that leads to a dungeon, shop, stage or gacha menu. Each set_* method
 * stores its target, toggles the active and lock objects from an open check, writes the label and
 * adds the matching enter handler to the button click. The enter handlers dismiss all UI, store
 * the selection in GameData where needed, and open the target menu.
 */
using UnityEngine;

public class Navigation_Obj : MonoBehaviour 
{
	public tk2dUIItem	m_Btn_StageEnter;
	public GameObject	m_StageActive;
	public GameObject	m_StageLock;
	public TextLabel	m_StageName;
	public GameObject	m_Back;

	private StageData 	m_StageData		= null;
	private StageTableData 	m_StageTableData= null;
	private ShopType			m_ShopType;
	private DungeonType			m_DungeonType;
	private MoneyType			m_CustomType;
	private int					m_CustomIDX;

	// 일단 : 상점, 던전, 스테이지, 커스터마이즈.
	private DungeonType	dungeonType 	{ get { return m_DungeonType; }}

	public void set_DungeonData(DungeonType _type)
	{
		m_DungeonType = _type;
		
		bool isOpen = false;
		
		// Only Equip has a case here. It opens at player level 15 or higher and takes its label
		// from PopUpText 74; any other type stays locked and keeps its label.
		switch(m_DungeonType)
		{
			case DungeonType.Equip:			// 장비강화 던전			
				if(UserMain.instance.playerLv >= 15)
					isOpen = true;
				m_StageName.text = TextData.PopUpText[74]; 
				break;
		}
		
		m_StageActive.SetActive(isOpen);
		m_StageLock.SetActive(!isOpen);
		
		m_Btn_StageEnter.OnClick += DungeonEnterEvent;
	}

	public void set_ShopData(ShopType _type)
	{
		m_ShopType 	= _type;

		// 상태 처리
		m_StageActive.SetActive(TableDataManager.instance.get_ShopTableData(m_ShopType).check_ShopOpen());
		m_StageLock.SetActive(!TableDataManager.instance.get_ShopTableData(m_ShopType).check_ShopOpen());

		// Active 판단 후
		string typeName = TextData.ShopTypeText[(int)m_ShopType];
		m_StageName.text = string.Format(TextData.UnitUIText[37], typeName);
		m_Btn_StageEnter.OnClick += ShopEnterEvent;
	}
	
	// World Data 설정.
	public void set_StageData( StageData _data )
	{
		m_StageData 	= _data;
		m_StageTableData= TableDataManager.instance.get_StageTableData(m_StageData.stageIndex);

		// 상태 처리
		m_StageActive.SetActive(UserMain.instance.check_EnterStage(_data));
		m_StageLock.SetActive(!UserMain.instance.check_EnterStage(_data));

		// Normal, Elite and CaptureDungeon stages get the stage name with a suffix, and other
		// dungeon types keep their previous label.
		if(m_StageTableData.dungeonType == DungeonType.Normal)
		{
			m_StageName.text = TextData.FormatText( TextData.StatInfoText[0], m_StageTableData.stageName, TextData.StageUIText[5]);
		}
		// 난이도 처리
		else if(m_StageTableData.dungeonType == DungeonType.Elite)
		{
			m_StageName.text = TextData.FormatText( TextData.StatInfoText[0], m_StageTableData.stageName, TextData.StageUIText[6]);
		}
		else if(m_StageTableData.dungeonType == DungeonType.CaptureDungeon)
		{
			m_StageName.text = TextData.FormatText( TextData.StatInfoText[0], m_StageTableData.stageName, TextData.GuildUIText[121]);
		}
	

		m_Btn_StageEnter.OnClick += StageEnterEvent;
	}
	
	public void set_CustomizeData( MoneyType _itTp, int _idx)
	{
		m_CustomType= _itTp;
		m_CustomIDX = _idx;
		
		// Only two cases are handled: SoStn index 0 opens once stage 68 has any stars, and SoStn
		// index 51 opens while VIPPoint is 0. Any other pair leaves the objects and label
		// untouched, but the click handler is still attached.
		if(m_CustomType == MoneyType.SoStn && m_CustomIDX == 0)			// 상점 입구 오픈 데이터 설정
		{
			bool isOpen = UserMain.instance.get_StageStarNum(68) > 0;
			
			m_StageActive.SetActive(isOpen);
			m_StageLock.SetActive(!isOpen);
			m_StageName.text = TextData.UnitUIText[39];
		}
		else if(m_CustomType == MoneyType.SoStn && m_CustomIDX == 51)	// 뽑기 입구 오픈 데이터 설정
		{
			bool isOpen = UserMain.instance.VIPPoint == 0;
			
			m_StageActive.SetActive(isOpen);
			m_StageLock.SetActive(!isOpen);
			m_StageName.text = TextData.UnitUIText[38];
		}
		
		m_Btn_StageEnter.OnClick += CustomizeEvent;
	}
	
	/// Function
	void ShopEnterEvent()
	{
		UIManager.instance.Dismiss_AllUI();

		GameData.SelectedShopType = m_ShopType;
		
		UIManager.instance.addUIMenu( UI_InfoType.LobbyShopUI, null );
	}

	// 던전 입구 열기.
	void DungeonEnterEvent()
	{
		// EquipDungeon is also the default, so every dungeon type opens that menu.
		UI_InfoType uiType = UI_InfoType.EquipDungeon;
		
		switch(m_DungeonType)
		{
			case DungeonType.Equip:			// 장비강화 던전			
				uiType = UI_InfoType.EquipDungeon; break;
		}

		UIManager.instance.Dismiss_AllUI();
		UIManager.instance.addUIMenu( uiType, null );
	}
	
	
	/// Appearance Event 
	// World 입구 열기.
	void StageEnterEvent()
	{
		UIManager.instance.Dismiss_AllUI();
		
		GameData.SelRequestData = null;
		
		GameData.SelectStage = new StageData(m_StageData.stageIndex);

		// Normal stages open StageUI, and every other dungeon type opens StageSelectUI.
		UI_InfoType openUI = (GameData.SelectStage.dungeonType == DungeonType.Normal) ? UI_InfoType.StageUI : UI_InfoType.StageSelectUI;
		
		//월드에서 바로 스테이지로 들어가는 특이케이스 때문에 증말 ㅡㅡ 이랬다가 일정꼬였어 ㅡㅡ
		GameData.WorldUIData = new WorldUIData( WorldOpenType.DropPos, m_StageData.stageIndex);
		
		UIManager.instance.addUIMenu( openUI, null);
	}

	void CustomizeEvent()
	{
		// A click does nothing unless the type is SoStn and check_GachaOpen passes; the stored
		// index is not checked here.
		if(m_CustomType == MoneyType.SoStn && UserMain.instance.check_GachaOpen())
		{
			UIManager.instance.Dismiss_AllUI();
			UIManager.instance.addUIMenu(UI_InfoType.GachaUI, null);
		}
	}

	// 백 그림을 하나씩 건너 뛰면서 출력한다.
	public void set_Back(int _idx)
	{
		// Even indices show the back image, for example rows 0, 2 and 4, and odd indices hide it.
		if(_idx % 2 == 0)
		{
			m_Back.SetActive(true);
		}
		else
		{
			m_Back.SetActive(false);
		}
	}
}
