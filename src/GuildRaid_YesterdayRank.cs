/*
 * Asks the server once, on the first BringIn, for the previous day's guild raid ranking. It builds
 * one list item per entry and shows the boss name, with an icon loaded asynchronously. A result
 * code of 876 shows a fail message instead, and any other error code releases the UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildRaid_YesterdayRank : UIBase
{
	public TextMesh m_BossName;
	public tk2dSprite m_BossIcon;
	
	public tk2dUIScrollableArea m_ScrollArea;
	
	public Transform m_Tr;
	
	public GameObject m_BossInfoObj;
	
	public tk2dUIItem m_OutBtn;
	public TextMesh m_ClearFailText;

	private string	m_sImgName;
	private int iconSpriteID;
	
	private float START_Y = 168f;
	private float GAP_Y = 118f;
	private Vector3 m_vListItemPos = Vector3.zero;
	private List<BossRaidYesterdayRankListItem> m_YesterdayRankList = new List<BossRaidYesterdayRankListItem>();	
	
	public override void BringIn ()
	{
		base.BringIn();

		if(!m_bInit)
		{
			m_bInit = true;
			
			m_OutBtn.OnClick += UIManager.instance.TouchBackUIBtn;
			
			NetManager.instance.Send_BldAlcRaidRwdRk(Receive_BldAlcRaidRwdRk, receive_ResultCode);
		}
	}

	public override void backPopUp ()
	{
		// Unlike the member info window, the base handling runs before Release here.
		base.backPopUp ();
		
		Release();
	}

	private void Receive_BldAlcRaidRwdRk(Dictionary<string, object> _data)
	{
		m_BossInfoObj.SetActive(true);

		int iStgTblIdx = JsonDecode.toInt(JsonKey.OpenStgIdx, _data);

		GuildRaidTableData gr = TableDataManager.instance.get_GuildRaidTableData(iStgTblIdx);
		UnitTableData ud = TableDataManager.instance.get_UnitTable(gr.BossMonIdx);

		m_BossName.text = TableDataManager.instance.get_StageTableData(iStgTblIdx).stageName;
		// Integer division, so an assetID of 1234 gives sprite name "123" in imageLoadComDel.
		iconSpriteID =  ud.assetID / 10;

		// The icon stays hidden until the asset-load callback sets its sprite.
		m_BossIcon.gameObject.SetActive(false);
		m_sImgName = AssetManager.instance.LoadBossIconSpriteCollection(imageLoadComDel);

		GameObject go;
		Object obj = Resources.Load("UI_RH/ListItem/BossRaidYesterdayRankListItem");
		BossRaidYesterdayRankListItem cScript;

		List<object> _raidRankLst = JsonDecode.toList(JsonKey.RaidRkLst, _data);

		for (int i = 0; i < _raidRankLst.Count; i++)
		{
			go = Instantiate(obj) as  GameObject;
			go.transform.parent = m_Tr;
			go.transform.localScale = Vector3.one;

			// For example, the third item (i = 2) sits at 168 - 236 = -68.
			m_vListItemPos.y = START_Y + i * -GAP_Y;
			go.transform.localPosition = m_vListItemPos;

			cScript = go.GetComponent<BossRaidYesterdayRankListItem>();
			// Each entry is cast to List<object>; the item also receives the total count and the
			// stage index.
			cScript.set_ListItem((List<object>) _raidRankLst[i], _raidRankLst.Count, iStgTblIdx);
		}

		m_ScrollArea.ContentLength = _raidRankLst.Count * GAP_Y + 10;
	}

	private void receive_ResultCode(Dictionary<string, object> _data)
	{
		int iResult = JsonDecode.toInt(JsonKey.ResultCode, _data);

		if(iResult == 876){
			m_ClearFailText.gameObject.SetActive(true);
			m_ClearFailText.text = TextData.GuildUIText[100];
			m_BossInfoObj.SetActive(false);
		}
		else{
			UIManager.instance.release_UI();
		}
	}

	private void Release()
	{
		for(int i = 0; i < m_YesterdayRankList.Count; i++)
		{
			m_YesterdayRankList[i].Release();
		}

		// Releases the loaded boss-icon asset and clears the name so a second Release does not
		// free it again.
		if(!string.IsNullOrEmpty(m_sImgName))
		{
			AssetManager.instance.ReleaseAsset(m_sImgName);
			m_sImgName = null;
		}
	}
	
	private void imageLoadComDel(string _imgName)
	{
		m_BossIcon.gameObject.SetActive(true);
		AssetManager.instance.setAssetSprite(_imgName, m_BossIcon, iconSpriteID.ToString());
	}
}
