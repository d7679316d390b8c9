/*
 * Popup that lists the rewards in UserMain.m_upEvtRewardList as a centred row of icons. The yes
 * button opens the market URL and the no button uses the base handler.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpEventPopUp : PopupControl
{
	#region Variable
	public tk2dUIItem btn_Yes;
	public tk2dUIItem btn_No;
	public TextLabel mainText;
	public TextReSize titleText;
	public Transform rewardTr;

	tk2dSprite BtnTextSprite;

	private float m_fItemWid = 100f;

	List<Item_IconObj> m_ItemList = new List<Item_IconObj>();

	#endregion

	#region Initiailize
	public override void Release()
	{
		for( int i = 0 ; i < m_ItemList.Count ; ++i ) m_ItemList[i].Release();
		// Cleared after release so the next initPopUp starts with an empty list.
		m_ItemList.Clear();
		base.Release();
	}
	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		btn_Yes.OnClick += TouchUpButton;
		btn_No.OnClick += TouchNoButton;

		int itemNum = UserMain.instance.m_upEvtRewardList.Count;
		for(int i=0; i<itemNum; ++i){
			EventRewardData data = UserMain.instance.m_upEvtRewardList[i];
			
			Item_IconObj Obj = UIManager.instance.MakeItemIconObj( rewardTr , get_Pos(i, itemNum) );
			Obj.transform.localScale = Vector3.one;
			Obj.set_IconData((MoneyType)data.ItTp, data.ItIdx);
			Obj.set_HaveNum(data.ItNum);

			m_ItemList.Add(Obj);
		}

		titleText.text = TextData.EventUIText[16];
		mainText.text = TextData.EventUIText[17];

		BringIn();
	}
	#endregion

	Vector3 get_Pos( int _index , int _totalNum )
	{
		// Centres the row on x 0: three icons 100 wide give startX = -150 + 50 = -100, so the
		// icons sit at -100, 0 and 100.
		float startX = _totalNum * m_fItemWid/-2f + m_fItemWid/2f;

		return new Vector3( startX + ( _index * m_fItemWid ) , 0 , 0 );
	}


	#region TouchEvent
	void TouchUpButton()
	{
		Application.OpenURL(URLData.MarketURL);
	}
	#endregion
}
