/*
 * Window for encouraging one guild member, paid with Gold or GoBell. Initialize positions the
 * window, stores the target user and a callback, and fills both option labels with values scaled
 * by the guild level bonus. A button press sends the request, with type 1 for Gold or 2 for
 * GoBell, only if the player can afford the price. The reply updates three currencies and the
 * guild's encourage list, plays a popup and a sound, calls the callback with false and destroys
 * the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class EncourageWindow : MonoBehaviour
{
	private long m_UserID;
	public TextLabel m_GoldEncourageText;
	public TextLabel m_GoBellEncourageText;
	public TextMesh m_GoldEncouragePrice;
	public TextMesh m_GoBellEncouragePrice;
	
	public tk2dUIItem m_GoldEncourageBtn;
	public tk2dUIItem m_GoBellEncourageBtn;
	public tk2dUIItem m_OutBtn;
	
	private EncourageButtonDel m_Del;
	
	// Use this for initialization
	void Start ()
	{
		m_GoldEncourageBtn.OnClickUIItem += EncourageBtn;
		m_GoBellEncourageBtn.OnClickUIItem += EncourageBtn;
		m_OutBtn.OnClick += OutBtn;
	}
	
	public void Initialize(long _userID, EncourageButtonDel _del)
	{
		transform.localPosition = new Vector3(-2000f, 0, -1200f);
		m_UserID = _userID;
		m_Del = _del;
		
		
		// The string builder is shared through TextData, so its Length is reset to 0 before each
		// format to drop earlier content.
		TextData.commonStringBuilder.Length = 0;
		TextData.commonStringBuilder.AppendFormat(TextData.GuildUIText[37], get_EncourageWtBell(DefineClass.ENCOURAGE_GOLD_WTBELL), get_EncourageWtBell(DefineClass.ENCOURAGE_GOLD_GET_WTBELL));
		m_GoldEncourageText.text = TextData.commonStringBuilder.ToString();
		
		TextData.commonStringBuilder.Length = 0;
		TextData.commonStringBuilder.AppendFormat(TextData.GuildUIText[37], get_EncourageWtBell(DefineClass.ENCOURAGE_GOBELL_WTBELL), get_EncourageWtBell(DefineClass.ENCOURAGE_GOBELL_GET_WTBELL));
		m_GoBellEncourageText.text = TextData.commonStringBuilder.ToString();
		
		m_GoldEncouragePrice.text = DefineClass.ENCOURAGE_GOLD.ToString();
		m_GoBellEncouragePrice.text = DefineClass.ENCOURAGE_GOBELL.ToString();
	}
	
	private int get_EncourageWtBell(int _wtBell)
	{
		GuildLevelTableData levelData = TableDataManager.instance.GetGuildLevelData(GuildManager.instance.myGuildData.Level);
		if(levelData == null)
		{
			// When no table row exists for the current guild level, the base value is shown
			// unscaled.
			return _wtBell;
		}
		
		// Scales the base value by (bonus + 100) percent using float math, then truncates. A bonus
		// of 20 on a base of 50 gives 120 * 50 / 100 = 60.
		return (int)((levelData.GldEncourangement + 100f) * _wtBell/100);
	}
	
	
	
	private void EncourageBtn(tk2dUIItem _btn)
	{
		// The request takes an array of user indexes; this window sends one.
		long[] guildUserIdx = new long[1];
		guildUserIdx[0] = m_UserID;
		if(_btn == m_GoldEncourageBtn)
		{
			// The request goes out only when checkPlayerPoint returns true for the listed price.
			bool bSpend = UserMain.instance.checkPlayerPoint(MoneyType.Gold, DefineClass.ENCOURAGE_GOLD);
			if(bSpend)
				NetManager.instance.SendGuildEncourage(guildUserIdx, 1, EncourageReceive);
		}else if(_btn == m_GoBellEncourageBtn)
		{
			bool bSpend = UserMain.instance.checkPlayerPoint(MoneyType.GoBell, DefineClass.ENCOURAGE_GOBELL);
			if(bSpend)
				NetManager.instance.SendGuildEncourage(guildUserIdx, 2, EncourageReceive);
		}
	}
	
	
	private void EncourageReceive(Dictionary<string,object> data)
	{
		// Server amounts replace the local Gold, GoBell and WtBell values before the encourage
		// list is refreshed.
		UserMain.instance.updateSeverPoint (MoneyType.Gold, JsonDecode.toLong(JsonKey.Gold, data));
		UserMain.instance.updateSeverPoint (MoneyType.GoBell, JsonDecode.toInt(JsonKey.GoBell, data));
		UserMain.instance.updateSeverPoint (MoneyType.WtBell, JsonDecode.toInt(JsonKey.WtBell, data));
		GuildManager.instance.myGuildData.update_EncourageList( JsonDecode.toList(JsonKey.EncgLst, data));
		PopUpManager.instance.addTimePopDialog(TextData.PopUpText[77]);
		SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
		
		// Invokes the callback from Initialize with false once the server has confirmed the
		// encouragement.
		m_Del(false);
		
		OutBtn();
	}
	
	private void OutBtn()
	{
		Destroy(gameObject);
	}
}
