/*
 * Loads named asset bundles and text assets from the Android main OBB expansion file through
 * Unity's WWW, and keeps them in a name-keyed cache with a reference count. Each public Load call
 * goes through LoadAsset, which reuses an existing entry or creates an AssetData and queues it.
 * Update starts one load coroutine at a time, guarded by m_bLoading. completeAssetLoad then runs
 * type-specific set-up (scene, font, image sprite collection) and fires the callbacks.
 * ReleaseAsset decrements the count and unloads the bundle when it reaches zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;

/// <summary>
/// Completion callback; it receives the asset's name, which is also its key for the get methods.
/// </summary>
public delegate void assetLoadCompleteDel(string _sName);

public class AssetManager : MonoBehaviour
{
	/// <summary>
	/// Cached singleton; it is found lazily by the instance getter and reset to null on quit, so a
	/// later access searches the scene again.
	/// </summary>
	private static AssetManager assetMain = null;
    public static AssetManager instance
    {
        get
        {
            if (null == assetMain)
            {
                AssetManager getMain = FindObjectOfType(typeof(AssetManager)) as AssetManager;
                assetMain = getMain;
            }

            return assetMain;
        }
    }
    
    /// <summary>
    /// Cache keyed by asset name only, so two different AssetTypes that share a name share one
    /// entry, and the first type wins.
    /// </summary>
    Dictionary<string, AssetData> dic_asset = new Dictionary<string, AssetData>();

    /// <summary>
    /// True while a WWW request is in flight; Update starts nothing new until the coroutine clears
    /// it, so loads run strictly one after another.
    /// </summary>
    bool m_bLoading;
    Queue<AssetData> waitQueue = new Queue<AssetData>();

    WWW www;
    
    StringBuilder m_pPath = new StringBuilder(128);
    private string baseMapPath     = "jar:file://{0}!/MapData/{1}.unity3d";
    private string baseUnitPath    = "jar:file://{0}!/UnitData/{1}.unity3d";
    private string baseSndPath     = "jar:file://{0}!/Sound/{1}.unity3d";
    private string baseTexPath     = "jar:file://{0}!/Texture/{1}.unity3d";
    private string baseColletionPath = "jar:file://{0}!/SpriteCollectionAsset/{1}.unity3d";
    private bool m_bAlwaysAssetLoad    = false;
    /// <summary>
    /// Map entry currently held, so ReleaseMap can drop its reference.
    /// </summary>
    private AssetData m_pMapAssetData   = null;

    /// <summary>
    /// Resolved lazily by GetAssetBasePath on the first path build and reused afterwards.
    /// </summary>
    private string mainObbPath = null;

    public void OnApplicationQuit()
    {
        // FX counts are forced to zero first, so every FX bundle unloads regardless of outstanding
        // references.
        releaseAllFxSound();
        ReleaseMap();
        assetMain = null;
    }

	void Update()
	{
		// Dequeues at most one entry per frame and only when idle; an entry released while it was
		// still queued is marked destroyed and is dropped here without loading.
		if(false == m_bLoading && 0 < waitQueue.Count)
		{
			AssetData getData = waitQueue.Dequeue();
            if (getData.isDestroy)
            {
                getData = null;
            }
            else
            {
                StartCoroutine(loadAssetBundleObb(getData));
            }
		}
	}

	// # Asset Init
    public void initAlwaysLoadAsset()
    {
        // The guard makes repeat calls no-ops, so the always-loaded collection takes only one
        // reference.
        if (false == m_bAlwaysAssetLoad)
        {
            LoadSpriteCollection(MoneyType.Unit_1, null);
        }
        m_bAlwaysAssetLoad = true;
    }

	// # Map
	public void LoadMap(int _nMapID)
	{
		// The scene name is "Map_" plus the ID, for example 3 gives "Map_3"; LoadScene later opens
		// a level of that same name. The reference is only replaced here and a previously held map
		// is not released.
		m_pMapAssetData = LoadAsset(AssetType.Map, ("Map_" + _nMapID), null);
	}

	public void LoadUnit(string _name, assetLoadCompleteDel del)
	{
		LoadAsset(AssetType.Unit, _name, del);
	}

    public AssetData LoadBGM(string _name, assetLoadCompleteDel del)
    {
        return LoadAsset(AssetType.BGM, _name, del);
    }

    public string LoadSpriteCollection(MoneyType _type, assetLoadCompleteDel del)
    {
        return LoadSpriteCollection(_type, del, true);
    }

    public string LoadSpriteCollection(MoneyType _type, assetLoadCompleteDel del, bool _isEquip)
    {
        // A null name from TextData means there is nothing to load for this type; null is returned
        // and del is never called.
        string sName = TextData.TexCollectionAssetName(_type, _isEquip);
        if(null != sName)
        {
            AssetData data = LoadAsset(AssetType.SpriteColletion, sName, del);
        }
        return sName;
    }

	public string LoadUnitNameSpriteCollection(SupportLanguage _lang, assetLoadCompleteDel del)
	{
		// Name built from the language's enum name, so each language has its own entry.
		string sName = string.Format(TextData.UnitNameAsset, _lang.ToString());
		LoadAsset(AssetType.SpriteColletion, sName, del);

		return sName;
	}

    public string LoadBossIconSpriteCollection(assetLoadCompleteDel del)
    {
        LoadAsset(AssetType.SpriteColletion, TextData.BossIconAsset, del);

        return TextData.BossIconAsset;
    }

    // # Load Text
    public AssetData LoadAddText(assetLoadCompleteDel del)
    {
        return LoadAsset(AssetType.AddText, "TextData", del);
    }

    /// <summary>
    /// Returns null both for unknown names and for entries whose text has not arrived yet.
    /// </summary>
    public string getAssetTextData(string _name)
    {
        if (dic_asset.ContainsKey(_name) == false)
        {
            Debug.LogError("dic_asset Not Contain Data : " + _name);
            return null;
        }
        else
        {
            return dic_asset[_name].getTextData();
		}
    }

	public string LoadSkillTex(int _nID, assetLoadCompleteDel del)
	{
		return LoadTexture(TextData.TextureAssetPath(MoneyType.SkTex, _nID), del);
	}

	public string LoadWorldMapTex(int _nID, assetLoadCompleteDel del)
	{
		return LoadTexture(TextData.TextureAssetPath(MoneyType.WorldMapTex, _nID), del);
	}

	public string LoadingTex(int _nID, SupportLanguage _language, assetLoadCompleteDel del)
	{
		return LoadTexture(TextData.TextureAssetPath(MoneyType.Loading, _language, _nID), del);
	}

	public string LoadCartoonTex(int _worldNum, assetLoadCompleteDel del)
	{
		return LoadTexture(TextData.TextureAssetPath(MoneyType.CartoonTex, _worldNum), del);
	}

	public string LoadLevelPackageTex(int _packageNum, assetLoadCompleteDel del)
	{
        // Package 4 uses the Birthday1st texture type; every other number, for example 2 or 7, is
        // loaded as level package texture 1.
        if (_packageNum == 4)
        {
            return LoadTexture(TextData.TextureAssetPath(MoneyType.Birthday1st, _packageNum), del);
        }
        else
        {
            switch (_packageNum)
            {
                case 1:
                case 2:
                case 3:
                    _packageNum = 1;
                    break;

                default:
                    _packageNum = 1;
                    break;
            }

            return LoadTexture(TextData.TextureAssetPath(MoneyType.LevelPackageTex, _packageNum), del);
        }
	}

	private string LoadTexture(string _name, assetLoadCompleteDel del)
	{
		// An empty or null name is only logged, del is never called, and the same name is
		// returned.
		if (string.IsNullOrEmpty(_name) == true)
		{
			Debug.LogError("Texture Asset Name Error " + _name);
		}
		else
		{
			LoadAsset(AssetType.Texture, _name, del);
		}
		return _name;
	}

    private List<string> fxNameList = new List<string>();
    public AssetData LoadFX(string _name, assetLoadCompleteDel del)
    {
        // Names are remembered once each so releaseAllFxSound can bulk-release them.
        if(fxNameList.Contains(_name) == false) fxNameList.Add(_name);

        return LoadAsset(AssetType.FX, _name, del);
    }

    public void releaseAllFxSound()
    {
        for (int i = 0; i < fxNameList.Count; i++)
        {
            if (dic_asset.ContainsKey(fxNameList[i]))
            {
                // Zeroing the count makes the following single ReleaseAsset call unload the
                // bundle.
                dic_asset[fxNameList[i]].nRef = 0;
            }

            ReleaseAsset(fxNameList[i]);
        }

        fxNameList.Clear();
    }

    // # Load Internal
    AssetData LoadAsset(AssetType type, string _name, assetLoadCompleteDel del)
    {
        // Cache hit: every call adds a reference that needs a matching ReleaseAsset. If the load
        // has finished, del runs immediately; otherwise it joins the pending multicast callback.
        if (dic_asset.ContainsKey(_name) == true)
        {
	        dic_asset[_name].nRef++;
            if(null != del)
            {
                if (false == dic_asset[_name].m_bLoadEnd)
                {
                    dic_asset[_name].comDel += del;
                }
                else
                {
                    del(_name);
                }
            }

            return dic_asset[_name];
        }
        else
        {
            // Cache miss: the entry starts with one reference and waits in the queue until Update
            // starts it.
            AssetData data = new AssetData(_name, type);
            
            dic_asset.Add(_name, data);
            data.nRef++;
            data.comDel += del;

            waitQueue.Enqueue(data);

            return data;
        }
    }

    public void ReleaseMap()
    {
        if (m_pMapAssetData != null)
        {
            // If the entry was already released elsewhere, Release cleared its name, so a null key
            // reaches ReleaseAsset and is only logged.
            ReleaseAsset(m_pMapAssetData.name);
        }
        m_pMapAssetData = null;
    }

	public void ReleaseAsset(string _key)
	{
		if (_key == null)
		{
            Debug.LogError("ReleaseAsset key is Null");
            return;
		}

        if (dic_asset.ContainsKey(_key) == true)
        {
			// Decrements first; at zero or below, Release marks the entry destroyed, so a queued
			// entry is skipped by Update and an in-flight coroutine discards its result.
			if (--dic_asset[_key].nRef <= 0)
            {
				dic_asset[_key].Release();

				dic_asset[_key] = null;
				dic_asset.Remove(_key);
			}
        }
    }
    
    IEnumerator loadAssetBundle(AssetData _data)
    {
        m_bLoading = true;
        
        m_pPath.Remove(0, m_pPath.Length);

        // A file recorded by FileDownManager takes precedence as a plain file URL; otherwise the
        // path is built inside Application.dataPath. Errors on this path are silent.
        if (FileDownManager.instance.Check_ResourceDownData(_data.type, _data.name))
        {
            m_pPath.Append("file://" + FileDownManager.instance.Get_ResourceDownData(_data.type, _data.name).DownFullName);
        }
        else
        {
            m_pPath.AppendFormat(GetAssetBasePath(_data), UnityEngine.Application.dataPath, _data.name);
        }

        www = new WWW(m_pPath.ToString());

        yield return www;

        m_bLoading = false;

        if (!string.IsNullOrEmpty(www.error))
		{
		}
		else
		{
            if (null != _data && false == _data.isDestroy)
            {
				if (_data.type == AssetType.AddText || _data.type == AssetType.ChageText)
				{
					_data.TextData = www.text;
				}
				else
				{
					_data.assetData = www.assetBundle;
				}
            }
            else
            {
                _data = null;
            }
        }

        completeAssetLoad(_data);
    }
    


    IEnumerator loadAssetBundleObb(AssetData _data)
    {
        m_bLoading = true;
        
        m_pPath.Remove(0, m_pPath.Length);
        
        m_pPath.AppendFormat(GetAssetBasePath(_data), mainObbPath, _data.name);

        www = new WWW(m_pPath.ToString());

        yield return www;

        m_bLoading = false;

        // On error the entry still goes to completeAssetLoad, so callbacks fire and m_bLoadEnd is
        // set while assetData stays null.
        if (!string.IsNullOrEmpty(www.error))
		{
            Debug.LogError("error : " + www.error);
		}
		else
		{
            if (null != _data && false == _data.isDestroy)
            {
				if (_data.type == AssetType.AddText || _data.type == AssetType.ChageText)
				{
					_data.TextData = www.text;
				}
				else
				{
					_data.assetData = www.assetBundle;
				}
            }
            else
            {
                // A null entry makes completeAssetLoad skip the set-up and callbacks but still
                // dispose the request.
                _data = null;
            }
        }

        completeAssetLoad(_data);
    }
    
    private string GetAssetBasePath(AssetData _data)
    {
        // The expansion file path is looked up once, on the first call, and cached for all later
        // builds.
        if(string.IsNullOrEmpty(mainObbPath))
        {
            string downloadPath = GooglePlayDownloader.GetExpansionFilePath();
            mainObbPath = GooglePlayDownloader.GetMainOBBPath(downloadPath);
        }

        if (_data.type == AssetType.Map)
        {
            return baseMapPath;
        }
        else if (_data.type == AssetType.Unit)
        {
            return baseUnitPath;
        }
        else if (_data.type == AssetType.Texture)
        {
            return baseTexPath;
        }
        else if (_data.type == AssetType.SpriteColletion || _data.type == AssetType.ImageSpriteCollection || _data.type == AssetType.Font)
        {
            return baseColletionPath;
        }
        else if (_data.type == AssetType.BGM || _data.type == AssetType.FX)
        {
            return baseSndPath;
        }

        // Types not listed above get an empty format string, which produces an empty path.
        return string.Empty;
    }

    void completeAssetLoad(AssetData _data)
    {
        if (_data != null)
        {
            // The type-specific set-up runs before the callbacks, so callers are notified only
            // after the scene, image collection or font is in place.
            if (_data.type == AssetType.Map)
            {
                getAssetSceneLoad(_data.name);
            }
            else if (_data.type == AssetType.ImageSpriteCollection)
            {
                setImageTextAsset(_data.name);
            }
            else if (_data.type == AssetType.Font)
            {
                setFontAsset(_data.name);
            }

            _data.m_bLoadEnd = true;

            // Target is the target of the last delegate in the invocation list, so a callback list
            // ending in a static method is not invoked at all.
            if (_data.comDel != null && _data.comDel.Target != null)
            {
                _data.comDel(_data.name);    
            }

            // Callbacks fire once; later LoadAsset calls see m_bLoadEnd and call del directly.
            _data.comDel = null;
        }

        // The request is disposed after every load, whether it succeeded, failed or was discarded,
        // so the next load starts with a fresh one.
        if (www != null)
        {
            www.Dispose();
            www = null;
        }
    }

    //# get Asset
    public UnityEngine.Object getAssetPrefab(string _name)
    {
        if (dic_asset.ContainsKey(_name) == false)
        {
            Debug.LogError("dic_asset Not Contain Data : " + _name);
            return null;
        }
        else
        {
            return dic_asset[_name].getPrefab();
        }
    }

    public UnityEngine.Object getAssetSound(string _name)
    {
        if (dic_asset.ContainsKey(_name) == false)
        {
            Debug.LogError("dic_asset Not Contain Data : " + _name);
            return null;
        }
        else
        {
            return dic_asset[_name].getPrefab();
        }
    }

    public UnityEngine.Texture getAssetTexture(string _name)
    {
        if (dic_asset.ContainsKey(_name) == false)
        {
            Debug.LogError("dic_asset Not Contain Data : " + _name);
            return null;
        }
        else
        {
            return dic_asset[_name].getTexture();
        }
    }

    /// <summary>
    /// Does nothing for an unknown name or a missing sprite. The bundle must have finished loading
    /// and its main asset must be a GameObject carrying tk2dSpriteCollectionData.
    /// </summary>
    public void setAssetSprite(string _name, tk2dSprite pSprite, string _spName)
    {
        if (dic_asset.ContainsKey(_name) && pSprite != null && pSprite.gameObject != null)
        {
            GameObject asset = dic_asset[_name].getPrefab() as GameObject;
            tk2dSpriteCollectionData col = asset.GetComponent<tk2dSpriteCollectionData>();

            pSprite.Collection = col;
            pSprite.renderer.material = col.FirstValidDefinition.material;
            pSprite.SetSprite(_spName);
            pSprite.ForceBuild();
        }
    }

    /// <summary>
    /// Called from completeAssetLoad for map entries, so the level loads as soon as its bundle
    /// arrives.
    /// </summary>
    private void getAssetSceneLoad(string _name)
    {
        if (dic_asset.ContainsKey(_name) == false)
        {
            Debug.LogError("dic_asset Not Contain Data : " + _name);
            return;
        }
        else
        {
            dic_asset[_name].LoadScene();
        }
    }
    
    private bool m_bLoadFont = false;
	public void LoadFont(SupportLanguage _lang, assetLoadCompleteDel del)
    {
        // Only the first call loads the fixed font bundle; later calls return without calling del.
        if(!m_bLoadFont)
        {
            LoadAsset(AssetType.Font, "NotoSansCJKjp-Regular", del);
            m_bLoadFont = true;
        }
    }
    
    void setFontAsset(string _name)
    {
        // The CheckFont instance exists only to reach its m_font and is destroyed at the end of
        // this method.
        CheckFont checkFont = ((GameObject)Instantiate(Resources.Load("CheckFont"))).GetComponent<CheckFont>();
        
        Font _font = dic_asset[_name].getPrefab() as Font;

        if (_font != null)
        {
            // The loaded font's glyph data and material are copied onto m_font in place rather
            // than swapping the Font reference.
            checkFont.m_font.characterInfo = _font.characterInfo;
            checkFont.m_font.material = _font.material;
        }
        else
        {
            Debug.LogError("_newFont NULL");
        }

        Destroy(checkFont.gameObject);
    }

    
    SupportLanguage m_nowLang = SupportLanguage.Max;
    string m_ImageSpriteName = null;
    public void LoadTextSpriteCollection(SupportLanguage _lang, assetLoadCompleteDel del)
    {
        // The first call always loads, because m_nowLang starts at Max. Switching language
        // releases the previous image collection; repeating the same language calls del at once
        // with an empty name, so del must not be null here.
        if (m_nowLang != _lang)
        {
            if (!string.IsNullOrEmpty(m_ImageSpriteName))
            {
                ReleaseAsset(m_ImageSpriteName);            
            }

            LoadAsset(AssetType.ImageSpriteCollection, string.Format(TextData.ImageText, _lang.ToString()), del);
            m_nowLang = _lang;
        }
        else
        {
            del(string.Empty);
        }
    }

    void setImageTextAsset(string _name)
    {
        // A temporary CheckSprite instance supplies the base collection that is patched in place
        // below.
        getBaseSprite = ((GameObject)Instantiate(Resources.Load("CheckSprite"))).GetComponent<tk2dSprite>();

        m_ImageSpriteName = _name;

        GameObject asset = dic_asset[_name].getPrefab() as GameObject;

        selectSpriteCollection = asset.GetComponent<tk2dSpriteCollectionData>();

        baseSpriteCollection = getBaseSprite.Collection;

        if (tk2dBlendShader == null)
        {		
		    tk2dBlendShader = Shader.Find("tk2d/BlendVertexColor");
        }

        // Only the first material of the loaded collection gets the blend shader.
        selectSpriteCollection.materials[0].shader = tk2dBlendShader;

        // The base collection's textures are unloaded before its materials and textures are
        // replaced by the loaded ones below.
        baseSpriteCollection.UnloadTextures();

        tk2dSpriteCollectionData newData = selectSpriteCollection.inst;

        // Each named base definition is replaced by the loaded definition with the same name; base
        // definitions with no match keep their old data.
        for (int i = 0; i < baseSpriteCollection.spriteDefinitions.Length; i++ )
        {
            if (!string.IsNullOrEmpty(baseSpriteCollection.spriteDefinitions[i].name))
            {
                for (int j = 0; j < selectSpriteCollection.spriteDefinitions.Length; j++ )
                {
                    if (baseSpriteCollection.spriteDefinitions[i].name == selectSpriteCollection.spriteDefinitions[j].name)
                    {
                        baseSpriteCollection.spriteDefinitions[i] = selectSpriteCollection.spriteDefinitions[j];
                        break;
                    }
                }
            }
        }

        // The material and texture arrays are taken from the loaded collection, so the swapped
        // definitions render from the new atlas.
        baseSpriteCollection.materials = selectSpriteCollection.materials;
        baseSpriteCollection.materialInsts = selectSpriteCollection.materialInsts;
        baseSpriteCollection.textureInsts = selectSpriteCollection.textureInsts;
        baseSpriteCollection.textures = selectSpriteCollection.textures;
        baseSpriteCollection.pngTextures = selectSpriteCollection.pngTextures;
        baseSpriteCollection.materialPngTextureId = selectSpriteCollection.materialPngTextureId;

        getBaseSprite.renderer.material = selectSpriteCollection.FirstValidDefinition.material;

        Destroy(getBaseSprite.gameObject);
        getBaseSprite = null;
    }

    tk2dSprite getBaseSprite = null;
    tk2dSpriteCollectionData baseSpriteCollection = null;
    public tk2dSpriteCollectionData selectSpriteCollection = null;
    Shader tk2dBlendShader = null;
}


/// <summary>
/// Per-asset cache entry holding the loaded bundle or text, a reference count, pending callbacks
/// and the loaded and destroyed flags.
/// </summary>
public class AssetData
{
	public string m_sName = null;
    public AssetType m_type = AssetType.Max;
    public AssetBundle m_pAassetData = null;
    
    /// <summary>
    /// Managed only by AssetManager; an entry is released once the count reaches zero or below.
    /// </summary>
    public int m_nRef = 0;

    public assetLoadCompleteDel m_comDel = null;
    public bool m_bDestroy = false;
    public bool m_bLoadEnd = false;
    public string TextData;

    public AssetData(string _name, AssetType _type)
    {
        m_sName = _name;
        m_type = _type;
        m_nRef = 0;
    }

    public AssetData(string _name, AssetType _type, assetLoadCompleteDel del)
        : this(_name, _type)
    {
        m_comDel = del;
    }

    /// <summary>
    /// Unload(true) also destroys objects already loaded from the bundle. Clearing the name and
    /// setting the destroyed flag tells queued or in-flight loads to discard this entry.
    /// </summary>
    public void Release()
    {
        if (m_pAassetData != null)
        {
            m_pAassetData.Unload(true);
        }
        m_pAassetData = null;

        m_sName = null;
        m_comDel = null;
        m_bDestroy = true;
    }

	public assetLoadCompleteDel comDel
    {
        get { return m_comDel; }
        set { m_comDel = value; }
    }

    public bool isDestroy
    {
        get { return m_bDestroy; }
    }

    public int nRef
    {
        get { return m_nRef; }
        set { m_nRef = value; }
    }

    /// <summary>
    /// Text entries never set a bundle, so this stays false for them even after a successful load.
    /// </summary>
    public bool bLoadCom
    {
        get { return (assetData != null); }
    }

    public AssetBundle assetData
    {
        get { return m_pAassetData; }
        set { m_pAassetData = value; }
    }
    
    public AssetType type
    {
        get { return m_type; }
    }

    public string name
    {
        get { return m_sName; }
    }

    /// <summary>
    /// Returns null until the bundle has arrived or after a failed load.
    /// </summary>
    public UnityEngine.Object getPrefab()
    {
		if (m_pAassetData == null)
		{
            return null;
		}

        return m_pAassetData.mainAsset;
    }

    public UnityEngine.Texture getTexture()
    {
		if (m_pAassetData == null)
		{
			Debug.LogError("getTexture Error Texture Data Null " + m_sName);
			return null;
		}

        return m_pAassetData.mainAsset as UnityEngine.Texture;
    }
    
    /// <summary>
    /// Loads every bundle object, then opens the level whose name equals the asset name. Any
    /// exception is logged and reported as false.
    /// </summary>
    public bool LoadScene() 
    {
        try
        {
            m_pAassetData.LoadAll();
			Application.LoadLevel(m_sName); 
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
            return false;
        }

        return true;
    }

    public string getTextData()
    {
        return TextData;
    }
}
