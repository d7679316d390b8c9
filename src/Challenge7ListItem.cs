using UnityEngine;
using System.Collections.Generic;

public class Challenge7ListItem : MonoBehaviour{
	
	public GameObject itemIconObj;					//보상아이콘 아이템
	public Transform ItemIconTrans;				//보상아이콘 위치
	public TextMesh dayLabel;							//임무날짜
	public TextLabel missionLabel;							//임무 내요
	public TextMesh missionProcessText;				//임무 처리 과정 텍스트
	public tk2dUIItem btn_command;						//임무 처리 버튼
	public tk2dSprite btn_sprite;
	public tk2dSlicedSprite btn_backSprite;		//임무 처리 버튼 배경
	public GameObject completeObj;					//임무 처리 Complete 오브젝트

	private MissionData m_pData;					//임무 데이타
	private Item_IconObj m_pRewardItemIcon;		//임무 보상 아이템 아이콘
	private GameObject m_CompleteEffect;			//임무 처리 Complete 임펙트

	public void Release () {
		if(m_pRewardItemIcon != null) {m_pRewardItemIcon.Release();}
	}

	//임무 스크롤 아이템용 Setup
	public void set_ListItem(MissionData _pData)
	{
		m_pData = _pData;
		// A null icon means this is the first setup. The button handler and the icon are created
		// once, and a reused row only releases its old icon data.
		if(m_pRewardItemIcon == null){				//보상 아이템 아이콘 생성 준비
			btn_command.OnDown += TouchCmdBtn;
			GameObject obj = Instantiate(itemIconObj) as GameObject;//보상아이콘 생성
			obj.transform.parent = ItemIconTrans;
			obj.transform.localPosition = Vector3.zero;				//보상아이콘 위치는 zero
			m_pRewardItemIcon = obj.GetComponent<Item_IconObj>();	//오브젝트에서 아이콘 가져옴
		}else{
			m_pRewardItemIcon.Release();												//보상 아이템 해제
		}
		m_pRewardItemIcon.set_IconData(m_pData.table.moneyType, m_pData.table.rewardIdx);			//보상 아이템 아이콘 타입과 그림설정
		int haveNum = m_pData.table.rewardNum;													//보상 아이템 갯수
		m_pRewardItemIcon.set_HaveNum(haveNum);													//보상 아이템 아이콘의 갯수 설정
		
		dayLabel.text = string.Format(TextData.EventUIText[4],  m_pData.table.mainCategory);	//임무날짜 설정

		missionLabel.text = _pData.table.missionText;											//임무 내요 설정
		update_MissionState();																	//임무 처리버튼 상태 업데이트
	}

	private void update_MissionState()
	{
		missionProcessText.gameObject.SetActive(m_pData.table.uiShow);

		if(m_pData.table.uiShow){
			// Progress is capped at the goal, so the display never goes past GlCount/GlCount.
			missionProcessText.text = string.Format( TextData.StatInfoText[11] , m_pData.Count > m_pData.table.GlCount ? m_pData.table.GlCount : m_pData.Count, m_pData.table.GlCount);
		}
		
		completeObj.SetActive(m_pData.sta == MissionSta.Complete);							//임무 Complete 일 경우 오브젝트 On


		string spriteName = null;																				//임무 처리버튼 상태 설정
		switch(m_pData.sta)				//임무 데이타 미션 상태에 따른 처리 버튼 텍스트
		{
			case MissionSta.Open : 	spriteName = TextData.getSpriteName(TextData.ButtonText, 135); 	break;
			case MissionSta.Clear : spriteName = TextData.getSpriteName(TextData.ButtonText, 124); 	break;			//눌러서 수령하기
			case MissionSta.Close : spriteName = TextData.getSpriteName(TextData.ButtonText, "Lock"); 		break;	//잠금
		}
		btn_sprite.gameObject.SetActive(spriteName != null);
		if(spriteName != null){
			btn_sprite.SetSprite(spriteName);
		}

		//버튼 배경
		btn_backSprite.color = (m_pData.sta == MissionSta.Clear || m_pData.sta == default(MissionSta)) ? Color.white : Color.gray;
		// Only a cleared mission can be tapped, which stops a reward from being claimed twice
		// through this row.
		btn_command.GetComponent<Collider>().enabled = m_pData.sta == MissionSta.Clear;						//임무 처리 버튼 비활성 설정
		// The old effect is destroyed first so repeated updates never stack effects.
		if(m_CompleteEffect != null) {Destroy(m_CompleteEffect);}
		if(m_pData.sta == MissionSta.Clear){
			m_CompleteEffect = EffectManager.instance.addUIOneShotEffect("UI_Line_1", transform, new Vector3(242,0,-10));
		}
	}
	
	private void TouchCmdBtn()
	{
		NetManager.instance.GetMissionReward(m_pData.idx, reciveMissionReward);
	}

	private void reciveMissionReward(Dictionary<string, object> _pData)
	{
		SoundManager.instance.playFxSound(SoundIndex.Menu_buy);

		m_pData.sta = MissionSta.Complete;
		MissionManager.instance.updateChallengeDay();
		update_MissionState();																		//임무 처리버튼 상태 업데이트

		MoneyType mType = (MoneyType)JsonDecode.toInt(JsonKey.ItTp, _pData);				//보상 받은 아이템 타입
		int itemIdx = JsonDecode.toInt(JsonKey.ItIdx, _pData);								//보상 받은 아이템 인덱스 기억
		long totalHaveCount = JsonDecode.toInt(JsonKey.ItNum, _pData);						//보상 받은 아이템 개수 기억
		// The server sends the new total. The amount gained is that total minus the count held
		// locally, so it must be read before updateSeverPoint below overwrites it.
		long haveCount = totalHaveCount - UserMain.instance.get_ItemCount(mType, itemIdx);	//새로 얻은 아이템 갯수
		bool allCountCheck = UserMain.instance.updateSeverPoint(mType, itemIdx, totalHaveCount);	//서버에서 전달해 준 수치들로 데이터화
	
		GetItemData itemData = new GetItemData(mType, itemIdx, haveCount);		//획득 아이템 데이터
		UIManager.instance.make_GetItemPopup(itemData);										//아이템 팝업 생성



		int userExp = JsonDecode.toInt(JsonKey.UserExp, _pData);							//유저 경험치 수치 기억
		int userLv = JsonDecode.toInt(JsonKey.UserLv, _pData);								//유저 레벨 수치 기억
		
		int wtBell = JsonDecode.toInt(JsonKey.WtBell, _pData);								//WtBell 수치 기억
		// The old WtBell value is saved before the server value is applied.
		GameData.PreTeamWtBell = (int)UserMain.instance.playerPoint(MoneyType.WtBell);		//이전 WtBell 수치 기억
		
		UserMain.instance.updateSeverPoint(MoneyType.WtBell, wtBell);						//WtBell 수치 반영
		UserMain.instance.updatePlayerLvExp(userLv, userExp);								//최종 수치를 유저정보에 반영
		UIManager.instance.updatePlayerInfo();												//UI에 재설정
		// The unit check runs only when updateSeverPoint returns true.
		if(allCountCheck){
			UserMain.instance.check_ActiveActionAllUnit();
		}
	}
}
