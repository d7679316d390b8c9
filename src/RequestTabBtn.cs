/*
 * Drives one request-board tab button. set_TabBtn stores the tab index and click callback, picks a
 * monster record and starts a boss-icon sprite load, and the load callback draws that monster's
 * icon. A click reports the stored index back through the callback, set_Select tints the button,
 * and Release frees the loaded asset.
 */
using UnityEngine;

public class RequestTabBtn : MonoBehaviour 
{
	public TextReSize m_RequestTabBtnText;
	public tk2dUIItem m_RequestTabBtn;

	public tk2dSprite m_RequestBtnImg;
	public tk2dSlicedSprite m_RequestTabBtnImg;

	string m_sBtnImgName = string.Empty;
	UnitTableData m_MonTable = null;

	int m_nTabIdx = 0;
	Delegate_Int m_Del;


	void Start () 
	{
		m_RequestTabBtn.OnClick += TabBtnTouch;
	}

	public void set_TabBtn (int _Idx, string _btnText, Delegate_Int _del)
	{
		m_nTabIdx = _Idx;
		m_Del = _del;

		// Only indices 0 to 2 pick a fixed unit ID; any other index keeps 0 and looks up unit 0.
		int mosID = 0;
		//今は固定なので直打ち
		switch(m_nTabIdx){
		case 0:
			mosID = 641;	 // フォレストベアキング
			break;
		case 1:
			mosID = 664;	// パニックロブモンキング
			break;
		case 2:
			mosID = 667;	 // サウザンドナイトキング
			break;
		}
		
		m_MonTable = TableDataManager.instance.get_UnitTable (mosID);
		// The returned asset name is kept so Release can free it later; the sprite itself is
		// assigned when the load finishes in imageLoadComDel.
		m_sBtnImgName = AssetManager.instance.LoadBossIconSpriteCollection (imageLoadComDel);
		m_RequestTabBtnText.text = _btnText;
	}
	public void set_Select (bool _bSelect)
	{
		m_RequestBtnImg.color = _bSelect ? Color.white : Color.gray;
		m_RequestTabBtnImg.color = _bSelect ? Color.white : Color.gray;
	}
	public void Release ()
	{
		if (!string.IsNullOrEmpty (m_sBtnImgName))
		{
			AssetManager.instance.ReleaseAsset (m_sBtnImgName);
		}

		m_sBtnImgName = null;
	}

	
	
	private void imageLoadComDel (string _imgName)
	{
		if (m_RequestBtnImg != null)
		{
			m_RequestBtnImg.gameObject.SetActive (true);

			int monNum = 0;
			if (m_MonTable != null)
			{
				monNum = m_MonTable.assetID;
			}
			// The sprite name is the asset ID integer-divided by 10, e.g. 1234 gives "123"; with
			// no monster record it is "0".
			AssetManager.instance.setAssetSprite (_imgName, m_RequestBtnImg, (monNum/10).ToString ());
		}
	}
	private void TabBtnTouch ()
	{
		if (m_Del != null)
			m_Del (m_nTabIdx);
	}
}
