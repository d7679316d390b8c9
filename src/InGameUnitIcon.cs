/*
 * Shows a unit's portrait and upgrade badge. The portrait stays hidden until AssetManager finishes
 * loading its sprite collection and calls imageLoadComDel, and Release frees that collection by
 * the name the load returned.
 */
using UnityEngine;


public class InGameUnitIcon : MonoBehaviour
{
	public tk2dSprite m_UnitIcon;	
	public tk2dSprite m_UpgradeImg;
	private string m_sImgName;
	private int iconSpriteID;

	public void set_UnitIcon(int _tableID, int _upgradeNum)
	{
		string sSpName = null;
		if(m_UpgradeImg != null)
		{
			sSpName = "Hero_thumbnail_" + _upgradeNum;
			m_UpgradeImg.SetSprite(sSpName);			
		}
		
		m_UnitIcon.gameObject.SetActive(false);	
		// For example, assetID 1234 gives sprite ID 123, which is above 121, so the Unit_2
		// collection loads; the ID is kept for the load callback.
		iconSpriteID = TableDataManager.instance.get_UnitTable(_tableID).assetID / 10;
		MoneyType imgType = (iconSpriteID > 121) ? MoneyType.Unit_2 : MoneyType.Unit_1; 		
		m_sImgName = AssetManager.instance.LoadSpriteCollection(imgType, imageLoadComDel);
	}
	
	public void Release()
	{
		if(!(string.IsNullOrEmpty(m_sImgName)))
		{
			AssetManager.instance.ReleaseAsset(m_sImgName);
			m_sImgName = null;
		}		
	}
	
	private void imageLoadComDel(string _imgName)
	{
		m_UnitIcon.gameObject.SetActive(true);
		AssetManager.instance.setAssetSprite(_imgName, m_UnitIcon, iconSpriteID.ToString());
	}
}
