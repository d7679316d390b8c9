/*
 * Shows a boss name banner: the backdrop is pushed 800 units right at once, the name sprite
 * collection loads asynchronously, and when it arrives the name sprite is also pushed right and
 * both are animated back by 800 units with spring easing.
 */
using UnityEngine;

public class BossNameEffect : MonoBehaviour
{
    string BossNameText = "BossNameText_{0}";
    public tk2dSprite m_BossNameBackImg;
    public tk2dSprite m_bossNameSprite;
    private float m_fRunTime;
                                          
    private string  m_sImgName;
    private int     m_nAssetID;
    
    float m_fMoveBackX = 800.0f;
    float m_fMoveNameX = 800.0f;
    
    public void set_BossAssetID(int nAssetID)
    {
        m_nAssetID  = nAssetID;
        
        m_bossNameSprite.gameObject.SetActive(false);
        m_BossNameBackImg.transform.localPosition   += new Vector3(m_fMoveBackX, 0, 0);
        

        // Keeps the loaded asset name so OnDestroy can release it.
        m_sImgName  = AssetManager.instance.LoadUnitNameSpriteCollection( Main.instance.supportLanguage,new assetLoadCompleteDel(imageLoadComDel));
    }

    void imageLoadComDel(string _imgName)
    {
        m_bossNameSprite.gameObject.SetActive(true);

        // The frame name comes from the format with the asset ID zero-padded by NumFrontAddZero.
        AssetManager.instance.setAssetSprite(_imgName, m_bossNameSprite, string.Format(BossNameText, UtilMain.NumFrontAddZero(2, m_nAssetID)));
        
        set_BossEff();
    }

    void set_BossEff()
    {
        TransAni.position( m_BossNameBackImg.gameObject ).set( m_BossNameBackImg.transform.localPosition + new Vector3(-m_fMoveBackX, 0, 0), 1.0f, new EasingFunction( TransType.spring ), 0.5f );
        
        // The name sprite is pushed right only now, after loading, then animated back by the same
        // 800.
        m_bossNameSprite.transform.localPosition    += new Vector3(m_fMoveNameX, 0, 0);
        TransAni.position( m_bossNameSprite.gameObject ).set( m_bossNameSprite.transform.localPosition + new Vector3(-m_fMoveNameX, 0, 0), 1.0f, new EasingFunction( TransType.spring ), 0.7f );
    }

    void OnDestroy()
    {
        // Null when set_BossAssetID never ran, so nothing was loaded.
        if(m_sImgName != null)
        {
            AssetManager.instance.ReleaseAsset(m_sImgName);
        }
    }
}
