/*
 * Lets the player choose how many pieces of one unit to trade and sends that count to the server.
 * set_Data must run after the window is created: it loads the held count, builds the item icon and
 * fills the labels. The plus and minus buttons step the count once on a tap, or repeat while held.
 * The max button jumps to the held count, and typed input is parsed each frame. Each path bounds
 * the count by the held count and a 9999 cap before refreshing the labels, and on the server reply
 * the new balances are stored, reported to the callback and the window destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class TradeTranscendStoneWindow : MonoBehaviour {
	private int m_TableID;
	private MoneyType m_ItemType;
	private int m_HaveCount;
	private int m_Price;
	private Item_IconObj m_ItemIcon;
	public Transform m_ItemIconTr;
	public TextLabel m_ItemName;
	public TextLabel m_SellPriceText;

	public TextMesh m_GetGold;
	public TextLabel m_GetGoldText;

	public tk2dUITextInput TK2DTextInput;
	
	private int m_nCurrentCount;
	
	public TextMesh m_SellCountNum;
	public TextLabel m_SellCountNumText;

	public tk2dUIItem m_PlusBtn;
	public tk2dUIItem m_MinusBtn;
	public tk2dUIItem m_MaxBtn;

	public tk2dUIItem BtnTrade;
	public TextLabel TxtBtnTrade;
	public tk2dUIItem m_Btn_Out;

	private TradeTranscendStoneRecieveDel tradeRecieveDel;

	private tk2dUIItem m_selDwonBtn;
	private float m_nDownTime;
	private bool m_bAutoBtnOn;


	void Start () {
		m_PlusBtn.OnDownUIItem += set_DownCountNum;
		m_MinusBtn. OnDownUIItem += set_DownCountNum;
		m_PlusBtn.OnReleaseUIItem += set_ReleaseCountNum;
		m_MinusBtn.OnReleaseUIItem += set_ReleaseCountNum;

		m_MaxBtn.OnClickUIItem += set_CountNum;

		BtnTrade.OnClick += OnClick_Trade;													
		TxtBtnTrade.text = TextData.TranscendenceUIText[9];	
		m_Btn_Out.OnClick += OutEvent;
	}

	public void set_Data(int _idx, MoneyType _type, TradeTranscendStoneRecieveDel _del){
		m_TableID = _idx;
		m_ItemType = _type;
		tradeRecieveDel = _del;

		m_ItemIcon = UIManager.instance.MakeItemIconObj(m_ItemIconTr, new Vector3(0,0,-2));
		m_ItemIcon.transform.localScale = Vector3.one;
		m_ItemIcon.set_IconData(_type, m_TableID);
		m_ItemIcon.m_Have.gameObject.SetActive(false);

		// Only SoStn sets the held count and name; for any other type m_HaveCount keeps its
		// previous value.
		switch(_type){
		case MoneyType.SoStn:{
			UnitData unitData = UserMain.instance.get_UnitData(m_TableID);
			m_HaveCount = unitData.piece;
			m_Price = DefineClass.UNIT_PIECE_SELL_PRICE_SVBELL;
			m_ItemName.text = unitData.unitTableData.name + string.Format(" ({0} {1})",TextData.UnitUIText[13], m_HaveCount);
			break;
		}
		}

		m_SellPriceText.text = TextData.TranscendenceUIText[4];

		m_nCurrentCount = 1;
		m_SellCountNumText.text = TextData.TranscendenceUIText[5];
		
		m_GetGoldText.text = TextData.TranscendenceUIText[6];
		
		set_CurrentCount();
	}

	/// <summary>
	/// A press starts a 0.3 s hold timer and subscribes to the per-frame input update. The auto
	/// flag records whether the hold has already fired a repeat.
	/// </summary>
	private void set_DownCountNum(tk2dUIItem _Btn){
		m_nDownTime = 0.3f;
		m_selDwonBtn = _Btn;
		m_bAutoBtnOn = false;
		
		tk2dUIManager.Instance.OnInputUpdate += Touch_CountBtnUpdate;
	}

	/// <summary>
	/// Unsubscribing first stops the repeat. A press that never reached the threshold counts as one
	/// step here, so a long hold gets no extra step on release.
	/// </summary>
	private void set_ReleaseCountNum(tk2dUIItem _Btn){
		tk2dUIManager.Instance.OnInputUpdate -= Touch_CountBtnUpdate;
		
		if(m_selDwonBtn != null){
			if(m_bAutoBtnOn == false){
				set_CountNum(m_selDwonBtn);
			}
		}
		
		m_selDwonBtn = null;
	}

	/// <summary>
	/// Example: after 0.3 s held, one step fires and the timer resets to 0.1 s, so one more second
	/// of holding adds about ten steps.
	/// </summary>
	private void Touch_CountBtnUpdate(){
		if(m_selDwonBtn != null){
			m_nDownTime -= Time.deltaTime;
			if(m_nDownTime <= 0){
				m_bAutoBtnOn = true;
				m_nDownTime = 0.1f;
				
				set_CountNum(m_selDwonBtn);
			}
		}
	}

	/// <summary>
	/// Example: with 5 held and a count of 5, plus leaves 5. If the count exceeds the held count,
	/// for instance after that count shrinks, plus pulls it back down.
	/// </summary>
	private void set_CountNum(tk2dUIItem _Btn){
		if(_Btn == m_PlusBtn){
			if(m_nCurrentCount < m_HaveCount){
				m_nCurrentCount++;
			}else if(m_nCurrentCount > m_HaveCount){ 
				m_nCurrentCount = m_HaveCount;
			}

			
		}else if(_Btn == m_MinusBtn){
			if(m_nCurrentCount > 1){
				m_nCurrentCount--;
			}else if(m_nCurrentCount < 1){
				m_nCurrentCount = 1;
			}			
		}else if(_Btn == m_MaxBtn){
			m_nCurrentCount = m_HaveCount;
		}

		if(m_nCurrentCount > 9999){
			m_nCurrentCount = 9999;
		}
		
		set_CurrentCount();
	}

	private void set_CurrentCount(){
		m_SellCountNum.text = string.Format(TextData.StatInfoText[9], m_nCurrentCount, m_HaveCount);
		
		m_GetGold.text = "x"+m_nCurrentCount;
		TK2DTextInput.inputLabel.text = m_nCurrentCount.ToString ();
	}

	void Update(){
		CheckInputDisplay ();
	}

	/// <summary>
	/// Typed values go through here: a count above the held count drops to it, and one below 1
	/// rises to 1.
	/// </summary>
	void CheckCountEnough(){
		if(m_nCurrentCount > m_HaveCount){
			m_nCurrentCount = m_HaveCount;
		}else if(m_nCurrentCount < 1){
			m_nCurrentCount = 1;
		}
		
		if(m_nCurrentCount > 9999){
			m_nCurrentCount = 9999;
		}
		
		set_CurrentCount();
	}

	public void CheckInputDisplay()
	{
		if(TK2DTextInput.KeyboardDone()) 
		{
			if(!string.IsNullOrEmpty(TK2DTextInput.Text)) 
			{
				int inputCount;
				// Non-numeric input keeps the previous count, which is still re-bounded and
				// written back to the label.
				if(int.TryParse (TK2DTextInput.Text, out inputCount)){
					m_nCurrentCount = inputCount;
				}
				CheckCountEnough();
				TK2DTextInput.InputTextReset ();
			}
		}
	}

	private void OnClick_Trade(){
		NetManager.instance.SendGetTrdStnBreakSoStn(m_TableID, m_nCurrentCount, receive_TradeResult);
	}
	
	/// <summary>
	/// The callback gets the remaining piece count for this unit first, then the transcend-stone
	/// total with id 0, before the window closes.
	/// </summary>
	private void receive_TradeResult(Dictionary<string,object> _pData){
		UserMain.instance.updateSeverPoint(MoneyType.TranscendStone, JsonDecode.toInt (JsonKey.TrdStn, _pData));
		UserMain.instance.updateSeverPoint(MoneyType.SoStn, m_TableID,  JsonDecode.toInt (JsonKey.SoStn, _pData));
		
		m_HaveCount = JsonDecode.toInt (JsonKey.SoStn, _pData);
		tradeRecieveDel(m_TableID, m_ItemType, m_HaveCount);
		tradeRecieveDel(0, MoneyType.TranscendStone, JsonDecode.toInt (JsonKey.TrdStn, _pData));
		OutEvent();
		SoundManager.instance.playFxSound (SoundIndex.Menu_sell);
	}

	private void Release_Asset(){
		m_ItemIcon.Release ();
	}

	/// <summary>
	/// Releases the icon before destroying the window; the out button is also bound here.
	/// </summary>
	public void OutEvent(){
		Release_Asset();
		Destroy(gameObject);
	}
}
