/*
 * Rotates tip images on a loading screen, picking each at random from a table filtered by the
 * player level. OnEnable hides the image and loads the first one. Update counts time and calls
 * LoadImg again after it passes 5. LoadImg sets the timer to -5 and requests the texture. The load
 * callback resets the timer to 0, fills the tip texts and draws the sprite. The callback then
 * releases the previous texture, whose name LoadImg moved into imageNameBackUp.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingView : MonoBehaviour {
    /// <summary>
    /// These values index into the int arrays stored in m_LoadingImgDataDic.
    /// </summary>
    enum ImgDataType
    {
        Global = 0,
        MinLv,
        MaxLv,
        TextCount,
        MAX
    }

	public tk2dSpriteFromTexture tipImage;

    public UnityEngine.UI.Text m_tipText;
    public UnityEngine.UI.Text m_tipText1;
    public UnityEngine.UI.Text m_tipText2;

	float m_nTime;
	int m_nImgNo;

	string imageName;
    string imageNameBackUp;//잠깐 놔두기

    int m_nUserLv = 0;

    List<int> m_RandImgList = new List<int>();

    /// <summary>
    /// The keys are image numbers and are not contiguous; there is no key 2. Each array follows the
    /// ImgDataType order: Global, MinLv, MaxLv and TextCount.
    /// </summary>
    Dictionary<int, int[]>  m_LoadingImgDataDic = new Dictionary<int, int[]>()
    {
        //{번호, {전세계 공용, 최소 레벨, 최대 레벨, text 출력 개수}}
        {0, new int[]{0, 0, 15, 1}},
        {1, new int[]{0, 16, 35, 0}},
        {3, new int[]{1, 0, 25, 1}},
        {4, new int[]{1, 10, 200, 1}},
        {5, new int[]{1, 10, 200, 1}},
        {6, new int[]{1, 10, 200, 1}},
        {7, new int[]{1, 10, 200, 1}},
        {8, new int[]{1, 26, 200, 1}},
        {9, new int[]{1, 26, 200, 2}},
        {10, new int[]{1, 26, 200, 1}},
        {11, new int[]{1, 0, 59, 1}},
        {12, new int[]{1, 0, 200, 1}},
    };

    void OnEnable()
    {
        tipImage.gameObject.SetActive(false);
        LoadImg();
    }

    void OnDisable()
    {
    }

    void OnDestroy()
    {
        tipImage.Clear();

        // On quit the AssetManager is cleared and already inactive, and its assets go with it,
        // so both images are released only while it is there.
        if(null != AssetManager.instance)
        {
            ReleaseImage();
            AssetManager.instance.ReleaseAsset(imageName);
        }
    }


    void Update()
    {
        m_nTime += Time.deltaTime;

        if (5.0f < m_nTime)
        {
            LoadImg();
        }
    }

    void ReleaseImage()
    {
        if(!string.IsNullOrEmpty(imageNameBackUp))
        {
            AssetManager.instance.ReleaseAsset(imageNameBackUp);
            imageNameBackUp = null;
        }
    }

    void check_RandImgList()
    {
        // The candidate list is rebuilt only when the level changes or the list is empty.
        if ((m_nUserLv != UserMain.instance.playerLv) || m_RandImgList.Count == 0)
        {
            m_nUserLv = UserMain.instance.playerLv;
            m_RandImgList.Clear();

            // 레벨이 0이면 몬스터가 없으니 몬스터없는 화면만 랜덤으로 출력
            if (m_nUserLv == 0)
            {
                for (int i = 4; i < 11; i++)
                {
                    m_RandImgList.Add(i);
                }
                return;
            }

            int nMinLv = 0;
            int nMaxLv = 0;
            Dictionary<int, int[]>.Enumerator e = m_LoadingImgDataDic.GetEnumerator();
            while(e.MoveNext())
            {
                nMinLv = e.Current.Value[(int)ImgDataType.MinLv];
                nMaxLv = e.Current.Value[(int)ImgDataType.MaxLv];
                // The level range is inclusive. Example: at level 20 the candidates are keys 1, 3,
                // 4, 5, 6, 7, 11 and 12. Keys 8 to 10 need level 26.
                if (nMinLv <= m_nUserLv && m_nUserLv <= nMaxLv)
                {
                    m_RandImgList.Add(e.Current.Key);
                }
            }
        }
    }

    void LoadImg()
    {
        check_RandImgList();

		// The current name is saved before it is overwritten, so the callback can release the old
		// texture after the new one is drawn.
		imageNameBackUp = imageName;

        // Random.Range with int arguments excludes the maximum, so the index stays within the
        // list.
        int nIndex = Random.Range(0, m_RandImgList.Count);

        int nRendom = m_RandImgList[nIndex];
		// A repeat of the last image is avoided by stepping to the next entry and wrapping to 0.
		// With only one candidate, the same image is shown again.
		if (nRendom == m_nImgNo)
        {
            if (++nIndex >= m_RandImgList.Count)
            { nIndex = 0; }
            nRendom = m_RandImgList[nIndex];
        }
		m_nImgNo = nRendom;

        m_tipText.text = string.Empty;
        m_tipText1.text = string.Empty;
        m_tipText2.text = string.Empty;

        // Images marked Global use the English texture. All others use the current language.
        SupportLanguage curLang = (m_LoadingImgDataDic[m_nImgNo][(int)ImgDataType.Global] == 1) ?
            SupportLanguage.ENGLISH : Main.instance.supportLanguage;
        imageName = AssetManager.instance.LoadingTex(m_nImgNo, curLang, imgLoadComdel);
		// A value of -5 means LoadImg runs again after about 10 seconds if no callback arrives.
		// The callback sets the timer to 0, giving 5 seconds per image.
		m_nTime = -5.0f;
	}


	void imgLoadComdel(string _name){
		m_nTime = 0;

        tipImage.gameObject.SetActive(true);
        // A TextCount of 1 fills the single text. A TextCount of 2 fills the two-line layout,
        // taking the second line from index plus 50. A TextCount of 0 leaves all three texts
        // empty, as LoadImg cleared them.
        int nTextType = m_LoadingImgDataDic[m_nImgNo][(int)ImgDataType.TextCount];
        if (nTextType == 1)
        {
            m_tipText.text = TextData.LoadingText[m_nImgNo];
        }
        else if (nTextType == 2)
        {
            m_tipText1.text = TextData.LoadingText[m_nImgNo];
            m_tipText2.text = TextData.LoadingText[m_nImgNo + 50];
        }

		Texture tex = AssetManager.instance.getAssetTexture(_name);
		if(null != tex)
		{
			tipImage.Clear();

			tipImage.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), 
				AssetManager.instance.getAssetTexture(_name), 
				tk2dBaseSprite.Anchor.MiddleCenter
				, tipImage.transform);
		}

		ReleaseImage();
	}
}
