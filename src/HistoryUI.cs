/*
 * Shows a history screen: a world-map texture as the background and localized text that scrolls
 * upward. Start requests the texture and clears m_bRun. The load callback shows the sprite and
 * sets m_bRun, which lets Update begin scrolling. Update does its setup on the first frame, then
 * scrolls. backPopUp clears the sprite and releases the loaded asset.
 */
using UnityEngine;

public class HistoryUI : UIBase
{
    public tk2dSpriteFromTexture backImage;
    public tk2dUIItem m_btn;

    public UnityEngine.UI.Text m_Text;

    string imageName;

    private int	m_nSpd = 20;
    Vector2 anchoredPosition;

    void Start()
    {
        LoadImg();
    }

    private void TouchClose()
    {
		UIManager.instance.release_UI();
	}

    public override void backPopUp()
    {
        base.backPopUp();
        Release();
    }

    void Release()
    {
        backImage.Clear();
        ReleaseImage();
    }

    void Update()
    {
        if(!m_bInit)
        {
            m_Text.text = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, "History");

            anchoredPosition = m_Text.rectTransform.anchoredPosition;

            m_btn.OnClick += TouchClose;
            m_bInit = true;
        }
        else
        {
            if(Input.GetMouseButtonDown(0))
            {
                // Holding the mouse button raises the scroll speed from 20 to 70 units per second.
                m_nSpd = 70;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                m_nSpd = 20;
            }

            // Scrolling stops once y reaches 300. Starting from y 0 at speed 20, that takes about
            // 15 seconds.
            if (m_bRun && anchoredPosition.y < 300.0f )
            {
                anchoredPosition.y += (Time.deltaTime * m_nSpd);

                m_Text.rectTransform.anchoredPosition = anchoredPosition;
            }
        }
    }

    void ReleaseImage()
    {
        if (!string.IsNullOrEmpty(imageName))
        {
            AssetManager.instance.ReleaseAsset(imageName);
            imageName = null;
        }
    }

    void LoadImg()
    {
        m_bRun = false;
        backImage.gameObject.SetActive(false);
        // The returned asset name is kept so that ReleaseImage can free it later.
        imageName = AssetManager.instance.LoadWorldMapTex(1, imgLoadComdel);
    }

    void imgLoadComdel(string name)
    {
        backImage.gameObject.SetActive(true);
        Texture tex = AssetManager.instance.getAssetTexture(name);
        if (null != tex)
        {
            backImage.Create(tk2dSpriteCollectionSize.ForTk2dCamera(),
                AssetManager.instance.getAssetTexture(name),
                tk2dBaseSprite.Anchor.MiddleCenter, backImage.transform);
        }

        // m_bRun is set even when the texture is null, so the text scrolls either way.
        m_bRun = true;
    }
}
