/*
 * Sets up and drives the initial file download and loads local text assets. A single scene
 * instance is found lazily, and on Awake it makes sure the download directory exists.
 * loadFileResource hands callbacks to FileDownManager. The size popup lets the user start the
 * download or quits the application. Progress reports fire the stored completion delegate once
 * everything has arrived, and errors raise an alert popup.
 */
using UnityEngine;
using System.IO;

public class ResourceManager : MonoBehaviour
{
    private loadCompleteDel m_comDel = null;
    
    private static ResourceManager resMain = null;
	/// <summary>
	/// Lazy lookup through FindObjectOfType; returns null when no instance exists in the scene, and
	/// the cache is cleared on application quit.
	/// </summary>
	public static ResourceManager instance
    {
        get
        {
            if (resMain == null)
            {
	            ResourceManager _mainTemp = FindObjectOfType(typeof(ResourceManager)) as ResourceManager;
	            resMain = _mainTemp;
            }
	        
            return resMain;
        }
    }
	
	public void OnApplicationQuit()
	{
		resMain = null;
	}
    
    void Awake()
    {
	    init();
    }
    
    private bool m_bInit = false;
    /// <summary>
    /// Guarded by m_bInit, so calls from both Awake and loadFileResource create the directory at
    /// most once.
    /// </summary>
    void init()
    {
	    if (m_bInit)
		    return;

	    m_bInit = true;
	    
	    if (Directory.Exists(DefineClass.FileDownUrl) == false)
		{
			Directory.CreateDirectory(DefineClass.FileDownUrl);
		}
    }
    
    public void loadFileResource(loadCompleteDel del = null)
    {
		init();
		
	    // Replaces any earlier delegate; only the most recent one is invoked on completion.
	    m_comDel = del;
	    
		FileDownManager.instance.initFileDown(PopupDownLoadStart);
			
		FileDownManager.instance.addFileDownInfoDel(percent ,DownErr);
    }
    
    void percent(float value, int now, int max)
    {
	    // Completion needs both a full file count and progress of 1; the delegate is called with
	    // null and then cleared, so repeated final reports do not call it again.
	    if (now >= max && value >= 1.0f)
	    {
				if(m_comDel != null)
				 m_comDel(null);

			 m_comDel = null;
	    }
	    else
	    {
		    // A negative value is only logged here; the user alert comes from the separate DownErr
		    // callback.
		    if (value < 0)
		    {
			    Debug.LogError("파일 다운 에러 팝업 발생");
		    }
	    }
    }

	void DownErr()
	{
		PopUpManager.instance.addAlertPopDialog( string.Format(TextData.PopUpText[1], TextData.ZeroText, TextData.GlovalText[61]));
	}
    
    void PopupDownLoadStart(long _fileSize)
    {
	    // Integer division by 1,000,000 truncates, so 25,600,000 bytes shows as 25 and anything
	    // under 1,000,000 shows as 0.
	    string sText = string.Format("{0} MB 데이터\n\n다운로드를 시작합니다.\n\n(WIFI 권장)", _fileSize / 1000000);

		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, string.Empty, sText, ReulstPopupDownLoadStart));
    }

    void ReulstPopupDownLoadStart(PopResult _result, object _param)
    {
	    // Any result other than Yes quits the application.
	    if (_result == PopResult.Yes)
		    FileDownManager.instance.startFileDown();
	    else
		    Application.Quit();
    }

	public string LoadLocalSoundText(SupportLanguage _language, string filename)
	{
		// Korean gets its own subfolder under Sound; every other language shares the Sound root.
		if(_language == SupportLanguage.ko)
		{
				return	LoadLocalText("Sound/ko/" + filename);
		}
		else
		{
				return	LoadLocalText("Sound/" + filename);
		}
	}

    
    public string LoadLocalText(SupportLanguage _language, string filename)
    {
		return LoadLocalText(string.Format(TextData.StatInfoText[11], _language.ToString(), filename ));
	}

    /// <summary>
    /// Loads from Resources under LocalTxt and returns null when the asset is missing or is not a
    /// TextAsset.
    /// </summary>
    public string LoadLocalText(string filename)
    {
	    TextAsset data = null;

	    if (FileDownManager.instance.Check_ResourceDownData(AssetType.ChageText, filename))
	    {
		    data = Resources.Load("LocalTxt/" + filename) as TextAsset;
	    }
	    else
	    {
				data = Resources.Load("LocalTxt/" + filename) as TextAsset;
	    }

	    if (data != null)
		    return data.text;
	    else
		    return null;
    }

	
    private string basePath { get { return Application.persistentDataPath + "/ResData/TextData/{0}.txt"; }}

	/// <summary>
	/// Ensures a TextData directory exists under the download location and returns that directory
	/// path.
	/// </summary>
	public string textPath(string fileName)
	{
		string sPath = DefineClass.FileDownUrl + "/TextData";
		
		if (Directory.Exists(sPath) == false)
		{
			Directory.CreateDirectory(sPath);
		}

		return sPath;
	}
}
