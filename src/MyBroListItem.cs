/*
 * Shows one friend row. Initialize stores the BroData and both callbacks and sets the gift button
 * from TodayPresent. A tap on the gift button opens a confirm popup, and the server reply disables
 * the button, marks TodayPresent and calls the send callback. The cut button confirms, sends the
 * request, then reports itself to the delete callback and destroys its GameObject. Tapping the
 * info area fetches party data and opens the detail menu.
 */
using UnityEngine;
using System.Collections.Generic;

public class MyBroListItem : MonoBehaviour 
{
	private BroData m_BroData;
	public BroInfo m_BroInfo;
	public tk2dUIItem m_BroCutBtn;
	public tk2dUIItem m_WtBellPresentBtn;
	public tk2dSlicedSprite m_WtGiftBtnImg;
	public tk2dSprite m_WtGiftTextImg;
	public tk2dSprite m_WtIconImg;
	public tk2dTextMesh m_WtGiftTextCount;
	public tk2dUIItem	m_broInfoBtn;

	private DeleteMyBroListItemDel m_Del;
	//Wt선물보내기 버튼 눌렀을때 Data Refresh 등을 관장하는 델리게이트
	private Delegate_Void m_SendWtDel;

	public BroData broData { get { return m_BroData; } }

	// Use this for initialization
	void Start () 
	{
		m_BroCutBtn.OnClick 	+= BroCut;
		m_broInfoBtn.OnClick	+= TouchBroInfo;
		m_WtBellPresentBtn.OnDown 	+= Touch_Down;
		m_WtBellPresentBtn.OnRelease += Touch_Release;
	}
	
#region Touch
	// 터치 관련
	bool bTouch = false;
	Vector3 touchStartPos = Vector3.zero;
	
	private void Touch_Down()
	{
		bTouch = true;
		touchStartPos = Input.mousePosition;
		// Touch_Move is hooked onto the global input update only while the button is pressed, and
		// Touch_Release unhooks it before checking bTouch.
		tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
	}
	
	private void Touch_Move()
	{
		// 유닛 리스트를 터치했고 일정치 이상 움직이면 정보창 띄우는것을 취소한다.
		if(bTouch)
		{
			float yPos = Mathf.Abs(touchStartPos.y - Input.mousePosition.y);
			
			// Vertical travel of 20 units or more turns the press into a drag, for example y 100
			// to 125, and no gift popup opens on release.
			if(yPos >= 20.0f)
			{
				bTouch = false;
			}
		}
	}
	
	private void Touch_Release()
	{
		tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;
		
		if(bTouch)
		{
			WtBellPresent();
		}
	}
#endregion

	// 초기화.
	public void Initialize(BroData _data, DeleteMyBroListItemDel _del, Delegate_Void _sendDel)
	{
		m_SendWtDel = _sendDel;
		m_BroData = _data;
		m_BroInfo.set_Data(m_BroData);
		m_Del = _del;
		set_WtBtnActive(!m_BroData.TodayPresent);

		// The shown gift amount is fixed at 20, the same number formatted into the confirm text in
		// WtBellPresent.
		m_WtGiftTextCount.text = 20.ToString();
	}

	// 데이터 재설정
	public void Refresh()
	{
		set_WtBtnActive(!m_BroData.TodayPresent);
	}


	// Wt 선물 버튼 활성화 / 비활성화dd
	private void set_WtBtnActive(bool _bActive)
	{
		if(_bActive)
		{
			m_WtGiftBtnImg.SetSprite ( TextData.CommonButton_nOn );
			m_WtGiftTextImg.color = Color.white;
			m_WtIconImg.color = Color.white;
			m_WtGiftTextCount.color = Color.white;
			m_WtBellPresentBtn.enabled = true;
		}
		else
		{
			m_WtGiftBtnImg.SetSprite ( TextData.CommonButton_Disable );
			m_WtGiftTextImg.color = Color.gray;
			m_WtIconImg.color = Color.gray;
			m_WtGiftTextCount.color = Color.gray;
			m_WtBellPresentBtn.enabled = false;
		}
	}

	private void BroCut()
	{
		PopupData popData = new PopupData(PopupType.Choise, string.Empty, TextData.BroUIText[12], BroCutPopResult);
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
	}

	private void BroCutPopResult(PopResult _result, object _param)
	{
		if(_result == PopResult.Yes)
		{
			NetManager.instance.SendBroCut(m_BroData.ConnectionIdx, BroCutReceive);
		}
	}

	private void BroCutReceive(Dictionary< string, object > data)
	{
		// The delete callback runs before Destroy, while this object still exists.
		m_Del(this);
		Destroy(gameObject);
	}

	// Wt선물보내기 버튼을 눌렀을때 동작하는 함수
	private void WtBellPresent()
	{
		PopupData popData = new PopupData(PopupType.Choise, string.Empty, string.Format(TextData.BroUIText[13], 20), WtBellPresentPopResult);
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
	}

	// 무엇을 하실껀가요?
	private void WtBellPresentPopResult(PopResult _result, object _param)
	{
		if(_result == PopResult.OK || _result == PopResult.Yes )
		{
			NetManager.instance.Send_BroActPwGift(m_BroData.ConnectionIdx, WtBellPresentReceive);
		}
	}

	// Wt선물보내기 리시브
	void WtBellPresentReceive(Dictionary< string, object > data)
	{
		set_WtBtnActive(false);
		// TodayPresent is written to the stored BroData, so a later Refresh keeps the button
		// disabled.
		m_BroData.TodayPresent = true;

		if(m_SendWtDel != null)
		{
			m_SendWtDel();
		}
	}

	// 삭제.
	public void Release()
	{
		m_BroInfo.Release();
	}

	/// Event Function
	/// 브로 정보 터치 : 리스트에서 선택.
	void TouchBroInfo()
	{
		NetManager.instance.GetPartyInfo( m_BroData.UserID, 2, recivePartyData );
	}

	void recivePartyData(Dictionary< string, object > _pData)
	{
		// UIBroData is assigned this row's own BroData, so setUnitData writes the party data into
		// that same object.
		BroManager.instance.UIBroData = m_BroData;
		BroManager.instance.UIBroData.setUnitData(_pData);
		UIManager.instance.addUIMenu( UI_InfoType.BroDetailInfo, null );
	}
}
