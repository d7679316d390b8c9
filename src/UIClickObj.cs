/*
 * Clickable scene object that counts clicks per click type and shows a talk box at certain counts.
 * Start picks the camera and reads the saved reward flag. On each left press, Update ignores the
 * click unless the current screen matches the type and a raycast from that camera hits this
 * object. ClickObj then increments the shared counter in GameData.UIClickCountDic. Before the
 * reward, talk boxes appear at the counts listed in m_TalkCountIndex, and count 100 requests a
 * server reward. After the reward, only talk 0 repeats, once every 100 clicks.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIClickObj : MonoBehaviour {
	
	Camera m_Camera;
	public Transform m_TalkBoxTr;
	public ClickUIType m_ClickUIType;
	bool m_bGUI;
	bool m_bReward;
	
	/// <summary>
	/// Click counts that trigger a talk box; the position in this array is also the talk text
	/// index.
	/// </summary>
	int[] m_TalkCountIndex = new int[]
	{
		1, 10, 30, 50, 70, 100, 110
	};
	
	int clickCount;
	UIClickTalkBox m_TalkBoxObj;
	
	void Start () {
		// Gacha and Story objects are picked through the GUI camera; the other types use the main
		// camera.
		m_bGUI = m_ClickUIType == ClickUIType.Gacha || m_ClickUIType == ClickUIType.Story;
		m_Camera = m_bGUI ? CameraManager.instance.GUICamera : CameraManager.instance.mainCamera;
		
		m_bReward = UserMain.instance.get_UIClickReward( m_ClickUIType );
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0)) {
			// For main-camera objects, a press that CameraManager reports as landing on UI is
			// ignored.
			if(!m_bGUI && CameraManager.instance.checkUIEvent(Input.mousePosition))
				return;
			
			switch ( m_ClickUIType )
			{
				case ClickUIType.Lobby:
					if ( UIManager.instance.NowUiBase().uiInfoType != UI_InfoType.Lobby_Menu ) return;
					break;
				case ClickUIType.Story:
					if ( UIManager.instance.NowUiBase().uiInfoType != UI_InfoType.NormalWorld && UIManager.instance.NowUiBase().uiInfoType != UI_InfoType.EliteWorld ) return;
					break;
				case ClickUIType.Dungeon:
					if ( UIManager.instance.NowUiBase().uiInfoType != UI_InfoType.DungeonMainUI ) return;
					break;
				case ClickUIType.Gacha:
					if ( UIManager.instance.NowUiBase().uiInfoType != UI_InfoType.GachaUI ) return;
					break;
			}
			
			Ray ray;
			if ( m_ClickUIType == ClickUIType.Gacha  || m_ClickUIType == ClickUIType.Story )
				ray = m_Camera.ScreenPointToRay(Input.mousePosition );
			else
				ray = m_Camera.ScreenPointToRay(Input.mousePosition );
				
			RaycastHit hit;
			if(Physics.Raycast(ray, out hit)) {
				if(hit.transform.gameObject == gameObject) {
					ClickObj();
				}
			}
		}
	}
	
	void ClickObj() {
		int keyIndex = (int)m_ClickUIType;
		// The count is kept per click type in shared GameData, so it carries across instances of
		// the same type. A first click adds key 0 and then raises it to 1.
		if(!GameData.UIClickCountDic.ContainsKey(keyIndex))GameData.UIClickCountDic.Add(keyIndex, 0);
		++GameData.UIClickCountDic[keyIndex];
		clickCount = GameData.UIClickCountDic[keyIndex];
		
		// Rewarded case: count 1 shows talk 0, and reaching 100 resets the counter to 0. The next
		// click makes it 1 again, so talk 0 comes back every 100 clicks.
		if(m_bReward) {
			if(clickCount == 1)
				make_TalkBox(0);
			if(clickCount >= 100)
				GameData.UIClickCountDic[keyIndex] = 0;
		} else {
			for(int i = 0; i < m_TalkCountIndex.Length; i++) {
				if(m_TalkCountIndex[i] == clickCount) {
					make_TalkBox(i);
					
					if(clickCount == 100)
						NetManager.instance.Send_GetUIRwd(keyIndex, receive_UIClickReward);
					
					// The last threshold (110, index 6) saves the reward flag and sets the counter
					// to 1, so clicks continue in the rewarded cycle from count 2.
					if(m_TalkCountIndex.Length == i + 1) {
						UserMain.instance.set_UIClickReward(m_ClickUIType, true);
						GameData.UIClickCountDic[keyIndex] = 1;
						m_bReward = true;
					}
				}
			}
		}
	}
	
	void receive_UIClickReward(Dictionary<string, object> _data) {
		long nCalOne = JsonDecode.toInt( JsonKey.GoBell, _data );
		// The gain is the new GoBell total from the server minus the amount held before the
		// update. For example, 1500 returned with 1000 held gives 500.
		int getPoint = (int)(nCalOne - UserMain.instance.playerPoint(MoneyType.GoBell));
        UserMain.instance.updateSeverPoint(MoneyType.GoBell, nCalOne);
		
		PopUpManager.instance.addTimePopDialog(TextData.FormatText(TextData.ShopUIText[20], TextData.UserPointText[2], getPoint));
	}
	
	void make_TalkBox(int _talkIndex) {
		// The talk box is created once from a prefab under m_TalkBoxTr and reused afterwards;
		// Gacha uses its own prefab.
		if(m_TalkBoxObj == null) {
			GameObject Object = null;
			if(m_ClickUIType == ClickUIType.Gacha)
				Object = Instantiate(Resources.Load("UI_RH/UIClick/UIClickTalkBox2")) as GameObject;
			else
				Object = Instantiate(Resources.Load("UI_RH/UIClick/UIClickTalkBox")) as GameObject;
			Object.transform.parent = m_TalkBoxTr;
			Object.transform.localPosition = Vector3.zero;
			Object.transform.localScale = Vector3.one;
            UtilMain.ChangeLayersRecursively(Object.transform, m_TalkBoxTr.gameObject.layer);
			m_TalkBoxObj = Object.GetComponent<UIClickTalkBox>();
		}
		
		// Only Dungeon passes true, which makes the talk box follow its parent each frame by
		// mapping the main camera position into the GUI camera.
		bool bban = false;
		string str = null;
		switch(m_ClickUIType) {
		case ClickUIType.Lobby:
			str = TextData.ClickLobbyText[_talkIndex];
			break;
		case ClickUIType.Story:
			str = TextData.ClickStoryText[_talkIndex];
			break;
		case ClickUIType.Dungeon:
			str = TextData.ClickDungeonText[_talkIndex];
			bban = true;
			break;
		case ClickUIType.Gacha:
			str = TextData.ClickGachaText[_talkIndex];
			break;
		}
		
		m_TalkBoxObj.set_Text(str, bban);
	}
}
